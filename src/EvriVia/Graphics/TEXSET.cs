/*
 * Pairs a background texture and a foreground texture in one value; both fields default to null.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;

using EvriVia.PureHelpers;

namespace EvriVia.Graphics
{
	public struct TEXSET
	{
		public Texture2D BG;
		public Texture2D FG;
	}
}
