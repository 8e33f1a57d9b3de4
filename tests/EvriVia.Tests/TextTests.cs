using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using EvriVia.Graphics;
using EvriVia.Helpers;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace EvriVia.Tests
{
	public class TextTests
	{
		static readonly GameTime s_Time = new GameTime(TimeSpan.FromSeconds(1), TimeSpan.FromMilliseconds(16));

		/// <summary>
		/// G.Fonts loads once per process, so repeating it per test is cheap.
		/// </summary>
		public TextTests() { G.Fonts(); }

		[Fact]
		public void TextLandsOnItsSideOfTheAnchorForEachAlignment()
		{
			// The anchor, logical (0,0), is pixel (100,50).
			foreach (eAlignHoriz h in Enum.GetValues(typeof(eAlignHoriz)))
				foreach (eAlignVert v in Enum.GetValues(typeof(eAlignVert)))
				{
					Rectangle r = G.Ink(G.Draw(200, 100, (d, sb) => CTextManager.textManager.DrawString(sb, eFonts.Miramonte_Bold, "EEE", Vector2.Zero, Color.White, 20f, h, v, false)), 200);
					// The slack allows for glyph side bearings. Centred text must have Left+Right
					// within 5 px of 200.
					bool bX = h == eAlignHoriz.Left ? r.Left >= 100 && r.Left < 106 : h == eAlignHoriz.Right ? r.Right <= 101 && r.Right > 92 : Math.Abs(r.Left + r.Right - 200) <= 5;
					// Centred text must straddle row 50.
					bool bY = v == eAlignVert.Top ? r.Top >= 50 && r.Top < 58 : v == eAlignVert.Bottom ? r.Bottom <= 51 && r.Bottom > 40 : r.Top < 50 && r.Bottom > 50;
					Assert.True(bX && bY, h + " " + v + " " + r);
				}
		}

		[Fact]
		public void SmallestInt32StartsAtThePenLikeAnyString()
		{
			// The pen, logical (-90,0), is pixel (10,50); the text is about 60 wide.
			Func<SpriteBatch, Vector2>[] draws = {
				sb => CTextManager.textManager.DrawInt32(sb, eFonts.Miramonte_Bold, int.MinValue, new Vector2(-90f, 0f), Color.White, 10f, eAlignHoriz.Left, eAlignVert.Top),
				sb => CTextManager.textManager.DrawInt32Ex(sb, eFonts.Miramonte_Bold, int.MinValue, new Vector2(-90f, 0f), Color.White, 10f, eAlignHoriz.Left, eAlignVert.Top) };
			foreach (var draw in draws)
				Assert.InRange(G.Ink(G.Draw(200, 100, (d, sb) => draw(sb)), 200).Left, 10, 13);
		}

		[Fact]
		public void FloatBetweenMinusOneAndZeroDrawsItsMinusFirst()
		{
			// After the label, -0.5 starts with the minus, drawn just as the pieces "E", "-" are.
			CTextManager tm = CTextManager.textManager;
			Vector2 v = new Vector2(-90f, 0f);
			Color[] minus = G.Draw(200, 100, (d, sb) => tm.DrawStrings(sb, eFonts.Miramonte_Bold, new[] { "E", "-" }, v, Color.White, 20f, eAlignHoriz.Left, eAlignVert.Top));
			Color[] px = G.Draw(200, 100, (d, sb) => tm.DrawStringAndFloat(sb, eFonts.Miramonte_Bold, "E", -0.5f, 1, v, Color.White, 20f, eAlignHoriz.Left, eAlignVert.Top));
			Rectangle r = G.Ink(minus, 200);
			// Only pixels inside the ink of "E-" are compared; the digits after differ by design.
			Assert.All(Enumerable.Range(0, px.Length).Where(i => r.Contains(i % 200, i / 200)), i => Assert.Equal(minus[i], px[i]));
		}

		[Fact]
		public void MeasuresByHeightAndWrapsByWidth()
		{
			VirtualScreen.Initialize(200, 100, 200, 100, 2f);
			CTextManager tm = CTextManager.textManager;
			Vector2 m = tm.GetSpritefontFromEnum(eFonts.Swansea).MeasureString("aa bb");
			float w = tm.StringLengthFromHeight("aa bb", eFonts.Swansea, 10f);
			// Width scales with height: w = 10 * m.X / m.Y, and doubling the height doubles it.
			Assert.Equal(10f * m.X / m.Y, w, 3);
			Assert.Equal(2f * w, tm.StringLengthFromHeight("aa bb", eFonts.Swansea, 20f), 3);
			// A character the font lacks is measured (and drawn) as '*'.
			Assert.Equal(tm.StringLengthFromHeight("*", eFonts.Wickhop, 10f), tm.StringLengthFromHeight("\u20ac", eFonts.Wickhop, 10f));
			// A width just over "aa bb" forces one pair per line. The blank line stays as "", and
			// an overlong word keeps its own line unsplit.
			Assert.Equal(new[] { "aa bb", "cc dd", "", "wordwiderthanthat" }, tm.WrapString("aa bb cc dd\n \nwordwiderthanthat", 10f, w * 1.01f, eFonts.Swansea));
		}

		[Fact]
		public void TextDrawerStepsDownOneLinePerCall()
		{
			Color[] px = G.Draw(64, 64, (d, sb) =>
			{
				var td = new TextDrawer();
				td.Reset(sb, eFonts.Miramonte_Bold, new Vector2(-30f, -30f), 10f, eAlignHoriz.Left, eAlignVert.Top);
				td.DrawLine("EE");
				td.SkipLine();
				td.JumpToLine(3);
				td.DrawLine("EE");
			});
			Assert.Equal(new[] { true, false, false, true }, Enumerable.Range(0, 4).Select(i => !G.Ink(px, 64, new Rectangle(0, 2 + 10 * i, 64, 10)).IsEmpty));
		}

		[Fact]
		public void TextBlockWrapsAndAlignsInsideItsMargins()
		{
			// Margins of 4 keep the text within pixels 4..60. A height above 12 means it wrapped
			// onto more than one 10-unit line.
			Rectangle r = G.Ink(G.Draw(64, 64, (d, sb) =>
				new TextBlock(new FloatRect(-32f, -32f, 64f, 64f), new Vector2(4f, 4f), 0f, G.Tex(d, 1, Color.Black), "EE EE EE EE EE", new[] { 10f },
					eFonts.Miramonte_Bold, eAlignHoriz.Right, eAlignVert.Top, false).Draw(sb, 1f)), 64);
			Assert.InRange(r.Right, 52, 61);
			Assert.InRange(r.Top, 4, 10);
			Assert.True(r.Height > 12, r.ToString());
			// Bottom puts the last line's bottom on the area's bottom, 4 px above the edge.
			r = G.Ink(G.Draw(64, 64, (d, sb) =>
				new TextBlock(new FloatRect(-32f, -32f, 64f, 64f), new Vector2(4f, 4f), 0f, G.Tex(d, 1, Color.Black), "EE EE", new[] { 10f },
					eFonts.Miramonte_Bold, eAlignHoriz.Left, eAlignVert.Bottom, false).Draw(sb, 1f)), 64);
			Assert.InRange(r.Bottom, 54, 60);
		}

		[Fact]
		public void ButtonAndLoadingIconDrawTheirTextIntoTheCallersBatch()
		{
			Color[] px = G.Draw(64, 64, (d, sb) =>
			{
				var button = new HGButton(new FloatRect(-32f, -32f, 20f, 20f), G.Tex(d, 1, Color.Blue), null, o => { });
				button.SetText("E", 12f);
				button.Draw(sb, 1f);
				var icon = new LoadingIcon(G.Tex(d, 1, Color.Red), new Vector2(16f, 16f), 10f, "EE", 8f, "EE", 8f, 8f, 0f) { Percentage = 50 };
				icon.Update(TimeSpan.FromSeconds(1));
				icon.Draw(sb, 1f);
			});
			Assert.Equal(Color.Blue, px[2 * 64 + 2]);
			// A near-white pixel inside the blue 20x20 button is the text's ink.
			Assert.Contains(Enumerable.Range(0, 20 * 64).Where(i => i % 64 < 20), i => px[i].R > 200);
			Assert.Contains(Color.Red, px);
			// The icon centred at logical (16,16) is pixel (48,48); its ink must span rows above
			// 40 to below 56.
			Rectangle r = G.Ink(px, 64, new Rectangle(32, 32, 32, 32));
			Assert.True(r.Top < 40 && r.Bottom > 56, r.ToString());
			// Faded out in the screens' NonPremultiplied batch, a disabled button leaves nothing, its text included.
			px = G.Draw(64, 64, (d, sb) =>
			{
				var button = new HGButton(new FloatRect(-32f, -32f, 20f, 20f), G.Tex(d, 1, Color.Blue), null, o => { }) { Enabled = false };
				button.SetText("E", 12f);
				button.Draw(sb, 0f);
			}, BlendState.NonPremultiplied);
			Assert.True(G.Ink(px, 64).IsEmpty);
		}

		[Fact]
		public void DebugOverlaysDrawAndTheMessageListFadesOut()
		{
			Game game = GraphicsHost.Instance.Game;
			Vector2 v = new Vector2(-30f, -30f);
			foreach (DrawableGameComponent c in new DrawableGameComponent[] { new StaticString(game, "EE", v, 10f), new FrameRateCounter(game, v, 10f), new GCCounters(game, v, 10f) })
				Assert.False(G.Ink(G.Render(64, 64, d => { c.Initialize(); c.Update(s_Time); c.Draw(s_Time); }), 64).IsEmpty, c.GetType().Name);

			MessageListComponent List(MsgListType t) => new MessageListComponent(game, new MsgListSettings(Color.White, 0, 0, v, 2f, 10f, eAlignHoriz.Left, eAlignVert.Top, 4, eFonts.Swansea, t));
			bool Shows(MessageListComponent m) => !G.Ink(G.Render(64, 64, d => m.Draw(s_Time)), 64).IsEmpty;
			// NoMessages accepts messages but never draws them.
			MessageListComponent list = List(MsgListType.Normal), none = List(MsgListType.NoMessages);
			G.Render(64, 64, d => { list.Initialize(); none.Initialize(); });
			list.AddDebugMessage("EE");
			none.AddDebugMessage("EE");
			Assert.True(Shows(list));
			Assert.False(Shows(none));
			Thread.Sleep(5);
			list.Update(s_Time);
			list.Update(s_Time);
			Assert.False(Shows(list));

			Color[] px = G.Render(64, 64, d =>
			{
				var grid = new GridComponent(game, 0, new PrimitiveBatch(d, new Vector2(64f, 64f)), true) { bDrawGrid = true };
				grid.GridParams.vGridSpacing = new Vector2(16f, 16f);
				grid.Initialize();
				grid.Draw(s_Time);
			});
			// Logical 16 is pixel 48; rasterisation may land the line on 47 instead. Pixel 40,
			// between lines, stays black.
			Assert.True(px[10 * 64 + 47] == Color.White || px[10 * 64 + 48] == Color.White);
			Assert.Equal(Color.Black, px[10 * 64 + 40]);
		}
	}
}
