/*
 * Makes force-field sprites flicker: each Activity call gives every sprite whose name contains
 * "forcefield" a new random opacity, using the level that Initialize stores, so Initialize must
 * run first.
 */
using Tap.Data;
using Tap.Utilities.Logic;
using System;
using FlatRedBall;

namespace Tap.Levels
{
    public class SpaceStation : ILevelLogic
    {
        readonly Random random = new Random((int)DateTime.Now.Ticks);

        #region ILevelLogic Implementation

        public LevelLoader Level { get; set; }

        public void Initialize(LevelLoader level, string contentManagerName)
        {
            this.Level = level;
        }

        public void Reset()
        {
        }

        public void Activity()
        {
            foreach (Sprite forceField in Level.Visuals.Sprites.FindSpritesWithNameContaining("forcefield"))
            {
                // The upper bound of Next is exclusive, so 500 to 999 divided by 1000 gives an
                // alpha from 0.5 to 0.999.
                forceField.Alpha = random.Next(500, 1000) / 1000f;
            }
        }

        public void Destroy()
        {
        }

        #endregion
    }
}
