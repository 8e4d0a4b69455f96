/*
 * Drives the title menus, the pause menu and single levels through GameRunner's key presses, then
 * reads the outcome from the game's static state. That state lives in statics such as GameData,
 * VictoryCondition and InstructionManager. A test that needs settings of its own therefore sets
 * them after the GameRunner constructor, because its fresh start would reset them. Level tests go
 * through PlayTests.StartLevel, which puts one keyboard player straight onto the loading screen.
 */
using System;
using System.Linq;
using FlatRedBall.Instructions;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Tap.Data;
using Tap.Entities;
using Tap.Global;
using Tap.Powerups;
using Tap.Screens;
using Tap.Utilities.Game;
using Tap.Utilities.Input;
using Xunit;

namespace Tap.Tests
{
    /// <summary>The menus' branches, the pause menu, and a level's own rules.</summary>
    public class MenuAndLevelTests
    {
        [Fact]
        public void IntroSkipsOnJumpAndBackLeavesTheGame()
        {
            var game = new GameRunner();
            game.Wait(0.5);
            game.Press(Keys.Up);
            Assert.Equal(GameData.MenuState.Welcome, GameData.menuState);
            // Exits runs MonoGame's own tick; it reports false here because nothing has asked to
            // quit before Escape.
            Assert.False(game.Exits());
            game.Press(Keys.Escape);
            Assert.True(game.Exits());
        }

        [Fact]
        public void PlayerSelectCancelUnconfirmsThenGoesBackToWelcome()
        {
            var game = new GameRunner();
            game.ToPlayerSelect();
            // Enter confirms player one, so the first Back only withdraws that confirmation.
            game.Press(Keys.Enter);
            game.Press(Keys.Back);
            Assert.Equal(GameData.MenuState.Player, GameData.menuState);
            game.Press(Keys.Back);
            Assert.Equal(GameData.MenuState.Welcome, GameData.menuState);
            // The second Back, with no one confirmed, leaves player select and drops both joined
            // players.
            Assert.Empty(GameData.Players);
        }

        [Fact]
        public void PaidLevelSelectStartsOnRandomAndPicksALevel()
        {
            var game = new GameRunner();
            // Set after the game starts, so the level select that follows runs as the paid
            // version.
            GameData.isTrial = false;
            game.ToLevelSelect();
            Assert.True(PlayTests.IntroAssets.Sprites.FindByName("levelRandom").Visible);
            Assert.False(PlayTests.IntroAssets.Sprites.FindByName("levelTrial").Visible);
            game.Press(Keys.Enter);
            game.StepUntil<LoadingScreen>();
            // A random pick must name one of the levels listed for the Global set.
            Assert.Contains(GameData.LevelNameToLoad, LevelLoader.GetLevelDescriptions("Global").Select(level => level.Name));
        }

        [Fact]
        public void LevelSelectCancelGoesBackToPlayerSelect()
        {
            var game = new GameRunner();
            game.ToLevelSelect();
            game.Press(Keys.Back);
            Assert.Equal(GameData.MenuState.Player, GameData.menuState);
        }

        [Fact]
        public void OptionsStayWithinTheirBounds()
        {
            var game = new GameRunner();
            // Set to the bounds after the constructor, whose fresh start would put back 5 rounds,
            // 25 kills and no overscan.
            VictoryCondition.RoundsToWin = 1;
            VictoryCondition.KillsToWin = 1;
            GameData.DisplayOverscanPercent = 20;
            game.ToPlayerSelect();
            // End opens the options on the revive row; each Down then moves one row, to rounds,
            // kills and overscan.
            game.Press(Keys.End);
            game.Press(Keys.Down);
            game.Press(Keys.Left);
            Assert.Equal(1, VictoryCondition.RoundsToWin);
            game.Press(Keys.Down);
            game.Press(Keys.Left);
            Assert.Equal(1, VictoryCondition.KillsToWin);
            game.Press(Keys.Down);
            game.Press(Keys.Right);
            // Right on 20 leaves overscan at 20, just as Left on 1 left rounds and kills at 1.
            Assert.Equal(20, GameData.DisplayOverscanPercent);
            GameData.DisplayOverscanPercent = 0;
            game.Press(Keys.Left);
            Assert.Equal(0, GameData.DisplayOverscanPercent);
            game.Press(Keys.Up);
            game.Press(Keys.Up);
            game.Press(Keys.Up);
            game.Press(Keys.Up);
            // Three Ups reach the top row; the fourth checks that Up there keeps the menu in the
            // options.
            Assert.Equal(GameData.MenuState.Options, GameData.menuState);
        }

        [Theory]
        [InlineData(1, typeof(LoadingScreen), GameData.MenuState.None)]
        [InlineData(2, typeof(IntroScreen), GameData.MenuState.Level)]
        [InlineData(3, typeof(IntroScreen), GameData.MenuState.Player)]
        public void PauseMenuEntriesLeadWhereTheySay(int downPresses, Type screen, GameData.MenuState menu)
        {
            GameRunner game;
            // Revive on death keeps the round running; with it off, a lone player wins the round
            // on the first frame.
            PlayTests.StartLevel(out game, reviveOnDeath: true);
            game.Wait(2.5);
            game.Press(Keys.Enter);
            for (int i = 0; i < downPresses; i++)
                game.Press(Keys.Down);
            game.Press(Keys.Enter);
            game.StepUntil(() => ScreenManager.CurrentScreen.GetType() == screen);
            // None marks the restart row, whose loading screen leaves no menu state to check.
            if (menu != GameData.MenuState.None)
                Assert.Equal(menu, GameData.menuState);
        }

        [Fact]
        public void ResumeAndCancelBothUnpause()
        {
            GameRunner game;
            Level level = PlayTests.StartLevel(out game, reviveOnDeath: true);
            game.Wait(2.5);
            game.Press(Keys.Enter);
            game.Press(Keys.Up);
            // Up then Enter resumes; the extra frame lets the unpause show in the engine state.
            game.Press(Keys.Enter);
            game.Step();
            Assert.False(InstructionManager.IsEnginePaused);

            game.Press(Keys.Enter);
            Assert.True(InstructionManager.IsEnginePaused);
            // Back closes the pause menu too, and the same level object stays current.
            game.Press(Keys.Back);
            game.Step();
            Assert.False(InstructionManager.IsEnginePaused);
            Assert.Same(level, ScreenManager.CurrentScreen);
        }

        [Fact]
        public void APlayerPicksUpTheWeaponHeStandsOn()
        {
            GameRunner game;
            Level level = PlayTests.StartLevel(out game, reviveOnDeath: true);
            game.Wait(2.1);
            // After 2.1 seconds and two more frames, the player standing on the weapon is holding
            // it.
            game.Step(2);
            Assert.True(level.Players[0].HasWeapon);
            Assert.Same(level.Players[0], level.Weapons[0].Parent);
        }

        [Fact]
        public void FallingOffTheLevelCostsAKillAndRespawns()
        {
            GameRunner game;
            Level level = PlayTests.StartLevel(out game, reviveOnDeath: true);
            BasePlayer player = level.Players[0];
            // Starting at one kill makes the cost visible: the fall alone takes it to zero, before
            // the death.
            GameData.Players[0].KillScore = 1;
            game.StepUntil(() => player.IsFalling);
            Assert.Equal(0, GameData.Players[0].KillScore);
            game.StepUntil(() => !player.IsAlive);
            game.StepUntil(() => player.IsAlive);
            Assert.Equal(0, level.Players[0].X);
        }

        [Fact]
        public void APlayersActivityRunsOnceAFrame()
        {
            GameRunner game;
            Level level = PlayTests.StartLevel(out game, reviveOnDeath: true);
            game.Wait(2.5);
            var frames = new FrameCounter();
            // Once added as a powerup, the counter is updated by the player's activity, so ten
            // frames must give exactly ten updates.
            level.Players[0].Powerups.Add(frames);
            game.Step(10);
            Assert.Equal(10, frames.Updates);
        }

        [Fact]
        public void ALevelWithoutLogicPlaysItsRoundsToTheWinScreen()
        {
            string folder = LevelLoader.LevelsFolder + "NoLogic";
            // The new level copies SpaceStation's scene and collision but has no logic of its own;
            // copying with overwrite lets the test run again on the same folder.
            System.IO.Directory.CreateDirectory(folder);
            foreach (string file in new[] { "/Scene.xnb", "/Collision.xnb" })
                System.IO.File.Copy(LevelLoader.LevelsFolder + "SpaceStation" + file, folder + file, true);
            GameRunner game;
            PlayTests.StartLevel(out game, levelName: "NoLogic");
            // Set after StartLevel, whose fresh start resets it to 5. With revive off, each round
            // ends at once, so two rounds reach the win screen.
            VictoryCondition.RoundsToWin = 2;
            game.StepUntil<WinScreen>();
        }

        /// <summary>A powerup that counts how often its player's activity runs.</summary>
        private sealed class FrameCounter : IPowerup
        {
            /// <summary>
            /// Counts calls to Update; the other members do nothing.
            /// </summary>
            public int Updates;
            public string Name { get { return "FrameCounter"; } }
            public string Description { get { return ""; } }
            public void Apply(BasePlayer player) { }
            public void Update() { Updates++; }
            public void RemovePowerup(bool playSound) { }
        }

        [Fact]
        public void AWeaponBackFromABounceKillsItsThrowerButAShieldBouncesItOnce()
        {
            GameRunner game;
            Level level = PlayTests.StartLevel(out game, reviveOnDeath: true);
            BasePlayer player = level.Players[0];
            BaseWeapon weapon = level.Weapons[0];
            game.Wait(2.1);
            game.Step(2);

            new Shield().Apply(player);
            // The first throw comes back at its thrower; the shield takes it, is used up and
            // leaves no powerups.
            weapon.Fire(player, 1);
            game.Step();
            Assert.True(player.IsAlive);
            Assert.False(player.HasShield);
            Assert.Empty(player.Powerups);

            // Without a shield, the weapon placed on the thrower and fired again kills him, and
            // the death adds no kill to his score.
            weapon.Position = player.Position;
            weapon.Fire(player, 1);
            game.Step();
            Assert.False(player.IsAlive);
            Assert.Equal(0, GameData.Players[0].KillScore);
        }
    }
}
