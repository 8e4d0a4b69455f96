/*
 * Checks how Control detects key presses frame by frame, which control numbers it accepts, and how
 * the two timers fire against clocks set by hand. Keys are held by writing into MonoGame's own
 * static key list, which GameRunner exposes. The timer tests call Update directly, with no game
 * loop.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Tap.Global;
using Tap.Utilities.Input;
using Xunit;

namespace Tap.Tests
{
    /// <summary>The controls that every menu and player reads, and the timers that pace them.</summary>
    public class InputAndTimerTests
    {
        [Fact]
        public void AKeyIsPressedOnlyOnTheFrameItGoesDown()
        {
            var game = new GameRunner();
            var control = new Control(6);
            // This is MonoGame's static list itself, so keys added here stay held for every later
            // test until the clear at the end.
            var held = GameRunner.MonoGameKeys();
            held.Add(Keys.A);
            held.Add(Keys.LeftShift);
            game.Step();
            // Each Update compares against the control's previous reading, so the first Update
            // after the keys go down sees them as pressed and the second does not.
            control.Update();
            Assert.True(control.LeftPressed && control.StartPressed && control.Ok);
            game.Step();
            control.Update();
            Assert.True(control.Left && control.Start);
            Assert.False(control.LeftPressed || control.StartPressed || control.Ok);
            held.Clear();
        }

        [Fact]
        public void OnlyControlsOneToSixExistAndGamepadsCanBeMissing()
        {
            Assert.Throws<NotSupportedException>(() => new Control(0));
            Assert.Throws<NotSupportedException>(() => new Control(7));
            var gamepad = new Control(1);
            gamepad.Update();
            // With no gamepad in that slot, the control still updates and reports itself
            // disconnected.
            Assert.False(gamepad.IsConnected);
            Assert.Equal(PlayerIndex.Four, Control.GetPlayerIndexByNumber(4));
            Assert.Equal(PlayerIndex.One, Control.GetPlayerIndexByNumber(5));
        }

        [Fact]
        public void TheTimerCountsPauseAdjustedTimeAndFiresOnceAnUpdate()
        {
            int fired = 0;
            var timer = new Timer { Interval = 1000 };
            timer.Elapsed += (sender, args) => fired++;
            timer.Start();
            foreach (double time in new[] { 10, 10.9, 11, 13.5, 13.5 })
            {
                // The timer reads this static clock; the GameTime passed in is left at zero.
                GameData.PauseAdjustedGameTime = time;
                timer.Update(new GameTime());
            }
            Assert.Equal(3, fired);
            timer.Stop();
            GameData.PauseAdjustedGameTime = 20;
            timer.Update(new GameTime());
            // Once stopped, a later clock reading fires nothing more.
            Assert.Equal(3, fired);
        }

        [Fact]
        public void TheNoPauseTimerCountsGameTime()
        {
            int fired = 0;
            var timer = new NoPauseTimer { Interval = 500 };
            timer.Elapsed += (sender, args) => fired++;
            timer.Start();
            foreach (double seconds in new[] { 0, 0.4, 0.5, 1.6, 1.6 })
                timer.Update(new GameTime(TimeSpan.FromSeconds(seconds), TimeSpan.Zero));
            Assert.Equal(3, fired);
        }
    }
}
