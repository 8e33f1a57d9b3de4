using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using EvriVia.Audio;
using EvriVia.HGPacking;
using EvriVia.Menu;
using CharLib;

namespace EvriViaStart
{
	/// <summary>
	/// The character screen (part 003): loads the part sheets and a character, and draws the
	/// character stepping through the key frames of its first animation. A key frame's duration
	/// counts sixtieths of a second (the game's fixed step). The ambient sound group (part 005)
	/// plays while it is open.
	/// </summary>
	public sealed class CharacterScreen : GameScreen
	{
		/// <summary>Base paths of the sheets, one per PartType: Content/Hts1.xnb with data/tex/chara/Hts1.txt and .xml, ...</summary>
		public static readonly string[] g_szSheetBasePaths = CHARDATA.szPartNames;
		public const string g_szCharacterFile = "Content/chara/placeholder.chr";
		private static readonly TimeSpan s_tsTick = TimeSpan.FromTicks(TimeSpan.TicksPerSecond / 60);

		private readonly CharDef m_charDef = new CharDef();
		private KeyFrame[] m_keyFrames;
		private int m_iKeyFrame;
		private TimeSpan m_tsLeft;
		private SoundGroupPlayer m_ambient;

		public override void LoadContent(ContentManager Content)
		{
			var content = (CustomContentManagerBase)Content;
			SoundCollection sounds = ((EvriViaGame)ScreenManager.Game).Sounds;
			m_ambient = new SoundGroupPlayer(sounds, "Ambient", sounds.LogCallback);
			m_ambient.Start(false, false);
			CharTextures.LoadTextures(content, g_szSheetBasePaths);
			if (!m_charDef.Load(content, g_szCharacterFile))
			{
				throw new FileNotFoundException("Character file not found", g_szCharacterFile);
			}
			m_charDef.InitSkinColor();
			m_keyFrames = m_charDef.GetAnimation(0).getKeyFrameArray();
			m_iKeyFrame = -1;
			NextKeyFrame();
		}

		/// <summary>The key frame shown now (its frame is CurrentKeyFrame.frameRef).</summary>
		public KeyFrame CurrentKeyFrame { get { return m_keyFrames[m_iKeyFrame]; } }

		/// <summary>Moves to the next key frame that points at a frame, wrapping to the first.</summary>
		private void NextKeyFrame()
		{
			for (int i = 1; i <= m_keyFrames.Length; i++)
			{
				int iNext = (m_iKeyFrame + i) % m_keyFrames.Length;
				if (m_keyFrames[iNext].frameRef != -1)
				{
					m_iKeyFrame = iNext;
					m_tsLeft += TimeSpan.FromTicks(s_tsTick.Ticks * Math.Max(1, m_keyFrames[iNext].duration));
					return;
				}
			}
			throw new InvalidDataException("The first animation has no key frames");
		}

		public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
		{
			base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
			m_ambient.Update(gameTime);
			m_tsLeft -= gameTime.ElapsedGameTime;
			while (m_tsLeft <= TimeSpan.Zero)
			{
				NextKeyFrame();
			}
		}

		public override void HandleInput(InputState input)
		{
			PlayerIndex player;
			if (HELPMENUMAPPING.IsMenuCancel(input, null, null, ControllingPlayer, out player))
			{
				m_ambient.Stop();
				ExitScreen();
			}
		}

		/// <summary>Draws the character facing right in the middle of the viewport, in its own Begin/End.</summary>
		public override void Draw(SpriteBatch spriteBatch)
		{
			Viewport viewport = spriteBatch.GraphicsDevice.Viewport;
			Vector2 vLocation = new Vector2(viewport.Width / 2f, viewport.Height / 2f);
			float fScale = viewport.Height / 600f;

			spriteBatch.Begin();
			CharTextures.DrawCharacter(spriteBatch, m_charDef, vLocation, fScale, 1, CurrentKeyFrame.frameRef,
				true, Color.White, 1f, Color.White, -1, null, null);
			spriteBatch.End();
			base.Draw(spriteBatch);
		}
	}
}
