/*
 * Holds the shared default values for info glyph layout and four ready-made InfoGlyphSettings, one
 * for each screen corner. The four presets pass the same lengths and the same font. They differ
 * only in the anchor and in the horizontal and vertical alignment that match that corner.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;

namespace EvriVia.Menu
{
    public class InfoGlyphPresets
    {
        // HGInfoGlyph default settings
        public const float fIGButtonHeightDefault = 5.0f;
        /// <summary>
        /// All four presets read these lengths, so changing one constant changes every preset at
        /// once.
        /// </summary>
        public const float fIGTextHeightDefault = 7.5f;
        public const float fIGButtonTextSpacingDefault = 1.0f;
        public const float fIGExtraLineSpacingDefault = 0.0f;
        public const eFonts IGFontDefault = eFonts.Morpheus;
        /// <summary>
        /// Vector2 is a struct and cannot be const, so this default is static readonly; none of the
        /// four presets pass it.
        /// </summary>
        public static readonly Vector2 vIGAddDefault = new Vector2(2f, 2f);

        // Preset default settings for info glyph
        public static readonly InfoGlyphSettings DefaultIGLowerRight = new InfoGlyphSettings(fIGButtonHeightDefault, fIGTextHeightDefault, fIGButtonTextSpacingDefault, fIGExtraLineSpacingDefault, // lengths
            InfoGlyphAnchor.LowerRight, eAlignHoriz.Right, eAlignVert.Bottom, null, IGFontDefault); // anchoring and fonts

        /// <summary>
        /// The lower-left preset pairs left and bottom alignment with its anchor, and the other
        /// presets follow the same pattern for their own corners.
        /// </summary>
        public static readonly InfoGlyphSettings DefaultIGLowerLeft = new InfoGlyphSettings(fIGButtonHeightDefault, fIGTextHeightDefault, fIGButtonTextSpacingDefault, fIGExtraLineSpacingDefault, // lengths
            InfoGlyphAnchor.LowerLeft, eAlignHoriz.Left, eAlignVert.Bottom, null, IGFontDefault); // anchoring and fonts

        public static readonly InfoGlyphSettings DefaultIGUpperRight = new InfoGlyphSettings(fIGButtonHeightDefault, fIGTextHeightDefault, fIGButtonTextSpacingDefault, fIGExtraLineSpacingDefault, // lengths
            InfoGlyphAnchor.UpperRight, eAlignHoriz.Right, eAlignVert.Top, null, IGFontDefault); // anchoring and fonts

        public static readonly InfoGlyphSettings DefaultIGUpperLeft = new InfoGlyphSettings(fIGButtonHeightDefault, fIGTextHeightDefault, fIGButtonTextSpacingDefault, fIGExtraLineSpacingDefault, // lengths
            InfoGlyphAnchor.UpperLeft, eAlignHoriz.Left, eAlignVert.Top, null, IGFontDefault); // anchoring and fonts
    }
}
