/*
 * Implements the ILevelLogic hooks Reset, Activity and Destroy with empty bodies, so calling them
 * in any order changes nothing; the class holds a settable LevelLoader and a private sprite list.
 */
using System.Collections.Generic;
using FlatRedBall.Math.Geometry;
using FlatRedBall.Math;
using FlatRedBall;
using Tap.Utilities;
using Tap.Utilities.Logic;
using Tap.Data;

namespace Tap.Levels
{
    public class Rotator : ILevelLogic
    {
        public LevelLoader Level { get; set; }
        List<Sprite> PlatformSprites
        {
            get;
            set;
        }

        public void Reset()
        {
            
        }

        public void Activity()
        {
            
        }

        public void Destroy()
        {
            
        }
    }
}
