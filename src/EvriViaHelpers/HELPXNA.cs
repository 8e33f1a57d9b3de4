/*
 * Small XNA conveniences: setting a game's fixed frame time, replacing a colour's alpha, and
 * formatting vectors as debug text.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;

namespace EvriVia.Helpers
{
	public class HELPXNA
	{
		public HELPXNA()
		{
		}
		
		public static void SetTargetFramerate(Game game, float fFramerate)
		{
			// TicksPerSecond is 10,000,000, so 60 fps gives 166666 ticks after truncation to int,
			// about 16.67 ms per frame.
			game.TargetElapsedTime = TimeSpan.FromTicks((int)(TimeSpan.TicksPerSecond / fFramerate));
		}
		
		/// <summary>
		/// This overload changes the caller's colour in place and also returns it; the overload
		/// below changes only a copy. Alpha 0..1 maps to 0..255, and 0.5 gives 127 because the cast
		/// truncates.
		/// </summary>
		public static Color ApplyAlphaToColor(ref Color color, float fAlpha)
		{
			color.A = (byte)(fAlpha * 255);
			return color;
		}
		
		public static Color ApplyAlphaToColor(Color color, float fAlpha)
		{
			Color c = color;
			c.A = (byte)(fAlpha * 255);
			return c;
		}
		
		public static string String(Vector2 v)
		{
			string szVector = string.Empty;
			// Produces text such as "X:1.500, Y:-2.000, " with three decimals in the current
			// culture, keeping the trailing separator.
			szVector += "X:" + v.X.ToString("F3") + ", ";
			szVector += "Y:" + v.Y.ToString("F3") + ", ";
			return szVector;
		}
		
		public static string String(Vector3 v)
		{
			string szVector = string.Empty;
			szVector += "X:" + v.X.ToString("F3") + ", ";
			szVector += "Y:" + v.Y.ToString("F3") + ", ";
			szVector += "Z:" + v.Z.ToString("F3") + ", ";
			return szVector;
		}
		
	}

}
