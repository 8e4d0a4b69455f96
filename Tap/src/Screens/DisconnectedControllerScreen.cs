/*
 * Shows a "reconnect your controller" message over a background scene until every player's
 * controller reports connected, then hides itself. Initialize loads the background scene, and
 * AddToManagers registers it and builds a separate HUD camera and layer that hold the message
 * text. AddToManagers therefore has to run before Activity, which reads hudLayer. Activity polls
 * controllers only while the HUD layer is visible, so once Hide runs, polling stops until Show is
 * called again.
 */
using FlatRedBall.Graphics.Animation;
using FlatRedBall.Graphics.Model;
using Microsoft.Xna.Framework.Input;
using Tap.Entities;
using FlatRedBall;
using FlatRedBall.Math;
using Microsoft.Xna.Framework;
using FlatRedBall.Input;
using System;
using Tap.Global;
using FlatRedBall.Instructions;
using FlatRedBall.Graphics;
using Tap.Utilities.Audio;
using Tap.Utilities.Game;
using Color = Microsoft.Xna.Framework.Color;

namespace Tap.Screens
{
    public class DisconnectedControllerScreen : Screen
    {
        #region Fields
        private FlatRedBall.Camera hudCamera;
        protected bool IsPaused;
        /// <summary>
        /// Static, so the total is shared by every instance of this screen; the constructor sets it
        /// back to zero.
        /// </summary>
        protected static double mAccumulatedPausedTime;
        private readonly NoPauseTimer moveScreenTimer = new NoPauseTimer
        {
                Interval = 250
        };
        private string moveToScreenName;

        private Text text;

        private FlatRedBall.Scene Background;
        private Sprite backgroundSprite;

        public Layer hudLayer;



        #endregion

        #region Initialize

        public DisconnectedControllerScreen()
            : base("DisconnectedControllerScreen")
        {
            mAccumulatedPausedTime = 0;
        }

        public override void Initialize(bool addToManagers)
        {
            Background = FlatRedBallServices.Load<FlatRedBall.Scene>(@"Content/Screens/PauseScreen/PauseScreenBackground.scnx", ContentManagerName);
            
            if (addToManagers)
            {
                AddToManagers();
            }
        }

        private void CustomInitialize()
        {
            backgroundSprite = Background.Sprites.FindByName("frame");
            // A second camera added to SpriteManager.Cameras; it is removed again in
            // CustomDestroy.
            hudCamera = new FlatRedBall.Camera(FlatRedBallServices.GlobalContentManager);
            SpriteManager.Cameras.Add(hudCamera);
            hudCamera.SetSplitScreenViewport(FlatRedBall.Camera.SplitScreenViewport.Full);
            // With DrawsWorld off, this camera draws only its own layers, so it shows the HUD text
            // without drawing the world a second time.
            hudCamera.DrawsWorld = false;
            BitmapFont font = GameData.GetMenuFont();
            hudLayer = hudCamera.AddLayer();

            // The text lives on hudLayer, so hiding the layer hides the message without touching
            // the text object.
            text = TextManager.AddText("Please reconnect your controller to continue", hudLayer);
            text.X = 0;
            text.Y = 5;
            text.Font = font;
            // Scales the text so its font pixels match screen pixels for hudCamera; call it after
            // the font is set.
            text.SetPixelPerfectScale(hudCamera);

            GC.Collect();

        }

        #endregion

        #region Activity

        private void CustomActivity(bool firstTimeCalled)
        {
            GameData.UpdateControllers();
            // Any single disconnected controller keeps the screen up. With no players at all, the
            // loop never runs and the screen hides at once.
            bool allConnected = true;
            foreach (var player in GameData.Players)
            {
                if (!player.Controller.IsConnected)
                {
                    allConnected = false;
                }
            }
            if (allConnected)
            {
                Hide();
            }
        }

        #endregion

        #region Destroy

        /// <summary>
        /// Hide and Show toggle only visibility. Nothing is removed from the managers, so the
        /// screen can be shown again.
        /// </summary>
        public void Hide()
        {
            backgroundSprite.Visible = false;
            hudLayer.Visible = false;
        }
        public void Show()
        {
            backgroundSprite.Visible = true;
            hudLayer.Visible = true;
        }

        public override void AddToManagers()
        {
            Background.AddToManagers();
            CustomInitialize();
        }

        public override void Activity(bool firstTimeCalled)
        {
            if (!IsPaused)
            {
                Background.ManageAll();
            }

            if (IsPaused)
            {
                mAccumulatedPausedTime += TimeManager.SecondDifference;
            }
            base.Activity(firstTimeCalled);

            // The polling is tied to the layer's visibility, so a hidden screen keeps managing its
            // background but no longer checks controllers.
            if (hudLayer.Visible)
            {
                CustomActivity(firstTimeCalled);
            }
        }

        public void CustomDestroy()
        {
            TextManager.RemoveText(text);
            SpriteManager.Cameras.Remove(hudCamera);
        }

        /// <summary>
        /// The background is removed first, then the base screen is destroyed, and only after that
        /// are the HUD text and the extra camera removed.
        /// </summary>
        public override void Destroy()
        {
            Background.RemoveFromManagers();
            base.Destroy();
            CustomDestroy();
        }

        #endregion
    }
}
