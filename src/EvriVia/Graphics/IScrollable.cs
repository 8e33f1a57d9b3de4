using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using EvriVia.Helpers;

namespace EvriVia.Graphics
{
	/// <summary>
	/// Scrollable objects are a Class which has an Area (with center being 0,0) and a scrollable camera
	/// </summary>
	public interface IScrollable
	{
		void Update( TimeSpan elapsed );
		void Draw( SpriteBatch spriteBatch );
		void Draw( SpriteBatch spriteBatch, float fAlpha );
		/// <summary>
		/// Area is in pixels, with its center at 0,0.
		/// </summary>
		FloatRect/*pixels*/ Area { get; }
		Vector2 CameraPosition { get; set; }
	}
}
