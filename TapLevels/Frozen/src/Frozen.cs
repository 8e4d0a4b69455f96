/*
 * Adds falling snow and a blue tint to a level. Initialize loads an emitter list from the level
 * folder, clones the emitter named "SnowEmitter", and places the clone at the sprite of the same
 * name. Activity emits from that clone on every call, so Initialize must run first.
 */
using System.IO;
using FlatRedBall.Graphics.Particle;
using FlatRedBall.Instructions;
using FlatRedBall.Input;
using Microsoft.Xna.Framework;
using Tap.Data;
using Tap.Entities;
using Tap.Utilities.Logic;

namespace Tap.Levels
{
    public class Frozen : ILevelLogic
    {
        // Variables
        bool done = true;

        EmitterList particleBlueprint;
        Emitter snowEmitter;

        // Properties
        public LevelLoader Level { get; set; }

        // Initialize
        public void Initialize(LevelLoader level, string contentManagerName)
        {
            Level = level;

            // The path is built from the level's folder, so each level reads its own
            // "SnowEmitter.emix".
            particleBlueprint = FlatRedBall.FlatRedBallServices.Load<EmitterList>(Path.Combine(Level.Folder, "SnowEmitter.emix"), contentManagerName);
            snowEmitter = particleBlueprint.FindByName("SnowEmitter").Clone();
            snowEmitter.Position = Level.Visuals.Sprites.FindByName("SnowEmitter").Position;

            // Hide temporary sprite(s)
            foreach (var s in Level.Visuals.Sprites.FindAllWithNameContaining("SnowEmitter"))
            {
                s.Visible = false;
            }
        }

        // Reset
        public void Reset()
        {

        }

        // Logic
        public void Activity()
        {
            snowEmitter.TimedEmit();

            if (!done)
            {
                foreach (BasePlayer p in Level.Players)
                {
                    foreach (var s in p.VisibleRepresentation.Sprites)
                    {
                        // With the Add color operation, 0.2 is added to the blue channel of each
                        // player sprite.
                        s.Blue = 0.2f;
                        s.ColorOperation = FlatRedBall.Graphics.ColorOperation.Add;
                    }
                }

                foreach (BaseWeapon w in Level.Weapons)
                {
                    foreach (var s in w.VisibleRepresentation.Sprites)
                    {
                        s.Blue = 0.2f;
                        s.ColorOperation = FlatRedBall.Graphics.ColorOperation.Add;
                    }
                }

                done = true;
            }
        }

        // Destroy
        public void Destroy()
        {

        }
    }
}
