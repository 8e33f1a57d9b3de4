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
