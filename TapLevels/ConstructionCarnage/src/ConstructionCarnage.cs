/*
 * Level logic that keeps the LevelLoader passed to Initialize and, in Activity, can tint every
 * sprite of each player and weapon blue. A private flag gates the tint so it runs at most once per
 * flag reset. Reset and Destroy do nothing.
 */
using FlatRedBall;
using FlatRedBall.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Tap.Utilities.Logic;
using Tap.Data;

namespace Tap.Levels
{
    public class ConstructionCarnage : ILevelLogic
    {
        #region Fields
        /// <summary>
        /// Set by Initialize, and Activity reads its Players and Weapons, so Initialize must run
        /// before Activity.
        /// </summary>
        public LevelLoader Level
        {
            get;
            set;
        }
        #endregion

        #region Methods

        #region Initialize
        public void Initialize(LevelLoader level, string contentManagerName)
        {
            Level = level;
        }
        #endregion

        #region Reset
        public void Reset()
        {
        }
        #endregion

        #region Activity
        /// <summary>
        /// The tint block runs only while this is false.
        /// </summary>
        private bool done = true;
        public void Activity()
        {
            if (!done)
            {
                foreach (var plr in Level.Players)
                {
                    foreach (var spr in plr.VisibleRepresentation.Sprites)
                    {
                        spr.Blue = 0.1f;
                        // With Add, the 0.1 blue value is added onto each sprite's texture colour
                        // rather than replacing it, giving a faint blue shift.
                        spr.ColorOperation = ColorOperation.Add;
                    }
                }
                foreach (var wp in Level.Weapons)
                {
                    foreach (var spr in wp.VisibleRepresentation.Sprites)
                    {
                        spr.Blue = 0.1f;
                        spr.ColorOperation = ColorOperation.Add;
                    }
                }
                // Set after both loops, so later frames skip the re-tint.
                done = true;
            }
        }
        #endregion

        #region Destroy
        public void Destroy()
        {
        }
        #endregion

        #endregion
    }
}
