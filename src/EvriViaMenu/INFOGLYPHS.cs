/*
 * Lays out and draws a column of rows, each a glyph texture beside a line of text, pinned to a
 * safe-area corner or to the origin. Each Add call measures the new text and widens the layout if
 * that text is now the widest. It then rebuilds the text box and the Extents rectangle from the
 * row count, so Extents is only current after the latest Add. Draw walks the rows from vTextStart,
 * one row height plus extra spacing apart, and applies the settings offset and the alpha at draw
 * time. InfoGlyphSettings carries the sizes, alignments, anchor and font.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using EvriVia.Helpers;
using EvriVia.Graphics;

namespace EvriVia.Menu
{
    public class INFOGLYPHS
    {
        /// <summary>
        /// X is the text column start less the button-text spacing; Y is the vertical centre of the
        /// first drawn row. Add recomputes both.
        /// </summary>
        private Vector2 vTextStart;

        private List<TEXTUREANDSTRING> _lstEntries;
        private Vector2 vAnchor;
        private readonly InfoGlyphSettings settings;
        /// <summary>
        /// Row height is the taller of glyph and text, so a button height of 32 and a text height
        /// of 40 give 40.
        /// </summary>
        private readonly float HEIGHT;
        /// <summary>
        /// Widest text measured so far. It only grows, so the horizontal layout is recomputed only
        /// when a wider string is added.
        /// </summary>
        private float fMaxLength = 0f;
        private readonly Texture2D texBackground;
        private readonly Vector2 vBackgroundAddSize;

        public INFOGLYPHS(InfoGlyphSettings p_Settings)
            : this(p_Settings, null, Vector2.Zero, null, null)
        {
        }

        public INFOGLYPHS(InfoGlyphSettings p_Settings, Texture2D texFirstGlyph, string szFirstGlyph)
            : this(p_Settings, null, Vector2.Zero, texFirstGlyph, szFirstGlyph)
        {
        }

        public INFOGLYPHS(InfoGlyphSettings p_Settings, Texture2D texBackground, Vector2 vBackgroundAddSize)
            : this(p_Settings, texBackground, vBackgroundAddSize, null, null)
        {
        }

        /// <summary>
        /// frText bounds the rows themselves. frExtents is that box moved by the settings offset
        /// and grown by the background padding, and the background is drawn into it.
        /// </summary>
        FloatRect frText = new FloatRect();
        FloatRect frExtents = new FloatRect();
        /// <summary>
        /// The other constructors chain here. A null background means none is drawn, and a first
        /// entry is added only when its texture is non-null.
        /// </summary>
        public INFOGLYPHS(InfoGlyphSettings p_Settings, Texture2D texBackground, Vector2 vBackgroundAddSize, Texture2D texFirstGlyph, string szFirstGlyph)
        {
            settings = p_Settings;
            this.texBackground = texBackground;
            this.vBackgroundAddSize = vBackgroundAddSize;
            HEIGHT = MathHelper.Max(settings.m_fButtonHeight, settings.m_fTextHeight);

            _lstEntries = new List<TEXTUREANDSTRING>();

            // The anchor is read from the safe area once, here, and Add needs it set before it can
            // position anything.
            AnchorToCurrent(p_Settings.m_Anchor);

            if (texFirstGlyph != null)
                Add(texFirstGlyph, szFirstGlyph);
        }

        /// <summary>
        /// Center maps to the logical origin, not the screen middle. Any other value leaves vAnchor
        /// unchanged.
        /// </summary>
        private void AnchorToCurrent(InfoGlyphAnchor anchor)
        {
            switch (anchor)
            {
                case InfoGlyphAnchor.Center:
                    vAnchor = Vector2.Zero;
                    break;

                case InfoGlyphAnchor.LowerRight:
                    vAnchor = VirtualScreen.Screen.SafeArea.LowerRight;
                    break;

                case InfoGlyphAnchor.LowerLeft:
                    vAnchor = VirtualScreen.Screen.SafeArea.LowerLeft;
                    break;

                case InfoGlyphAnchor.UpperRight:
                    vAnchor = VirtualScreen.Screen.SafeArea.UpperRight;
                    break;

                case InfoGlyphAnchor.UpperLeft:
                    vAnchor = VirtualScreen.Screen.SafeArea.UpperLeft;
                    break;
            }
        }

        /// <summary>
        /// Width of the glyph once it is scaled to the button height.
        /// </summary>
        private float ButtonLength(Texture2D tex)
        {
            return VirtualScreen.Screen.BitmapWidthFromHeight(tex, settings.m_fButtonHeight);
        }

        public FloatRect Extents { get { return frExtents; } }

        public void Add(Texture2D tex, string szText)
        {
            _lstEntries.Add(new TEXTUREANDSTRING(tex, szText));

            float fTextSize = CTextManager.textManager.StringLengthFromHeight(szText, settings.m_font, settings.m_fTextHeight);
            if (fTextSize > fMaxLength)
            {
                fMaxLength = fTextSize;

                // Right alignment ends the text exactly at the anchor: anchor X 1000, widest text
                // 200 and spacing 10 give a start of 790, and the text runs from 800 to 1000. Left
                // alignment starts one glyph width right of the anchor, using the glyph of the
                // entry that set the new maximum.
                if (settings.m_anchorHoriz == eAlignHoriz.Right)
                    vTextStart.X = vAnchor.X - fMaxLength - settings.m_fButtonTextSpacing;
                else
                    vTextStart.X = vAnchor.X + ButtonLength(tex);

                // The box spans from one glyph width left of the start to the end of the widest
                // text.
                frText.X = vTextStart.X - VirtualScreen.Screen.BitmapWidthFromHeight(tex, settings.m_fButtonHeight);
                float fRight = vTextStart.X + fMaxLength + settings.m_fButtonTextSpacing;
                frText.Width = fRight - frText.X;
            }

            // Offset to the centre of the first row measured from the last: with HEIGHT 40,
            // spacing 10 and three entries, fFirstRowOffset = 50 * 2.5 = 125.
            float fFirstRowOffset = ((HEIGHT + settings.m_fExtraLineSpacing) * ((0.5f + (_lstEntries.Count - 1))));

            // The height is count rows plus count minus one gaps, so three rows of 40 with gaps of
            // 10 give 140.
            float fTop, fBottom;
            if (settings.m_anchorVert == eAlignVert.Bottom)
            {
                // Draw steps downward from here, so the first entry is the top row and the last is
                // nearest the anchor.
                vTextStart.Y = vAnchor.Y - fFirstRowOffset;
                fBottom = vAnchor.Y;
                fTop = fBottom - (HEIGHT + settings.m_fExtraLineSpacing) * (_lstEntries.Count);
                fTop += settings.m_fExtraLineSpacing;
            }
            else
            {
                // Draw steps upward from here, so the first entry is the lowest row and the last
                // is nearest the anchor.
                vTextStart.Y = vAnchor.Y + fFirstRowOffset;
                fTop = vAnchor.Y;
                fBottom = fTop + (HEIGHT + settings.m_fExtraLineSpacing) * (_lstEntries.Count);
                fBottom -= settings.m_fExtraLineSpacing;
            }

            frText.Y = fTop;
            frText.Height = fBottom - fTop;

            frExtents = frText;

            if (settings.m_vOffset != null)
                frExtents.Move(settings.m_vOffset.Value);

            frExtents.AddSizeCentered(vBackgroundAddSize);

        }

        public void Draw(SpriteBatch sb, float fAlpha)
        {
            // Nothing is drawn, not even the background, until an entry exists.
            if (_lstEntries.Count == 0)
                return;

            Color color = Color.White;
            // fAlpha is on the 0 to 255 byte scale, not 0 to 1; a value of 0.5 would truncate to 0
            // and leave everything transparent.
            color.A = (byte)fAlpha;

            if (texBackground != null)
                HELPSPRITE.DrawSprite(sb, texBackground, frExtents, 0f, SpriteEffects.None, color);

            // The offset is added to a local copy, so vTextStart itself stays unshifted, like
            // frText.
            Vector2 vStart = vTextStart;
            if (settings.m_vOffset != null)
                vStart += settings.m_vOffset.Value;

            foreach (TEXTUREANDSTRING te in _lstEntries)
            {
                Vector2 v = vStart;
                // The glyph sits left of the text column start by half its scaled width.
                v.X -= ButtonLength(te.Texture) / 2f;
                HELPSPRITE.DrawSpriteH(sb, te.Texture, settings.m_fButtonHeight, v, 0f, SpriteEffects.None, color);

                Vector2 vText = vStart;
                vText.X = vStart.X + settings.m_fButtonTextSpacing;
                // The text is left-aligned one spacing right of vStart and vertically centred on
                // the row's Y.
                CTextManager.textManager.DrawString(sb, settings.m_font, te.Text, vText, color, settings.m_fTextHeight, eAlignHoriz.Left, eAlignVert.Center, false);

                if (settings.m_anchorVert == eAlignVert.Bottom)
                    vStart.Y += HEIGHT + settings.m_fExtraLineSpacing;
                else
                    vStart.Y -= HEIGHT + settings.m_fExtraLineSpacing;
            }
        }
    }

    /// <summary>
    /// Value bundle read by INFOGLYPHS. A null m_vOffset means the block is laid out and drawn with
    /// no shift.
    /// </summary>
    public struct InfoGlyphSettings
    {
        public float m_fButtonHeight;
        public float m_fTextHeight;
        public float m_fButtonTextSpacing;
        public float m_fExtraLineSpacing;
        public InfoGlyphAnchor m_Anchor;
        public eAlignHoriz m_anchorHoriz;
        public eAlignVert m_anchorVert;
        public Vector2? m_vOffset;
        public eFonts m_font;


        public InfoGlyphSettings(float p_fButtonHeight, float p_fTextHeight, float p_fButtonTextSpacing, float p_fExtraLineSpacing, InfoGlyphAnchor p_Anchor, eAlignHoriz p_anchorHoriz, eAlignVert p_anchorVert, Vector2? p_vOffset, eFonts p_font)
        {
            m_fButtonHeight = p_fButtonHeight;
            m_fTextHeight = p_fTextHeight;
            m_fButtonTextSpacing = p_fButtonTextSpacing;
            m_fExtraLineSpacing = p_fExtraLineSpacing;
            m_Anchor = p_Anchor;
            m_anchorHoriz = p_anchorHoriz;
            m_anchorVert = p_anchorVert;
            m_vOffset = p_vOffset;
            m_font = p_font;

        }
    }
}
