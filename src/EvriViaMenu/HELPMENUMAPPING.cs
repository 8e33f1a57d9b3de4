/*
 * Maps menu commands (select, cancel, up, down, page up and down, small, medium and large left and
 * right steps, pause) to fixed lists of gamepad buttons and keyboard keys. It then answers whether
 * a command was newly pressed this frame. Each public Is... method hands its pair of lists to
 * IsMenuCommand, which queries the given InputState for every button in list order, then every
 * key. It stops at the first press that the caller's ignore lists do not contain. All bindings are
 * static and read-only, so every caller shares them, and the class keeps no per-frame state.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace EvriVia.Menu
{
    /// <summary>
    /// Every member is static, so the class is used without an instance.
    /// </summary>
    public class HELPMENUMAPPING
    {
        // Static state to manage buttons we're using for navigating the menu interface
        public static readonly List<Buttons> m_ButtonsMenusCareAbout = new List<Buttons>()
        {
            Buttons.A, Buttons.B, Buttons.Y,
            Buttons.DPadDown, Buttons.DPadLeft, Buttons.DPadRight,
            Buttons.DPadUp,
            Buttons.LeftThumbstickDown, Buttons.LeftThumbstickUp,
            Buttons.LeftThumbstickLeft, Buttons.LeftThumbstickRight
        };

        // Static state to manage buttons we're using for navigating the menu interface
        public static readonly List<Keys> m_KeysMenusCareAbout = new List<Keys>()
        {
            Keys.Up, Keys.Down, Keys.Left, Keys.Right, Keys.Enter
        };

        #region Menu Button helper methods

        /// <summary>
        /// Start is also bound to pause, so one Start press can make both IsMenuSelect and
        /// IsPauseGame return true in the same frame, and the caller decides which wins.
        /// </summary>
        private static readonly List<Buttons> buttonsMenuSelect = new List<Buttons>
            { Buttons.A, Buttons.Start };

        private static readonly List<Keys> keysMenuSelect = new List<Keys>
            { Keys.Space, Keys.Enter };

        /// <summary>
        /// Back and Escape are also bound to pause, so a screen that checks both cancel and pause
        /// sees one such press as both.
        /// </summary>
        private static readonly List<Buttons> buttonsMenuCancel = new List<Buttons>
            { Buttons.B, Buttons.Back };

        private static readonly List<Keys> keysMenuCancel = new List<Keys>
            { Keys.Escape };

        /// <summary>
        /// Up and down take only the D-pad and the left stick; the right stick is bound just for
        /// the small left and right steps.
        /// </summary>
        private static readonly List<Buttons> buttonsMenuUp = new List<Buttons>
            { Buttons.DPadUp, Buttons.LeftThumbstickUp };

        private static readonly List<Keys> keysMenuUp = new List<Keys>
            { Keys.Up };

        /// <summary>
        /// Paging uses the triggers on a gamepad and PageUp or PageDown on a keyboard.
        /// </summary>
        private static readonly List<Buttons> buttonsMenuUpPage = new List<Buttons>
            { Buttons.LeftTrigger };

        private static readonly List<Keys> keysMenuUpPage = new List<Keys>
            { Keys.PageUp };

        private static readonly List<Buttons> buttonsMenuDown = new List<Buttons>
            { Buttons.DPadDown, Buttons.LeftThumbstickDown };

        private static readonly List<Keys> keysMenuDown = new List<Keys>
            { Keys.Down };

        private static readonly List<Buttons> buttonsMenuDownPage = new List<Buttons>
            { Buttons.RightTrigger };

        private static readonly List<Keys> keysMenuDownPage = new List<Keys>
            { Keys.PageDown };

        /// <summary>
        /// Small left and right steps accept either thumbstick as well as the D-pad and the arrow
        /// keys.
        /// </summary>
        private static readonly List<Buttons> buttonsMenuLeftSmall = new List<Buttons>
            { Buttons.DPadLeft, Buttons.LeftThumbstickLeft, Buttons.RightThumbstickLeft };

        private static readonly List<Keys> keysMenuLeftSmall = new List<Keys>
            { Keys.Left };

        private static readonly List<Buttons> buttonsMenuRightSmall = new List<Buttons>
            { Buttons.DPadRight,Buttons.LeftThumbstickRight,Buttons.RightThumbstickRight };

        private static readonly List<Keys> keysMenuRightSmall = new List<Keys>
            { Keys.Right };

        private static readonly List<Buttons> buttonsMenuLeftMedium = new List<Buttons>
            { Buttons.LeftShoulder};

        /// <summary>
        /// IsMenuCommand skips a null list instead of matching it, so medium steps come only from
        /// the shoulder buttons and no key triggers them.
        /// </summary>
        private static readonly List<Keys> keysMenuLeftMedium = null;

        private static readonly List<Buttons> buttonsMenuRightMedium = new List<Buttons>
            { Buttons.RightShoulder };

        private static readonly List<Keys> keysMenuRightMedium = null;

        /// <summary>
        /// Both large-step lists are null, so IsMenuLeftLarge and IsMenuRightLarge always return
        /// false and report PlayerIndex.One.
        /// </summary>
        private static readonly List<Buttons> buttonsMenuLeftLarge = null;

        private static readonly List<Keys> keysMenuLeftLarge = null;

        private static readonly List<Buttons> buttonsMenuRightLarge = null;

        private static readonly List<Keys> keysMenuRightLarge = null;

        private static readonly List<Buttons> buttonsPauseGame = new List<Buttons>
            { Buttons.Back, Buttons.Start };

        private static readonly List<Keys> keysPauseGame = new List<Keys>
            { Keys.Escape };

        /// <summary>
        /// Returns true for the first binding that InputState reports as a new press and that the
        /// matching ignore list does not contain. Buttons are always tried before keys, so when a
        /// button and a key fire together, playerIndex comes from the button query. For example,
        /// passing an ignore list that holds Buttons.Start makes IsMenuSelect answer only to A,
        /// Space and Enter. controllingPlayer is passed to InputState unchanged.
        /// </summary>
        private static bool IsMenuCommand(
            InputState inputState,
            List<Buttons> buttonsCommand,
            List<Keys> keysCommand,
            List<Buttons> buttonIgnoreList,
            List<Keys> keyIgnoreList,
            PlayerIndex? controllingPlayer,
            out PlayerIndex playerIndex)
        {
            // A null command list counts as having no bindings, not as an error.
            if (buttonsCommand != null)
            {
                foreach (var currentButton in buttonsCommand)
                {
                    if (inputState.IsNewButtonPress(currentButton, controllingPlayer, out playerIndex))
                    {
                        // A null ignore list means nothing is ignored.
                        if (buttonIgnoreList == null || !buttonIgnoreList.Contains(currentButton))
                            return true;
                        // An ignored button is passed over, so a later button in the same command
                        // pressed in the same frame is still checked.
                        continue;
                    }
                }
            }
            // Keys are reached only when no unignored button fired, so with every pressed button
            // ignored, a new key press still returns true.
            if (keysCommand != null)
            {
                foreach (var currentKey in keysCommand)
                {
                    if (inputState.IsNewKeyPress(currentKey, controllingPlayer, out playerIndex))
                    {
                        if (keyIgnoreList == null || !keyIgnoreList.Contains(currentKey))
                            return true;
                        // The same for keys: an ignored key hides no later key pressed at the
                        // same time.
                        continue;
                    }
                }
            }
            // The out parameter must be assigned on every path; the value means nothing when the
            // result is false.
            playerIndex = PlayerIndex.One;
            return false;
        }

        /// <summary>
        /// True for a new press of A, Start, Space or Enter, unless the ignore lists name it.
        /// </summary>
        public static bool IsMenuSelect(InputState inputState, List<Buttons> buttonIgnoreList, List<Keys> keyIgnoreList, PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            return IsMenuCommand(inputState, buttonsMenuSelect, keysMenuSelect, buttonIgnoreList, keyIgnoreList, controllingPlayer, out playerIndex);
        }

        /// <summary>
        /// True for B, Back or Escape.
        /// </summary>
        public static bool IsMenuCancel(InputState inputState, List<Buttons> buttonIgnoreList, List<Keys> keyIgnoreList, PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            return IsMenuCommand(inputState, buttonsMenuCancel, keysMenuCancel, buttonIgnoreList, keyIgnoreList, controllingPlayer, out playerIndex);
        }

        /// <summary>
        /// True for D-pad up, left stick up or the Up arrow.
        /// </summary>
        public static bool IsMenuUp(InputState inputState, List<Buttons> buttonIgnoreList, List<Keys> keyIgnoreList, PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            return IsMenuCommand(inputState, buttonsMenuUp, keysMenuUp, buttonIgnoreList, keyIgnoreList, controllingPlayer, out playerIndex);
        }

        /// <summary>
        /// True for the left trigger or PageUp.
        /// </summary>
        public static bool IsMenuUpPage(InputState inputState, List<Buttons> buttonIgnoreList, List<Keys> keyIgnoreList, PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            return IsMenuCommand(inputState, buttonsMenuUpPage, keysMenuUpPage, buttonIgnoreList, keyIgnoreList, controllingPlayer, out playerIndex);
        }

        /// <summary>
        /// True for D-pad down, left stick down or the Down arrow.
        /// </summary>
        public static bool IsMenuDown(InputState inputState, List<Buttons> buttonIgnoreList, List<Keys> keyIgnoreList, PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            return IsMenuCommand(inputState, buttonsMenuDown, keysMenuDown, buttonIgnoreList, keyIgnoreList, controllingPlayer, out playerIndex);
        }

        public static bool IsMenuDownPage(InputState inputState, List<Buttons> buttonIgnoreList, List<Keys> keyIgnoreList, PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            return IsMenuCommand(inputState, buttonsMenuDownPage, keysMenuDownPage, buttonIgnoreList, keyIgnoreList, controllingPlayer, out playerIndex);
        }

        /// <summary>
        /// True for D-pad left, either stick left or the Left arrow.
        /// </summary>
        public static bool IsMenuLeftSmall(InputState inputState, List<Buttons> buttonIgnoreList, List<Keys> keyIgnoreList, PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            return IsMenuCommand(inputState, buttonsMenuLeftSmall, keysMenuLeftSmall, buttonIgnoreList, keyIgnoreList, controllingPlayer, out playerIndex);
        }

        public static bool IsMenuRightSmall(InputState inputState, List<Buttons> buttonIgnoreList, List<Keys> keyIgnoreList, PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            return IsMenuCommand(inputState, buttonsMenuRightSmall, keysMenuRightSmall, buttonIgnoreList, keyIgnoreList, controllingPlayer, out playerIndex);
        }

        /// <summary>
        /// Only LeftShoulder counts here, because the key list is null.
        /// </summary>
        public static bool IsMenuLeftMedium(InputState inputState, List<Buttons> buttonIgnoreList, List<Keys> keyIgnoreList, PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            return IsMenuCommand(inputState, buttonsMenuLeftMedium, keysMenuLeftMedium, buttonIgnoreList, keyIgnoreList, controllingPlayer, out playerIndex);
        }

        /// <summary>
        /// Only RightShoulder counts here, because the key list is null.
        /// </summary>
        public static bool IsMenuRightMedium(InputState inputState, List<Buttons> buttonIgnoreList, List<Keys> keyIgnoreList, PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            return IsMenuCommand(inputState, buttonsMenuRightMedium, keysMenuRightMedium, buttonIgnoreList, keyIgnoreList, controllingPlayer, out playerIndex);
        }

        /// <summary>
        /// Always false, because both lists are null.
        /// </summary>
        public static bool IsMenuLeftLarge(InputState inputState, List<Buttons> buttonIgnoreList, List<Keys> keyIgnoreList, PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            return IsMenuCommand(inputState, buttonsMenuLeftLarge, keysMenuLeftLarge, buttonIgnoreList, keyIgnoreList, controllingPlayer, out playerIndex);
        }

        public static bool IsMenuRightLarge(InputState inputState, List<Buttons> buttonIgnoreList, List<Keys> keyIgnoreList, PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            return IsMenuCommand(inputState, buttonsMenuRightLarge, keysMenuRightLarge, buttonIgnoreList, keyIgnoreList, controllingPlayer, out playerIndex);
        }

        /// <summary>
        /// True for Back, Start or Escape, which overlaps select and cancel.
        /// </summary>
        public static bool IsPauseGame(InputState inputState, List<Buttons> buttonIgnoreList, List<Keys> keyIgnoreList, PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            return IsMenuCommand(inputState, buttonsPauseGame, keysPauseGame, buttonIgnoreList, keyIgnoreList, controllingPlayer, out playerIndex);
        }

        #endregion
    }
}
