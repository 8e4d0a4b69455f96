/*
 * Drives a particle trail from a dying player's position to a target player. StartDeathTrail puts
 * an invisible collision circle at the source and first aims it at a point five units above. Each
 * Update turns the circle toward its current target and sets its velocity along its facing, so it
 * rises to that point and then homes on the target player until it touches them or they die. The
 * particle emitters are attached to the circle so the trail follows it, and Destroy removes the
 * circle from ShapeManager.
 */
using Microsoft.Xna.Framework;
using FlatRedBall;
using FlatRedBall.Graphics;
using FlatRedBall.Audio;
using FlatRedBall.Graphics.Particle;
using FlatRedBall.Gui;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using FlatRedBall.Instructions.Reflection;
using FlatRedBall.IO;
using FlatRedBall.Math.Geometry;
using FlatRedBall.Math.PositionedObjectList;
using FlatRedBall.Graphics.Model;
using FlatRedBall.Screens;
using System.Collections.Generic;
using System.Linq;
using System;
using Tap.Entities;
using Tap.Screens;

namespace Tap.Entities
{
    internal class DeathTrail
    {
        /// <summary>
        /// Starts true, so Update does no movement or emitting before StartDeathTrail is called.
        /// </summary>
        public bool isFinished = true;
        public bool initialTargetHit = false;

        private EmitterList trailParticle;
        private Circle trailCircle;
        private ShapeCollection collisionFile;

        /// <summary>
        /// Multiplies a unit direction, so this sets the circle's constant speed rather than a
        /// change in speed.
        /// </summary>
        private float trailAcceleration = 15; //15 is good value, bug: if it's too slow it can never reach because it rolls over the point.
        private BasePlayer trailSourcePlayer;
        private BasePlayer trailTargetPlayer;
        private Vector3 initialTarget = new Vector3();
        private Vector3 target;

        private string ContentManagerName;

        public DeathTrail(string contentManagerName)
        {
            ContentManagerName = contentManagerName;
            Initialize();
        }

        private void Initialize()
        {
            trailParticle = FlatRedBall.FlatRedBallServices.Load<FlatRedBall.Graphics.Particle.EmitterList>("Content/Entities/NinjaStar/ImpactParticle.emix", ContentManagerName).Clone();
            collisionFile = FlatRedBall.FlatRedBallServices.Load<FlatRedBall.Math.Geometry.ShapeCollection>("Content/Entities/NinjaStar/CollisionFile", ContentManagerName);
            trailCircle = collisionFile.Circles.FindByName("Circle1").Clone();
            foreach (var emission in trailParticle)
            {
                emission.AttachTo(trailCircle, true);
                emission.RelativePosition.X = 0;
                emission.RelativePosition.Y = 0;
                emission.TimedEmission = true;
            }
            ShapeManager.AddCircle(trailCircle);
            trailCircle.Visible = false; //debug
        }

        public void StartDeathTrail(BasePlayer sourcePlayer, BasePlayer targetPlayer)
        {
            trailSourcePlayer = sourcePlayer;
            trailTargetPlayer = targetPlayer;

            trailCircle.X = trailSourcePlayer.X;
            trailCircle.Y = trailSourcePlayer.Y;
            trailCircle.Z = trailTargetPlayer.Z;

            initialTarget.X = trailCircle.X;
            // Example: a circle starting at (3, -2) gets a first target of (3, 3).
            initialTarget.Y = trailCircle.Y + 5; //Stupid way to make it rush up before rushing towards player
            initialTarget.Z = trailCircle.Z;

            isFinished = false;
            initialTargetHit = false;
        }

        public void Update()
        {
            if (initialTargetHit)
            {
                target = trailTargetPlayer.Position;
            }
            else
            {
                target = initialTarget;
            }
            
            if (!isFinished)
            {
                // Picks the emitter by the target's player number, so the loaded list needs more
                // entries than the highest player number.
                trailParticle[trailTargetPlayer.PlayerNumber].TimedEmit();
                
                // Each turn is limited to 2 radians per update, so the circle curves toward its
                // target instead of snapping to face it.
                trailCircle.RotationZ = TurnToFace(trailCircle.Position, target, trailCircle.RotationZ, 2);
                trailCircle.Velocity = (trailCircle.RotationMatrix.Right * trailAcceleration);

                // Checks a half-unit box around the rise point; once the circle enters it the flag
                // stays true, and later updates home on the player.
                if (//Circle 1 = trailcircle
                    (trailCircle.Position.X <= initialTarget.X + 0.5) &&
                    (trailCircle.Position.X >= initialTarget.X - 0.5) &&
                    (trailCircle.Position.Y <= initialTarget.Y + 0.5) &&
                    (trailCircle.Position.Y >= initialTarget.Y - 0.5)
                )
                {
                    initialTargetHit = true;
                }

                //Circle 2 = collision with Player
                if (trailCircle.CollideAgainst(trailTargetPlayer.Collision) || !trailTargetPlayer.IsAlive)
                {
                    isFinished = true;
                }
            }
        }

        /// <summary>
        /// Returns the angle moved from currentAngle toward faceThis by at most turnSpeed. Example:
        /// current 0 and desired 3 give a difference of 3, clamped to 2, so 2 is returned. Current
        /// 3 and desired -3 give -6, which wraps to about 0.28, and the result of 3.28 wraps to
        /// about -3.0.
        /// </summary>
        private static float TurnToFace(Vector3 position, Vector3 faceThis, float currentAngle, float turnSpeed)
        {
            // consider vector from this object to the target
            float x = faceThis.X - position.X;
            float y = faceThis.Y - position.Y;

            // how much do we have to turn to face that vector?
            float desiredAngle = (float)Math.Atan2(y, x);

            float difference = WrapAngle(desiredAngle - currentAngle);

            difference = MathHelper.Clamp(difference, -turnSpeed, turnSpeed);

            return WrapAngle(currentAngle + difference);
        }

        /// <summary>
        /// Brings any angle into the range -π to π by adding or removing whole turns; for example,
        /// 3.5 becomes about -2.78.
        /// </summary>
        private static float WrapAngle(float radians)
        {
            while (radians < -MathHelper.Pi)
            {
                radians += MathHelper.TwoPi;
            }

            while (radians > MathHelper.Pi)
            {
                radians -= MathHelper.TwoPi;
            }

            return radians;
        }

        public void Destroy()
        {
            ShapeManager.Remove(trailCircle);  
        }
    }
}
