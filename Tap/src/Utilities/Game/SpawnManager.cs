/*
 * Gives each player a distinct random spawn, plus the weapon spawn at the same list index. It
 * draws without replacement from copies of the lists, so the caller's lists are left unchanged.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Tap.Global;

namespace Tap.Utilities.Game
{
    public static class SpawnManager
    {
        private static readonly Random Randomizer = new Random(DateTime.Now.Millisecond);

        public static void RandomizeSpawns(List<Vector3> playerSpawns, List<Vector3> weaponSpawns, List<Player> players)
        {
            List<Vector3> remainingPlayerSpawns = new List<Vector3>(playerSpawns);
            List<Vector3> remainingWeaponSpawns = new List<Vector3>(weaponSpawns);

            foreach (Player player in players)
            {
                // Example: with three spawns left, Next(3) may return 1, so the player takes entry
                // 1 of both lists and each list shrinks to two. If there are more players than
                // spawns, Next(0) returns 0 on an empty list and the indexing throws.
                int rand = Randomizer.Next(remainingPlayerSpawns.Count);
                Vector3 position = remainingPlayerSpawns[rand];
                Vector3 weaponPosition = remainingWeaponSpawns[rand];

                player.SpawnPosition = position;
                player.WeaponSpawnPosition = weaponPosition;

                remainingPlayerSpawns.Remove(position);
                remainingWeaponSpawns.Remove(weaponPosition);
            }
        }
    }
}
