using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Graphics.Animation;
using FlatRedBall.Graphics.Particle;
using FlatRedBall.Math;
using FlatRedBall.Math.Geometry;
using FlatRedBall.Math.Splines;
using Microsoft.Xna.Framework.Input;
using Tap.Entities;
using Tap.Utilities.Audio;

namespace Tap.Powerups
{
    /// <summary>
    /// Makes your next weapon throw much more powerful.
    /// </summary>
    public class Damage : IPowerup
    {
        #region Properties

        public string Name { get { return "Damage"; } }
        public string Description { get { return "Next thrown weapon is much more powerful!"; } }

        private BasePlayer originalPlayer;

        #endregion

        #region Methods

        /// <summary>
        /// Applies a powerup to the player. 
        /// </summary>
        /// <param name="player">The player that will receive the buff</param>
        public void Apply(BasePlayer player)
        {
            SoundPlayer.PlayCue("Freeze");
            SoundPlayer.PlayCue(player.IsFemale ? "ConfirmFemale" : "ConfirmMale");

            originalPlayer = player;
            if (player.HasWeapon)
                player.Weapon.ApplyQuadDamage();
            else
                player.AddPowerup(this);
        }

        /// <summary>
        /// Updates the powerup.
        /// </summary>
        public void Update() { /* Nothing to do for this type of powerup*/ }

        /// <summary>
        /// Removes the powerup from the player it was applied to.
        /// </summary>
        /// <param name="playSound">Not used by this powerup.</param>
        public void RemovePowerup(bool playSound)
        {
            originalPlayer.RemovePowerup(this);
        }

        #endregion
    }
}
