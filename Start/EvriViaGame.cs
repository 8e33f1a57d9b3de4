using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using EvriVia.PureHelpers;
using EvriVia.Helpers;
using EvriVia.HGWrappers;
using EvriVia.HGPacking;
using EvriVia.Audio;
using Microsoft.Xna.Framework.Media;
using EvriVia.Graphics;
using EvriVia.Awards;
using EasyStorage;
using EvriVia.Menu;
using EvriVia.Avatars;
using EvriVia.Graphics3D;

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
		private TestExecutorComponent m_testExecutor;
		private SoundCollection m_sounds;
		private BackgroundMusicManager m_music;
		private GraphicsStartupSettings m_graphicsStartup;
		private MessageListComponent m_messageList;
		private AwardComponent m_awards;
		private ScreenManager m_screenManager;

		public EvriViaGame(string[] szArgs)
		{
			m_szArgs = szArgs;
			m_log = LoggingFactory.CreateLogging();
			InitPureHelpers.SetLogging(m_log);
			InitHelpers.SetLogging(m_log);
			InitWrappers.SetLogging(m_log);
			InitPacking.SetLogging(m_log);
			InitMenu.SetLogging(m_log);
			// Parts 006 and 007: the avatars' and the 3D camera's logging; the avatars' faces.
			InitAvatars.SetLogging(m_log);
			InitGraphics3D.SetLogging(m_log);
			AvatarExpressions.Initialize();

			m_graphics = new GraphicsDeviceManager(this);
			InitGraphics.SetLogging(m_log);
			m_graphicsStartup = GetGraphicsStartupSettings.GetForXboxAndWindows(false);
			m_graphics.PreferredBackBufferWidth = m_graphicsStartup.iPreferredBackBufferWidth;
			m_graphics.PreferredBackBufferHeight = m_graphicsStartup.iPreferredBackBufferHeight;
			Content = new CustomContentManagerNoPak(Services);
			Content.RootDirectory = "Content";
			IsMouseVisible = true;
			m_log.WriteLine(1, "EvriVia start: logging joined");
		}

		protected override void Initialize()
		{
			// Test steps from the command line (e.g. EnableAllLogging WaitSeconds:2): the executor
			// runs the immediate ones at once and the rest one by one.
			TESTSETTINGSMANAGER testSettings = new TESTSETTINGSMANAGER();
			testSettings.ParseAndStoreCommandLineParams(null, m_szArgs);
			Func<string> steps = () => string.Join(" ", testSettings.GetTestCommandList().ConvertAll(c => c.GetWholeCommandString()));
			m_log.WriteLine(1, "EvriVia start: test steps: " + steps());
			m_testExecutor = new TestExecutorComponent(this, testSettings, (ILoggingControl)m_log);
			m_log.WriteLine(1, "EvriVia start: immediate test steps done, left to run: " + steps());
			Components.Add(m_testExecutor);
			Components.Add(new RumbleComponent(this));

			// Part 002: a logical screen 720 tall (origin at its centre) at the window's aspect, the
			// text manager, and the debug overlays.
			InitGraphics.SetGraphicsDevice(GraphicsDevice);
			VirtualScreen screen = VirtualScreen.Initialize(720f * m_graphicsStartup.fTVAspectRatio, 720f,
				GraphicsDevice.Viewport.Width, GraphicsDevice.Viewport.Height, m_graphicsStartup.fTVAspectRatio);
			CTextManager.InitializeWithFallback();
			GridComponent grid = new GridComponent(this, -1, new PrimitiveBatch(GraphicsDevice, screen.LogicalScreenDims), true);
			grid.GridParams.vGridSpacing = new Vector2(120f, 120f);
			grid.GridParams.iColorIndex = (int)GridComponent.GridColors.Gray;
			grid.bDrawGrid = true;
			Components.Add(grid);
			Vector2 vTopLeft = screen.TopLeftOfSafeArea, vTopRight = screen.TopRightOfSafeArea;
			Components.Add(new StaticString(this, "EvriVia", vTopLeft, 48f));
			Components.Add(new FrameRateCounter(this, vTopRight + new Vector2(-200f, 0f), 24f));
			Components.Add(new GCCounters(this, vTopRight + new Vector2(-200f, 56f), 24f));
			// The start's log of what it loaded: shown for 15 s, then faded out over 2 s.
			m_messageList = new MessageListComponent(this, new MsgListSettings(Color.White, 15000, 2000,
				vTopLeft + new Vector2(0f, 64f), 2f, 16f, eAlignHoriz.Left, eAlignVert.Top, 24, eFonts.Swansea, MsgListType.Normal));
			Components.Add(m_messageList);

			// Part 005: the menu and ambient sound groups (placeholder tones in Content/Audio) and the
			// music on repeat; every sound played is logged.
			m_sounds = new SoundCollection(Content, this, "Start");
			m_sounds.LogCallback = (szName, i, szMsg) => m_log.WriteLine(1, "Audio " + szName + " " + i + ": " + szMsg);
			m_sounds.Add("MenuMove", "Audio/menu_move");
			m_sounds.Add("MenuBack", "Audio/menu_back");
			m_sounds.AddMultiple("Ambient", "Audio/ambient", 1, 3);
			Components.Add(m_sounds);
			MenuScreen.GlobalMenuUpDownCallback = () => m_sounds.PlayOnce("MenuMove");
			MenuScreen.GlobalMenuBackCallback = () => m_sounds.PlayOnce("MenuBack");
			m_music = new BackgroundMusicManager(this, true);
			Components.Add(m_music);
			m_music.Play(Content.Load<Song>("Audio/music"), true);
			m_log.WriteLine(1, "EvriVia start: music Audio/music playing on repeat");

			// Part 010: the screens (the main menu comes in LoadContent, after the fonts). Menus pick the
			// entry a WaitUntilScreenIsReady:<entry> step names, and go back on a
			// WaitUntilScreenIsDoneGoingBack step; the screens are saved when the game exits.
			m_screenManager = new ScreenManager(this);
			Components.Add(m_screenManager);
			MenuScreen.AutomationMenuItemChosen = () =>
			{
				string szEntry = m_testExecutor.ScreenNeedsToMakeSelection();
				if (szEntry != null)
					m_testExecutor.ScreenIsDoneMakingSelection();
				return szEntry;
			};
			MenuScreen.AutomationMenuBack = () =>
			{
				bool bBack = m_testExecutor.ScreenNeedsToGoBack();
				if (bBack)
					m_testExecutor.ScreenIsDoneGoingBack();
				return bBack;
			};
			Exiting += (sender, e) => SaveScreens();

			base.Initialize();
			m_log.WriteLine(1, "EvriVia start: window open, " + GraphicsDevice.Viewport.Width + "x" + GraphicsDevice.Viewport.Height);
		}

		protected override void LoadContent()
		{
			// The start's own font assets, one per eFonts member before MAX in enum order:
			// Content/Fonts/<member>.xnb, built by Content/Content.mgcb.
			string[] szFontNames = new string[(int)eFonts.MAX];
			for (int i = 0; i < szFontNames.Length; i++)
				szFontNames[i] = "Fonts/" + (eFonts)i;
			CTextManager.textManager.m_szFontNames = szFontNames;
			CTextManager.textManager.LoadContent(Content);
			m_messageList.AddDebugMessage("Window " + GraphicsDevice.Viewport.Width + "x" + GraphicsDevice.Viewport.Height + ", logical screen " + VirtualScreen.Screen.LogicalScreenDims);
			foreach (string szFont in szFontNames)
				m_messageList.AddDebugMessage("Loaded font " + szFont);
			CreateAwards();
			if (!m_screenManager.DeserializeState() || m_screenManager.GetScreens().Length == 0)
				m_screenManager.AddScreen(new MainMenuScreen(), null);
			base.LoadContent();
		}

		/// <summary>
		/// Part 004: the start's awards, saved in a folder of the user's data directory; it adds
		/// itself to Components and draws its pop-ups above the screens.
		/// </summary>
		private void CreateAwards()
		{
			InitAwards.SetLogging(m_log);
			AWARDDESC[] awards =
			{
				new AWARDDESC("First Steps", "Open the award debug menu.", "Nothing", "No reward.", true, 10, true, false, Content, "Awards/award"),
				new AWARDDESC("Collector", "Earn a second award.", "Gold frame", "A golden frame.", false, 20, false, false, Content, "Awards/award"),
				new AWARDDESC("Completionist", "Earn every award.", "Title", "A title for your profile.", true, 50, false, false, Content, "Awards/award"),
			};
			Texture2D texPanel = Content.Load<Texture2D>("Awards/panel");
			var display = AwardDisplay = new AWARDINFODISPLAY(texPanel, awards[0].ActiveTexture, awards[0].InactiveTexture, awards[0].InactiveTexture, texPanel,
				8f, 0f, new Vector2(8f, 8f), eFonts.Swansea, Color.Gold, Color.Gray, "Award");
			var animation = new AWARDINFOANIMATION(AwardSlideDirection.FromTop, 400, 2000);
			m_awards = new AwardComponent(this, awards, display, animation, new FloatRect(-250f, -340f, 500f, 100f),
				(desc, i) => m_log.WriteLine(1, "Award earned: " + desc.Name),
				(desc, i) => m_log.WriteLine(1, "Award shown: " + desc.Name),
				szWarning => m_log.WriteLine(1, "Award storage: " + szWarning),
				new FolderSaveDevice(SaveFolder), "EvriVia", "awards.dat");
			m_awards.DrawOrder = 100;
			m_log.WriteLine(1, "EvriVia start: awards loaded from " + SaveFolder + ", earned: " + Array.FindAll(m_awards.GetAwardDescStates(), a => a.Obtained).Length);
		}

		public AwardComponent Awards { get { return m_awards; } }
		public SoundCollection Sounds { get { return m_sounds; } }
		public ILogging Log { get { return m_log; } }
		public AWARDINFODISPLAY AwardDisplay { get; private set; }

		/// <summary>
		/// Saves the screens for the next run. Only the main menu is kept: the parts' other screens
		/// cannot be rebuilt from a saved state (they need their constructor arguments).
		/// </summary>
		private void SaveScreens()
		{
			foreach (GameScreen screen in m_screenManager.GetScreens())
				if (!(screen is MainMenuScreen))
					m_screenManager.RemoveScreen(screen);
			m_screenManager.SerializeState();
		}

		/// <summary>
		/// An exception that escapes a screen is shown in an ExceptionScreen over a fresh main menu.
		/// </summary>
		protected override void Update(GameTime gameTime)
		{
			try
			{
				base.Update(gameTime);
			}
			catch (Exception e)
			{
				m_log.WriteLine(1, "EvriVia start: " + e);
				foreach (GameScreen screen in m_screenManager.GetScreens())
					m_screenManager.RemoveScreen(screen);
				m_screenManager.AddScreen(new MainMenuScreen(), null);
				m_screenManager.AddScreen(new ExceptionScreen(e, eFonts.Swansea), null);
			}
		}

		/// <summary>Where the start keeps its saved data (awards): a folder of the user's data directory.</summary>
		public static string SaveFolder
		{
			get { return System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "EvriVia"); }
		}

		protected override void Draw(GameTime gameTime)
		{
			GraphicsDevice.Clear(Color.CornflowerBlue);
			base.Draw(gameTime);
		}
	}
}
