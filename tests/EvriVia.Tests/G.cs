using System;
using System.Linq;
using EvriVia.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace EvriVia.Tests
{
	/// <summary>Drawing helpers: the logical screen is the target's own pixels, origin at its centre.</summary>
	static class G
	{
		static bool s_bFonts;

		/// <summary>The start's font names (Fonts/&lt;eFonts member&gt;), loaded once from the built .xnb files.</summary>
		public static void Fonts()
		{
			if (s_bFonts) return;
			GraphicsHost.Run(d =>
			{
				InitGraphics.SetGraphicsDevice(d);
				CTextManager.InitializeWithFallback();
				CTextManager.textManager.m_szFontNames = Enumerable.Range(0, (int)eFonts.MAX).Select(i => "Fonts/" + (eFonts)i).ToArray();
				CTextManager.textManager.LoadContent(new ContentManager(GraphicsHost.Instance.Game.Services, "Content"));
			});
			s_bFonts = true;
		}

		public static Texture2D Tex(GraphicsDevice d, int w, params Color[] px)
		{
			var t = new Texture2D(d, w, px.Length / w);
			t.SetData(px);
			return t;
		}

		public static Color[] Render(int w, int h, Action<GraphicsDevice> draw)
		{
			VirtualScreen.Initialize(w, h, w, h, (float)w / h);
			return GraphicsHost.Render(w, h, Color.Black, draw);
		}

		/// <summary>Draws inside one open batch, as the parts' callers do.</summary>
		public static Color[] Draw(int w, int h, Action<GraphicsDevice, SpriteBatch> draw, BlendState blend = null)
		{
			return Render(w, h, d =>
			{
				using (var sb = new SpriteBatch(d))
				{
					sb.Begin(blendState: blend, samplerState: SamplerState.PointClamp);
					draw(d, sb);
					sb.End();
				}
			});
		}

		/// <summary>Bounding box of the lit pixels (within area, if given); empty if none.</summary>
		public static Rectangle Ink(Color[] px, int w, Rectangle? area = null)
		{
			int x0 = int.MaxValue, y0 = int.MaxValue, x1 = -1, y1 = -1;
			for (int i = 0; i < px.Length; i++)
			{
				int x = i % w, y = i / w;
				if (px[i].R + px[i].G + px[i].B < 96 || (area.HasValue && !area.Value.Contains(x, y))) continue;
				x0 = Math.Min(x0, x); y0 = Math.Min(y0, y); x1 = Math.Max(x1, x); y1 = Math.Max(y1, y);
			}
			return x1 < 0 ? Rectangle.Empty : new Rectangle(x0, y0, x1 - x0 + 1, y1 - y0 + 1);
		}
	}
}
