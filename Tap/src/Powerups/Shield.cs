/*
 * Protects the collecting player from one hit. Apply plays cues, records the player, and registers
 * both the powerup and a shield on that player. RemovePowerup undoes both on the recorded player
 * and, if asked, plays a cancel cue. Update does nothing, so the shield lasts until something
 * calls RemovePowerup.
 */
using Tap.Utilities.Logic;
using Tap.Entities;
using Tap.Utilities.Audio;

namespace Tap.Powerups
{
    public class Shield : IPowerup
    {
        private BasePlayer originalPlayer;
        public string Name
        {
            get { return "Shield"; }
        }

        public string Description
        {
            get { return "Player withstands a hit without dying!"; }
        }

        public void Apply(BasePlayer player)
        {
            SoundPlayer.PlayMenuSound("Play");
            SoundPlayer.PlayCue( player.IsFemale ? "ConfirmFemale" : "ConfirmMale");

            this.originalPlayer = player;
            player.AddPowerup(this);
            player.AddShield( this );
        }

        public void Update()
        {
            // no checks, just a state
        }

        public void RemovePowerup(bool playSound)
        {
            originalPlayer.RemovePowerup(this);
            originalPlayer.RemoveShield();
            if(playSound)
                SoundPlayer.PlayCue("CancelMale");
        }

    }
}
