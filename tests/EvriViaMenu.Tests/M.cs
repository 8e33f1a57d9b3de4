using System;
using System.Reflection;
using EvriVia.Graphics;
using EvriVia.Menu;
using EvriVia.PureHelpers;
using EvriVia.Tests;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

/// <summary>Shared setup of the menu tests; every call here runs on GraphicsHost's thread (inside GraphicsHost.Run).</summary>
static class M
{
	public const int W = 320, H = 240;

	/// <summary>The start's fonts and logical screen (960 x 720, origin at the centre) on W x H pixels; content under Content/.</summary>
	public static void Setup()
	{
		G.Fonts();
		InitPureHelpers.SetLogging(LoggingFactory.CreateLogging());
		GraphicsHost.Run(d =>
		{
			VirtualScreen.Initialize(960f, 720f, W, H, (float)W / H);
			GraphicsHost.Instance.Game.Content.RootDirectory = "Content";
			// The host's Game never runs, so its window never gets focus: mark it active, as a
			// focused window is (ScreenManager gives no screen input while the game is inactive).
			object platform = typeof(Game).GetField("Platform", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(GraphicsHost.Instance.Game);
			platform.GetType().GetProperty("IsActive").SetValue(platform, true);
		});
	}

	public static ScreenManager Manager()
	{
		var sm = new ScreenManager(GraphicsHost.Instance.Game);
		sm.Initialize();
		return sm;
	}

	public static void Step(ScreenManager sm, int iMS = 16)
	{
		sm.Update(new GameTime(TimeSpan.Zero, TimeSpan.FromMilliseconds(iMS)));
	}

	public static InputState Keys(params Keys[] keys)
	{
		var input = new InputState();
		input.CurrentKeyboardStates[0] = new KeyboardState(keys);
		return input;
	}

	public static InputState Pad(GamePadState now, GamePadState before = default(GamePadState))
	{
		var input = new InputState();
		input.CurrentGamePadStates[0] = now;
		input.LastGamePadStates[0] = before;
		return input;
	}

	public static GamePadState Buttons(params Buttons[] buttons)
	{
		return new GamePadState(Vector2.Zero, Vector2.Zero, 0f, 0f, buttons);
	}

	/// <summary>Pixels of what draw puts on a W x H target cleared to black.</summary>
	public static Color[] Render(GraphicsDevice d, Action draw)
	{
		using (var target = new RenderTarget2D(d, W, H))
		{
			d.SetRenderTarget(target);
			d.Clear(Color.Black);
			draw();
			d.SetRenderTarget(null);
			var px = new Color[W * H];
			target.GetData(px);
			return px;
		}
	}

	public static Color[] Render(GraphicsDevice d, ScreenManager sm)
	{
		return Render(d, () => sm.Draw(new GameTime()));
	}
}
