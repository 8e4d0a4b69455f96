/*
 * Decides when a round ends. Once a draw or a winner is recorded, Update returns at once until
 * ResetRoundStatus clears both. In revive mode, the first player whose kill count equals
 * KillsToWin wins. Otherwise it waits until no weapon is active and no player is falling, then
 * looks at how many players are alive.
 */
using System.Collections.Generic;
using System.Linq;
using Tap.Entities;
using FlatRedBall.Math;

namespace Tap.Utilities.Game
{
    public static class VictoryCondition
    {
        public static bool EndRoundNow
        {
            get { return IsDraw || WinningPlayer != -1; }
        }

        public static bool IsDraw;
        public static bool ReviveOnDeath = false;
        public static int RoundsToWin = 5;
        public static int KillsToWin = 25;
        /// <summary>
        /// The value -1 means no winner yet; any other value is a PlayerNumber.
        /// </summary>
        public static int WinningPlayer = -1;

        /// <summary>
        /// Must be called before each new round, or Update keeps returning early.
        /// </summary>
        public static void ResetRoundStatus()
        {
            IsDraw = false;
            WinningPlayer = -1;
        }

        static void ResetKillScoreForAllPlayers()
        {
            foreach (var item in Global.GameData.Players)
            {
                item.KillScore = 0;
            }
        }

        public static void Update(System.Collections.Generic.IEnumerable<BasePlayer> Players, System.Collections.Generic.IEnumerable<BaseWeapon> Weapons)
        {

            if (EndRoundNow)
            {
                return;
            }

            if (ReviveOnDeath)
            {
                foreach (var player in Global.GameData.Players)
                {
                    // The check is for an exact match. With KillsToWin at 25, the 25th kill wins.
                    // All kill scores are then cleared, so players checked later in the same loop
                    // see 0.
                    if (player.KillScore == KillsToWin)
                    {
                        player.CurrentScore++;
                        WinningPlayer = player.PlayerNumber;
                        ResetKillScoreForAllPlayers();
                    }
                }
            }
            else
            {

                //wait for bullet(s) to die;
                if (Weapons.Any(weapon => weapon.IsInAction))
                {
                    return;
                }

                if (Players.Any(player => player.IsFalling))
                {
                    return;
                }

                IEnumerable<BasePlayer> alivePlayers = Players.Where(p => p.IsAlive);

                // Two or more survivors reach default and leave the round open.
                switch (alivePlayers.Count())
                {
                    default:
                        return;
                    case 1:
                        // The survivor is matched by PlayerNumber in Global.GameData.Players, so
                        // the score goes on that list's Player record and not on the entity that
                        // was passed in.
                        foreach (var player in Global.GameData.Players.Where(t => t.PlayerNumber == alivePlayers.First().PlayerNumber))
                        {
                            player.CurrentScore++;
                            WinningPlayer = player.PlayerNumber;
                        }
                        break;
                    case 0:
                        IsDraw = true;
                        break;
                }
            }
        }
    }
}
