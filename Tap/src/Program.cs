using System;

using Tap.Error;
using Tap.Global;

namespace Tap
{
#if WINDOWS || XBOX
    static class Program
    {
        static void Main(string[] args)
        {
            Run<Game>();
        }

        private static void Run<T>() where T : Microsoft.Xna.Framework.Game, new()
        {
            if (System.Diagnostics.Debugger.IsAttached)
            {
                using (T game = new T())
                {
                    game.Run();
                }
            }
            else
            {
                try
                {
                    using (T game = new T())
                    {
                        game.Run();
                    }
                }
                catch (Exception e)
                {
                    ForgetDisposedGraphicsContexts();
                    using (var handler = new ExceptionManager (e))
                    {
                        handler.Run();
                    }
                }
            }
        }

        /// <summary>
        /// MonoGame deletes a disposed game's OpenGL context during the next game's first frame,
        /// after SDL has closed the display it belonged to, which crashes the crash screen. The
        /// context went with its display, so it is forgotten instead.
        /// </summary>
        private static void ForgetDisposedGraphicsContexts()
        {
            var contexts = typeof(Microsoft.Xna.Framework.Graphics.GraphicsDevice).GetField("_disposeContexts",
                System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
            ((System.Collections.IList)contexts.GetValue(null)).Clear();
        }
    }
#endif
}
