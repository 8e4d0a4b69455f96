/*
 * Places and moves the camera so that a set of objects stays in view inside level bounds.
 * InitCameraPosition centres on the bounds and pulls back until the whole level fits. MoveSmoothTo
 * works out a target from the objects' extent each frame, pushes it away from level edges the view
 * already crosses, and moves a fixed fraction of the way there. The list overload converts players
 * and hands them to the general one.
 */
using FlatRedBall;
using FlatRedBall.Math.Geometry;
using Microsoft.Xna.Framework;
using System;
using System.Collections.Generic;
using System.Linq;
using Tap.Entities;

namespace Tap.Utilities.Camera
{
    public class CameraHelper
    {
        public BoundingFrustum Frustum
        {
            // Builds a new frustum from the current view and projection on every read.
            get
            {
                return new BoundingFrustum(SpriteManager.Camera.View * SpriteManager.Camera.Projection);
            }
        }

        public void InitCameraPosition(AxisAlignedRectangle bounds, FlatRedBall.Camera camera)
        {

            float levelCenterX = (bounds.Left + bounds.Right) / 2;
            float levelCenterY = (bounds.Bottom + bounds.Top) / 2;

            camera.Position.X = levelCenterX;
            camera.Position.Y = levelCenterY;
            camera.Position.Z = 0;

            // Starts at Z 0 and moves back 0.5 per step until all four view edges at z 0 lie
            // strictly outside the bounds. The loop ends only once the view grows large enough to
            // cover them.
            do
            {
                if ((camera.AbsoluteRightXEdgeAt(0) > bounds.Right) &&
                    (camera.AbsoluteLeftXEdgeAt(0) < bounds.Left) &&
                    (camera.AbsoluteTopYEdgeAt(0) > bounds.Top) &&
                    (camera.AbsoluteBottomYEdgeAt(0) < bounds.Bottom))
                {
                    // Overscan is applied as a percentage. For example, Z 30 with overscan 10
                    // gives 30 × 1.1 = 33.
                    camera.Position.Z *= (float)(Global.GameData.DisplayOverscanPercent / 100) + 1;
                    break;
                }
                else
                {
                    camera.Position.Z += 0.5f;

                }

            } while (true);
        }

        public void MoveSmoothTo(IEnumerable<PositionedObject> objectsToKeepVisible, FlatRedBall.Camera camera, AxisAlignedRectangle bounds)
        {
            // These starting values are seeds. If every X is above 100, the minimum stays at 100.
            var minimumXOfPlayers = 100.0f;
            var minimumYOfPlayers = 100.0f;
            var maximumXOfPlayers = -100.0f;
            var maximumYOfPlayers = -100.0f;

            int count = 0;

            foreach (var player in objectsToKeepVisible)
            {
                count++;

                if (player.X < minimumXOfPlayers)
                {
                    minimumXOfPlayers = player.X;
                }

                if (player.X > maximumXOfPlayers)
                {
                    maximumXOfPlayers = player.X;
                }

                if (player.Y < minimumYOfPlayers)
                {
                    minimumYOfPlayers = player.Y;
                }

                if (player.Y > maximumYOfPlayers)
                {
                    maximumYOfPlayers = player.Y;
                }
            }

            float shownWorldWidth = 6.0f; // Units wide

            if (count > 1)
            {
                // Half the spread of the extremes. For example, max 8 and min -4 give (8 -
                // -4) / 2 = 6. With one object or none, the default width is kept.
                shownWorldWidth = (maximumXOfPlayers - minimumXOfPlayers) / 2;
            }

            if (shownWorldWidth < 6)
            {
                shownWorldWidth = 6;
            }

            double shownWorldHeight = 6 / camera.AspectRatio; // Units tall

            if (count > 1)
            {
                shownWorldHeight = (maximumYOfPlayers - minimumYOfPlayers) / 2; // Units tall
            }


            // The distance needed to show shownWorldWidth through the horizontal field of view
            // (vertical field of view times aspect), plus 4 units of extra margin.
            var desiredCameraZ =
                (float)((shownWorldWidth / (2 * Math.Tan(camera.FieldOfView * camera.AspectRatio / 2)))) + 4;

            var desiredCameraX = (maximumXOfPlayers + minimumXOfPlayers) / 2.0f;
            var desiredCameraY = (maximumYOfPlayers + minimumYOfPlayers) / 2.0f;

            // Uses the camera's current edges, not the target. If only the right edge is past the
            // bounds, the target moves left by the overshoot; if only the left edge is, it moves
            // right. If both edges are outside, nothing is shifted.
            if (!((camera.AbsoluteRightXEdgeAt(0) < bounds.Right) && (camera.AbsoluteLeftXEdgeAt(0) > bounds.Left)))
            {
                if ((camera.AbsoluteRightXEdgeAt(0) > bounds.Right) && (camera.AbsoluteLeftXEdgeAt(0) > bounds.Left))
                {
                    desiredCameraX -= camera.AbsoluteRightXEdgeAt(0) - bounds.Right;
                }
                else if ((camera.AbsoluteRightXEdgeAt(0) < bounds.Right) && (camera.AbsoluteLeftXEdgeAt(0) < bounds.Left))
                {
                    desiredCameraX += bounds.Left - camera.AbsoluteLeftXEdgeAt(0);
                }
            }

            if (!((camera.AbsoluteTopYEdgeAt(0) < bounds.Top) && (camera.AbsoluteBottomYEdgeAt(0) > bounds.Bottom)))
            {
                if ((camera.AbsoluteTopYEdgeAt(0) > bounds.Top) && (camera.AbsoluteBottomYEdgeAt(0) > bounds.Bottom))
                {
                    desiredCameraY -= camera.AbsoluteTopYEdgeAt(0) - bounds.Top;
                }
                else if ((camera.AbsoluteTopYEdgeAt(0) < bounds.Top) && (camera.AbsoluteBottomYEdgeAt(0) < bounds.Bottom))
                {
                    desiredCameraY += bounds.Bottom - camera.AbsoluteBottomYEdgeAt(0);
                }
            }


            // Each call covers 5% of the distance in X and Y and 4% in Z. For example, X 0 toward
            // 10 becomes 0.5, so movement eases in over many frames.
            var newPositionX = MathHelper.Lerp(
                camera.Position.X,
                desiredCameraX,
                0.05f);

            var newPositionY = MathHelper.Lerp(
                camera.Position.Y,
                desiredCameraY,
                0.05f);

            var newPositionZ = MathHelper.Lerp(
                camera.Position.Z,
                desiredCameraZ,
                0.04f);


            camera.Position.X = newPositionX;
            camera.Position.Y = newPositionY;
            camera.Position.Z = newPositionZ;
        }

        public void MoveSmoothTo(List<BasePlayer> basePlayers, FlatRedBall.Camera camera, AxisAlignedRectangle bounds)
        {
            // Copies the players into a PositionedObject list so the general overload can iterate
            // them.
            List<PositionedObject> tmp = new List<PositionedObject>(basePlayers.Count);
            tmp.AddRange(basePlayers.Cast<PositionedObject>());
            MoveSmoothTo(tmp, camera, bounds);
        }

    }
}
