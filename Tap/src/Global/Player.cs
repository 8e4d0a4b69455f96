/*
 * Holds one player's match state: the assigned control, score counters, spawn points and a color
 * fixed by player number. The constructor claims the control by setting its IsAssigned flag.
 * GetWeaponName maps the chosen Name to a weapon key.
 */
using Microsoft.Xna.Framework;
using Tap.Utilities.Input;

namespace Tap.Global
{
    public class Player
    {
        public readonly Control Controller;
        public readonly int PlayerNumber;

        public string Name;

        public int CurrentScore;
        public int KillScore;
        public bool Dead;
        public Vector3 SpawnPosition;
        public Vector3 WeaponSpawnPosition;

        public Color Color;

        public Player(int playerNumber, Control controller)
        {
            Controller = controller;
            Controller.IsAssigned = true;
            PlayerNumber = playerNumber;

            CurrentScore = 0;
            KillScore = 0;


            SpawnPosition = new Vector3(0, 0, 0);
            // Default values, kept until the spawns are randomized and both positions are
            // replaced.
            WeaponSpawnPosition = new Vector3(2, 0, 0);
            Color = AssignColor(PlayerNumber);
        }

        /// <summary>
        /// Players 1 to 4 get red, blue, green and magenta, and any other number also gets magenta,
        /// so player 4 and a fifth player share a color.
        /// </summary>
        private static Color AssignColor(int playerNumber)
        {
            switch (playerNumber)
            {
                case 1: return new Color(255, 0, 0);
                case 2: return new Color(0, 0, 255);
                case 3: return new Color(0, 255, 0);
                case 4: return new Color(255, 0, 255);
                default: return new Color(255, 0, 255);
            }
        }

        public string GetWeaponName()
        {
            // A null or unlisted Name falls to the default branch, so an unnamed player gets
            // "ninjastar".
            switch (Name)
            {
                case "Avery":
                    return "lightwave";
                case "Blake":
                    return "saw";
                case "Casey":
                    return "firestaff";
                case "Devon":
                    return "scythe";
                case "Emery":
                    return "hammer";
                case "Finley":
                    return "axe";
                case "Gray":
                    return "roppostar";
                default:
                    return "ninjastar";
            }
        }
    }
}
