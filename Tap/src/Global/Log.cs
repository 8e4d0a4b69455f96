/*
 * Writes each line of text unchanged to the standard console output.
 */
using System.Security.Cryptography;

namespace Tap.Global
{
    public static class Log
    {
        public static void WriteLine(string text)
        {
            System.Console.WriteLine(text);
        }
    }
}
