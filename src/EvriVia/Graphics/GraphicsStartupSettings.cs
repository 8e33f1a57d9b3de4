/*
 * Plain mutable value type carrying a preferred back-buffer width and height plus a TV aspect
 * ratio; it has no behavior.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using EvriVia.PureHelpers;
using EvriVia.Helpers;

namespace EvriVia.Graphics
{
	public struct GraphicsStartupSettings
	{
		public int	iPreferredBackBufferWidth;
		public int	iPreferredBackBufferHeight;
		public float fTVAspectRatio;
	};
}
