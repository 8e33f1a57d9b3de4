using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using EvriVia.Graphics;
using EvriVia.Helpers;
using EvriVia.PureHelpers;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace EvriVia.Tests
{
	public class GraphicsTests
	{
		static readonly Color[] s_Quad = { Color.Red, Color.Green, Color.Blue, Color.White };

		[Fact]
		public void VirtualScreenMapsLogicalUnitsToPixels()
		{
			// 1280x720 logical onto 1920x1080 is a scale of 1.5, with logical (0,0) at the screen
			// centre (960,540).
			VirtualScreen s = VirtualScreen.Initialize(1280f, 720f, 1920f, 1080f, 16f / 9f);
			Assert.Same(s, VirtualScreen.Screen);
			Assert.Equal(new Vector2(960f, 540f), s.LogicalToScreenPos(Vector2.Zero));
			Assert.Equal(new Vector2(-640f, -360f), s.ScreenToLogicalPos(Vector2.Zero));
			Assert.Equal(new Vector2(150f, 75f), s.LogicalToScreenSize(new Vector2(100f, 50f)));
			Assert.Equal(new Vector2(100f, 50f), s.ScreenToLogicalSize(new Vector2(150f, 75f)));
			Assert.Equal(new Rectangle(0, 0, 1920, 1080), s.LogicalToScreenRect(new Rectangle(-640, -360, 1280, 720)));
			// The safe area is 80% of the logical screen: 640 * 0.8 = 512, 360 * 0.8 = 288.
			Assert.Equal((new Vector2(-512f, -288f), new Vector2(512f, 288f)), (s.SafeArea.UpperLeft, s.SafeArea.LowerRight));
		}

		[Fact]
		public void StartupSettingsPickSizeAndAspect()
		{
			GraphicsStartupSettings x = GraphicsHost.Run(d => GetGraphicsStartupSettings.GetForXboxAndWindows(true));
			Assert.Equal((800, 600, 4f / 3f), (x.iPreferredBackBufferWidth, x.iPreferredBackBufferHeight, x.fTVAspectRatio));
			// Phone aspect is width over height: 800 / 480.
			Assert.Equal(800f / 480f, GetGraphicsStartupSettings.GetForPhone(false, 800, 480).fTVAspectRatio, 4);
		}

		[Fact]
		public void SpritesLandWhereAskedAndTexBasicFlips()
		{
			Color[] px = G.Draw(64, 64, (d, sb) =>
			{
				Texture2D t = G.Tex(d, 2, s_Quad);
				// Logical -32..-16 is pixels 0..15, so each of the 2x2 texels covers 8x8 pixels.
				HELPSPRITE.DrawSprite(sb, t, new FloatRect(-32f, -32f, 16f, 16f), 0f, SpriteEffects.None, Color.White);
				// Centred at (8,-24) with width 16, this covers pixels 32..47 by 0..15. The
				// horizontal flip puts green left of red.
				new TexBasic(t).DrawW(sb, 16f, new Vector2(8f, -24f), 0f, SpriteEffects.FlipHorizontally, Color.White);
				// The vertical flip swaps the rows: blue/white on top, red/green below.
				new TexBasic(t).DrawH(sb, 16f, new Vector2(8f, 8f), 0f, SpriteEffects.FlipVertically, Color.White);
			});
			Assert.Equal(new[] { Color.Red, Color.Green, Color.Blue, Color.Green, Color.Red, Color.Blue, Color.Green, Color.Black },
				new[] { (4, 4), (12, 4), (4, 12), (36, 4), (44, 4), (36, 36), (44, 44), (20, 20) }.Select(p => px[p.Item2 * 64 + p.Item1]));
		}

		[Fact]
		public void AnimatedSpritesStepFramesAndMovingOnesLeaveWhenDone()
		{
			Texture2D sheet = GraphicsHost.Run(d => G.Tex(d, 4, s_Quad));
			Color Frame(AnimatableSprite s) => G.Draw(8, 8, (d, sb) => s.DrawCenter(sb, Vector2.Zero, new Vector2(8f, 8f), 0f, SpriteEffects.None, Color.White))[36];
			var once = new AnimatableSprite(sheet, 1, 1, 4, 4);
			var loop = new AnimatableSprite(sheet, 1, 1, 4, 4);
			once.Play(false);
			loop.Play(true);
			// The first Update after Play only starts the clip; 0.6 s at 4 fps is frame 2.
			foreach (AnimatableSprite s in new[] { once, loop })
				foreach (double t in new[] { 5.0, 0.6 })
					s.Update(TimeSpan.FromSeconds(t));
			// 0.6 s at 4 fps is frame 2, the blue texel.
			Assert.Equal(Color.Blue, Frame(once));
			// Another second ends "once" on its last frame (white). "loop" at 1.2 s is frame 4,
			// which wraps to 0 (red).
			once.Update(TimeSpan.FromSeconds(1));
			loop.Update(TimeSpan.FromSeconds(0.6));
			Assert.Equal((Color.White, SpriteAnimationStatus.Ended), (Frame(once), once.Status));
			Assert.Equal((Color.Red, SpriteAnimationStatus.Playing), (Frame(loop), loop.Status));

			var manager = new SpriteAnimationManager();
			manager.Add(new AnimatableSpriteDescriptor(sheet, 1, 1, 4, 4), Vector2.Zero, new Vector2(8f, 0f), new Vector2(4f, 4f));
			// As with Play, the first Update only starts the clip.
			manager.Update(TimeSpan.Zero);
			manager.Update(TimeSpan.FromSeconds(0.6));
			Assert.Equal(Color.Blue, G.Draw(16, 16, (d, sb) => manager.Draw(sb))[8 * 16 + 12]);
			manager.Update(TimeSpan.FromSeconds(1));
			// Once the clip ends, the manager drops the sprite and nothing is drawn.
			Assert.True(G.Ink(G.Draw(16, 16, (d, sb) => manager.Draw(sb)), 16).IsEmpty);
		}

		[Fact]
		public void ButtonsFireOnTapsAndASetWithoutSelectionTakesTheFirstTap()
		{
			var hits = new List<object>();
			HGButton B(float x, object tag) => new HGButton(new FloatRect(x, 0f, 10f, 10f), null, tag, hits.Add);
			HGButton solo = B(0f, "solo");
			Assert.False(solo.ProcessTapSolo(new Vector2(20f, 5f)));
			Assert.True(solo.ProcessTapSolo(new Vector2(5f, 5f)));
			solo.Enabled = false;
			Assert.False(solo.ProcessTapSolo(new Vector2(5f, 5f)));
			// With -1 nothing is selected. The first tap selects and fires button 0, and a second
			// tap on the selected button does not fire again.
			var set = new HGButtonSet(new List<HGButton> { B(0f, 0), B(20f, 1) }, -1, false, false, null);
			foreach (float x in new[] { 5f, 5f, 25f })
				set.ProcessTap(new Vector2(x, 5f));
			Assert.Equal(new object[] { "solo", 0, 1 }, hits);
			Assert.Equal(1, set.Selected);
		}

		[Fact]
		public void ProgressBarCropsItsFillByDirectionAndDrawsWithoutOne()
		{
			// The bar spans pixels 0..63 x 24..39; the fill texture (2x2) is smaller than the background (4x4).
			var cases = new (ProgressBarDirection dir, int x, int y, Color c)[]
			{
				(ProgressBarDirection.Right, 24, 28, Color.Red), (ProgressBarDirection.Right, 8, 36, Color.Blue), (ProgressBarDirection.Right, 40, 28, Color.Black),
				(ProgressBarDirection.Left, 40, 28, Color.Green), (ProgressBarDirection.Left, 56, 36, Color.White), (ProgressBarDirection.Left, 24, 28, Color.Black),
				(ProgressBarDirection.Up, 16, 36, Color.Blue), (ProgressBarDirection.Up, 48, 36, Color.White), (ProgressBarDirection.Up, 16, 28, Color.Black),
				(ProgressBarDirection.Down, 16, 28, Color.Red), (ProgressBarDirection.Down, 48, 28, Color.Green), (ProgressBarDirection.Down, 16, 36, Color.Black),
			};
			foreach (var c in cases)
			{
				Color[] px = G.Draw(64, 64, (d, sb) =>
				{
					// The 4x4 background is all transparent zeros, so only the fill shows.
					var bar = new ProgressBar(G.Tex(d, 4, new Color[16]), G.Tex(d, 2, s_Quad), null) { Direction = c.dir, CurrentProgress = 50f };
					bar.SetBGFloatRect(new FloatRect(-32f, -8f, 64f, 16f));
					bar.Draw(sb, Color.White);
				});
				// At 50% the fill keeps the half of its texture on the side it grows from, cropped
				// rather than squashed: Right shows the red/blue column, Up the blue/white row.
				Assert.True(px[c.y * 64 + c.x] == c.c, c.ToString());
			}
			// With the static texture on top and no fill texture, the bar draws its background alone.
			Color[] top = G.Draw(64, 64, (d, sb) =>
			{
				var bar = new ProgressBar(G.Tex(d, 1, Color.Red), null, null) { Direction = ProgressBarDirection.Right, CurrentProgress = 50f };
				// SetDrawOrder is non-public and reached by name; renaming it breaks this test.
				typeof(ProgressBar).GetMethod("SetDrawOrder", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(bar, new object[] { ProgressBarDrawOrder.StaticOnTop });
				bar.SetBGFloatRect(new FloatRect(-32f, -8f, 64f, 16f));
				bar.Draw(sb, Color.White);
			});
			Assert.Equal(Color.Red, top[32 * 64 + 32]);
		}

		[Fact]
		public void BackgroundsCoverTheScreenAndTheCollageShowsEachTexture()
		{
			InitGraphics.SetLogging(LoggingFactory.CreateLogging());
			Color[] px = G.Draw(64, 64, (d, sb) =>
			{
				// A 16-unit tile scrolled any distance must still leave no gap anywhere on the
				// screen.
				var tiles = new TiledSpriteBackground(G.Tex(d, 1, Color.Red), 16f, new Vector2(3f, -5f));
				tiles.Update(new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(1.3)));
				tiles.Draw(sb);
			});
			Assert.All(px, c => Assert.Equal(Color.Red, c));

			SlowScroller scroller = GraphicsHost.Run(d => new SlowScroller(G.Tex(d, 2, s_Quad), 1.5f, 10f));
			for (int i = 0; i < 20; i++)
				scroller.Update(TimeSpan.FromSeconds(0.1));
			// A step may overshoot the texture's range by its own movement (1 unit): the edges may show it.
			Color[] drift = G.Draw(64, 64, (d, sb) => scroller.Draw(sb));
			Assert.DoesNotContain(Color.Black, drift.Where((c, i) => i % 64 is > 3 and < 60 && i / 64 is > 3 and < 60));

			// The collage sizes its tiles for 16:9 pictures.
			Texture2D Wide(GraphicsDevice d, Color c) => G.Tex(d, 16, Enumerable.Repeat(c, 144).ToArray());
			Color[] Collage(bool bRandom)
			{
				Color[] p = G.Draw(64, 64, (d, sb) => new ScrollingSpriteCollage(new[] { Wide(d, Color.Red), Wide(d, Color.Green) }, 2, 1, 0f, 0f, 0f, bRandom, false).Draw(sb, Color.White));
				// Samples at x=10 and x=60 fall in the left and right tiles.
				return new[] { p[32 * 64 + 10], p[32 * 64 + 60] };
			}
			Assert.Equal(new[] { Color.Red, Color.Green }, Collage(false));
			// A random order is accepted either way; sorting by G puts red (0) before green.
			Assert.Equal(new[] { Color.Red, Color.Green }, Collage(true).OrderBy(c => c.G));
		}

		[Fact]
		public void PrimitiveBatchDrawsBoxesAndLinesPastItsBuffer()
		{
			Color[] px = G.Render(300, 32, d =>
			{
				var pb = new PrimitiveBatchDebug(d, new Vector2(300f, 32f));
				pb.Begin(PrimitiveType.LineList, false);
				// Half-pixel coordinates put the outline on pixel centres: row 8 is red and the
				// inside stays black.
				pb.DrawBox(new Vector2(8.5f, 8.5f), new Vector2(24.5f, 24.5f), Color.Red);
				// 260 lines, enough to run past the batch's buffer. Every column 40..299 must
				// still come out white, the default line colour.
				for (int x = 40; x < 300; x++)
					pb.DrawLine(new Vector2(x + 0.5f, 0f), new Vector2(x + 0.5f, 32f));
				pb.End();
				pb.Dispose();
			});
			Assert.Equal((Color.Red, Color.Black), (px[8 * 300 + 16], px[16 * 300 + 16]));
			Assert.All(Enumerable.Range(40, 260), x => Assert.Equal(Color.White, px[16 * 300 + x]));
		}
	}
}
