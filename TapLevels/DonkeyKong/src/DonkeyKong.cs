/*
 * Turns two sprites named portal1 and portal2 into a linked pair of teleporting portals.
 * Initialize loads a particle template and clones four emitters from it, attaches a loaded
 * collision shape to each portal and hides the portal sprites. Activity must run only after
 * Initialize, since it uses those fields. Each frame it keeps ambient particles going at both
 * portals and sends any player, weapon or powerup touching one portal to the other. Each move
 * doubles the horizontal speed, fires a burst at both ends and plays a sound.
 */
using System;
using System.IO;

using FlatRedBall;
using FlatRedBall.Graphics.Particle;
using FlatRedBall.Math.Geometry;
using Microsoft.Xna.Framework;

using Tap.Data;
using Tap.Entities;
using Tap.Utilities.Audio;
using Tap.Utilities.Logic;

namespace Tap.Levels
{
    public class DonkeyKong : ILevelLogic
    {
        #region Fields

        Sprite portal1;
        Sprite portal2;

        ShapeCollection portal1Collision;
        ShapeCollection portal2Collision;

        /// <summary>
        /// Used only inside Initialize as the source for the four cloned emitters.
        /// </summary>
        EmitterList particleBlueprint;

        /// <summary>
        /// The portal emitters give the steady effect each frame; the teleport emitters fire one
        /// burst per warp.
        /// </summary>
        Emitter portal1Emitter;
        Emitter portal2Emitter;
        Emitter teleport1Emitter;
        Emitter teleport2Emitter;

        #endregion

        #region Properties

        public LevelLoader Level { get; set; }

        #endregion

        public void Initialize(LevelLoader level, string contentManagerName)
        {
            this.Level = level;

            // The emitter names below must exist in this file, because each lookup is cloned at
            // once.
            particleBlueprint = FlatRedBallServices.Load<EmitterList>(Path.Combine(Level.Folder, @"PortalsParticleEmitter.emix"), contentManagerName);

            portal1Emitter = particleBlueprint.FindByName("PortalBlue").Clone();
            portal1Emitter.Position = Level.Visuals.Sprites.FindByName("portal1").Position;
            teleport1Emitter = particleBlueprint.FindByName("TeleportBlue").Clone();
            teleport1Emitter.Position = Level.Visuals.Sprites.FindByName("portal1").Position;

            portal2Emitter = particleBlueprint.FindByName("PortalYellow").Clone();
            portal2Emitter.Position = Level.Visuals.Sprites.FindByName("portal2").Position;
            teleport2Emitter = particleBlueprint.FindByName("TeleportYellow").Clone();
            // Only the yellow burst is set so that its particles turn with the emitter when it is
            // flipped by pi for warps out of portal2.
            teleport2Emitter.RotationChangesParticleRotation = true;
            teleport2Emitter.Position = Level.Visuals.Sprites.FindByName("portal2").Position;

            // The template emitters are taken out of the managers once the four clones are made,
            // so only the clones stay live.
            particleBlueprint.RemoveFromManagers(true);

            portal1 = Level.Visuals.Sprites.FindByName("portal1");
            portal1Collision = FlatRedBallServices.Load<ShapeCollection>(Path.Combine(Level.Folder, @"PortalCollision.shcx"), contentManagerName);
            // Attaching makes the shape follow portal1, so collision tracks the sprite's position.
            portal1Collision.AttachTo(portal1, false);
            portal2 = Level.Visuals.Sprites.FindByName("portal2");
            // Portal2 gets a clone of the same shape rather than a second load of the file.
            portal2Collision = portal1Collision.Clone();
            portal2Collision.AttachTo(portal2, false);

            // Hides every sprite whose name contains "portal", so only the particles show where
            // the portals are; the attached shapes still collide.
            foreach (var sprite in Level.Visuals.Sprites.FindAllWithNameContaining("portal"))
                sprite.Visible = false;
        }

        /// <summary>
        /// No per-round state is kept here, so there is nothing to restore.
        /// </summary>
        public void Reset()
        {
        }

        public void Activity()
        {
            // Called every frame so each emitter can release particles on its own timing.
            portal1Emitter.TimedEmit();
            portal2Emitter.TimedEmit();

            // Because of the else-if, an entity touching both portals in one frame is sent only
            // through portal1.
            foreach (BasePlayer player in Level.Players)
            {
                if (player.Collision.CollideAgainst(portal1Collision))
                {
                    // The entity is placed 2 units right of portal2, so with portal2 at X = 10 it
                    // lands at X = 12. X speed 3 becomes 6, and the doubling repeats on every
                    // warp.
                    player.Position.X = portal2.Position.X + 2;
                    player.Position.Y = portal2.Position.Y;
                    player.Velocity.X *= 2f;
                    teleport1Emitter.Emit();
                    teleport2Emitter.Emit();

                    SoundPlayer.PlayCue("Warp");
                }
                else if (player.Collision.CollideAgainst(portal2Collision))
                {
                    // The mirror case lands 2 units left of portal1, so with portal1 at X = -10 it
                    // lands at X = -12.
                    player.Position.X = portal1.Position.X - 2;
                    player.Position.Y = portal1.Position.Y;
                    player.Velocity.X *= 2f;
                    // Both bursts are turned by pi for the reverse trip and turned back after
                    // emitting, so the stored rotation is unchanged for portal1 warps.
                    teleport1Emitter.RotationZ += (float)Math.PI;
                    teleport2Emitter.RotationZ += (float)Math.PI;
                    teleport1Emitter.Emit();
                    teleport2Emitter.Emit();
                    teleport1Emitter.RotationZ -= (float)Math.PI;
                    teleport2Emitter.RotationZ -= (float)Math.PI;

                    SoundPlayer.PlayCue("Warp");
                }
            }

            // Weapons follow the same rules as players: same offsets, speed doubling, bursts and
            // sound.
            foreach (BaseWeapon weapon in Level.Weapons)
            {
                if (weapon.Collision.CollideAgainst(portal1Collision))
                {
                    weapon.Position.X = portal2.Position.X + 2;
                    weapon.Position.Y = portal2.Position.Y;
                    weapon.Velocity.X *= 2f;
                    teleport1Emitter.Emit();
                    teleport2Emitter.Emit();
                    SoundPlayer.PlayCue("Warp");
                }
                else if (weapon.Collision.CollideAgainst(portal2Collision))
                {
                    weapon.Position.X = portal1.Position.X - 2;
                    weapon.Position.Y = portal1.Position.Y;
                    weapon.Velocity.X *= 2f;
                    teleport1Emitter.RotationZ += (float)Math.PI;
                    teleport2Emitter.RotationZ += (float)Math.PI;
                    teleport1Emitter.Emit();
                    teleport2Emitter.Emit();
                    teleport1Emitter.RotationZ -= (float)Math.PI;
                    teleport2Emitter.RotationZ -= (float)Math.PI;
                    SoundPlayer.PlayCue("Warp");
                }
            }

            // Powerups are moved by the same rules as players and weapons.
            foreach (Powerup powerup in Level.Powerups)
            {
                if (powerup.Collision.CollideAgainst(portal1Collision))
                {
                    powerup.Position.X = portal2.Position.X + 2;
                    powerup.Position.Y = portal2.Position.Y;
                    powerup.Velocity.X *= 2f;
                    teleport1Emitter.Emit();
                    teleport2Emitter.Emit();
                    SoundPlayer.PlayCue("Warp");
                }
                else if (powerup.Collision.CollideAgainst(portal2Collision))
                {
                    powerup.Position.X = portal1.Position.X - 2;
                    powerup.Position.Y = portal1.Position.Y;
                    powerup.Velocity.X *= 2f;
                    teleport1Emitter.RotationZ += (float)Math.PI;
                    teleport2Emitter.RotationZ += (float)Math.PI;
                    teleport1Emitter.Emit();
                    teleport2Emitter.Emit();
                    teleport1Emitter.RotationZ -= (float)Math.PI;
                    teleport2Emitter.RotationZ -= (float)Math.PI;
                    SoundPlayer.PlayCue("Warp");
                }
            }
        }

        public void Destroy()
        {
        }

        readonly Random random = new Random((int)DateTime.Now.Ticks);
    }
}
