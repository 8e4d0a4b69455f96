/*
 * Shows an in-game pause menu of five text entries over a background scene, drawn by its own
 * full-screen HUD camera that renders only its layer. Initialize loads the background, and
 * AddToManagers adds it and builds the camera, layer and texts. Show and Hide switch visibility,
 * and Activity handles input only while the layer is visible. Choosing any entry except Resume
 * resets the score, changes the music, marks the entry as loading and starts a short timer. When
 * that timer elapses, the current screen moves to the chosen target. Destroy removes the scene,
 * the texts and the HUD camera.
 */
namespace Tap.Screens {
    using System;
    using System.Collections.Generic;
    using FlatRedBall;
    using FlatRedBall.Graphics;
    using Microsoft.Xna.Framework;
    using Tap.Global;
    using Tap.Utilities.Audio;

    public class PauseScreen : Screen {
        /// <summary>
        /// Its Visible flag is the shown or hidden state that Activity checks each frame.
        /// </summary>
        public Layer hudLayer;
        private Camera hudCamera;
        private Sprite background;

        protected bool IsPaused;
        protected static double mAccumulatedPausedTime;

        private string moveToScreenName;
        /// <summary>
        /// Delays the screen change after a choice. While the timer is enabled, CustomActivity
        /// ignores all menu input, so the chosen target cannot be overwritten.
        /// </summary>
        private readonly NoPauseTimer moveScreenTimer = new NoPauseTimer {Interval = 250};
        private Scene PauseScreenBackground;

        public PauseScreen()
            : base("PauseScreen") {
            mAccumulatedPausedTime = 0;
        }

        public override void Initialize(bool addToManagers) {
            PauseScreenBackground = FlatRedBallServices.Load<Scene>("Content/Screens/PauseScreen/PauseScreenBackground.scnx", ContentManagerName);
            if (addToManagers) {
                AddToManagers();
            }
        }

        /// <summary>
        /// Needs PauseScreenBackground already loaded by Initialize, because the frame sprite is
        /// looked up in it. The new camera covers the full screen but does not draw the world, so
        /// only its own layer renders over the game.
        /// </summary>
        private void CustomInitialize() {
            hudCamera = new Camera(FlatRedBallServices.GlobalContentManager);
            SpriteManager.Cameras.Add(hudCamera);
            hudCamera.SetSplitScreenViewport(Camera.SplitScreenViewport.FullScreen);
            hudCamera.DrawsWorld = false;
            hudLayer = hudCamera.AddLayer();

            background = PauseScreenBackground.Sprites.FindByName("frame");
            // The handler is attached each time this runs, that is, on every AddToManagers call.
            moveScreenTimer.Elapsed += MoveScreenTimerElapsed;

            // The order of these entries must match the layout cases below and the
            // CurrentTextIndex checks in CustomActivity.
            MenuList = new List<string> {
                    "Resume",
                    "Start over",
                    "Level Select",
                    "Player Select",
                    "Main Menu"
                };

            BitmapFont font = GameData.GetMenuFont();
            TextList = new List<Text>();
            for (int i = 0; i < MenuList.Count; i++) {
                const float spaceLines = 1.3f;
                Text tempText = TextManager.AddText(MenuList[i], hudLayer);
                tempText.Position.X = 0f;
                tempText.Font = font;
                tempText.SetColor(1f, 1f, 0.8f);
                tempText.Alpha = 0.7f;
                tempText.SetPixelPerfectScale(hudLayer);
                // The layout is in units of spaceLines (1.3). Entries 0 and 1 sit at 0 and -1.3,
                // entries 2 and 3 at -3.9 and -5.2, and entry 4 at -7.8, leaving one empty row
                // between the three groups.
                switch (i) {
                    case 0:
                        tempText.Position.Y = 0f;
                        break;
                    case 1:
                        tempText.Position.Y = -1f * spaceLines;
                        break;
                    case 2:
                        tempText.Position.Y = -3f * spaceLines;
                        break;
                    case 3:
                        tempText.Position.Y = -4f * spaceLines;
                        break;
                    case 4:
                        tempText.Position.Y = -6f * spaceLines;
                        break;
                }
                TextList.Add(tempText);
            }
            CurrentTextIndex = 0;

            // Every entry starts at alpha 0.7, so toggling entry 0 raises it to 1.0 and marks it
            // as selected.
            ToggleTextByIndex(CurrentTextIndex);
        }

        public void Hide() {
            background.Visible = false;
            hudLayer.Visible = false;
        }

        public void Show() {
            background.Visible = true;
            hudLayer.Visible = true;
        }

        private void MoveScreenTimerElapsed(object sender, EventArgs e) {
            // The request goes to ScreenManager.CurrentScreen, not to this instance, so whichever
            // screen the manager is running is the one that moves.
            ScreenManager.CurrentScreen.MoveToScreen(moveToScreenName);
        }

        private void CustomActivity(bool firstTimeCalled) {
            // Controller state is refreshed before the Pressed flags below are read.
            GameData.UpdateControllers();
            if (!moveScreenTimer.Enabled) {
                // Each player's input is handled in turn, so two players pressing Down in the same
                // frame move the selection two entries.
                foreach (Player p in GameData.Players) {
                    if (p.Controller.UpPressed) {
                        ToggleMenuUp();
                    }

                    if (p.Controller.DownPressed) {
                        ToggleMenuDown();
                    }

                    if (p.Controller.CancelPressed) {
                        // Once hidden, Activity stops calling this method until Show is called.
                        Hide();
                    }

                    if (p.Controller.OkPressed) {
                        SoundPlayer.PlayMenuSound("Play");
                        // Entry 0 only hides the menu. Entry 1 restarts through LoadingScreen with
                        // new-level music. Entries 2 to 4 go to IntroScreen with desiredMenu set
                        // to Level, Player or Welcome.
                        if (CurrentTextIndex == 0) {
                            Hide();
                        }
                        if (CurrentTextIndex == 1) {
                            MusicPlayer.PlayNewLevel();
                            GameData.ResetScore();
                            // Only the chosen entry stays visible, with " loading..." appended,
                            // and that is all the player sees during the timer delay.
                            for (int i = 0; i < TextList.Count; i++) {
                                var text = TextList[i];
                                if (i != CurrentTextIndex) {
                                    text.Visible = false;
                                } else {
                                    text.DisplayText += " loading...";
                                }
                            }
                            // The target is passed to MoveToScreen as the type's full name.
                            moveToScreenName = typeof (LoadingScreen).FullName;
                            moveScreenTimer.Start();
                        }
                        if (CurrentTextIndex == 2) {
                            MusicPlayer.PlayIntro();
                            GameData.ResetScore();
                            for (int i = 0; i < TextList.Count; i++) {
                                var text = TextList[i];
                                if (i != CurrentTextIndex) {
                                    text.Visible = false;
                                } else {
                                    text.DisplayText += " loading...";
                                }
                            }
                            GameData.desiredMenu = GameData.MenuState.Level;
                            moveToScreenName = typeof(IntroScreen).FullName;
                            moveScreenTimer.Start(); 
                        }
                        if (CurrentTextIndex == 3) {
                            MusicPlayer.PlayIntro();
                            GameData.ResetScore();
                            for (int i = 0; i < TextList.Count; i++) {
                                var text = TextList[i];
                                if (i != CurrentTextIndex) {
                                    text.Visible = false;
                                } else {
                                    text.DisplayText += " loading...";
                                }
                            }
                            GameData.desiredMenu = GameData.MenuState.Player;
                            moveToScreenName = typeof(IntroScreen).FullName;
                            moveScreenTimer.Start(); 
                        }
                        if (CurrentTextIndex == 4) {
                            MusicPlayer.PlayIntro();
                            GameData.ResetScore();
                            for (int i = 0; i < TextList.Count; i++) {
                                var text = TextList[i];
                                if (i != CurrentTextIndex) {
                                    text.Visible = false;
                                } else {
                                    text.DisplayText += " loading...";
                                }
                            }
                            GameData.desiredMenu = GameData.MenuState.Welcome;
                            moveToScreenName = typeof(IntroScreen).FullName;
                            moveScreenTimer.Start(); 
                        }
                    }
                }
            }
            // The timer is advanced every frame that this method runs, whether or not input was
            // handled, so Elapsed can fire. Since Activity calls this method only while the layer
            // is visible, the timer does not advance while hidden.
            moveScreenTimer.Update(TimeManager.LastUpdateGameTime);
        }

        private void ToggleTextByIndex(int index) {
            // The exact float comparison works because only 0.7f and 1.0f are ever assigned.
            // Calling it on the old and then the new index keeps exactly one entry at 1.0.
            TextList[index].Alpha = TextList[index].Alpha == 0.7f ? 1.0f : 0.7f;
        }

        private void ToggleMenuDown() {
            // There is no wrap-around: at the last entry nothing happens and no sound plays.
            // ToggleMenuUp below does the same at entry 0.
            if (CurrentTextIndex + 1 < TextList.Count) {
                SoundPlayer.PlayMenuSound("Back");
                ToggleTextByIndex(CurrentTextIndex);
                CurrentTextIndex++;
                ToggleTextByIndex(CurrentTextIndex);
            }
        }

        private void ToggleMenuUp() {
            if (CurrentTextIndex > 0) {
                SoundPlayer.PlayMenuSound("Back");
                ToggleTextByIndex(CurrentTextIndex);
                CurrentTextIndex--;
                ToggleTextByIndex(CurrentTextIndex);
            }
        }

        public void CustomDestroy() {
            // Removes every menu text and the HUD camera that CustomInitialize created.
            foreach (Text MenuText in TextList) {
                TextManager.RemoveText(MenuText);
            }
            SpriteManager.Cameras.Remove(hudCamera);
        }

        #region Properties

        public List<string> MenuList { get; set; }
        public List<Text> TextList { get; set; }
        public int CurrentTextIndex { get; set; }

        #endregion

        /// <summary>
        /// Initialize must run first, since this adds the scene it loaded before CustomInitialize
        /// builds the HUD on top.
        /// </summary>
        public override void AddToManagers() {
            PauseScreenBackground.AddToManagers();
            CustomInitialize();
        }

        public override void Activity(bool firstTimeCalled) {
            // The background is managed and input handled only while hudLayer is visible, while
            // base.Activity runs every frame between the two.
            if (hudLayer.Visible) {
                PauseScreenBackground.ManageAll();
            }
            base.Activity(firstTimeCalled);
            if (hudLayer.Visible) {
                CustomActivity(firstTimeCalled);
            }
        }

        public override void Destroy() {
            PauseScreenBackground.RemoveFromManagers();
            base.Destroy();
            CustomDestroy();
        }
    }
}
