/*
 * Starts the game the way a player does, then walks each feature in turn: boot, intro, menus,
 * loading, level logic, powerups, pause, score card, win screen, crash screen, audio and the
 * full-screen toggle. IntroAssets and Field let the tests read the intro screen's sprites and the
 * game's private fields. StartLevel resets the static state, adds a keyboard player and opens the
 * loading screen directly. CrashRunner wraps the crash screen the same way GameRunner wraps the
 * game, sharing its held-key list and its list of started games.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using FlatRedBall;
using FlatRedBall.Graphics;
using FlatRedBall.Instructions;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Tap.Data;
using Tap.Entities;
using Tap.Error;
using Tap.Global;
using Tap.Screens;
using Tap.Utilities.Audio;
using Tap.Utilities.Game;
using Xunit;

namespace Tap.Tests
{
    /// <summary>What the game offers a player, each started the way a player starts it.</summary>
    public class PlayTests
    {
        /// <summary>The intro screen's scene, as its content manager holds it.</summary>
        internal static Scene IntroAssets
        {
            // The content manager name must be the intro screen's own, so the sprites found here
            // are the ones that screen shows.
            get { return FlatRedBallServices.Load<Scene>("Content/Screens/IntroScreen/IntroScreen", "IntroScreen"); }
        }

        /// <summary>A field of the game's own that the game keeps to itself.</summary>
        internal static T Field<T>(object owner, string name)
        {
            Type type = owner.GetType();
            // Walks up the base types because GetField with these flags does not find a private
            // field declared on a base class. A name found on no type walks past object and ends
            // in a NullReferenceException.
            while (type.GetField(name, BindingFlags.NonPublic | BindingFlags.Instance) == null)
                type = type.BaseType;
            return (T)type.GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        /// <summary>A level of the blank placeholder content for one player, through the loading screen.</summary>
        internal static Level StartLevel(out GameRunner game, bool reviveOnDeath = false, int controller = 4, string levelName = "SpaceStation")
        {
            // The string constructor skips the fresh start, so it is done here, before the player
            // is added.
            GameRunner.FreshStart();
            VictoryCondition.ReviveOnDeath = reviveOnDeath;
            // Controller 4 is the one Enter drives on the welcome menu; controller 0, which the
            // disconnected-gamepad test uses, is a gamepad.
            GameData.Players.Add(new Player(1, GameData.Controllers[controller]) { Name = "Avery" });
            GameData.LevelNameToLoad = levelName;
            game = new GameRunner(typeof(LoadingScreen).FullName);
            // Set again once the game has run its first frame, so the level reads the value asked
            // for whatever startup did to it.
            VictoryCondition.ReviveOnDeath = reviveOnDeath;
            // Fails after ten seconds if the level never appears.
            return game.StepUntil<Level>();
        }

        [Fact]
        public void StartTheGame()
        {
            var game = new GameRunner();

            Assert.Same(game, FlatRedBallServices.Game);
            // The game starts full screen at the display's width, with gamer services running and
            // the intro screen current.
            Assert.True(FlatRedBallServices.GraphicsOptions.IsFullScreen);
            Assert.Equal(game.GraphicsDevice.DisplayMode.Width, game.GraphicsDevice.PresentationParameters.BackBufferWidth);
            Assert.True(GamerServicesDispatcher.IsInitialized);
            Assert.IsType<IntroScreen>(ScreenManager.CurrentScreen);
        }

        [Fact]
        public void IntroLogosLeadToWelcome()
        {
            var game = new GameRunner();
            Assert.Equal(GameData.MenuState.Intro, GameData.menuState);
            game.Wait(1);
            // One second in, the bar has grown to scale 20 or more and the logo is fully opaque.
            Assert.True(IntroAssets.Sprites.FindByName("introBar").ScaleX >= 20);
            Assert.Equal(1, IntroAssets.Sprites.FindByName("introLogo").Alpha);
            game.Wait(2.5);
            // By 3.5 seconds the intro has handed over to the welcome menu.
            Assert.Equal(GameData.MenuState.Welcome, GameData.menuState);
        }

        [Fact]
        public void WelcomeStartMakesPlayerOne()
        {
            var game = new GameRunner();
            game.Wait(3.5);
            game.Press(Keys.Enter);
            // Enter joins player one on controller 4 at once, but the menu only moves to player
            // select between 0.2 and 0.4 seconds later.
            Assert.Same(GameData.Controllers[4], GameData.Players.Single().Controller);
            game.Wait(0.2);
            Assert.Equal(GameData.MenuState.Welcome, GameData.menuState);
            game.Wait(0.2);
            Assert.Equal(GameData.MenuState.Player, GameData.menuState);
        }

        [Fact]
        public void PlayerSelectJoinsPicksAndConfirms()
        {
            // With three characters listed, the picks below can be checked by name.
            TestContent.CharacterList("Avery", "Becca", "Casey");
            var game = new GameRunner();
            game.ToPlayerSelect();
            Assert.Equal(2, GameData.Players.Count);

            // Left moves player one's pick and D moves player two's before Enter and LeftShift
            // confirm them; the names asserted below show where the picks land.
            game.Press(Keys.Left);
            game.Press(Keys.D);
            game.Press(Keys.Enter);
            game.Press(Keys.LeftShift);
            Assert.True(IntroAssets.Sprites.FindByName("playerVs").Visible);
            // Once both are confirmed the versus sprite shows, and 0.3 seconds later the menu
            // moves on to level select.
            game.Wait(0.3);

            Assert.Equal(GameData.MenuState.Level, GameData.menuState);
            Assert.Equal(new[] { "Becca", "Casey" }, GameData.Players.Select(player => player.Name));
        }

        [Fact]
        public void LevelSelectInTrialPlaysOnlyTheTrialLevel()
        {
            var game = new GameRunner();
            game.ToLevelSelect();
            // The trial build opens on SpaceStation with no trial banner.
            Assert.True(GameData.isTrial);
            Assert.True(IntroAssets.Sprites.FindByName("levelSpaceStation").Visible);
            Assert.False(IntroAssets.Sprites.FindByName("levelTrial").Visible);

            // Right moves to EdenOfDeath, which carries the trial banner; Enter there shows the
            // sign-in warning and stays on the intro screen.
            game.Press(Keys.Right);
            Assert.True(IntroAssets.Sprites.FindByName("levelEdenOfDeath").Visible);
            Assert.True(IntroAssets.Sprites.FindByName("levelTrial").Visible);
            game.Press(Keys.Enter);
            Assert.True(IntroAssets.Texts.FindByName("levelSigninOnlineGamerWarning").Alpha > 0.9f);
            Assert.IsType<IntroScreen>(ScreenManager.CurrentScreen);

            game.Press(Keys.Left);
            // Back on SpaceStation, Enter starts the level, yet the intro screen is still current
            // 1.2 seconds later, before the loading screen comes.
            game.Press(Keys.Enter);
            game.Wait(1.2);
            Assert.IsType<IntroScreen>(ScreenManager.CurrentScreen);
            game.StepUntil<LoadingScreen>();
            Assert.Equal("SpaceStation", GameData.LevelNameToLoad);
        }

        [Fact]
        public void OptionsChangeTheRules()
        {
            var game = new GameRunner();
            game.ToPlayerSelect();
            game.Press(Keys.End);
            Assert.Equal(GameData.MenuState.Options, GameData.menuState);

            // Right on the first row turns revive on. Each Down moves one row, so Right and Left
            // then take rounds from 5 to 6 and kills from 25 to 24.
            game.Press(Keys.Right);
            Assert.True(VictoryCondition.ReviveOnDeath);
            game.Press(Keys.Down);
            game.Press(Keys.Right);
            Assert.Equal(6, VictoryCondition.RoundsToWin);
            game.Press(Keys.Down);
            game.Press(Keys.Left);
            Assert.Equal(24, VictoryCondition.KillsToWin);
            game.Press(Keys.Down);
            // Raising overscan by one percent moves the camera further out, which shows as a
            // larger Z.
            float cameraZ = SpriteManager.Camera.Z;
            game.Press(Keys.Right);
            Assert.Equal(1, GameData.DisplayOverscanPercent);
            Assert.True(SpriteManager.Camera.Z > cameraZ);

            game.Press(Keys.Back);
            // Back leaves the options for player select.
            Assert.Equal(GameData.MenuState.Player, GameData.menuState);
        }

        [Fact]
        public void LoadingScreenShowsASplashAndLoadsTheLevel()
        {
            // The loading screen is opened directly, so the fresh start and the one player are set
            // up by hand first.
            GameRunner.FreshStart();
            GameData.Players.Add(new Player(1, GameData.Controllers[4]) { Name = "Avery" });
            GameData.LevelNameToLoad = "Pegs";
            var game = new GameRunner(typeof(LoadingScreen).FullName);
            // The splash is the last sprite added and is drawn at scale 24.
            Sprite splash = SpriteManager.Sprites.Last();
            Assert.Equal(24, splash.ScaleX);

            game.Step();
            Assert.IsType<Level>(ScreenManager.CurrentScreen);
            // One frame later the level is current and the splash sprite has been removed.
            Assert.DoesNotContain(splash, SpriteManager.Sprites);
        }

        [Fact]
        public void PlayARoundToTheWinScreen()
        {
            GameRunner game;
            Level level = StartLevel(out game);
            // Set after StartLevel, whose fresh start would reset it to 5.
            VictoryCondition.RoundsToWin = 2;
            Assert.Single(level.Players);
            Assert.Single(level.Weapons);
            // Field reads the level's private loader to check that SpaceStation's own logic was
            // picked.
            Assert.Equal("SpaceStation", Field<LevelLoader>(level, "level").LevelLogic.GetType().Name);

            // One player standing wins the round at once; the score card follows, then the next round.
            game.Step();
            Assert.Equal(1, VictoryCondition.WinningPlayer);
            Assert.Equal(1, GameData.Players[0].CurrentScore);
            // The score card's layer starts hidden and becomes visible some frames after the round
            // is won.
            Layer scoreCard = Field<Layer>(Field<ScoreScreen>(level, "scoreScreen"), "hudLayer");
            Assert.False(scoreCard.Visible);
            game.StepUntil(() => scoreCard.Visible);
            // M mutes the music, and a second M brings it back to half volume.
            game.Press(Keys.M);
            Assert.Equal(0, MediaPlayer.Volume);
            game.Press(Keys.M);
            Assert.Equal(0.5f, MediaPlayer.Volume);

            game.StepUntil<WinScreen>();
            // The rounds setting is unchanged at the win screen, which names the lone player as
            // winner.
            Assert.Equal(2, VictoryCondition.RoundsToWin);
            Assert.Equal("Avery win!", TextManager.Texts.Last(text => text.DisplayText.EndsWith(" win!")).DisplayText);
        }

        [Fact]
        public void APowerupSpawnsAndIsTaken()
        {
            GameRunner game;
            Level level = StartLevel(out game, reviveOnDeath: true);
            // spawnedPowerups is the level's private list; none appears in the first 24 seconds,
            // then one must appear within five more.
            var spawned = Field<System.Collections.Generic.List<Powerup>>(level, "spawnedPowerups");
            game.Wait(24);
            Assert.Empty(spawned);
            for (int i = 0; i < 300 && spawned.Count == 0; i++)
                game.Step();
            Powerup powerup = Assert.Single(spawned);
            Assert.Contains(powerup.Name, new[] { "Shield", "Damage", "Mass", "Speed", "TimeFreeze" });

            BasePlayer player = level.Players[0];
            // The player is revived first, in case he has fallen off by now, then moved onto the
            // powerup so one frame picks it up.
            player.Revive();
            player.Position = powerup.Position;
            game.Step();
            Assert.Empty(spawned);
            // The powerup taken shows either as the player's one powerup or as the weapon's
            // QuadDamage flag.
            Assert.True(player.Powerups.Count == 1 || player.Weapon.QuadDamage);
        }

        [Theory]
        [InlineData("EdenOfDeath")]
        [InlineData("SpaceStation")]
        [InlineData("PlatformsInSpace")]
        [InlineData("DonkeyKong")]
        [InlineData("Pegs")]
        [InlineData("MedievalMayhem")]
        [InlineData("ConstructionCarnage")]
        [InlineData("Frozen")]
        [InlineData("Vertically")]
        public void EachLevelsLogicLoadsFromItsDllAndRuns(string levelName)
        {
            var game = new GameRunner();
            var arena = new Arena(game, levelName, "Avery", "Blake");
            // Each level's logic type must be named Tap.Levels plus the level name, and must point
            // back to the level that loaded it.
            Assert.Equal("Tap.Levels." + levelName, arena.Level.LevelLogic.GetType().FullName);
            Assert.Same(arena.Level, arena.Level.LevelLogic.Level);

            arena.Go();
            arena.Step(30);
            // After thirty steps, Activity and Reset are called directly and the level is
            // destroyed, so each must run without throwing.
            arena.Level.LevelLogic.Activity();
            arena.Level.LevelLogic.Reset();
            arena.Level.Destroy();
        }

        [Fact]
        public void PauseAndGoToTheMainMenu()
        {
            GameRunner game;
            Level level = StartLevel(out game, reviveOnDeath: true);
            game.Wait(2.5);
            game.Press(Keys.Enter);
            // Enter shows the pause layer and pauses the engine.
            Assert.True(Field<PauseScreen>(level, "pauseScreen").hudLayer.Visible);
            Assert.True(InstructionManager.IsEnginePaused);

            for (int i = 0; i < 4; i++)
                game.Press(Keys.Down);
            game.Press(Keys.Enter);
            game.StepUntil<IntroScreen>();
            Assert.Equal(GameData.MenuState.Welcome, GameData.menuState);
        }

        [Fact]
        public void ADisconnectedGamepadPausesTheGame()
        {
            GameRunner game;
            // Controller 0 is a gamepad; here its screen starts hidden, then shows with the engine
            // paused 2.5 seconds in.
            Level level = StartLevel(out game, reviveOnDeath: true, controller: 0);
            Assert.False(Field<DisconnectedControllerScreen>(level, "disconnectedControllerScreen").hudLayer.Visible);
            game.Wait(2.5);
            Assert.True(Field<DisconnectedControllerScreen>(level, "disconnectedControllerScreen").hudLayer.Visible);
            Assert.True(InstructionManager.IsEnginePaused);
            Assert.Contains(TextManager.Texts, text => text.DisplayText == "Please reconnect your controller to continue");
        }

        [Fact]
        public void ScoreCardShowsScoresAndPoses()
        {
            var game = new GameRunner();
            GameData.Players.Add(new Player(1, GameData.Controllers[4]) { Name = "Avery", CurrentScore = 3 });
            GameData.Players.Add(new Player(2, GameData.Controllers[5]) { Name = "Blake", Dead = true });
            // The score card is built and run by hand over the players set above, without a level.
            var card = new ScoreScreen();
            card.Activity(true);

            var scores = Field<System.Collections.Generic.Dictionary<int, Text>>(card, "scoreList");
            var characters = Field<System.Collections.Generic.Dictionary<int, PlayerRepresentation>>(card, "characters");
            Assert.Equal("3", scores[1].DisplayText);
            Assert.Equal("0", scores[2].DisplayText);
            Sprite winner = characters[1].VisibleRepresentation.Sprites.FindByName("player");
            Sprite dead = characters[2].VisibleRepresentation.Sprites.FindByName("player");
            Assert.Equal("Win", winner.CurrentChainName);
            Assert.Equal(0, winner.RotationZ);
            Assert.Equal("Die", dead.CurrentChainName);
            // Player 2 is dead, so the card shows 0 and the Die pose turned 270 degrees; player 1
            // shows its score and the Win pose upright.
            Assert.Equal(Microsoft.Xna.Framework.MathHelper.ToRadians(270), dead.RotationZ);
        }

        [Fact]
        public void WinScreenNamesTheWinnerAndReturnsToLevelSelect()
        {
            GameRunner.FreshStart();
            GameData.Players.Add(new Player(1, GameData.Controllers[4]) { Name = "Avery" });
            GameData.Players.Add(new Player(2, GameData.Controllers[5]) { Name = "Blake" });
            // The win screen is opened directly and reads the winner's number, so 2 names Blake.
            VictoryCondition.WinningPlayer = 2;
            var game = new GameRunner(typeof(WinScreen).FullName);
            Assert.Equal("Blake win!", TextManager.Texts.Last(text => text.DisplayText.EndsWith(" win!")).DisplayText);

            game.Press(Keys.Enter);
            game.StepUntil<IntroScreen>();
            // Enter goes back to the intro screen on level select.
            Assert.Equal(GameData.MenuState.Level, GameData.menuState);
        }

        [Fact]
        public void CrashScreenRefusesToSendAndExits()
        {
            Exception crash;
            try
            {
                // Thrown and caught so the exception carries a real stack trace, as one from the
                // game would.
                throw new InvalidOperationException("boom");
            }
            catch (Exception e)
            {
                crash = e;
            }
            var screen = new CrashRunner(crash);
            screen.Press(Keys.A);
            // A clears isSendMessageAllowed to false without quitting; B then asks to exit.
            Assert.False(Field<bool?>(screen, "isSendMessageAllowed"));
            Assert.False(screen.ExitAsked);
            screen.Press(Keys.B);
            Assert.True(screen.Exits());
        }

        [Fact]
        public void MusicAndSoundPlay()
        {
            // The music as a new process has it: an earlier test may have left the victory song on.
            typeof(Tap.Game).Assembly.GetType("Tap.Utilities.Audio.MusicPlayer")
                .GetField("playingIntro", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
            var game = new GameRunner();
            Assert.Equal("flzintro", MediaPlayer.Queue.ActiveSong.Name);
            Assert.Equal(MediaState.Playing, MediaPlayer.State);
            // Every menu cue and game cue is played once, so each must be found and start without
            // throwing.
            foreach (string cue in new[] { "Back", "Play", "RoundDraw", "RoundFight", "Select", "Start" })
                SoundPlayer.PlayMenuSound(cue);
            foreach (string cue in new[] { "Bounce", "CancelFemale", "CancelMale", "ConfirmFemale", "ConfirmMale", "Countdown",
                "Die", "DieFemale", "Drown", "Freeze", "Grow", "Hit", "Magic", "Pickup", "Rave", "ScreamFemale", "ScreamMale",
                "Shrink", "Throw", "VictoryFemale", "VictoryMale", "Warp", "Win", "Woot" })
                SoundPlayer.PlayCue(cue);
            SoundPlayer.GetCue("Fire").Play();

            // StartLevel replaces game with a new one; the first game stays in GameRunner.Started.
            StartLevel(out game);
            game.Step();
            Assert.StartsWith("level", MediaPlayer.Queue.ActiveSong.Name);
            // The one-second level song ends, and another follows it.
            int changes = 0;
            EventHandler<EventArgs> counted = (sender, args) => changes++;
            MediaPlayer.MediaStateChanged += counted;
            // The wait is up to fifty sleeps of 100 ms, five seconds of real time, with no frames
            // stepped.
            for (int i = 0; i < 50 && changes < 2; i++)
                Thread.Sleep(100);
            // The handler is removed so that later media changes are not counted into this
            // closure.
            MediaPlayer.MediaStateChanged -= counted;
            Assert.True(changes >= 2);
            Assert.Equal(MediaState.Playing, MediaPlayer.State);
            Assert.StartsWith("level", MediaPlayer.Queue.ActiveSong.Name);
        }

        [Fact]
        public void LeftAltEnterTogglesFullScreen()
        {
            var game = new GameRunner();
            game.Press(Keys.LeftAlt, Keys.Enter);
            Assert.False(FlatRedBallServices.GraphicsOptions.IsFullScreen);
            // Windowed mode uses a 1280 by 720 back buffer; a second toggle returns to full
            // screen.
            Assert.Equal(1280, game.GraphicsDevice.PresentationParameters.BackBufferWidth);
            Assert.Equal(720, game.GraphicsDevice.PresentationParameters.BackBufferHeight);
            game.Press(Keys.LeftAlt, Keys.Enter);
            Assert.True(FlatRedBallServices.GraphicsOptions.IsFullScreen);
        }
    }

    /// <summary>The crash screen as Program starts it, stepped as GameRunner steps the game.</summary>
    sealed class CrashRunner : ExceptionManager
    {
        private readonly System.Collections.Generic.List<Keys> keys;

        public CrashRunner(Exception e)
            : base(e)
        {
            // Kept in the started list, as GameRunner's games are, so the crash screen's game is
            // never collected.
            GameRunner.Started.Add(this);
            keys = GameRunner.MonoGameKeys();
            Exiting += (sender, args) =>
            {
                ExitAsked = true;
                args.Cancel = true;
            };
            RunOneFrame();
        }

        public bool ExitAsked { get; private set; }

        public void Press(Keys key)
        {
            keys.Add(key);
            // Each update gets a zero GameTime instead of the shared clock that GameRunner
            // advances.
            Update(new Microsoft.Xna.Framework.GameTime());
            keys.Remove(key);
            Update(new Microsoft.Xna.Framework.GameTime());
        }

        public bool Exits()
        {
            // Tick carries out an exit that was asked for; the Exiting handler cancels it and
            // records the request.
            Tick();
            return ExitAsked;
        }
    }
}
