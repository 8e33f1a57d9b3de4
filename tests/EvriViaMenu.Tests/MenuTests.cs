using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using EvriVia.Graphics;
using EvriVia.Helpers;
using EvriVia.Menu;
using EvriVia.Tests;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Xunit;

public class MenuTests
{
	public MenuTests() { M.Setup(); }

	static bool Down(InputState input, List<Keys> ignore = null, PlayerIndex? player = null)
	{
		PlayerIndex pi;
		return HELPMENUMAPPING.IsMenuDown(input, null, ignore, player, out pi);
	}

	static GamePadState Stick(float fY)
	{
		return new GamePadState(new GamePadThumbSticks(new Vector2(0f, fY), Vector2.Zero), new GamePadTriggers(), new GamePadButtons(), new GamePadDPad());
	}

	[Fact]
	public void MenuCommandsFireOnNewPressesRepeatWhenHeldAndHonourDeadZoneIgnoresAndPlayer()
	{
		GraphicsHost.Run(d =>
		{
			InputState keys = M.Keys(Keys.Down);
			PlayerIndex pi;
			Assert.True(HELPMENUMAPPING.IsMenuSelect(M.Keys(Keys.Space), null, null, null, out pi) && pi == PlayerIndex.One);
			Assert.Equal(new[] { true, false, false }, new[] { Down(keys), Down(keys, new List<Keys> { Keys.Down }), Down(keys, null, PlayerIndex.Two) });
			// Copying current to last turns the key into a held one, not a new press.
			keys.LastKeyboardStates[0] = keys.CurrentKeyboardStates[0];
			Assert.False(Down(keys));

			// Down is negative Y: -0.4 falls short of the default threshold and -0.6 passes. A 0.3
			// dead zone lets -0.4 count.
			Assert.Equal(new[] { false, true }, new[] { Down(M.Pad(Stick(-0.4f))), Down(M.Pad(Stick(-0.6f))) });
			InputState stick = M.Pad(Stick(-0.4f));
			stick.SetDeadZone(0.3f);
			Assert.True(Down(stick));

			InputState held = M.Pad(M.Buttons(Buttons.DPadDown), M.Buttons(Buttons.DPadDown));
			// A held DPad is not a new press, but after 300 ms the hold repeats.
			held.UpdateProcessHolds();
			Assert.False(Down(held));
			Thread.Sleep(300);
			held.UpdateProcessHolds();
			Assert.True(Down(held));
		});
	}

	class Menu : MenuScreen
	{
		public readonly List<string> Log = new List<string>();
		public Menu() : base("Menu", 60f, 40f, eAlignHoriz.Center, MenuVerticalAlignment.Center)
		{
			for (int i = 0; i < 5; i++)
				CreateMenuEntry("Item " + i, null, (s, e) => Log.Add("select " + e.MenuSelection));
			CreateMenuEntryIncDec("Volume", null, (s, e) => Log.Add("inc"), (s, e) => Log.Add("dec"));
			CreateMenuEntryColumnsIncDec("Name\tValue", null, new[] { -300f, 300f }, new[] { eAlignHoriz.Left, eAlignHoriz.Right }, null, null);
			// Paging moves by three entries.
			ScrollWindow = 3;
		}
		public int Selected { get { return selectedEntry; } }
		public string LastText { get { return MenuEntries.Last().Text; } }
		protected override void OnCancel() { Log.Add("back"); base.OnCancel(); }
	}

	[Fact]
	public void MenuWrapsPagesChangesValuesDrawsColumnsAndGoesBack()
	{
		GraphicsHost.Run(d =>
		{
			ScreenManager sm = M.Manager();
			var menu = new Menu();
			menu.SetUpDownTextures(G.Tex(d, 1, Color.Gray), G.Tex(d, 1, Color.Gray));
			sm.AddScreen(menu, null);
			M.Step(sm, 1000);
			var moves = new List<int>();
			foreach (Keys key in new[] { Keys.Up, Keys.Down, Keys.PageDown, Keys.PageDown, Keys.PageDown, Keys.PageUp })
			{
				menu.HandleInput(M.Keys(key));
				moves.Add(menu.Selected);
			}
			// Seven entries (0 to 6): Up from 0 wraps to 6, Down wraps to 0, PageDown stops at 6,
			// and PageUp goes back 3.
			Assert.Equal(new[] { 6, 0, 3, 6, 6, 3 }, moves);
			// Enter selects entry 3, then two Downs reach Volume (5), where Right increments and
			// Left decrements.
			foreach (Keys key in new[] { Keys.Enter, Keys.Down, Keys.Down, Keys.Right, Keys.Left })
				menu.HandleInput(M.Keys(key));
			try
			{
				// The automation text matches "Item 1" despite the case.
				MenuScreen.AutomationMenuItemChosen = () => "item 1";
				menu.HandleInput(new InputState());
			}
			finally { MenuScreen.AutomationMenuItemChosen = null; }
			Assert.Equal(new[] { "select 3", "inc", "dec", "select 1" }, menu.Log);

			// The columns entry keeps its text and draws each part at its column, selected in yellow.
			Assert.Equal("Name\tValue", menu.LastText);
			menu.HandleInput(M.Keys(Keys.Down));
			M.Step(sm, 1000);
			Color[] px = M.Render(d, sm);
			Rectangle yellow = G.Ink(px.Select(c => c.R > 150 && c.G > 150 && c.B < 80 ? c : Color.Black).ToArray(), M.W);
			// Columns at -300 and 300 logical units are 100 pixels either side of the centre at
			// the one-third scale.
			Assert.True(Math.Abs(yellow.Left - (M.W / 2 - 100)) <= 2 && Math.Abs(yellow.Right - (M.W / 2 + 100)) <= 3, yellow.ToString());

			menu.HandleInput(M.Keys(Keys.Escape));
			M.Step(sm, 1000);
			Assert.Equal("back", menu.Log.Last());
			// Cancel removes the screen once a step has run.
			Assert.Empty(sm.GetScreens());
		});
	}

	[Fact]
	public void ButtonSetMovesByPadPressesByPadOrTapAndSkipsDisabledButtons()
	{
		GraphicsHost.Run(d =>
		{
			var calls = new List<string>();
			var set = new HGButtonSetEx(new FloatRect(-300f, -200f, 600f, 400f), 4, 2, new Vector2(10f), new Vector2(200f, 100f), 40f,
				new[] { G.Tex(d, 1, Color.Gray) }, null, -1, false, false, (a, b, c) => calls.Add(a + " " + b + " " + c));
			// From no selection (-1), the first move selects button 0. A with DPadRight in one
			// input gives a single call naming button 3.
			set.HandleInput(M.Pad(M.Buttons(Buttons.DPadRight)));
			set.HandleInput(M.Pad(M.Buttons(Buttons.DPadDown)));
			set.HandleInput(M.Pad(M.Buttons(Buttons.A, Buttons.DPadRight)));
			Assert.Equal(new[] { "-1 0 -1", "-1 2 0", "3 -1 2" }, calls);

			// A tap on disabled button 0 adds no call; a tap on button 1 selects it.
			set.Disable(0);
			foreach (int i in new[] { 0, 1 })
			{
				InputState tap = new InputState();
				Vector2 v = VirtualScreen.Screen.LogicalToScreenPos(set.ButtonArea(i).Center);
				tap.Gestures.Add(new GestureSample(GestureType.Tap, TimeSpan.Zero, v, Vector2.Zero, Vector2.Zero, Vector2.Zero));
				set.HandleInput(tap);
			}
			Assert.Equal(new[] { "-1 0 -1", "-1 2 0", "3 -1 2", "1 -1 3" }, calls);
			Assert.Equal(1, set.Selected);
		});
	}

	[Fact]
	public void ButtonSetReachesThePartlyFilledLastRowAndStaysOnItsButtons()
	{
		GraphicsHost.Run(d =>
		{
			// Three buttons, two to a row: the second row holds button 2 alone.
			var calls = new List<string>();
			var set = new HGButtonSetEx(new FloatRect(-300f, -200f, 600f, 400f), 3, 2, new Vector2(10f), new Vector2(200f, 100f), 40f,
				new[] { G.Tex(d, 1, Color.Gray) }, null, -1, false, true, (a, b, c) => calls.Add(a + " " + b + " " + c));
			// A with nothing selected only selects button 0. Right from the row's end reaches
			// button 2, and from there Down and Right add no call.
			foreach (Buttons button in new[] { Buttons.A, Buttons.DPadRight, Buttons.DPadRight, Buttons.DPadDown, Buttons.DPadRight, Buttons.A })
				set.HandleInput(M.Pad(M.Buttons(button)));
			Assert.Equal(new[] { "-1 0 -1", "-1 1 0", "-1 2 1", "2 -1 2" }, calls);
		});
	}

	class RightMenu : MenuScreen
	{
		public readonly List<string> Log = new List<string>();
		public RightMenu() : base("", 60f, 40f, eAlignHoriz.Right, MenuVerticalAlignment.Center)
		{
			CreateMenuEntryIncDecSel("Volume", null, (s, e) => Log.Add("inc"), (s, e) => Log.Add("dec"), (s, e) => Log.Add("select"));
		}
	}

	[Fact]
	public void RightAlignedMenuTapsSelectTheEntryAndStepItFromEitherSide()
	{
		GraphicsHost.Run(d =>
		{
			ScreenManager sm = M.Manager();
			var menu = new RightMenu();
			sm.AddScreen(menu, null);
			M.Step(sm, 1000);
			// The text ends at x = 0; its touch area starts halfway down the text, so the taps go at its lower edge.
			Rectangle entry = G.Ink(M.Render(d, sm), M.W);
			foreach (int x in new[] { entry.Left - 10, entry.Center.X, entry.Right + 10 })
			{
				InputState tap = new InputState();
				tap.Gestures.Add(new GestureSample(GestureType.Tap, TimeSpan.Zero, new Vector2(x, entry.Bottom), Vector2.Zero, Vector2.Zero, Vector2.Zero));
				menu.HandleInput(tap);
			}
			// A tap left of the text decrements, one on it selects, and one right of it
			// increments.
			Assert.Equal(new[] { "dec", "select", "inc" }, menu.Log);
		});
	}

	class Line : Scrollable
	{
		public static readonly List<int> Drawn = new List<int>();
		readonly int m_i;
		/// <summary>
		/// Lines are 100 units apart and 50 tall.
		/// </summary>
		public Line(int i) : base(new Vector2(0f, 100f * i), 50f) { m_i = i; }
		public override void Draw(SpriteBatch spriteBatch, Vector2 vPos) { Drawn.Add(m_i); }
	}

	[Fact]
	public void ScrollingScreenScrollsByKeysWithinItsRangeAndDrawsOnlyWhatIsOnScreen()
	{
		GraphicsHost.Run(d =>
		{
			ScreenManager sm = M.Manager();
			var screen = new ScrollingScreen();
			for (int i = 0; i < 20; i++)
				screen.AddScrollable(new Line(i), i == 19);
			sm.AddScreen(screen, null);
			Func<int[]> draw = () => { Line.Drawn.Clear(); M.Step(sm, 1000); M.Render(d, sm); return Line.Drawn.ToArray(); };
			int[] top = draw();
			for (int i = 0; i < 4; i++)
				screen.HandleInputSummary(new InputSummary { InputState = M.Keys(Keys.PageDown) });
			int[] bottom = draw();
			// Only lines on screen are drawn: the first 6 to 9 at the top, and the last ones after
			// four PageDowns.
			Assert.Equal(Enumerable.Range(0, top.Length), top);
			Assert.Equal(Enumerable.Range(20 - bottom.Length, bottom.Length), bottom);
			Assert.InRange(top.Length, 6, 9);
		});
	}

	[Fact]
	public void ScrollPhysicsEasesToClampedTargetsWrapsAndFollowsTheSticks()
	{
		Func<ScrollPhysics, float, float> run = (p, fSeconds) => { p.Update(TimeSpan.FromSeconds(fSeconds)); return p.ScreenScroll; };
		var clamped = new ScrollPhysics(0f, 500f, 600f, false, null);
		clamped.BigScrollDown();
		float fHalf = run(clamped, 0.4f);
		Assert.True(fHalf > 0f && fHalf < 390f);
		// The ease-out ends a thousandth short of the target.
		Assert.InRange(run(clamped, 0.4f), 389f, 390f);
		clamped.BigScrollDown();
		// A second big scroll is clamped at the 500 limit.
		Assert.InRange(run(clamped, 0.8f), 499f, 500f);

		var wrapping = new ScrollPhysics(0f, 1000f, 600f, true, null);
		wrapping.SmallScrollUp();
		// Scrolling up from 0 wraps round to near the 1000 end.
		Assert.InRange(run(wrapping, 0.8f), 909f, 911f);

		GraphicsHost.Run(d =>
		{
			var sticks = new ScrollPhysics(0f, 500f, 600f, false, null) { SticksAffectScrolling = 200f };
			sticks.HandleInput(M.Pad(Stick(-1f)), null);
			// The full stick at 200 units per second moves 100 in 0.5 s.
			Assert.Equal(100f, run(sticks, 0.5f), 3);
		});
	}
}
