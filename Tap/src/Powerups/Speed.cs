/*
 * Doubles a player's speed for a limited time, then restores the value saved in Apply. The removal
 * timer is pumped only by Update, which must be called each frame. Because Timer counts
 * pause-adjusted time, the boost does not run out while the game is paused.
 */
using System;
using Tap.Entities;
using Tap.Global;
using Tap.Utilities.Audio;

namespace Tap.Powerups
{
    public class Speed : IPowerup
    {
        /// <summary>
        /// Timer stores this divided by 1000, giving an interval of 15 pause-adjusted units.
        /// </summary>
        private readonly Timer removeTimer = new Timer {Interval = 15000};
        private float originalPlayerSpeed;
        private BasePlayer originalPlayer;

        public string Name { get { return "Speed"; } }
        public string Description { get { return "Player speed increases for quicker reactions!"; } }

        public void Apply(BasePlayer player)
        {
            SoundPlayer.PlayCue("Rave");
            SoundPlayer.PlayCue(player.IsFemale ? "ConfirmFemale" : "ConfirmMale");

            removeTimer.Elapsed += RemovePowerup;
            removeTimer.Start ();

            originalPlayer = player;
            originalPlayerSpeed = player.Speed;
            player.Speed = player.Speed * 2;

            player.AddPowerup(this);
        }

        public void Update()
        {
            removeTimer.Update(FlatRedBall.TimeManager.LastUpdateGameTime);

        }

        /// <summary>
        /// Restores the speed and unregisters from the player, and needs Apply to have run first,
        /// since only Apply sets originalPlayer.
        /// </summary>
        public void RemovePowerup(bool playSound)
        {
            removeTimer.Stop();
            originalPlayer.Speed = originalPlayerSpeed;
            removeTimer.Dispose();
            originalPlayer.RemovePowerup(this);
            
            if (playSound)
                SoundPlayer.PlayCue(originalPlayer.IsFemale ? "CancelFemale" : "CancelMale");
        }

        private void RemovePowerup(object sender, EventArgs e)
        {
            RemovePowerup(true);
        }
    }
}
