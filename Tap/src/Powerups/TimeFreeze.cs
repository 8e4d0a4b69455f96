/*
 * Freezes every player except the collector, and every weapon, for as long as its timer runs.
 * Apply plays cues, subscribes to the timer and starts it, registers the powerup with the
 * collector and calls PowerupFreeze on the others. Update must be called every frame, because the
 * timer only advances from TimeManager.LastUpdateGameTime. When the timer raises Elapsed,
 * RemovePowerup undoes the freeze over the same lists, which are held by reference from the
 * constructor.
 */
using System;
using System.Collections.Generic;
using Tap.Entities;
using FlatRedBall;

namespace Tap.Powerups
{
    public class TimeFreeze : IPowerup
    {
        BasePlayer originalPlayer;

        List<BasePlayer> playerList;
        List<BaseWeapon> weaponList;

        private readonly Global.Timer removeTimer = new Global.Timer {
            Interval = 3300
        };

        public TimeFreeze(List<BasePlayer> Players, List<BaseWeapon> Weapons)
        {
            playerList = Players;
            this.weaponList = Weapons;
        }
        public String Name
        {
            get { return "TimeFreeze"; }
        }

        public String Description
        {
            get { return "Everyone else and every weapon freeze in place!"; }
        }

        public void Apply(BasePlayer originalplayer)
        {
            Utilities.Audio.SoundPlayer.PlayCue("Woot");
            Utilities.Audio.SoundPlayer.PlayCue(originalplayer.IsFemale ? "ConfirmFemale" : "ConfirmMale");
            Utilities.Audio.SoundPlayer.PlayCue("Countdown");

            removeTimer.Elapsed += RemovePowerup;
            removeTimer.Start();

            // The collector is stored because the timer triggers removal later with no player
            // argument, and removal must skip the same player.
            originalPlayer = originalplayer;
            originalplayer.AddPowerup(this);


            foreach (BasePlayer Player in playerList)
            {
                if (originalplayer != Player)
                {
                    Player.PowerupFreeze();
                }
            }
            // Weapons get no such exception: every weapon in the list is frozen, including the
            // collector's.
            foreach (BaseWeapon weapon in weaponList)
            {
                weapon.PowerupFreeze();
            }
        }

        public void Update()
        {            
            removeTimer.Update(FlatRedBall.TimeManager.LastUpdateGameTime);
        }


        public void RemovePowerup(bool playSound)
        {
            // The timer is stopped first so Elapsed does not fire again; playSound is not read, so
            // this removal is always silent.
            removeTimer.Stop();
            removeTimer.Dispose();
            originalPlayer.RemovePowerup(this);


            foreach (BasePlayer Player in playerList)
            {
                if (originalPlayer != Player)
                {
                    Player.PowerupUnFreeze();
                }
            }
            foreach (BaseWeapon weapon in weaponList)
            {
                weapon.PowerupUnFreeze();
            }
        }

        //Used for creating the Powerup with the timer.
        void RemovePowerup(object sender, EventArgs e)
        {
            this.RemovePowerup(true);
        }

    }
}
