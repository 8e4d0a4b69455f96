/*
 * Binds action names to gamepad buttons and keys. BeginUpdate reads the four gamepads and the
 * keyboard, EndUpdate keeps that reading as the last frame's. A binding made with newPressOnly
 * answers only on the frame its button or key goes down; otherwise it answers while held.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Tap.Error
{
    public class GameInput
    {
        private class Binding
        {
            public Buttons? Button;
            public Keys? Key;
            public bool NewPressOnly;
        }

        private static readonly PlayerIndex[] players = { PlayerIndex.One, PlayerIndex.Two, PlayerIndex.Three, PlayerIndex.Four };

        private readonly Dictionary<string, List<Binding>> actions = new Dictionary<string, List<Binding>>();
        private readonly GamePadState[] gamePads = new GamePadState[4];
        private readonly GamePadState[] lastGamePads = new GamePadState[4];
        private KeyboardState keyboard;
        private KeyboardState lastKeyboard;

        public void AddGamePadInput(string action, Buttons button, bool newPressOnly)
        {
            Bindings(action).Add(new Binding { Button = button, NewPressOnly = newPressOnly });
        }

        public void AddKeyboardInput(string action, Keys key, bool newPressOnly)
        {
            Bindings(action).Add(new Binding { Key = key, NewPressOnly = newPressOnly });
        }

        public void BeginUpdate()
        {
            for (int i = 0; i < players.Length; i++)
            {
                gamePads[i] = GamePad.GetState(players[i]);
            }
            keyboard = Keyboard.GetState();
        }

        public void EndUpdate()
        {
            gamePads.CopyTo(lastGamePads, 0);
            lastKeyboard = keyboard;
        }

        public bool IsPressed(string action)
        {
            PlayerIndex playerIndex;
            return IsPressed(action, null, out playerIndex);
        }

        /// <summary>
        /// Whether a button or key bound to the action was pressed, on the controlling player's
        /// gamepad or, without one, on any; the keyboard counts as the controlling player, or player one.
        /// </summary>
        public bool IsPressed(string action, PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            playerIndex = controllingPlayer ?? PlayerIndex.One;
            foreach (Binding binding in Bindings(action))
            {
                if (binding.Key.HasValue)
                {
                    Keys key = binding.Key.Value;
                    if (keyboard.IsKeyDown(key) && !(binding.NewPressOnly && lastKeyboard.IsKeyDown(key)))
                    {
                        return true;
                    }
                    continue;
                }
                for (int i = 0; i < players.Length; i++)
                {
                    if (controllingPlayer.HasValue && controllingPlayer.Value != players[i])
                    {
                        continue;
                    }
                    Buttons button = binding.Button.Value;
                    if (gamePads[i].IsButtonDown(button) && !(binding.NewPressOnly && lastGamePads[i].IsButtonDown(button)))
                    {
                        playerIndex = players[i];
                        return true;
                    }
                }
            }
            return false;
        }

        private List<Binding> Bindings(string action)
        {
            List<Binding> bindings;
            if (!actions.TryGetValue(action, out bindings))
            {
                actions[action] = bindings = new List<Binding>();
            }
            return bindings;
        }
    }
}
