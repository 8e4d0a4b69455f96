/*
 * Lays out eight platforms evenly on a circle around the origin when the level initializes.
 * platform1 moves to the first point, and seven clones of it fill the rest; all eight are kept in
 * PlatformSprites.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using FlatRedBall;
using FlatRedBall.Math.Geometry;
using FlatRedBall.Instructions;
using Tap.Utilities.Logic;
using FlatRedBall.IO;
using Tap.Entities;
using Tap.Utilities;
using Tap.Utilities.Audio;
using Tap.Data;

namespace Tap.Levels
{
    public class Rotator : ILevelLogic
    {
        public LevelLoader Level { get; set; }
        private List<Sprite> PlatformSprites { get; set; }

        public void Initialize(LevelLoader level, string contentManagerName)
        {
            Level = level;
            PlatformSprites = new List<Sprite>();
            var center = new Vector3(0, 0, 0);
            // Only platform1's Y is used as the radius, as if the platform sat straight above the
            // center; a negative Y flips every point through the origin.
            float radiusPlat = Level.Visuals.Sprites.FindByName("platform1").Position.Y;

            List<Vector3> newVectors = new List<Vector3>();
            for (int i = 0; i < 8; i++)
            {
                // Angles step by 45 degrees from 0 to 315 and coordinates are rounded: with radius
                // 10, point 1 is (7, 7) and point 2 is (0, 10).
                float angle = (float)(Math.PI * 45.0 / 180.0 * i);
                float x = (float)(Math.Round(center.X + radiusPlat * Math.Cos(angle)));
                float y = (float)(Math.Round(center.Y + radiusPlat * Math.Sin(angle)));
                newVectors.Add(new Vector3(x, y, 0));
            }
            // platform1 itself takes point 0, at angle 0, so with radius 10 it moves to (10, 0).
            Level.Visuals.Sprites.FindByName("platform1").Position = newVectors[0];
            PlatformSprites.Add(Level.Visuals.Sprites.FindByName("platform1"));
            
            for (int i = 1; i < 8; i++)
            {
                PlatformSprites.Add(Level.Visuals.Sprites.FindByName("platform1").Clone());
                PlatformSprites[i].Position = newVectors[i];
            }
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
