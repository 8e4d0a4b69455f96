/*
 * Base of every screen. A screen loads into its own content manager, runs its Activity once a frame
 * through ScreenManager, and asks to move on with MoveToScreen; the move happens once this frame's
 * activity is over. Popups made with LoadPopup run their Activity inside this screen's Activity;
 * the screen that loaded them destroys them itself.
 */
using System.Collections.Generic;

namespace Tap.Screens
{
    public class Screen
    {
        private readonly List<Screen> popups = new List<Screen>();
        private readonly HashSet<Screen> popupsStarted = new HashSet<Screen>();

        public Screen(string contentManagerName)
        {
            ContentManagerName = contentManagerName;
        }

        public string ContentManagerName { get; private set; }

        /// <summary>
        /// Full type name of the screen asked for by MoveToScreen, or null while this screen stays.
        /// </summary>
        public string NextScreen { get; private set; }

        public virtual void Initialize(bool addToManagers)
        {
            if (addToManagers)
            {
                AddToManagers();
            }
        }

        public virtual void AddToManagers()
        {
        }

        public virtual void Activity(bool firstTimeCalled)
        {
            foreach (Screen popup in popups.ToArray())
            {
                popup.Activity(popupsStarted.Add(popup));
            }
        }

        public virtual void Destroy()
        {
        }

        public void MoveToScreen(string screenTypeFullName)
        {
            NextScreen = screenTypeFullName;
        }

        public Screen LoadPopup(string popupTypeFullName, bool addToManagers)
        {
            Screen popup = ScreenManager.CreateScreen(popupTypeFullName);
            popup.Initialize(addToManagers);
            popups.Add(popup);
            return popup;
        }
    }
}
