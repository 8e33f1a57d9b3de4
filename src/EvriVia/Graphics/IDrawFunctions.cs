using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace EvriVia.Graphics
{
	public interface IDrawFunctions
	{
		/// <summary>
		/// Takes elapsed time per update, not total time.
		/// </summary>
		void Update( TimeSpan tsElasped );
		
		// Current doesn't support upper left, but does support aspect ratio aware drawing
		void DrawW( SpriteBatch spriteBatch, float fWidth, Vector2 vPos, float fAngle, SpriteEffects Effects, Color Color );
		void DrawH( SpriteBatch spriteBatch, float fHeight, Vector2 vPos, float fAngle, SpriteEffects Effects, Color Color );
		
		// Draws from vUpperLeft, not from the center
		void Draw( SpriteBatch spriteBatch, Vector2 vUpperLeft, Vector2 vSize, float fAngle, SpriteEffects Effects, Color Color );
		/// <summary>
		/// Same as the upper-left Draw, with position and size from the rect.
		/// </summary>
		void Draw( SpriteBatch spriteBatch, Helpers.FloatRect fr, float fAngle, SpriteEffects Effects, Color Color );
		
		// Center is at this point
		void DrawCenter( SpriteBatch spriteBatch, Vector2 vCenter, Vector2 vSize, float fAngle, SpriteEffects Effects, Color Color );
	}
}
