/*
 * Ends a round by stopping the players, weapons and powerups in place and then steering the main
 * camera toward the players held in a list. ShowWin or ShowDraw fills the list, and ShowWin with a
 * non-null winner also raises a flag. Update must then be called each frame; it hands the list,
 * the camera and the bounds to CameraHelper.MoveSmoothTo. Hide or Clear empties the list and
 * lowers the flag before the next round.
 */
using System.Collections.Generic;
using FlatRedBall.Graphics;
using FlatRedBall.Gui;
using Microsoft.Xna.Framework;
using FlatRedBall;
using FlatRedBall.Localization;
using FlatRedBall.Math.Geometry;
using Color = Microsoft.Xna.Framework.Color;

using Tap.Entities;
using Tap.Utilities.Camera;


namespace Tap.Utilities.Game
{
    public class ScoreHelper
    {

        /// <summary>
        /// Players the camera is steered toward; it only grows until Hide or Clear empties it.
        /// </summary>
        private readonly List<BasePlayer> WinningPlayerList = new List<BasePlayer>();

        private bool showWin;

        private CameraHelper cameraHelper = new CameraHelper();

        /// <summary>
        /// Adds every given player to the list and leaves the flag as it is.
        /// </summary>
        public void ShowDraw(IEnumerable<BasePlayer> deadBasePlayers)
        {
            WinningPlayerList.AddRange(deadBasePlayers);
        }

        public void ShowWin(BasePlayer winningBasePlayer, List<BasePlayer> Players, List<BaseWeapon> Weapons, List<Powerup> Powerups)
        {
            // A null winner still stops everything below but leaves the flag down, so Update never
            // moves the camera.
            if (winningBasePlayer != null)
            {
                WinningPlayerList.Add(winningBasePlayer);
                // The winner's rotation angles are set to zero here, while the loop below only
                // stops rotation velocities.
                winningBasePlayer.RotationX = 0;
                winningBasePlayer.RotationY = 0;
                winningBasePlayer.RotationZ = 0;

                showWin = true;
            }

            foreach (var player in Players)
            {
                player.XVelocity = 0;
                player.YVelocity = 0;
                player.ZVelocity = 0;
                player.XAcceleration = 0;
                player.YAcceleration = 0;
                player.ZAcceleration = 0;
                player.RotationXVelocity = 0;
                player.RotationYVelocity = 0;
                player.RotationZVelocity = 0;
            }

            foreach (var weapon in Weapons)
            {
                weapon.XVelocity = 0;
                weapon.YVelocity = 0;
                weapon.ZVelocity = 0;
                weapon.XAcceleration = 0;
                weapon.YAcceleration = 0;
                weapon.ZAcceleration = 0;
            }

            foreach (var powerup in Powerups)
            {
                powerup.XVelocity = 0;
                powerup.YVelocity = 0;
                powerup.ZVelocity = 0;
                powerup.XAcceleration = 0;
                powerup.YAcceleration = 0;
                powerup.ZAcceleration = 0;
            }
        }

        public void Hide()
        {
            showWin = false;
            WinningPlayerList.Clear();
        }

        public void Update(AxisAlignedRectangle bounds)
        {
            if (showWin && WinningPlayerList.Count > 0)
            {
                cameraHelper.MoveSmoothTo(WinningPlayerList, SpriteManager.Camera, bounds);
            }
        }

        public void Clear()
        {
            WinningPlayerList.Clear();
            showWin = false;
        }



    }
}
