/*
 * Base for items shown by ScrollingScreen, holding a fixed unscrolled position and height;
 * ScrollingScreen passes the scrolled position to Draw.
 */
using EvriVia.Menu;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace EvriVia.Menu
{
	public abstract class Scrollable
	{
		private Vector2 _vPos;
		public abstract void Draw(SpriteBatch spriteBatch, Vector2 vPos);
		private float _height;

		public Scrollable(
		  Vector2 p_vPos
		  , float p_fHeight
		  )
		{
			_vPos = p_vPos;
			_height = p_fHeight;
		}

		public float Height
		{
			get
			{
				return _height;
			}
		}

		public Vector2 VPos
		{
			get
			{
				return _vPos;
			}
		}
	}
}
