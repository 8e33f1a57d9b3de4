/*
 * Polls keyboard, gamepad and touch input for up to four players once per frame. It turns the raw
 * states into edge-triggered presses and releases, with auto-repeat for held directions. Update
 * must run once per frame: it shifts current states into last states, reads new ones, refreshes
 * pad capabilities on a connect or disconnect, runs UpdateProcessHolds to time held D-pad and
 * left-stick directions, drains touch gestures and advances a frame counter. The query methods
 * compare current with last states, and MakeButtonPress adds repeats on counter multiples. The
 * static Enabled flag is shared by all instances; while it is false, press and release queries
 * return false and gestures are discarded.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;


namespace EvriVia.Menu
{
    public class InputState
    {
        /// <summary>
        /// Hold delay in milliseconds before a D-pad or left-stick direction starts auto-repeating;
        /// it is compared against TimeSpan.TotalMilliseconds.
        /// </summary>
        public const double fDefaultMenuDelayLR = 250f;
        /// <summary>
        /// Once a direction is held, it repeats as a new press on every Update whose count is a
        /// multiple of this value, so 3 means every third frame.
        /// </summary>
        public const int iDefaultAutoRepeatFrequency = 3;
        /// <summary>
        /// A thumbstick axis must strictly exceed this magnitude before a stick direction counts as
        /// pressed.
        /// </summary>
        public const float fDefaultDeadZone = 0.5f;

        /// <summary>
        /// Each array is indexed by player number 0 to MaxInputs-1. Update copies Current into Last
        /// before reading new states, so each pair spans two consecutive Updates.
        /// </summary>
        public readonly KeyboardState[] CurrentKeyboardStates;
        public readonly GamePadState[] CurrentGamePadStates;
        public readonly KeyboardState[] LastKeyboardStates;
        public readonly GamePadState[] LastGamePadStates;
        /// <summary>
        /// Read at construction and read again by Update whenever a pad's connected state flips;
        /// IsGuitar answers from these cached values.
        /// </summary>
        public readonly GamePadCapabilities[] PadCaps;

        /// <summary>
        /// For each player and direction, this is the last time that direction was seen released;
        /// UpdateProcessHolds measures a hold from here.
        /// </summary>
        private DateTime[] tmLastRightPress;
        private DateTime[] tmLastLeftPress;
        private DateTime[] tmLastUpPress;
        private DateTime[] tmLastDownPress;
        private DateTime[] tmLastLStickLeftPress;
        private DateTime[] tmLastLStickRightPress;
        private DateTime[] tmLastLStickUpPress;
        private DateTime[] tmLastLStickDownPress;
        /// <summary>
        /// UpdateProcessHolds sets these once a direction has been held longer than the delay and
        /// clears them on the first frame it is up; MakeButtonPress reads them for auto-repeat.
        /// </summary>
        public bool[] bDPadLeftHeld;
        public bool[] bDPadRightHeld;
        public bool[] bDPadUpHeld;
        public bool[] bDPadDownHeld;
        public bool[] bLStickLeftHeld;
        public bool[] bLStickRightHeld;
        public bool[] bLStickUpHeld;
        public bool[] bLStickDownHeld;
        /// <summary>
        /// Counts Update calls; MakeButtonPress takes it modulo the auto-repeat frequency to space
        /// out repeats.
        /// </summary>
        int iProcessCounter = 0;

        public TouchCollection TouchState;

        /// <summary>
        /// Refilled on every Update with the gestures read from the touch panel, or left empty
        /// while Enabled is false.
        /// </summary>
        public readonly List<GestureSample> Gestures = new List<GestureSample>();


        public InputState()
        {

            // Every per-player array is sized from MaxInputs here, while Update and
            // UpdateProcessHolds loop to its current value, so MaxInputs must not grow after an
            // instance exists.
            CurrentKeyboardStates = new KeyboardState[MaxInputs];
            CurrentGamePadStates = new GamePadState[MaxInputs];

            LastKeyboardStates = new KeyboardState[MaxInputs];
            LastGamePadStates = new GamePadState[MaxInputs];

            bDPadLeftHeld = new bool[MaxInputs];
            bDPadRightHeld = new bool[MaxInputs];
            bDPadUpHeld = new bool[MaxInputs];
            bDPadDownHeld = new bool[MaxInputs];
            bLStickLeftHeld = new bool[MaxInputs];
            bLStickRightHeld = new bool[MaxInputs];
            bLStickUpHeld = new bool[MaxInputs];
            bLStickDownHeld = new bool[MaxInputs];

            tmLastRightPress = new DateTime[MaxInputs];
            tmLastLeftPress = new DateTime[MaxInputs];
            tmLastUpPress = new DateTime[MaxInputs];
            tmLastDownPress = new DateTime[MaxInputs];
            tmLastLStickLeftPress = new DateTime[MaxInputs];
            tmLastLStickRightPress = new DateTime[MaxInputs];
            tmLastLStickUpPress = new DateTime[MaxInputs];
            tmLastLStickDownPress = new DateTime[MaxInputs];


            PadCaps = new GamePadCapabilities[MaxInputs];
            for (int i = 0; i < MaxInputs; i++)
            {
                PadCaps[i] = GamePad.GetCapabilities((PlayerIndex)i);
            }

            // The release timestamps start at construction, so a direction that is already held at
            // startup counts its hold from this moment.
            for (int i = 0; i < MaxInputs; i++)
            {
                tmLastLeftPress[i] = tmLastRightPress[i] = System.DateTime.UtcNow;
                tmLastLStickLeftPress[i] = tmLastLStickRightPress[i] = System.DateTime.UtcNow;
                tmLastUpPress[i] = tmLastDownPress[i] = System.DateTime.UtcNow;
                tmLastLStickUpPress[i] = tmLastLStickDownPress[i] = System.DateTime.UtcNow;
            }

            // Enabled is static, so constructing any instance turns input back on for every
            // instance.
            InputState.Enabled = true;
        }

        /// <summary>
        /// Static and writable. The PlayerIndex casts and the four-player fallbacks in the press
        /// queries only cover four players, so it must stay at four or less.
        /// </summary>
        public static int MaxInputs = 4;

        static bool m_bEnabled;
        public static bool Enabled
        {
            get { return InputState.m_bEnabled; }
            set { InputState.m_bEnabled = value; }
        }

        double m_fDelayLR = fDefaultMenuDelayLR;
        public double fDelayLR
        {
            get { return m_fDelayLR; }
            set { m_fDelayLR = value; }
        }

        public void SetDelay(double d)
        {
            m_fDelayLR = d;
        }

        int m_iAutoRepeatFrequency = iDefaultAutoRepeatFrequency;
        /// <summary>
        /// Must be non-zero: MakeButtonPress takes the frame counter modulo this value, and integer
        /// modulo by zero throws.
        /// </summary>
        public int iAutoRepeatFrequency
        {
            get { return m_iAutoRepeatFrequency; }
            set { m_iAutoRepeatFrequency = value; }
        }

        public void SetAutoRepeatFrequency(int i)
        {
            m_iAutoRepeatFrequency = i;
        }

        float m_fDeadZone = fDefaultDeadZone;
        /// <summary>
        /// One value serves both sticks in all four directions; with 0.5, an axis reading of 0.5 is
        /// not a press but 0.51 is.
        /// </summary>
        public float fDeadZone
        {
            get { return m_fDeadZone; }
            set { m_fDeadZone = value; }
        }

        public void SetDeadZone(float f)
        {
            m_fDeadZone = f;
        }


        /// <summary>
        /// Tests the eight thumbstick directions against the dead zone and passes every other
        /// button to GamePadState.IsButtonDown. The state is taken by ref, so stored array entries
        /// are tested in place.
        /// </summary>
        public bool IsButtonDown(ref GamePadState GamePadState, Buttons buttons)
        {
            switch (buttons)
            {
                case Buttons.LeftThumbstickUp: return (GamePadState.ThumbSticks.Left.Y > m_fDeadZone);
                case Buttons.LeftThumbstickDown: return (GamePadState.ThumbSticks.Left.Y < -m_fDeadZone);
                case Buttons.LeftThumbstickRight: return (GamePadState.ThumbSticks.Left.X > m_fDeadZone);
                case Buttons.LeftThumbstickLeft: return (GamePadState.ThumbSticks.Left.X < -m_fDeadZone);

                case Buttons.RightThumbstickUp: return (GamePadState.ThumbSticks.Right.Y > m_fDeadZone);
                case Buttons.RightThumbstickDown: return (GamePadState.ThumbSticks.Right.Y < -m_fDeadZone);
                case Buttons.RightThumbstickRight: return (GamePadState.ThumbSticks.Right.X > m_fDeadZone);
                case Buttons.RightThumbstickLeft: return (GamePadState.ThumbSticks.Right.X < -m_fDeadZone);

                default: return GamePadState.IsButtonDown(buttons);
            }
        }

        public bool IsButtonUp(ref GamePadState GamePadState, Buttons buttons)
        {
            return !IsButtonDown(ref GamePadState, buttons);
        }

        /// <summary>
        /// Reads the state stored by the last Update, not the live pad; iGamePad must be a valid
        /// array index.
        /// </summary>
        public bool IsButtonDown(int iGamePad, Buttons buttons)
        {            
            GamePadState gps = CurrentGamePadStates[iGamePad];
            return IsButtonDown(ref gps, buttons);
        }

        public bool IsButtonUp(int iGamePad, Buttons buttons)
        {
            return !IsButtonDown(iGamePad, buttons);
        }

        /// <summary>
        /// Uses the cached capabilities, so the answer changes only after Update sees a connect or
        /// disconnect.
        /// </summary>
        public bool IsGuitar(int iGamePad)
        {
            return PadCaps[iGamePad].GamePadType == GamePadType.Guitar || PadCaps[iGamePad].GamePadType == GamePadType.AlternateGuitar;
        }

        /// <summary>
        /// Update calls this after storing new states. Each direction's timestamp is reset on every
        /// frame the direction is up, so it marks the last released moment; while the direction is
        /// down, the gap since then is compared with the delay. Example with 250 ms: released at
        /// t=0, then held at 16, 33 and on to 266 ms; at 266 the gap passes 250, and the held flag
        /// turns on and stays on until a frame where the direction is up.
        /// </summary>
        public void UpdateProcessHolds()
        {
            for (int i = 0; i < MaxInputs; i++)
            {
                if (IsButtonDown(i, Buttons.DPadLeft))
                {
                    TimeSpan diff = DateTime.UtcNow - tmLastLeftPress[i];
                    // The whole hold is compared, so a hold of 1.1 s counts as 1100 ms.
                    if (diff.TotalMilliseconds > m_fDelayLR)
                    {
                        bDPadLeftHeld[i] = true;
                    }
                }
                else
                {
                    tmLastLeftPress[i] = DateTime.UtcNow;
                    bDPadLeftHeld[i] = false;
                }

                if (IsButtonDown(i, Buttons.DPadRight))
                {
                    TimeSpan diff = DateTime.UtcNow - tmLastRightPress[i];
                    if (diff.TotalMilliseconds > m_fDelayLR)
                    {
                        bDPadRightHeld[i] = true;
                    }
                }
                else
                {
                    tmLastRightPress[i] = DateTime.UtcNow;
                    bDPadRightHeld[i] = false;
                }

                if (IsButtonDown(i, Buttons.DPadUp))
                {
                    TimeSpan diff = DateTime.UtcNow - tmLastUpPress[i];
                    if (diff.TotalMilliseconds > m_fDelayLR)
                    {
                        bDPadUpHeld[i] = true;
                    }
                }
                else
                {
                    tmLastUpPress[i] = DateTime.UtcNow;
                    bDPadUpHeld[i] = false;
                }

                if (IsButtonDown(i, Buttons.DPadDown))
                {
                    TimeSpan diff = DateTime.UtcNow - tmLastDownPress[i];
                    if (diff.TotalMilliseconds > m_fDelayLR)
                    {
                        bDPadDownHeld[i] = true;
                    }
                }
                else
                {
                    tmLastDownPress[i] = DateTime.UtcNow;
                    bDPadDownHeld[i] = false;
                }




                // The left stick follows the same pattern with the same delay, but it uses the
                // dead-zone tests. A diagonal past the dead zone on both axes can therefore hold
                // two directions at once.
                if (IsButtonDown(i, Buttons.LeftThumbstickLeft))
                {
                    TimeSpan diff = DateTime.UtcNow - tmLastLStickLeftPress[i];
                    if (diff.TotalMilliseconds > m_fDelayLR)
                    {
                        bLStickLeftHeld[i] = true;
                    }
                }
                else
                {
                    tmLastLStickLeftPress[i] = DateTime.UtcNow;
                    bLStickLeftHeld[i] = false;
                }

                if (IsButtonDown(i, Buttons.LeftThumbstickRight))
                {
                    TimeSpan diff = DateTime.UtcNow - tmLastLStickRightPress[i];
                    if (diff.TotalMilliseconds > m_fDelayLR)
                    {
                        bLStickRightHeld[i] = true;
                    }
                }
                else
                {
                    tmLastLStickRightPress[i] = DateTime.UtcNow;
                    bLStickRightHeld[i] = false;
                }

                if (IsButtonDown(i, Buttons.LeftThumbstickUp))
                {
                    TimeSpan diff = DateTime.UtcNow - tmLastLStickUpPress[i];
                    if (diff.TotalMilliseconds > m_fDelayLR)
                    {
                        bLStickUpHeld[i] = true;
                    }
                }
                else
                {
                    tmLastLStickUpPress[i] = DateTime.UtcNow;
                    bLStickUpHeld[i] = false;
                }

                if (IsButtonDown(i, Buttons.LeftThumbstickDown))
                {
                    TimeSpan diff = DateTime.UtcNow - tmLastLStickDownPress[i];
                    if (diff.TotalMilliseconds > m_fDelayLR)
                    {
                        bLStickDownHeld[i] = true;
                    }
                }
                else
                {
                    tmLastLStickDownPress[i] = DateTime.UtcNow;
                    bLStickDownHeld[i] = false;
                }
            }
        }

        /// <summary>
        /// Call once per frame before any query. A second call in the same frame copies the
        /// just-read state into Last, so presses seen by the first call stop counting as new.
        /// </summary>
        public void Update()
        {
            for (int i = 0; i < MaxInputs; ++i)
            {
                LastKeyboardStates[i] = CurrentKeyboardStates[i];
                LastGamePadStates[i] = CurrentGamePadStates[i];

                CurrentKeyboardStates[i] = Keyboard.GetState((PlayerIndex)i);
                CurrentGamePadStates[i] = GamePad.GetState((PlayerIndex)i);

                // Capabilities are read again only on a connection change, which keeps IsGuitar
                // current when a pad is swapped.
                if (CurrentGamePadStates[i].IsConnected != LastGamePadStates[i].IsConnected)
                {
                    PadCaps[i] = GamePad.GetCapabilities((PlayerIndex)i);
                }
            }

            // Runs after the new states are stored, because UpdateProcessHolds reads
            // CurrentGamePadStates.
            UpdateProcessHolds();

            TouchState = TouchPanel.GetState();

            // The touch queue is drained even while disabled, so gestures made then are discarded
            // rather than delivered once Enabled returns.
            Gestures.Clear();
            while (TouchPanel.IsGestureAvailable)
            {
                GestureSample gesture = TouchPanel.ReadGesture();
                if (Enabled)
                {
                    Gestures.Add(gesture);
                }
            }

            // Incremented last, so queries made between two Updates see the number of completed
            // Updates.
            iProcessCounter++;
        }

        /// <summary>
        /// Helper for checking if a key was newly pressed during this update. The
        /// controllingPlayer parameter specifies which player to read input for.
        /// If controllingPlayer is null, this will return input for any player.
        /// </summary>
        public bool IsNewKeyPress(Keys key, PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;
            return IsNewKeyPress(key, controllingPlayer, out playerIndex);
        }


        /// <summary>
        /// Helper for checking if a key was newly pressed during this update.
        /// The supplied playerIndex is filled in with the player who pressed the key.
        /// If controllingPlayer is null, either player can trigger the action. If
        /// controllingPlayer has a value, only that player will be checked. 
        /// The newPlayerIndex out parameter returns which player pressed the key.
        /// </summary>
        public bool IsNewKeyPress(Keys key, PlayerIndex? controllingPlayer,
                                   out PlayerIndex playerIndex)
        {
            // Key presses are edge-only: the result is true just on the Update where the key went
            // from up to down, with no auto-repeat.
            if (Enabled)
            {
                //  check input for whichever player we are checking
                if (controllingPlayer.HasValue)
                {
                    //  get the index of the controlling player
                    playerIndex = controllingPlayer.Value;

                    //  check input if the key is pressed
                    int i = (int)playerIndex;

                    bool bResult = CurrentKeyboardStates[i].IsKeyDown(key) &&
                                    LastKeyboardStates[i].IsKeyUp(key);

                    if (bResult == true)
                    {
                        return true;
                    }
                    return false;
                }
                else
                {
                    // Checks players One to Four in order and stops at the first hit, which leaves
                    // playerIndex as that player. If no player pressed, playerIndex ends as Four
                    // from the last call.
                    return (IsNewKeyPress(key, PlayerIndex.One, out playerIndex) ||
                            IsNewKeyPress(key, PlayerIndex.Two, out playerIndex) ||
                            IsNewKeyPress(key, PlayerIndex.Three, out playerIndex) ||
                            IsNewKeyPress(key, PlayerIndex.Four, out playerIndex));
                }
            }
            else
            {
                // When disabled, playerIndex is set to One only to fill the out parameter.
                playerIndex = PlayerIndex.One;
                return false;
            }
        }

        /// <summary>
        /// Copies the whole current pad state into the last one. Until the next Update, every edge
        /// test for this player reads as no change, not just the given button; held-direction
        /// repeats in MakeButtonPress still fire.
        /// </summary>
        public void EatButtonPress(PlayerIndex player, Buttons button)
        {
            LastGamePadStates[(int)player] = CurrentGamePadStates[(int)player];
        }



        public bool IsNewButtonPress(Buttons button, PlayerIndex? controllingPlayer,
                                     out PlayerIndex playerIndex)
        {
            if (Enabled)
            {
                if (controllingPlayer.HasValue)
                {
                    playerIndex = controllingPlayer.Value;

                    int i = (int)playerIndex;

                    // Unlike keys, button presses go through MakeButtonPress, so they include
                    // auto-repeat for held directions.
                    return MakeButtonPress(button, i);
                }
                else
                {
                    // Uses the same first-hit order as IsNewKeyPress: player One wins if several
                    // pressed, and playerIndex is Four when none did.
                    return (IsNewButtonPress(button, PlayerIndex.One, out playerIndex) ||
                            IsNewButtonPress(button, PlayerIndex.Two, out playerIndex) ||
                            IsNewButtonPress(button, PlayerIndex.Three, out playerIndex) ||
                            IsNewButtonPress(button, PlayerIndex.Four, out playerIndex));
                }
            }
            else
            {
                playerIndex = PlayerIndex.One;
                return false;
            }
        }


        public bool IsNewButtonPress(Buttons button, PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;
            return IsNewButtonPress(button, controllingPlayer, out playerIndex);
        }



        /// <summary>
        /// Simply returns if a button has been released
        /// </summary>
        public bool IsNewButtonRelease(Buttons button, PlayerIndex? controllingPlayer,
                                       out PlayerIndex playerIndex)
        {

            if (Enabled)
            {
                if (controllingPlayer.HasValue)
                {
                    //  get the index of the controlling player
                    playerIndex = controllingPlayer.Value;

                    int i = (int)playerIndex;

                    // A release means down in the last state and up in the current one. Thumbstick
                    // directions use the dead zone, and releases never auto-repeat.
                    return (IsButtonUp(ref CurrentGamePadStates[i], button) &&
                            IsButtonDown(ref LastGamePadStates[i], button));
                }
                else
                {
                    return (IsNewButtonRelease(button, PlayerIndex.One, out playerIndex) ||
                        IsNewButtonRelease(button, PlayerIndex.Two, out playerIndex) ||
                        IsNewButtonRelease(button, PlayerIndex.Three, out playerIndex) ||
                        IsNewButtonRelease(button, PlayerIndex.Four, out playerIndex));
                }
            }
            else
            {
                playerIndex = PlayerIndex.One;
                return false;
            }
        }


        public bool IsNewButtonRelease(Buttons button, PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;
            return IsNewButtonRelease(button, controllingPlayer, out playerIndex);
        }

        /// <summary>
        /// Returns true on a fresh down edge. For the eight D-pad and left-stick directions, it
        /// also returns true on repeat frames once they are held. Example with frequency 3: if the
        /// D-pad left held flag is set when the counter is 10, the result is true at 12, 15, 18 and
        /// so on; the first press already returned true on its edge frame.
        /// </summary>
        bool MakeButtonPress(Buttons buttons, int iPlayer)
        {
            #region Hold Check
            // Repeats fire only on counter multiples, so the first repeat can come up to
            // frequency-1 frames after the hold passes the delay.
            if (iProcessCounter % iAutoRepeatFrequency == 0)
            {

                if (buttons == Buttons.DPadLeft && bDPadLeftHeld[iPlayer])
                {
                    return true;
                }

                if (buttons == Buttons.DPadRight && bDPadRightHeld[iPlayer])
                {
                    return true;
                }

                if (buttons == Buttons.DPadUp && bDPadUpHeld[iPlayer])
                {
                    return true;
                }

                if (buttons == Buttons.DPadDown && bDPadDownHeld[iPlayer])
                {
                    return true;
                }

                if (buttons == Buttons.LeftThumbstickUp && bLStickUpHeld[iPlayer])
                {
                    return true;
                }

                if (buttons == Buttons.LeftThumbstickDown && bLStickDownHeld[iPlayer])
                {
                    return true;
                }

                if (buttons == Buttons.LeftThumbstickRight && bLStickRightHeld[iPlayer])
                {
                    return true;
                }

                if (buttons == Buttons.LeftThumbstickLeft && bLStickLeftHeld[iPlayer])
                {
                    return true;
                }
            }
            #endregion


            // The ordinary edge test, used for all buttons, including held directions on
            // non-repeat frames.
            if (IsButtonDown(ref CurrentGamePadStates[iPlayer], buttons) &&
                IsButtonUp(ref LastGamePadStates[iPlayer], buttons))
            {
                return true;
            }

            return false;
        }
    }
}
