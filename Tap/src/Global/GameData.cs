/*
 * Static store for game-wide state: menu state, players, controllers, scores, level selection and
 * preload progress. The static constructor creates one controller object for each supported slot
 * before any member is used. ResetPlayers rebuilds both the players and the controllers.
 * UpdateControllers has to be called regularly so that every controller refreshes its state.
 */
using System.Collections.Generic;
using Tap.Entities;
using Tap.Screens;
using Tap.Utilities.Input;
using Tap.Data;
using FlatRedBall.Graphics;
using FlatRedBall;

namespace Tap.Global
{
    public static class GameData
    {
        public enum MenuState
        {
            None, Intro, Welcome, Player, Level, Options
        }

        #region Fields
        public static bool isTrial;
        public static GameData.MenuState menuState;
        public static GameData.MenuState desiredMenu;

        public static List<Player> Players = new List<Player>();
        public static List<Control> Controllers;

        public static double PauseAdjustedGameTime;

        public static double DisplayOverscanPercent = 0;

        /// <summary>
        /// This is the full type name of Level, which LoadingScreen passes to MoveToScreen.
        /// </summary>
        public static readonly string LevelScreenToLoad = typeof(Level).FullName;

        public static string LevelNameToLoad;

        public static List<BasePlayer> ScoreScreenPlayerList;

        public static bool FirstTimeMenuShown = true;

        /// <summary>
        /// The 4 sets only the starting capacity. The list still starts empty.
        /// </summary>
        public static List<CharacterList> CharacterLists = new List<CharacterList>(4);

        /// <summary>
        /// Holds 0 until PreloadCharacters runs. That method sets it straight to 100 and loads
        /// nothing.
        /// </summary>
        public static int PreloadingProgress;

        public static IEnumerable<LevelDescription> LevelDescriptions;

        #endregion

        #region Methods
        static GameData()
        {
            Controllers = InitControllers();
        }

        public static void PreloadCharacters()
        {
            PreloadingProgress = 100;
        }

        public static void UpdateControllers()
        {
            foreach (var controller in Controllers)
            {
                controller.Update();
            }

        }

        static List<Control> InitControllers()
        {
            var list = new List<Control>();

            // Slots are numbered from 1, so a maximum of 4 gives controllers 1 to 4.
            for (int i = 1; i <= Control.MaxSupportedControllers; i++)
            {
                var control = new Control(i);
                list.Add(control);
            }
            return list;
        }

        /// <summary>
        /// Replaces both lists with new objects, so any Control references held elsewhere keep
        /// pointing at the old instances.
        /// </summary>
        public static void ResetPlayers()
        {
            Players = new List<Player>();
            FirstTimeMenuShown = true;
            Controllers = InitControllers();
        }

        /// <summary>
        /// Clears only CurrentScore. KillScore is left as it is.
        /// </summary>
        public static void ResetScore()
        {
            foreach (var player in Players)
            {
                player.CurrentScore = 0;
            }
        }

        public static BitmapFont GetMenuFont()
        {
            // Each call builds a new BitmapFont from the two font files through the global content
            // manager.
            return new BitmapFont(@"Content\Fonts\TempusSansITC_0.png", @"Content\Fonts\TempusSansITC.fnt", FlatRedBallServices.GlobalContentManager);         
        }

        #endregion
    }
 }
