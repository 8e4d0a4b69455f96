/*
 * Runs a level whose six portal polygons form three linked pairs (1↔2, 3↔4, 5↔6) that move
 * players, weapons and powerups vertically. Initialize loads the collision polygons and a particle
 * template list from the level folder, clones one looping portal emitter and one teleport-burst
 * emitter per portal sprite, and hides those sprites so the particles show the portals instead.
 * Each frame, Activity keeps the portal emitters firing, then tests every object against each
 * pair. A hit changes only the object's Y, fires both teleport emitters of the pair and plays the
 * "Warp" cue. Initialize must run before Activity, which relies on every field it sets.
 */
using System;
using Microsoft.Xna.Framework;
using FlatRedBall;
using FlatRedBall.Sounds;
using FlatRedBall.Input;
using FlatRedBall.Graphics;
using FlatRedBall.Math;
using FlatRedBall.Instructions;
using FlatRedBall.Screens;
using FlatRedBall.AI.Pathfinding;
using FlatRedBall.Graphics.Animation;
using FlatRedBall.Graphics.Particle;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using FlatRedBall.Localization;
using FlatRedBall.Math;
using FlatRedBall.Math.Geometry;

using Tap.Entities;

namespace Tap.Levels
{
    public class Vertically : Utilities.Logic.ILevelLogic
    {
        private readonly Random random = new Random((int)DateTime.Now.Ticks);

        /// <summary>
        /// Only its Polygons are used, looked up by the names portal1 to portal6 on every check in
        /// Activity.
        /// </summary>
        private ShapeCollection portals;
        /// <summary>
        /// Holds the templates that are cloned per portal; the templates themselves are never
        /// emitted.
        /// </summary>
        private EmitterList particleBlueprint;
        /// <summary>
        /// Index i belongs to sprite "portal(i+1)", so index 0 is portal1 and index 5 is portal6;
        /// Activity relies on this mapping.
        /// </summary>
        private EmitterList portalEmitters;
        /// <summary>
        /// Same index mapping as portalEmitters; each pair of portals always fires both of its
        /// emitters together, for example 2 and 3 for portals 3 and 4.
        /// </summary>
        private EmitterList teleportEmitters;

        /// <summary>
        /// Set by Initialize; Activity reads Players, Weapons and Powerups from it every frame.
        /// </summary>
        public Data.LevelLoader Level { get; set; }

        /// <summary>
        /// The level folder must hold both content files, the named emitters "LovePortal" and
        /// "LoveTeleport", and sprites named portal1 to portal6.
        /// </summary>
        public void Initialize(Data.LevelLoader level, string contentManagerName)
        {
            Level = level;
            // Both paths are relative to the level's folder and load through the content manager
            // passed in.
            portals = FlatRedBallServices.Load<ShapeCollection>(System.IO.Path.Combine(Level.Folder, "PortalCollision.shcx"), contentManagerName);
            particleBlueprint = FlatRedBallServices.Load<EmitterList>(System.IO.Path.Combine(Level.Folder, "LovePortalParticleEmitter.emix"), contentManagerName);

            #region Create Particle Emitters
            portalEmitters = new EmitterList();
            teleportEmitters = new EmitterList();

            // Each portal gets its own clone so it can have its own position and rotation without
            // changing the shared template.
            portalEmitters.Add(particleBlueprint.FindByName("LovePortal").Clone());
            // Position is an XNA Vector3 struct, so the emitter gets a copy and does not follow
            // the sprite if it moves later.
            portalEmitters[0].Position = Level.Visuals.Sprites.FindByName("portal1").Position;
            teleportEmitters.Add(particleBlueprint.FindByName("LoveTeleport").Clone());
            teleportEmitters[0].Position = Level.Visuals.Sprites.FindByName("portal1").Position;

            portalEmitters.Add(particleBlueprint.FindByName("LovePortal").Clone());
            portalEmitters[1].Position = Level.Visuals.Sprites.FindByName("portal2").Position;
            teleportEmitters.Add(particleBlueprint.FindByName("LoveTeleport").Clone());
            teleportEmitters[1].Position = Level.Visuals.Sprites.FindByName("portal2").Position;

            portalEmitters.Add(particleBlueprint.FindByName("LovePortal").Clone());
            portalEmitters[2].Position = Level.Visuals.Sprites.FindByName("portal3").Position;
            teleportEmitters.Add(particleBlueprint.FindByName("LoveTeleport").Clone());
            teleportEmitters[2].Position = Level.Visuals.Sprites.FindByName("portal3").Position;

            portalEmitters.Add(particleBlueprint.FindByName("LovePortal").Clone());
            portalEmitters[3].Position = Level.Visuals.Sprites.FindByName("portal4").Position;
            teleportEmitters.Add(particleBlueprint.FindByName("LoveTeleport").Clone());
            teleportEmitters[3].Position = Level.Visuals.Sprites.FindByName("portal4").Position;

            portalEmitters.Add(particleBlueprint.FindByName("LovePortal").Clone());
            portalEmitters[4].Position = Level.Visuals.Sprites.FindByName("portal5").Position;
            teleportEmitters.Add(particleBlueprint.FindByName("LoveTeleport").Clone());
            teleportEmitters[4].Position = Level.Visuals.Sprites.FindByName("portal5").Position;

            portalEmitters.Add(particleBlueprint.FindByName("LovePortal").Clone());
            portalEmitters[5].Position = Level.Visuals.Sprites.FindByName("portal6").Position;
            teleportEmitters.Add(particleBlueprint.FindByName("LoveTeleport").Clone());
            teleportEmitters[5].Position = Level.Visuals.Sprites.FindByName("portal6").Position;
            #endregion

            // This runs after every emitter position has been read from the sprites. Any sprite
            // whose name merely contains "portal" is hidden, not only the six named ones.
            foreach (Sprite sprite in Level.Visuals.Sprites.FindAllWithNameContaining("portal"))
            {
                sprite.Visible = false;
            }
        }

        /// <summary>
        /// Nothing is restored here; every emitter rotation changed in Activity is undone in the
        /// same frame, so the emitters stay as Initialize left them.
        /// </summary>
        public void Reset()
        {
        }

        /// <summary>
        /// Called once per frame; the order is portal particles first, then players, weapons and
        /// powerups.
        /// </summary>
        public void Activity()
        {
            #region Portal emitters
            // TimedEmit is called every frame and emits on each emitter's own timing settings.
            foreach (Emitter emitter in portalEmitters)
            {
                emitter.TimedEmit();
            }
            #endregion

            #region Players
            // The three pair checks are separate if statements, so one object touching portals
            // from different pairs can be moved by more than one pair in a single frame.
            foreach (BasePlayer player in Level.Players)
            {
                // Because of the else-if, an object touching both portals of a pair is handled
                // only by the odd-numbered one, here portal1.
                if (player.Collision.CollideAgainst(portals.Polygons.FindByName("portal1")))
                {
                    // Only Y is replaced: if the portal2 polygon sits at Y = 10, the player ends
                    // at Y = 12 with X and Z unchanged. If that spot still overlaps portal2's
                    // polygon, the else-if branch would move it back on the next frame, so the
                    // offset must keep it clear.
                    player.Position.Y = portals.Polygons.FindByName("portal2").Position.Y + 2;
                    // The pair's burst emitters are turned half a turn only for this emission and
                    // then turned back. For example, RotationZ 0 becomes π, emits, then returns to
                    // 0. Without the undo, every odd-portal teleport would leave the emitter
                    // facing the other way.
                    teleportEmitters[0].RotationZ += (float)Math.PI;
                    teleportEmitters[1].RotationZ += (float)Math.PI;
                    teleportEmitters[0].Emit();
                    teleportEmitters[1].Emit();
                    teleportEmitters[0].RotationZ -= (float)Math.PI;
                    teleportEmitters[1].RotationZ -= (float)Math.PI;
                    // One cue plays per teleport, so several objects warping in the same frame
                    // each play it.
                    Utilities.Audio.SoundPlayer.PlayCue("Warp");
                }
                else if (player.Collision.CollideAgainst(portals.Polygons.FindByName("portal2")))
                {
                    // Going the other way places the object 2 units below portal1's Y, and the
                    // burst emitters fire in their resting orientation with no flip.
                    player.Position.Y = portals.Polygons.FindByName("portal1").Position.Y - 2;
                    teleportEmitters[0].Emit();
                    teleportEmitters[1].Emit();

                    Utilities.Audio.SoundPlayer.PlayCue("Warp");
                }
                // Portals 3 and 4 follow the same scheme, using teleport emitters 2 and 3.
                if (player.Collision.CollideAgainst(portals.Polygons.FindByName("portal3")))
                {
                    player.Position.Y = portals.Polygons.FindByName("portal4").Position.Y + 2;
                    teleportEmitters[2].RotationZ += (float)Math.PI;
                    teleportEmitters[3].RotationZ += (float)Math.PI;
                    teleportEmitters[2].Emit();
                    teleportEmitters[3].Emit();
                    teleportEmitters[2].RotationZ -= (float)Math.PI;
                    teleportEmitters[3].RotationZ -= (float)Math.PI;
                    Utilities.Audio.SoundPlayer.PlayCue("Warp");
                }
                else if (player.Collision.CollideAgainst(portals.Polygons.FindByName("portal4")))
                {
                    player.Position.Y = portals.Polygons.FindByName("portal3").Position.Y - 2;
                    teleportEmitters[2].Emit();
                    teleportEmitters[3].Emit();

                    Utilities.Audio.SoundPlayer.PlayCue("Warp");
                }
                // Portals 5 and 6 use teleport emitters 4 and 5. The undo order is reversed here,
                // which changes nothing because adding and subtracting π commute.
                if (player.Collision.CollideAgainst(portals.Polygons.FindByName("portal5")))
                {
                    player.Position.Y = portals.Polygons.FindByName("portal6").Position.Y + 2;
                    teleportEmitters[4].RotationZ += (float)Math.PI;
                    teleportEmitters[5].RotationZ += (float)Math.PI;
                    teleportEmitters[4].Emit();
                    teleportEmitters[5].Emit();
                    teleportEmitters[5].RotationZ -= (float)Math.PI;
                    teleportEmitters[4].RotationZ -= (float)Math.PI;
                    Utilities.Audio.SoundPlayer.PlayCue("Warp");
                }
                else if (player.Collision.CollideAgainst(portals.Polygons.FindByName("portal6")))
                {
                    player.Position.Y = portals.Polygons.FindByName("portal5").Position.Y - 2;
                    teleportEmitters[4].Emit();
                    teleportEmitters[5].Emit();

                    Utilities.Audio.SoundPlayer.PlayCue("Warp");
                }
            }
            #endregion

            #region Weapons
            // Weapons follow the same pair rules, offsets and emitter flips as players. Flipping
            // emitter 1 before emitter 0 has the same effect.
            foreach (BaseWeapon weapon in Level.Weapons)
            {
                if (weapon.Collision.CollideAgainst(portals.Polygons.FindByName("portal1")))
                {
                    weapon.Position.Y = portals.Polygons.FindByName("portal2").Position.Y + 2;
                    teleportEmitters[1].RotationZ += (float)Math.PI;
                    teleportEmitters[0].RotationZ += (float)Math.PI;
                    teleportEmitters[0].Emit();
                    teleportEmitters[1].Emit();
                    teleportEmitters[0].RotationZ -= (float)Math.PI;
                    teleportEmitters[1].RotationZ -= (float)Math.PI;

                    Utilities.Audio.SoundPlayer.PlayCue("Warp");
                }
                else if (weapon.Collision.CollideAgainst(portals.Polygons.FindByName("portal2")))
                {
                    weapon.Position.Y = portals.Polygons.FindByName("portal1").Position.Y - 2;
                    teleportEmitters[0].Emit();
                    teleportEmitters[1].Emit();

                    Utilities.Audio.SoundPlayer.PlayCue("Warp");
                }
                if (weapon.Collision.CollideAgainst(portals.Polygons.FindByName("portal3")))
                {
                    weapon.Position.Y = portals.Polygons.FindByName("portal4").Position.Y + 2;
                    teleportEmitters[2].RotationZ += (float)Math.PI;
                    teleportEmitters[3].RotationZ += (float)Math.PI;
                    teleportEmitters[2].Emit();
                    teleportEmitters[3].Emit();
                    teleportEmitters[2].RotationZ -= (float)Math.PI;
                    teleportEmitters[3].RotationZ -= (float)Math.PI;

                    Utilities.Audio.SoundPlayer.PlayCue("Warp");
                }
                else if (weapon.Collision.CollideAgainst(portals.Polygons.FindByName("portal4")))
                {
                    weapon.Position.Y = portals.Polygons.FindByName("portal3").Position.Y - 2;
                    teleportEmitters[2].Emit();
                    teleportEmitters[3].Emit();

                    Utilities.Audio.SoundPlayer.PlayCue("Warp");
                }
                if (weapon.Collision.CollideAgainst(portals.Polygons.FindByName("portal5")))
                {
                    weapon.Position.Y = portals.Polygons.FindByName("portal6").Position.Y + 2;
                    teleportEmitters[5].RotationZ += (float)Math.PI;
                    teleportEmitters[4].RotationZ += (float)Math.PI;
                    teleportEmitters[4].Emit();
                    teleportEmitters[5].Emit();
                    teleportEmitters[5].RotationZ -= (float)Math.PI;
                    teleportEmitters[4].RotationZ -= (float)Math.PI;

                    Utilities.Audio.SoundPlayer.PlayCue("Warp");
                }
                else if (weapon.Collision.CollideAgainst(portals.Polygons.FindByName("portal6")))
                {
                    weapon.Position.Y = portals.Polygons.FindByName("portal5").Position.Y - 2;
                    teleportEmitters[4].Emit();
                    teleportEmitters[5].Emit();

                    Utilities.Audio.SoundPlayer.PlayCue("Warp");
                }
            }
            #endregion

            #region Powerup
            // Powerups follow the same pair rules as well, so any object in these three lists can
            // travel through the portals.
            foreach (Entities.Powerup powerup in Level.Powerups)
            {
                if (powerup.Collision.CollideAgainst(portals.Polygons.FindByName("portal1")))
                {
                    powerup.Position.Y = portals.Polygons.FindByName("portal2").Position.Y + 2;
                    teleportEmitters[1].RotationZ += (float)Math.PI;
                    teleportEmitters[0].RotationZ += (float)Math.PI;
                    teleportEmitters[0].Emit();
                    teleportEmitters[1].Emit();
                    teleportEmitters[1].RotationZ -= (float)Math.PI;
                    teleportEmitters[0].RotationZ -= (float)Math.PI;

                    Utilities.Audio.SoundPlayer.PlayCue("Warp");
                }
                else if (powerup.Collision.CollideAgainst(portals.Polygons.FindByName("portal2")))
                {
                    powerup.Position.Y = portals.Polygons.FindByName("portal1").Position.Y - 2;
                    teleportEmitters[0].Emit();
                    teleportEmitters[1].Emit();

                    Utilities.Audio.SoundPlayer.PlayCue("Warp");
                }
                if (powerup.Collision.CollideAgainst(portals.Polygons.FindByName("portal3")))
                {
                    powerup.Position.Y = portals.Polygons.FindByName("portal4").Position.Y + 2;
                    teleportEmitters[3].RotationZ += (float)Math.PI;
                    teleportEmitters[2].RotationZ += (float)Math.PI;
                    teleportEmitters[2].Emit();
                    teleportEmitters[3].Emit();
                    teleportEmitters[3].RotationZ -= (float)Math.PI;
                    teleportEmitters[2].RotationZ -= (float)Math.PI;

                    Utilities.Audio.SoundPlayer.PlayCue("Warp");
                }
                else if (powerup.Collision.CollideAgainst(portals.Polygons.FindByName("portal4")))
                {
                    powerup.Position.Y = portals.Polygons.FindByName("portal3").Position.Y - 2;
                    teleportEmitters[2].Emit();
                    teleportEmitters[3].Emit();

                    Utilities.Audio.SoundPlayer.PlayCue("Warp");
                }
                if (powerup.Collision.CollideAgainst(portals.Polygons.FindByName("portal5")))
                {
                    powerup.Position.Y = portals.Polygons.FindByName("portal6").Position.Y + 2;
                    teleportEmitters[5].RotationZ += (float)Math.PI;
                    teleportEmitters[4].RotationZ += (float)Math.PI;
                    teleportEmitters[4].Emit();
                    teleportEmitters[5].Emit();
                    teleportEmitters[5].RotationZ -= (float)Math.PI;
                    teleportEmitters[4].RotationZ -= (float)Math.PI;

                    Utilities.Audio.SoundPlayer.PlayCue("Warp");
                }
                else if (powerup.Collision.CollideAgainst(portals.Polygons.FindByName("portal6")))
                {
                    powerup.Position.Y = portals.Polygons.FindByName("portal5").Position.Y - 2;
                    teleportEmitters[4].Emit();
                    teleportEmitters[5].Emit();

                    Utilities.Audio.SoundPlayer.PlayCue("Warp");
                }
            }
            #endregion
        }

        public void Destroy()
        {
        }
    }
}
