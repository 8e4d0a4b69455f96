/*
 * Turns the level's fire sprites into particle emitters. Initialize loads the emitter file and
 * clones its first emitter onto each sprite whose name contains "fire", then drops the sprites and
 * the loaded blueprint. Activity drives the clones each frame, and Destroy removes them from the
 * managers.
 */
using System.Linq;
using Tap.Screens;
using FlatRedBall;
using System.IO;
using FlatRedBall.Graphics.Particle;
using FlatRedBall.Gui;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using FlatRedBall.AI.Pathfinding;

using Tap.Data;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Texture2D = Microsoft.Xna.Framework.Graphics.Texture2D;

using FlatRedBall.Graphics;

namespace Tap.Levels
{
	public class MedievalMayhem : Utilities.Logic.ILevelLogic
	{
		#region Fields/Properties

		private readonly EmitterList fireEmitters = new EmitterList();
		
		public LevelLoader Level { get; set; }
		
		#endregion
		
		private EmitterList particleBlueprint;
		
		public void Initialize(LevelLoader level, string contentManagerName)
		{
			Level = level;
			
			particleBlueprint = FlatRedBallServices.Load<EmitterList>(Path.Combine(Level.Folder,"FireLanternParticleEmitter.emix"),contentManagerName);
			
			var fireSprites = Level.Visuals.Sprites.FindSpritesWithNameContaining("fire");
			foreach(var sprite in fireSprites)
			{
				// Each sprite gets its own clone, placed at the sprite's position.
				var emitter = particleBlueprint.FirstOrDefault().Clone();
				emitter.Position = sprite.Position;
				
				fireEmitters.Add(emitter);
			}
			
			// The sprites are removed only after the loop has copied their positions.
			SpriteManager.RemoveSpriteList(fireSprites);
			// The blueprint is not used again once the clones exist.
			particleBlueprint.RemoveFromManagers(true);
			
			SpriteManager.Camera.BackgroundColor = new Color(0,0,0);
		}

		public void Reset()
		{
		}

		public void Activity()
		{
			foreach(var emitter in fireEmitters)
			{
				// This runs once per emitter on every Activity call.
				emitter.TimedEmit();
			}
		}

		public void Destroy()
		{
			fireEmitters.RemoveFromManagers();
		}
		
	}
}
