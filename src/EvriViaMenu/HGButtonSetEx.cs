using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using EvriVia.Helpers;
using EvriVia.Graphics;

namespace EvriVia.Menu
{
    // --------------------------------------------------------------
    // -------------------------------------------------- HGButtonSet
    // --------------------------------------------------------------
    public class HGButtonSetEx
    {
        // Data
        HGButton[] m_ButtonList = null;
        int m_iSelected = -1;
        readonly int m_iNumButtons = 0;
        readonly int m_iButtonsPerRow = 0;
        readonly bool m_bReselectable = false;
        readonly PlayerIndex? m_PlayerToControlThisSet = null;
        readonly ButtonSetCallbackEx m_ButtonPressedCallback = null;
        System.TimeSpan m_tsElapsed;
        InputGestureTranslatorTap m_tapTranslator = new InputGestureTranslatorTap();

        // Parameters used to build the buttons
        // Note that anything set to null will not be built.  This allows you to have multiple states for the buttons.
        //  For example, you could have one array of textures for the "available" state, one for the "pushed" state, and
        //  one for the "selected" state.
        // These arrays also accept "1 length".  In other words, if buttoniNumButtons=5 but texBase.length==1, then every
        //  array init will put the same texture zero (instead of, say, texBase[0], texBase[1], texBase[2], texBase[3],
        //  texBase[4]
        //
        // frArea:  Overall floatrect in which the buttons reside
        // iNumButtons:  Number of buttons in the set
        // iButtonsPerRow:  See above
        // vMargins:  As used by HELP.cs HELPMATHXNA.ArrangeBoxesWithinBox
        // vButtonSize:  As used by HELP.cs HELPMATHXNA.ArrangeBoxesWithinBox
        // fButtonTextHeight:  Height (in pixels) of text.  The width is determined automatically from the string
        // texBase:  Array length 1 or "#buttons in set".  Default textures of all the buttons in the set
        // texSelected:  Array length 1 or "#buttons in set".  Overlay textures (optional)
        // texSelectedOverlay:  Array length 1 or "#buttons in set"  Textures (Optional)
        // texPushed:  Array length 1 or "#buttons in set"  Texture drawn when button is pushed (optional)
        // szText:  Array length 1 or "#buttons in set"  Text to be drawn over each button (optional)
        // iInitialSelect:  -1 if no initially selected button, or the number of the button (zero-based)
        // bInvokeTapOnInitialSelect:  This feature prepares a button to have the exact same look as if it had been clicked,
        //   including the visual effect of being pushed once
        // bReselectable:  If true, repeated taps on the same button will keep calling the callback function.  Otherwise
        //   once it's selected it cannot be selected again (so no callbacks until you select another button).
        // buttonPressedCallback:  A callback parameter sent when the button is invoked (or reinvoked if reselectable==true)
        public HGButtonSetEx(
            FloatRect frArea,
            int iNumButtons,
            int iButtonsPerRow,
            Vector2 vMargins,
            Vector2 vButtonSize,
            float fButtonTextHeight,
            Texture2D[] texBase,
            Texture2D[] texSelected,
            Texture2D[] texSelectedOverlay,
            Texture2D[] texPushed,
            string[] szText,
            object[] tags,
            PlayerIndex? controllingPlayer,
            int iInitialSelect,
            bool bInvokeTapOnInitialSelect,
            bool bReselectable,
            ButtonSetCallbackEx buttonPressedCallback
        )
        {
            // if any arrays which can have len1..numbuttons were actually sent as len1, expand them to full size
            if (texSelected == null) texSelected = texBase;
            // texSelectedOverlay is accepted but not drawn: HGButton has no overlay texture.
            if (texPushed == null) texPushed = texBase;

            // store member vars
            m_iNumButtons = iNumButtons;
            // Used as a divisor in HandleInputButtons, so it must be greater than zero.
            m_iButtonsPerRow = iButtonsPerRow;
            m_bReselectable = bReselectable;
            m_ButtonPressedCallback = buttonPressedCallback;
            m_PlayerToControlThisSet = controllingPlayer;

            // build floatrects
            FloatRect[] frRects = HELPMATHXNA.ArrangeBoxesWithinBox(
                frArea, // enclosing box
                iNumButtons, // number of subrects to create
                iButtonsPerRow, // number of columns
                vMargins, // margins around each subrect (separate x and y provided)
                vButtonSize, // option 1 for setting size os subrects
                null); // option 2 for setting size of subrects

            // build HGButtons array, which will take ownership of each of the above rectangles
            m_ButtonList = new HGButton[iNumButtons];

            // make sure length1..n arrays are fully expanded
            texBase = ArrayExpandIfSizedOne<Texture2D>(iNumButtons, texBase);
            // Arrays must have length 1 or at least iNumButtons; any other length throws
            // IndexOutOfRange in the build loop below.
            texSelected = ArrayExpandIfSizedOne<Texture2D>(iNumButtons, texSelected);
            texSelectedOverlay = ArrayExpandIfSizedOne<Texture2D>(iNumButtons, texSelectedOverlay);
            texPushed = ArrayExpandIfSizedOne<Texture2D>(iNumButtons, texPushed);
            szText = ArrayExpandIfSizedOne<string>(iNumButtons, szText);
            // A null tags or szText array becomes an array of nulls, one per button.
            tags = ArrayExpandIfSizedOne<object>(iNumButtons, tags);

            // create buttons
            for (int i = 0; i < iNumButtons; i++)
            {
                // The set reports presses through its own callback, so each button's own callback
                // does nothing.
                m_ButtonList[i] = new HGButton(frRects[i], texBase[i], tags[i], delegate { });
                m_ButtonList[i].TexSelected = texSelected[i];
                m_ButtonList[i].TexPushed = texPushed[i];
                m_ButtonList[i].SetText(szText[i], fButtonTextHeight);
            }

            // if we need to, make the initial button selected and update the button to reflect this
            if (iInitialSelect != -1)
            {
                // iInitialSelect must be a valid index; no range check is done.
                m_iSelected = iInitialSelect;
                // InvokeTap here does not run the pressed callback, because m_iSelected is set
                // directly.
                if (bInvokeTapOnInitialSelect)
                    m_ButtonList[iInitialSelect].InvokeTap();
                else
                    m_ButtonList[iInitialSelect].SetSelectedNoInvoke();
            }
        }


        /// <summary>
        /// Creates buttonset using the same texture for all states of all buttons.
        /// </summary>
        public HGButtonSetEx(
            FloatRect frArea,
            int iNumButtons,
            int iButtonsPerRow,
            Vector2 vMargins,
            Vector2 vButtonSize,
            float fButtonTextHeight,
            Texture2D[] texBase,
            PlayerIndex? controllingPlayer,
            int iInitialSelect,
            bool bInvokeTapOnInitialSelect,
            bool bReselectable,
            ButtonSetCallbackEx buttonPressedCallback)
            : this(frArea, iNumButtons, iButtonsPerRow, vMargins, vButtonSize, fButtonTextHeight,
                texBase, texBase, null, null, null, null,
                controllingPlayer, iInitialSelect, bInvokeTapOnInitialSelect,
                bReselectable, buttonPressedCallback)
        {
        }

        /// <summary>
        /// Null becomes a fresh array of defaults; length 1 is copied into every slot, e.g. count 4
        /// with [tex] gives [tex, tex, tex, tex]; any other array is returned as is, not copied.
        /// </summary>
        private static T[] ArrayExpandIfSizedOne<T>(int iNumElements, T[] t)
        {
            if (t == null)
                t = new T[iNumElements];
            else if (t.Length == 1)
            {
                T first = t[0];
                t = new T[iNumElements];
                for (int i = 0; i < t.Length; i++)
                {
                    t[i] = first;
                }
            }
            return t;
        }

        // set individual buttons properties
        //		--if you pass iButtonIndex, then just that one changes
        //		--if you pass in -1, then all buttons change
        public void SetOffsetPushed(int iButtonIndex, Vector2 v)
        {
            // -1 applies to every button; any other value must be a valid index.
            if (iButtonIndex == -1) foreach (HGButton b in m_ButtonList) b.OffsetPushed = v;
            else m_ButtonList[iButtonIndex].OffsetPushed = v;
        }
        public void SetColorPushed(int iButtonIndex, Color c)
        {
            if (iButtonIndex == -1) foreach (HGButton b in m_ButtonList) b.ColorPushed = c;
            else m_ButtonList[iButtonIndex].ColorPushed = c;
        }
        public void SetTexBase(int iButtonIndex, Texture2D tex)
        {
            if (iButtonIndex == -1) for (int i = 0; i < m_ButtonList.Length; i++) m_ButtonList[i] = WithTexBase(m_ButtonList[i], tex);
            else m_ButtonList[iButtonIndex] = WithTexBase(m_ButtonList[iButtonIndex], tex);
        }
        /// <summary>
        /// HGButton takes its base texture only when built, so the button is built again with the
        /// new one; its text is not carried over.
        /// </summary>
        static HGButton WithTexBase(HGButton b, Texture2D tex)
        {
            return new HGButton(b.Area, tex, null, b.Callback) { TexSelected = b.TexSelected, TexPushed = b.TexPushed,
                ColorPushed = b.ColorPushed, OffsetPushed = b.OffsetPushed, Enabled = b.Enabled };
        }
        public void SetTexPushed(int iButtonIndex, Texture2D tex)
        {
            if (iButtonIndex == -1) foreach (HGButton b in m_ButtonList) b.TexPushed = tex;
            else m_ButtonList[iButtonIndex].TexPushed = tex;
        }
        public void SetTexSelected(int iButtonIndex, Texture2D tex)
        {
            if (iButtonIndex == -1) foreach (HGButton b in m_ButtonList) b.TexSelected = tex;
            else m_ButtonList[iButtonIndex].TexSelected = tex;
        }
        /// <summary>
        /// Unlike the other setters, -1 is not accepted here and throws.
        /// </summary>
        public void SetText(int iButtonIndex, string szText, float fHeight)
        {
            m_ButtonList[iButtonIndex].SetText(szText, fHeight);
        }

        // These two will get and set the selected button without triggering the
        //  many side effects that setting the button does -- incremental
        //  calling of the callback functions and such
        public void SetSelectedNoInvoke(int iButtonIndex)
        {
            // set the button selection state properly
            for (int i = 0; i < m_ButtonList.Length; i++)
            {
                // Every other button is unselected, so exactly one button (or none for an
                // out-of-range index) shows as selected, and no callback runs.
                if (i == iButtonIndex) m_ButtonList[i].SetSelectedNoInvoke();
                else m_ButtonList[i].UnSelect();
            }

            // store the button number as selected
            m_iSelected = iButtonIndex;

        }

        // Toggle button footprint
        public void Enable(int iButtonIndex) { m_ButtonList[iButtonIndex].Enabled = true; }
        /// <summary>
        /// A disabled button ignores taps, but gamepad navigation does not check Enabled and can
        /// still select or press it.
        /// </summary>
        public void Disable(int iButtonIndex) { m_ButtonList[iButtonIndex].Enabled = false; }

        // retrieves the rect into which a button is packed
        public FloatRect ButtonArea(int iButtonIndex)
        {
            return m_ButtonList[iButtonIndex].Area;
        }

        // internal method for button set change
        private void SetSelectedAndInvokeInternal(Vector2 vWhere)
        {
            // The first enabled button containing the point wins; overlapping buttons later in the
            // array never get the tap.
            for (int i = 0; i < m_ButtonList.Length; i++)
            {
                if (m_ButtonList[i].ContainsTap(vWhere))
                {
                    SetSelectedAndInvokeInternal(i);
                    return;
                }
            }
        }
        /// <summary>
        /// Selection from gamepad movement: callback gets iNewButtonPressed -1 and the target in the
        /// second argument, then the highlight moves. The callback runs before m_iSelected changes,
        /// so it sees the old index in the third argument.
        /// </summary>
        private void SetSelectedInternal(int iSelected)
        {
            // if this isn't already the selected button...
            if (iSelected != m_iSelected)
            {
                // call the callback function.
                DoButtonCallback(-1, iSelected, m_iSelected);

                // revert the existing button to "unstyled"
                if (m_iSelected != -1)
                    m_ButtonList[m_iSelected].UnSelect();

                // store the new selected button number
                m_iSelected = iSelected;

                // mark as selected
                m_ButtonList[iSelected].SetSelectedNoInvoke();
            }
        }
        /// <summary>
        /// Selection by tap or select button: callback gets the pressed index first and -1 second,
        /// and the button shows pushed rather than just selected.
        /// </summary>
        private void SetSelectedAndInvokeInternal(int iSelected)
        {
            // if this isn't already the selected button...
            if (iSelected != m_iSelected)
            {
                // call the callback function.
                DoButtonCallback(iSelected, -1, m_iSelected);

                // revert the existing button to "unstyled"
                if (m_iSelected != -1)
                    m_ButtonList[m_iSelected].UnSelect();

                // store the new selected button number
                m_iSelected = iSelected;

                // mark as pushed
                m_ButtonList[iSelected].InvokeTap();
            }
            // or else if this is the selected button but reselectable...
            else if (m_bReselectable)
            {
                // call the callback function.
                DoButtonCallback(iSelected, -1, m_iSelected);
                // Re-pressing leaves m_iSelected unchanged, so the third argument equals the
                // first.
                m_ButtonList[iSelected].InvokeTap();
            }
        }
        /// <summary>
        /// Argument order is (pressed, newly highlighted, previously selected); unused slots are
        /// -1.
        /// </summary>
        private void DoButtonCallback(int iNewButtonPressed, int iNewButtonSelected, int iOldButtonSelected)
        {
            if (m_ButtonPressedCallback != null)
                m_ButtonPressedCallback(iNewButtonPressed, iNewButtonSelected, iOldButtonSelected);
        }


        // -------------------------------------------------------
        // -------------------------------------------- HandleInput
        // -------------------------------------------------------
        public void HandleInput(InputState inputState)
        {
            // Gamepad runs before touch, so when both happen in one frame the tap's selection is
            // applied last.
            HandleInputButtons(inputState);
            // m_tsElapsed is the total time summed in Update, not the frame delta.
            m_tapTranslator.ProcessInputGestures(inputState.Gestures, m_tsElapsed);
            if (m_tapTranslator.IsTapAvailable)
            {
                Vector2 vTap = m_tapTranslator.GetTapPosition();
                SetSelectedAndInvokeInternal(vTap);
            }
        }
        // Gamepad button input
        private void HandleInputButtons(InputState inputState)
        {
            int iX;
            int iY;
            int i;
            
            // Unlike HELPMENUMAPPING, this reads only gamepad buttons; keyboard keys do not move
            // the selection here.
            bool bUp = inputState.IsNewButtonPress(Buttons.DPadUp, m_PlayerToControlThisSet) ||
                inputState.IsNewButtonPress(Buttons.LeftThumbstickUp, m_PlayerToControlThisSet) ||
                inputState.IsNewButtonPress(Buttons.RightThumbstickUp, m_PlayerToControlThisSet);
            bool bDown = inputState.IsNewButtonPress(Buttons.DPadDown, m_PlayerToControlThisSet) ||
                inputState.IsNewButtonPress(Buttons.LeftThumbstickDown, m_PlayerToControlThisSet) ||
                inputState.IsNewButtonPress(Buttons.RightThumbstickDown, m_PlayerToControlThisSet);
            bool bLeft = inputState.IsNewButtonPress(Buttons.DPadLeft, m_PlayerToControlThisSet) ||
                inputState.IsNewButtonPress(Buttons.LeftThumbstickLeft, m_PlayerToControlThisSet) ||
                inputState.IsNewButtonPress(Buttons.RightThumbstickLeft, m_PlayerToControlThisSet);
            bool bRight = inputState.IsNewButtonPress(Buttons.DPadRight, m_PlayerToControlThisSet) ||
                inputState.IsNewButtonPress(Buttons.LeftThumbstickRight, m_PlayerToControlThisSet) ||
                inputState.IsNewButtonPress(Buttons.RightThumbstickRight, m_PlayerToControlThisSet);
            bool bSelect = inputState.IsNewButtonPress(Buttons.A, m_PlayerToControlThisSet) ||
                inputState.IsNewButtonPress(Buttons.Start, m_PlayerToControlThisSet);

            // With nothing selected (-1) and 3 per row, iX is -1 and iY is 0 in C# integer
            // division, so pressing Right yields index 0.
            iX = m_iSelected % m_iButtonsPerRow;
            iY = m_iSelected / m_iButtonsPerRow;

            if (bLeft && iX >= 1) iX--;
            if (bRight && iX < m_iButtonsPerRow - 1) iX++;
            if (bUp && iY >= 1) iY--;

            // Example: 7 buttons, 3 per row gives 3 rows, the last one partly filled.
            int i_numRows = (m_iNumButtons + m_iButtonsPerRow - 1) / m_iButtonsPerRow;
            if (bDown && iY < i_numRows - 1) iY++;

            // it's possible we may have moved to an empty button offset in the array (bottom row half empty):
            // the last button is taken instead.
            i = (iY) * m_iButtonsPerRow + iX;
            if (i >= m_iNumButtons) i = m_iNumButtons - 1;

            // Select on an index moved to this frame presses that new button directly; with
            // nothing selected (-1) there is no button to press.
            if (bSelect && i != -1)
                SetSelectedAndInvokeInternal(i);
            else if (i != m_iSelected)
                SetSelectedInternal(i);
        }

        // get/set -- does not support multi-select
        public int Selected { get { return m_iSelected; } }

        // -------------------------------------------------------
        // -------------------------------------------- Update
        // -------------------------------------------------------
        public virtual void Update(System.TimeSpan tsElapsed)
        {
            // Total time is kept for the tap translator; each button is given only the frame
            // delta.
            m_tsElapsed += tsElapsed;
            foreach (HGButton b in m_ButtonList)
                b.Update(tsElapsed);
        }
        public virtual void Draw(SpriteBatch spriteBatch, float fAlpha)
        {
            foreach (HGButton b in m_ButtonList)
                b.Draw(spriteBatch, fAlpha);
        }
    }
}
