using System;
using System.Collections.Generic;
using System.Linq;
using FlatRedBall;
using FlatRedBall.Graphics;
using FlatRedBall.Instructions;
using Microsoft.Xna.Framework;
using Tap.Utilities.Audio;
using Tap.Entities;
using Tap.Global;
using Tap.Utilities.Camera;
using Tap.Utilities.Game;
using Camera = FlatRedBall.Camera;
using Tap.Data;
using Tap.Powerups;
using Microsoft.Xna.Framework.Input;
using Layer = FlatRedBall.Graphics.Layer;

namespace Tap.Screens
{
	public class Level : Screen
	{
		private const int TicksToStart = 4;
		public readonly List<BasePlayer> Players;
		
		private CameraHelper cameraHelper = new CameraHelper();
		private ScoreHelper scoreHelper = new ScoreHelper();

		public readonly List<BaseWeapon> Weapons;

		//Data
		private LevelLoader level;
		private bool roundEnded;
		private bool cameraAutoFollow;

		private Text reviveGameModeScoreHintText { get; set; }

		private readonly System.Random random;
		private readonly NoPauseTimer startCountdownTimer;
		private readonly Timer winCountdownTimer;
		private readonly Timer powerupSpawnTimer;
		private readonly Timer endRoundTimer;
		private readonly Timer scoreScreenTimer;
		private ScoreScreen scoreScreen;

		private readonly List<Powerup> spawnedPowerups;
		private readonly List<BaseWeapon> weaponsToRespawn;
		private readonly List<BasePlayer> playersToRespawn;

		protected bool IsPaused;

		//Menu Font Sprite
		private BitmapFont menuFont;
		private Sprite fightSprite;
		private Sprite drawSprite;
		private Sprite winnerSprite;

		// The pause screen that we use.
		private PauseScreen pauseScreen;

		// The disconnected controller screen that we use.
		private DisconnectedControllerScreen disconnectedControllerScreen;

		protected double mTimeScreenWasCreated;		
		protected double mAccumulatedPausedTime;

		private Powerup powerupPuddle;

		private Camera hudCamera;
		private Layer hudLayer;

  		private double pauseAdjustedGameTime
		{
			get { return TimeManager.CurrentTime - mAccumulatedPausedTime; }
			set {  }
		}

		public Level() : base(Guid.NewGuid().ToString())
		{
			mTimeScreenWasCreated = TimeManager.CurrentTime;

			playersToRespawn = new List<BasePlayer>();
			weaponsToRespawn = new List<BaseWeapon>();
			spawnedPowerups = new List<Powerup>();

			endRoundTimer = new Timer { Interval = 4000 };
			powerupSpawnTimer = new Timer { Interval = 25000 };
			winCountdownTimer = new Timer { Interval = 15000 };
			startCountdownTimer = new NoPauseTimer { Interval = 500 };
			scoreScreenTimer = new Timer { Interval = 3000 };

			random = new System.Random((int)DateTime.Now.Ticks);

			Weapons = new List<BaseWeapon>();
			Players = new List<BasePlayer>();

			mAccumulatedPausedTime = 0;

			Initialize();
		}

		private void Initialize()
		{			
			VictoryCondition.ResetRoundStatus();
			scoreScreen = LoadPopup(typeof (ScoreScreen).FullName, true) as ScoreScreen;
			scoreScreen.Hide();
			
			pauseScreen = LoadPopup(typeof(PauseScreen).FullName, true) as PauseScreen;
			pauseScreen.Hide();
			
			disconnectedControllerScreen = LoadPopup(typeof(DisconnectedControllerScreen).FullName, true) as DisconnectedControllerScreen;
			disconnectedControllerScreen.Hide();

			SpriteManager.Camera.BackgroundColor = Color.Black;

			//Initialize the level, starting locations, paths, etc.
			level = new LevelLoader(GameData.LevelNameToLoad, ContentManagerName, Players, Weapons, spawnedPowerups);
			SpriteManager.Camera.Position = level.DefaultCameraPosition;

			SpawnManager.RandomizeSpawns(level.PlayerSpawns, level.WeaponSpawns, GameData.Players);

			powerupPuddle = new Powerup(ContentManagerName, false) { LevelCollision = level.Collision };
			powerupPuddle.AddToManagers();

			foreach (var player in GameData.Players)
			{
				InitializePlayer(player);
				InitializeWeapon(player, player.WeaponSpawnPosition);
			}

			GameData.ScoreScreenPlayerList = Players;
			cameraHelper.InitCameraPosition(level.CameraBounds, SpriteManager.Camera);
			
			//Set the HUD camera stuff.

			hudCamera = new Camera(FlatRedBallServices.GlobalContentManager);
			SpriteManager.Cameras.Add(hudCamera);
			hudCamera.SetSplitScreenViewport(Camera.SplitScreenViewport.FullScreen);
			hudCamera.DrawsWorld = false;
			hudLayer = hudCamera.AddLayer();

			//HUD 
			fightSprite = SpriteManager.AddSprite("Content/Images/Exclamations/fight", ContentManagerName, hudLayer);
			fightSprite.ScaleX = 12;
			fightSprite.ScaleY = 12;
			fightSprite.Visible = false;

			drawSprite = SpriteManager.AddSprite("Content/Images/Exclamations/draw", ContentManagerName, hudLayer);
			drawSprite.ScaleX = 12;
			drawSprite.ScaleY = 12;
			drawSprite.Y -= 8;
			drawSprite.Visible = false;

			winnerSprite = SpriteManager.AddSprite("Content/Images/Exclamations/Winner", ContentManagerName, hudLayer);
			winnerSprite.ScaleX = 12f;
			winnerSprite.ScaleY = 12f;
			winnerSprite.Y += 8;
			winnerSprite.Visible = false;

			reviveGameModeScoreHintText = TextManager.AddText(string.Format("{0} Kills needed to win!", VictoryCondition.KillsToWin), SpriteManager.Camera);
			reviveGameModeScoreHintText.X = (level.CameraBounds.Left + level.CameraBounds.Right) / 2;
			reviveGameModeScoreHintText.X -= 5;
			reviveGameModeScoreHintText.Y = (level.CameraBounds.Bottom + level.CameraBounds.Top) / 2;
			reviveGameModeScoreHintText.Y += 5;
			reviveGameModeScoreHintText.Font = GameData.GetMenuFont();
			reviveGameModeScoreHintText.SetPixelPerfectScale(SpriteManager.Camera);
			reviveGameModeScoreHintText.Visible = false;
			reviveGameModeScoreHintText.AttachTo(SpriteManager.Camera, true);

			//The starting timer screen
			startCountdownTimer.Elapsed += StartCountdownTimerElapsed;
			startCountdownTimer.Start();
			SoundPlayer.PlayMenuSound("RoundFight");

			//Powerup Timer
			powerupSpawnTimer.Elapsed += PowerupSpawnTimerElapsed;
			powerupSpawnTimer.Start();
			StartCountdownTimerElapsed(null, null);
		}

		private void InitializePlayer(Player player)
		{
			//Initialize the nongame-related stuff.
			var playerEntity = new BasePlayer(ContentManagerName, true, player.Name, SpriteManager.Camera);
			var playerRepresentation = new PlayerRepresentation(ContentManagerName, true, player);

			playerEntity.SignalDeath += BasePlayerSignalDeath;

			playerEntity.Control = player.Controller;
			playerEntity.LevelCollision = level.Collision;
			playerEntity.PlayerNumber = player.PlayerNumber;
			playerEntity.Name = player.Name;

			playerEntity.VisibleRepresentation = playerRepresentation.VisibleRepresentation;
			playerEntity.Collision = playerRepresentation.Collision;

			playerEntity.Collision.AttachTo(playerEntity, true);
			playerEntity.VisibleRepresentation.AttachTo(playerEntity, true);

			playerEntity.Position = player.SpawnPosition;
			Players.Add(playerEntity);

		}
		
		private void InitializeWeapon(Player player, Vector3 startingPosition)
		{
			//Initialize the weapon stuff.
			var weaponEntity = new BaseWeapon(ContentManagerName, false, player.GetWeaponName());

			weaponEntity.VisibleRepresentation.Sprites.FindByName(player.GetWeaponName()).Visible = true;
			weaponEntity.LevelCollision = level.Collision;
			weaponEntity.AdditionalCollision = level.Forcefield;
			weaponEntity.AddToManagers();
			weaponEntity.Position = startingPosition;
			weaponEntity.OriginatingPlayerNumber = player.PlayerNumber;
			Weapons.Add(weaponEntity);
		}

		private void InitializeDeathTrail()
		{

		}

		public override void Activity(bool firstTimeCalled)
		{
			if (firstTimeCalled)
			{
                MusicPlayer.PlayLevel();
			}

			GameData.PauseAdjustedGameTime = pauseAdjustedGameTime;

			base.Activity(firstTimeCalled);

			if (!IsPaused)
			{
                GameData.UpdateControllers();
				CheckHotkeys();

				if(!startCountdownTimer.Enabled && !endRoundTimer.Enabled)
				{
					UpdatePlayers();
					UpdateWeapons();
					UpdatePowerups();
					powerupSpawnTimer.Update(TimeManager.LastUpdateGameTime);
				}

				if (level.LevelLogic != null)
				{
					level.LevelLogic.Activity();		
				}

				//Update generic stuff
				winCountdownTimer.Update(TimeManager.LastUpdateGameTime);
				endRoundTimer.Update(TimeManager.LastUpdateGameTime);
				scoreScreenTimer.Update(TimeManager.LastUpdateGameTime);

				//Grab console vars for this level
				VictoryCondition.Update(Players, Weapons);

				CheckForWinCondition();

				//Track Score (best when placed at end of Activity(), or nearby at least)
				if (endRoundTimer.Enabled)
				{
					scoreHelper.Update(level.CameraBounds);
				}
				else
				{
					scoreScreen.Hide();
				}
			}
			else
			{
				//Keep track of how long we're paused (for death trail particle effect)
				mAccumulatedPausedTime += TimeManager.SecondDifference;

				//Stop the players from sliding off screen.
				foreach(var p in Players)
				{
					p.Position = p.PausePosition;
					p.RotationZ = p.PauseRotation;
				}

				if (!pauseScreen.hudLayer.Visible && !disconnectedControllerScreen.hudLayer.Visible)
				{
					UnpauseThisScreen();
				}
			}

			startCountdownTimer.Update(TimeManager.LastUpdateGameTime);
		}

        private int ticksDone = 0;
		
		/// <summary>
		/// Fires and un-pauses the game when the start countdown timer elapses
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void StartCountdownTimerElapsed(object sender, EventArgs e)
		{
            if (ticksDone < TicksToStart)
            {
                if (VictoryCondition.ReviveOnDeath)
                {
                    reviveGameModeScoreHintText.Visible = true;
                }

                if (Players.Count > ticksDone)
                {
                    Players[ticksDone].PingLocation();
                }

                fightSprite.Visible = true;
                ticksDone++;
                return;
            }
            roundEnded = false;
            UnpauseThisScreen();
            foreach (var player in Players)
			{
				player.Go();
			}
			foreach (var weapon in Weapons)
			{
				weapon.Go();
			}

			fightSprite.Visible = false;
            reviveGameModeScoreHintText.Visible = false;


            startCountdownTimer.Elapsed -= StartCountdownTimerElapsed;
			startCountdownTimer.Stop();
		    ticksDone = 0;
		}

		/// <summary>
		/// Updates the Players Activities and Collisions
		/// </summary>
		private void UpdatePlayers()
		{
			foreach (var player in Players)
			{
				player.Activity();

				//Collide against each other
				var enemyPlayers = Players.Where(enemy => player != enemy);
				foreach (var enemy in enemyPlayers)
				{
					player.Collision.CollideAgainstBounce(
						enemy.Collision,
						player.Mass,
						enemy.Mass,
						1f);
				}
				//Check if they fall off the level
				if (player.IsAlive && !player.IsFalling && !level.LevelBounds.CollideAgainst(player.Collision))
				{
					player.StartFalling();
					if (VictoryCondition.ReviveOnDeath)
					{
						//Subtract a kill since they killed themselves!
						//This get's a bit silly, is there a better way?
						var playerState = GameData.Players.First(p => p.PlayerNumber == player.PlayerNumber);

						if (playerState.KillScore > 0)
						{
							playerState.KillScore--;
						}

						if (!player.playerSpawnTimer.Enabled)
						{
							//Respawn the player
							player.StartPlayerRespawnTimer(level.PlayerSpawns[random.Next(level.PlayerSpawns.Count)]);
						}

					}

				}

				//Pausing
				if (player.Control.StartPressed && !IsPaused)
				{
					pauseScreen.Show();
					PauseThisScreen();
				}
				else if (!player.Control.IsConnected && !IsPaused)
				{
					disconnectedControllerScreen.Show();
					PauseThisScreen();
				}
			}
		}

		/// <summary>
		/// Update the Weapon Position, Activity, and Collision
		/// </summary>
		private void UpdateWeapons()
		{
			for (var i = 0; i < Weapons.Count; i++)
			{
				//Activity is just the position:Velocity transformation if the weapon is spinning in space,
				// Or the follow the players hands code if the weapon is equipped.
				var weapon = Weapons[i];
				weapon.Activity();

				//Collide against the player(s), this will check if they are "fair game", e.g. alive, owner's minimum bounces achieved, correct status, etc.
				WeaponCollide(weapon);

				//Collide each other to create chaos
				weapon.Bash(Weapons);
 
				//Check if they fall off the level
				if (!level.LevelBounds.CollideAgainst(weapon.Collision))
				{
					WeaponLost(weapon);
				}
			}

			// Determine if All weapons are slotted to respawn
			var numSpinningWeapons = 0;
			foreach (var weapon in Weapons)
			{
				if (weapon.weaponSpawnTimer.Enabled)
				{
					numSpinningWeapons++;
				}
			}
			if (numSpinningWeapons == Weapons.Count)
			{
				var freeWeaponSpawns = level.WeaponSpawns.ToList();
				var nextWeapon = weaponsToRespawn.FirstOrDefault();

				if (nextWeapon == null)
					return;

				//Remove the next weapon from the top of the stack (the weapon we will respawn)
				if (weaponsToRespawn.Contains(nextWeapon))
				{
					weaponsToRespawn.Remove(nextWeapon);
				}
				
				//Choose a random position from the available positions
				//Remove the position from the availability list
				//Spawn the weapon in that remaining position.
				var randomIndex = random.Next(freeWeaponSpawns.Count);
				nextWeapon.Position = freeWeaponSpawns[randomIndex];
				freeWeaponSpawns.RemoveAt(randomIndex);

				nextWeapon.Go();
			}
		}

		private void UpdatePowerups()
		{
			for(var i = 0; i < spawnedPowerups.Count; i++)
			{
				var powerup = spawnedPowerups[i];
				powerup.Activity();
				PowerupCollide(powerup);
				powerup.Collision.Visible = level.Collision.Polygons[0].Visible;
				//Check if they fall off the level
				if (!level.LevelBounds.CollideAgainst(powerup.Collision))
				{
					spawnedPowerups.Remove(powerup);
					//Again, Powerup isn't what I want it to be, it's just a polygon
					powerupPuddle.VisibleRepresentation.Sprites.FindByName(powerupPuddle.Name.ToLower()).Visible = false;

				}
			}
		}
		
		private void UpdateTrailTrace()
		{

		}

		private void PowerupCollide(Powerup powerup)
		{
			foreach (BasePlayer player in Players)
			{
				if (player.IsAlive && player.Collision.CollideAgainst(powerup.Collision) && player.Powerups.Count < 1)
				{
					IPowerup p = new Mass();

					if (powerup.Name.Equals("Damage"))
					{
						if (player.HasWeapon && player.Weapon.QuadDamage) //only one powerup per player
							continue;
						p = new Damage();
					}
					else if (powerup.Name.Equals("Shield"))
					{
						p = new Shield();
					}
					else if (powerup.Name.Equals("Mass"))
					{
						p = new Mass();
					}
					else if (powerup.Name.Equals("Speed"))
					{
						p = new Speed();
					}
					else if (powerup.Name.Equals("TimeFreeze"))
					{
						p = new TimeFreeze(Players, Weapons);
					}


					p.Apply(player);
					spawnedPowerups.Remove(powerup);

					//Again, Powerup isn't what I want it to be, it's just a polygon
					powerupPuddle.VisibleRepresentation.Sprites.FindByName(powerupPuddle.Name.ToLower()).Visible = false;
				}
			}


		}


		#region Update Weapons Helper Functions

		/// <summary>
		/// Tests for the weapon's collision against the player (with all possible outcomes handled)
		/// </summary>
		/// <param name="weapon"></param>
		private void WeaponCollide(BaseWeapon weapon)
		{
			foreach (var player in Players)
			{
				//player isn't dead
				if (player.IsAlive)
				{
					//Check weapon collide against this player
					if (player.Collision.CollideAgainst(weapon.Collision))
					{
						//Weapon is swinging (extra range of "kill zone", movement intentional or not)
						if (weapon.IsInAction)
						{
							// Prevent the originating player from killing themselves, 
							// but allow them to kill themselves if they get the weapon back after a bounce.
							if (weapon.FiringPlayer != player || weapon.BounceCount > 0)
							{
								if (player.HasShield && !weapon.QuadDamage)
								{
									//Bounce the weapon
									weapon.Bounce();
									//Firing it will keep the angle, but it will be firing in the opposite direction (since we bounced it)
									//"Fire" is really "start firing" (in the direction it's already going)
									weapon.Fire(player, 0);
                                    foreach (IPowerup powerup in player.Powerups)
                                    {
                                        if (powerup is Shield)
                                        {
                                            player.Powerups.Remove(powerup);
                                            break;
                                        }
                                        else if (powerup is Mass)
                                        {
                                            player.Powerups.Remove(powerup);
                                            powerup.RemovePowerup(true);
                                            break;
                                        }
                                    }
                                    
									player.RemoveShield();

									//note, we don't want to play a sound cue, because the sheild effect/trail thing takes care of that.

									//reset the particle index
									weapon.ParticleIndex = player.PlayerNumber;
									weapon.FiringPlayer = player;
								}
								else //Weapon killed player
								{
									player.Die();
									if (VictoryCondition.ReviveOnDeath)
									{
										var playerState = GameData.Players.First(p => p.PlayerNumber == weapon.FiringPlayer.PlayerNumber);
										if (weapon.FiringPlayer.PlayerNumber == player.PlayerNumber)
										{
											if (playerState.KillScore > 0)
											{
												playerState.KillScore--;
											}
										}
										else
										{
											playerState.KillScore++;
										}

										weapon.FiringPlayer.ShowPlayerScore(playerState.KillScore);
										Log.WriteLine(String.Format("Player {0} has {1} kills",
																	playerState.Name, playerState.KillScore));

										if (player.Parent == null && !player.playerSpawnTimer.Enabled)
										{

											//Respawn the player
											player.StartPlayerRespawnTimer(level.PlayerSpawns[random.Next(level.PlayerSpawns.Count)]);
										}
									}

									//Check for win conditions at the end of the round (specifically for survival mode)
									CheckForWinCondition();
								}
							}
						}
						//weapon is NOT swinging
						//Unequipped weapon needs to be picked up by a player who kills them self on it (while swinging) OR player sees it and walks over it
						else if (!weapon.IsInAction && !player.HasWeapon && weapon.Parent == null)
						{
							Log.WriteLine(player.Name + " took weapon " + weapon.Name);
                            SoundPlayer.PlayCue("Pickup");

							//"Equip" player with weapon.
							weapon.AttachTo(player, false); //Weapons are constantly attached to their visible rep base "Weapon" object.

							weapon.PowerupUnFreeze();
							weapon.RelativePosition.X = -.5f;
							weapon.RelativePosition.Y = .5f;

							weapon.IsOnGround = false;
							weapon.BounceCount = 0;
							player.HasWeapon = true;
							player.Weapon = weapon;
							weapon.YAcceleration = 0;
							weapon.YVelocity = 0;

							weapon.ParticleIndex = player.PlayerNumber;
							var damagePowerup = player.Powerups.FirstOrDefault(p => p.Name.Equals("Damage"));
							if (damagePowerup != null)
							{
								weapon.QuadDamage = true;
								weapon.VisibleRepresentation.ScalePositionsAndScales(2.0f);
							}
						}
					}
				}
				//Dead players can block weapons (if they ain't paralyzed)
				else if (weapon.IsInAction && !weapon.QuadDamage && player.Collision.CollideAgainstBounce(
					weapon.Collision,
					.8f, 
					.2f, 
					.5f))
				{
					//Dead Process
                    weapon.Bounce();
                    if (player.Parent != null)
                    {
                        player.CorpseShieldHitCount++;
                    }

				}
			}
		}

		void BasePlayerSignalDeath(object sender, EventArgs args)
		{
			CheckForWinCondition();
		}

		private void WeaponLost(BaseWeapon weapon)
		{
			//Reset Weapon
			weapon.XVelocity = 0;
			weapon.BounceCount = 5;
			weapon.YVelocity = 0;
			weapon.YAcceleration = 0;
			weapon.IsInAction = false;
			weapon.MovementSpeed = 20;
			weapon.ParticleIndex = 0;
            weapon.RotationZVelocity = 0;
		    weapon.RotationZ = 0;
			if (weapon.QuadDamage)
			{
				//This won't exactly reset it if there's more than 1 powerup???
				weapon.VisibleRepresentation.ScalePositionsAndScales(.5f);
				weapon.QuadDamage = false;
			}
			
			//Respawn
			weapon.StartWeaponRespawnTimer(level.WeaponSpawns[random.Next(level.WeaponSpawns.Count)]);
		}
		#endregion

		/// <summary>
		/// Moves the entities to random spawn positions, revives them, and stops the weapons from respawning
		/// </summary>
		private void ReviveAndRepositionAll()
		{
			//Revive all players at a new starting position
			var freePlayerSpawns = level.PlayerSpawns.ToList();
            foreach (var player in Players)
            {
			    if (playersToRespawn.Contains(player))
			    {
			        playersToRespawn.Remove(player);
			    }

			    player.RotationZ = 0;
			    player.RotationX = 0;
			    player.RotationY = 0;
			    var index = random.Next(freePlayerSpawns.Count);
				player.Position = freePlayerSpawns[index];
                freePlayerSpawns.RemoveAt(index);
			    player.Revive();
            }

			//Spawn all weapons at a new position
			var freeWeaponSpawns = level.WeaponSpawns.ToList();
            foreach (var weapon in Weapons)
            {
                if (weaponsToRespawn.Contains(weapon))
                {
                    weaponsToRespawn.Remove(weapon);
                }
                //Move the position and stop the respawn.
                var randomIndex = random.Next(freeWeaponSpawns.Count);
				weapon.Position = freeWeaponSpawns[randomIndex];
                freeWeaponSpawns.RemoveAt(randomIndex);
                weapon.StopWeaponRespawnTimer();
            }

			//Remove any Powerups from the level
			if (spawnedPowerups.Count > 0)
			{
				spawnedPowerups.Clear();
				//Again, Powerup isn't what I want it to be, it's just a polygon
				powerupPuddle.VisibleRepresentation.Sprites.FindByName(powerupPuddle.Name.ToLower()).Visible = false;
			}

			//Re-center camera
            cameraHelper.InitCameraPosition(level.CameraBounds, SpriteManager.Camera);
			
			//Starting timer
			startCountdownTimer.Elapsed += StartCountdownTimerElapsed;
			startCountdownTimer.Start();
			StartCountdownTimerElapsed(null, null);
        }

		#region Win Condition

		/// <summary>
		/// Ends the round if either no players can win anymore or no players are moving,
		/// shows the score screen.
		/// </summary>
		private void CheckForWinCondition()
		{
			if (!roundEnded)
			{
				if (VictoryCondition.EndRoundNow)
				{
					TryEndRound();
				}
			}
		}

		/// <summary>
		/// Ends the round if physics are finished. 
		/// Currently checks all weapons and all players.
		/// </summary>
		private void TryEndRound()
		{
			//Check for physics stuff completed.
			if (Weapons.Any(weapon => weapon.IsInAction))
				return;
			if (Players.Any(player => player.IsFalling))
				return;

			//Show the draw text
			if (VictoryCondition.IsDraw)
			{
				scoreHelper.ShowDraw(Players);
				SoundPlayer.PlayMenuSound("RoundDraw");
				scoreHelper.ShowWin(null, Players, Weapons, spawnedPowerups);
				drawSprite.Visible = true;
			}
			//Someone won, show the text
			else if (VictoryCondition.WinningPlayer != -1)
			{
				var scoreData = GameData.Players.First(p => p.PlayerNumber == VictoryCondition.WinningPlayer);
				var winningPlayer = Players.First(p => p.PlayerNumber == VictoryCondition.WinningPlayer);
				
				//Change to player's victory pose
				winningPlayer.VictoryPose = true;
				winnerSprite.Visible = true;
				winningPlayer.VisibleRepresentation.Sprites.FindByName("player").CurrentChainName = "Win";
				winningPlayer.VisibleRepresentation.Sprites.FindByName("player").CurrentFrameIndex = 0;

				SoundPlayer.PlayCue(winningPlayer.IsFemale ? "VictoryFemale" : "VictoryMale");

				//Move to win screen if needed
				if (scoreData.CurrentScore >= VictoryCondition.RoundsToWin || (VictoryCondition.ReviveOnDeath && scoreData.CurrentScore == 1))
				{
					MusicPlayer.PlayWin();
					ScreenManager.CurrentScreen.MoveToScreen(typeof(WinScreen).FullName);
				}
				else //Give the player a little victory pose time (See also bottom of class)
				{
					scoreScreenTimer.Elapsed += ScoreScreenElapsed;
					scoreScreenTimer.Start();
					scoreHelper.ShowWin(winningPlayer, Players, Weapons, spawnedPowerups);
				}
			}//Someone won

			//all states for round not handled
			if (!roundEnded)
			{
				endRoundTimer.Elapsed += EndRoundElapsed;
				endRoundTimer.Start();
			}
			
			roundEnded = true;
		}

		/// <summary>
		/// Resets the state of the round, hides the score screen.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void EndRoundElapsed(object sender, EventArgs e)
		{
			roundEnded = false;
			drawSprite.Visible = false;
			winnerSprite.Visible = false;
			scoreScreen.Hide();

			//Reset timers
			endRoundTimer.Elapsed -= EndRoundElapsed;
			endRoundTimer.Stop();

			//Reset Victory Condition
			VictoryCondition.ResetRoundStatus();
			scoreHelper.Hide();
			if (level.LevelLogic != null)
			{
				level.LevelLogic.Reset();
			}
			ReviveAndRepositionAll();
			SoundPlayer.PlayMenuSound("RoundFight");
		}

        /// <summary>
		/// Part B of posing on victory
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void ScoreScreenElapsed(object sender, EventArgs e)
		{
			scoreScreenTimer.Elapsed -= ScoreScreenElapsed;
			scoreScreenTimer.Stop();
			scoreScreen.Show();
		}
		#endregion

		private void PowerupSpawnTimerElapsed(object sender, EventArgs e)
		{
			if (spawnedPowerups.Count == 0 && level.PowerupSpawns.Count > 0 && !IsPaused)
			{
                SoundPlayer.PlayCue("Magic");
				var powerup = powerupPuddle;

				var randomN = random.Next(0, 5);

				switch (randomN)
				{
					case 0:
						powerup.Name = "Shield";
						break;
					case 1:
						powerup.Name = "Damage";
						break;
					case 2:
						powerup.Name = "Mass";
						break;
					case 3:
						powerup.Name = "Speed";
						break;
					case 4:
						powerup.Name = "TimeFreeze";
						break;
				}

				randomN = random.Next(level.PowerupSpawns.Count);
				powerup.Position.X = level.PowerupSpawns[randomN].X;
				powerup.Position.Y = level.PowerupSpawns[randomN].Y;

				powerup.XVelocity = 0;
				powerup.XAcceleration = 0;
				powerup.MovementSpeed = 5;
				powerup.YAcceleration = -1;

				powerup.VisibleRepresentation.Sprites.FindByName(powerup.Name.ToLower()).Visible = true;
				//Again, Powerup isn't what I want it to be, it's just a polygon

				spawnedPowerups.Add(powerup);
			}
		}


		protected void CustomDestroy()
		{
			disconnectedControllerScreen.Destroy();
			pauseScreen.Destroy();

			foreach (var player in Players)
			{
				player.SignalDeath -= BasePlayerSignalDeath;
				player.Destroy();
			}

			foreach (var weapon in Weapons)
			{
				weapon.Destroy();
			}

			foreach (var weapon in weaponsToRespawn)
			{
				weapon.Destroy();
			}

			foreach (var powerup in spawnedPowerups)
			{
				powerup.Destroy();
			}

			level.Destroy();

			if (IsPaused)
			{
				UnpauseThisScreen();
			}

			TextManager.RemoveText(reviveGameModeScoreHintText);

			SpriteManager.RemoveSprite(fightSprite);
			SpriteManager.RemoveSprite(drawSprite);
			SpriteManager.RemoveSprite(winnerSprite);
			SpriteManager.RemoveLayer(hudLayer);
			SpriteManager.Cameras.Remove(hudCamera);

			winCountdownTimer.Dispose();
			startCountdownTimer.Dispose();
			powerupSpawnTimer.Dispose();

			spawnedPowerups.Clear();
		}

		public override void Destroy()
		{
			powerupPuddle.Destroy();
			scoreScreen.Destroy();

			base.Destroy();

			CustomDestroy();

			if (IsPaused)
			{
				UnpauseThisScreen();
			}
		}

		// These functions were taken directly from the GameScreen.
		// It's a pretty basic way to pause the game.
		private void PauseThisScreen()
		{
			foreach (var p in Players)
			{
				p.PausePosition = p.Position;
				p.PauseRotation = p.RotationZ;
			}
			IsPaused = true;
			InstructionManager.PauseEngine();
		}

		private void UnpauseThisScreen()
		{
			InstructionManager.UnpauseEngine();
			IsPaused = false;
		}

		/// <summary>
		/// Finds the level object, rotates the collision, sets the rotation speed.
		/// </summary>
		/// <param name="graphics"></param>
		/// <param name="collision"></param>
		protected static void RotateLevel(FlatRedBall.Scene graphics, FlatRedBall.Math.Geometry.ShapeCollection collision)
		{
			var level = graphics.Sprites.FindByName("level");
			if (level == null)
				return;

			collision.AttachTo(level, true);
			level.RotationZVelocity = level.RotationZVelocity < .01f ? .05f : 0f;
		}

		private void CheckHotkeys()
		{
			//Game Controls!
			if (FlatRedBall.Input.InputManager.Keyboard.KeyTyped(Keys.M))
			{
				MusicPlayer.ToggleMute();
			}
		}
	}
}
