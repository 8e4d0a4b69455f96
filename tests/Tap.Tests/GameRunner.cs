using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tap.Tests
{
    /// <summary>
    /// The game as Program starts it, stepped one frame at a time, with keys held the way
    /// MonoGame's keyboard state reads them.
    /// </summary>
    sealed class GameRunner : Tap.Game
    {
        private static readonly TimeSpan Frame = TimeSpan.FromSeconds(1 / 60.0);
        private readonly List<Keys> keys;
        /// <summary>One clock for every game that the tests start, as the engine's time never runs back.</summary>
        private static GameTime time = new GameTime(TimeSpan.FromSeconds(1), TimeSpan.Zero);

        /// <summary>The game reads its Content folder, levels included, from the working folder.</summary>
        [ModuleInitializer]
        internal static void RunInGameFolder()
        {
            Environment.CurrentDirectory = typeof(GameRunner).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>()
                .First(attribute => attribute.Key == "TapOutput").Value;
        }

        public GameRunner()
        {
            keys = (List<Keys>)typeof(Keyboard).GetField("_keys", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            RunOneFrame();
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
    }
}
