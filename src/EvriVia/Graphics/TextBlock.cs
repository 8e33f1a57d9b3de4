/*
 * Lays out a block of wrapped, optionally coloured text inside a rectangle with margins, and draws
 * it over a background texture. The constructor does all the work once. It shrinks the area by the
 * margins, has CTextManager wrap the input into lines with per-line heights and colours, stacks
 * the lines vertically, shifts them for vertical alignment, and then offsets each line
 * horizontally by its measured width. Draw only paints the background and the precomputed lines,
 * fading both by the given alpha.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Vector2 = Microsoft.Xna.Framework.Vector2;
using EvriVia.Helpers;

namespace EvriVia.Graphics
{
    public class TextBlock
    {
                                      //Area where the text is to be drawn
        readonly FloatRect _frArea; 
                                      //Actual area where the text is to be drawn, accounting for the margins.
        readonly FloatRect _frTextArea; 
        readonly Texture2D _texBackground;
        readonly eFonts _fontToDrawWith;
        readonly eAlignHoriz _eAlignHoriz;
        readonly eAlignVert _eAlignVert;
        readonly float[] _fHeightsInPixels;
        readonly Color[] _colors;
        readonly string[] _strInputWrapped;
        readonly bool _bLastLineCentered;

        /// <summary>
        /// Upper left corner of each line of text
        /// </summary>
        Vector2[] _vStrUpperLeft;
        
        /// <summary>
        /// Constructor, blocktext without color
        /// </summary>
        public TextBlock(FloatRect frArea,
                         Vector2 vMargins,
                         float fSpacing,
                         Texture2D texBG,
                         string szInput,
                         float[] fInputHeights,
                         eFonts font,
                         eAlignHoriz alignHoriz,
                         eAlignVert alignVert,
                         bool bLastLineCentered)
        : this(frArea, vMargins, fSpacing, texBG, szInput, fInputHeights, null, font, alignHoriz, alignVert, bLastLineCentered)
        {
        }

        /// <summary>
        /// Constructor with color
        /// </summary>
        /// <param name="frArea"></param>
        /// <param name="vMargins"></param>
        /// <param name="fSpacing"></param>
        /// <param name="texBG"></param>
        /// <param name="szInput"></param>
        /// <param name="fInputHeights"></param>
        /// <param name="cInputColors"></param>
        /// <param name="font"></param>
        /// <param name="alignHoriz"></param>
        /// <param name="alignVert"></param>
        public TextBlock(FloatRect frArea,
                         Vector2 vMargins,
                         float fSpacing,
                         Texture2D texBG,
                         string szInput,
                         float[] fInputHeights,
                         Color[] cInputColors,
                         eFonts font,
                         eAlignHoriz alignHoriz,
                         eAlignVert alignVert,
                         bool bLastLineCentered)
        {
            _frArea = frArea;
            _frTextArea = _frArea;
            // Passes minus twice the margins. For example, margins of (10, 5) ask for 20 less
            // width and 10 less height for the text area.
            _frTextArea.AddSizeCentered(-vMargins * 2f);

            _texBackground = texBG;
            _fontToDrawWith = font;

            _eAlignHoriz = alignHoriz;
            _eAlignVert = alignVert;
            _bLastLineCentered = bLastLineCentered;

            // WrapString takes and returns colours as object arrays. A null array is passed when
            // no colours are given.
            object[] oColors = null;
            if(cInputColors != null)
            {
                oColors = new object[cInputColors.Length];
                cInputColors.CopyTo(oColors, 0);
            }
            object[] oOutputColors;
            _strInputWrapped = CTextManager.textManager.WrapString(szInput,
                                                                     fInputHeights,
                                                                     oColors,
                                                                     _frTextArea.Width,
                                                                     _fontToDrawWith,
                                                                     out _fHeightsInPixels,
                                                                     out oOutputColors);
            _colors = null;
            //Only if they were passed in by the user...
            if(cInputColors != null)
            {
                // Converts the wrapped colours back to Color, one per output line. Without caller
                // colours, _colors stays null and Draw uses white.
                _colors = new Color[oOutputColors.Length];
                for(var i = 0; i < _colors.Length; i++)
                {
                    _colors[i] = (Color)oOutputColors[i];
                }
            }

            //Determine how high this whole puppy is in units
            //first sum up all the heights
            //determine the hight of the lines drawn

            _vStrUpperLeft = new Vector2[_fHeightsInPixels.Length];

            //Determine the TotalVerticalHeight
            float fTotalVerticalHeight = 0f;

            //Offset everything based on what was chosen as the vertical alignment of choice.
            for (var i = 0; i < _strInputWrapped.Length; i++)
            {
                // Tops are relative to the text area until the margin pass below. Example: heights
                // 20 and 20 with spacing 4 give tops 0 and 24 and a total of 48, which includes
                // the spacing after the last line. The arrays are indexed together, so WrapString
                // must return as many heights as lines.
                _vStrUpperLeft[i].Y = fTotalVerticalHeight;
                fTotalVerticalHeight += _fHeightsInPixels[i];
                fTotalVerticalHeight += fSpacing;
            }

            // Center moves the lines down by half the unused height, Bottom by all of it. Example: a
            // 90-high area with a total of 48 shifts each line down by 21 (Center) or 42 (Bottom).
            if(alignVert != eAlignVert.Top)
            {
                switch(alignVert)
                {
                    case eAlignVert.Center:
                    case eAlignVert.Bottom:
                        {
                            // When the text is taller than the area, the difference is negative
                            // and the lines move up past the top instead.
                            float fDifference = _frTextArea.Height - fTotalVerticalHeight;
                            float fShift = alignVert == eAlignVert.Center ? fDifference / 2f : fDifference;
                            for(var i = 0; i < _vStrUpperLeft.Length; i++)
                            {
                                _vStrUpperLeft[i].Y += fShift;
                            }
                        }
                        break;
                }
            }

            //Add the margin in:
            for (var i = 0; i < _vStrUpperLeft.Length; i++)
            {
                // Converts the relative tops to absolute positions below the text area's top edge.
                _vStrUpperLeft[i].Y += _frTextArea.Top;
            }

            for (var i = 0; i < _strInputWrapped.Length; i++)
            {
                // Each line is measured at its own wrapped height, since lines can differ in size.
                var widthString = CTextManager.textManager.StringLengthFromHeight(_strInputWrapped[i],
                                                                                  _fontToDrawWith,
                                                                                  _fHeightsInPixels[i]);
                _vStrUpperLeft[i].X = _frTextArea.Left;
                // Example: a 300-wide area and a 220-wide line leave 80, so Center adds 40 and
                // Right adds 80. Left falls through the switch and adds nothing.
                var widthOfColumnNotUsed = _frTextArea.Width - widthString;

                // Only the final line is forced to Center when the flag is set. Every other line
                // keeps the block's horizontal alignment.
                var alignHorizAdjusted = alignHoriz;
                // kludge so that the last line can be centered
                if(i == _vStrUpperLeft.Length - 1 && _bLastLineCentered)
                {
                    alignHorizAdjusted = eAlignHoriz.Center;
                }

                switch(alignHorizAdjusted)
                {
                    case eAlignHoriz.Center:
                        _vStrUpperLeft[i].X += widthOfColumnNotUsed / 2f;
                        break;
                    case eAlignHoriz.Right:
                        _vStrUpperLeft[i].X += widthOfColumnNotUsed;
                        break;
                }
            }
        }

        public void Draw(SpriteBatch spriteBatch, float fAlpha)
        {
            // The background covers the full area including the margins. It is tinted white and
            // faded by fAlpha.
            HELPSPRITE.DrawSprite(spriteBatch,
                                  _texBackground,
                                  _frArea,
                                  0f,
                                  SpriteEffects.None, HELPXNA.ApplyAlphaToColor(Color.White, fAlpha));

            for (var i = 0; i < _vStrUpperLeft.Length; i++)
            {
                // Each line keeps its own colour, and the same alpha is applied to it. Positions
                // are already final, so DrawString gets left and top alignment.
                Color c = _colors != null ? _colors[i] : Color.White;
                Color c2 = HELPXNA.ApplyAlphaToColor(c, fAlpha);

                CTextManager.textManager.DrawString(spriteBatch,
                                                    _fontToDrawWith,
                                                    _strInputWrapped[i],
                                                    _vStrUpperLeft[i],
                                                    c2,
                                                    _fHeightsInPixels[i],
                                                    eAlignHoriz.Left,
                                                    eAlignVert.Top,
                                                    false);
            }

        }
    }
}
