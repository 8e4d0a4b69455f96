/*
 * Level logic for a space scene. Initialize swaps sprites whose names contain "emitter" for engine
 * particle emitters, picks out the force-field, planet and starfield sprites, and starts them
 * moving. Each Activity call fires the emitters, flickers the force field and keeps each star's
 * alpha moving between two bounds. Reset puts the planet back where Initialize found it, and
 * Destroy removes the emitters and starfield sprites. Initialize has to run first because the
 * other methods read the fields it sets.
 */
using System;
using System.IO;
using System.Linq;
using FlatRedBall;
using FlatRedBall.Graphics.Particle;
using FlatRedBall.Instructions;
using FlatRedBall.Math.Geometry;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Tap.Utilities.Logic;

namespace Tap.Levels
{
    public class PlatformsInSpace : ILevelLogic
    {
        #region Fields
        EmitterList particleBlueprint;

        /// <summary>
        /// One clone per "emitter" marker sprite, owned by this class and removed from the managers
        /// in Destroy.
        /// </summary>
        readonly EmitterList engineEmitters = new EmitterList();
        FlatRedBall.Sprite forceFieldSprite;
        FlatRedBall.SpriteList starfieldSprites;
        readonly Random random = new Random((int) DateTime.Now.Ticks);
        FlatRedBall.Sprite planetSprite;
        /// <summary>
        /// Captured in Initialize so Reset can undo the planet's drift.
        /// </summary>
        Vector3 originalPlanetPosition;

        /// <summary>
        /// Prevents the player and weapon tint from being applied more than once.
        /// </summary>
        bool done = true;
        #endregion

        #region Properties
        public Data.LevelLoader Level
        { get; set; }
        #endregion

        #region Methods
        public void Initialize(Data.LevelLoader level, String contentManagerName)
        {
            this.Level = level;

            // Only the first emitter in this loaded list is used, as the template for every clone.
            this.particleBlueprint = FlatRedBallServices.Load<EmitterList>(Path.Combine(this.Level.Folder, "EngineParticleEmitter.emix"), contentManagerName);

            var engineEmitterSprites = this.Level.Visuals.Sprites.FindSpritesWithNameContaining("emitter");
            foreach (var emitterSprite in engineEmitterSprites)
            {
                var emitter = this.particleBlueprint.FirstOrDefault().Clone();
                emitter.Position = emitterSprite.Position;
                // Each clone sits half a unit above its marker sprite.
                emitter.Position.Y += 0.5f;
                this.engineEmitters.Add(emitter);
            }

            // The marker sprites only supply positions, so they are taken out of the sprite
            // manager once the clones exist.
            SpriteManager.RemoveSpriteList(engineEmitterSprites);
            // Removes the loaded template from the managers so that only the clones emit.
            this.particleBlueprint.RemoveFromManagers(true);

            SpriteManager.Camera.BackgroundColor = new Color(0, 0, 0);

            // Grab special sprites
            this.forceFieldSprite = this.Level.Visuals.Sprites.FindSpritesWithNameContaining("forcefield").FirstOrDefault();
            this.planetSprite = this.Level.Visuals.Sprites.FindSpritesWithNameContaining("planet").FirstOrDefault();
            this.starfieldSprites = this.Level.Visuals.Sprites.FindSpritesWithNameContaining("starfield");

            if (this.starfieldSprites != null)
            {
                foreach (var starfieldSprite in this.starfieldSprites)
                {
                    // A random starting alpha from 0 to 0.999 keeps the stars out of step, and the
                    // fixed rate of 0.2 starts each one brightening.
                    starfieldSprite.Alpha = this.random.Next(0, 1000)/1000f;
                    starfieldSprite.AlphaRate = 0.2f;
                    starfieldSprite.RotationZVelocity = 0.1f;
                }
            }

            if (this.planetSprite != null)
            {
                this.originalPlanetPosition = this.planetSprite.Position;

                // Equal X and Y velocities of 0.1 move the planet diagonally.
                this.planetSprite.YVelocity = 0.1f;
                this.planetSprite.XVelocity = 0.1f;
            }
        }

        /// <Summary>
        ///     This resets the logic to its initial state for this level.
        /// </Summary>
        public void Reset()
        {
            this.planetSprite.Position = this.originalPlanetPosition;
        }

        public void Activity()
        {
            foreach (Emitter engineEmitter in this.engineEmitters)
            {
                engineEmitter.TimedEmit();
            }

            if (this.forceFieldSprite != null)
            {
                // A new alpha from 0.5 to 0.999 is picked on every call, so the force field
                // flickers without ever going fully transparent.
                this.forceFieldSprite.Alpha = this.random.Next(500, 1000)/1000f;
            }

            if (this.starfieldSprites != null)
            {
                foreach (var starfieldSprite in this.starfieldSprites)
                {
                    // A star with a zero rate gets a new random alpha and rate. Otherwise its rate
                    // turns positive (0.15 to 0.299) at 0.05 or below and negative at 0.9 or
                    // above. For example, a star at 0.92 rising at 0.2 gets a rate near -0.2 and
                    // fades until it reaches 0.05, then brightens again. Between the bounds the
                    // rate is left as it is.
                    if (starfieldSprite.AlphaRate == 0)
                    {
                        starfieldSprite.Alpha = this.random.Next(0, 1000)/1000f;
                        starfieldSprite.AlphaRate = this.random.Next(150, 300)/1000f;
                    }
                    else if (starfieldSprite.Alpha <= 0.05)
                    {
                        starfieldSprite.AlphaRate = this.random.Next(150, 300)/1000f;
                    }
                    else if (starfieldSprite.Alpha >= 0.9)
                    {
                        starfieldSprite.AlphaRate = -this.random.Next(150, 300)/1000f;
                    }
                }
            }

            // Adds 0.1 blue to every player and weapon sprite, then sets the flag so the tint is
            // applied only once.
            if (!this.done)
            {
                foreach (var player in this.Level.Players)
                {
                    foreach (var visual in player.VisibleRepresentation.Sprites)
                    {
                        visual.Blue = 0.1f;
                        visual.ColorOperation = FlatRedBall.Graphics.ColorOperation.Add;
                    }
                }

                foreach (var weapon in this.Level.Weapons)
                {
                    foreach (var visual in weapon.VisibleRepresentation.Sprites)
                    {
                        visual.Blue = 0.1f;
                        visual.ColorOperation = FlatRedBall.Graphics.ColorOperation.Add;
                    }
                }

                this.done = true;
            }
        }

        public void Destroy()
        {
            // Each star sprite is removed on its own before the list itself is removed.
            this.engineEmitters.RemoveFromManagers();
            foreach (var starfieldSprite in this.starfieldSprites)
            {
                FlatRedBall.SpriteManager.RemoveSprite(starfieldSprite);
            }
            FlatRedBall.SpriteManager.RemoveSpriteList(this.starfieldSprites);
        }
        #endregion
    }
}
