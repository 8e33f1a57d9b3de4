using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using EvriVia.Graphics;
using EvriVia.Helpers;
using EvriVia.Menu;
using EvriVia.Tests;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;

/// <summary>A screen that counts its input and draws and saves one number.</summary>
public class Spy : GameScreen
{
	public int iInput, iDraw, iState;
	public Spy() { }
	public Spy(bool bPopup) { IsPopup = bPopup; }
	public override void HandleInput(InputState input) { iInput++; }
	public override void Draw(SpriteBatch spriteBatch) { iDraw++; }
	/// <summary>
	/// Deserialize reads back the same single int, so the two must stay in step.
	/// </summary>
	public override void Serialize(Stream stream) { new BinaryWriter(stream).Write(iState); }
	public override void Deserialize(Stream stream) { iState = new BinaryReader(stream).ReadInt32(); }
}

public class ScreenTests
{
	public ScreenTests() { M.Setup(); }

	/// <summary>
	/// Converts a logical rectangle to pixels with both corners inclusive, e.g. corners (10,10) and
	/// (20,15) give an 11 x 6 rectangle.
	/// </summary>
	static Rectangle Px(FloatRect fr)
	{
		Vector2 a = VirtualScreen.Screen.LogicalToScreenPos(fr.UpperLeft), b = VirtualScreen.Screen.LogicalToScreenPos(fr.LowerRight);
		return new Rectangle((int)a.X, (int)a.Y, (int)(b.X - a.X) + 1, (int)(b.Y - a.Y) + 1);
	}

	[Fact]
	public void TopScreenAloneGetsInputAndCoversTheScreensBelowUnlessItIsAPopup()
	{
		GraphicsHost.Run(d =>
		{
			ScreenManager sm = M.Manager();
			Spy a = new Spy(), pop = new Spy(true), b = new Spy();
			sm.AddScreen(a, null);
			sm.AddScreen(pop, null);
			M.Step(sm);
			// Only the popup on top gets input, and the screen below it stays Active because a
			// popup does not cover it.
			Assert.Equal(new[] { 0, 1 }, new[] { a.iInput, pop.iInput });
			Assert.Equal(ScreenState.Active, a.ScreenState);

			sm.AddScreen(b, null);
			M.Step(sm);
			// Render is needed here because draw counts change only when the screens are drawn.
			M.Render(d, sm);
			Assert.Equal(new[] { 0, 1, 1 }, new[] { a.iInput, pop.iInput, b.iInput });
			// A screen that is not a popup hides both screens below it, and neither is drawn.
			Assert.Equal(new[] { ScreenState.Hidden, ScreenState.Hidden }, new[] { a.ScreenState, pop.ScreenState });
			Assert.Equal(new[] { 0, 0, 1 }, new[] { a.iDraw, pop.iDraw, b.iDraw });

			b.ExitScreen();
			M.Step(sm);
			Assert.Equal(new GameScreen[] { a, pop }, sm.GetScreens());
			// Once b has exited, the popup is on top again and takes the next input.
			Assert.Equal(new[] { 0, 2 }, new[] { a.iInput, pop.iInput });
		});
	}

	[Fact]
	public void SavedScreensComeBackWithTheirStateAndAFailedRestoreDropsTheSave()
	{
		GraphicsHost.Run(d =>
		{
			ScreenManager sm = M.Manager();
			sm.AddScreen(new Spy { iState = 7 }, null);
			sm.SerializeState();
			ScreenManager restored = M.Manager();
			Assert.True(restored.DeserializeState());
			Assert.Equal(7, Assert.IsType<Spy>(restored.GetScreens().Single()).iState);

			// A message box has no parameterless constructor, so it cannot be rebuilt.
			sm.AddScreen(new MessageBoxScreen("?", eFonts.Swansea, new[] { 20f }), null);
			sm.SerializeState();
			// The failed restore returns false and drops the save, so the next manager restores no
			// screens.
			Assert.False(M.Manager().DeserializeState());
			ScreenManager after = M.Manager();
			after.DeserializeState();
			Assert.Empty(after.GetScreens());
		});
	}

	[Fact]
	public void YesNoBoxPassesTheAnswerOnDrawsCentredAndCloses()
	{
		GraphicsHost.Run(d =>
		{
			ScreenManager sm = M.Manager();
			var answers = new List<string>();
			foreach (Keys key in new[] { Keys.Enter, Keys.Escape })
			{
				var box = new MessageBoxScreen("Quit now?\tReally?", eFonts.Swansea, new[] { 60f });
				box.SetYesNoInfoGlyphs(G.Tex(d, 1, Color.Green), G.Tex(d, 1, Color.Red), (bYes, pi) => answers.Add("yes " + bYes));
				box.FinishedCallback = pi => answers.Add("done");
				sm.AddScreen(box, null);
				M.Step(sm, 1000);
				// Ink is measured only inside this rectangle.
				Rectangle ink = G.Ink(M.Render(d, sm), M.W, new Rectangle(40, 40, 240, 160));
				// The box is centred within 2 pixels both ways, and its height of at least 40
				// pixels shows the text was drawn.
				Assert.True(Math.Abs(ink.Center.X - M.W / 2) <= 2 && Math.Abs(ink.Center.Y - M.H / 2) <= 2 && ink.Height >= 40, ink.ToString());
				box.HandleInput(M.Keys(key));
				M.Step(sm, 1000);
				Assert.Empty(sm.GetScreens());
			}
			// The answer callback runs before FinishedCallback, with true for Enter and false for
			// Escape.
			Assert.Equal(new[] { "yes True", "done", "yes False", "done" }, answers);
		});
	}

	[Fact]
	public void BoxWrappedToItsWidthKeepsEachLinesColourOnItsWrappedLines()
	{
		GraphicsHost.Run(d =>
		{
			ScreenManager sm = M.Manager();
			sm.AddScreen(new MessageBoxScreen("Title\nA reward that is described in far more words than one line holds",
				new[] { Color.White, Color.Red }, eFonts.Swansea, new[] { 40f, 30f }, 400f), null);
			M.Step(sm, 1000);
			// Only the red pixels are kept, which are those of the second line's colour.
			Rectangle red = G.Ink(M.Render(d, sm).Select(c => c.R > 150 && c.G < 60 ? c : Color.Black).ToArray(), M.W);
			// 30 units are 10 pixels: the red part takes more than one line.
			Assert.True(red.Height > 15, red.ToString());
		});
	}

	[Fact]
	public void ExceptionScreenListsTheExceptionFromTheTopLeftAndRaisesTheChoice()
	{
		GraphicsHost.Run(d =>
		{
			Exception e;
			try { throw new InvalidOperationException(new string('W', 150)); }
			catch (Exception ex) { e = ex; }
			// Its text is 3 units high: a logical screen 72 high makes that 10 pixels.
			VirtualScreen.Initialize(96f, 72f, M.W, M.H, (float)M.W / M.H);
			ScreenManager sm = M.Manager();
			var screen = new ExceptionScreen(e, eFonts.Swansea);
			var events = new List<string>();
			screen.Accepted += (s, a) => events.Add("accepted " + a.PlayerIndex);
			screen.Cancelled += (s, a) => events.Add("cancelled");
			sm.AddScreen(screen, null);
			Rectangle ink = G.Ink(M.Render(d, sm), M.W);
			Rectangle safe = Px(VirtualScreen.Screen.SafeArea);
			// The text starts at the safe area's upper left, within 2 pixels horizontally and 4
			// vertically.
			Assert.True(Math.Abs(ink.Left - safe.Left) <= 2 && Math.Abs(ink.Top - safe.Top) <= 4, ink + " " + safe);
			screen.HandleInput(M.Keys(Keys.Enter));
			// Enter raises Accepted with player One and closes the screen.
			Assert.Equal(new[] { "accepted One" }, events);
			Assert.Empty(sm.GetScreens());
		});
	}

	class Xml : DisplayXMLScreen
	{
		public Xml(string szFile) : base(szFile) { }
		/// <summary>
		/// Exposes the protected item lists so the test can check what was read.
		/// </summary>
		public List<TEXTITEM> Texts { get { return m_TextItemList; } }
		public List<BITMAPITEM> Bitmaps { get { return m_BitMapItemList; } }
	}

	[Fact]
	public void XmlScreenReadsItsItemsAndDrawsTextBitmapsAndGlyphs()
	{
		GraphicsHost.Run(d =>
		{
			ScreenManager sm = M.Manager();
			var screen = new Xml("Content/Screens/About.xml");
			sm.AddScreen(screen, null);
			Assert.Equal(new[] { eFonts.FONT_18, eFonts.FONT_14, eFonts.FONT_14 }, screen.Texts.Select(t => t.font));
			Assert.Equal(new[] { eAlignVert.Top, eAlignVert.Center, eAlignVert.Center }, screen.Texts.Select(t => t.AlignVert));
			Assert.Equal(new[] { SizeDimension.Width, SizeDimension.Height }, screen.Bitmaps.Select(b => b.Dim));
			var settings = InfoGlyphPresets.DefaultIGLowerLeft;
			settings.m_fButtonHeight = settings.m_fTextHeight = 60f;
			screen.SetInfoGlyphs(new INFOGLYPHS(settings, G.Tex(d, 1, Color.Blue), "Back"));
			// The third text's placeholder is replaced with an empty string, so that text draws
			// nothing (checked below).
			screen.SetPlaceholder(screen.Texts[2].szText, string.Empty);
			M.Step(sm, 1000);
			Color[] px = M.Render(d, sm);

			// Gives the pixel rectangle of a logical area of size s centred on v.
			Func<Vector2, Vector2, Rectangle> area = (v, s) => Px(new FloatRect(v.X - s.X / 2f, v.Y - s.Y / 2f, s.X, s.Y));
			// The first text is top-aligned, so its probe sits below its position; the other two
			// are centred vertically, so their probes sit on their own lines.
			Assert.False(G.Ink(px, M.W, area(screen.Texts[0].vPos + new Vector2(0f, 32f), new Vector2(400f, 64f))).IsEmpty);
			Assert.False(G.Ink(px, M.W, area(screen.Texts[1].vPos + new Vector2(200f, 0f), new Vector2(300f, 32f))).IsEmpty);
			Assert.True(G.Ink(px, M.W, area(screen.Texts[2].vPos + new Vector2(200f, 0f), new Vector2(300f, 32f))).IsEmpty);
			// Reads the pixel at the bitmap's position, at index y * width + x.
			Color picture = px[(int)(VirtualScreen.Screen.LogicalToScreenPos(screen.Bitmaps[0].vPos).Y) * M.W + (int)VirtualScreen.Screen.LogicalToScreenPos(screen.Bitmaps[0].vPos).X];
			Assert.True(picture.R > 200 && picture.G > 100 && picture.B < 80, picture.ToString());
			// With 60-unit buttons, a point 30 units in from the lower-left safe corner lies
			// inside the first glyph.
			Vector2 glyph = VirtualScreen.Screen.LogicalToScreenPos(VirtualScreen.Screen.SafeArea.LowerLeft + new Vector2(30f, -30f));
			Assert.Equal(Color.Blue, px[(int)glyph.Y * M.W + (int)glyph.X]);
		});
	}

	[Fact]
	public void InfoGlyphsStackFromTheirCornerAndDrawInsideTheirExtents()
	{
		GraphicsHost.Run(d =>
		{
			var settings = InfoGlyphPresets.DefaultIGLowerRight;
			settings.m_fButtonHeight = settings.m_fTextHeight = 60f;
			var glyphs = new INFOGLYPHS(settings, G.Tex(d, 1, Color.White), "Back");
			glyphs.Add(G.Tex(d, 1, Color.White), "Select one");
			FloatRect safe = VirtualScreen.Screen.SafeArea, ext = glyphs.Extents;
			// Two rows of 60 stack to a height of 120, anchored at the safe area's lower-right
			// corner.
			Assert.Equal(new[] { safe.Right, safe.Bottom, 120f }, new[] { ext.Right, ext.Bottom, ext.Height });
			Rectangle ink = G.Ink(M.Render(d, () => { var sb = new SpriteBatch(d); sb.Begin(); glyphs.Draw(sb, 255f); sb.End(); }), M.W);
			Rectangle box = Px(ext);
			// The 2-pixel margin absorbs rounding; the ink must also fill more than half the box
			// each way.
			box.Inflate(2, 2);
			Assert.True(box.Contains(ink) && ink.Width > box.Width / 2 && ink.Height > box.Height / 2, ink + " " + box);
		});
	}
}
