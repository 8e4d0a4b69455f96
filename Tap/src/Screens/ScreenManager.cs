/*
 * Runs one screen at a time: Start makes a screen from its full type name and initializes it,
 * Activity runs the current screen once a frame and, once that screen has asked to move, destroys
 * it and starts the next.
 */
using System;
using System.Reflection;

namespace Tap.Screens
{
    public static class ScreenManager
    {
        private static bool firstTimeCalled;

        public static Screen CurrentScreen { get; private set; }

        public static void Start(string screenTypeFullName)
        {
            CurrentScreen = CreateScreen(screenTypeFullName);
            firstTimeCalled = true;
            CurrentScreen.Initialize(true);
        }

        public static void Activity()
        {
            if (CurrentScreen == null)
            {
                return;
            }

            CurrentScreen.Activity(firstTimeCalled);
            firstTimeCalled = false;

            if (CurrentScreen.NextScreen != null)
            {
                string nextScreen = CurrentScreen.NextScreen;
                CurrentScreen.Destroy();
                Start(nextScreen);
            }
        }

        internal static Screen CreateScreen(string screenTypeFullName)
        {
            Type screenType = typeof(ScreenManager).Assembly.GetType(screenTypeFullName, true);
            // Unwrapped, so that the crash screen shows what went wrong inside the screen.
            return (Screen)Activator.CreateInstance(screenType, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DoNotWrapExceptions, null, null, null);
        }
    }
}
