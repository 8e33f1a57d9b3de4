using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using EvriVia.Graphics;
using EvriVia.Helpers;
using EvriVia.Menu;

namespace EvriViaStart
{
	/// <summary>
	/// The start's main menu (part 010): each entry opens one of the parts' screens. It is restored
	/// from the last run's saved screens (ScreenManager.DeserializeState), so it has a
	/// parameterless constructor and saves its selected entry.
	/// </summary>
	public class MainMenuScreen : MenuScreen
	{
		/// <summary>The buy screen of the paywalled entry and of trial-locked perks.</summary>
		public const string g_szBuyScreenXML = "Content/Screens/BuyScreen.xml";
		public const string g_szAboutXML = "Content/Screens/About.xml";

		private Texture2D m_texA;
		private Texture2D m_texB;
		private Texture2D m_texArrow;
		private Paywall m_paywall;
		private bool[] m_bPerks;

		public MainMenuScreen()
			: base("EvriVia", 90f, 64f, 44f, eAlignHoriz.Center, MenuVerticalAlignment.Center)
		{
			// Entry order sets the indices that Serialize saves. Reordering or inserting entries
			// makes a restored index point at a different entry.
			CreateMenuEntry("Awards", null, (s, e) => OpenAwards(e.PlayerIndex));
			CreateMenuEntry("Award debug menu", null, (s, e) =>
				ScreenManager.AddScreen(new AwardDebugMenu(Host.Awards, 64f, 44f, "Awards", () => Array.Clear(Perks, 0, Perks.Length)), e.PlayerIndex));
			CreateMenuEntry("Full game", null, (s, e) =>
				m_paywall = new Paywall(ScreenManager, e.PlayerIndex, g_szBuyScreenXML, () =>
					ScreenManager.AddScreen(new MessageBoxScreen("The full game is open.", eFonts.Swansea, new float[] { 48f }), e.PlayerIndex)));
			CreateMenuEntry("About", null, (s, e) => ScreenManager.AddScreen(new DisplayXMLScreen(g_szAboutXML), e.PlayerIndex));
			CreateMenuEntry("Credits", null, (s, e) => OpenCredits(e.PlayerIndex));
			CreateMenuEntry("Character", null, (s, e) => ScreenManager.AddScreen(new CharacterScreen(), e.PlayerIndex));
			CreateMenuEntry("Avatar", null, (s, e) => ScreenManager.AddScreen(new AvatarScreen(), e.PlayerIndex));
			CreateMenuEntry("Quit", null, (s, e) => AskToQuit(e.PlayerIndex));
		}

		private EvriViaGame Host { get { return (EvriViaGame)ScreenManager.Game; } }

		/// <summary>Perk switches, one per award, toggled on the award screen.</summary>
		private bool[] Perks
		{
			// The array is created on first use with one switch per award. It needs ScreenManager
			// to be set, and it is not resized if the award count changes later.
			get { return m_bPerks ?? (m_bPerks = new bool[Host.Awards.GetAwardDescStates().Length]); }
		}

		public override void LoadContent(ContentManager Content)
		{
			m_texA = Content.Load<Texture2D>("Glyphs/ButtonA");
			m_texB = Content.Load<Texture2D>("Glyphs/ButtonB");
			m_texArrow = Content.Load<Texture2D>("Glyphs/Arrow");
			// The glyphs are built after the textures load, since Glyphs uses m_texA and m_texB.
			InfoGlyphs = Glyphs(InfoGlyphPresets.DefaultIGLowerLeft, "Select", "Back");
		}

		/// <summary>The preset's corner with glyphs large enough for the start's 720-high screen.</summary>
		private INFOGLYPHS Glyphs(InfoGlyphSettings settings, string szA, string szB)
		{
			// Button and text heights are both set to 28.
			settings.m_fButtonHeight = settings.m_fTextHeight = 28f;
			settings.m_fButtonTextSpacing = 12f;
			INFOGLYPHS glyphs = new INFOGLYPHS(settings, m_texA, szA);
			glyphs.Add(m_texB, szB);
			return glyphs;
		}

		private void OpenAwards(PlayerIndex player)
		{
			FloatRect frSafe = VirtualScreen.Screen.SafeArea;
			// The play area is inset 100 on the left and right, 20 from the top and 80 from the
			// bottom, so 20 + 80 = 100 is taken from the height.
			FloatRect frPlay = new FloatRect(frSafe.Left + 100f, frSafe.Top + 20f, frSafe.Width - 200f, frSafe.Height - 100f);
			// The buttons are 60 × 60. Back sits in the bottom-left corner of the safe area, up in
			// the top-right and down in the bottom-right.
			HGButton back = new HGButton(new FloatRect(frSafe.Left, frSafe.Bottom - 60f, 60f, 60f), m_texB, null, null);
			HGButton up = new HGButton(new FloatRect(frSafe.Right - 60f, frSafe.Top, 60f, 60f), m_texArrow, null, null);
			HGButton down = new HGButton(new FloatRect(frSafe.Right - 60f, frSafe.Bottom - 60f, 60f, 60f), m_texArrow, null, null);
			ScreenManager.AddScreen(new AwardScreen(Host.Awards.GetAwardDescStates(), Host.AwardDisplay, 140f, 16f, true, null,
				(s, e) => { }, frPlay, eAlignHoriz.Center, Color.Gold, Color.Gray, Color.White, Color.Gray, 44f, 30f, 600f, "perk",
				() => { }, () => { }, i => Perks[i] = !Perks[i], g_szBuyScreenXML, Perks,
				Glyphs(InfoGlyphPresets.DefaultIGLowerRight, "Perk on/off", "Back"), back, up, down), player);
		}

		private void OpenCredits(PlayerIndex player)
		{
			string[] szLines = { "EvriVia", "", "A game framework in twelve parts", "", "Screens and menus: part 010",
				"Text, sprites and buttons: part 002", "Awards: part 004", "Characters: part 003", "Sound: part 005",
				"Avatars: parts 001 and 006", "Helpers: parts 008 and 009", "Content: part 011", "", "Fonts: DejaVu",
				"Built with MonoGame", "", "Thank you for playing" };
			ScrollingScreen credits = new ScrollingScreen();
			credits.SticksAffectScrolling = 600f;
			for (int i = 0; i < szLines.Length; i++)
				credits.AddScrollable(new TextScrollable(szLines[i], new Vector2(0f, 30f + 64f * i), i == 0 ? 72f : 44f), i == szLines.Length - 1);
			ScreenManager.AddScreen(credits, player);
		}

		private void AskToQuit(PlayerIndex? player)
		{
			MessageBoxScreen box = new MessageBoxScreen("Quit EvriVia?", eFonts.Swansea, new float[] { 56f });
			// The game exits only on Yes.
			box.SetYesNoInfoGlyphs(m_texA, m_texB, (bYes, pi) => { if (bYes) ScreenManager.Game.Exit(); });
			box.InfoGlyphsArray = new INFOGLYPHS[] { Glyphs(InfoGlyphPresets.DefaultIGLowerLeft, "Yes", "No") };
			ScreenManager.AddScreen(box, player);
		}

		/// <summary>Back on the main menu asks whether to quit.</summary>
		protected override void OnCancel()
		{
			AskToQuit(ControllingPlayer);
		}

		public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
		{
			// The paywall picks up the guide's closing here.
			if (m_paywall != null)
				m_paywall.Update();
			base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
		}

		public override void Serialize(Stream stream)
		{
			// This writes the selected index as one 4-byte Int32, the only data Deserialize reads
			// back.
			new BinaryWriter(stream).Write(selectedEntry);
		}

		public override void Deserialize(Stream stream)
		{
			// The index is clamped to the last entry, so one saved from a longer menu stays in
			// range.
			selectedEntry = Math.Min(new BinaryReader(stream).ReadInt32(), MenuEntries.Count - 1);
		}
	}

	/// <summary>One line of text in a ScrollingScreen.</summary>
	public class TextScrollable : Scrollable
	{
		private readonly string m_szText;

		public TextScrollable(string szText, Vector2 vPos, float fHeight)
			: base(vPos, fHeight)
		{
			m_szText = szText;
		}

		public override void Draw(SpriteBatch spriteBatch, Vector2 vPos)
		{
			CTextManager.textManager.DrawString(spriteBatch, eFonts.Swansea, m_szText, vPos, Color.White, Height, eAlignHoriz.Center, eAlignVert.Center, false);
		}
	}
}
