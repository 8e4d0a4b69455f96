using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using FlatRedBall.Instructions;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Tap.Global;
using Tap.Screens;
using Tap.Utilities.Game;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tap.Tests
{
    /// <summary>
    /// The game as Program starts it, stepped one frame at a time, with keys held the way
    /// MonoGame's keyboard state reads them. A game is never disposed, nor left to the garbage
    /// collector: MonoGame shuts its sound down with the first game it disposes, and quits SDL,
    /// windows of later games and all, when it finalizes one; the game's sound banks and the
    /// tests' windows live for the whole run.
    /// </summary>
    sealed class GameRunner : Tap.Game
    {
        internal static readonly List<Microsoft.Xna.Framework.Game> Started = new List<Microsoft.Xna.Framework.Game>();

        private static readonly TimeSpan Frame = TimeSpan.FromSeconds(1 / 60.0);

        /// <summary>One clock for every game that the tests start, as the engine's time never runs back.</summary>
        private static GameTime time = new GameTime(TimeSpan.FromSeconds(1), TimeSpan.Zero);

        private readonly List<Keys> keys;

        /// <summary>The game reads its Content folder, levels included, from the working folder.</summary>
        [ModuleInitializer]
        internal static void RunInGameFolder()
        {
            Environment.CurrentDirectory = typeof(GameRunner).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>()
                .First(attribute => attribute.Key == "TapOutput").Value;
        }

        public GameRunner()
            : this(true)
        {
        }

        /// <summary>Starts the game, then goes straight to a screen, as the screens do, with the static state as the test left it.</summary>
        public GameRunner(string screenTypeFullName)
            : this(false)
        {
            ScreenManager.Start(screenTypeFullName);
        }

        private GameRunner(bool freshStart)
        {
            Started.Add(this);
            keys = MonoGameKeys();
            if (freshStart)
                FreshStart();
            Exiting += (sender, args) =>
            {
                ExitAsked = true;
                args.Cancel = true;
            };
            RunOneFrame();
        }

        public bool ExitAsked { get; private set; }

        /// <summary>The keys that MonoGame's keyboard state reports as held.</summary>
        internal static List<Keys> MonoGameKeys()
        {
            return (List<Keys>)typeof(Keyboard).GetField("_keys", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        }

        /// <summary>The game's static state as a new process has it.</summary>
        internal static void FreshStart()
        {
            GameData.ResetPlayers();
            GameData.desiredMenu = GameData.MenuState.None;
            GameData.DisplayOverscanPercent = 0;
            VictoryCondition.ReviveOnDeath = false;
            VictoryCondition.RoundsToWin = 5;
            VictoryCondition.KillsToWin = 25;
            VictoryCondition.ResetRoundStatus();
            InstructionManager.UnpauseEngine();
        }

        public void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++)
            {
                time = new GameTime(time.TotalGameTime + Frame, Frame);
                Update(time);
            }
        }

        public void Wait(double seconds)
        {
            Step((int)Math.Ceiling(seconds * 60));
        }

        /// <summary>Holds the keys down for one frame, then lets them go for one.</summary>
        public void Press(params Keys[] pressed)
        {
            keys.AddRange(pressed);
            Step();
            foreach (Keys key in pressed)
                keys.Remove(key);
            Step();
        }

        /// <summary>Runs one frame of MonoGame's own loop, which carries out an exit the game asked for.</summary>
        public bool Exits()
        {
            Tick();
            return ExitAsked;
        }

        /// <summary>Steps until the condition holds, for at most ten seconds.</summary>
        public void StepUntil(Func<bool> condition)
        {
            for (int i = 0; i < 600 && !condition(); i++)
                Step();
            Assert.True(condition());
        }

        /// <summary>Steps until the screen of that type runs, for at most ten seconds.</summary>
        public T StepUntil<T>() where T : Screen
        {
            StepUntil(() => ScreenManager.CurrentScreen is T);
            return (T)ScreenManager.CurrentScreen;
        }

        /// <summary>From the start to player select with players 1 (layout 5) and 2 (layout 6) joined.</summary>
        public void ToPlayerSelect()
        {
            Wait(3.5);
            Press(Keys.Enter);
            Wait(0.5);
            Press(Keys.LeftShift);
        }

        /// <summary>On to level select, both players confirmed.</summary>
        public void ToLevelSelect()
        {
            ToPlayerSelect();
            Press(Keys.Enter);
            Press(Keys.LeftShift);
            Wait(0.5);
        }
    }
}
