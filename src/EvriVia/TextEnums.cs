using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

using EvriVia.PureHelpers;

public enum eFonts
{
	Miramonte_Bold,
	Pescadero_Bold,
	Swansea,
	Wickhop,
	Morpheus,
	Vera,
	scoreFont,
	eFONT_0,
	/// <summary>
	/// FONT_14..FONT_18 stay together in this order: DisplayXMLScreen walks them by value.
	/// </summary>
	FONT_14,
	FONT_15,
	FONT_16,
	FONT_17,
	FONT_18,
	/// <summary>
	/// MAX counts the fonts above it. Keep it last when adding fonts.
	/// </summary>
	MAX,
}

public enum eAlignHoriz
{
	Center,
	Left,
	Right,
}

public enum eAlignVert
{
	Center,
	Top,
	Bottom,
}
