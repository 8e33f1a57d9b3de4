/*
 * Implements an abstract menu screen that keeps an ordered list of entries, turns raw input into a
 * list of input actions, and dispatches those actions to the selected, tapped or automation-chosen
 * entry. It also lays out and draws a scrolling window of those entries beneath a title. Each
 * frame HandleInput runs PreHandleInput to fill a shared InputSummary, then HandleInputSummary
 * dispatches it and passes the raw input on to the base screen. Drawing and touch hit testing
 * share one set of layout helpers, so taps land where entries are drawn. A visibility state object
 * fades the menu, and while the menu is invisible it swallows the first menu-relevant press to
 * bring the menu back.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using EvriVia.Graphics;
using EvriVia.Helpers;
using EvriVia.PureHelpers;

namespace EvriVia.Menu
{
    /// <summary>
    /// Subclasses add their entries through the protected CreateMenuEntry factory methods. Each
    /// factory appends to menuEntries, so the order of calls is the order on screen and the index
    /// used by every input action.
    /// </summary>
    public abstract class MenuScreen : GameScreen
    {
        /// <summary>
        /// Multiplies menuEntryHeight to give the slot height used for layout and hit testing; 1.0
        /// means each slot is exactly one text height.
        /// </summary>
        public const float fExtraMenuSpaceFactorDefault = 1.0f; // Additional menu spacing - above & beyond the spacing provided by the font alone.
        Texture2D iconInc;      // Draw if available alongside the increase of any active menu item.
        Texture2D iconDec;      // Draw if available alongside the decrease of any active menu item.
        /// <summary>
        /// Used only when drawing, where it is passed to each entry's Draw along with the inc/dec
        /// icons.
        /// </summary>
        float fIconIncDecSpread;             // how much they spread out to look - as a factor of item height.

        // Transition additional rendering
        Texture2D menuUpTex = null; // Menu up arrow texture
        Texture2D menuDownTex = null; // Menu down arrow texture

        private readonly string menuTitle;          // Menu title as displayed

        /// <summary>
        /// Space reserved above the entries. With Top alignment the first entry starts this far
        /// below Area.Top, and with Center alignment half of it shifts the centred block.
        /// </summary>
        private readonly float fMenuTitleAreaHeight;      // This is the menu title total allowable height
        private readonly float menuTitleHeight;           // Menus have two text heights, here, is the menu title height.
        private readonly float menuEntryHeight;           // Menus have two text heights, here, is the menu entry height.

        private readonly eAlignHoriz alignHorizFont;    // font justification
        private readonly MenuVerticalAlignment menuVerticalAlignment = MenuVerticalAlignment.Top; // menu vertical alignment

        /// <summary>
        /// Index into menuEntries of the highlighted entry. Keyboard and pad Select/Inc/Dec actions
        /// are built with this index, and UpdateScrolling keeps it inside the visible window.
        /// </summary>
        protected int selectedEntry = 0;
                
        // Menu Pointer Support
        protected bool ShowSelection { get { return showSelection; } set { showSelection = value; } } // Determines whether to show the menu selection indication
        private bool showSelection = true;
        protected Texture2D m_Pointer = null;     // If supplied, this overrides the current selection rendering (see ShowSelection for selection rendering)
        /// <summary>
        /// Stored by SetPointer. When m_Pointer is set, DrawMenuEntries draws every entry in the
        /// unselected colour and passes tickOnLeft as false.
        /// </summary>
        protected float m_fPointerSize;     // If a pointer if provided the pointer size if required - some number between 20f and 60f is recommended.

        /// <summary>
        /// Index of the first visible entry once the list is longer than ScrollWindow. It is
        /// changed by UpdateScrolling, by SelectAndCenterScrollWindow and by tapping the scroll
        /// strips.
        /// </summary>
        protected int iScrollAmount = 0;

        /// <summary>
        /// Holds the visible/invisible state and the fade alpha. It is built in the constructor
        /// from the two timing values below, so later changes to those fields do not reach it.
        /// </summary>
        protected MENUVISIBILITYSTATE m_MenuVisibilityState;

        static readonly eFonts defaultTitleFont = eFonts.scoreFont;
        /// <summary>
        /// Font for the title text, also used to measure the title when sizing a title MEB image.
        /// </summary>
        protected eFonts FontMainMenuTitle = defaultTitleFont;

        // optional maximum number of lines to show on the menu.
        int scrollWindow = 10;
        /// <summary>
        /// Number of entry slots shown at once. It also sets the page step for UpUpPage/DownPage
        /// and the size of the window centred by SelectAndCenterScrollWindow.
        /// </summary>
        public int ScrollWindow { get { return scrollWindow; } set { scrollWindow = value; } }

        readonly static Color fontColorMenuEntryUnselected = Color.White;
        readonly static Color fontColorMenuEntrySelected = Color.Yellow;
        /// <summary>
        /// Colours used by DrawMenuEntries; the selected colour applies only while ShowSelection is
        /// on and no pointer texture is set.
        /// </summary>
        protected Color FontColorMenuEntryUnselected = fontColorMenuEntryUnselected;
        protected Color FontColorMenuEntrySelected = fontColorMenuEntrySelected;

        /// <summary>
        /// Replaced wholesale by SetMUB with the MUB's value, and readable and writable through
        /// ExtraMenuEntrySpacingFactor.
        /// </summary>
        float m_ExtraMenuEntrySpacingFactor = fExtraMenuSpaceFactorDefault;

        // When the menu becomes invisible, control is blocked for a short time
        const int defaultMenuDeactivateTime = 5000;
        /// <summary>
        /// Passed to the visibility state object once, at construction.
        /// </summary>
        int menuDeactivateTime = defaultMenuDeactivateTime;
        // Set this as quick as required to respond to the menu sliding out - this is the time after which 
        // control is allowed back..
        const int defaultMenuActivateTime = 2000;
        /// <summary>
        /// Passed to the visibility state object once, at construction, alongside
        /// menuDeactivateTime.
        /// </summary>
        int menuActivateTime = defaultMenuActivateTime;

        /// <summary>
        /// Used only for Center alignment. When null, the shared help text height is used instead,
        /// and half of the margin lifts the centred block.
        /// </summary>
        protected float? BottomMargin = null;

        /// <summary>
        /// Ordered entries. The index of an entry in this list is the index carried by input
        /// actions and used for layout.
        /// </summary>
        protected List<MenuEntry> menuEntries = new List<MenuEntry>();

        /// <summary>
        /// IsActive as seen on the previous Update, so that focus gain and loss can be detected as
        /// edges.
        /// </summary>
        bool wasActive = true;

        /// <summary>
        /// Stored and exposed through DrawHitGrid.
        /// </summary>
        bool drawHitGrid = false;

        /// <summary>
        /// Set to true by both SetMUB and SetMEBOnAllEntries.
        /// </summary>
        bool bMebApplied = false;

        /// <summary>
        /// Title image settings from the last SetMUB. Only one of imageTitleSprite and
        /// imageTitleTex is filled, depending on meb.bSpriteOrTexture.
        /// </summary>
        MEBImage meb = null;  // Image in the menu title area.
        AnimatableSprite imageTitleSprite = null;
        Texture2D imageTitleTex = null;

        // Transitions: used unless a MUB or the constructor provides its own transition function
        TransitionFunction transitionFunction = new TransitionFunction(DefaultTransitionFunction);

        /// <summary>
        /// Reused every frame. PreHandleInput clears it and refills it, then HandleInputSummary
        /// reads it, so a subclass that overrides HandleInputSummary sees this same instance.
        /// </summary>
        InputSummary m_InputSummary = new InputSummary();

        /// <summary>
        /// Layout rectangle for entries, arrows and touch strips; it starts as the virtual screen's
        /// safe area.
        /// </summary>
        FloatRect area;
        public FloatRect Area
        {
            get { return area; }
            set { area = value; }
        }

        /// <summary>
        /// Uses the title text height as the title area height as well, then chains to the full
        /// constructor with no custom transition.
        /// </summary>
        public MenuScreen(string p_menuTitle, float p_fMenuTitleHeight, float p_fMenuEntryHeight,
                          eAlignHoriz p_FontJustification, MenuVerticalAlignment p_MenuVerticalAlignment)
            : this(p_menuTitle, p_fMenuTitleHeight, p_fMenuTitleHeight, p_fMenuEntryHeight,
                   p_FontJustification, p_MenuVerticalAlignment, null)
        {
        }

        /// <summary>
        /// Chains to the full constructor with no custom transition, so the default slide
        /// transition is used.
        /// </summary>
        public MenuScreen(string p_menuTitle, float p_fMenuTitleAreaHeight, float p_fMenuTitleHeight, float p_fMenuEntryHeight,
                          eAlignHoriz p_FontJustification, MenuVerticalAlignment p_MenuVerticalAlignment)
            : this(p_menuTitle, p_fMenuTitleAreaHeight, p_fMenuTitleHeight, p_fMenuEntryHeight,
                   p_FontJustification, p_MenuVerticalAlignment, null)
        {
        }

        /// <summary>
        /// Like the first overload, it uses the title height as the title area height, but it keeps
        /// the supplied transition function.
        /// </summary>
        public MenuScreen(string p_menuTitle, float p_fMenuTitleHeight, float p_fMenuEntryHeight,
                          eAlignHoriz p_FontJustification, MenuVerticalAlignment p_MenuVerticalAlignment,
                          TransitionFunction transitionFunction)
            : this(p_menuTitle, p_fMenuTitleHeight, p_fMenuTitleHeight, p_fMenuEntryHeight,
                   p_FontJustification, p_MenuVerticalAlignment, transitionFunction)
        {
        }

        /// <summary>
        /// Every other constructor ends here. A null transitionFunction falls back to
        /// DefaultTransitionFunction, and the menu starts visible, listens only for tap gestures
        /// and lays out inside the safe area.
        /// </summary>
        public MenuScreen(string p_menuTitle, float p_fMenuTitleAreaHeight, float p_fMenuTitleHeight, float p_fMenuEntryHeight,
                          eAlignHoriz p_FontJustification, MenuVerticalAlignment p_MenuVerticalAlignment,
                          TransitionFunction transitionFunction)
        {
            menuTitle = p_menuTitle;
            fMenuTitleAreaHeight = p_fMenuTitleAreaHeight;
            menuTitleHeight = p_fMenuTitleHeight;
            menuEntryHeight = p_fMenuEntryHeight;
            alignHorizFont = p_FontJustification;
            menuVerticalAlignment = p_MenuVerticalAlignment;

            TransitionOnTime = HELPGENERIC.HalfSecond;
            TransitionOffTime = HELPGENERIC.HalfSecond;

            // The visibility object is created before SetState, so it exists before the menu's
            // first Update or HandleInput.
            m_MenuVisibilityState = new MENUVISIBILITYSTATE(menuDeactivateTime, menuActivateTime);
            m_MenuVisibilityState.SetState(MenuVisibilityState.Visible);

            // Only taps are enabled, and PreHandleInput hit-tests only Tap gestures.
            EnabledGestures = GestureType.Tap;

            this.transitionFunction = transitionFunction != null ? transitionFunction : new TransitionFunction(DefaultTransitionFunction);

            area = VirtualScreen.Screen.SafeArea;
        }

        /// <summary>
        /// Convenience overload that passes a null bump duration to the full version.
        /// </summary>
        protected MenuEntry CreateMenuEntryIncDecSel(string szText, string szHelpText,
            EventHandler<MenuActionEventArgs<NO_TAG>> incFunction,
            EventHandler<MenuActionEventArgs<NO_TAG>> decFunction,
            EventHandler<MenuActionEventArgs<NO_TAG>> selFunction)
        {
            return CreateMenuEntryIncDecSel(szText, szHelpText, null, incFunction, decFunction, selFunction);
        }

        /// <summary>
        /// Builds a plain entry and appends it with increase, decrease and select handlers through
        /// AddIncDecMenuEntry. The entry is returned already added to the menu.
        /// </summary>
        protected MenuEntry CreateMenuEntryIncDecSel(string szText, string szHelpText, int? iBumpDuration,
            EventHandler<MenuActionEventArgs<NO_TAG>> incFunction,
            EventHandler<MenuActionEventArgs<NO_TAG>> decFunction,
            EventHandler<MenuActionEventArgs<NO_TAG>> selFunction)
        {
            MenuEntry menuEntry = new MenuEntry(szText);
            AddIncDecMenuEntry(menuEntry, szHelpText, iBumpDuration, incFunction, decFunction, selFunction);
            return menuEntry;
        }

        protected MenuEntry CreateMenuEntryIncDec(string szText, string szHelpText,
            EventHandler<MenuActionEventArgs<NO_TAG>> incFunction,
            EventHandler<MenuActionEventArgs<NO_TAG>> decFunction)
        {
            return CreateMenuEntryIncDec(szText, szHelpText, null, incFunction, decFunction);
        }

        /// <summary>
        /// Same as the select variant but with no select handler, so choosing this entry fires
        /// nothing unless a handler is attached later.
        /// </summary>
        protected MenuEntry CreateMenuEntryIncDec(string szText, string szHelpText, int? iBumpDuration,
            EventHandler<MenuActionEventArgs<NO_TAG>> incFunction,
            EventHandler<MenuActionEventArgs<NO_TAG>> decFunction)
        {
            MenuEntry menuEntry = new MenuEntry(szText);
            AddIncDecMenuEntry(menuEntry, szHelpText, iBumpDuration, incFunction, decFunction, null);
            return menuEntry;
        }

        protected MenuEntryColumns CreateMenuEntryColumnsIncDec(string szText, string szHelpText,
            float[] fColumns, eAlignHoriz[] alignHoriz,
            EventHandler<MenuActionEventArgs<NO_TAG>> incFunction,
            EventHandler<MenuActionEventArgs<NO_TAG>> decFunction)
        {
            return CreateMenuEntryColumnsIncDec(szText, szHelpText, null, fColumns, alignHoriz, incFunction, decFunction);
        }

        /// <summary>
        /// fColumns and alignHoriz are paired by index and the loop runs over fColumns, so
        /// alignHoriz must hold at least as many items. For example, widths {0.5, 0.3} with
        /// alignments {Left, Right} add two columns.
        /// </summary>
        protected MenuEntryColumns CreateMenuEntryColumnsIncDec(string szText, string szHelpText, int? iBumpDuration,
            float[] fColumns, eAlignHoriz[] alignHoriz,
            EventHandler<MenuActionEventArgs<NO_TAG>> incFunction,
            EventHandler<MenuActionEventArgs<NO_TAG>> decFunction)
        {
            MenuEntryColumns menuEntry = new MenuEntryColumns(szText);
            for (int i = 0; i < fColumns.Length; i++)
            {
                menuEntry.AddColumn(fColumns[i], alignHoriz[i]);
            }
            AddIncDecMenuEntry(menuEntry, szHelpText, iBumpDuration, incFunction, decFunction, null);
            return menuEntry;
        }

        protected MenuEntryColumns CreateMenuEntryColumnsIncDecSel(string szText, string szHelpText,
            float[] fColumns, eAlignHoriz[] alignHoriz,
            EventHandler<MenuActionEventArgs<NO_TAG>> incFunction,
            EventHandler<MenuActionEventArgs<NO_TAG>> decFunction,
            EventHandler<MenuActionEventArgs<NO_TAG>> selFunction)
        {
            return CreateMenuEntryColumnsIncDecSel(szText, szHelpText, null, fColumns, alignHoriz, incFunction, decFunction, selFunction);
        }

        /// <summary>
        /// Column variant of CreateMenuEntryIncDecSel; the columns are added before the handlers
        /// are attached and the entry is appended.
        /// </summary>
        protected MenuEntryColumns CreateMenuEntryColumnsIncDecSel(string szText, string szHelpText, int? iBumpDuration,
            float[] fColumns, eAlignHoriz[] alignHoriz,
            EventHandler<MenuActionEventArgs<NO_TAG>> incFunction,
            EventHandler<MenuActionEventArgs<NO_TAG>> decFunction,
            EventHandler<MenuActionEventArgs<NO_TAG>> selFunction)
        {
            MenuEntryColumns menuEntry = new MenuEntryColumns(szText);
            for (int i = 0; i < fColumns.Length; i++)
            {
                menuEntry.AddColumn(fColumns[i], alignHoriz[i]);
            }
            AddIncDecMenuEntry(menuEntry, szHelpText, iBumpDuration, incFunction, decFunction, selFunction);
            return menuEntry;
        }

        /// <summary>
        /// Shared tail of the inc/dec factories. A null help text leaves the entry's own default in
        /// place, and a null select handler is simply not subscribed. The inc/dec handlers and the
        /// bump duration are passed on even when null, and the entry goes last in menuEntries.
        /// </summary>
        private void AddIncDecMenuEntry(MenuEntry menuEntry, string szHelpText, int? iBumpDuration,
            EventHandler<MenuActionEventArgs<NO_TAG>> incFunction,
            EventHandler<MenuActionEventArgs<NO_TAG>> decFunction,
            EventHandler<MenuActionEventArgs<NO_TAG>> selFunction)
        {
            if (szHelpText != null)
            {
                menuEntry.HelpText = szHelpText;
            }
            if (selFunction != null)
            {
                menuEntry.Selected += selFunction;
            }
            menuEntry.SetAllIncreases(incFunction);
            menuEntry.SetAllDecreases(decFunction);
            menuEntry.SetAllBumpDurations(iBumpDuration);
            menuEntries.Add(menuEntry);
        }

        /// <summary>
        /// Convenience overload with no bump duration.
        /// </summary>
        protected MenuEntry CreateMenuEntryToggle(string szText, string szHelpText,
            EventHandler<MenuActionEventArgs<NO_TAG>> selectedFunction)
        {
            return CreateMenuEntryToggle(szText, szHelpText, null, selectedFunction);
        }

        /// <summary>
        /// Creates a plain entry set up as a toggle, whose handler is wired through SetForToggle
        /// rather than the Selected event.
        /// </summary>
        protected MenuEntry CreateMenuEntryToggle(string szText, string szHelpText, int? iBumpDuration,
            EventHandler<MenuActionEventArgs<NO_TAG>> selectedFunction)
        {
            MenuEntry menuEntry = new MenuEntry(szText);
            AddToggleMenuEntry(menuEntry, szHelpText, iBumpDuration, selectedFunction);
            return menuEntry;
        }

        protected MenuEntryColumns CreateMenuEntryColumnsToggle(string szText, string szHelpText,
            float[] fColumns, eAlignHoriz[] alignHoriz,
            EventHandler<MenuActionEventArgs<NO_TAG>> selectedFunction)
        {
            return CreateMenuEntryColumnsToggle(szText, szHelpText, null, fColumns, alignHoriz, selectedFunction);
        }

        /// <summary>
        /// Column variant of CreateMenuEntryToggle; alignHoriz must hold at least as many items as
        /// fColumns.
        /// </summary>
        protected MenuEntryColumns CreateMenuEntryColumnsToggle(string szText, string szHelpText, int? iBumpDuration,
            float[] fColumns, eAlignHoriz[] alignHoriz,
            EventHandler<MenuActionEventArgs<NO_TAG>> selectedFunction)
        {
            MenuEntryColumns menuEntry = new MenuEntryColumns(szText);
            for (int i = 0; i < fColumns.Length; i++)
            {
                menuEntry.AddColumn(fColumns[i], alignHoriz[i]);
            }
            AddToggleMenuEntry(menuEntry, szHelpText, iBumpDuration, selectedFunction);
            return menuEntry;
        }

        /// <summary>
        /// SetForToggle is called only when a handler is given, so a null handler leaves the entry
        /// without toggle wiring; it is still appended.
        /// </summary>
        private void AddToggleMenuEntry(MenuEntry menuEntry, string szHelpText, int? iBumpDuration,
            EventHandler<MenuActionEventArgs<NO_TAG>> selectedFunction)
        {
            if (szHelpText != null)
            {
                menuEntry.HelpText = szHelpText;
            }
            if (selectedFunction != null)
            {
                menuEntry.SetForToggle(selectedFunction);
            }
            menuEntry.SetAllBumpDurations(iBumpDuration);
            menuEntries.Add(menuEntry);
        }

        /// <summary>
        /// The cast picks the overload that takes an event handler rather than the column
        /// overloads. The resulting entry has no Selected handler.
        /// </summary>
        protected MenuEntry CreateMenuEntry(string szText, string szHelpText)
        {
            return CreateMenuEntry(szText, szHelpText, (EventHandler<MenuActionEventArgs<NO_TAG>>)null);
        }

        protected MenuEntry CreateMenuEntry(string szText, string szHelpText,
            EventHandler<MenuActionEventArgs<NO_TAG>> selectedFunction)
        {
            return CreateMenuEntry(szText, szHelpText, null, selectedFunction);
        }

        /// <summary>
        /// Base case of the plain-entry factories; it builds the entry and appends it through
        /// AddMenuEntry.
        /// </summary>
        protected MenuEntry CreateMenuEntry(string szText, string szHelpText, int? iBumpDuration,
            EventHandler<MenuActionEventArgs<NO_TAG>> selectedFunction)
        {
            MenuEntry menuEntry = new MenuEntry(szText);
            AddMenuEntry(szHelpText, iBumpDuration, selectedFunction, menuEntry);
            return menuEntry;
        }

        protected MenuEntry CreateMenuEntryColumns(string szText, string szHelpText,
            float[] fColumns, eAlignHoriz[] alignHoriz)
        {
            return CreateMenuEntryColumns(szText, szHelpText, fColumns, alignHoriz, (EventHandler<MenuActionEventArgs<NO_TAG>>)null);
        }

        protected MenuEntry CreateMenuEntryColumns(string szText, string szHelpText,
            float[] fColumns, eAlignHoriz[] alignHoriz,
            EventHandler<MenuActionEventArgs<NO_TAG>> selectedFunction)
        {
            return CreateMenuEntryColumns(szText, szHelpText, null, fColumns, alignHoriz, selectedFunction);
        }

        /// <summary>
        /// Builds a column entry without inc/dec wiring and appends it; alignHoriz must hold at
        /// least as many items as fColumns.
        /// </summary>
        protected MenuEntry CreateMenuEntryColumns(string szText, string szHelpText, int? iBumpDuration,
            float[] fColumns, eAlignHoriz[] alignHoriz,
            EventHandler<MenuActionEventArgs<NO_TAG>> selectedFunction)
        {
            MenuEntryColumns menuEntry = new MenuEntryColumns(szText);
            for (int i = 0; i < fColumns.Length; i++)
            {
                menuEntry.AddColumn(fColumns[i], alignHoriz[i]);
            }
            AddMenuEntry(szHelpText, iBumpDuration, selectedFunction, menuEntry);
            return menuEntry;
        }

        /// <summary>
        /// Same tail as the other Add helpers. The help text is set only if non-null, the handler
        /// is subscribed only if non-null, then the bump duration is applied and the entry is
        /// appended.
        /// </summary>
        private void AddMenuEntry(string szHelpText, int? iBumpDuration,
            EventHandler<MenuActionEventArgs<NO_TAG>> selectedFunction, MenuEntry menuEntry)
        {
            if (szHelpText != null)
            {
                menuEntry.HelpText = szHelpText;
            }
            if (selectedFunction != null)
            {
                menuEntry.Selected += selectedFunction;
            }
            menuEntry.SetAllBumpDurations(iBumpDuration);
            menuEntries.Add(menuEntry);
        }

        /// <summary>
        /// Applies a style bundle. The entry MEB goes only to entries already in menuEntries, so
        /// call this after creating the entries. A null transition in the MUB keeps the current
        /// one, while the spacing factor is always overwritten.
        /// </summary>
        protected void SetMUB(MUB mub)
        {
            SetMEBOnAllEntries(mub.mebAllEntries);

            if (mub.transitionFunction != null)
            {
                transitionFunction = mub.transitionFunction;
            }

            if (mub.mebImageTitle != null)
            {
                meb = mub.mebImageTitle;
                if (meb.bSpriteOrTexture)
                {
                    // A sprite-based title image is created here and started with Play(true);
                    // Update then advances it each frame and DrawMenuTitleMeb draws it.
                    imageTitleSprite = meb.animatableSpriteDescriptor.CreateAnimatableSprite();
                    imageTitleSprite.Play(true);
                }
                else
                {
                    imageTitleTex = meb.tex;
                }
            }

            m_ExtraMenuEntrySpacingFactor = mub.fExtraMenuEntrySpacingFactor;
            bMebApplied = true;
        }

        /// <summary>
        /// Assigns the same MEB to every entry present now; entries created afterwards keep their
        /// own MebInfo. A non-null MebInfo makes ScaleForMenuEntry use its fMinWidth for touch
        /// widths.
        /// </summary>
        protected void SetMEBOnAllEntries(MEB meb)
        {
            foreach (MenuEntry menuEntry in MenuEntries)
            {
                menuEntry.MebInfo = meb;
            }
            bMebApplied = true;
        }

        /// <summary>
        /// Default slide transition. The title moves up 10 units per unit of transitionPosition.
        /// Entries and arrows slide right by transitionPosition squared times the logical screen
        /// width when leaving, and in from the left at half that scale when arriving. With position
        /// 0.5 and width 800 that is +200 leaving and -100 arriving.
        /// </summary>
        private static Vector2 DefaultTransitionFunction(ScreenState screenState, MenuGraphicType menuGraphicType,
                                                         float transitionPosition, int iItem, int iItemCount)
        {
            switch (menuGraphicType)
            {
                case MenuGraphicType.Title:
                    return new Vector2(0f, transitionPosition * -10f);

                case MenuGraphicType.Item:
                case MenuGraphicType.Arrows:
                    switch (screenState)
                    {
                        case ScreenState.TransitionOff:
                            return new Vector2((float)Math.Pow(transitionPosition, 2d), 0f) * VirtualScreen.Screen.LogicalScreenDims.X;

                        case ScreenState.TransitionOn:
                            return new Vector2(-(float)Math.Pow(transitionPosition, 2d), 0f) * VirtualScreen.Screen.LogicalScreenDims.X / 2f;

                        case ScreenState.Active:
                        case ScreenState.Hidden:
                            return Vector2.Zero;
                    }
                    // Reached for Item or Arrows with any other screen state; it falls through to
                    // the zero offset below.
                    break;
            }

            return Vector2.Zero;
        }

        protected IList<MenuEntry> MenuEntries
        {
            get { return menuEntries; }
        }

        /// <summary>
        /// Forwarded straight to the visibility state object, which owns the fading behaviour.
        /// </summary>
        protected bool AutoFadeOut
        {
            get { return m_MenuVisibilityState.AutoFadeOut; }
            set { m_MenuVisibilityState.AutoFadeOut = value; }
        }
        public MenuVerticalAlignment MenuVerticalAlignment { get { return menuVerticalAlignment; } }
        public bool DrawHitGrid { get { return drawHitGrid; } set { drawHitGrid = value; } }

        static MenuMovedBack menuBackCallback = null;
        /// <summary>
        /// Static, so one callback is shared by every menu screen. OnCancel calls it when
        /// CallGlobalCallbacks is true.
        /// </summary>
        public static MenuMovedBack GlobalMenuBackCallback { get { return menuBackCallback; } set { menuBackCallback = value; } }

        static MenuMovedUpOrDown menuUpDownCallback = null;
        /// <summary>
        /// Static and shared by all menus. The dispatcher fires it after Up, Down, UpPage or
        /// DownPage, subject to the checks in InputSummaryActionDispatch.
        /// </summary>
        public static MenuMovedUpOrDown GlobalMenuUpDownCallback { get { return menuUpDownCallback; } set { menuUpDownCallback = value; } }

        // This is used in particular settings forms - where when the back button pressed we want to go back to the menu
        // AND save the settings.. but for other menus - where the code will do it's own things - we still want the defaults
        // to be restored etc...
        public bool CallGlobalCallbacks { get { return callGlobalCallbacks; } set { callGlobalCallbacks = value; } }
        bool callGlobalCallbacks = true;

        /// <summary>
        /// When true, the menu is forced visible on the frame it becomes active again; see
        /// UpdateMenuStateAndProcessInvisibilityCheck.
        /// </summary>
        protected bool ShowMenuOnRegainingFocus { get { return m_bShowMenuOnRegainingFocus; } set { m_bShowMenuOnRegainingFocus = value; } }
        private bool m_bShowMenuOnRegainingFocus = true;

        protected float ExtraMenuEntrySpacingFactor 
        { 
            get { return m_ExtraMenuEntrySpacingFactor; } 
            set { m_ExtraMenuEntrySpacingFactor = value; } 
        }
        /// <summary>
        /// Textures for the scroll arrows drawn by DrawMenuEntryUpDownArrows. They are only used
        /// while the list is longer than ScrollWindow and scrolled away from an end.
        /// </summary>
        public void SetUpDownTextures(Texture2D p_texMenuUp, Texture2D p_texMenuDown)
        {
            menuUpTex = p_texMenuUp;
            menuDownTex = p_texMenuDown;
        }

        /// <summary>
        /// The spread is a factor of item height and is handed with both icons to every entry's
        /// Draw.
        /// </summary>
        public void SetDecIncTextures(Texture2D p_texDec, Texture2D p_texInc, float p_fIncDecSpread)
        {
            iconDec = p_texDec;
            iconInc = p_texInc;
            fIconIncDecSpread = p_fIncDecSpread;
        }

        // Buttons/keys that the menu should ignore when determining whether the menu has received input
        List<Buttons> IgnoreButtonsForMenu = new List<Buttons>();
        /// <summary>
        /// Keys skipped both by IsAMenuControlButtonPress and by the HELPMENUMAPPING checks, which
        /// receive these lists.
        /// </summary>
        List<Keys> IgnoreKeysForMenu = new List<Keys>();
        
        protected void ClearIgnoredButtons()
        {
            IgnoreButtonsForMenu.Clear();
        }
        /// <summary>
        /// Compiled only in DEBUG builds; it checks that a button appears in
        /// HELPMENUMAPPING.m_ButtonsMenusCareAbout.
        /// </summary>
        [System.Diagnostics.Conditional("DEBUG")]
        void AssertIgnoredButtonWillRegisterElsewhere(Buttons Button)
        {
            Debug.Assert(HELPMENUMAPPING.m_ButtonsMenusCareAbout.Contains(Button),
                "No point listing a button being ignored if it wasn't going to register anyway!");
        }
        protected void AddIgnoredButton(Buttons Button)
        {
            IgnoreButtonsForMenu.Add(Button);
        }
        protected void RemoveIgnoredButton(Buttons Button)
        {
            IgnoreButtonsForMenu.Remove(Button);
        }

        /// <summary>
        /// Compiled only in DEBUG builds; it checks that a key appears in
        /// HELPMENUMAPPING.m_KeysMenusCareAbout.
        /// </summary>
        [System.Diagnostics.Conditional("DEBUG")]
        void AssertIgnoredKeyWillRegisterElsewhere(Keys Key)
        {
            Debug.Assert(HELPMENUMAPPING.m_KeysMenusCareAbout.Contains(Key),
                "No point listing a key being ignored if it wasn't going to register anyway!");
        }
        protected void AddIgnoredKey(Keys Key)
        {
            IgnoreKeysForMenu.Add(Key);
        }
        protected void RemoveIgnoredKey(Keys Key)
        {
            IgnoreKeysForMenu.Remove(Key);
        }
        protected void ClearIgnoredKeys()
        {
            IgnoreKeysForMenu.Clear();
        }
        /// <summary>
        /// The pointer texture changes how DrawMenuEntries colours entries: all text is drawn
        /// unselected and without the left tick.
        /// </summary>
        public void SetPointer(Texture2D p_Pointer, float p_fPointerSize)
        {
            m_Pointer = p_Pointer;
            m_fPointerSize = p_fPointerSize;
        }

        /// <summary>
        /// Moves the window by the least amount needed to keep selectedEntry visible. With
        /// ScrollWindow 10, iScrollAmount 0 and selectedEntry 12, the second test sets
        /// iScrollAmount to 3, so entries 3 to 12 show. Selecting 1 afterwards sets it back to 1.
        /// </summary>
        void UpdateScrolling()
        {
            // Keep the selected entry on screen.
            if (selectedEntry < iScrollAmount)
            {
                iScrollAmount = selectedEntry;
            }//if
            
            if (selectedEntry >= iScrollAmount + ScrollWindow)
            {
                iScrollAmount = selectedEntry - ScrollWindow + 1;
            }//if
        }

        /// <summary>
        /// Selects iIndex and puts it near the middle of the window, clamped to the list. With 30
        /// entries, a window of 10 and index 27, the guess 22 is capped at 20. Index 3 gives -2,
        /// which becomes 0. When the list fits in the window, the maximum is negative, but a
        /// non-negative guess is capped at it and a negative guess is first raised to 0.
        /// </summary>
        public void SelectAndCenterScrollWindow(int iIndex)
        {
            int iMaxScrollValue = menuEntries.Count - ScrollWindow;

            int iScrollGuess = iIndex - (ScrollWindow / 2);

            selectedEntry = iIndex;

            // The lower bound is checked first, so a short list, whose maximum is negative, can
            // still end with a negative value when the guess is non-negative.
            if (iScrollGuess < 0)
            {
                iScrollGuess = 0;
            }
            else if (iScrollGuess > iMaxScrollValue)
            {
                iScrollGuess = iMaxScrollValue;
            }

            iScrollAmount = iScrollGuess;
        }

        /// <summary>
        /// Overload for callers that only need the yes/no answer.
        /// </summary>
        bool IsAMenuControlButtonPress(InputState input)
        {
            Buttons? triggeredTmp;
            PlayerIndex? triggerPlayerTmp;
            return IsAMenuControlButtonPress(input, out triggeredTmp, out triggerPlayerTmp);
        }
        /// <summary>
        /// Reports whether anything this frame should wake the menu. Buttons are checked first,
        /// then keys, then gestures. Only a button fills triggered. A key fills only the player,
        /// and any gesture reports PlayerIndex.One, so PreHandleInput can eat only gamepad buttons.
        /// </summary>
        bool IsAMenuControlButtonPress(InputState input, out Buttons? triggered, out PlayerIndex? triggerPlayer)
        {
            triggered = null;
            triggerPlayer = null;
            PlayerIndex playerIndex;
            // Generate action if required...
            foreach (Buttons button in HELPMENUMAPPING.m_ButtonsMenusCareAbout)
            {
                if (input.IsNewButtonPress(button, ControllingPlayer, out playerIndex))
                {
                    if (!IgnoreButtonsForMenu.Contains(button))
                    {
                        triggered = button;
                        triggerPlayer = playerIndex;
                        return true;
                    }
                }
            }

            foreach (Keys key in HELPMENUMAPPING.m_KeysMenusCareAbout)
            {
                if (input.IsNewKeyPress(key, ControllingPlayer, out playerIndex))
                {
                    if (!IgnoreKeysForMenu.Contains(key))
                    {
                        triggerPlayer = playerIndex;
                        return true;
                    }
                }
            }

            // allow menu screen to respond to any gestures.
            if (input.Gestures.Count > 0)
            {
                triggerPlayer = PlayerIndex.One;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Case-insensitive substring test done by lowercasing both strings; automation uses it to
        /// match entry text.
        /// </summary>
        private bool StringContainsStringI(string szText, string szFind)
        {
            string szTextLower = szText.ToLower();
            string szFindLower = szFind.ToLower();
            return szTextLower.Contains(szFindLower);
        }

        /// <summary>
        /// Builds the frame's input actions. A menu-relevant press that arrives while the menu is
        /// invisible only makes it visible; any later input while invisible is ignored. Otherwise
        /// the method adds navigation actions, at most one of select, inc/dec or back, any
        /// automation action and tap actions. It can return early after a scroll tap.
        /// </summary>
        void PreHandleInput(InputState input)
        {
            m_InputSummary.Clear();
            m_InputSummary.InputState = input;

            PlayerIndex playerIndex;
            Buttons? triggered = null;
            PlayerIndex? triggerPlayer = null;
            if (IsAMenuControlButtonPress(input, out triggered, out triggerPlayer))
            {
                // Make the menu visible...
                MenuVisibilityState prevMenuVisibilityState = m_MenuVisibilityState.GetState();
                // Any menu-relevant press resets the state to Visible, including while already
                // visible, and the state object is given that reset.
                m_MenuVisibilityState.SetState(MenuVisibilityState.Visible);

                // Don't eat the kb presses here YET - 
                // of interest is eating the mouse button, but that is another matter.
                if (prevMenuVisibilityState == MenuVisibilityState.Invisible)
                {
                    // Eat the triggering button so that it doesn't cause any unintensional results
                    // e.g. in Demo 13 to stop the ship from flying forwards before the player can read the menu.
                    if (triggered != null)
                    {
                        // triggerPlayer is always set together with triggered in
                        // IsAMenuControlButtonPress, so Value is available here.
                        input.EatButtonPress(triggerPlayer.Value, triggered.Value);
                    }

                    // Returning here means the press that woke the menu produces no menu action on
                    // this frame.
                    return;
                }
            }

            // if the menu isn't visible, then don't allow native input through to the menu
            // because, after all, you can't see it.
            if (m_MenuVisibilityState.GetState() == MenuVisibilityState.Invisible) { return; }

            // Every action built from pad or keyboard is tagged NonTouch, which makes the
            // dispatcher turn the selection highlight back on.
            const InputDeviceType createdByInputDeviceType = InputDeviceType.NonTouch;

            {
                // Add menu up if appropriate...
                if (HELPMENUMAPPING.IsMenuUp(input, IgnoreButtonsForMenu, IgnoreKeysForMenu,
                    ControllingPlayer, out playerIndex))
                {
                    m_InputSummary.InputActions.Add(
                        new InputAction(InputActionType.Up, playerIndex, createdByInputDeviceType));
                }

                // Add menu page up if appropriate...
                if (HELPMENUMAPPING.IsMenuUpPage(input, IgnoreButtonsForMenu, IgnoreKeysForMenu,
                    ControllingPlayer, out playerIndex))
                {
                    m_InputSummary.InputActions.Add(
                        new InputAction(InputActionType.UpPage, playerIndex, createdByInputDeviceType));
                }

                // Add menu down if appropriate...
                if (HELPMENUMAPPING.IsMenuDown(input, IgnoreButtonsForMenu, IgnoreKeysForMenu,
                    ControllingPlayer, out playerIndex))
                {
                    m_InputSummary.InputActions.Add(
                        new InputAction(InputActionType.Down, playerIndex, createdByInputDeviceType));
                }

                // Add menu page down if appropriate...
                if (HELPMENUMAPPING.IsMenuDownPage(input, IgnoreButtonsForMenu, IgnoreKeysForMenu,
                    ControllingPlayer, out playerIndex))
                {
                    m_InputSummary.InputActions.Add(
                        new InputAction(InputActionType.DownPage, playerIndex, createdByInputDeviceType));
                }

                // Select and the inc/dec/back checks form one else-if chain, so at most one of
                // them is added per frame, in this priority order. The four up/down checks above
                // are independent and can all add actions.
                if (HELPMENUMAPPING.IsMenuSelect(input, IgnoreButtonsForMenu, IgnoreKeysForMenu,
                    ControllingPlayer, out playerIndex))
                {
                    m_InputSummary.InputActions.Add(
                        new InputAction(InputActionType.Select, selectedEntry, playerIndex, createdByInputDeviceType));
                }
                //We need to put this before the left/right arrow functions and using elseif, so that the buttons don't get confused:
                else if (HELPMENUMAPPING.IsMenuRightSmall(input, IgnoreButtonsForMenu, IgnoreKeysForMenu,
                        ControllingPlayer, out playerIndex))
                {
                    m_InputSummary.InputActions.Add(
                      new InputAction(InputActionType.IncSmall, selectedEntry, playerIndex, createdByInputDeviceType));
                }
                else if (HELPMENUMAPPING.IsMenuLeftSmall(input, IgnoreButtonsForMenu, IgnoreKeysForMenu,
                    ControllingPlayer, out playerIndex))
                {
                    m_InputSummary.InputActions.Add(
                        new InputAction(InputActionType.DecSmall, selectedEntry, playerIndex, createdByInputDeviceType));
                }
                else if (HELPMENUMAPPING.IsMenuRightMedium(input, IgnoreButtonsForMenu, IgnoreKeysForMenu,
                        ControllingPlayer, out playerIndex))
                {
                    m_InputSummary.InputActions.Add(
                        new InputAction(InputActionType.IncMedium, selectedEntry, playerIndex, createdByInputDeviceType));
                }
                else if (HELPMENUMAPPING.IsMenuLeftMedium(input, IgnoreButtonsForMenu, IgnoreKeysForMenu,
                    ControllingPlayer, out playerIndex))
                {
                    m_InputSummary.InputActions.Add(
                        new InputAction(InputActionType.DecMedium, selectedEntry, playerIndex, createdByInputDeviceType));
                }
                else if (HELPMENUMAPPING.IsMenuRightLarge(input, IgnoreButtonsForMenu, IgnoreKeysForMenu,
                        ControllingPlayer, out playerIndex))
                {
                    m_InputSummary.InputActions.Add(
                        new InputAction(InputActionType.IncLarge, selectedEntry, playerIndex, createdByInputDeviceType));
                }
                else if (HELPMENUMAPPING.IsMenuLeftLarge(input, IgnoreButtonsForMenu, IgnoreKeysForMenu,
                    ControllingPlayer, out playerIndex))
                {
                    m_InputSummary.InputActions.Add(
                        new InputAction(InputActionType.DecLarge, selectedEntry, playerIndex, createdByInputDeviceType));
                }
                else if (HELPMENUMAPPING.IsMenuCancel(input, IgnoreButtonsForMenu, IgnoreKeysForMenu,
                    ControllingPlayer, out playerIndex))
                {
                    m_InputSummary.InputActions.Add(
                        new InputAction(InputActionType.Back, playerIndex, createdByInputDeviceType));
                }
            }

            // Automation hooks are static. A non-null chosen string selects the first entry whose
            // text contains it, ignoring case, and a back request is honoured only when no entry
            // was chosen this frame.
            bool bAutomationSelectedEntry = false;
            if (AutomationMenuItemChosen != null)
            {
                string strMenuChosenTo = AutomationMenuItemChosen();
                if (strMenuChosenTo != null)
                {
                    for (int i = 0; i < MenuEntries.Count; i++)
                    {
                        MenuEntry me = MenuEntries[i];
                        if (StringContainsStringI(me.Text, strMenuChosenTo))
                        {
                            m_InputSummary.InputActions.Add(
                                new InputAction(InputActionType.Select, i, PlayerIndex.One, InputDeviceType.NonTouch));
                            bAutomationSelectedEntry = true;
                            break;
                        }
                    }

                }
            }
            if (!bAutomationSelectedEntry && AutomationMenuBack != null)
            {
                if (AutomationMenuBack())
                {
                    m_InputSummary.InputActions.Add(
                        new InputAction(InputActionType.Back, m_InputSummary, PlayerIndex.One, InputDeviceType.NonTouch));
                }
            }

            // Each tap is converted to logical coordinates and hit-tested against the visible
            // entries. For each entry the main area is checked first, then the right arrow strip,
            // then the left. The first hit adds one Touch action and stops the entry loop.
            int iItemSelected;
            // allow menu screen to respond to any gestures.
            foreach (GestureSample gesture in input.Gestures)
            {
                if (gesture.GestureType == GestureType.Tap)
                {
                    Vector2 vLogicalPos = VirtualScreen.Screen.ScreenToLogicalPos(gesture.Position);
                    Point gesturePoint = new Point((int)vLogicalPos.X, (int)vLogicalPos.Y);

                    int iMinVisible;
                    int iMaxVisible;
                    CalculateFirstAndLastVisibleEntries(out iMinVisible, out iMaxVisible);
                    for (iItemSelected = iMinVisible; iItemSelected <= iMaxVisible; iItemSelected++)
                    {
                        Rectangle rTouchArea = TouchAreaForMenuEntry(iItemSelected);
                        Rectangle rLeftTouchArea = TouchAreaForMenuEntryLeftArrow(iItemSelected);
                        Rectangle rRightTouchArea = TouchAreaForMenuEntryRightArrow(iItemSelected);
                        // Do various hit testing upon the various rectangles drawn
                        if (rTouchArea.Contains(gesturePoint))
                        {
                            m_InputSummary.InputActions.Add(
                                new InputAction(InputActionType.Select,
                                                iItemSelected, PlayerIndex.One,
                                                InputDeviceType.Touch));
                            break; // no need to process the touch on any other menu items, or the buttons...
                        }
                        else if (rRightTouchArea.Contains(gesturePoint))
                        {
                            m_InputSummary.InputActions.Add(
                                new InputAction(InputActionType.IncSmall,
                                                iItemSelected, PlayerIndex.One,
                                                InputDeviceType.Touch));
                            break; // no need to process the touch on any other menu items, or the buttons...
                        }
                        else if (rLeftTouchArea.Contains(gesturePoint))
                        {
                            m_InputSummary.InputActions.Add(
                                new InputAction(InputActionType.DecSmall,
                                                iItemSelected, PlayerIndex.One,
                                                InputDeviceType.Touch));
                            break; // no need to process the touch on any other menu items, or the buttons...
                        }
                    }

                    // if more than a screen's worth of items, add scroll entries at the extremeties
                    if (MenuEntries.Count > ScrollWindow)
                    {
                        // Add scroll up when required
                        int entryHeight = (int)GetMenuEntryHeight();
                        if (iMinVisible > 0)
                        {
                            Rectangle menuUpTap = new Rectangle((int)Area.X,
                                (int)GetTopYPositionForOnScreenEntry(iMinVisible) - entryHeight,
                                (int)Area.Width, entryHeight);
                            if (menuUpTap.Contains(gesturePoint))
                            {
                                iScrollAmount--;
                                // A scroll tap moves the window by one entry and returns, so any
                                // remaining gestures in this frame are not processed.
                                return;
                            }
                        }

                        // Add scroll down when required
                        if (iMaxVisible < MenuEntries.Count - 1)
                        {
                            Rectangle menuDownTap = new Rectangle((int)Area.X,
                                (int)GetTopYPositionForOnScreenEntry(iMaxVisible) + entryHeight,
                                (int)Area.Width, entryHeight);
                            if (menuDownTap.Contains(gesturePoint))
                            {
                                iScrollAmount++;
                                return;
                            }
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Main tap rectangle of an entry, one spaced entry height tall at the entry's on-screen
        /// top. Its width comes from ScaleForMenuEntry: the MEB minimum width when one is set,
        /// otherwise the text width. Left alignment starts it at Area.Left.
        /// </summary>
        Rectangle TouchAreaForMenuEntry(int menuEntryIndex)
        {
            // For centred text the rectangle starts at minus half the entry width, so centred hit
            // areas are based on an origin at x = 0; right-aligned text ends at x = 0, where
            // MenuEntryScreenLeftEntry draws it.
            float left = 0f;
            float entrySize = ScaleForMenuEntry(menuEntryIndex);
            switch (alignHorizFont)
            {
                case eAlignHoriz.Center:
                    left = -entrySize / 2f;
                    break;

                case eAlignHoriz.Left:
                    left = Area.Left;
                    break;

                case eAlignHoriz.Right:
                    left = -entrySize;
                    break;

                default:
                    break;
            }

            Rectangle touchArea = new Rectangle((int)left, (int)GetTopYPositionForOnScreenEntry(menuEntryIndex),
                    (int)entrySize, (int)GetMenuEntryHeight());
            return touchArea;
        }

        /// <summary>
        /// Left strip of an entry. The rectangle starts at Area.Left, and the variable named width
        /// holds the x of the entry's left edge, so the real width is that edge minus Area.Left.
        /// With Center and entrySize 200 it runs from Area.Left to -100, and with Left alignment
        /// its width is 0.
        /// </summary>
        Rectangle TouchAreaForMenuEntryLeftArrow(int menuEntryIndex)
        {
            float left, right, top = 0f;
            float width;
            right = Area.Left;
            width = 0f;
            float entrySize = ScaleForMenuEntry(menuEntryIndex);

            switch (alignHorizFont)
            {
                case eAlignHoriz.Center:
                    width = -entrySize / 2f;
                    break;

                case eAlignHoriz.Left:
                    width = Area.Left;
                    break;

                case eAlignHoriz.Right:
                    width = -entrySize;
                    break;

                default:
                    break;
            }

            left = right;
            top = GetTopYPositionForOnScreenEntry(menuEntryIndex);

            Rectangle touchArea = new Rectangle((int)left, (int)top, (int)(width - left), (int)GetMenuEntryHeight());
            return touchArea;
        }

        /// <summary>
        /// Right strip of an entry. The variable named width holds the x where the entry ends, and
        /// the rectangle runs from there to Area.Right. With Center and entrySize 200 it spans 100
        /// to Area.Right, and with Left alignment it spans Area.Left + 200 to Area.Right.
        /// </summary>
        Rectangle TouchAreaForMenuEntryRightArrow(int menuEntryIndex)
        {
            float left, right;
            float width;
            left = Area.Right;
            width = 0f;
            float entrySize = ScaleForMenuEntry(menuEntryIndex);

            switch (alignHorizFont)
            {
                case eAlignHoriz.Center:
                    width = entrySize / 2f;
                    break;

                case eAlignHoriz.Left:
                    width = Area.Left + entrySize;
                    break;

                case eAlignHoriz.Right:
                    left = Area.Right;
                    break;

                default:
                    break;
            }

            // With Right alignment width stays 0, so the rectangle spans from x = 0, where the
            // entry ends, to Area.Right.
            right = left;

            Rectangle touchArea = new Rectangle((int)width, (int)GetTopYPositionForOnScreenEntry(menuEntryIndex), (int)(right - width), (int)GetMenuEntryHeight());
            return touchArea;
        }

        /// <summary>
        /// Use this to get the width of say, something to the right of the menu, for example
        /// the options portion of a high score.  Feed this function with the same height value
        /// to mimimize any text warping.
        /// </summary>
        /// <param name="fAssumedTextHeight"></param>
        /// <returns></returns>
        public float FindLargestMenuEntryWidth(float fAssumedTextHeight)
        {
            // Stays 0 for an empty menu; every entry is measured with the shared MenuEntry.Font at
            // the caller's height, not at menuEntryHeight.
            float fLargestMenuEntry = 0f;
            float fTempWidth;

            foreach (MenuEntry menuEntry in MenuEntries)
            {
                fTempWidth = CTextManager.textManager.StringLengthFromHeight(menuEntry.Text, MenuEntry.Font, fAssumedTextHeight); // measuring functions are zero based.
                if (fTempWidth > fLargestMenuEntry)
                {
                    fLargestMenuEntry = fTempWidth;
                }
            }

            return fLargestMenuEntry;
        }

        /// <summary>
        /// Sealed so that the order is fixed: the summary is always filled before it is handled.
        /// Subclasses customise HandleInputSummary instead, which can also be fed a summary built
        /// elsewhere.
        /// </summary>
        public sealed override void HandleInput(InputState input)
        {
            PreHandleInput(input);
            HandleInputSummary(m_InputSummary);
        }

        /// <summary>
        /// Processes the actions in order, skipping those already flagged as processed. Back calls
        /// OnCancel even with no entries; every other action needs at least one entry. Medium
        /// actions go to the Large handlers and Large actions to the Huge handlers. Each dispatched
        /// action also sets the selection display from its device type, so the last one wins.
        /// </summary>
        void InputSummaryActionDispatch(InputSummary inputSummary)
        {
            bool fireUpDownCallback = false;

            foreach (InputAction action in inputSummary.InputActions)
            {

                if (!action.bProcessedFlag)
                {
                    // back always acts as cancel, even if there are no menu items in this menu.
                    if (action.InputActionType == InputActionType.Back)
                    {
                        OnCancel();
                    }
                    else if (MenuEntries.Count > 0)
                    {
                        switch (action.InputActionType)
                        {
                            case InputActionType.Select:
                                OnSelectEntry((int)action.InputActionObject, action.PlayerIndex, action.inputDeviceType);
                                break;

                            case InputActionType.DecSmall:
                                OnSmallDecreaseEntry((int)action.InputActionObject, action.PlayerIndex, action.inputDeviceType);
                                break;

                            case InputActionType.IncSmall:
                                OnSmallIncreaseEntry((int)action.InputActionObject, action.PlayerIndex, action.inputDeviceType);
                                break;


                            case InputActionType.DecMedium:
                                OnLargeDecreaseEntry((int)action.InputActionObject, action.PlayerIndex, action.inputDeviceType);
                                break;

                            case InputActionType.IncMedium:
                                OnLargeIncreaseEntry((int)action.InputActionObject, action.PlayerIndex, action.inputDeviceType);
                                break;


                            case InputActionType.DecLarge:
                                OnHugeDecreaseEntry((int)action.InputActionObject, action.PlayerIndex, action.inputDeviceType);
                                break;

                            case InputActionType.IncLarge:
                                OnHugeIncreaseEntry((int)action.InputActionObject, action.PlayerIndex, action.inputDeviceType);
                                break;

                            case InputActionType.Up:
                                // Up and Down wrap around: with 5 entries, Up from 0 gives 4 and
                                // Down from 4 gives 0.
                                selectedEntry--;
                                if (selectedEntry < 0)
                                    selectedEntry = menuEntries.Count - 1;
                                fireUpDownCallback = true;
                                break;

                            case InputActionType.Down:
                                selectedEntry++;
                                if (selectedEntry >= menuEntries.Count)
                                    selectedEntry = 0;
                                fireUpDownCallback = true;
                                break;

                            // Page moves clamp instead of wrapping: with 25 entries and a window
                            // of 10, UpPage from 4 gives 0 and DownPage from 20 gives 24.
                            case InputActionType.UpPage:
                                selectedEntry -= ScrollWindow;
                                if (selectedEntry < 0)
                                    selectedEntry = 0;
                                fireUpDownCallback = true;
                                break;

                            case InputActionType.DownPage:
                                selectedEntry += ScrollWindow;
                                if (selectedEntry >= menuEntries.Count)
                                    selectedEntry = menuEntries.Count - 1;
                                fireUpDownCallback = true;
                                break;

                            case InputActionType.Gesture:
                            default:
                                break;
                        }
                        SpecifyCreatedInputDeviceType(action.inputDeviceType);
                    }
                }
                // This runs once per action, including ones that were skipped; the up/down flag
                // is reset when it fires, so the callback fires once per move.
                UpdateScrolling();
                if (fireUpDownCallback)
                {
                    fireUpDownCallback = false;
                    bool allowFire = true;
                    // The callback is held back when the first entry is the spacer used for taller
                    // menus or is empty, or when there is at most one entry. menuEntries[0] is
                    // safe here because the flag is only set when the list is not empty.
                    if (HELPGENERIC.StringsAreIdenticalI(menuEntries[0].Text, MyStrings.SpaceBlockingEntryForTallerMenu))
                        allowFire = false;
                    if (HELPGENERIC.StringsAreIdenticalI(menuEntries[0].Text, string.Empty))
                        allowFire = false;
                    if (menuEntries.Count <= 1)
                        allowFire = false;
                    if (allowFire && CallGlobalCallbacks)
                    {
                        if (menuUpDownCallback != null)
                            menuUpDownCallback();
                    }
                }
            }
        }

        /// <summary>
        /// Dispatches the actions first so that selectedEntry and scrolling are updated, then hands
        /// the raw InputState to the base screen's HandleInput.
        /// </summary>
        public virtual void HandleInputSummary(InputSummary InputSummary)
        {
            InputSummaryActionDispatch(InputSummary);

            // Note: In this case, simply pass the same information onwards, minus the (possibly) new selectedEntryIndex
            base.HandleInput(InputSummary.InputState);
        }

        /// <summary>
        /// Static hook shared by all menus. PreHandleInput calls it once per frame and selects the
        /// first entry whose text contains the returned string; null means no choice.
        /// </summary>
        public static AutomationMenuItemChosenCallback m_AutomationMenuItemChosenCallback = null;
        public static AutomationMenuItemChosenCallback AutomationMenuItemChosen { get { return m_AutomationMenuItemChosenCallback; } set { m_AutomationMenuItemChosenCallback = value; } }

        /// <summary>
        /// Returning true makes PreHandleInput add a Back action, unless an automation select was
        /// already added that frame.
        /// </summary>
        public delegate bool AutomationMenuBackCallback();
        public delegate string AutomationMenuItemChosenCallback();
        static AutomationMenuBackCallback automationMenuBack = null;
        public static AutomationMenuBackCallback AutomationMenuBack { get { return automationMenuBack; } set { automationMenuBack = value; } }

        /// <summary>
        /// Handles a menu item being selected by calling its Selected event. This
        /// method can be overridden to change the behavior of selecting a menu 
        /// entry.
        /// </summary>
        protected virtual void OnSelectEntry(int entryIndex, PlayerIndex playerIndex, InputDeviceType inputDeviceType)
        {
            // The index comes from the action: selectedEntry for pad and keyboard, the tapped slot
            // for touch, or the matched index for automation.
            if (MenuEntries.Count == 0)
                return;

            menuEntries[entryIndex].OnSelectEntry(entryIndex, playerIndex, inputDeviceType);
        }

        /// <summary>
        /// Handles a menu item being increased or decreased by a small step. These
        /// methods can be overridden to change the behavior of changing a menu 
        /// entry.
        /// </summary>
        protected virtual void OnSmallIncreaseEntry(int entryIndex,
                                                    PlayerIndex playerIndex,
                                                    InputDeviceType inputDeviceType)
        {
            // Same empty-list guard as the other handlers; the entry itself decides what a small
            // increase means.
            if (MenuEntries.Count == 0)
                return;

            menuEntries[entryIndex].OnSmallIncreaseEntry(entryIndex, playerIndex, inputDeviceType);
        }
        protected virtual void OnSmallDecreaseEntry(int entryIndex,
                                                    PlayerIndex playerIndex,
                                                    InputDeviceType inputDeviceType)
        {
            if (MenuEntries.Count == 0)
                return;

            menuEntries[entryIndex].OnSmallDecreaseEntry(entryIndex, playerIndex, inputDeviceType);
        }

        /// <summary>
        /// Handles a menu item being increased or decreased by a large step. These
        /// methods can be overridden to change the behavior of changing a menu 
        /// entry.
        /// </summary>
        protected virtual void OnLargeIncreaseEntry(int entryIndex,
                                                    PlayerIndex playerIndex,
                                                    InputDeviceType inputDeviceType)
        {
            // Reached from IncMedium actions, not from IncLarge.
            if (MenuEntries.Count == 0)
                return;

            menuEntries[entryIndex].OnLargeIncreaseEntry(entryIndex, playerIndex, inputDeviceType);
        }
        protected virtual void OnLargeDecreaseEntry(int entryIndex,
                                                    PlayerIndex playerIndex,
                                                    InputDeviceType inputDeviceType)
        {
            if (MenuEntries.Count == 0)
                return;

            menuEntries[entryIndex].OnLargeDecreaseEntry(entryIndex, playerIndex, inputDeviceType);
        }


        /// <summary>
        /// Reached from IncLarge actions, which come from HELPMENUMAPPING.IsMenuRightLarge.
        /// </summary>
        protected virtual void OnHugeIncreaseEntry(int entryIndex,
                                                    PlayerIndex playerIndex,
                                                    InputDeviceType inputDeviceType)
        {
            if (MenuEntries.Count == 0)
                return;

            menuEntries[entryIndex].OnHugeIncreaseEntry(entryIndex, playerIndex, inputDeviceType);
        }
        protected virtual void OnHugeDecreaseEntry(int entryIndex,
                                                    PlayerIndex playerIndex,
                                                    InputDeviceType inputDeviceType)
        {
            if (MenuEntries.Count == 0)
                return;

            menuEntries[entryIndex].OnHugeDecreaseEntry(entryIndex, playerIndex, inputDeviceType);
        }

        /// <summary>
        /// Handles the user backing out of the menu, calling the global back callback
        /// when global callbacks are enabled.
        /// </summary>
        protected override void OnCancel()
        {
            // The shared back callback runs before the base screen's cancel handling.
            if (CallGlobalCallbacks)
            {
                if (menuBackCallback != null)
                    menuBackCallback();
            }

            base.OnCancel();
        }

        /// <summary>
        /// Width used for touch rectangles: an entry with MEB info uses its fMinWidth, so an
        /// image-backed entry can be wider than its text.
        /// </summary>
        float ScaleForMenuEntry(int index)
        {
            if (menuEntries[index].MebInfo != null)
            {
                return menuEntries[index].MebInfo.fMinWidth;
            }
            else
            {
                return menuEntries[index].TextWidth();
            }
        }

        /// <summary>
        /// Touch input hides the selection highlight and pad or keyboard input shows it again;
        /// other device types leave it unchanged.
        /// </summary>
        public override void SpecifyCreatedInputDeviceType(InputDeviceType createdByInputDeviceType)
        {
            switch (createdByInputDeviceType)
            {
                case InputDeviceType.Touch:
                    ShowSelection = false;
                    break;
                case InputDeviceType.NonTouch:
                    ShowSelection = true;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Detects focus edges by comparing IsActive with the previous frame. Gaining focus
        /// unpauses the visibility timer and, if ShowMenuOnRegainingFocus is set, forces the menu
        /// visible; losing focus pauses the timer. The state is then advanced by this frame's time.
        /// </summary>
        private void UpdateMenuStateAndProcessInvisibilityCheck(GameTime gameTime)
        {
            // Show the menu again when it regains focus, and pause its visibility timing when it loses focus.
            if (!wasActive && IsActive)
            {
                // Make the menu appear on regaining focus - we can afford to do this because it is the only menu
                // visible and for most games that menu needs to appear over the top of anything else.
                if (ShowMenuOnRegainingFocus)
                {
                    m_MenuVisibilityState.SetState(MenuVisibilityState.Visible);
                }

                m_MenuVisibilityState.Unpause();
            }
            else if (wasActive && !IsActive)
            {
                m_MenuVisibilityState.Pause();
            }

            // Stored before Update so that the next frame compares against this frame's IsActive.
            wasActive = IsActive;

            m_MenuVisibilityState.Update(gameTime);
        }
        /// <summary>
        /// The base update runs first, so IsActive is current before the focus-edge check and
        /// before entries are told whether they are selected.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            UpdateMenuStateAndProcessInvisibilityCheck(gameTime);

            // The info glyph follows the menu's own fade alpha.
            this.InfoGlyphAlpha = m_MenuVisibilityState.GetInfo().fMenuAlpha;

            // Update each nested MenuEntry object.
            if (imageTitleSprite != null) { imageTitleSprite.Update(gameTime.ElapsedGameTime); }

            // Every entry is updated, not only the visible ones. An entry counts as selected only
            // while the highlight is shown, the screen is active and it is selectedEntry.
            for (int i = 0; i < menuEntries.Count; i++)
            {
                bool isSelected;
                
                if (!ShowSelection)
                    isSelected = false;
                else
                    isSelected = IsActive && (i == selectedEntry);
                
                menuEntries[i].Update(isSelected, gameTime);
            }
        }

        /// <summary>
        /// Shares logic between drawing and input touch servicing - so we know what goes on the screen from
        /// any perspective.
        /// </summary>
        /// <param name="iLowestOnScreen"></param>
        /// <param name="iHighestOnScreen"></param>
        private void CalculateFirstAndLastVisibleEntries(out int iLowestOnScreen, out int iHighestOnScreen)
        {
            // With 25 entries, a window of 10 and iScrollAmount 3 this gives 3 to 12. An empty
            // list gives 0 to -1, so loops over the range do nothing.
            if (MenuEntries.Count <= ScrollWindow)
            {
                iLowestOnScreen = 0;
                iHighestOnScreen = MenuEntries.Count - 1;
            }
            else
            {
                iLowestOnScreen = iScrollAmount;
                iHighestOnScreen = iScrollAmount + ScrollWindow - 1;
            }
        }
        
        /// <summary>
        /// With a spacing factor of 1.5 and menuEntryHeight 40, each slot is 60 units tall.
        /// </summary>
        float GetMenuEntryHeight()
        {
            return ExtraMenuEntrySpacingFactor * menuEntryHeight;
        }

        /// <summary>
        /// This is the main function for figuring out where menu entriees should render.
        /// </summary>
        /// <param name="entryIndex"></param>
        /// <returns></returns>
        private float GetTopYPositionForMenuEntry(int entryIndex)
        {
            float top = 0f;
            float areaTop = Area.Top;
            areaTop += fMenuTitleAreaHeight;

            if (menuVerticalAlignment == MenuVerticalAlignment.Top)
            {
                top = areaTop;
            }
            else if (MenuVerticalAlignment == MenuVerticalAlignment.Center)
            {
                if (MenuEntries.Count > 0) // Must not be zero else maths is NaN.
                {
                    int iVisibleItemsOnScreen = Math.Min(ScrollWindow, menuEntries.Count);

                    // With 4 visible entries, 40-unit slots, a title area of 80 and a margin of
                    // 20: -80, then +40, then -10, giving -50, so slot 1 sits at -10.
                    top = -0.5f * GetMenuEntryHeight() * iVisibleItemsOnScreen;
                    top += fMenuTitleAreaHeight / 2f;

                    float fBottomMargin = BottomMargin == null ? MenuEntry.HelpTextHeightForAllEntries : BottomMargin.Value;
                    top -= fBottomMargin/2f;

                    // The static flag is only ever set here, once, when the centred block would
                    // start above the title area. Being static, it is shared by all menus.
                    if (top < areaTop)
                    {
                        if (!ExitingTooTall)
                        {
                            ExitingTooTall = true;
                        }
                    }
                }
            }

            return top + entryIndex * GetMenuEntryHeight();
        }
        static bool ExitingTooTall = false;

        /// <summary>
        /// Top position for an entry given by its index in the whole list, taking the scrolling into account.
        /// </summary>
        private float GetTopYPositionForOnScreenEntry(int entryIndex)
        {
            int iLowestOnScreen;
            int iHighestOnScreen;
            CalculateFirstAndLastVisibleEntries(out iLowestOnScreen, out iHighestOnScreen);
            return GetTopYPositionForMenuEntry(entryIndex - iLowestOnScreen);
        }


        /// <summary>
        /// Left alignment anchors text at Area.Left; Right and Center anchor at x = 0, the same
        /// origin the touch rectangles use.
        /// </summary>
        float MenuEntryScreenLeftEntry(eAlignHoriz alignHorizFont)
        {
            float left = 0f;

            switch (alignHorizFont)
            {
                case eAlignHoriz.Left:
                    left = Area.Left;
                    break;

                case eAlignHoriz.Right:
                    break;

                case eAlignHoriz.Center:
                    break;

                default:
                    break;
            }

            return left;
        }


        /// <summary>
        /// The entries must be drawn first, because DrawMenuEntries begins the sprite batch that
        /// the arrows use and DrawMenuTitleArea later ends.
        /// </summary>
        private void DrawLineItemsAndArrows(eAlignHoriz alignHorizFont, SpriteBatch spriteBatch)
        {
            DrawMenuEntries(spriteBatch, alignHorizFont);
            DrawMenuEntryUpDownArrows(spriteBatch, alignHorizFont);
        }

        /// <summary>
        /// Draws each menu entry in the menu.
        /// </summary>
        void DrawMenuEntries(SpriteBatch spriteBatch, eAlignHoriz alignHorizFont)
        {
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);

            int iLowestOnScreen;
            int iHighestOnScreen;
            CalculateFirstAndLastVisibleEntries(out iLowestOnScreen, out iHighestOnScreen);
            int i;
            for (i = iLowestOnScreen; i <= iHighestOnScreen; i++)
            {
                MenuEntry menuEntry = menuEntries[i];
                bool isSelected;

                if (!ShowSelection)
                    isSelected = false;
                else
                    isSelected = IsActive && (i == selectedEntry);

                Color color;
                bool tickOnLeft = false;
                if (m_Pointer != null)
                {
                    // we will end up drawing the graphic and we will always draw the text in the unselected state.
                    color = FontColorMenuEntryUnselected;
                    tickOnLeft = false;
                }
                else
                {
                    color = isSelected ? FontColorMenuEntrySelected : FontColorMenuEntryUnselected;
                    tickOnLeft = true;
                }

                Vector2 vMenuEntryBaselinePosition = new Vector2();
                // X pos for entry general area - from left to right of the screen.
                vMenuEntryBaselinePosition.X = MenuEntryScreenLeftEntry(alignHorizFont);
                // Y pos for actual menu entries
                vMenuEntryBaselinePosition.Y = GetTopYPositionForMenuEntry(i - iLowestOnScreen);

                float entryHeight = GetMenuEntryHeight();

                // Centres the text in its spaced slot: a 60-unit slot with 40-unit text moves the
                // baseline down by 10.
                vMenuEntryBaselinePosition.Y += (entryHeight - menuEntryHeight) / 2f;

                // The transition gets the slot number and the visible count, so a custom function
                // can stagger entries.
                Vector2 vTransitionOffset = transitionFunction(ScreenState, MenuGraphicType.Item, TransitionPosition, i - iLowestOnScreen, iHighestOnScreen - iLowestOnScreen + 1);
                vMenuEntryBaselinePosition += vTransitionOffset;

                menuEntry.SetScale(menuEntryHeight);

                // The spacer entry still takes up a slot and can be selected, but it is never
                // drawn.
                if (menuEntry.Text != MyStrings.SpaceBlockingEntryForTallerMenu)
                {
                    menuEntry.Draw(this.ScreenManager, Area,
                        vMenuEntryBaselinePosition, color, GetTotalAlpha(),
                         alignHorizFont, isSelected, tickOnLeft,
                        iconInc, iconDec, fIconIncDecSpread);
                }

            }
        }


        /// <summary>
        /// Arrows are 10 units wide. The up arrow appears when scrolled past the top and sits half
        /// its height above slot 0. The down arrow appears when entries remain below the window and
        /// sits half its height below the last slot.
        /// </summary>
        private void DrawMenuEntryUpDownArrows(SpriteBatch spriteBatch, eAlignHoriz alignHorizFont)
        {
            float fArrowSize = 10f;

            // if there are menu items to display...
            // i.e. make the arrow graphics...
            Vector2 ArrowPosition = new Vector2();

            // Non-centred menus shift the arrow half its size to the right of the text anchor.
            if (alignHorizFont == eAlignHoriz.Center)
                ArrowPosition.X = MenuEntryScreenLeftEntry(alignHorizFont);
            else
                ArrowPosition.X = MenuEntryScreenLeftEntry(alignHorizFont) + 0.5f * fArrowSize;

            if (menuEntries.Count > 0)
            {
                if (iScrollAmount > 0)
                {
                    var fPixelHeight = VirtualScreen.Screen.BitmapHeightFromWidth(menuUpTex, fArrowSize);

                    ArrowPosition.Y = GetTopYPositionForMenuEntry(0) - fPixelHeight / 2f;

                    Texture2D tex = menuUpTex;
                    ArrowPosition += transitionFunction(ScreenState, MenuGraphicType.Arrows, TransitionPosition, 0, 0);

                    HELPSPRITE.DrawSpriteW(spriteBatch, tex, fArrowSize, ArrowPosition, 0f, SpriteEffects.None,
                            ColorWithMenuAlpha(Color.White));
                }

                // draw the down arrow
                // if there are more lines beneath the screen's current view.
                if (iScrollAmount < menuEntries.Count - ScrollWindow)
                {
                    var fPixelHeight = VirtualScreen.Screen.BitmapHeightFromWidth(menuDownTex, fArrowSize);

                    ArrowPosition.Y = GetTopYPositionForMenuEntry(ScrollWindow - 1) + GetMenuEntryHeight() + fPixelHeight / 2f;

                    Texture2D tex = menuDownTex;
                    HELPSPRITE.DrawSpriteW(spriteBatch, tex, fArrowSize, ArrowPosition, 0f, SpriteEffects.None, ColorWithMenuAlpha(Color.White));
                }
            }
        }

        protected float GetAlphaAsFloat()
        {
            // The screen's transition alpha scaled by the menu's fade alpha.
            float fMenuAlpha = TransitionAlpha;

            //  Modify for menu alpha
            fMenuAlpha *= m_MenuVisibilityState.GetInfo().fMenuAlpha;
            return fMenuAlpha;
        }

        protected byte GetAlphaAsByte()
        {
            float fMenuAlpha = TransitionAlpha;

            //  Modify for menu alpha
            fMenuAlpha *= m_MenuVisibilityState.GetInfo().fMenuAlpha;

            return (byte)fMenuAlpha;
        }

        /// <summary>
        /// Subtracts the missing share of the transition alpha from the menu's fade alpha, measured
        /// against 255, and clamps at 0. With a fade alpha of 1, a transition alpha of 255 gives 1
        /// and 127.5 gives 0.5.
        /// </summary>
        protected override float GetTotalAlpha()
        {
            var fTotalMenuAlpha = m_MenuVisibilityState.GetInfo().fMenuAlpha;
            fTotalMenuAlpha -= (1f - (TransitionAlpha / 255f));
            fTotalMenuAlpha = Math.Max(fTotalMenuAlpha, 0f);

            return fTotalMenuAlpha;
        }

        protected override Color ColorWithMenuAlpha(Color color)
        {
            // The colour channels are turned into 0 to 1 floats so that they match the float alpha
            // from GetTotalAlpha.
            return new Color(color.R / 255f, color.G / 255f, color.B / 255f, GetTotalAlpha());
        }

        /// <summary>
        /// Draws the title image and then the title text, so the text sits on top, both centred at
        /// x = 0 and Area.Top. It then ends the batch begun in DrawMenuEntries.
        /// </summary>
        void DrawMenuTitleArea(SpriteBatch spriteBatch)
        {
            Vector2 position = new Vector2();

            Color color = ColorWithMenuAlpha(Color.White);

            position.X = 0f;
            position.Y = Area.Top + 0f;

            position += transitionFunction(ScreenState, MenuGraphicType.Title, TransitionPosition, 0, 0);

            DrawMenuTitleMeb(spriteBatch, position, color);

            CTextManager.textManager.DrawString(spriteBatch, FontMainMenuTitle, menuTitle,
                position, color,
                menuTitleHeight, eAlignHoriz.Center, eAlignVert.Center, false);

            spriteBatch.End();
        }

        /// <summary>
        /// Sizes the title image either as a constant or as a multiple of the measured title size:
        /// a 300 by 50 title with vSize (1.2, 2) gives 360 by 100. The image is then centred half a
        /// title height down and moved by vOffset.
        /// </summary>
        private void DrawMenuTitleMeb(SpriteBatch spriteBatch, Vector2 where, Color color)
        {
            if (meb != null)
            {
                Vector2 vPosition = where;
                Vector2 vTitleSize = new Vector2(CTextManager.textManager.StringLengthFromHeight(menuTitle, FontMainMenuTitle, menuTitleHeight), menuTitleHeight);
                Vector2 size;
                if (meb.mebSizeType == MEBSizeType.Constant)
                {
                    size = meb.vSize;
                }
                else
                {
                    size = vTitleSize * meb.vSize;
                }

                vPosition.Y = vPosition.Y + (vTitleSize.Y / 2f);
                vPosition += meb.vOffset;
                if (!meb.bSpriteOrTexture)
                {
                    HELPSPRITE.DrawSpriteCenter(spriteBatch, meb.tex, vPosition, size, 0f, SpriteEffects.None, color);
                }
                else
                {
                    // imageTitleSprite is created by SetMUB whenever meb is sprite-based, so it is
                    // set on this path.
                    imageTitleSprite.DrawCenter(spriteBatch, vPosition, size, 0f, SpriteEffects.None, color);
                }
            }
        }

        /// <summary>Draws the menu.</summary>
        public override void Draw(SpriteBatch spriteBatch)
        {
            // The base screen draws first. The menu is skipped while invisible or inactive, and
            // nothing is drawn without a sprite batch.
            base.Draw(spriteBatch);

            if (m_MenuVisibilityState.GetState() == MenuVisibilityState.Invisible)
                return;

            if (!IsActive)
                return;

            if (ScreenManager.SpriteBatch != null)
            {
                DrawLineItemsAndArrows(alignHorizFont, this.ScreenManager.SpriteBatch);
                DrawMenuTitleArea(this.ScreenManager.SpriteBatch);
                
            }
        }
    }
}
