/*
 * Shows the end-of-round result: the winning player's name and an enlarged "Win" animation of that
 * player, or "Nobody won!" when no player matches the recorded winner. Building the screen resets
 * the score and starts a timer. Each frame, either a player's OK press or the timer's Elapsed
 * event returns to the level-select menu of IntroScreen. Destroy frees the texts, timer and player
 * representation, then resets the round status that was used to find the winner.
 */
using System;
using System.Collections.Generic;
using FlatRedBall.Graphics;
using Tap.Entities;
using FlatRedBall.Input;
using FlatRedBall.Graphics.Animation;
using FlatRedBall.Instructions;
using FlatRedBall;
using Tap.Global;
using Tap.Utilities.Audio;
using Tap.Utilities.Game;
using Microsoft.Xna.Framework;

namespace Tap.Screens
{
    public class WinScreen : Screen
    {
        private FlatRedBall.Scene winBackground;

        private PlayerRepresentation winningPlayerRepresentation;

        private ScoreHelper scoreHelper = new ScoreHelper();

        /// <summary>
        /// Driven by hand from CustomActivity through Update, not by a background thread. Its
        /// Elapsed handler is attached in CustomInitialize.
        /// </summary>
        private readonly Timer returnToLevelSelectTimer = new Timer
        {
                Interval = 10000
        };

        private FlatRedBall.Graphics.Text banner;

        bool isPaused;
        /// <summary>
        /// Static and reset to zero by the constructor. It grows only while isPaused is true.
        /// </summary>
        private static double mAccumulatedPausedTime;
        private List<string> MenuList { get; set; }
        private List<Text> TextList { get; set; }


        public WinScreen()
            : base("WinScreen")
        {
            mAccumulatedPausedTime = 0;
        }

        public override void Initialize(bool addToManagers)
        {
            winBackground = FlatRedBallServices.Load<FlatRedBall.Scene>(@"Content/Screens/WinScreen/WinScreenBackground.scnx", ContentManagerName);
            
            if (addToManagers)
            {
                AddToManagers();
            }
        }

        private void CustomInitialize()
        {
            // The score is reset as soon as the screen is built, before any result is shown.
            GameData.ResetScore();
            returnToLevelSelectTimer.Elapsed += ReturnToLevelSelectTimerElapsed;
            returnToLevelSelectTimer.Start();
            SpriteManager.Camera.BackgroundColor = new Microsoft.Xna.Framework.Color(255, 255, 255);
            SpriteManager.Camera.Position.Z = 30;
            SpriteManager.Camera.X = 0;
            SpriteManager.Camera.Y = 0;
            TextList = new List<Text>();
            BitmapFont font = GameData.GetMenuFont();

            var winningPlayer = GetWinningPlayer();

            string winText = string.Empty;
            // A null winner gives "Nobody won!" and plays no sound. The same null is still passed
            // on to PlayerRepresentation below.
            if (winningPlayer == null)
            {
                winText = "Nobody won!";
            }
            else
            {
                // The name is joined to " win!" as is, so a player named "Red" produces "Red
                // win!".
                winText = winningPlayer.Name + " win!";
                SoundPlayer.PlayCue("Win");
            }

            var continueText = winBackground.Texts.FindByName("winContinueText");
            continueText.Font = GameData.GetMenuFont();

            banner = TextManager.AddText(winText, font);
            banner.SetColor(1, 1, 1);
            banner.Position.Z = 0;
            banner.Position.X = -1;
            banner.Position.Y = -5;

            winningPlayerRepresentation = new PlayerRepresentation(ContentManagerName, true, winningPlayer);
            
            FlatRedBall.Scene visibleRepresentation = winningPlayerRepresentation.VisibleRepresentation;
            visibleRepresentation.Visible = true;
            FlatRedBall.Sprite player = visibleRepresentation.Sprites.FindByName("player");
            player.Position.X = 0;
            player.Position.Y = 0;
            player.ScaleX = 5;
            player.ScaleY = 5;
            // Starts the "Win" animation chain from its first frame on the enlarged sprite, which
            // sits at the origin.
            player.CurrentChainName = "Win";
            player.CurrentChainIndex = 0;
        }



        /// <summary>
        /// Returns the first player whose PlayerNumber equals VictoryCondition.WinningPlayer, or
        /// null when none match. This must run before VictoryCondition.ResetRoundStatus, which is
        /// called in CustomDestroy.
        /// </summary>
        private Player GetWinningPlayer()
        {
            foreach (Player player in GameData.Players)
            {
                if (player.PlayerNumber == VictoryCondition.WinningPlayer)
                {
                    return player;
                }
            }
            return null;
        }

        private void CustomActivity()
        {
            GameData.UpdateControllers();

            for (int i = 0; i < GameData.Players.Count; i++)
            {
                Player player = GameData.Players[i];
                // Players are checked in list order, and the first one with OK pressed ends the
                // screen.
                if (player.Controller.OkPressed)
                {
                    SoundPlayer.PlayMenuSound("Start");
                    ReturnToLevelSelect();
                    // Returning right away skips the timer update below, so the timer cannot also
                    // fire in the same frame the screen is left.
                    return;
                }
            }
            // Advances the timer with the last game time. Once its 10000 interval has passed,
            // Elapsed fires and the screen leaves by itself.
            returnToLevelSelectTimer.Update(FlatRedBall.TimeManager.LastUpdateGameTime);
        }

        private void ReturnToLevelSelectTimerElapsed(object sender, EventArgs e)
        {
            // The timer is stopped before leaving so that Elapsed does not fire again.
            returnToLevelSelectTimer.Stop();
            ReturnToLevelSelect();
        }

        private void ReturnToLevelSelect()
        {
            MusicPlayer.PlayIntro();
            // Tells IntroScreen to open on the level menu instead of its default menu.
            GameData.desiredMenu = GameData.MenuState.Level;
            MoveToScreen(typeof (IntroScreen).FullName);
        }
        private void CustomDestroy()
        {
            foreach (Text text in TextList)
            {
                TextManager.RemoveText(text);
            }

            TextManager.RemoveText(banner);
            returnToLevelSelectTimer.Dispose();
            winningPlayerRepresentation.Destroy();
            // The round status is cleared only here, after the winner has been read and shown.
            VictoryCondition.ResetRoundStatus();
        }

        public override void AddToManagers()
        {
            winBackground.AddToManagers();
            CustomInitialize();
        }

        public override void Activity(bool firstTimeCalled)
        {
            if (!isPaused)
            {
                winBackground.ManageAll();
            }

            if (isPaused)
            {
                mAccumulatedPausedTime += TimeManager.SecondDifference;
            }
            base.Activity(firstTimeCalled);
            CustomActivity();
        }

        public override void Destroy()
        {
            winBackground.RemoveFromManagers();
            base.Destroy();
            CustomDestroy();
            // If the screen is left while paused, the engine is unpaused so that the next screen
            // does not start with instructions still paused.
            if (isPaused)
                UnpauseThisScreen();
        }

        private void UnpauseThisScreen()
        {
            InstructionManager.UnpauseEngine();
            isPaused = false;
        }
    }
}
