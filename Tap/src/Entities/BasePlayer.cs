/*
 * Drives one player character each frame. It reads its Control input to walk, jump and throw,
 * bounces its collision circle off the level shapes, and switches the sprite animation chain to
 * match a PlayerState. Activity updates the respawn timer and then CustomActivity, which clamps
 * vertical speed, collides, moves, and ticks the shooting, falling and score timers and the held
 * powerups. Death comes either at once through Die, or after a fall through StartFalling and the
 * falling timer. Both paths mark the matching GameData.Players entry dead and raise SignalDeath.
 * StartPlayerRespawnTimer later puts the player back at a stored position, calls Revive and
 * restarts gravity with Go.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using FlatRedBall;
using FlatRedBall.Graphics.Particle;
using FlatRedBall.Graphics;
using FlatRedBall.Math.Geometry;
using Microsoft.Xna.Framework;
using Tap.Global;
using Tap.Powerups;
using Tap.Utilities.Audio;
using Tap.Utilities.Input;
using Timer = Tap.Global.Timer;

namespace Tap.Entities
{
	public class BasePlayer : PositionedObject
	{
        #region Fields

        /// <summary>
        /// Seeded from the clock ticks. Used to pick the side the body falls on and for the shield
        /// flicker.
        /// </summary>
        private readonly Random random = new Random((int)DateTime.Now.Ticks);
		private FlatRedBall.Scene shieldVisuals;

		/// <summary>
		/// Cap for the held-jump boost in Move. Each boost frame sets it to 22, or to 12 while a
		/// corpse shield is carried.
		/// </summary>
		private int maxJumpVelocity = 22;

		private PlayerState playerState;
		public bool IsFemale;
		public bool HasWeapon;
		public BasePlayer CorpseShield;
		public int CorpseShieldHitCount;

		public BaseWeapon Weapon;

		/// <summary>
		/// State to return to once a throw finishes. FireWeapon saves it and ShootingTimerElapsed
		/// restores it.
		/// </summary>
		private PlayerState lastState;
		private Camera levelCameraRef;
		private Text scoreText;
		private Timer showScoreTimer;

		public bool IsPowerupFrozen;
		/// <summary>
		/// Motion saved by PowerupFreeze and put back by PowerupUnFreeze.
		/// </summary>
		private Vector3 FrozenVelocity;
		private Vector3 FrozenAcceleration;
		private float FrozenMass;

		public Control Control;
		private bool isJumping;
		private Timer shootingTimer;
		private Timer fallingTimer;

		public Vector2 ShootingVector;
		/// <summary>
		/// Last position without NaN, so Move can restore X or Y if either becomes NaN.
		/// </summary>
		private Vector2 lastPosition;

		public Vector3 PausePosition;
		public float PauseRotation;

		/// <summary>
		/// Set each frame from Speed: Speed itself, or half of it while a corpse shield is held
		/// (Speed 10 gives 5).
		/// </summary>
		private float movementSpeed = 10.0f;
		public float Speed = 10f;
		public float Mass = 1f;

		public List<IPowerup> Powerups;
		public bool HasShield;
		private IPowerup shieldPowerup;

		public Timer playerSpawnTimer;
		private Vector3 respawnPosition;

		private EmitterList deathEmitterList;
		private bool isOnGround;

		/// <summary>
		/// One-based, since GameData.Players is indexed with PlayerNumber - 1.
		/// </summary>
		public int PlayerNumber;
		public Circle Collision;
		public Scene VisibleRepresentation;
		#endregion

		#region Properties

		protected readonly string name;

		public bool VictoryPose;

		public bool IsAlive
		{
			get { return playerState != PlayerState.Dead; }
		}

		public bool IsFalling
		{
			// True from StartFalling until the falling timer elapses.
			get { return fallingTimer.Enabled; }
		}
		protected static string ContentManagerName { get; set; }

		public ShapeCollection LevelCollision { private get; set; }

		#endregion

		public BasePlayer(string contentManagerName, bool addToManagers, string name, Camera camera)
		{
			this.name = name;
			levelCameraRef = camera;
			ContentManagerName = contentManagerName;
			LoadStaticContent(ContentManagerName);
			isOnGround = false;
			// Name comparison ignores case. Two specific names mark the character female, which
			// selects the female scream and death cues.
			if (name.ToLower() == "minna")
			{
				IsFemale = true;
			}
			if(name.ToLower() == "becca")
			{
				IsFemale = true;
			}
			
            CustomInitialize(addToManagers);

		}

        private void CustomInitialize(bool addToManagers)
		{
			// Intervals: respawn 3000, throw delay 150, fall-to-death 2850, score display 3000.
			// Each counts from the game time passed to Timer.Update.
			playerSpawnTimer = new Timer { Interval = 3000 };
			shootingTimer = new Timer { Interval = 150 };
			shootingTimer.Elapsed += ShootingTimerElapsed;
			fallingTimer = new Timer { Interval = 2850 };
			fallingTimer.Elapsed += FallingTimerElapsed;
			showScoreTimer = new Timer { Interval = 3000 };

			// The score text rides 3 units above the player but ignores the parent's rotation.
			// While it is shown, CustomActivity also cancels the player's RotationZ on it.
			scoreText = TextManager.AddText("", levelCameraRef);
			scoreText.Font = GameData.GetMenuFont();
			scoreText.SetPixelPerfectScale(levelCameraRef);
			scoreText.Visible = false;
			scoreText.ParentRotationChangesPosition = false;
			scoreText.ParentRotationChangesRotation = false;
			scoreText.AttachTo(this, true);
			scoreText.RelativeY = 3.0f;

			Powerups = new List<IPowerup>();
			FrozenVelocity = new Vector3();
			FrozenAcceleration = new Vector3();

			// The shield scene is loaded before AddToManagers registers it. It stays hidden until
			// AddShield.
			shieldVisuals = FlatRedBallServices.Load<FlatRedBall.Scene>(@"Content/Entities/BasePlayer/Shield", ContentManagerName);

			if (addToManagers)
			{
				AddToManagers();
			}

			shieldVisuals.Visible = false;
			shieldVisuals.AttachTo(this, false);

			playerState = lastState = PlayerState.Idle;
		}

        protected void CustomActivity()
		{
			// Vertical speed is kept within -25..25, whatever the jump boost or gravity did.
			YVelocity = MathHelper.Clamp(YVelocity, -25, 25);

			if (scoreText.Visible)
			{
				scoreText.RotationZ = -RotationZ;
			}

			if (CorpseShield != null)
			{
				movementSpeed = Speed / 2;
			}
			else
			{
				movementSpeed = Speed;
			}

			// We can have collision on the player even if he's not visible because, the collision still
			// exists and in the game logic objects bounce off where the body will be.  They're the same
			// entity, so when you remove the body you remove the collisions.
			CollideAgainstStaticWorld(LevelCollision);
			// Move runs after collision, so isOnGround reflects this frame's floor contact when
			// Move decides whether a jump may start.
			Move(movementSpeed);

			shootingTimer.Update(TimeManager.LastUpdateGameTime);
			fallingTimer.Update(TimeManager.LastUpdateGameTime);
			showScoreTimer.Update(TimeManager.LastUpdateGameTime);

			for (int i = 0; i < Powerups.Count; i++)
			{
				Powerups[i].Update();
			}

			if (HasShield)
			{
				// A random alpha from 0.5 to 0.999 each frame makes the shield flicker.
				shieldVisuals.Sprites.FindByName("shield").Alpha = random.Next(500, 1000) / 1000f;
			}
		}

		public void StartFalling()
		{
			fallingTimer.Start();

			// Turns the player a quarter turn and stops any spin. The player counts as alive until
			// the falling timer elapses.
			RotationZ = -MathHelper.PiOver2;
			RotationZVelocity = 0;

			SoundPlayer.PlayCue( IsFemale ? "ScreamFemale" : "ScreamMale" );
		}

		private void FallingTimerElapsed(object sender, EventArgs e)
		{
			// Stopping and disposing the timer makes it fire once. Only then is the player marked
			// dead.
			fallingTimer.Stop();
			fallingTimer.Dispose();
			playerState = PlayerState.Dead;

			// Keeps the shared GameData record in step with playerState.
			GameData.Players[PlayerNumber - 1].Dead = true;

			// Reset the player animation so they will not keep the
			// old animation or frame when revived
			VisibleRepresentation.Sprites.FindByName("player").CurrentChainName = "Die";
			VisibleRepresentation.Sprites.FindByName("player").CurrentFrameIndex = 0;

			// Listeners receive a null sender and null args, so only the event itself carries
			// meaning.
			if (SignalDeath != null)
			{
				SignalDeath(null, null);
			}
		}

		public void Revive()
		{
			// Unfreezing first restores the saved velocity, acceleration and mass.
			if (IsPowerupFrozen)
			{
				PowerupUnFreeze();
			}
			CorpseShield = null;
			CorpseShieldHitCount = 0;
			playerState = PlayerState.Idle;
			VictoryPose = false;
			GameData.Players[PlayerNumber - 1].Dead = false;

			RotationZ = 0.0f;
			RotationX = 0.0f;

			// Reset the player animation so they will not keep the
			// old animation or frame when revived
			VisibleRepresentation.Sprites.FindByName("player").CurrentChainName = "Idle";
			VisibleRepresentation.Sprites.FindByName("player").CurrentFrameIndex = 0;

			// On revive the weapon is detached but not expired, unlike on death.
			LooseWeaponForRevive();

			for (int i = 0; i < Powerups.Count; i++)
			{
				var powerup = Powerups[i];
				powerup.RemovePowerup(false);
			} 
		}

		public void DieSilent()
		{
			Die(false);
		}

		public void Die()
		{
			Die(true);
		}

		public void Die(bool scream)
		{
			// A carried corpse is dropped first: detached, given a downward acceleration of 60,
			// turned on its side and cleared.
			if (CorpseShield != null)
			{
				CorpseShield.Detach();
				CorpseShield.YAcceleration = -60;
				CorpseShield.RotationZ = -MathHelper.PiOver2;
				CorpseShield.RotationZVelocity = 0;
				CorpseShield = null;
			}

			playerState = PlayerState.Dead;

			GameData.Players[PlayerNumber - 1].Dead = true;

			RotationZVelocity = 0;

			// Coin flip: the body ends up at 90 or 270 degrees.
			if (random.Next(0, 2) == 0)
			{
				RotationZ = MathHelper.ToRadians(90);
			}
			else
			{
				RotationZ = MathHelper.ToRadians(270);
			}

			// Reset the player animation so they will not keep the
			// old animation or frame when revived
			VisibleRepresentation.Sprites.FindByName("player").CurrentChainName = "Die";
			VisibleRepresentation.Sprites.FindByName("player").CurrentFrameIndex = 0;

			// With scream false (DieSilent) both cues and the blood emit from emitter 0 are
			// skipped.
			if (scream)
			{
				SoundPlayer.PlayCue("Hit");
				SoundPlayer.PlayCue(IsFemale ? "DieFemale" : "Die");

				// Emitter the blood splat
				deathEmitterList[0].Position = Position;
				deathEmitterList[0].Emit();
			}

			// Death detaches the weapon and expires it.
			LooseWeapon();

			for (int i = 0; i < Powerups.Count; i++)
			{
				var powerup = Powerups[i];
				powerup.RemovePowerup(false);
			} 

			if (SignalDeath != null)
			{
				SignalDeath(null, null);
			}
		}

		public void LooseWeapon()
		{
			LooseWeapon(true);
		}

		public void LooseWeaponForRevive()
		{
			LooseWeapon(false);
		}

		private void LooseWeapon(bool dropWeapon)
		{
			// Detach the weapon when the character dies
			if (HasWeapon && ChildrenAsIAttachables.Count > 4)
			{
				var weapon = ChildrenAsIAttachables[4] as BaseWeapon;
				if (weapon != null)
				{
					weapon.Detach();

					if (dropWeapon)
					{
						weapon.ExpireWeapon();
					}
				}

				HasWeapon = false;
			}
		}

		public void Go()
		{
			Acceleration.Y = -60;

			PingLocation();
		}

		public void PingLocation()
		{
			// Uses emitter index PlayerNumber, whereas the death splat uses index 0.
			deathEmitterList[PlayerNumber].X = X;
			deathEmitterList[PlayerNumber].Y = Y;
			deathEmitterList[PlayerNumber].TimedEmit();
		}

		private void Move(float speed)
		{
			// While frozen the player ignores input and its last position is not updated.
			if (IsPowerupFrozen)
			{
				return;
			}

			// A NaN coordinate is replaced by the stored value before the stored value is
			// refreshed.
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

			// A dead or posing player still has its position record refreshed but ignores input.
			if ((playerState == PlayerState.Dead) || VictoryPose)
			{
				return;
			}

			// A jump starts only on the ground and only when not already falling faster than 8. It
			// sets upward speed to 8.
			if (Control.JumpPressed && isOnGround && YVelocity > -8)
			{
				Velocity.Y = 8;
				isOnGround = false;
				isJumping = true;

				playerState = PlayerState.Jumping;
				VisibleRepresentation.Sprites.FindByName("player").CurrentChainName = "Jump";
				VisibleRepresentation.Sprites.FindByName("player").CurrentFrameIndex = 0;
			}
			else if (Control.Jump && isJumping && Velocity.Y > 4)
			{
				// Holding jump while rising faster than 4 adds 2.4 per frame until the cap.
				// Ignoring gravity, 8 reaches 22.4 after six frames and the seventh ends the
				// boost. With a corpse shield the cap is 12.
				if (CorpseShield != null)
				{
					maxJumpVelocity = 12;
				}
				else
				{
					maxJumpVelocity = 22;
				}

				if (YVelocity < maxJumpVelocity)
				{
					YVelocity += 2.4f;
				}
				else
				{
					isJumping = false;
				}
			}

			// Releasing jump ends the boost for the rest of this jump.
			if (isJumping && !Control.Jump)
			{
				isJumping = false;
			}

			if (Control.Left)
			{
				// Left speeds up by 1 per frame on the ground and 0.3 in the air, capped at speed.
				// With speed 10 a standing player reaches -10 in ten frames. Left sets RotationY
				// to 0 and Right sets it to Pi.
				Velocity.X = !isOnGround
					 ? MathHelper.Clamp(Velocity.X - 0.3f, -speed, speed)
					 : MathHelper.Clamp(Velocity.X - 1f, -speed, speed);

				if (playerState != PlayerState.Walking &&
					playerState != PlayerState.Shooting &&
					playerState != PlayerState.Dead)
				{
					playerState = PlayerState.Walking;
					VisibleRepresentation.Sprites.FindByName("player").CurrentChainName = "Walk";
					VisibleRepresentation.Sprites.FindByName("player").CurrentFrameIndex = 0;
				}

				RotationY = 0f;
			}
			else if (Control.Right)
			{
				XVelocity = !isOnGround
					 ? MathHelper.Clamp(XVelocity + 0.3f, -speed, speed)
					 : MathHelper.Clamp(XVelocity + 1f, -speed, speed);

				if (playerState != PlayerState.Walking &&
					playerState != PlayerState.Shooting &&
					playerState != PlayerState.Dead)
				{
					playerState = PlayerState.Walking;
					VisibleRepresentation.Sprites.FindByName("player").CurrentChainName = "Walk";
					VisibleRepresentation.Sprites.FindByName("player").CurrentFrameIndex = 0;
				}

				RotationY = MathHelper.Pi;
			}
			else if ((Math.Abs(XVelocity) < .1) && XVelocity != 0f)
			{
				// With no left or right input, speed under 0.1 snaps to 0. Otherwise it loses a
				// fifth each frame, e.g. 5, 4, 3.2.
				XVelocity = 0f;
			}
			else
			{
				XVelocity += -XVelocity * 0.2f;
			}

			// Near-zero speed returns the player to Idle, unless it is shooting or dead, and
			// stands it upright.
			if (XVelocity > -0.3f && XVelocity < 0.3f)
			{
				if (playerState != PlayerState.Idle &&
					playerState != PlayerState.Shooting &&
					playerState != PlayerState.Dead)
				{
					playerState = PlayerState.Idle;
					VisibleRepresentation.Sprites.FindByName("player").CurrentChainName = "Idle";
					VisibleRepresentation.Sprites.FindByName("player").CurrentFrameIndex = 0;
				}

				RotationZVelocity = RotationZ = 0;
			}
			else if (!isOnGround)
			{
				// no rotation if they have a corpse shield

				if (Math.Abs(RotationZVelocity) < .000001 && RotationZVelocity != 0f)
				{
					// z rotation is so small its not worth it
					if (CorpseShield == null && Parent == null)
					{
					    // Spin smaller than 0.000001 is cleared. Otherwise the next branch sets
					    // spin to -2 times XVelocity, so XVelocity 3 gives -6. Both are skipped
					    // while carrying a corpse or attached to a parent.
					    RotationZVelocity = 0f;
					}
				}
				else if (CorpseShield == null && Parent == null)
				{
					// 2* so Z axis rotation doesn't immediately stop too fast when revived with a negative rotation
					RotationZVelocity = XVelocity * -2;
				}
			}
			else
			{
				// On the ground with real speed the player stays upright.
				RotationZVelocity = RotationZ = 0;
			}

			// face in +x direction if you are moving in +x 
			if (!isOnGround)
			{
				// In the air, moving right turns RotationY to Pi only with a corpse shield, while
				// moving left sets it to 0.
				if (XVelocity > 0.1f)
				{
					if (CorpseShield != null)
					{
						RotationY = (float)Math.PI;
					}
				}
				else if (XVelocity < -0.1f)
				{
					RotationY = 0f;
				}
			}

			// Fire throws only without a corpse shield and when not mid-throw. With a corpse
			// shield the same press launches the corpse instead.
			if (Control.Fire && playerState != PlayerState.Shooting && CorpseShield == null)
			{
				FireWeapon();
			}

			if (Control.Fire && CorpseShield != null)
			{
				// Go gives the released corpse gravity and pings its emitter before it is
				// detached.
				CorpseShield.Go();
				CorpseShield.Detach();
				CorpseShield.RotationZ = -MathHelper.PiOver2;
				CorpseShield = null;
			}
		}

		private void FireWeapon()
		{
			// Without a weapon there is no state change, sound or timer.
			if (!HasWeapon)
			{
				return;
			}

			lastState = playerState;
			playerState = PlayerState.Shooting;
			
			// Direction is taken at the press, before the delayed release in ShootingTimerElapsed.
			ShootingVector = GetShootingVector();
			shootingTimer.Start();

			VisibleRepresentation.Sprites.FindByName("player").CurrentChainName = "Throw";
			VisibleRepresentation.Sprites.FindByName("player").CurrentFrameIndex = 0;

			SoundPlayer.PlayCue( "Throw" );
		}

		private void ShootingTimerElapsed(object sender, EventArgs e)
		{
			// With five or fewer children there is nothing to throw. Only the timer is stopped.
			if (ChildrenAsIAttachables.Count <= 4)
			{
				shootingTimer.Stop();
				return;
			}

			var weapon = ChildrenAsIAttachables[4] as BaseWeapon;
			if (weapon != null)
			{
				weapon.Fire(this, 0);
			}

			shootingTimer.Stop();
			HasWeapon = false;

			// Restores the saved state's chain: Walking gives Walk, Idle gives Idle, anything else
			// gives Jump. A saved Shooting falls back to Idle, and a dead player keeps its Die
			// chain.
			if (lastState != PlayerState.Shooting && playerState != PlayerState.Dead)
			{
				playerState = lastState;
				VisibleRepresentation.Sprites.FindByName("player").CurrentChainName = (playerState == PlayerState.Walking) ? "Walk" : (playerState == PlayerState.Idle) ? "Idle" : "Jump";
				VisibleRepresentation.Sprites.FindByName("player").CurrentFrameIndex = 0;
			}
			else
			{
				if (playerState != PlayerState.Dead)
				{
					playerState = PlayerState.Idle;
					VisibleRepresentation.Sprites.FindByName("player").CurrentChainName = "Idle";
					VisibleRepresentation.Sprites.FindByName("player").CurrentFrameIndex = 0;
				}
			}
		}

		private Vector2 GetShootingVector()
		{
			// Each axis is -1, 0 or 1 and the vector is not normalised. Right wins over Left and
			// Down over Up, so Left plus Up gives (-1, 1).
			float dirX = 0;
			float dirY = 0;

			if (Control.Left)
			{
				dirX = -1;
			}
			if (Control.Right)
			{
				dirX = 1;
			}
			if (Control.Up)
			{
				dirY = 1;
			}
			if (Control.Down)
			{
				dirY = -1;
			}

			return new Vector2(dirX, dirY);
		}

		private void CollideAgainstStaticWorld(ShapeCollection worldCollision)
		{
			// isOnGround changes only on contact. An upward push (positive Y reposition) means
			// floor; any other contact, such as a wall, clears it.
			if (Collision.CollideAgainstBounce(worldCollision, 0, 1, 0))
			{
				var hitFloor = Collision.LastMoveCollisionReposition.Y > 0;

				isOnGround = hitFloor;
			}
		}

		public void AddPowerup(IPowerup powerup)
		{
			Powerups.Add(powerup);
		}

		public void RemovePowerup(IPowerup powerup)
		{
			Powerups.Remove(powerup);
		}

		public void AddShield(IPowerup shield)
		{
			HasShield = true;
			shieldPowerup = shield;
			// While HasShield is true, CustomActivity flickers this scene.
			shieldVisuals.Visible = true;
		}
		
		public void RemoveShield()
		{
			HasShield = false;
			shieldVisuals.Visible = false;
		}

		public void PowerupFreeze()
		{
			// The guard stops a second freeze from overwriting the saved motion with zeros.
			if (!IsPowerupFrozen)
			{
				IsPowerupFrozen = true;

				FrozenVelocity = Velocity;
				Velocity.X = 0;
				Velocity.Y = 0;

				FrozenAcceleration = Acceleration;
				Acceleration.X = 0;
				Acceleration.Y = 0;

				FrozenMass = Mass;
				Mass = 1000;
			}
		}

		public void PowerupUnFreeze()
		{
			if (IsPowerupFrozen)
			{
				IsPowerupFrozen = false;

				Velocity = FrozenVelocity;
				Acceleration = FrozenAcceleration;
				Mass = FrozenMass;
			}
		}

		public void StartPlayerRespawnTimer(Vector3 respawnPosition)
		{
			this.respawnPosition = respawnPosition;
			// The handler is attached on each call and removes itself when it fires.
			playerSpawnTimer.Elapsed += PlayerSpawnTimerElapsed;
			playerSpawnTimer.Start();
		}

		private void PlayerSpawnTimerElapsed(object sender, EventArgs e)
		{
			playerSpawnTimer.Stop();
			playerSpawnTimer.Elapsed -= PlayerSpawnTimerElapsed;

			// Sometimes the player doesn't detach, this helps prevent bugs dealing with assigning a new parent
			if (Parent != null)
			{
				Detach();
			}

			// Order matters. The position is set first, then Revive resets state and animation,
			// then Go restarts gravity and pings the emitter.
			Position = respawnPosition;
			Revive();
			Go();
		}

		public void ShowPlayerScore(int score)
		{
			scoreText.DisplayText = score.ToString();
			scoreText.Visible = true;

			// Subscribed here and unsubscribed by the handler after it hides the text.
			showScoreTimer.Elapsed += ShowScoreTimerElapsed;
			showScoreTimer.Start();
		}

		public void ShowScoreTimerElapsed(object sender, EventArgs e)
		{
			showScoreTimer.Stop();
			showScoreTimer.Elapsed -= ShowScoreTimerElapsed;

			scoreText.Visible = false;
		}

		public virtual void AddToManagers()
		{
			SpriteManager.AddPositionedObject(this);
			shieldVisuals.AddToManagers();
		}

		public virtual void Activity()
		{
			// Update timers
			playerSpawnTimer.Update(TimeManager.LastUpdateGameTime);

			CustomActivity();
		}

		public virtual void Destroy()
		{
			// Releases the timers, scenes, collision circle, score text and each loaded death
			// emitter from their managers.
			playerSpawnTimer.Dispose();
			shootingTimer.Dispose();
			fallingTimer.Dispose();

			SpriteManager.RemoveScene(shieldVisuals, true);
			SpriteManager.RemoveScene(VisibleRepresentation, true);

			ShapeManager.Remove(Collision);

			SpriteManager.RemovePositionedObject(this);
			TextManager.RemoveText(scoreText);

			foreach (var emitter in deathEmitterList)
			{
				SpriteManager.RemoveEmitter(emitter);
			}
		}

		private void LoadStaticContent(string contentManagerName)
		{
			// Loaded in the constructor, before CustomInitialize, so the emitters exist before Die
			// or Go index into them.
			deathEmitterList = FlatRedBallServices.Load<EmitterList>(@"Content/Entities/BasePlayer/DeathEmitterList.emix", contentManagerName);
		}

		public event SignalDeathEvent SignalDeath;
	}
}
