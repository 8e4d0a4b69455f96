/*
 * Level logic that loads an emitter list from the level folder, places a copy of its snow emitter
 * where the level's snow marker sprite sits, hides those markers, and emits snow every frame.
 * Initialize must run before Activity, since Activity uses the emitter it creates.
 */
using FlatRedBall;
using FlatRedBall.Graphics;
using Tap.Data;
using Tap.Entities;
using Tap.Levels;

namespace Tap.Levels
{
	public class EdenOfDeath : Utilities.Logic.ILevelLogic
	{
		private FlatRedBall.Graphics.Particle.EmitterList particleBlueprint;
		private FlatRedBall.Graphics.Particle.Emitter snowEmitter;
		public LevelLoader Level { get; set; }
		
		public void Initialize(LevelLoader level, string contentManagerName)
		{
			Level = level;
			particleBlueprint = FlatRedBallServices.Load<FlatRedBall.Graphics.Particle.EmitterList>(System.IO.Path.Combine(Level.Folder, "LeafEmitter.emix"), contentManagerName);
			
			snowEmitter = particleBlueprint.FindByName("SnowEmitter").Clone();
			
			// The emitter takes the position of the sprite named exactly "SnowEmitter".
			snowEmitter.Position = Level.Visuals.Sprites.FindByName("SnowEmitter").Position;
			
			// Every sprite whose name contains "SnowEmitter" only marks placement, so each is
			// hidden.
			foreach(var sprite in Level.Visuals.Sprites.FindAllWithNameContaining("SnowEmitter"))
				sprite.Visible = false;
		}
		
		public void Reset()
		{
			//Nothing to reset
		}
		
		private bool done = true;
		public void Activity()
		{
			snowEmitter.TimedEmit();
			if(!done)
			{
				foreach(var player in Level.Players)
					foreach(var sprite in player.VisibleRepresentation.Sprites)
					{
						// Lowering green with texture colouring tints every player and weapon
						// sprite.
						sprite.Green = 0.15f;
						sprite.ColorOperation = ColorOperation.Texture;
					}
				foreach(var weapon in Level.Weapons)
					foreach(var sprite in weapon.VisibleRepresentation.Sprites)
					{
						sprite.Green = 0.15f;
						sprite.ColorOperation = ColorOperation.Texture;
					}
				// Setting the flag makes the tint apply once.
				done=true;
			}
		}
				
		public void Destroy()
		{
			
		}
	}
}
