/*
 * A falling pickup entity. Each instance clones a shared scene and collision circle that are
 * loaded once per content manager, registers them with the sprite and shape managers, and starts
 * moving down at MovementSpeed with a small constant downward acceleration. Activity repairs NaN
 * coordinates, pulses each sprite's alpha between 0.5 and 1, and collides the circle with
 * LevelCollision, setting IsOnGround when pushed upward.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using FlatRedBall;
using FlatRedBall.Graphics;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using FlatRedBall.AI.Pathfinding;
using FlatRedBall.Graphics.Particle;
using FlatRedBall.Graphics.Model;
using FlatRedBall.Math;
using FlatRedBall.Math.Geometry;
using FlatRedBall.Math.Splines;
using Tap.Entities;
using FlatRedBall.Graphics.Animation;
using FlatRedBall.Graphics.Textures;
using FlatRedBall.Specialized;
using FlatRedBall.Audio;
using FlatRedBall.Math.Collision;
using FlatRedBall.Screens;
using Tap.Screens;

namespace Tap.Entities
{
	public class Powerup : PositionedObject
	{
		#region Fields

		private float elasticity;
		private Vector2 lastPosition;

		/// <summary>
		/// Static and shared by all instances. Each constructor and LoadStaticContent overwrites
		/// it.
		/// </summary>
		public static string ContentManagerName { get; set; }

		/// <summary>
		/// Shared templates. Instances use clones of them.
		/// </summary>
		public static Scene Visuals;
		private static ShapeCollection CollisionFile;

		public bool IsOnGround;
		public int BounceCount;

		public bool IsInAction;
		public BasePlayer FiringPlayer;
		public Scene VisibleRepresentation;

		private Circle mCollision;

		#endregion

		#region Properties

		public Circle Collision
		{
			get { return mCollision; }
		}

		public ShapeCollection LevelCollision { get; set; }

		#endregion

		/// <summary>
		/// Defaults to registering with the managers, which also starts the fall.
		/// </summary>
		public Powerup(string contentManagerName) : this(contentManagerName, true)
		{ }

		/// <summary>
		/// Initialize replaces this 25 with 5, so Go launches the pickup downward at 5.
		/// </summary>
		public float MovementSpeed = 25.0f;
		public float RotationSpeed = 20.0f;
		private float pulseSpeed = 2.0f;

		public Powerup(string contentManagerName, bool addToManagers)
		{
			ContentManagerName = contentManagerName;
			Initialize(addToManagers);
		}

		#region CustomInitialize, UpdateDependencies, AddToManagers & Activity

		private void CustomInitialize()
		{
			Go();
		}

		private void Go()
		{
			IsInAction = true;

			// We need a constant acceleration so that the power ups can fall and jump back up
			YAcceleration = -1;
			// With MovementSpeed 5 this starts at -5, and the acceleration of -1 keeps adding
			// downward speed.
			YVelocity = -MovementSpeed;
		}

		private void CustomActivity()
		{
			if (float.IsNaN(X))
			{
				X = lastPosition.X;
			}

			if (float.IsNaN(Y))
			{
				Y = lastPosition.Y;
			}

			lastPosition.X = X;
			lastPosition.Y = Y;

			foreach (var sprite in VisibleRepresentation.Sprites)
			{
				// Alpha ping-pongs: at 1 or more it fades at rate 2, at 0.5 or less it brightens
				// at rate 2, and in between the rate is left alone.
				if (sprite.Alpha >= 1.0f)
				{
					sprite.AlphaRate = -pulseSpeed;
				}
				else if (sprite.Alpha <= 0.5f)
				{
					sprite.AlphaRate = pulseSpeed;
				}
			}

			CollideAgainstStaticWorld(Collision, LevelCollision);
		}

		public void CollideAgainstStaticWorld(Circle thisCollision, ShapeCollection worldCollision)
		{
			// Elasticity is 0 from Initialize, so a hit removes velocity into the surface rather
			// than reflecting it.
			if (Collision.CollideAgainstBounce(worldCollision, 0, 1, elasticity))
			{
				// A positive Y reposition means the circle was pushed up, i.e. it landed.
				var hitFloor = Collision.LastMoveCollisionReposition.Y > 0;

				IsOnGround = hitFloor;
			}
		}

		public void Initialize(bool addToManagers)
		{
			LoadStaticContent(ContentManagerName);

			// Cloning gives each instance its own sprites and circle.
			VisibleRepresentation = Visuals.Clone();

			mCollision = CollisionFile.Circles.FindByName("Circle").Clone();

			MovementSpeed = 5.0f;
			IsOnGround = false;
			BounceCount = 0;
			IsInAction = false;
			RotationSpeed = 20.0f;
			elasticity = 0;

			if (addToManagers)
			{
				AddToManagers();
			}
		}

		/// <summary>
		/// Registration attaches the clones to this object, hides the circle, then calls
		/// CustomInitialize. Go therefore runs only when addToManagers is true.
		/// </summary>
		public virtual void AddToManagers()
		{
			SpriteManager.AddPositionedObject(this);

			VisibleRepresentation.AddToManagers();
			VisibleRepresentation.AttachTo(this, false);

			ShapeManager.AddCircle(mCollision);
			mCollision.AttachTo(this, false);

			mCollision.Visible = false;

			CustomInitialize();
		}

		public virtual void Activity()
		{
			CustomActivity();
		}

		public virtual void Destroy()
		{
			SpriteManager.RemovePositionedObject(this);

			VisibleRepresentation.RemoveFromManagers();

			ShapeManager.Remove(Collision);
		}

		#endregion

		public static void LoadStaticContent(string contentManagerName)
		{
			ContentManagerName = contentManagerName;
			// Each asset is loaded once per content manager and kept as non-disposable. Later
			// calls fetch the stored copy.
			if (!FlatRedBallServices.IsLoaded<FlatRedBall.Scene>(@"Content/Entities/Powerup/Visuals", ContentManagerName))
			{
				Visuals = FlatRedBallServices.Load<FlatRedBall.Scene>(@"Content/Entities/Powerup/Visuals", ContentManagerName);
				FlatRedBallServices.AddNonDisposable(@"Content/Entities/Powerup/Visuals", Visuals, ContentManagerName);
			}
			else
			{
				Visuals = FlatRedBallServices.GetNonDisposable<FlatRedBall.Scene>(@"Content/Entities/Powerup/Visuals", ContentManagerName);
			}
			if (!FlatRedBallServices.IsLoaded<ShapeCollection>(@"Content/Entities/Powerup/CollisionFile", ContentManagerName))
			{
				CollisionFile = FlatRedBallServices.Load<ShapeCollection>(@"Content/Entities/Powerup/CollisionFile", ContentManagerName);
				FlatRedBallServices.AddNonDisposable(@"Content/Entities/Powerup/CollisionFile", CollisionFile, ContentManagerName);
			}
			else
			{
				CollisionFile = FlatRedBallServices.GetNonDisposable<ShapeCollection>(@"Content/Entities/Powerup/CollisionFile", ContentManagerName);
			}
		}
	}
}
