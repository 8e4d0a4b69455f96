/*
 * A power-up that multiplies a player's mass by 20, scales their first sprite to 1.5 and turns on
 * their shield, then undoes all of it when its timer elapses or RemovePowerup is called. Apply
 * must run first, because it records the player and the mass that removal restores.
 */
using Tap.Entities;
using Tap.Global;
using Tap.Utilities.Audio;

namespace Tap.Powerups
{
    public class Mass : IPowerup
    {
        /// <summary>
        /// Update passes the game time to this timer each frame, which is what lets it elapse.
        /// </summary>
        private readonly Timer removeTimer = new Timer { Interval = 30000 };
        private float originalPlayerMass;
        private BasePlayer originalPlayer;

        #region Properties

        public string Name
        {
            get { return "Mass"; }
        }

        public string Description
        {
            get { return "Player mass increases for sinister tackles and taps!"; }
        }

        #endregion

        /// <summary>
        /// Timer callback; expiry always plays the shrink sound.
        /// </summary>
        private void RemovePowerup(object sender, System.EventArgs e)
        {
            RemovePowerup(true);
        }

        public void Apply(BasePlayer player)
        {
            SoundPlayer.PlayCue("Grow");
            SoundPlayer.PlayCue(player.IsFemale ? "ConfirmFemale" : "ConfirmMale");
            removeTimer.Elapsed += RemovePowerup;
            removeTimer.Start();

            originalPlayer = player;
            // Saved before the multiply so that removal can restore it: a mass of 2 becomes 40 and
            // later goes back to 2.
            originalPlayerMass = player.Mass;
            originalPlayer.VisibleRepresentation.Sprites[0].ScaleX = 1.5f; //Test scaling the player up just a bit
            originalPlayer.VisibleRepresentation.Sprites[0].ScaleY = 1.5f;
            player.Mass = player.Mass * 20;

            player.AddPowerup(this);
            originalPlayer.HasShield = true;
        }

        public void Update()
        {
            removeTimer.Update(FlatRedBall.TimeManager.LastUpdateGameTime);
        }

        public void RemovePowerup(bool playSound)
        {
            removeTimer.Stop();
            originalPlayer.Mass = originalPlayerMass;
            // Scale goes back to 1, not to whatever value it had before Apply.
            originalPlayer.VisibleRepresentation.Sprites[0].ScaleX = 1;
            originalPlayer.VisibleRepresentation.Sprites[0].ScaleY = 1;

            if (originalPlayer.HasShield)
            {
                originalPlayer.HasShield = false;
            }

            removeTimer.Dispose();
            originalPlayer.RemovePowerup(this);

            if (playSound)
            {
                SoundPlayer.PlayCue("Shrink");
            }
        }
    }
}
