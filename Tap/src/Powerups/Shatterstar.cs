/*
 * Marks a player with a powerup that keeps no state of its own and does nothing each frame.
 */
using Tap.Utilities.Logic;
using Tap.Entities;

namespace Tap.Powerups
{
    class Shatterstar : IPowerup 
    {
        private BasePlayer originalPlayer;

        public string Name
        {
            get { return "Shatterstar"; }
        }

        public string Description
        {
            get { return "Weapon gets cluster bomb features;)"; }
        }

        public void Apply(BasePlayer player)
        {
            Utilities.Audio.SoundPlayer.PlayMenuSound("Play");
            originalPlayer = player;
            // A player who already holds a weapon only hears the sound: the powerup is not
            // registered, though originalPlayer is still recorded.
            if (player.HasWeapon)
                return; 
            player.AddPowerup(this);
        }

        public void Update()
        {
            // no checks, just a state
        }

        public void RemovePowerup(bool playSound)
        {
            originalPlayer.RemovePowerup(this);
        }
    }
}
