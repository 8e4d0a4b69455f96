using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using FlatRedBall;
using FlatRedBall.Graphics.Model;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FlatRedBall.Screens;
using FlatRedBall.Graphics.Particle;
using Tap.Utilities.Input;
using Tap.Global;
using Tap.Entities;
using Tap.Data;

namespace Tap.Screens
{
	public class IntroScreen : Screen
	{
		private Utilities.Camera.CameraHelper cameraHelper = new Utilities.Camera.CameraHelper();

		FlatRedBall.Math.Geometry.AxisAlignedRectangle cameraBounds;

		#region Assets

		// Current asset pack
		FlatRedBall.Scene assets;

		// Font
		FlatRedBall.Graphics.BitmapFont menuFont;

		#endregion

		#region Menu

		GameData.MenuState previousMenu;

		#endregion

		#region Intro

		// List of logos
		List<FlatRedBall.Sprite> introLogoList = new List<Sprite>();

		// When did the intro start
		double introLogoStartTime;

		// Current value of progress bar
		int introProgress = 0;

		#endregion

		#region Attract

		// Elapsed timer
		private Tap.Global.Timer attractStartPressedTimer;

		#endregion

		#region Player
		// Control object of last person who pressed a button
		Control playerControl;

		// Record if start has been pressed already, so that when we load up
		// the player menu it doesn't instantly skip to next after pressing start on the attract screen
		bool playerMenuButtonHeld = false;

		// Random character selection for players
		Random playerRandom;

		// Start level timer
		private Tap.Global.Timer playerStartLevelTimer;

		// List of character-select rows for each player
		Dictionary<int, CharacterList> playerCharacters;

		// Some little setup bits are only done once
		bool playerInit = false;

		#endregion

		#region Level

		// Levels from the available level directories
		List<LevelDescription> levelMenuList { get; set; }

		// Graphics for all levels
		Dictionary<int, FlatRedBall.Graphics.Text> levelTextList { get; set; }

		// Start level timer
		private readonly Tap.Global.Timer levelStartLevelTimer = new Tap.Global.Timer()
		{
			Interval = 1300
		};

		// Trial levels
		List<LevelDescription> levelTrialLevels = new List<LevelDescription>();

		// Index of the currently ticked option
		int levelCurrentTextIndex { get; set; }

		// Some little setup bits are only done once
		bool levelInit = false;

		#endregion

		#region Options
		/// <summary>
		/// Pointer for the level menu (centered to the left among the level names)
		/// </summary>
		BaseWeapon optionsSelectedLevelPointer;

		/// <summary>
		/// Effect for the pointer
		/// </summary>
		EmitterList optionsNinjaParticle;

		/// <summary>
		/// Text currently being created for the options menu
		/// </summary>
		FlatRedBall.Graphics.Text optionsText;

		/// <summary>
		/// Graphics for all options
		/// </summary>
		Dictionary<int, FlatRedBall.Graphics.Text> optionsTextList = new Dictionary<int, FlatRedBall.Graphics.Text>();

		/// <summary>
		/// Graphics for all option data
		/// </summary>
		public Dictionary<int, FlatRedBall.Graphics.Text> optionsDataTextList = new Dictionary<int, FlatRedBall.Graphics.Text>();

		/// <summary>
		/// Index of the currently ticked option
		/// </summary>
		int optionsCurrentTextIndex { get; set; }

		/// <summary>
		/// Some little setup bits are only done once
		/// </summary>
		bool optionsInit = false;

		// Options ruler for display overscan
		FlatRedBall.Sprite optionsRulerSprite;
		FlatRedBall.Graphics.Text optionsRulerText1;
		FlatRedBall.Graphics.Text optionsRulerText2;
		#endregion

		/// <summary>
		/// The maximum overscan the user can select
		/// </summary>
		int maxDisplayOverscan = 20;

		/// <summary>
		/// When the display mode is set to 'respawn', this is what is shown, otherwise 'normal' is shown
		/// </summary>
		const string optionsModeRespawnText = "Respawn";

		/// <summary>
		/// When the display mode is set to 'normal', this is what is shown, otherwise 'respawn' is shown
		/// </summary>
		const string optionsModeNormalText = "Stay dead";

		/// <summary>
		/// Intro animation speed.
		/// </summary>
		const float introAlpharate = 3f;
		/// <summary>
		/// Constructor
		/// </summary>
		public IntroScreen()
			: base("IntroScreen")
		{
			mAccumulatedPausedTime = 0;
		}

		/// <summary>
		/// Current time minus the time spent paused.
		/// </summary>
		private double pauseAdjustedGameTime
		{
			get { return TimeManager.CurrentTime - mAccumulatedPausedTime; }
			set { }
		}

		bool isPaused;
		static double mAccumulatedPausedTime;

		public static double PauseAdjustedCurrentTime
		{
			get { return TimeManager.CurrentTime - mAccumulatedPausedTime; }
		}

		public override void Initialize(bool addToManagers)
		{
			// Load the asset file
			assets = FlatRedBall.FlatRedBallServices.Load<FlatRedBall.Scene>(@"Content/Screens/IntroScreen/IntroScreen", ContentManagerName);

			// Load the various assets we need for our repertoire of menu options
			optionsNinjaParticle = FlatRedBall.FlatRedBallServices.Load<EmitterList>(@"Content/Entities/Ninjastar/LoadingParticle.emix", ContentManagerName);
			optionsRulerSprite = assets.Sprites.FindByName("optionsRulerSprite");
			optionsRulerText1 = assets.Texts.FindByName("optionsRulerText1");
			optionsRulerText2 = assets.Texts.FindByName("optionsRulerText2");
			optionsSelectedLevelPointer = new BaseWeapon(ContentManagerName, false, "ninjastar");

			// Ensure animations are stopped to start with
			foreach (FlatRedBall.Sprite sprite in optionsSelectedLevelPointer.VisibleRepresentation.Sprites)
				sprite.Visible = false;
			foreach (FlatRedBall.Sprite sprite in assets.Sprites)
				sprite.Visible = false;

			menuFont = GameData.GetMenuFont();

			// Register all the assets we just loaded
			assets.AddToManagers();

			// Border always on
			FlatRedBall.Sprite border = assets.Sprites.FindByName("frame");
			border.Visible = true;

			// Attract start pressed timer
			attractStartPressedTimer = new Tap.Global.Timer()
			{
				Interval = 350
			};

			levelInit = false;
			playerInit = false;
			optionsInit = false;

			Utilities.Audio.MusicPlayer.PlayIntro();

			// Background colour
			FlatRedBall.SpriteManager.Camera.BackgroundColor = new Microsoft.Xna.Framework.Color(255, 255, 255);

			FlatRedBall.Math.Geometry.ShapeCollection collision = FlatRedBall.FlatRedBallServices.Load<FlatRedBall.Math.Geometry.ShapeCollection>("Content/Screens/IntroScreen/Collision", ContentManagerName);
			cameraBounds = collision.AxisAlignedRectangles.FindByName("View");
			cameraHelper.InitCameraPosition(cameraBounds, FlatRedBall.SpriteManager.Camera);

			// Menu start
			GameData.menuState = GameData.MenuState.None;
			if (GameData.desiredMenu == GameData.MenuState.None)
			{
				MoveToMenu(GameData.MenuState.Intro);
			}
			else
			{
				MoveToMenu(GameData.desiredMenu);
				GameData.desiredMenu = GameData.MenuState.None;
			}
		}

		private void LoadIntro()
		{
			foreach (FlatRedBall.Sprite sprite in assets.Sprites.FindSpritesWithNameContaining("introLogo"))
			{
				sprite.Alpha = 0f;
				sprite.Visible = true;
				introLogoList.Add(sprite);
			}
			assets.Sprites.FindSpritesWithNameContaining("introPressSkip")[0].Alpha = 0f;

			introLogoStartTime = TimeManager.CurrentTime;
			introLogoList[0].AlphaRate = introAlpharate;

			assets.Sprites.FindSpritesWithNameContaining("introBar")[0].ScaleXVelocity = 0.5f;
			assets.Sprites.FindSpritesWithNameContaining("introBar")[0].XVelocity = 0.5f;

			System.Threading.Thread thread = new System.Threading.Thread(new System.Threading.ThreadStart(GameData.PreloadCharacters));
			thread.Start();
		}

		private void LoadWelcome()
		{
			attractStartPressedTimer.Elapsed -= IntroStartPressedTimer_Tick;
			attractStartPressedTimer.Elapsed += IntroStartPressedTimer_Tick;
			assets.Sprites.FindSpritesWithNameContaining("attractStart")[0].Visible = true;
			assets.Sprites.FindSpritesWithNameContaining("attractLogo")[0].Visible = true;

			assets.Sprites.FindSpritesWithNameContaining("attractStart")[0].AlphaRate = 0f;
			assets.Sprites.FindSpritesWithNameContaining("attractStart")[0].Alpha = 1f;

			GameData.Players.Clear();
			foreach (Control controller in GameData.Controllers)
				controller.IsAssigned = false;
		}

		private void LoadPlayer()
		{
			// Make a new empty set of character rows
			if (playerCharacters != null)
			{
				foreach (KeyValuePair<int, CharacterList> character in playerCharacters)
				{
					character.Value.Destroy();
				}
			}
			playerCharacters = new Dictionary<int, CharacterList>();

			// Start level timer and random first setup
			if (!playerInit)
			{
				playerStartLevelTimer = new Tap.Global.Timer()
				{
					Interval = 250
				};
				playerRandom = new Random();
			}

			// Add a character row for each player
			foreach (Player player in GameData.Players)
			{
				playerCharacters.Add(player.PlayerNumber, new CharacterList(player.Name, player.PlayerNumber));
				DrawPlayerSelectGraphics(player, false);
			}

			// Decorative graphics
			foreach (FlatRedBall.Sprite sprite in assets.Sprites.FindSpritesWithNameContaining("player"))
			{
				sprite.Visible = true;
			}
			foreach (FlatRedBall.Graphics.Text text in assets.Texts.FindAllWithNameContaining("player"))
			{
				text.Visible = true;
			}
			assets.Sprites.FindByName("playerVs").Visible = false;
			assets.Texts.FindByName("playerHint").Visible = GameData.Players.Count < 2;

			// Font
			foreach (FlatRedBall.Graphics.Text text in assets.Texts.FindAllWithNameContaining("player"))
			{
				text.Font = menuFont;
			}
			assets.Sprites.FindByName("playerPlayer1background").RotationZVelocity = -0.03f;
			assets.Sprites.FindByName("playerPlayer2background").RotationZVelocity = 0.03f;
			assets.Sprites.FindByName("playerPlayer3background").RotationZVelocity = 0.03f;
			assets.Sprites.FindByName("playerPlayer4background").RotationZVelocity = -0.03f;

			// Some stuff is only set up the first time
			if (!playerInit)
			{
				// Play a sound when the player select screen first opens
				Utilities.Audio.SoundPlayer.PlayMenuSound("Back");

				// Ignore the start press carried over from the previous screen
				playerMenuButtonHeld = true;
			}

			// Register start event
			playerStartLevelTimer.Elapsed -= PlayerStartLevelTimerElapsed;
			playerStartLevelTimer.Elapsed += PlayerStartLevelTimerElapsed;

			// Show character sprites about.
			for (int i = 1; i <= playerCharacters.Count; i++)
			{
				playerCharacters[i].ShowSprite();
			}

			// Make sure all rows restart in the non-selected state
			foreach (Player player in GameData.Players)
			{
				CharacterList characters = playerCharacters[player.PlayerNumber];
				characters.Confirmed = false;
				DrawPlayerSelectGraphics(player, false);

				// Right now, start button holding might be detected over more than one
				// screen because of timing issues, so just to be safe we set it to false
				// so it is ready for this menu and waits until start is released
				characters.OkHeld = false;

				// Refresh banner
				assets.Sprites.FindByName("playerPlayer" + player.PlayerNumber + "Join").Visible = false;
				assets.Texts.FindByName("playerPlayer" + player.PlayerNumber + "join").Visible = false;
			}

			// This only happens once
			playerInit = true;
		}

		private void LoadLevel()
		{
			// Reset score
			GameData.ResetScore();

			// Show decorative graphics
			assets.Sprites.FindSpritesWithNameContaining("levelArrow1")[0].Visible = true;
			assets.Sprites.FindSpritesWithNameContaining("levelArrow2")[0].Visible = true;
			assets.Sprites.FindSpritesWithNameContaining("levelConfirm")[0].Visible = true;
			assets.Sprites.FindSpritesWithNameContaining("levelBack")[0].Visible = true;
			assets.Sprites.FindSpritesWithNameContaining("levelOptions")[0].Visible = true;

			assets.Sprites.FindSpritesWithNameContaining("levelFrame")[0].Visible = true;
			assets.Sprites.FindByName("levelShuriken").Visible = true;
			assets.Sprites.FindByName("levelShowGuide").Visible = true;
			assets.Texts.FindByName("levelShowGuide").Visible = true;
			assets.Texts.FindByName("levelSigninOnlineGamerWarning").Alpha = 0;

			foreach (FlatRedBall.Graphics.Text text in assets.Texts.FindAllWithNameContaining("level"))
			{
				text.Visible = true;
			}

			// Button events
			levelStartLevelTimer.Elapsed -= StartLevelTimerElapsed;
			levelStartLevelTimer.Elapsed += StartLevelTimerElapsed;

			menuFont = GameData.GetMenuFont();

			// Only do the first-time set-up once
			if (!levelInit)
			{
				// Get list of available levels from the levels directory
				levelMenuList = new List<LevelDescription>();
				levelMenuList.Add(new LevelDescription("Random", "Random"));
				levelMenuList.AddRange(LevelLoader.GetLevelDescriptions(ContentManagerName));

				// Make a list of text labels for the levels that we can fade in and out
				levelTextList = new Dictionary<int, FlatRedBall.Graphics.Text>();

				// All level labels share the same position, only the selected one is shown
				const float gapBetweenItems = 7;
				float nextItemPosition = -gapBetweenItems;
				int count = 0;

				// Create text labels and position them
				foreach (LevelDescription levelDescription in levelMenuList)
				{
					FlatRedBall.Graphics.Text text = FlatRedBall.Graphics.TextManager.AddText(levelDescription.DisplayName);
					text.Font = menuFont;
					text.Position.Y = nextItemPosition;
					text.Position.X = -14f;
					text.Position.Z = 0;
					text.AttachTo(FlatRedBall.SpriteManager.Camera, true);
					text.SetColor(1f, 1f, .8f);
					text.Alpha = 0f;
					text.SetPixelPerfectScale(FlatRedBall.SpriteManager.Camera);
					levelTextList.Add(count, text);
					count++;
				}
			}

			// Set all these display texts to visible
			foreach (FlatRedBall.Graphics.Text text in assets.Texts.FindAllWithNameContaining("level"))
			{
				text.Font = menuFont;
			}
			foreach (KeyValuePair<int, FlatRedBall.Graphics.Text> levelText in levelTextList)
			{
				levelText.Value.Visible = true;
			}

			if (!GameData.isTrial)
			{
				// If this is the paid game, freshen up the menu and start random
				levelCurrentTextIndex = 0; // Move menu pointer to random
			}
			else
			{
				// Get list of trial levels
				levelTrialLevels.Clear();
				levelTrialLevels.AddRange(levelMenuList.Where((LevelDescription m) => m.isTrialMap));

				// If this is the trial game, set the menu pointer to the first level
				levelCurrentTextIndex = levelTextList.First(y => y.Value.DisplayText == (levelTrialLevels.First().DisplayName)).Key;
			}

			LevelToggleTextByIndex(levelCurrentTextIndex);
			levelInit = true;
			
			GC.Collect();
		}

		private void LoadOptions()
		{
			// Show decorative graphics
			optionsSelectedLevelPointer.VisibleRepresentation.Sprites.FindByName("ninjastar").Visible = true;
			FlatRedBall.Graphics.BitmapFont font = GameData.GetMenuFont();
			foreach (FlatRedBall.Sprite sprite in assets.Sprites.FindSpritesWithNameContaining("options"))
			{
				sprite.Visible = true;
			}
			foreach (FlatRedBall.Graphics.Text text in assets.Texts.FindAllWithNameContaining("options"))
			{
				text.Font = font;
				text.Visible = true;
			}

			// Only do the first-time set-up on this
			if (!optionsInit)
			{
				optionsInit = true;

				// Add the pointer to the world
				optionsSelectedLevelPointer.AddToManagers();
				optionsSelectedLevelPointer.Position.X = -10;
				optionsSelectedLevelPointer.Position.Y = 5;
				optionsSelectedLevelPointer.RotationZVelocity = -1.5f;

				// Options ninja pointer effect
				foreach (FlatRedBall.Graphics.Particle.Emitter emitter in optionsNinjaParticle)
				{
					emitter.RotationZVelocity = 1f;
					emitter.AttachTo(optionsSelectedLevelPointer, true);
					emitter.RelativeZ = emitter.Parent.Z + .1f;
				}
				optionsNinjaParticle[0].RelativePosition.X = 0;
				optionsNinjaParticle[0].RelativePosition.Y = 0.5f;
				optionsNinjaParticle[1].RelativePosition.X = 0;
				optionsNinjaParticle[1].RelativePosition.Y = -0.5f;
				optionsNinjaParticle[2].RelativePosition.X = 0.5f;
				optionsNinjaParticle[2].RelativePosition.Y = 0;
				optionsNinjaParticle[3].RelativePosition.X = -0.5f;
				optionsNinjaParticle[3].RelativePosition.Y = 0;

				// Option labels, from the top down
				optionsText = FlatRedBall.Graphics.TextManager.AddText("When player dies:", font);
				optionsText.Position.Y = 5;
				optionsTextList.Add(0, optionsText);
				optionsText = FlatRedBall.Graphics.TextManager.AddText("Rounds to win:", font);
				optionsText.Position.Y = 3.5f;
				optionsTextList.Add(1, optionsText);
				optionsText = FlatRedBall.Graphics.TextManager.AddText("Kills to win:", font);
				optionsText.Position.Y = 2;
				optionsTextList.Add(2, optionsText);
				optionsText = FlatRedBall.Graphics.TextManager.AddText("Display overscan:", font);
				optionsText.Position.Y = -0.5f;
				optionsTextList.Add(3, optionsText);

				// Position and colour the option labels
				for (int i = 0; i < optionsTextList.Count; i++)
				{
					optionsTextList[i].Position.X = -8;
					optionsTextList[i].Position.Z = 0;
					optionsTextList[i].AttachTo(FlatRedBall.SpriteManager.Camera, true);
					optionsTextList[i].SetColor(1, 1, .8f);
					optionsTextList[i].Alpha = 0.7f;
					if (i == optionsCurrentTextIndex)
						optionsTextList[i].Alpha = 1f;
					optionsTextList[i].SetPixelPerfectScale(FlatRedBall.SpriteManager.Camera);
				}
				// Option values, beside their labels
				optionsText = FlatRedBall.Graphics.TextManager.AddText(Utilities.Game.VictoryCondition.ReviveOnDeath ? optionsModeRespawnText : optionsModeNormalText, font);
				optionsText.Position.Y = 5;
				optionsDataTextList.Add(0, optionsText);
				optionsText = FlatRedBall.Graphics.TextManager.AddText(Utilities.Game.VictoryCondition.RoundsToWin.ToString(), font);
				optionsText.Position.Y = 3.5f;
				optionsDataTextList.Add(1, optionsText);
				optionsText = FlatRedBall.Graphics.TextManager.AddText(Utilities.Game.VictoryCondition.KillsToWin.ToString(), font);
				optionsText.Position.Y = 2;
				optionsDataTextList.Add(2, optionsText);
				optionsText = FlatRedBall.Graphics.TextManager.AddText(GameData.DisplayOverscanPercent.ToString(), font);
				optionsText.Position.Y = -0.5f;
				optionsDataTextList.Add(3, optionsText);
			}

			// Position and colour the option values
			for (int i = 0; i < optionsDataTextList.Count; i++)
			{
				optionsDataTextList[i].Position.X = 5;
				optionsDataTextList[i].Position.Z = 0;
				optionsDataTextList[i].AttachTo(FlatRedBall.SpriteManager.Camera, true);
				optionsDataTextList[i].SetColor(1, 1, .8f);
				optionsDataTextList[i].Alpha = 0.7f;
				if (i == optionsCurrentTextIndex)
					optionsDataTextList[i].Alpha = 1f;
				optionsDataTextList[i].SetPixelPerfectScale(FlatRedBall.SpriteManager.Camera);
			}

			// Set all these display texts to visible
			for (int i = 0; i < optionsTextList.Count; i++)
			{
				optionsTextList[i].Visible = true;
			}
			for (int i = 0; i < optionsDataTextList.Count; i++)
			{
				optionsDataTextList[i].Visible = true;
			}
			optionsToggleTextByIndex(optionsCurrentTextIndex);
		}

        
        /// <summary>
        /// Prepare to move to a new menu
        /// </summary>
        /// <param name="nextMenuState"></param>
        public void MoveToMenu(GameData.MenuState nextMenuState)
        {
            UnloadMenu(GameData.menuState);
			previousMenu = GameData.menuState;

            switch (nextMenuState)
            {
                case GameData.MenuState.Intro:
                    LoadIntro();
                    break;
                case GameData.MenuState.Welcome:
                    LoadWelcome();
                    break;
                case GameData.MenuState.Player:
                    LoadPlayer();
                    break;
                case GameData.MenuState.Level:
                    LoadLevel();
                    break;
                case GameData.MenuState.Options:
                    LoadOptions();
                    break;
            }

            // Set pause timer to zero
            mAccumulatedPausedTime = 0;

            // Set new action state
            GameData.menuState = nextMenuState;
        }

        private void UnloadIntro()
        {
            foreach (FlatRedBall.Sprite sprite in assets.Sprites.FindSpritesWithNameContaining("intro"))
            {
                sprite.Visible = false;
            }
        }
        private void UnloadWelcome()
        {
            assets.Sprites.FindSpritesWithNameContaining("attractStart")[0].Visible = false;
            assets.Sprites.FindSpritesWithNameContaining("attractLogo")[0].Visible = false;
        }
        private void UnloadPlayer()
        {
            // Stop any pending start timer
            playerStartLevelTimer.Stop();

            // Hide decorative graphics
            foreach (FlatRedBall.Sprite sprite in assets.Sprites.FindSpritesWithNameContaining("player"))
            {
                sprite.Visible = false;
            }
            foreach (FlatRedBall.Graphics.Text text in assets.Texts.FindAllWithNameContaining("player"))
            {
                text.Visible = false;
            }

            // Hide rows of select graphics
            for (int i = 1; i <= playerCharacters.Count; i++)
            {
                playerCharacters[i].HideSprite();
            }
        }
        private void UnloadLevel()
        {
            // Hide decorative graphics
            foreach (FlatRedBall.Sprite sprite in assets.Sprites.FindSpritesWithNameContaining("level"))
            {
                sprite.Visible = false;
            }
            for (int i = 0; i < levelTextList.Count; i++)
            {
                levelTextList[i].Visible = false;
            }
            foreach (FlatRedBall.Graphics.Text text in assets.Texts.FindAllWithNameContaining("level"))
            {
                text.Visible = false;
            }

            // Untick the selected level entry so the menu starts fresh next time
            LevelToggleTextByIndex(levelCurrentTextIndex);
        }
        private void UnloadOptions()
        {
            // Hide decorative graphics
            optionsSelectedLevelPointer.VisibleRepresentation.Sprites.FindByName("ninjastar").Visible = false;
            for (int i = 0; i < optionsTextList.Count; i++)
            {
                optionsTextList[i].Visible = false;
            }
            for (int i = 0; i < optionsDataTextList.Count; i++)
            {
                optionsDataTextList[i].Visible = false;
            }
            foreach (FlatRedBall.Sprite sprite in assets.Sprites.FindSpritesWithNameContaining("options"))
            {
                sprite.Visible = false;
            }
            foreach (FlatRedBall.Graphics.Text text in assets.Texts.FindAllWithNameContaining("options"))
            {
                text.Visible = false;
            }
            cameraBounds.Visible = false;
        }

        /// <summary>
        /// Hide unwanted text or sprites
        /// </summary>
        /// <param name="menuState"></param>
        private void UnloadMenu(GameData.MenuState menuState)
        {
            switch (menuState)
            {
                case GameData.MenuState.Intro:
                    UnloadIntro();
                    break;
                case GameData.MenuState.Welcome:
                    UnloadWelcome();
                    break;
                case GameData.MenuState.Player:
                    UnloadPlayer();
                    break;
                case GameData.MenuState.Level:
                    UnloadLevel();
                    break;
                case GameData.MenuState.Options:
                    UnloadOptions();
                    break;
            }
        }

        /// <summary>
        /// Introduction via text
        /// </summary>
        public void CustomActivityIntro()
        {
            Thread.Sleep(5);
            if (introProgress != GameData.PreloadingProgress)
            {
                introProgress = GameData.PreloadingProgress;
                assets.Sprites.FindSpritesWithNameContaining("introBar")[0].Visible = true;
                assets.Sprites.FindSpritesWithNameContaining("introBar")[0].ScaleX = GameData.PreloadingProgress / 5f;
                assets.Sprites.FindSpritesWithNameContaining("introBar")[0].X = -20 + (GameData.PreloadingProgress / 5f);
            }
            if (GameData.PreloadingProgress == 100)
            {
                assets.Sprites.FindSpritesWithNameContaining("introBar")[0].AlphaRate = -1f;
                if (assets.Sprites.FindSpritesWithNameContaining("introBar")[0].Alpha <= 0)
                {
                    assets.Sprites.FindSpritesWithNameContaining("introPressSkip")[0].Visible = true;
                    assets.Sprites.FindSpritesWithNameContaining("introPressSkip")[0].Alpha = 1f;
                }
            }

            if (introLogoList.Count > 0)
            {
                FlatRedBall.Sprite introLogo = introLogoList[0];

                if (FlatRedBall.TimeManager.SecondsSince(introLogoStartTime) > 2.5)
                {
                    introLogo.AlphaRate = -introAlpharate;
                    if (introLogo.Alpha <= 0)
                    {
                        introLogoList.Remove(introLogo);
                        if (introLogoList.Count > 0)
                        {
                            introLogoStartTime = TimeManager.CurrentTime;
                            introLogoList[0].AlphaRate = introAlpharate;
                        }
                        else if (GameData.PreloadingProgress == 100)
                        {
                            // On last animation frame, move to next menu
                            MoveToMenu(GameData.MenuState.Welcome);
                        }
                    }
                }
                if (introLogo.Alpha >= 255)
                {
                    introLogo.Alpha = 255;
                }
            }
            else
            {
                // On last animation frame, move to next menu
                if (GameData.PreloadingProgress == 100)
                    MoveToMenu(GameData.MenuState.Welcome);
            }

            // Skip the intro once loading is done
            GameData.UpdateControllers();
            foreach (Control playerControl in GameData.Controllers)
            {
                if (GameData.PreloadingProgress == 100)
                {
                    if ((playerControl.StartPressed || playerControl.JumpPressed) && !FlatRedBall.Input.InputManager.Keyboard.KeyDown(Microsoft.Xna.Framework.Input.Keys.LeftAlt))
                    {
                        MoveToMenu(GameData.MenuState.Welcome);
                    }
                }
                if (playerControl.BackPressed)
                {
                    FlatRedBall.FlatRedBallServices.Game.Exit();
                }
            }
        }

        /// <summary>
        /// Attract mode via start button press
        /// </summary>
        public void CustomActivityWelcome()
        {
            // Wait for start button to be pressed
            if (!attractStartPressedTimer.Enabled)
            {
                GameData.UpdateControllers();
                foreach (Control playerControl in GameData.Controllers)
                {
                    if (playerControl.StartPressed)
                    {
                        if (!FlatRedBall.Input.InputManager.Keyboard.KeyDown(Microsoft.Xna.Framework.Input.Keys.LeftAlt))
                        {
                            Utilities.Audio.SoundPlayer.PlayMenuSound("Play");
                            assets.Sprites.FindSpritesWithNameContaining("attractStart")[0].AlphaRate = -5f;
                            if (GameData.Players.Count == 0)
                            {
                                Player player = new Player(1, playerControl);
                                GameData.Players.Add(player);
                            }
                            attractStartPressedTimer.Start();
                        }
                    }
                    if (playerControl.BackPressed)
                    {
                        FlatRedBall.FlatRedBallServices.Game.Exit();
                    }
                }
            }

            // Only needed in this menu
            attractStartPressedTimer.Update(TimeManager.LastUpdateGameTime);
        }

        /// <summary>
        /// Character selection and player add/remove menu
        /// </summary>
        public void CustomActivityPlayer()
        {
            // Check for controllers being plugged in.
            GameData.UpdateControllers();

            // Show 'vs' once there are enough players
            if (GameData.Players.Count >= 2)
            {
                assets.Sprites.FindByName("playerVs").Visible = true;
            }

            // Start pressed
            if (playerControl != null && playerControl.StartPressed)
            {
                // Do level timer start instead, as long as start was not held (if it was, this loop will be passed from the last menu and should get destroyed).
                if (!playerMenuButtonHeld && GameData.Players.Count > 1)
                {
                    TryAcceptPlayers();
                }
                else
                {
                    playerMenuButtonHeld = false;
                }
            }

            // Any unassigned controller pressing start or ok joins as a new player, up to four
            foreach (Control controller in GameData.Controllers)
            {
                if ((controller.StartPressed) || (controller.OkPressed))
                {
                    if (!controller.IsAssigned && GameData.Players.Count < 4)
                    {
                        Utilities.Audio.SoundPlayer.PlayMenuSound("Play");
                        Player player = new Player(GameData.Players.Count + 1, controller);
                        GameData.Players.Add(player);
                        playerCharacters.Add(player.PlayerNumber, new CharacterList(player.Name, player.PlayerNumber));
                        DrawPlayerSelectGraphics(player, false);
						if (controller.Ok)
						{
							playerCharacters[player.PlayerNumber].OkHeld = true;
						}
                    }
                }
                if (controller.YbuttonPressed || isPaused == true)
                {
                    MoveToMenu(GameData.MenuState.Options);
                }
            }

            // Select cycling and locking for each player.
            foreach (Player player in GameData.Players)
            {
                CharacterList characters = playerCharacters[player.PlayerNumber];

                // Cancel on an unconfirmed player goes back to the welcome screen
                if (!characters.Confirmed && player.Controller.CancelPressed)
                {
                    MoveToMenu(GameData.MenuState.Welcome);
                    break;
                }

                // Already confirmed, players are only able to unconfirm if they pressed 'cancel'
                else if (characters.Confirmed)
                {
                    // Unselect this player
                    if (player.Controller.CancelPressed)
                    {
                        characters.Confirmed = false;
						characters.SayCancel();
                        DrawPlayerSelectGraphics(player, false);
						characters.OkHeld = false;
                    }
                }

                // Not confirmed yet, so left and right scroll through the characters
                else
                {
                    if (player.Controller.LeftPressed)
                    {
                        Utilities.Audio.SoundPlayer.PlayMenuSound("Select");
                        characters.SelectNextCharacter();
                        DrawPlayerSelectGraphics(player, false);
                    }
                    else if (player.Controller.RightPressed)
                    {
                        Utilities.Audio.SoundPlayer.PlayMenuSound("Select");
                        characters.SelectPreviousCharacter();
                        DrawPlayerSelectGraphics(player, false);
                    }
                    if (player.Controller.OkPressed)
                    {
                        // Need to make sure the pressed start doesn't instantly confirm this character if they...
                        // ...pressed start from the main menu first.
                        if (!characters.OkHeld)
                        {
                            characters.SayConfirm();
                            DrawPlayerSelectGraphics(player, true);
                            // Lock in
                            characters.Confirmed = true;
                            TryAcceptPlayers();
                            if (playerControl == null)
                            {
                                playerControl = player.Controller;
                            }
                        }
                        else
                        {
                            // End the hold once start is released.
                            characters.OkHeld = false;
                            playerMenuButtonHeld = false;
                        }
                    }
                }
            }
            playerStartLevelTimer.Update(TimeManager.LastUpdateGameTime);
        }

		/// <summary>
		/// Level selection and start a level
		/// </summary>
		public void CustomActivityLevel()
		{
			// Button checks
			GameData.UpdateControllers();
			if (!GameData.isTrial)
				assets.Sprites.FindByName("levelTrial").Visible = false;
			for(int i = 0;i < GameData.Players.Count;i++)
			{
				Player player = GameData.Players[i];
				
				// Options
				if (player.Controller.YbuttonPressed || isPaused == true)
				{
					MoveToMenu(GameData.MenuState.Options);
				}

				// Player
				if (player.Controller.CancelPressed)
				{
					MoveToMenu(GameData.MenuState.Player);
				}

				// Sign in (used to sign in to buy the full version, or to join online games)
				if (player.Controller.StartPressed)
				{
					if (!Microsoft.Xna.Framework.GamerServices.Guide.IsVisible)
					{
						Microsoft.Xna.Framework.GamerServices.Guide.ShowSignIn(4, false);
					}
				}

				// Level
				if (player.Controller.RightPressed)
				{
					NextLevel();
				}
				if (player.Controller.LeftPressed)
				{
					PreviousLevel();
				}
				if (player.Controller.OkPressed)
				{
					if (!levelStartLevelTimer.Enabled)
					{
						if (Guide.IsVisible)
							break;
						// Test if trial level and we are the trial, prompt for buy
						if (GameData.isTrial && !IsTrialLevel(levelCurrentTextIndex))
						{
							// Find signed in gamer
							Microsoft.Xna.Framework.GamerServices.SignedInGamer gamer = null;
							foreach (Microsoft.Xna.Framework.GamerServices.SignedInGamer g in Microsoft.Xna.Framework.GamerServices.Gamer.SignedInGamers)
							{
								if (g.PlayerIndex == Control.GetPlayerIndexByNumber(player.Controller.ControlMethodNumber))
								{
									gamer = g;
									break;
								}
							}
							if (gamer == null)
							{
								// There are no signed in gamers
								assets.Texts.FindByName("levelSigninOnlineGamerWarning").Alpha = 1;
								assets.Texts.FindByName("levelSigninOnlineGamerWarning").AlphaRate = -.25f;
								Utilities.Audio.SoundPlayer.PlayMenuSound("Select");
							}
							else
							{
								if (gamer.IsSignedInToLive && gamer.Privileges.AllowPurchaseContent)
								{
									try
									{
										Microsoft.Xna.Framework.GamerServices.Guide.ShowMarketplace(gamer.PlayerIndex);
									}
									catch
									{
										assets.Texts.FindByName("levelSigninOnlineGamerWarning").Alpha = 1;
										assets.Texts.FindByName("levelSigninOnlineGamerWarning").AlphaRate = -.25f;
										Utilities.Audio.SoundPlayer.PlayMenuSound("Select");
										break;
									}
								}
								else
								{
									// Show warning where no player can access the purchase menu
									assets.Texts.FindByName("levelSigninOnlineGamerWarning").Alpha = 1;
									assets.Texts.FindByName("levelSigninOnlineGamerWarning").AlphaRate = -.25f;
									Utilities.Audio.SoundPlayer.PlayMenuSound("Select");
									break;
								}
								UnpauseThisScreen();
							}
						}
						else if (!levelStartLevelTimer.Enabled)
						{
							// Test that we are not purchasing
							if ((GameData.isTrial && IsTrialLevel(levelCurrentTextIndex)) || (!GameData.isTrial))
							{
								// Prepare menu for leaving
								foreach (KeyValuePair<int, FlatRedBall.Graphics.Text> text in levelTextList.Where(text => text.Value.Alpha != 1.0f))
								{
									text.Value.Alpha = 0;
									text.Value.Position.Z = 10;
								}

								// Play soundbyte and move in 1 second to next menu
								Utilities.Audio.SoundPlayer.PlayMenuSound("Start");
								foreach (FlatRedBall.Graphics.Text text in assets.Texts)
								{
									text.AlphaRate = -6f;
									text.YAcceleration = -200;
								}
								assets.Sprites.FindByName("levelConfirm").YAcceleration = -200;
								assets.Sprites.FindByName("levelBack").YAcceleration = -200;
								assets.Sprites.FindByName("levelOptions").YAcceleration = -200;
								levelStartLevelTimer.Start();
							}
						}
					}
				}
			}

			// Only needed in this menu
			levelStartLevelTimer.Update(TimeManager.LastUpdateGameTime);
		}

		/// <summary>
		/// Options menu
		/// </summary>
		public void CustomActivityOptions()
		{
			// EFFECTS
			if(!isPaused)
			{
				movePointer();
				assets.ManageAll();
				foreach (FlatRedBall.Graphics.Particle.Emitter emitter in optionsNinjaParticle)
				{
					emitter.RelativeRotationZ *= -1;
					emitter.TimedEmit();
				}
				optionsNinjaParticle[0].RelativeRotationZ = (Microsoft.Xna.Framework.MathHelper.PiOver2 / 90) * 100;
				optionsNinjaParticle[1].RelativeRotationZ = (Microsoft.Xna.Framework.MathHelper.PiOver2 / 90) * 280;
				optionsNinjaParticle[2].RelativeRotationZ = (float)Math.PI;
				optionsNinjaParticle[3].RelativeRotationZ = 0;
			}

			// Button checks
			GameData.UpdateControllers();
			for (int i = 0; i < GameData.Players.Count; i++)
			{
				Player player = GameData.Players[i];
				// Back
				if (player.Controller.CancelPressed)
				{
					MoveToMenu(previousMenu);
				}

				// Down
				if (player.Controller.DownPressed)
				{
					PreviousOption();
				}

				// Up
				if (player.Controller.UpPressed)
				{
					NextOption();
				}

				// Right
				if (player.Controller.RightPressed)
				{
					// Display mode
					if (optionsCurrentTextIndex == 0)
					{
						if (Utilities.Game.VictoryCondition.ReviveOnDeath)
						{
							Utilities.Game.VictoryCondition.ReviveOnDeath = false;
							optionsDataTextList[optionsCurrentTextIndex].DisplayText = optionsModeNormalText;
							Utilities.Audio.SoundPlayer.PlayMenuSound("Select");
						}
						else
						{
							Utilities.Game.VictoryCondition.ReviveOnDeath = true;
							optionsDataTextList[optionsCurrentTextIndex].DisplayText = optionsModeRespawnText;
							Utilities.Audio.SoundPlayer.PlayMenuSound("Select");
						}
						optionsToggleTextByIndex(optionsCurrentTextIndex);
					}

					// Rounds to win
					else if (optionsCurrentTextIndex == 1)
					{
						Utilities.Game.VictoryCondition.RoundsToWin++;
						Utilities.Audio.SoundPlayer.PlayMenuSound("Select");
						optionsDataTextList[optionsCurrentTextIndex].DisplayText = Utilities.Game.VictoryCondition.RoundsToWin.ToString();
					}

					// Kills to win
					else if (optionsCurrentTextIndex == 2)
					{
						Utilities.Game.VictoryCondition.KillsToWin++;
						Utilities.Audio.SoundPlayer.PlayMenuSound("Select");
						optionsDataTextList[optionsCurrentTextIndex].DisplayText = Utilities.Game.VictoryCondition.KillsToWin.ToString();
					}

					// Display overscan modifier
					else if (optionsCurrentTextIndex == 3)
					{
						if (GameData.DisplayOverscanPercent < maxDisplayOverscan)
						{
							Utilities.Audio.SoundPlayer.PlayMenuSound("Select");
							GameData.DisplayOverscanPercent++;
							optionsDataTextList[optionsCurrentTextIndex].DisplayText = GameData.DisplayOverscanPercent.ToString();
							cameraHelper.InitCameraPosition(cameraBounds, FlatRedBall.SpriteManager.Camera);
							optionsSelectedLevelPointer.Position.X -= 0.05f;
						}
						else
						{
							Utilities.Audio.SoundPlayer.PlayMenuSound("Back");
						}
					}
				}

				// Left
				if (player.Controller.LeftPressed)
				{
					// Display mode
					if (optionsCurrentTextIndex == 0)
					{
						if (Utilities.Game.VictoryCondition.ReviveOnDeath)
						{
							Utilities.Game.VictoryCondition.ReviveOnDeath = false;
							optionsDataTextList[optionsCurrentTextIndex].DisplayText = optionsModeNormalText;
							Utilities.Audio.SoundPlayer.PlayMenuSound("Select");
						}
						else
						{
							Utilities.Game.VictoryCondition.ReviveOnDeath = true;
							optionsDataTextList[optionsCurrentTextIndex].DisplayText = optionsModeRespawnText;
							Utilities.Audio.SoundPlayer.PlayMenuSound("Select");
						}
						optionsToggleTextByIndex(optionsCurrentTextIndex);
					}

					// Rounds to win
					else if (optionsCurrentTextIndex == 1)
					{
						if (Utilities.Game.VictoryCondition.RoundsToWin > 1)
						{
							Utilities.Game.VictoryCondition.RoundsToWin--;
							Utilities.Audio.SoundPlayer.PlayMenuSound("Select");
						}
						else
						{
							Utilities.Audio.SoundPlayer.PlayMenuSound("Back");
						}
						optionsDataTextList[optionsCurrentTextIndex].DisplayText = Utilities.Game.VictoryCondition.RoundsToWin.ToString();
					}

					// Kills to win
					else if (optionsCurrentTextIndex == 2)
					{
						if (Utilities.Game.VictoryCondition.KillsToWin > 1)
						{
							Utilities.Game.VictoryCondition.KillsToWin--;
							Utilities.Audio.SoundPlayer.PlayMenuSound("Select");
						}
						else
						{
							Utilities.Audio.SoundPlayer.PlayMenuSound("Back");
						}
						optionsDataTextList[optionsCurrentTextIndex].DisplayText = Utilities.Game.VictoryCondition.KillsToWin.ToString();
					}

					// Display overscan modifier
					else if (optionsCurrentTextIndex == 3)
					{
						if (GameData.DisplayOverscanPercent >= 1)
						{
							Utilities.Audio.SoundPlayer.PlayMenuSound("Select");
							GameData.DisplayOverscanPercent--;
							optionsDataTextList[optionsCurrentTextIndex].DisplayText = GameData.DisplayOverscanPercent.ToString();
							cameraHelper.InitCameraPosition(cameraBounds, FlatRedBall.SpriteManager.Camera);
							optionsSelectedLevelPointer.Position.X += 0.05f;
						}
						else
						{
							Utilities.Audio.SoundPlayer.PlayMenuSound("Back");
						}
					}
				}
			}
		}

		// Runs the activity of the current menu
		public void CustomActivity(bool firstTimeCalled)
		{
			// Which screen to display and prepare?
			switch (GameData.menuState)
			{
				case GameData.MenuState.Intro:
					CustomActivityIntro();
					break;
				case GameData.MenuState.Welcome:
					CustomActivityWelcome();
					break;
				case GameData.MenuState.Player:
					CustomActivityPlayer();
					break;
				case GameData.MenuState.Level:
					CustomActivityLevel();
					break;
				case GameData.MenuState.Options:
					CustomActivityOptions();
					break;
			}
		}

        /// <summary>
        /// Main activity of the screen
        /// </summary>
        /// <param name="firstTimeCalled"></param>
        public override void Activity(bool firstTimeCalled)
        {
            // Manage the loaded scene
            if (!isPaused)
            {
                assets.ManageAll();
            }

            // Last frame was pause...
            if (isPaused)
            {
                mAccumulatedPausedTime += TimeManager.SecondDifference;
            }
            GameData.PauseAdjustedGameTime = this.pauseAdjustedGameTime;


            // Base screen activity
            base.Activity(firstTimeCalled);

            // Call external method for extra screen-specific activity
            CustomActivity(firstTimeCalled);
        }

		#region Events

		/// <summary>
		/// Moves to the player menu once timer has elapsed
		/// </summary>
		/// <param name="state"></param>
		/// <param name="e"></param>
		private void IntroStartPressedTimer_Tick(object state, EventArgs e)
		{
			attractStartPressedTimer.Stop();
			MoveToMenu(GameData.MenuState.Player);
		}

		/// <summary>
		/// Starts level menu once timer has elapsed.
		/// This is to give some audio feedback when players press big buttons.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void PlayerStartLevelTimerElapsed(object sender, EventArgs e)
		{
			playerStartLevelTimer.Stop();
			MoveToMenu(GameData.MenuState.Level);
		}
		#endregion
		#region Player

		/// <summary>
		/// Changes the appearance of the player select graphics
		/// </summary>
		/// <param name="player"></param>
		/// <param name="showAsConfirmed"></param>
		private void DrawPlayerSelectGraphics(Player player, bool showAsConfirmed)
		{
			CharacterList characters = playerCharacters[player.PlayerNumber];

			// Mark the row as selected when confirmed
			if (showAsConfirmed)
			{
				characters.Select();
			}

			// This decides where the player's character selection box will go based on his player number
			switch (player.PlayerNumber)
			{
				case 1:
					characters.X = -16;
					characters.Y = 6;
					break;
				case 2:
					characters.X = 16;
					characters.Y = 6;
					break;
				case 3:
					characters.X = -16;
					characters.Y = -6;
					break;
				case 4:
					characters.X = 16;
					characters.Y = -6;
					break;
			}

			// This decides which way to face the sprites
			switch (player.PlayerNumber)
			{
				case 1:
				case 3:
					characters.RotationY = (float)System.Math.PI;
					break;
				case 2:
				case 4:
					characters.RotationY = 0;
					break;
			}


			// Update the text object showing the chosen character name and rows display
			assets.Sprites.FindByName("playerPlayer" + (player.PlayerNumber) + "Join").Visible = false;
			assets.Sprites.FindByName("playerPlayer" + (player.PlayerNumber) + "background").Visible = true;
			assets.Texts.FindByName("playerPlayer" + (player.PlayerNumber) + "join").Visible = false;
			assets.Texts.FindByName("playerPlayer" + (player.PlayerNumber) + "label").DisplayText = characters.SelectedCharacter;
			// Hint is shown while there are not enough players
			assets.Texts.FindByName("playerHint").Visible = GameData.Players.Count < 2;
		}

		/// <summary>
		/// Leaves the player menu if at least 2 players and all confirmed
		/// </summary>
		private void TryAcceptPlayers()
		{
			if (playerStartLevelTimer.Enabled)
				return;
			if (GameData.Players.Count < 2)
				return;
			foreach (Player player in GameData.Players)
			{
				if (!playerCharacters[player.PlayerNumber].Confirmed)
					return;

				player.Name = playerCharacters[player.PlayerNumber].SelectedCharacter;
			}

			// Show 'vs' text
			assets.Sprites.FindByName("playerVs").Visible = true;


			// Drop off selection panels
			foreach (KeyValuePair<int, CharacterList> player in playerCharacters)
			{
				player.Value.YAcceleration = -300;
			}
			Utilities.Audio.SoundPlayer.PlayMenuSound("Play");
			playerStartLevelTimer.Start();
			return;
		}

		#endregion
		#region Level

		private bool IsTrialLevel(int wantedLevel)
		{
			foreach (LevelDescription level in levelTrialLevels)
			{
				if (level.DisplayName == levelTextList[wantedLevel].DisplayText)
					return true;
				else if (levelCurrentTextIndex == 0) // This is random, it will never work so give them a go
					return true;
			}
			return false;
		}
		/// <summary>
		/// Starts a level after timer has elapsed.
		/// Same as the player selection, there's a timer that lets the menu transition happen, then
		/// it runs this method shortly after (see interval settings).
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void StartLevelTimerElapsed(object sender, EventArgs e)
		{
			levelStartLevelTimer.Stop();
			levelStartLevelTimer.Elapsed -= StartLevelTimerElapsed;
			StartLevel();
		}

		/// <summary>
		/// Shows the sign in guide when the player has no signed in gamer
		/// </summary>
		private void SignInGamerToLive(PlayerIndex player)
		{
			// Find gamers ready to play online
			Microsoft.Xna.Framework.GamerServices.SignedInGamer signedInGamer =
				Microsoft.Xna.Framework.GamerServices.Gamer.SignedInGamers[player];

			if (signedInGamer == null)
			{
				if (!Microsoft.Xna.Framework.GamerServices.Guide.IsVisible)
					Microsoft.Xna.Framework.GamerServices.Guide.ShowSignIn(1, false);
			}
		}

		/// <summary>
		/// Prepares to start a level and moves to load it
		/// </summary>
		private void StartLevel()
		{
			if (levelCurrentTextIndex == 0)
			{
				// We are random so find a level at random
				if (GameData.isTrial)
				{
					// In the trial version, there is only one choice
					levelCurrentTextIndex = levelTextList.First(y => y.Value.DisplayText == (levelTrialLevels.First().DisplayName)).Key;
				}
				else
				{
					// Prepare random seed
					Random random = new Random();

					// In normal version, this level never gets used so we prevent it being chosen
					levelCurrentTextIndex = random.Next(levelMenuList.Count - 2) + 1;
				}
			}

			// Save level name into game reference, then go to level!
			GameData.LevelNameToLoad = levelMenuList[levelCurrentTextIndex].Name;
			MoveToScreen(typeof(Tap.Screens.LoadingScreen).FullName);
		}

		/// <summary>
		/// Change displayed level
		/// </summary>
		private void PreviousLevel()
		{
			if (!levelStartLevelTimer.Enabled)
			{
				LevelToggleTextByIndex(levelCurrentTextIndex);
				if (++levelCurrentTextIndex >= levelTextList.Count)
				{
					levelCurrentTextIndex = 0;
				}
				Utilities.Audio.SoundPlayer.PlayMenuSound("Select");
				LevelToggleTextByIndex(levelCurrentTextIndex);
			}
		}

		/// <summary>
		/// Change displayed level
		/// </summary>
		private void NextLevel()
		{
			if (!levelStartLevelTimer.Enabled)
			{
				LevelToggleTextByIndex(levelCurrentTextIndex);
				if (--levelCurrentTextIndex < 0)
				{
					levelCurrentTextIndex = levelTextList.Count - 1;
				}
				Utilities.Audio.SoundPlayer.PlayMenuSound("Select");
				LevelToggleTextByIndex(levelCurrentTextIndex);
			}
		}

		/// <summary>
		/// Invert the alpha value of a menu option, showing or hiding its level preview sprite
		/// </summary>
		/// <param name="index"></param>
		private void LevelToggleTextByIndex(int index)
		{
			if (levelTextList[index].Alpha == 0)
			{
				levelTextList[index].Alpha = 1;
				assets.Sprites.FindByName("level" + levelMenuList[index].Name).Visible = true;
				if (index != 0 && GameData.isTrial && !levelMenuList[index].isTrialMap)
				{
					assets.Sprites.FindByName("levelTrial").Visible = true;
				}
				else
				{
					assets.Sprites.FindByName("levelTrial").Visible = false;
				}
			}
			else
			{
				levelTextList[index].Alpha = 0;
				assets.Sprites.FindByName("level" + levelMenuList[index].Name).Visible = false;
			}
		}
		#endregion
		#region Options

		/// <summary>
		/// Change selected option
		/// </summary>
		private void PreviousOption()
		{
			if (++optionsCurrentTextIndex >= optionsTextList.Count)
			{
				optionsCurrentTextIndex = 0;
			}
			Utilities.Audio.SoundPlayer.PlayMenuSound("Select");
			optionsToggleTextByIndex(optionsCurrentTextIndex);
		}

		/// <summary>
		/// Change selected option
		/// </summary>
		private void NextOption()
		{
			if (--optionsCurrentTextIndex < 0)
			{
				optionsCurrentTextIndex = optionsTextList.Count - 1;
			}
			Utilities.Audio.SoundPlayer.PlayMenuSound("Select");
			optionsToggleTextByIndex(optionsCurrentTextIndex);
		}

		/// <summary>
		/// Change selected text transparency
		/// </summary>
		/// <param name="index"></param>
		private void optionsToggleTextByIndex(int index)
		{
			optionsTextList[0].Alpha = 0.7f;
			optionsTextList[1].Alpha = 0.7f;
			optionsTextList[2].Alpha = 0.7f;
			optionsTextList[3].Alpha = 0.7f;
			optionsTextList[index].Alpha = 1f;

			optionsDataTextList[0].Alpha = 0.7f;
			optionsDataTextList[1].Alpha = 0.7f;
			optionsDataTextList[2].Alpha = 0.7f;
			optionsDataTextList[3].Alpha = 0.7f;
			optionsDataTextList[index].Alpha = 1f;

			// Inverse rounds and kills mode colors
			if (!Utilities.Game.VictoryCondition.ReviveOnDeath)
			{
				// Highlight rounds mode when you're in normal (player deaths dont count) mode
				optionsTextList[1].SetColor(1, 1, .8f);
				optionsTextList[2].SetColor(.5f, .5f, .5f);
				optionsDataTextList[1].SetColor(1, 1, .8f);
				optionsDataTextList[2].SetColor(.5f, .5f, .5f);
			}
			else
			{
				// Otherwise this is the favoured option
				optionsTextList[2].SetColor(1, 1, .8f);
				optionsTextList[1].SetColor(.5f, .5f, .5f);
				optionsDataTextList[2].SetColor(1, 1, .8f);
				optionsDataTextList[1].SetColor(.5f, .5f, .5f);
			}

			// Show display for display overscan configuration, hide it again for other options
			if (index == 3)
			{
				cameraBounds.Color = Microsoft.Xna.Framework.Color.White;
				cameraBounds.Visible = true;
				optionsRulerSprite.X = cameraBounds.Left + optionsRulerSprite.ScaleX;
				optionsRulerSprite.Y = cameraBounds.Top - optionsRulerSprite.ScaleY;
				optionsRulerSprite.Visible = true;
				optionsRulerText1.Visible = true;
				optionsRulerText2.Visible = true;
			}
			else
			{
				optionsRulerSprite.Visible = false;
				optionsRulerText1.Visible = false;
				optionsRulerText2.Visible = false;
				cameraBounds.Visible = false;
			}
		}

		/// <summary>
		/// Move the pointer to the selected option
		/// </summary>
		private void movePointer()
		{
			optionsSelectedLevelPointer.Position.Y = Microsoft.Xna.Framework.MathHelper.Lerp(optionsSelectedLevelPointer.Position.Y, (optionsDataTextList[optionsCurrentTextIndex].Position.Y), .1f);
		}
		#endregion

		public override void Destroy()
        {
			// Get rid of the loaded content
			assets.RemoveFromManagers();
			foreach (FlatRedBall.Graphics.Text text in levelTextList.Values)
			{
				FlatRedBall.Graphics.TextManager.RemoveText(text);
			}
			if (playerCharacters != null)
			{
				foreach (KeyValuePair<int, CharacterList> character in playerCharacters)
				{
					character.Value.Destroy();
				}
			}
			foreach (FlatRedBall.Graphics.Particle.Emitter emitter in optionsNinjaParticle)
			{
				emitter.Detach();
			}
			optionsSelectedLevelPointer.Destroy();
			foreach (FlatRedBall.Graphics.Text text in optionsTextList.Values)
			{
				FlatRedBall.Graphics.TextManager.RemoveText(text);
			}
			foreach (FlatRedBall.Graphics.Text text in optionsDataTextList.Values)
			{
				FlatRedBall.Graphics.TextManager.RemoveText(text);
			}

			if (playerStartLevelTimer != null)
				playerStartLevelTimer.Dispose();

			if (attractStartPressedTimer != null)
				attractStartPressedTimer.Dispose();

			if (levelStartLevelTimer != null)
				levelStartLevelTimer.Dispose();

			base.Destroy();

			if (isPaused)
				this.UnpauseThisScreen();
		}

		/// <summary>
		/// Pause this thing
		/// </summary>
		private void PauseThisScreen()
		{
			isPaused = true;
			FlatRedBall.Instructions.InstructionManager.PauseEngine();
		}

		/// <summary>
		/// Unpause this thing
		/// </summary>
		private void UnpauseThisScreen()
		{
			FlatRedBall.Instructions.InstructionManager.UnpauseEngine();
			isPaused = false;
		}
	}
}
