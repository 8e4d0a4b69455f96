/*
 * Shows the between-round score card. A separate hud camera with its own layer holds, for each
 * player, a character sprite scaled four times and a score text in that player's corner, plus one
 * hint line. Both dictionaries are keyed by player number, so a number that appears twice in
 * GameData.Players makes Dictionary.Add throw during construction. Every Activity call re-reads
 * each player's score and Dead flag from GameData and switches the sprite between the Die and Win
 * poses. Destroy must run to take the camera, character visuals and texts back out of the global
 * managers they were added to.
 */
#region Using Statements

using System;
using System.Collections.Generic;
using System.Linq;
using FlatRedBall;
using FlatRedBall.Screens;
using FlatRedBall.Math.Geometry;
using FlatRedBall.Graphics.Particle;
using System.Diagnostics;
using FlatRedBall.Gui;
using FlatRedBall.Graphics.Animation;
using FlatRedBall.Graphics;
using Microsoft.Xna.Framework;

using Tap.Entities;
using Tap.Global;
#endregion

namespace Tap.Screens
{
	public class ScoreScreen : Screen
	{
        #region Fields
        /// <summary>
        /// Static, so this field holds the camera added by the most recently constructed
        /// ScoreScreen.
        /// </summary>
        static Camera hudCamera;
        Layer hudLayer;
        private readonly Dictionary<int, PlayerRepresentation> characters = new Dictionary<int, PlayerRepresentation>();
        private readonly Dictionary<int, Text> scoreList = new Dictionary<int, Text>();
        private Text hintText = new Text();

        static double mAccumulatedPausedTime;

        private Scene VisibleRepresentation;

        BitmapFont menuFont;

        #endregion

        #region "Constructor & Initialize() members"

        public ScoreScreen() : base("ScoreScreen")
		{
            mAccumulatedPausedTime = 0;
			CustomInitialize();
        }

        public void CustomInitialize()
        {
            hudCamera = new Camera(FlatRedBallServices.GlobalContentManager);
            SpriteManager.Cameras.Add(hudCamera);

            hudCamera.SetSplitScreenViewport(Camera.SplitScreenViewport.Full);
            // With DrawsWorld off, this camera renders only what is placed on its layers, such as
            // hudLayer.
            hudCamera.DrawsWorld = false;
            hudLayer = hudCamera.AddLayer();

            foreach (var player in GameData.Players)
            {

                var character = new PlayerRepresentation(ContentManagerName, true, player, hudLayer);
                character.VisibleRepresentation.Sprites.FindByName("player").ScaleX = 4;
                character.VisibleRepresentation.Sprites.FindByName("player").ScaleY = 4;
                characters.Add(player.PlayerNumber, character);

                var txt = TextManager.AddText(player.CurrentScore.ToString(), hudLayer);
                scoreList.Add(player.PlayerNumber, txt);

                // Runs once both objects exist, because DrawPlayerWheel moves the sprite and its
                // score text together.
                DrawPlayerWheel(player.PlayerNumber, character, txt);

            }

            menuFont = GameData.GetMenuFont();
            var Hint = string.Empty;
            // With revives on, the game is won on kills, otherwise on rounds, so the hint number
            // comes from the matching setting.
            if (Tap.Utilities.Game.VictoryCondition.ReviveOnDeath)
            {
                Hint = string.Format("Need {0} to win game!", Tap.Utilities.Game.VictoryCondition.KillsToWin);
            }
            else
            {
                Hint = string.Format("Need {0} to win game!", Tap.Utilities.Game.VictoryCondition.RoundsToWin);


            }
            hintText = TextManager.AddText(Hint, hudLayer);
            // Integer division moves the text left by a third of its character count: "Need 5 to
            // win game!" has 19 characters, so X becomes -6.
            hintText.X = -1 * (Hint.Length/3);
            hintText.Font = menuFont;
            // Scales the text to hudCamera's pixels once the font has been assigned.
            hintText.SetPixelPerfectScale(hudCamera);
            hintText.Y = -12;
            

            GC.Collect();

        }


        /// <summary>
        /// Hides or shows the whole card at once, because every sprite and text of this screen sits
        /// on hudLayer.
        /// </summary>
        public void Hide()
        {
            hudLayer.Visible = false;
        }

        public void Show()
        {
            hudLayer.Visible = true;
        }

        #endregion

        #region "Activity & State Subroutine"

        public override void Activity(bool firstTimeCalled)
        {
            foreach (var player in characters)
            {
                // First throws if a player in characters is no longer in GameData.Players. The
                // text is refreshed on every call, so a score change shows on the next frame.
                scoreList[player.Key].DisplayText = GameData.Players.First(p=>p.PlayerNumber == player.Key).CurrentScore.ToString();
                Player currentPlayer = GameData.Players.First(p => p.PlayerNumber == player.Key);
                // Dead players lie on their side: players 2 and 4 rotate 270 degrees and players 1
                // and 3 rotate 90 degrees. Survivors play Win upright. Chain and frame are set
                // again on every call.
                if (currentPlayer.Dead)
                {
                    player.Value.VisibleRepresentation.Sprites.FindByName("player").CurrentChainName = "Die";
                    player.Value.VisibleRepresentation.Sprites.FindByName("player").CurrentFrameIndex = 0;
                    if(player.Key == 2 || player.Key == 4)
                        player.Value.VisibleRepresentation.Sprites.FindByName("player").RotationZ = MathHelper.ToRadians(270);
                    else
                        player.Value.VisibleRepresentation.Sprites.FindByName("player").RotationZ = MathHelper.ToRadians(90);
                }
                else
                {
                    player.Value.VisibleRepresentation.Sprites.FindByName("player").CurrentChainName = "Win";
                    player.Value.VisibleRepresentation.Sprites.FindByName("player").CurrentFrameIndex = 0;
                    player.Value.VisibleRepresentation.Sprites.FindByName("player").RotationZ = MathHelper.ToRadians(0);
                
                }
            
            }


            base.Activity(firstTimeCalled);

        }

        /// <summary>
        /// Puts the sprite in a corner. Odd numbers go left at X -16 and even numbers go right at X
        /// 16. Players 1 and 2 sit at Y 6, players 3 and 4 at Y -6. The score text sits inward of
        /// the sprite, at X -12 or 11 and Y 4 or -4. Numbers outside 1 to 4 leave both where they
        /// were created.
        /// </summary>
        private static void DrawPlayerWheel(int playerNumber, PlayerRepresentation character, Text text)
        {
            character.VisibleRepresentation.Visible = true;
            character.VisibleRepresentation.Sprites.FindByName("player").Position.Z = 1;
            text.Scale = 2;

            switch (playerNumber)
            {
                case 1:
                    character.VisibleRepresentation.Sprites.FindByName("player").Position.X = -16;
                    character.VisibleRepresentation.Sprites.FindByName("player").Position.Y = 6;
                    text.X = -12;
                    text.Y = 4;
                    // A half turn about Y makes left-hand characters face the other way from
                    // right-hand ones. Player 3 uses -Pi, which gives the same facing.
                    character.VisibleRepresentation.Sprites.FindByName("player").RotationY = MathHelper.Pi;

                    break;
                case 2:
                    character.VisibleRepresentation.Sprites.FindByName("player").Position.X = 16;
                    character.VisibleRepresentation.Sprites.FindByName("player").Position.Y = 6;
                    text.X = 11;
                    text.Y = 4;
                    character.VisibleRepresentation.Sprites.FindByName("player").RotationY = 0;
                    break;
                case 3:
                    character.VisibleRepresentation.Sprites.FindByName("player").Position.X = -16;
                    character.VisibleRepresentation.Sprites.FindByName("player").Position.Y = -6;
                    text.X = -12;
                    text.Y = -4;
                    character.VisibleRepresentation.Sprites.FindByName("player").RotationY = -MathHelper.Pi;
                    break;

                case 4:
                    character.VisibleRepresentation.Sprites.FindByName("player").Position.X = 16;
                    character.VisibleRepresentation.Sprites.FindByName("player").Position.Y = -6;
                    text.X = 11;
                    text.Y = -4;
                    character.VisibleRepresentation.Sprites.FindByName("player").RotationY = 0;
                    break;

                default:
                    break;
            };
        }

        public void CustomActivity(bool firstTimeCalled)
        {

        }

        /// <summary>
        /// Base teardown runs first. CustomDestroy then removes the camera and every sprite, shape
        /// and text this screen added.
        /// </summary>
        public override void Destroy()
        {
            base.Destroy();

            CustomDestroy();
        }

        public void CustomDestroy()
        {
            SpriteManager.Cameras.Remove(hudCamera);

            foreach (var character in characters)
            {
                character.Value.Destroy();
            
            }

            foreach (var text in scoreList.Values)
            {
                TextManager.RemoveText(text);
            }

            TextManager.RemoveText(hintText);
        }

        private static void CustomLoadStaticContent(string contentManagerName)
        {


        }
        #endregion
    }
}
