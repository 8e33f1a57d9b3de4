using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using EasyStorage;
using EvriVia.Awards;
using EvriVia.Graphics;
using EvriVia.Helpers;
using EvriVia.Menu;
using EvriVia.PureHelpers;
using EvriVia.Tests;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;

public class PurchaseTests : IDisposable
{
	const string g_szBuyScreen = "Content/Screens/BuyScreen.xml";
	/// <summary>
	/// Each test instance gets its own folder, so award saves never carry over between runs;
	/// Dispose deletes it.
	/// </summary>
	readonly string m_szFolder = Path.Combine(Path.GetTempPath(), "evrivia-menu-" + Guid.NewGuid().ToString("N"));

	public PurchaseTests()
	{
		M.Setup();
		InitAwards.SetLogging(LoggingFactory.CreateLogging());
	}

	public void Dispose()
	{
		// The bought flag is static, so a purchase left set here would leave every later test
		// unlocked.
		Guide.SetBoughtForTestsOnly(false);
		// GraphicsHost shares one Game across all tests, so components added during this test are
		// cleared to keep them out of the next.
		GraphicsHost.Run(d => GraphicsHost.Instance.Game.Components.Clear());
		if (Directory.Exists(m_szFolder)) Directory.Delete(m_szFolder, true);
	}

	/// <summary>Presses Enter on the top screen (the buy screen), lets the marketplace open and close, buying if asked.</summary>
	static void Marketplace(ScreenManager sm, bool bBuy, Action update = null)
	{
		// Last() is the top screen, the only one that takes input.
		sm.GetScreens().Last().HandleInput(M.Keys(Keys.Enter));
		Assert.True(Guide.IsVisible);
		M.Step(sm);
		// The purchase is flagged while the guide is still open, so the paywall sees it only when
		// the guide closes.
		if (bBuy) Guide.SetBoughtForTestsOnly(true);
		Thread.Sleep(300);
		// Three 300 ms steps after the sleep give the guide time to close, and the paywall is
		// polled after each step.
		for (int i = 0; i < 3; i++) { M.Step(sm, 300); if (update != null) update(); }
	}

	[Fact]
	public void PaywallKeepsTheTrialLockedAndRunsItsActionOnceAfterAPurchase()
	{
		GraphicsHost.Run(d =>
		{
			int iRuns = 0;
			ScreenManager sm = M.Manager();
			var paywall = new Paywall(sm, PlayerIndex.One, g_szBuyScreen, () => iRuns++);
			BuyScreen buy = Assert.IsType<BuyScreen>(sm.GetScreens().Single());
			Marketplace(sm, false, paywall.Update);
			// Closing the marketplace without buying runs nothing and leaves the buy screen in
			// place.
			Assert.Equal(0, iRuns);
			Assert.Equal(new GameScreen[] { buy }, sm.GetScreens());

			Marketplace(sm, true, paywall.Update);
			// After the purchase the action has run exactly once and the buy screen is gone.
			Assert.Equal(1, iRuns);
			Assert.Empty(sm.GetScreens());
			// Once the game is bought, a new paywall runs its action at once and adds no screen.
			new Paywall(sm, PlayerIndex.One, g_szBuyScreen, () => iRuns++);
			Assert.Equal(2, iRuns);
			Assert.Empty(sm.GetScreens());

			Guide.SetBoughtForTestsOnly(false);
			new Paywall(sm, PlayerIndex.One, g_szBuyScreen, () => iRuns++);
			// Escape closes the buy screen without running the action.
			sm.GetScreens().Single().HandleInput(M.Keys(Keys.Escape));
			Assert.Empty(sm.GetScreens());

			// A player who may not buy is told so instead of seeing the marketplace.
			SignedInGamer gamer = Gamer.SignedInGamers.Single();
			// With no signed-in gamer the player cannot buy; the finally restores the gamer
			// because the list is shared by later tests.
			Gamer.SignedInGamers.Clear();
			try
			{
				new Paywall(sm, PlayerIndex.One, g_szBuyScreen, () => iRuns++);
				sm.GetScreens().Single().HandleInput(M.Keys(Keys.Enter));
				Assert.IsType<MessageBoxScreen>(sm.GetScreens().Last());
				Assert.False(Guide.IsVisible);
			}
			finally { Gamer.SignedInGamers.Add(gamer); }
			// Neither Escape nor the message box ran the action, so the count stays at 2.
			Assert.Equal(2, iRuns);
		});
	}

	class DebugMenu : AwardDebugMenu
	{
		public DebugMenu(AwardComponent awards, Action clear) : base(awards, 40f, 30f, "Awards", clear) { }
		public string[] Texts { get { return MenuEntries.Select(e => e.Text).ToArray(); } }
	}

	[Fact]
	public void AwardScreensEarnClearToggleAndKeepTrialLockedPerksBehindTheMarketplace()
	{
		GraphicsHost.Run(d =>
		{
			Texture2D tex = G.Tex(d, 1, Color.Gray);
			AWARDDESC[] descs =
			{
				new AWARDDESC("Open", "d", "r", "rd", false, 10, true, false, new[] { tex, tex }),
				new AWARDDESC("Locked", "d", "r", "rd", true, 10, false, false, new[] { tex, tex }),
			};
			var display = new AWARDINFODISPLAY(tex, tex, tex, tex, tex, 2f, 0f, new Vector2(4f), eFonts.Swansea, Color.White, Color.Gray, "Award");
			var awards = new AwardComponent(GraphicsHost.Instance.Game, descs, display, new AWARDINFOANIMATION(AwardSlideDirection.FromTop, 100, 100),
				new FloatRect(0, 0, 100, 20), (a, i) => { }, (a, i) => { }, s => { }, new FolderSaveDevice(m_szFolder), "Awards", "awards.dat");
			ScreenManager sm = M.Manager();

			int iCleared = 0;
			var debug = new DebugMenu(awards, () => iCleared++);
			sm.AddScreen(debug, null);
			// After these keys both award entries read "#" and a third entry, "Clear All Awards",
			// follows them.
			foreach (Keys key in new[] { Keys.Down, Keys.Enter, Keys.Up, Keys.Enter })
				debug.HandleInput(M.Keys(key));
			Assert.Equal(new[] { "Open #", "Locked #", "Clear All Awards" }, debug.Texts);
			// From the first entry, Up wraps to the last entry, "Clear All Awards", so Enter
			// clears and both entries read "$".
			foreach (Keys key in new[] { Keys.Up, Keys.Enter })
				debug.HandleInput(M.Keys(key));
			Assert.Equal(new[] { "Open $", "Locked $" }, debug.Texts.Take(2));
			Assert.Equal(1, iCleared);
			sm.RemoveScreen(debug);

			var toggled = new List<int>();
			Func<bool, IDrawFunctions, AwardScreen> open = (bSmallSelection, largeSelection) =>
			{
				var button = new HGButton(new FloatRect(0, 0, 10, 10), tex, null, null);
				var screen = new AwardScreen(awards.GetAwardDescStates(), display, 100f, 10f, bSmallSelection, largeSelection, (s, e) => { },
					new FloatRect(-300, -100, 600, 150), eAlignHoriz.Center, Color.Gold, Color.Gray, Color.White, Color.Gray, 40f, 30f, 300f,
					"perk", () => { }, () => { }, toggled.Add, g_szBuyScreen, new bool[2], null, button, button, button);
				sm.AddScreen(screen, null);
				return screen;
			};

			// A locked award whose reward is hidden explains itself in a five-line box.
			open(true, null).HandleInput(M.Keys(Keys.Enter));
			Assert.IsType<MessageBoxScreen>(sm.GetScreens().Last());
			M.Step(sm, 1000);
			Assert.False(G.Ink(M.Render(d, sm), M.W).IsEmpty);
			// Every screen is removed so the next render shows only the screen opened next.
			foreach (GameScreen screen in sm.GetScreens()) sm.RemoveScreen(screen);

			// The large highlight is drawn over the selected award only in the large style, and follows the selection.
			var red = new TexBasic(G.Tex(d, 1, Color.Red));
			// Only strongly red pixels are kept and the rest become black, so Ink measures the
			// highlight alone.
			Func<Rectangle> redInk = () => { M.Step(sm, 1000); return G.Ink(M.Render(d, sm).Select(c => c.R > 200 && c.G < 50 ? c : Color.Black).ToArray(), M.W); };
			AwardScreen small = open(true, red);
			Assert.True(redInk().IsEmpty);
			sm.RemoveScreen(small);
			AwardScreen large = open(false, red);
			Rectangle first = redInk();
			large.HandleInput(M.Keys(Keys.Down));
			Rectangle second = redInk();
			// Moving the selection down one award moves the highlight more than 10 pixels lower.
			Assert.True(!first.IsEmpty && second.Top > first.Top + 10, first + " " + second);
			sm.RemoveScreen(large);

			// Both awards are earned so each can be toggled; Enter toggles award 0, while Enter on
			// the locked award 1 opens the buy screen instead.
			awards.SetAward(0);
			awards.SetAward(1);
			AwardScreen awardScreen = open(true, null);
			foreach (Keys key in new[] { Keys.Enter, Keys.Down, Keys.Enter })
				awardScreen.HandleInput(M.Keys(key));
			Assert.Equal(new[] { 0 }, toggled);
			Assert.IsType<BuyScreen>(sm.GetScreens().Last());
			Marketplace(sm, false);
			// Closing the marketplace without buying leaves award 1 untoggled.
			Assert.Equal(new[] { 0 }, toggled);
			Marketplace(sm, true);
			// After the purchase the locked award's toggle goes through, and the award screen is
			// left alone on top.
			Assert.Equal(new[] { 0, 1 }, toggled);
			Assert.Equal(new GameScreen[] { awardScreen }, sm.GetScreens());

			// The list (210 high in a 150-high area, scrolled to its end to show award 1) scrolls back with a stick.
			Rectangle before = G.Ink(M.Render(d, sm), M.W);
			// The right stick pushed up for 100 ms moves the content down by about 10 pixels.
			awardScreen.HandleInput(M.Pad(new GamePadState(Vector2.Zero, new Vector2(0f, 1f), 0f, 0f, new Buttons[0])));
			M.Step(sm, 100);
			Assert.InRange(G.Ink(M.Render(d, sm), M.W).Top - before.Top, 8, 12);
		});
	}
}
