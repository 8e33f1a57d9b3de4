/*
 * Draws text and integers through one shared instance, sized by a height in logical units rather
 * than by font size. An Initialize method creates that instance and LoadContent loads its fonts;
 * only then can the draw and measure methods index the fonts by eFonts value. String draws go
 * through DrawInternal, which converts positions to screen space through
 * AppServices.CurrentScreen, aligns the text and adds a black drop shadow. The shadow's offset
 * comes from a static percentage that callers can push and pop. The composite helpers and
 * WrapString place or break text using StringLengthFromHeight widths.
 */
namespace EvriVia.Graphics
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Content;
    using Microsoft.Xna.Framework.Graphics;
    using System;
    using System.Collections.Generic;
    using System.Globalization;

    public class CTextManager
    {
        private bool m_bDrawShadow = true;
        private char[] m_cCharsWithBrokenKerning;
        private eFonts m_FontFallback;
        public const eFonts m_StaticfallbackFont = eFonts.Miramonte_Bold;
        /// <summary>
        /// Set only by InitializeWithFallback or InitializeNoFallback; textManager returns null
        /// until one of them has run.
        /// </summary>
        private static CTextManager m_staticInstance;
        /// <summary>
        /// Content names loaded in order by LoadContent; an eFonts value cast to int picks the font
        /// loaded from the name at that same index.
        /// </summary>
        public string[] m_szFontNames;
        /// <summary>
        /// Null until LoadContent runs, so any draw or measure before then fails on this array.
        /// </summary>
        public SpriteFont[] m_Fonts;
        /// <summary>
        /// Set by LoadContent to the number of names loaded.
        /// </summary>
        public int m_iNumFontNames;
        private static readonly string[] m_szStaticFontNames_NoFallback = new string[] { StringLookup.bd(-1747054281), StringLookup.bd(-1747054326), StringLookup.bd(-1747054225), StringLookup.bd(-1747054213) };
        /// <summary>
        /// Empty, so InitializeWithFallback hands the instance a non-null kerning list with no
        /// entries.
        /// </summary>
        public static readonly char[] m_cStaticCharsWithBrokenKerning = new char[0];
        /// <summary>
        /// Fraction of the text height used as the shadow's x and y offset in DrawInternal; it is
        /// static, so a change affects every text draw.
        /// </summary>
        private static float m_fMenuShadowOffsetPercentage = DefaultMenuShadowOffsetPercentage;
        /// <summary>
        /// Saved values for MenuShadowOffsetPercentagePush and Pop; 4 is only the starting capacity
        /// and the stack grows as needed.
        /// </summary>
        private static Stack<float> m_stackMenuShadowOffsetPercentage = new Stack<float>(4);
        /// <summary>
        /// Indexed by value % 10 in the DrawInt32 methods to pick the text drawn for each digit, so
        /// no number formatting happens per draw.
        /// </summary>
        private static readonly string[] m_szStaticDigits = new string[] { StringLookup.bd(-1747054249), StringLookup.bd(-1747054241), StringLookup.bd(-1747054169), StringLookup.bd(-1747054161), StringLookup.bd(-1747054153), StringLookup.bd(-1747054145), StringLookup.bd(-1747054201), StringLookup.bd(-1747054193), StringLookup.bd(-1747054185), StringLookup.bd(-1747054177) };
        /// <summary>
        /// Scratch buffers shared by both DrawInt32 variants and every instance: A holds each
        /// piece's text and B its width, least significant digit first. Eleven slots fit the ten
        /// digits of an int plus a sign.
        /// </summary>
        private static string[] m_szStaticStringsStackA = new string[11];
        private static float[] m_fStaticStackB = new float[11];
        /// <summary>
        /// int.MinValue cannot be negated (it overflows back to itself) and Math.Abs throws on it,
        /// so both number drawers print this precomputed text instead of splitting digits.
        /// </summary>
        private static readonly string m_szSmallestInt32 = int.MinValue.ToString(CultureInfo.InvariantCulture);

        /// <summary>
        /// Kerning list null and fallback set to eFonts.MAX; InitializeNoFallback uses this
        /// constructor.
        /// </summary>
        private CTextManager(string[] szFontNames) : this(szFontNames, null, eFonts.MAX)
        {
        }

        private CTextManager(string[] szFontNames, char[] cCharsWithBrokenKerning, eFonts FontFallback)
        {
            this.m_szFontNames = szFontNames;
            this.m_cCharsWithBrokenKerning = cCharsWithBrokenKerning;
            this.m_FontFallback = FontFallback;
            this.DrawShadow = true;
        }

        public static CTextManager textManager
        {
            get
            {
                return m_staticInstance;
            }
        }

        public Vector2 DrawInt32(SpriteBatch spriteBatch, eFonts font, int value, Vector2 position, Color color, float fHeight, eAlignHoriz AlignHoriz, eAlignVert AlignVert)
        {
            return this.DrawInt32(spriteBatch, font, value, false, position, color, fHeight, AlignHoriz, AlignVert);
        }

        /// <summary>
        /// Draws the optional sign and then the digits, most significant first; each piece is drawn
        /// at the pen's position before that piece's width is added. Returns the pen after the last
        /// piece so callers can keep drawing to its right. Each piece is aligned on its own with
        /// the caller's AlignHoriz, unlike DrawInt32Ex. A plus appears only for values above zero
        /// when bDrawPlus is set, and zero draws a single digit.
        /// </summary>
        public Vector2 DrawInt32(SpriteBatch spriteBatch, eFonts font, int value, bool bDrawPlus, Vector2 position, Color color, float fHeight, eAlignHoriz AlignHoriz, eAlignVert AlignVert)
        {
            Vector2 vPen = position;
            if (value == int.MinValue)
            {
                this.DrawString(spriteBatch, font, m_szSmallestInt32, vPen, color, fHeight, AlignHoriz, AlignVert, false);
                vPen.X += this.StringLengthFromHeight(m_szSmallestInt32, font, fHeight);
                position = vPen;
            }
            else
            {
                if (value < 0)
                {
                    this.DrawString(spriteBatch, font, "-", vPen, color, fHeight, AlignHoriz, AlignVert, false);
                    // Negation cannot overflow here because int.MinValue took the branch above.
                    value = -value;
                    vPen.X += this.StringLengthFromHeight("-", font, fHeight);
                    position = vPen;
                }
                else if (value > 0)
                {
                    if (bDrawPlus)
                    {
                        this.DrawString(spriteBatch, font, "+", vPen, color, fHeight, AlignHoriz, AlignVert, false);
                        vPen.X += this.StringLengthFromHeight("+", font, fHeight);
                        position = vPen;
                    }
                }
                // Peels off digits least significant first; the do-while gives zero one piece.
                // Example: 305 stores 5, 0, 3 in slots 0, 1, 2.
                int iPieces = 0;
                do
                {
                    int index = value % 10;
                    value /= 10;
                    m_szStaticStringsStackA[iPieces] = m_szStaticDigits[index];
                    m_fStaticStackB[iPieces] = this.StringLengthFromHeight(m_szStaticDigits[index], font, fHeight);
                    iPieces++;
                }
                while (value > 0);
                // Walks the slots back down so 305 draws 3, 0, 5; position trails vPen by one
                // piece and marks where the current piece starts.
                for (int i = iPieces - 1; i >= 0; i--)
                {
                    vPen.X += m_fStaticStackB[i];
                    this.DrawString(spriteBatch, font, m_szStaticStringsStackA[i], position, color, fHeight, AlignHoriz, AlignVert, false);
                    position = vPen;
                }
            }
            return position;
        }

        public Vector2 DrawInt32Ex(SpriteBatch spriteBatch, eFonts font, int value, Vector2 position, Color color, float fHeight, eAlignHoriz AlignHoriz, eAlignVert AlignVert)
        {
            return this.DrawInt32Ex(spriteBatch, font, value, false, position, color, fHeight, AlignHoriz, AlignVert);
        }

        /// <summary>
        /// Fills the shared buffers with digits and sign first and sums their widths. It then
        /// places the whole block by AlignHoriz and draws every piece left-aligned from the
        /// computed start. Returns the pen just past the last piece.
        /// </summary>
        public Vector2 DrawInt32Ex(SpriteBatch spriteBatch, eFonts font, int value, bool bDrawPlus, Vector2 position, Color color, float fHeight, eAlignHoriz AlignHoriz, eAlignVert AlignVert)
        {
            int iPiece;
            Vector2 vPen = new Vector2(0f);
            if (value == int.MinValue)
            {
                vPen = position;
                this.DrawString(spriteBatch, font, m_szSmallestInt32, vPen, color, fHeight, AlignHoriz, AlignVert, false);
                vPen.X += this.StringLengthFromHeight(m_szSmallestInt32, font, fHeight);
                position = vPen;
            }
            else
            {
                int iPieces = 0;
                // Math.Abs cannot throw here since int.MinValue went down the other branch.
                int i = Math.Abs(value);
                do
                {
                    int index = i % 10;
                    i /= 10;
                    m_szStaticStringsStackA[iPieces] = m_szStaticDigits[index];
                    m_fStaticStackB[iPieces] = this.StringLengthFromHeight(m_szStaticDigits[index], font, fHeight);
                    iPieces++;
                }
                while (i > 0);
                // The sign goes in the highest slot so the reverse loop below draws it first.
                if (value < 0)
                {
                    m_szStaticStringsStackA[iPieces] = "-";
                    m_fStaticStackB[iPieces] = this.StringLengthFromHeight("-", font, fHeight);
                    iPieces++;
                }
                else if (value > 0)
                {
                    if (bDrawPlus)
                    {
                        m_szStaticStringsStackA[iPieces] = "+";
                        m_fStaticStackB[iPieces] = this.StringLengthFromHeight("+", font, fHeight);
                        iPieces++;
                    }
                }
                // Example: pieces 10, 10 and 6 units wide total 26, so Center starts 13 units left
                // of position.X and Right starts 26 units left.
                float fTotalWidth = 0f;
                for (iPiece = 0; iPiece < iPieces; iPiece++)
                {
                    fTotalWidth += m_fStaticStackB[iPiece];
                }
                vPen.Y = position.Y;
                switch (AlignHoriz)
                {
                    case eAlignHoriz.Center:
                        vPen.X = position.X - (fTotalWidth / 2f);
                        break;

                    case eAlignHoriz.Left:
                        vPen.X = position.X;
                        break;

                    case eAlignHoriz.Right:
                        vPen.X = position.X - fTotalWidth;
                        break;

                    default:
                        vPen.X = float.NaN;
                        break;
                }
                for (iPiece = iPieces - 1; iPiece >= 0; iPiece--)
                {
                    this.DrawString(spriteBatch, font, m_szStaticStringsStackA[iPiece], vPen, color, fHeight, eAlignHoriz.Left, AlignVert, false);
                    vPen.X += m_fStaticStackB[iPiece];
                }
                position = vPen;
            }
            return position;
        }

        /// <summary>
        /// Takes a screen-space position and converts it to logical units for DrawInt32; the
        /// returned pen is in logical units.
        /// </summary>
        public Vector2 DrawInt32Screen(SpriteBatch spriteBatch, eFonts font, int value, Vector2 position, Color color, float fHeight, eAlignHoriz AlignHoriz, eAlignVert AlignVert)
        {
            Vector2 logicalPositionFromScreenPosition = AppServices.CurrentScreen.ScreenToLogicalPos(position);
            return this.DrawInt32(spriteBatch, font, value, logicalPositionFromScreenPosition, color, fHeight, AlignHoriz, AlignVert);
        }

        /// <summary>
        /// DrawString expects logical coordinates and converts them to screen space itself, so the
        /// screen position is converted to logical units first.
        /// </summary>
        public void DrawStringScreen(SpriteBatch spriteBatch, eFonts font, string szText, Vector2 vScreenPosition, Color color, float fHeight, eAlignHoriz AlignHoriz, eAlignVert AlignVert, bool SpriteBatchBeginEnd)
        {
            Vector2 logicalPositionFromScreenPosition = AppServices.CurrentScreen.ScreenToLogicalPos(vScreenPosition);
            this.DrawString(spriteBatch, font, szText, logicalPositionFromScreenPosition, color, fHeight, AlignHoriz, AlignVert, SpriteBatchBeginEnd);
        }

        public void DrawStringScreen(SpriteBatch spriteBatch, eFonts font, string szText, Vector2 vScreenPosition, Color color, float fHeight, eAlignHoriz AlignHoriz, eAlignVert AlignVert)
        {
            this.DrawStringScreen(spriteBatch, font, szText, vScreenPosition, color, fHeight, AlignHoriz, AlignVert, true);
        }

        /// <summary>
        /// Wraps the draw in its own SpriteBatch Begin and End; use the overload taking false when
        /// a batch is already begun.
        /// </summary>
        public void DrawString(SpriteBatch spriteBatch, eFonts font, string szText, Vector2 vRealPosition, Color color, float fHeight, eAlignHoriz AlignHoriz, eAlignVert AlignVert)
        {
            this.DrawString(spriteBatch, font, szText, vRealPosition, color, fHeight, AlignHoriz, AlignVert, true);
        }

        /// <summary>
        /// Looks up the loaded font for the enum value and hands off to DrawInternal with the
        /// current screen and this instance's shadow setting.
        /// </summary>
        public void DrawString(SpriteBatch spriteBatch, eFonts font, string szText, Vector2 vRealPosition, Color color, float fHeight, eAlignHoriz AlignHoriz, eAlignVert AlignVert, bool SpriteBatchBeginEnd)
        {
            if (this.m_cCharsWithBrokenKerning != null)
            {
                szText.IndexOfAny(this.m_cCharsWithBrokenKerning);
            }
            DrawInternal(AppServices.CurrentScreen, spriteBatch, SpriteBatchBeginEnd, this.m_Fonts[(int) font], szText, vRealPosition, color, 0f, Vector2.Zero, fHeight, AlignHoriz, AlignVert, this.DrawShadow);
        }

        /// <summary>
        /// Scales the text so its measured block, shadow offset included, is height logical units
        /// tall, with the width scaled by the same factor. height covers the whole multi-line
        /// block, so the shadow offset is divided by the line count. When SpriteBatchBeginEnd is
        /// false, the caller's batch must already be begun. Empty text draws nothing.
        /// </summary>
        public static void DrawInternal(VirtualScreen virtualScreen, SpriteBatch spriteBatch, bool SpriteBatchBeginEnd, SpriteFont font, string text, Vector2 position, Color color, float rotation, Vector2 origin, float height, eAlignHoriz AlignHoriz, eAlignVert AlignVert, bool bDrawShadow)
        {
            int iLines = EvriVia.PureHelpers.HELPGENERIC.ContainsCount(text, '\n') + 1;
            Vector2 vDrawPos = Vector2.Zero;
            if (text != string.Empty)
            {
                // Example: height 40 with the default 0.08 gives a 3.2-unit offset each way; text
                // with one newline has two lines, so the offset becomes 1.6.
                Vector2 vShadowOffset = new Vector2(height, height) * m_fMenuShadowOffsetPercentage;
                vShadowOffset /= iLines;
                Vector2 vShadowOffsetScreen = virtualScreen.LogicalToScreenSize(vShadowOffset);
                Vector2 vTextSize = font.MeasureString(text) + vShadowOffsetScreen;
                Vector2 vLogicalSize = virtualScreen.ScreenToLogicalSize(vTextSize);
                // height becomes a scale factor: the wanted logical height over the measured one.
                // Example: a 20-unit measure and height 40 give 2, so the screen-space draw
                // doubles the font.
                height /= vLogicalSize.Y;
                Vector2 vScreenPos = virtualScreen.LogicalToScreenPos(position);
                // Alignment is worked out in screen space from the scaled size; any value outside
                // the three cases leaves that coordinate at zero.
                switch (AlignHoriz)
                {
                    case eAlignHoriz.Center:
                        vDrawPos.X = vScreenPos.X - ((vTextSize.X * height) / 2f);
                        break;

                    case eAlignHoriz.Left:
                        vDrawPos.X = vScreenPos.X;
                        break;

                    case eAlignHoriz.Right:
                        vDrawPos.X = vScreenPos.X - (vTextSize.X * height);
                        break;
                }
                switch (AlignVert)
                {
                    case eAlignVert.Center:
                        vDrawPos.Y = vScreenPos.Y - ((vTextSize.Y * height) / 2f);
                        break;

                    case eAlignVert.Top:
                        vDrawPos.Y = vScreenPos.Y;
                        break;

                    case eAlignVert.Bottom:
                        vDrawPos.Y = vScreenPos.Y - (vTextSize.Y * height);
                        break;
                }
                if (SpriteBatchBeginEnd)
                {
                    // Deferred draws in call order, so the shadow, drawn first, lies under the
                    // text; in a caller's BackToFront batch the 0.75 and 0.25 depths keep the same
                    // order.
                    spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
                }
                // The shadow takes the text's alpha so it fades along with the text.
                Color black = Color.Black;
                black.A = color.A;
                if (bDrawShadow)
                {
                    spriteBatch.DrawString(font, text, vDrawPos + vShadowOffsetScreen, black, rotation, origin, height, SpriteEffects.None, 0.75f);
                }
                spriteBatch.DrawString(font, text, vDrawPos, color, rotation, origin, height, SpriteEffects.None, 0.25f);
                if (SpriteBatchBeginEnd)
                {
                    spriteBatch.End();
                }
            }
        }

        public char[] CharsWithBrokenKerning
        {
            get
            {
                return this.m_cCharsWithBrokenKerning;
            }
        }

        public bool DrawShadow
        {
            get
            {
                return this.m_bDrawShadow;
            }
            set
            {
                this.m_bDrawShadow = value;
            }
        }

        /// <summary>
        /// Also the starting value of the static offset percentage.
        /// </summary>
        public static float DefaultMenuShadowOffsetPercentage
        {
            get
            {
                return 0.08f;
            }
        }

        public static float MenuShadowOffsetPercentage
        {
            get
            {
                return m_fMenuShadowOffsetPercentage;
            }
            set
            {
                m_fMenuShadowOffsetPercentage = value;
            }
        }

        /// <summary>
        /// Saves the current percentage before replacing it; each push needs a matching pop to
        /// restore it.
        /// </summary>
        public static void MenuShadowOffsetPercentagePush(float fNew)
        {
            m_stackMenuShadowOffsetPercentage.Push(MenuShadowOffsetPercentage);
            MenuShadowOffsetPercentage = fNew;
        }

        /// <summary>
        /// Restores and returns the last pushed value; popping with nothing pushed throws
        /// InvalidOperationException from the Stack.
        /// </summary>
        public static float MenuShadowOffsetPercentagePop()
        {
            MenuShadowOffsetPercentage = m_stackMenuShadowOffsetPercentage.Pop();
            return MenuShadowOffsetPercentage;
        }

        /// <summary>
        /// Uses the same font names as InitializeNoFallback, but stores an empty kerning list and
        /// Miramonte_Bold as m_FontFallback. LoadContent must follow before any draw.
        /// </summary>
        public static void InitializeWithFallback()
        {
            m_staticInstance = new CTextManager(m_szStaticFontNames_NoFallback, m_cStaticCharsWithBrokenKerning, eFonts.Miramonte_Bold);
        }

        /// <summary>
        /// Replaces any existing shared instance; the new one has no fonts until LoadContent runs.
        /// </summary>
        public static void InitializeNoFallback()
        {
            m_staticInstance = new CTextManager(m_szStaticFontNames_NoFallback);
        }

        /// <summary>
        /// Draws the number, then continues the string from the pen that DrawInt32 returns. Like
        /// the other composite helpers it passes false for SpriteBatchBeginEnd, so the caller must
        /// have begun the batch.
        /// </summary>
        public void DrawIntAndString(SpriteBatch spriteBatch, eFonts font, int i, string sz, Vector2 position, Color color, float fHeight, eAlignHoriz AlignHoriz, eAlignVert AlignVert)
        {
            position = this.DrawInt32(spriteBatch, font, i, position, color, fHeight, AlignHoriz, AlignVert);
            this.DrawString(spriteBatch, font, sz, position, color, fHeight, AlignHoriz, AlignVert, false);
        }

        /// <summary>
        /// Draws the label and moves the pen by its StringLengthFromHeight width, then draws the
        /// word true or false.
        /// </summary>
        public void DrawStringAndBool(SpriteBatch spriteBatch, eFonts font, string sz, bool b, Vector2 position, Color color, float fHeight, eAlignHoriz AlignHoriz, eAlignVert AlignVert)
        {
            string szText = b ? "true" : "false";
            this.DrawString(spriteBatch, font, sz, position, color, fHeight, AlignHoriz, AlignVert, false);
            position.X += this.StringLengthFromHeight(sz, font, fHeight);
            this.DrawString(spriteBatch, font, szText, position, color, fHeight, AlignHoriz, AlignVert, false);
        }

        public void DrawStringAndFloat(SpriteBatch spriteBatch, eFonts font, string sz, float fValue, int iDigitsRightSide, Vector2 position, Color color, float fHeight, eAlignHoriz AlignHoriz, eAlignVert AlignVert)
        {
            // Casting truncates toward zero, so -2.7 gives -2 here and 0.7 as the fraction.
            int iWhole = (int) fValue;
            // The whole part carries the sign, so the fraction is drawn without one.
            float fFraction = Math.Abs(fValue - iWhole);
            double dScale = Math.Pow(10.0, iDigitsRightSide);
            // The fraction is truncated, not rounded: 2.999 with two digits draws 2.99, and 5.0
            // draws 5.00.
            int i = (int) (fFraction * dScale);
            this.DrawString(spriteBatch, font, sz, position, color, fHeight, AlignHoriz, AlignVert, false);
            position.X += this.StringLengthFromHeight(sz, font, fHeight);
            // A whole part of 0 has no sign of its own: -0.5 must still show its minus.
            if (iWhole == 0 && fValue < 0f)
            {
                this.DrawString(spriteBatch, font, "-", position, color, fHeight, AlignHoriz, AlignVert, false);
                position.X += this.StringLengthFromHeight("-", font, fHeight);
            }
            position = this.DrawInt32(spriteBatch, font, iWhole, position, color, fHeight, AlignHoriz, AlignVert);
            if (iDigitsRightSide > 0)
            {
                this.DrawString(spriteBatch, font, ".", position, color, fHeight, AlignHoriz, AlignVert, false);
                position.X += this.StringLengthFromHeight(".", font, fHeight);
                // The fraction's leading zeros: 3.0625 with 2 digits gives 6, drawn as 06.
                for (double d = dScale / 10.0; d > 1.0 && i < d; d /= 10.0)
                    position = this.DrawInt32(spriteBatch, font, 0, position, color, fHeight, AlignHoriz, AlignVert);
                this.DrawInt32(spriteBatch, font, i, position, color, fHeight, AlignHoriz, AlignVert);
            }
        }

        public void DrawStringAndInt(SpriteBatch spriteBatch, eFonts font, string sz, int i, Vector2 position, Color color, float fHeight, eAlignHoriz AlignHoriz, eAlignVert AlignVert)
        {
            this.DrawString(spriteBatch, font, sz, position, color, fHeight, AlignHoriz, AlignVert, false);
            position.X += this.StringLengthFromHeight(sz, font, fHeight);
            this.DrawInt32(spriteBatch, font, i, position, color, fHeight, AlignHoriz, AlignVert);
        }

        public void DrawStringAndString(SpriteBatch spriteBatch, eFonts font, string sz, string sz2, Vector2 position, Color color, float fHeight, eAlignHoriz AlignHoriz, eAlignVert AlignVert)
        {
            this.DrawString(spriteBatch, font, sz, position, color, fHeight, AlignHoriz, AlignVert, false);
            position.X += this.StringLengthFromHeight(sz, font, fHeight);
            this.DrawString(spriteBatch, font, sz2, position, color, fHeight, AlignHoriz, AlignVert, false);
        }

        /// <summary>
        /// Draws days, hours, minutes, seconds and milliseconds separated by colons, without zero
        /// padding: 1 h 2 min 3 s 4 ms draws 0:1:2:3:4. Each DrawInt32 returns the pen for the next
        /// separator.
        /// </summary>
        public void DrawStringAndTimespan(SpriteBatch spriteBatch, eFonts font, string sz, TimeSpan ts, Vector2 position, Color color, float fHeight, eAlignHoriz AlignHoriz, eAlignVert AlignVert)
        {
            this.DrawString(spriteBatch, font, sz, position, color, fHeight, AlignHoriz, AlignVert, false);
            position.X += this.StringLengthFromHeight(sz, font, fHeight);
            position = this.DrawInt32(spriteBatch, font, ts.Days, position, color, fHeight, AlignHoriz, AlignVert);
            this.DrawString(spriteBatch, font, ":", position, color, fHeight, AlignHoriz, AlignVert, false);
            position.X += this.StringLengthFromHeight(":", font, fHeight);
            position = this.DrawInt32(spriteBatch, font, ts.Hours, position, color, fHeight, AlignHoriz, AlignVert);
            this.DrawString(spriteBatch, font, ":", position, color, fHeight, AlignHoriz, AlignVert, false);
            position.X += this.StringLengthFromHeight(":", font, fHeight);
            position = this.DrawInt32(spriteBatch, font, ts.Minutes, position, color, fHeight, AlignHoriz, AlignVert);
            this.DrawString(spriteBatch, font, ":", position, color, fHeight, AlignHoriz, AlignVert, false);
            position.X += this.StringLengthFromHeight(":", font, fHeight);
            position = this.DrawInt32(spriteBatch, font, ts.Seconds, position, color, fHeight, AlignHoriz, AlignVert);
            this.DrawString(spriteBatch, font, ":", position, color, fHeight, AlignHoriz, AlignVert, false);
            position.X += this.StringLengthFromHeight(":", font, fHeight);
            position = this.DrawInt32(spriteBatch, font, ts.Milliseconds, position, color, fHeight, AlignHoriz, AlignVert);
        }

        /// <summary>
        /// Draws the strings end to end along x, advancing by each one's measured width; an empty
        /// array draws nothing.
        /// </summary>
        public void DrawStrings(SpriteBatch spriteBatch, eFonts font, string[] szStrings, Vector2 position, Color color, float fHeight, eAlignHoriz AlignHoriz, eAlignVert AlignVert)
        {
            foreach (string str in szStrings)
            {
                this.DrawString(spriteBatch, font, str, position, color, fHeight, AlignHoriz, AlignVert, false);
                position.X += this.StringLengthFromHeight(str, font, fHeight);
            }
        }

        public SpriteFont GetSpritefontFromEnum(eFonts font)
        {
            return this.m_Fonts[(int) font];
        }

        /// <summary>
        /// Must run after an Initialize method and before any drawing or measuring; index i
        /// receives the font named at index i.
        /// </summary>
        public void LoadContent(ContentManager ContentManager)
        {
            this.m_iNumFontNames = this.m_szFontNames.Length;
            this.m_Fonts = new SpriteFont[this.m_iNumFontNames];
            for (int i = 0; i < this.m_iNumFontNames; i++)
            {
                this.m_Fonts[i] = ContentManager.Load<SpriteFont>(this.m_szFontNames[i]);
                // Characters the font lacks then draw and measure as '*' instead of making
                // SpriteFont throw.
                this.m_Fonts[i].DefaultCharacter = new char?('*');
            }
        }

        /// <summary>
        /// Width in logical units of szString when drawn fHeight units tall, keeping the font's
        /// proportions. Example: a string measuring 120 by 30 logical units at fHeight 15 has scale
        /// 0.5 and width 60. The composite helpers and WrapString rely on this measure.
        /// </summary>
        public float StringLengthFromHeight(string szString, eFonts font, float fHeight)
        {
            SpriteFont spritefontFromEnum = this.GetSpritefontFromEnum(font);
            Vector2 vScreenSize = spritefontFromEnum.MeasureString(szString);
            Vector2 vLogicalSize = AppServices.CurrentScreen.ScreenToLogicalSize(vScreenSize);
            float fScale = fHeight / vLogicalSize.Y;
            return (fScale * vLogicalSize.X);
        }

        /// <summary>
        /// Gives the height array one entry per '\n'-separated line, which is what the full
        /// overload indexes.
        /// </summary>
        public string[] WrapString(string szInput, float fHeight, float fMaxWidth, eFonts font)
        {
            string[] szLines = szInput.Split(new char[] { '\n' });
            float[] fInputHeights = new float[szLines.Length];
            for (int i = 0; i < fInputHeights.Length; i++)
            {
                fInputHeights[i] = fHeight;
            }
            float[] fOutputHeights = null;
            return this.WrapString(szInput, fInputHeights, fMaxWidth, font, out fOutputHeights);
        }

        public string[] WrapString(string p_szInput, float p_fInputHeight, float p_fMaxWidth, eFonts p_font, out float[] p_fOutputHeights)
        {
            // Heights for up to 1000 input lines, so the input must have at most that many
            // '\n'-separated lines.
            float[] p_fInputHeights = new float[1000];
            for (int i = 0; i < p_fInputHeights.Length; i++)
            {
                p_fInputHeights[i] = p_fInputHeight;
            }
            return this.WrapString(p_szInput, p_fInputHeights, p_fMaxWidth, p_font, out p_fOutputHeights);
        }

        public string[] WrapString(string p_szInput, float[] p_fInputHeights, float p_fMaxWidth, eFonts p_font, out float[] p_fOutputHeights)
        {
            object[] oOutputTags;
            // Passing null tags tells the full overload not to build a tag list.
            return this.WrapString(p_szInput, p_fInputHeights, null, p_fMaxWidth, p_font, out p_fOutputHeights, out oOutputTags);
        }

        /// <summary>
        /// Greedy word wrap: each '\n'-separated input line is trimmed and split on single spaces.
        /// Words are added to an output line while its measured width stays below p_fMaxWidth. Each
        /// output line carries, in the parallel out arrays, the height of the input line it came
        /// from, and its tag when tags are given. Heights and tags are indexed by input line, so
        /// they need an entry for each.
        /// </summary>
        public string[] WrapString(string p_szInput, float[] p_fInputHeights, object[] p_inputTags, float p_fMaxWidth, eFonts p_font, out float[] p_fOutputHeights, out object[] p_outputTags)
        {
            int iLine;
            List<object> listTags;
            List<string> listLines = new List<string>();
            List<float> listHeights = new List<float>();
            listTags = null;
            if (p_inputTags != null)
            {
                listTags = new List<object>();
            }
            string[] szInputLines = p_szInput.Split(new char[] { '\n' });
            for (iLine = 0; iLine < szInputLines.Length; iLine++)
            {
                string[] szWords;
                string szItem = szInputLines[iLine];
                string szTrimmed = szItem.Trim();
                // Blank input lines stay as empty output lines, so paragraph gaps survive
                // wrapping.
                if (szTrimmed == string.Empty)
                {
                    listLines.Add(szTrimmed);
                    listHeights.Add(p_fInputHeights[iLine]);
                    if (listTags != null)
                    {
                        listTags.Add(p_inputTags[iLine]);
                    }
                }
                else
                {
                    szWords = szTrimmed.Split(new char[] { ' ' });
                    int iWord = 0;
                    while (iWord < szWords.Length)
                    {
                        bool bFirstWord;
                        int iLineStart = iWord;
                        string szLast = string.Empty;
                        string szNew = string.Empty;
                        bFirstWord = true;
                        // Example: with a 100-unit limit, 40-unit words and a 10-unit space, aa
                        // and then aa bb (90) fit. aa bb cc (140) reaches the limit, so aa bb is
                        // emitted and cc starts the next line.
                        while (iWord < szWords.Length)
                        {
                            szNew = szLast;
                            if (!bFirstWord)
                            {
                                szNew += " ";
                            }
                            bFirstWord = false;
                            szNew += szWords[iWord];
                            // Reaching the limit exactly counts as too wide.
                            if (this.StringLengthFromHeight(szNew, p_font, p_fInputHeights[iLine]) >= p_fMaxWidth)
                            {
                                break;
                            }
                            iWord++;
                            szLast = szNew;
                        }
                        // A word wider than the limit on its own stops the line before anything
                        // fits; it is taken alone anyway so iWord advances and the loop ends.
                        if (iWord == iLineStart)
                        {
                            szLast = szWords[iWord];
                            iWord++;
                        }
                        if (szLast != string.Empty)
                        {
                            listLines.Add(szLast);
                            listHeights.Add(p_fInputHeights[iLine]);
                            if (listTags != null)
                            {
                                listTags.Add(p_inputTags[iLine]);
                            }
                        }
                    }
                }
            }
            p_fOutputHeights = listHeights.ToArray();
            p_outputTags = (listTags != null) ? listTags.ToArray() : null;
            return listLines.ToArray();
        }
    }
}
