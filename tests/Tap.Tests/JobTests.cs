using Microsoft.Xna.Framework.Input;
using Tap.Global;
using Tap.Screens;
using Xunit;

namespace Tap.Tests
{
    public class JobTests
    {
        [Fact]
        public void Walk()
        {
            using (var game = new GameRunner())
            {
                Assert.IsType<IntroScreen>(ScreenManager.CurrentScreen);
                Assert.Equal(GameData.MenuState.Intro, GameData.menuState);
                game.Wait(4);
                Assert.Equal(GameData.MenuState.Welcome, GameData.menuState);
                game.Press(Keys.Enter);
                game.Wait(0.5);
                Assert.Equal(GameData.MenuState.Player, GameData.menuState);
                game.Press(Keys.LeftShift);
                Assert.Equal(2, GameData.Players.Count);
                game.Press(Keys.Left);
                game.Press(Keys.A);
                game.Press(Keys.End);
                Assert.Equal(GameData.MenuState.Options, GameData.menuState);
                game.Press(Keys.Back);
                Assert.Equal(GameData.MenuState.Player, GameData.menuState);
                game.Press(Keys.Enter);
                game.Press(Keys.LeftShift);
                game.Wait(0.5);
                Assert.Equal(GameData.MenuState.Level, GameData.menuState);
            }
        }
    }
}
