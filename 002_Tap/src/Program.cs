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
                    using (var handler = new ExceptionManager (e))
                    {
                        handler.Run();
                    }
                }
            }
        }
    }
#endif
}
