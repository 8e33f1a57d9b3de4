using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;

using EvriVia.PureHelpers;

using EvriVia.Graphics;
using EvriVia.Helpers;

// https://gamedev.stackexchange.com/q/127318
using IComparableMenuEntry = System.IComparable<EvriVia.Menu.MenuEntry>;


namespace EvriVia.Menu
{
    /// <summary>
    /// Helper class represents a single entry in a MenuScreen. By default this
    /// just draws the entry text string, but it can be customized to display menu
    /// entries in different ways. This also provides an event that will be raised
    /// when the menu entry is selected.
    /// </summary>
    public class MenuEntry : IComparableMenuEntry
    {
        #region Private Variables

        /// <summary>
        /// These are defaults shared by drawing. The button percentage scales arrow size relative
        /// to the text height.
        /// </summary>
        public const float fDefaultHelpTextHeight = 5f;
        public const float fDefaultIncDecButtonPercentage = 0.75f;

        static readonly Color DefaultMenuEntryHelpTextColor = Color.White;

        /// <summary>
        /// The text rendered for this entry.
        /// </summary>
        protected string text;

        /// <summary>
        /// The help text rendered for this entry.
        /// </summary>
        protected string[] helptext;

        /// <summary>
        /// The height of the current text, which can be crazy because of highlight and whatnot.
        /// </summary>
        protected float m_fHeight;

        /// <summary>
        /// Generic tag
        /// </summary>
        object Item;

        /// <summary>
        /// FOnt
        /// </summary>
        SpriteFont font;

        /// <summary>
        /// Tracks a fading selection effect on the entry.
        /// </summary>
        /// <remarks>
        /// The entries transition out of the selection effect when they are deselected.
        /// </remarks>
        protected float selectionFade;

        private const eFonts DefaultFontMenuEntryTextI = 0;
        /// <summary>
        /// The font, heights and help text settings are static, so changing them affects every menu
        /// entry at once.
        /// </summary>
        static eFonts FontMenuEntryTextForAllEntriesI = 0;
        static float MenuHeightScaleForSelectedI = 0.5f;
        static float MenuHeightScaleForChosenI = 0.5f;
        static float HelpTextHeight = 5.0f;

        private Color FontMenuEntryHelpTextColorI = MenuEntry.DefaultMenuEntryHelpTextColor;



        bool EnabledI = true;

        // The MEB for this object.
        MEB mebInfoI;

        MEBImage[] mebImagesUnselected = new MEBImage[1];
        MEBImage[] mebImagesSelected = new MEBImage[2];

        AnimatableSprite[] mebSpriteUnselected = new AnimatableSprite[1];
        AnimatableSprite[] mebSpriteSelected = new AnimatableSprite[2];







        #endregion

        /// <summary>
        /// Constructs a new menu entry with the specified text.
        /// </summary>
        public MenuEntry(string text)
        {
            this.text = text;
            m_fHeight = 1f;
            // The font is resolved here and again in Draw, so the font used for cleaning follows
            // later changes to FontMenuEntryTextForAllEntries, as drawing does.
            font = EvriVia.Graphics.CTextManager.textManager.GetSpritefontFromEnum(FontMenuEntryTextForAllEntriesI);
        }

        /// <summary>
        /// Constructs a new menu entry with the specified text.
        /// </summary>
        public MenuEntry(string text, string helptext)
        {
            this.text = text;
            this.HelpText = helptext;
            m_fHeight = 1f;
            font = EvriVia.Graphics.CTextManager.textManager.GetSpritefontFromEnum(FontMenuEntryTextForAllEntriesI);
        }

        #region ACTIONS

        /// <summary>
        /// Event raised when the menu entry is selected.
        /// </summary>
        public event EventHandler<MenuActionEventArgs<NO_TAG>> Selected;
        public event EventHandler<MenuActionEventArgs<NO_TAG>> SmallIncrease;
        public event EventHandler<MenuActionEventArgs<NO_TAG>> SmallDecrease;
        public event EventHandler<MenuActionEventArgs<NO_TAG>> LargeIncrease;
        public event EventHandler<MenuActionEventArgs<NO_TAG>> LargeDecrease;
        public event EventHandler<MenuActionEventArgs<NO_TAG>> HugeIncrease;
        public event EventHandler<MenuActionEventArgs<NO_TAG>> HugeDecrease;

        #endregion


        #region BUMPING

        EventHandler<MenuActionEventArgs<NO_TAG>> pendEvent;
        bool havePendingEvent;
        int pendMenuItem;
        PlayerIndex pendPlayerIndex;
        InputDeviceType pendInputDevice;
        DurationTimer hBumpTimer;

        #endregion

        #region PROPERTIES

        /// <summary>
        /// Setting this rebuilds the image slots and restarts any animated sprites. The value must
        /// not be null, because it is dereferenced at once. The unselected state always draws just
        /// the background. The selected state draws two layers in array order, so the later slot is
        /// drawn on top. SelectedOnly leaves the second slot null so it is skipped.
        /// </summary>
        public MEB MebInfo { get { return mebInfoI; } set {
                mebInfoI = value;
                mebImagesUnselected[0] = mebInfoI.mebImageBackground;
                switch (mebInfoI.mebOrder)
                {
                    case MEBOrder.SelectedOnTop:
                        mebImagesSelected[0] = mebInfoI.mebImageBackground;
                        mebImagesSelected[1] = mebInfoI.mebImageSelected;
                        break;
                    case MEBOrder.SelectedOnBottom:
                        mebImagesSelected[0] = mebInfoI.mebImageSelected;
                        mebImagesSelected[1] = mebInfoI.mebImageBackground;
                        break;
                    case MEBOrder.SelectedOnly:
                        mebImagesSelected[0] = mebInfoI.mebImageSelected;
                        mebImagesSelected[1] = null;
                        break;
                }

                // A sprite is created only for image slots flagged as sprites. Texture slots keep
                // whatever sprite entry they had, and Update and Draw check the same flag before
                // touching a sprite.
                for (int iImage = 0; iImage < mebImagesUnselected.Length; iImage++)
                {
                    if (mebImagesUnselected[iImage] != null && mebImagesUnselected[iImage].bSpriteOrTexture)
                    {
                        mebSpriteUnselected[iImage] = mebImagesUnselected[iImage].animatableSpriteDescriptor.CreateAnimatableSprite();
                        mebSpriteUnselected[iImage].Play(true);
                    }
                }

                for (int iImage = 0; iImage < mebImagesSelected.Length; iImage++)
                {
                    if (mebImagesSelected[iImage] != null && mebImagesSelected[iImage].bSpriteOrTexture)
                    {
                        mebSpriteSelected[iImage] = mebImagesSelected[iImage].animatableSpriteDescriptor.CreateAnimatableSprite();
                        mebSpriteSelected[iImage].Play(true);
                    }
                }
            } 
        }

        /// <summary>
        /// Whether the menu entry is enabled
        /// </summary>
        public bool Enabled { get { return EnabledI; } set { EnabledI = value; } }


        /// <summary>
        /// Gets or sets the cleartext text of this menu entry.
        /// </summary>
        public string Text
        {
            get { return text; }
            set { text = value; }
        }


        /// <summary>
        /// Gets or sets the cleartext text of this menu entry.
        /// </summary>
        public string HelpText
        {
            get
            {
                string szRetVal = string.Empty;
                // helptext must have been set, either through the two-argument constructor or this
                // setter. The single-argument constructor leaves it null, and the loop would then
                // throw.
                foreach (string szLine in this.helptext)
                {
                    szRetVal += szLine + '\n';
                }
                // This removes the separator added after the last line. It also drops any trailing
                // blank lines that were in the original value, so a get after a set may not
                // round-trip exactly.
                szRetVal = szRetVal.TrimEnd('\n');
                return szRetVal;
            }
            set
            {
                // Splitting on '\n' keeps any '\r' from Windows line endings inside each line. An
                // empty string becomes one empty line, and a null value throws.
                this.helptext = value.Split('\n');
            }
        }



        /// <summary>
        /// Gets or sets the tag of this menu entry, for any kind of custom menu entry information
        /// </summary>
        public object Tag { get { return Item; } set { Item = value; } }

        /// <summary>
        /// Gets or sets the height of the help text for all menu entries.
        /// </summary>
        public static float HelpTextHeightForAllEntries
        {
            get { return HelpTextHeight; }
            set { HelpTextHeight = value; }
        }

        /// <summary>
        /// Gets the cleartext of the font being used for this entry
        /// </summary>
        public eFonts DefaultFontMenuEntryText { get { return DefaultFontMenuEntryTextI; } }

        /// <summary>
        /// Sets the cleartext of the font being used for all menu entries
        /// </summary>
        public static eFonts FontMenuEntryTextForAllEntries
        {
            get { return FontMenuEntryTextForAllEntriesI; }
            set { FontMenuEntryTextForAllEntriesI = value; }
        }

        // How much to grow the height for SELECTED state
        const float DefMenuScaleAddForSelected = 0.5f;
        public float DefaultMenuScaleAddForSelected
        {
            get { return DefMenuScaleAddForSelected; }
        }

        // How much to grow the height for CONFIRMED state
        const float DefMenuScaleAddForChosen = 0.5f;
        public float DefaultMenuScaleAddForChosen
        {
            get { return DefMenuScaleAddForChosen; }
        }

        // How much to grow the height for SELECTED state
        public static float MenuHeightScaleForSelected
        {
            get { return MenuHeightScaleForSelectedI; }
            set { MenuHeightScaleForSelectedI = value; }
        }

        // How much to grow the height for CONFIRMED state
        public static float MenuHeightScaleForChosen
        {
            get { return MenuHeightScaleForChosenI; }
            set { MenuHeightScaleForChosenI = value; }
        }

        /// <summary>
        /// Gets or sets the color of this text
        /// </summary>
        protected Color FontMenuEntryHelpTextColor { get { return FontMenuEntryHelpTextColorI; } set { FontMenuEntryHelpTextColorI = value; } }
        protected Color? m_SpecificColor = null;

        /// <summary>
        /// Gets the color of this text
        /// </summary>
        public static Color DefaultFontMenuEntryHelpTextColor { get { return DefaultMenuEntryHelpTextColor; } }


        private const eFonts DefaultFontMenuEntryHelpTextI = 0;
        public static eFonts DefaultFontMenuEntryHelpText { get { return DefaultFontMenuEntryHelpTextI; } }
        private static eFonts FontMenuEntryHelpTextI = 0;
        /// <summary>
        /// Gets or sets the cleartext of the font being used to display the Help Text
        /// </summary>
        public static eFonts FontMenuEntryHelpText { get { return FontMenuEntryHelpTextI; } set { FontMenuEntryHelpTextI = value; } }

        /// <summary>
        /// Gets the cleartext of the font being used for this entry
        /// </summary>
        public static eFonts Font { get { return FontMenuEntryTextForAllEntriesI; } }


        #region Bumping

        /// <summary>
        /// How long, in ms, to bump the MenuEntry on select.
        /// </summary>
        /// <remarks>
        /// If null or 0 (DEFAULT), no bumping at all.<br/>
        /// If negative, bumps AFTER select happens.
        /// </remarks>
        public int? SelectedBumpDuration { get; set; }

        /// <summary>
        /// How long, in ms, to bump the MenuEntry on increase and decrease (small, large, nor huge...).
        /// </summary>
        /// <remarks>
        /// If null or 0 (DEFAULT), no bumping at all.<br/>
        /// If negative, bumps AFTER increase/decrease happens. Otherwise, always bumps BEFORE increase/decrease happens but doesn't execute increase/decrease until bump is finished.
        /// </remarks>
        public int? IncDecBumpDuration { get; set; }

        #endregion

        #endregion

        #region SETTERS

        /// <summary>
        /// Helper function to set all increase actions to the same value
        /// </summary>
        public void SetAllIncreases(EventHandler<MenuActionEventArgs<NO_TAG>> func)
        {
            this.SmallIncrease += func;
            this.LargeIncrease += func;
            this.HugeIncrease += func;
        }


        /// <summary>
        /// Helper function to set all decrease actions to the same value
        /// </summary>
        public void SetAllDecreases(EventHandler<MenuActionEventArgs<NO_TAG>> func)
        {
            this.SmallDecrease += func;
            this.LargeDecrease += func;
            this.HugeDecrease += func;
        }

        /// <summary>
        /// Helper function to set the Select, and all increase and decrease actions to the same value
        /// </summary>
        public void SetForToggle(EventHandler<MenuActionEventArgs<NO_TAG>> func)
        {
            this.Selected += func;
            this.SmallIncrease += func;
            this.LargeIncrease += func;
            this.HugeIncrease += func;
            this.SmallDecrease += func;
            this.LargeDecrease += func;
            this.HugeDecrease += func;
        }

        /// <summary>
        /// Helper function to set all bump durations to the same value.
        /// </summary>
        public void SetAllBumpDurations(int? iBumpDuration)
        {
            this.SelectedBumpDuration = iBumpDuration;
            this.IncDecBumpDuration = iBumpDuration;
        }


        #endregion

        static private bool PositiveBumpTime(int? iBumpDuration)
        {
            return (iBumpDuration.HasValue && iBumpDuration.Value > 0);
        }

        static private bool ImmediateExecuteBumpTime(int? iBumpDuration)
        {
            return (iBumpDuration.HasValue && iBumpDuration.Value != 0);
        }



        void StoreBumpParams(EventHandler<MenuActionEventArgs<NO_TAG>> handler,
                             int menuItem,
                             PlayerIndex playerIndex,
                             InputDeviceType inputDeviceType)
        {
            pendEvent = handler;
            pendMenuItem = menuItem;
            pendPlayerIndex = playerIndex;
            pendInputDevice = inputDeviceType;
            havePendingEvent = true;
        }

        void ClearBumpParams()
        {
            pendEvent = null;
            pendMenuItem = 0;
            // PlayerIndex.Four and Touch act as "no pending player/device" markers. They are
            // meaningful only while havePendingEvent is false.
            pendPlayerIndex = PlayerIndex.Four; // Invalid PlayerIndex on purpose.
            pendInputDevice = InputDeviceType.Touch; // Invalid InputDeviceType as well.
            havePendingEvent = false;
        }


        /// <summary>
        /// Nothing runs while a bump timer is active: every action that arrives during a bump is
        /// dropped, not queued. The bump duration decides the order. A positive value bumps first
        /// and defers the handler until the timer ends. A negative value invokes the handler now
        /// and then bumps for its absolute value. Null or zero invokes now with no bump. With no
        /// handler attached, nothing is invoked and no bump starts.
        /// </summary>
        void ProcessAction(EventHandler<MenuActionEventArgs<NO_TAG>> handler, int? iBump, int menuItem, PlayerIndex playerIndex, InputDeviceType inputDeviceType)
        {
            bool bExecuteImmediate = false;
            bool bBump = false;
            if (hBumpTimer != null)
            {
                return;
            }

            if (handler != null)
            {
                // Only a strictly positive duration defers execution. Null, zero and negative
                // values all run the handler immediately.
                if (PositiveBumpTime(iBump))
                {
                    bExecuteImmediate = false;
                }
                else
                {
                    bExecuteImmediate = true;
                }

                // Any non-zero duration starts a bump, so a negative value both executes
                // immediately and bumps. For example, -200 invokes now, then bumps for 200 ms.
                bBump = ImmediateExecuteBumpTime(iBump);
            }

            if (bExecuteImmediate)
            {
                handler.Invoke(this, new MenuActionEventArgs<NO_TAG>(menuItem, playerIndex, inputDeviceType));
            }

            if (bBump)
            {
                // Math.Abs lets the negative "bump after" setting use the same timer length as the
                // positive one.
                hBumpTimer = new DurationTimer(Math.Abs(iBump.Value));

                // If we didn't execute immediately, need to save params to execute when done bumping.
                if (!bExecuteImmediate) { StoreBumpParams(handler, menuItem, playerIndex, inputDeviceType); }
                else { ClearBumpParams(); }
            }


        }

        /// <summary>
        /// Method for raising the Selected event.
        /// </summary>
        protected internal virtual void OnSelectEntry(int menuItem, PlayerIndex playerIndex, InputDeviceType inputDeviceType)
        {
            ProcessAction(this.Selected, this.SelectedBumpDuration, menuItem, playerIndex, inputDeviceType);
        }

        /// <summary>
        /// Method for raising the InDec event.
        /// </summary>
        protected internal virtual void OnSmallIncreaseEntry(int menuItem, PlayerIndex playerIndex, InputDeviceType inputDeviceType)
        {
            ProcessAction(this.SmallIncrease, this.IncDecBumpDuration, menuItem, playerIndex, inputDeviceType);
        }

        /// <summary>
        /// Method for raising the InDec event.
        /// </summary>
        protected internal virtual void OnSmallDecreaseEntry(int menuItem, PlayerIndex playerIndex, InputDeviceType inputDeviceType)
        {
            ProcessAction(this.SmallDecrease, this.IncDecBumpDuration, menuItem, playerIndex, inputDeviceType);
        }

        /// <summary>
        /// Method for raising the InDec event
        /// </summary>
        protected internal virtual void OnLargeDecreaseEntry(int menuItem, PlayerIndex playerIndex, InputDeviceType inputDeviceType)
        {
            ProcessAction(this.LargeDecrease, this.IncDecBumpDuration, menuItem, playerIndex, inputDeviceType);
        }

        /// <summary>
        /// Method for raising the InDec event.
        /// </summary>
        protected internal virtual void OnLargeIncreaseEntry(int menuItem, PlayerIndex playerIndex, InputDeviceType inputDeviceType)
        {
            ProcessAction(this.LargeIncrease, this.IncDecBumpDuration, menuItem, playerIndex, inputDeviceType);
        }

        /// <summary>
        /// Method for raising the InDec event
        /// </summary>
        protected internal virtual void OnHugeDecreaseEntry(int menuItem, PlayerIndex playerIndex, InputDeviceType inputDeviceType)
        {
            ProcessAction(this.HugeDecrease, this.IncDecBumpDuration, menuItem, playerIndex, inputDeviceType);
        }

        /// <summary>
        /// Method for raising the InDec event.
        /// </summary>
        protected internal virtual void OnHugeIncreaseEntry(int menuItem, PlayerIndex playerIndex, InputDeviceType inputDeviceType)
        {
            ProcessAction(this.HugeIncrease, this.IncDecBumpDuration, menuItem, playerIndex, inputDeviceType);
        }

        #region MEB stuff
        // Given a string of text in which letters might NOT be present in the font, return a string in which all "bad" characters are replaced with '*'
        protected string GetCleanedText(string szText, SpriteFont font)
        {
            CleanText(ref szText, font);
            return szText;
        }

        /// <summary>
        /// A first pass scans for unsupported characters, so the common case allocates nothing.
        /// Only when one is found is a copy built with each missing glyph replaced by '*'. The
        /// length is preserved, for example "Héllo" becomes "H*llo" if 'é' is absent.
        /// </summary>
        protected void CleanText(ref string szText, SpriteFont font)
        {
            bool bProblem = false;
            for (int i = 0; i < szText.Length; i++)
            {
                if (font.Characters.Contains(szText[i]) == false)
                {
                    bProblem = true;
                    break;
                }
            }

            if (bProblem)
            {
                char[] cleantext = new char[szText.Length];
                for (int i = 0; i < szText.Length; i++)
                {
                    if (font.Characters.Contains(szText[i]) == false)
                    {
                        cleantext[i] = '*';
                    }
                    else
                    {
                        cleantext[i] = szText[i];
                    }
                }

                szText = new string(cleantext);
            }
        }


        #endregion


        /// <summary>
        /// Updates the menu entry.
        /// </summary>
        public virtual void Update(bool isSelected, GameTime gameTime)
        {
            // If we are bumping, Update bump timer. If bump timer expires, execute event if required.
            UpdateElapsed(gameTime.ElapsedGameTime);

            // Update the selection effect.
            float fadeSpeed = (float)gameTime.ElapsedGameTime.TotalSeconds * 4;

            // At 4 units per second, selectionFade moves from 0 to 1 in a quarter second. It is
            // clamped to the range 0..1, which GetHeightAdd multiplies by the selected scale.
            if (isSelected)
                selectionFade = Math.Min(selectionFade + fadeSpeed, 1);
            else
                selectionFade = Math.Max(selectionFade - fadeSpeed, 0);


            int iImage;
            for (iImage = 0; iImage < mebImagesUnselected.Length; iImage++)
            {
                if (mebImagesUnselected[iImage] != null && mebImagesUnselected[iImage].bSpriteOrTexture)
                {
                    mebSpriteUnselected[iImage].Update(gameTime.ElapsedGameTime);
                }
            }

            for (iImage = 0; iImage < mebImagesSelected.Length; iImage++)
            {
                if (mebImagesSelected[iImage] != null && mebImagesSelected[iImage].bSpriteOrTexture)
                {
                    mebSpriteSelected[iImage].Update(gameTime.ElapsedGameTime);
                }
            }

        }

        /// <summary>
        /// The timer is cleared before the pending event is invoked. A handler that triggers
        /// another action then finds no active bump and is not ignored.
        /// </summary>
        private void UpdateElapsed(TimeSpan uiElapsed)
        {
            if (hBumpTimer != null)
            {
                hBumpTimer.UpdateElapsed(uiElapsed);
                if (hBumpTimer.IsDone)
                {
                    hBumpTimer = null;
                    if (havePendingEvent)
                    {
                        // WILL ONLY EXECUTE FOR POSITIVE BUMP TIME EVENT.
                        pendEvent.Invoke(this, new MenuActionEventArgs<NO_TAG>(pendMenuItem, pendPlayerIndex, pendInputDevice));
                    }
                }
            }
        }

        /// <summary>
        /// Draws the menu entry. This can be overridden to customize the appearance.
        /// </summary>
        public virtual void Draw(ScreenManager screenManager, FloatRect frArea, Vector2 position,
                                 Color p_color, float fTotalAlpha, eAlignHoriz p_just,
                                 bool isSelected, bool bEnlargeSelected,
                                 Microsoft.Xna.Framework.Graphics.Texture2D texInc, Microsoft.Xna.Framework.Graphics.Texture2D texDec,
                                 float fIncDecSpread)
        {
            SpriteBatch spriteBatch = screenManager.SpriteBatch;

            float fCurrentTextHeight;
            eAlignHoriz AlignHoriz;
            Color color;
            GetTextProperties(ref position, ref p_color, fTotalAlpha, p_just, isSelected, bEnlargeSelected, out color, out fCurrentTextHeight, out AlignHoriz);

            // Center menu vertically
            position.Y -= (fCurrentTextHeight - m_fHeight) / 2;

            // The cleaned string is used for measuring, background sizing and drawing. This keeps
            // all widths consistent with what is actually rendered.
            font = EvriVia.Graphics.CTextManager.textManager.GetSpritefontFromEnum(FontMenuEntryTextForAllEntriesI);
            string szText = GetCleanedText(text, font);

            if (mebInfoI != null)
            {
                float fSizeX = EvriVia.Graphics.CTextManager.textManager.StringLengthFromHeight(szText, FontMenuEntryTextForAllEntriesI, fCurrentTextHeight);
                this.DrawBackgroundAndSelected(spriteBatch, position, fTotalAlpha, fSizeX, fCurrentTextHeight, AlignHoriz, isSelected);
            }

            EvriVia.Graphics.CTextManager.textManager.DrawString(spriteBatch, FontMenuEntryTextForAllEntriesI,
                szText, position, color,
                    fCurrentTextHeight, AlignHoriz, eAlignVert.Center, false);

            // Draw Cool Bump Effect but ONLY if add/subtract available
            if (texDec != null || texInc != null)
            {
                // Need LEFT X of text and Center Y.
                float fMeasureWidth = EvriVia.Graphics.CTextManager.textManager.StringLengthFromHeight(szText, FontMenuEntryTextForAllEntriesI, fCurrentTextHeight);
                float yCenterWidth = position.Y + (fCurrentTextHeight / 2);


                // Need to draw BEFORE any WIDTH lost to RIGHT aligning. That way if it is right aligned, text will SHIFT LEFT TO ACCOMODATE ADD/SUBTRACT BARS.
                if (this.SmallDecrease != null && texDec != null)
                {
                    // The arrow is scaled to 75% of the text height. The width is derived from the
                    // texture's aspect ratio at the current, possibly enlarged, height.
                    float DecEndGraphicSizeGoal = VirtualScreen.Screen.BitmapWidthFromHeight(texDec, fCurrentTextHeight) * fDefaultIncDecButtonPercentage;
                    Vector2 LeftArrowPos;
                    if (AlignHoriz != eAlignHoriz.Center)
                    {
                        // For non-centred text, the arrow is placed relative to the area's edge,
                        // scaled by fIncDecSpread, rather than to the measured text width.
                        LeftArrowPos = new Vector2(position.X + (fIncDecSpread * frArea.Left), yCenterWidth);
                    }
                    else
                    {
                        // NOTE INVERTED CALCULATION BECAUSE LEFT ARROW GETS PLACED AFTER ACCOUNTING FOR THE WIDTH OF TEXT RATHER THAN BEFORE AS WITH RIGHT ARROW
                        // AND TEXT BEING LEFT ALIGNED WHERE TEXT IS PLACED AFTER ACCOUNTING FOR THE WIDTH OF LEFT AND RIGHT ARROWS.
                        float XCenterWidth = (AlignHoriz == eAlignHoriz.Center) ? position.X : position.X - (fMeasureWidth / 2);
                        LeftArrowPos = new Vector2(XCenterWidth - (DecEndGraphicSizeGoal / 2), yCenterWidth);
                    }
                    EvriVia.Graphics.HELPSPRITE.DrawSpriteH(spriteBatch, texDec, fCurrentTextHeight * fDefaultIncDecButtonPercentage, LeftArrowPos, 0.0f, SpriteEffects.None, color);
                }

                if (this.SmallIncrease != null && texInc != null)
                {
                    float DecEndGraphicSizeGoal = VirtualScreen.Screen.BitmapWidthFromHeight(texInc, fCurrentTextHeight) * fDefaultIncDecButtonPercentage;
                    Vector2 RightArrowPos;
                    if (AlignHoriz != eAlignHoriz.Center)
                    {
                        RightArrowPos = new Vector2(position.X + (fIncDecSpread * frArea.Right), yCenterWidth);
                    }
                    else
                    {
                        float XCenterWidth = (AlignHoriz == eAlignHoriz.Center) ? position.X : position.X + (fMeasureWidth / 2);
                        XCenterWidth += fMeasureWidth;
                        RightArrowPos = new Vector2(XCenterWidth + (DecEndGraphicSizeGoal / 2), yCenterWidth);
                    }
                    EvriVia.Graphics.HELPSPRITE.DrawSpriteH(spriteBatch, texInc, fCurrentTextHeight * fDefaultIncDecButtonPercentage, RightArrowPos, 0.0f, SpriteEffects.None, color);
                }
            }

            // Help text at the bottom
            if (isSelected)
            {
                DrawHelpText(spriteBatch, frArea, FontMenuEntryHelpTextI, helptext, fTotalAlpha, false);
            }
        }


        #region DRAW STUFF

        private void DrawBackgroundAndSelected(SpriteBatch spriteBatch,
            Vector2 position, float fAlpha,
            float fStringWidth, float fStringHeight, eAlignHoriz AlignHoriz, bool bSelected)
        {
            // The selected flag picks both the image list and the matching sprite list. Their slot
            // indexes must line up.
            MEBImage[] images = bSelected ? mebImagesSelected : mebImagesUnselected;
            Color color;

            AnimatableSprite[] sprites = bSelected ? mebSpriteSelected : mebSpriteUnselected;

            Vector2 vSizeIndependentX = new Vector2(fStringWidth, fStringHeight);

            color = Color.White;
            // 0-1f, needs 0-255 so ...
            color.A = (byte)(fAlpha * 255);

            for (int iImage = 0; iImage < images.Length; iImage++)
            {
                MEBImage mebImage = images[iImage];

                // Account for null positions where we just don't want to draw anything (i.e. no selected image but for some reason we want to draw it)
                if (mebImage != null)
                {
                    Vector2 pos = position;
                    Vector2 size;

                    if (mebImage.mebSizeType == MEBSizeType.Constant)
                    {
                        size = mebImage.vSize;
                    }
                    else
                    {
                        // For variable sizing, vSize acts as a multiplier of the text's measured
                        // width and height. For example, (1.2, 1.5) on 100x20 text gives 120x30.
                        size = vSizeIndependentX * mebImage.vSize;
                    }


                    if (AlignHoriz == eAlignHoriz.Center)
                    {
                        // Increment X position by half the WIDTH of the entire text specifically so that it's LEFT collides with start of text, fully due to FINAL FONT WIDTH.
                        if (mebImage.mebSizeType == MEBSizeType.Variable)
                        {
                            // Better and more exact method:
                            // Increment x position by half the size of the background.
                            pos.X += size.X / 2;
                        }
                        else
                        {
                            // Other method - not as good, but still should work. Doesn't work if background dimensions are variable. If so, need to use other method.
                            pos.X += mebInfoI.fMinWidth / 2;
                        }
                    }

                    // Increment Y position by half the HEIGHT of the entire text specifically so that it's TOP collides with start of text, fully due to FINAL FONT HEIGHT.
                    // NOTE: DIFFERENT FROM WIDTH due to "spaces".
                    pos.Y += vSizeIndependentX.Y / 2;


                    // Incorporate offset.
                    // negative is towards pos X/Y, and positive away from pos X/Y.
                    pos += mebImage.vOffset;

                    if (!mebImage.bSpriteOrTexture)
                    {
                        EvriVia.Graphics.HELPSPRITE.DrawSpriteCenter(spriteBatch, mebImage.tex, pos, size, 0.0f, SpriteEffects.None, color);
                    }
                    else
                    {
                        sprites[iImage].DrawCenter(spriteBatch, pos, size, 0.0f, SpriteEffects.None, color);
                    }
                }
            }
        }

        #endregion

        #region TEXT PROPERTIES STUFF


        /// <summary>
        /// Finds the color for the text taking into account background and selected as well as bumping needed colors.
        /// </summary>
        protected void GetTextProperties(ref Vector2 position,
                                         ref Color p_color, float fTotalAlpha, eAlignHoriz p_AlignHoriz,
                                         bool bIsSelected, bool bEnlargeSelected,
                                         out Color color, out float fCurrentTextHeight, out eAlignHoriz AlignHoriz)
        {
            // Tag
            if (this.Tag is TextToggle)
            {
                TextToggle tt = (this.Tag as TextToggle);
                color = tt.m_color;
                fCurrentTextHeight = tt.m_fHeight;
                position = tt.m_position;
                AlignHoriz = tt.m_AlignHoriz;
            }
            else
            {
                color = p_color;

                // The specific colour applies only when the entry is not selected, so the caller's
                // colour still highlights the selection.
                if (m_SpecificColor != null && !bIsSelected)
                {
                    color = (Color)m_SpecificColor;
                }

                // Modify the alpha to fade text out during transitions.
                color.A = (byte)(fTotalAlpha * 255);

                // Font height for this entry.
                // Height of menu entry depends on the current transition alpha.
                fCurrentTextHeight = m_fHeight + GetHeightAdd(bEnlargeSelected);

                AlignHoriz = p_AlignHoriz;
            }
        }

        /// <summary>
        /// Helper function to grab the total height to add for the font, depending on state bumping, selected, etc.
        /// </summary>
        protected float GetHeightAdd(bool bEnlargeSelected)
        {
            // The selection growth and the bump growth add together. With both scales at 0.5, a
            // fully selected entry at the start of a bump grows by 1.0 beyond its base height,
            // assuming LerpValue starts at 0. The bump's share shrinks to zero as LerpValue
            // approaches 1.
            float fScale = 0f;
            if (bEnlargeSelected)
            {
                fScale = MenuHeightScaleForSelected * selectionFade;
            }
            if (hBumpTimer != null)
            {
                fScale += (1f - hBumpTimer.LerpValue) * MenuHeightScaleForChosen;
            }

            return fScale;
        }

        /// <summary>
        /// Converts fAlpha [0 to 1] to byte for color alpha.
        /// </summary>
        protected static byte AlphaReductionFromAlpha(float fAlpha)
        {
            // This gives the amount to subtract, not the resulting alpha. For example, 0.25 gives
            // 191, and 1 gives 0.
            return (byte)(255 * (1f - fAlpha));
        }

        /// <summary>
        /// Set height
        /// </summary>
        public void SetScale(float fHeight)
        {
            m_fHeight = fHeight;
        }


        #endregion



        /// <summary>
        /// Queries how much space this menu entry requires.
        /// </summary>
        public virtual float TextWidth()
        {
            // This measures the raw text at the base height. It ignores glyph cleaning and any
            // selection or bump enlargement, so it can differ from the drawn width.
            return EvriVia.Graphics.CTextManager.textManager.StringLengthFromHeight(this.Text, Font, m_fHeight);
        }

        #region ICOMPARABLE STUFF (FOR SORTING)
        public int CompareTo(MenuEntry other)
        {
            // Sorting is by the entry's text using the helper's comparison, presumably
            // case-insensitive. Passing a null other throws.
            return HELPGENERIC.StringCompareI(text, other.text);
        }

        #endregion

        /// <summary>
        /// Draws help text at the bottom of the line
        /// </summary>
        public void DrawHelpText(SpriteBatch spriteBatch, FloatRect frArea, eFonts font, string[] szText, float fTotalAlpha, bool SpriteBatchBeginEnd)
        {
            // The check is on the field, but the lines drawn come from the szText parameter. Block
            // height is lines times HelpTextHeight, anchored to the area's bottom. For example, 3
            // lines at height 5 start 15 above the bottom.
            if (helptext == null) return;
            // Memo drawn at the bottom

            float fTextWidth = 0;

            // Calculate the Y to start at based on the number of
            // lines are in this help string
            float posY = frArea.Bottom - HelpTextHeight * szText.Length;
            eAlignHoriz textalign = eAlignHoriz.Left;

            // The instance colour is used with its alpha overwritten by the fade, as with the
            // entry text.
            Color helpColor = FontMenuEntryHelpTextColor;
            helpColor.A = (byte)(fTotalAlpha * 255);

            // Find the left justified side
            fTextWidth = 0;
            if (textalign == eAlignHoriz.Left)
            {
                fTextWidth = 0;
            }
            else if (textalign == eAlignHoriz.Center)
            {
                fTextWidth = frArea.Left;
            }

            // Draw each line of the text individually
            foreach (string line in szText)
            {
                Vector2 linePosition = new Vector2(fTextWidth, posY);

                EvriVia.Graphics.CTextManager.textManager.DrawString(spriteBatch, font,
                line, linePosition, helpColor,
                    HelpTextHeight, textalign, eAlignVert.Center, SpriteBatchBeginEnd);

                posY += HelpTextHeight;
            }
        }
    }
}
