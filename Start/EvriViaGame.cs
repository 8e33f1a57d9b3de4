using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using EvriVia.PureHelpers;

namespace EvriViaStart
{
	/// <summary>
	/// The host: creates the real classes of each part, joins them and runs them in a window.
	/// </summary>
	public class EvriViaGame : Game
	{
		private readonly GraphicsDeviceManager m_graphics;
		private readonly ILogging m_log;
		private readonly string[] m_szArgs;

		public EvriViaGame(string[] szArgs)
		{
			m_szArgs = szArgs;
			m_log = LoggingFactory.CreateLogging();
			InitPureHelpers.SetLogging(m_log);

			m_graphics = new GraphicsDeviceManager(this);
			Content.RootDirectory = "Content";
			IsMouseVisible = true;
			m_log.WriteLine(1, "EvriVia start: logging joined");
		}

		protected override void Initialize()
		{
			base.Initialize();
			m_log.WriteLine(1, "EvriVia start: window open, " + GraphicsDevice.Viewport.Width + "x" + GraphicsDevice.Viewport.Height);
		}

		protected override void Draw(GameTime gameTime)
		{
			GraphicsDevice.Clear(Color.CornflowerBlue);
			base.Draw(gameTime);
		}
	}
}
