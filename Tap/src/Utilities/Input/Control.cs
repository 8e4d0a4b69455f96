/*
 * Turns one input source into a set of game buttons that are polled once per frame. Numbers 1 to 4
 * read the gamepad at the matching player index, and 5 and 6 are two keyboard layouts that always
 * report connected. Update copies each button into a private last-frame field before it reads the
 * new state, and the Pressed properties compare the two so they report only the frame a button
 * goes down. Call Update exactly once per frame before reading any Pressed value: a second call in
 * the same frame copies the current state into the last-frame fields, so no press shows.
 */
using FlatRedBall.Input;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using System;
using Tap.Global;

namespace Tap.Utilities.Input
{
    public class Control
    {
        /// <summary>
        /// Upper bound on control method numbers; the constructor accepts 1 through this value.
        /// </summary>
        public static int MaxSupportedControllers = 6;

        public bool Up;
        public bool Down;
        public bool Left;
        public bool Right;

        public bool Jump;
        public bool Fire;
        public bool Block;
        public bool Back;
        public bool Start;

        public bool Ok;
        public bool Cancel;
        public bool Ybutton;

        public bool IsConnected;
        public readonly int ControlMethodNumber;

        /// <summary>
        /// Set by Player's constructor when a player takes this control.
        /// </summary>
        public bool IsAssigned;

        private bool lastUp;
        private bool lastDown;
        private bool lastLeft;
        private bool lastRight;

        private bool lastJump;
        private bool lastFire;
        private bool lastBlock;
        private bool lastStart;
        private bool lastBack;

        private bool lastOk;
        private bool lastCancel;
        private bool lastYbutton;

        /// <summary>
        /// Example: if Up was false last frame and is true now, this returns true; if the button is
        /// still held next frame, lastUp is true and this returns false.
        /// </summary>
        public bool UpPressed
        {
            get { return Up && !lastUp; }
        }
        public bool DownPressed
        {
            get { return Down && !lastDown; }
        }
        public bool LeftPressed
        {
            get { return Left && !lastLeft; }
        }
        public bool RightPressed
        {
            get { return Right && !lastRight; }
        }
        public bool JumpPressed
        {
            get { return Jump && !lastJump; }
        }
        public bool FirePressed
        {
            get { return Fire && !lastFire; }
        }
        public bool BlockPressed
        {
            get { return Block && !lastBlock; }
        }
        public bool StartPressed
        {
            get { return Start && !lastStart; }
        }
        public bool BackPressed
        {
            get { return Back && !lastBack; }
        }
        public bool OkPressed
        {
            get { return Ok && !lastOk; }
        }
        public bool CancelPressed
        {
            get { return Cancel && !lastCancel; }
        }
        public bool YbuttonPressed
        {
            get { return Ybutton && !lastYbutton; }
        }

        public Control(int controlMethodNumber)
        {
            // Example: 0 or 7 throws NotSupportedException, so a bad number fails when the control
            // is built instead of later in Update.
            if (controlMethodNumber <= 0 || controlMethodNumber > MaxSupportedControllers)
            {
                throw new NotSupportedException(String.Format("There are only {0} control methods and their index is 1-{0}, you passed ", MaxSupportedControllers) + controlMethodNumber);
            }

            ControlMethodNumber = controlMethodNumber;
        }

        public void Update()
        {
            // While the system guide overlay is shown, nothing is read or saved, so every field
            // keeps its value from the previous frame.
            if (Guide.IsVisible)
                return;

            #region Save last values           

            // Must run before new input is read; otherwise the last-frame and current fields would
            // hold the same state and no Pressed property could be true.
            lastUp = Up;
            lastDown = Down;
            lastLeft = Left;
            lastRight = Right;

            lastJump = Jump;
            lastFire = Fire;
            lastBlock = Block;
            lastStart = Start;
            lastBack = Back;

            lastOk = Ok;
            lastCancel = Cancel;
            lastYbutton = Ybutton;

            #endregion

            // Numbers above 4 have no gamepad, so they skip the connection check.
            if (ControlMethodNumber > 4)
            {
                IsConnected = true;

                switch (ControlMethodNumber)
                {
                    //Single player keyboard controls
                    case 5:
                        Up = InputManager.Keyboard.KeyDown(Keys.Up);
                        Down = InputManager.Keyboard.KeyDown(Keys.Down);
                        Left = InputManager.Keyboard.KeyDown(Keys.Left);
                        Right = InputManager.Keyboard.KeyDown(Keys.Right);

                        // Jump uses the same key as Up, so pressing up both moves and jumps.
                        Jump = InputManager.Keyboard.KeyDown(Keys.Up);
                        Fire = InputManager.Keyboard.KeyDown(Keys.RightControl);
                        Block = InputManager.Keyboard.KeyDown(Keys.RightShift);
                        Back = InputManager.Keyboard.KeyDown(Keys.Back);
                        Start = InputManager.Keyboard.KeyDown(Keys.Enter);

                        // The menu keys use KeyTyped rather than KeyDown, so these fields follow
                        // FlatRedBall's typed-key state instead of whether the key is held.
                        Ok = InputManager.Keyboard.KeyTyped(Keys.Enter);
                        Cancel = InputManager.Keyboard.KeyTyped(Keys.Back);
                        Ybutton = InputManager.Keyboard.KeyTyped(Keys.End);
                        break;
                    //Two player keyboard controls
                    case 6:
                        Up = InputManager.Keyboard.KeyDown(Keys.W);
                        Down = InputManager.Keyboard.KeyDown(Keys.S);
                        Left = InputManager.Keyboard.KeyDown(Keys.A);
                        Right = InputManager.Keyboard.KeyDown(Keys.D);

                        Jump = InputManager.Keyboard.KeyDown(Keys.W);
                        Fire = InputManager.Keyboard.KeyDown(Keys.LeftControl);
                        Block = InputManager.Keyboard.KeyDown(Keys.Space);
                        Back = InputManager.Keyboard.KeyDown(Keys.Escape);
                        Start = InputManager.Keyboard.KeyDown(Keys.LeftShift);

                        // Left Shift serves as both Start and Ok in this layout, as Enter does in
                        // the other one.
                        Ok = InputManager.Keyboard.KeyTyped(Keys.LeftShift);
                        Cancel = InputManager.Keyboard.KeyTyped(Keys.Escape);
                        Ybutton = InputManager.Keyboard.KeyTyped(Keys.LeftAlt);
                        break;
                }
            }
            else
            {
                // Only numbers 1 to 4 reach this point, so Update never uses the default branch of
                // GetPlayerIndexByNumber.
                GamePadState state = GamePad.GetState(GetPlayerIndexByNumber(ControlMethodNumber));
                IsConnected = state.IsConnected;

                if (IsConnected)
                {
                    // Any nonzero stick value on an axis counts as that direction, just like the
                    // matching D-pad button.
                    Up = state.DPad.Up == ButtonState.Pressed || state.ThumbSticks.Left.Y > 0.0f;
                    Down = state.DPad.Down == ButtonState.Pressed || state.ThumbSticks.Left.Y < 0.0f;
                    Left = state.DPad.Left == ButtonState.Pressed || state.ThumbSticks.Left.X < 0.0f;
                    Right = state.DPad.Right == ButtonState.Pressed || state.ThumbSticks.Left.X > 0.0f;

                    Jump = state.Buttons.A == ButtonState.Pressed;
                    Fire = state.Buttons.X == ButtonState.Pressed;
                    Block = state.Buttons.B == ButtonState.Pressed;
                    Back = state.Buttons.Back == ButtonState.Pressed;
                    Start = state.Buttons.Start == ButtonState.Pressed;

                    // On a gamepad, Ok reads A like Jump and Cancel reads B like Block, so menu
                    // and game actions share buttons.
                    Ok = state.Buttons.A == ButtonState.Pressed;
                    Cancel = state.Buttons.B == ButtonState.Pressed;
                    Ybutton = state.Buttons.Y == ButtonState.Pressed;
                }
                else
                {
                    Up = Down = Left = Right = Jump = Fire = Block = Back = Start = Ok = Cancel = Ybutton = false;
                }
            }
        }

        /// <summary>
        /// Numbers outside 1 to 4 map to PlayerIndex.One.
        /// </summary>
        public static PlayerIndex GetPlayerIndexByNumber(int controller)
        {
            switch (controller)
            {
                case 1:
                    return PlayerIndex.One;
                case 2:
                    return PlayerIndex.Two;
                case 3:
                    return PlayerIndex.Three;
                case 4:
                    return PlayerIndex.Four;
                default:
                    return PlayerIndex.One;
            }
        }
    }
}
