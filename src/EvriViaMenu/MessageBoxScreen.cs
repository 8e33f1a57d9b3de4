/*
 * A popup screen that shows lines of text in a black box with a white border, centred on the
 * origin, over the darkened screens beneath it. Every constructor ends in the seven-argument one.
 * That constructor may start a delay timer and then calls SetMyVariables, which wraps or splits
 * the text, chooses colours and works out the box geometry once. Update runs the delay timer and
 * any buttons. HandleInput ignores all input until the delay ends. After that, a tap closes a
 * plain box, and select or cancel goes through Handle_YesNoMsgAccept, which runs the callbacks and
 * then exits. SetYesNoInfoGlyphs or SetYesNoButtons switch the box into yes/no mode.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Content;

using EvriVia;
using EvriVia.Helpers;
using EvriVia.Graphics;
using EvriVia.Menu;
using EvriVia.PureHelpers;

namespace EvriVia.Menu
{
	/// <summary>
	/// A popup message box screen, used to display "are you sure?"
	/// confirmation messages.
	/// </summary>
	public class MessageBoxScreen : GameScreen
	{

		/// <summary>
		/// Each shorter overload fills in what it omits: one height goes into a one-element array,
		/// and colours, fit width and glyphs default to null and the delay to zero.
		/// </summary>
		public MessageBoxScreen(string msg,
						Color[] colors,
						eFonts p_font,
						float fTextHeight,
						float? fFitToWidth)
			: this(msg, colors, p_font, new float[] { fTextHeight }, fFitToWidth, 0, null)
		{
		}

		public MessageBoxScreen(string msg,
						Color[] colors,
						eFonts p_font,
						float fTextHeight,
						float? fFitToWidth,
						int iDelayMS)
			: this(msg, colors, p_font, new float[] { fTextHeight }, fFitToWidth, iDelayMS, null)
		{
		}

		//INFOGLYPHS can be sent in directly instead of using SetYesNoInfoGlyphs
		public MessageBoxScreen(string msg,
						Color[] colors,
						eFonts p_font,
						float fTextHeight,
						float? fFitToWidth,
						INFOGLYPHS[] igArray)
			: this(msg, colors, p_font, new float[] { fTextHeight }, fFitToWidth, 0, igArray)
		{
		}


		public MessageBoxScreen(string msg,
						eFonts p_font,
						float[] fTextHeight)
			: this(msg, null, p_font, fTextHeight, null, 0, null)
		{
		}

		public MessageBoxScreen(string msg,
						eFonts p_font,
						float[] fTextHeight,
						int iDelayMS)
			: this(msg, null, p_font, fTextHeight, null, iDelayMS, null)
		{
		}

		public MessageBoxScreen(string msg,
						eFonts p_font,
						float[] fTextHeight,
						INFOGLYPHS[] igArray)
			: this(msg, null, p_font, fTextHeight, null, 0, igArray)
		{
		}

		public MessageBoxScreen(string msg,
						eFonts p_font,
						float[] fTextHeight,
						float? fFitToWidth)
			: this(msg, null, p_font, fTextHeight, fFitToWidth, 0, null)
		{
		}

		public MessageBoxScreen(string msg,
						eFonts p_font,
						float[] fTextHeight,
						float? fFitToWidth,
						int iDelayMS)
			: this(msg, null, p_font, fTextHeight, fFitToWidth, iDelayMS, null)
		{
		}

		public MessageBoxScreen(string msg,
						eFonts p_font,
						float[] fTextHeight,
						float? fFitToWidth,
						INFOGLYPHS[] igArray)
			: this(msg, null, p_font, fTextHeight, fFitToWidth, 0, igArray)
		{
		}




		public MessageBoxScreen(string msg,
						Color[] colors,
						eFonts p_font,
						float[] fTextHeight)
			: this(msg, colors, p_font, fTextHeight, null, 0, null)
		{
		}

		public MessageBoxScreen(string msg,
						Color[] colors,
						eFonts p_font,
						float[] fTextHeight,
						int iDelayMS)
			: this(msg, colors, p_font, fTextHeight, null, iDelayMS, null)
		{
		}


		public MessageBoxScreen(string msg,
						Color[] colors,
						eFonts p_font,
						float[] fTextHeight,
						INFOGLYPHS[] igArray)
			: this(msg, colors, p_font, fTextHeight, null, 0, igArray)
		{
		}


		public MessageBoxScreen(string msg,
						Color[] colors,
						eFonts p_font,
						float[] fTextHeight,
						float? fFitToWidth)
			: this(msg, colors, p_font, fTextHeight, fFitToWidth, 0, null)
		{
		}

		public MessageBoxScreen(string msg,
						Color[] colors,
						eFonts p_font,
						float[] fTextHeight,
						float? fFitToWidth,
						int iDelayMS)
			: this(msg, colors, p_font, fTextHeight, fFitToWidth, iDelayMS, null)
		{
		}

		public MessageBoxScreen(string msg,
						Color[] colors,
						eFonts p_font,
						float[] fTextHeight,
						float? fFitToWidth,
						INFOGLYPHS[] igArray)
			: this(msg, colors, p_font, fTextHeight, fFitToWidth, 0, igArray)
		{
		}


		/// <summary>
		/// Read by SetMyVariables during construction; a new value set afterwards through
		/// MsgBoxTransitionOnTime sets TransitionOnTime too.
		/// </summary>
		double msgBoxTransitionOnSec = 0.2; //used this to allow child classes to reduce transition time

		/// <summary>
		/// This is the only constructor that does the work.
		/// </summary>
		public MessageBoxScreen(string message,
						Color[] colors,
						eFonts p_font,
						float[] fTextHeights,
						float? fFitToWidth,
						int iDelayMS,
          INFOGLYPHS[] infoGlyphsArray)
		{
			InfoGlyphsArray = infoGlyphsArray; //see SetYesNoInfoGlyphs
			// A positive delay creates the timer, and input is blocked until it finishes. A zero
			// or negative delay leaves the timer null, so input is accepted at once.
			if (iDelayMS > 0)
				m_delayTimer = new DurationTimer(iDelayMS);

			SetMyVariables(message, colors, p_font, fTextHeights, fFitToWidth);
		}

		/// <summary>
		/// Margin between the text and the edge of each background box, in the same units as the
		/// text heights.
		/// </summary>
		static Vector2 BOUNDSBORDERTEXT = new Vector2(2,2);//width & height of bounding box

		private void SetMyVariables(string message, Color[] colors, eFonts p_font, float[] fTextHeights, float? fFitToWidth)
		{
			IsPopup = true;
			TransitionOnTime = TimeSpan.FromSeconds(msgBoxTransitionOnSec);
			TransitionOffTime = TimeSpan.FromSeconds(msgBoxTransitionOffSec);

			m_eFont = p_font;

			//// set message and size of message

			int i, j;

			bool bSingleTextHeight = false;
			// When there is a single height, every line uses it, including lines made by wrapping.
			// Otherwise the array gives one height per line.
			if (fTextHeights.Length == 1) //allows for only one size to be sent in. First index is the main message, second is the optional tap message
				bSingleTextHeight = true;

			if (fFitToWidth.HasValue)
			{
				// The margin is taken off both sides. For example, a fit width of 300 leaves 296
				// for the text.
				float fMaxWidth = fFitToWidth.Value - 2 * BOUNDSBORDERTEXT.X;
				if (bSingleTextHeight)
					m_szText = CTextManager.textManager.WrapString(message, fTextHeights[0], fMaxWidth, p_font, out m_faTextHeights);
				else if (colors != null)
				{
					// The colours are wrapped with their lines, as the heights are.
					object[] aWrappedColors;
					// The colours are boxed to object for the wrap call, then unboxed into a new
					// array that has one entry per wrapped line.
					m_szText = CTextManager.textManager.WrapString(message, fTextHeights, Array.ConvertAll(colors, c => (object)c), fMaxWidth, p_font, out m_faTextHeights, out aWrappedColors);
					colors = Array.ConvertAll(aWrappedColors, o => (Color)o);
				}
				else
					m_szText = CTextManager.textManager.WrapString(message, fTextHeights, fMaxWidth, p_font, out m_faTextHeights);
			}
			else
			{
				// With no fit width, lines are split only at tab characters, so "Yes?\tTap to go
				// on" gives two lines. A height array with more than one entry is then used as is,
				// and it needs an entry for every line, because the measuring and drawing loops
				// index it per line.
				m_szText = message.Split(new char[] { '\t' });
				if (bSingleTextHeight)
				{
					m_faTextHeights = new float[m_szText.Length];
					for (i = 0; i < m_szText.Length; i++)
						m_faTextHeights[i] = fTextHeights[0];
				}
				else
					m_faTextHeights = fTextHeights;
			}

			// set text colours
			if (colors == null)
			{
				// A supplied colour array is used as is and must have an entry for every line; with
				// one height for all lines, that includes lines made by wrapping.
				m_TextColors = new Color[m_szText.Length];
				// Each line defaults to white.
				for (j = 0; j < m_TextColors.Length; j++)//default colour = white
					m_TextColors[j] = Color.White;
			}
			else
				m_TextColors = colors;
	            
			EnabledGestures = GestureType.Tap;

			// Small solid textures: black for the area behind the text, white for the outer border
			// box.
			m_txTextBG = CreateTexture.CreateTextureSolidColor(16, 16, Color.Black);
			m_txBorderBG = CreateTexture.CreateTextureSolidColor(16, 16, Color.White);

			float fTotalHeight = 0;
			m_fWidth = 0;
			for (i = 0; i < m_szText.Length; i++)
			{ //find the widest element (if left justified in the string[] all elements are the same width
				// The replaced string is used only for measuring. The text that is drawn keeps its
				// own characters.
				string szForMeasuring = m_szText[i];

				//substitute 'M' for any character with broken kerning
				if (CTextManager.textManager.CharsWithBrokenKerning != null)
				{
					foreach (char c in CTextManager.textManager.CharsWithBrokenKerning)
					{
						szForMeasuring = szForMeasuring.Replace(c, 'M');
					}
				}

				// The box width is the widest line, and the height is the sum of all line heights.
				float fMyWidth = CTextManager.textManager.StringLengthFromHeight(szForMeasuring, m_eFont, m_faTextHeights[i]);
				if (fMyWidth > m_fWidth)
					m_fWidth = fMyWidth;

				fTotalHeight += m_faTextHeights[i];
			}

			m_vTextBounds = new Vector2(m_fWidth, fTotalHeight);

			// Worked example: text bounds (100,40) give a text top-left of (-50,-20), an inner
			// black box of (102,42) at (-51,-21), and an outer white box of (104,44) at (-52,-22).
			// The result is a 1-unit white frame around the text, with 1 unit of black padding
			// inside it.
			m_vTextStartPos = m_vTextBounds * -0.5f;
			m_vBorderBoundBGTR = m_vTextBounds + (BOUNDSBORDERTEXT * 1f);
			m_vBorderBoundBGCentre = m_vTextStartPos - (BOUNDSBORDERTEXT * 0.5f); //centre, width & height of bounding box
			m_vTotalBoundBGCentre = m_vTextBounds + (BOUNDSBORDERTEXT * 2f);
			m_vTotalBoundBGStartPos = m_vTextStartPos - (BOUNDSBORDERTEXT * 1f);
		}


		/// <summary>
		/// In yes/no mode a tap no longer closes the box. The glyph sets built here replace any
		/// glyph array given to the constructor: "No" in the lower right and "Yes" in the lower
		/// left.
		/// </summary>
		public void SetYesNoInfoGlyphs(Texture2D infoGlyphYes, Texture2D infoGlyphNo, Action<bool, PlayerIndex> yesNoCallback)
		{
			m_YesNoCallback = yesNoCallback;
			m_bIsYesNo = true;
			m_InfoGlyphsYesNo = new INFOGLYPHS[2];
			m_InfoGlyphsYesNo[0] = new INFOGLYPHS(InfoGlyphPresets.DefaultIGLowerRight);
			m_InfoGlyphsYesNo[0].Add(infoGlyphNo, MenuConstants.NO);
			m_InfoGlyphsYesNo[1] = new INFOGLYPHS(InfoGlyphPresets.DefaultIGLowerLeft);
			m_InfoGlyphsYesNo[1].Add(infoGlyphYes, MenuConstants.YES);
			InfoGlyphsArray = m_InfoGlyphsYesNo;
			
		}



		/// <summary>
		/// Each button is a third of the area width and full height, and its text is 80% of that
		/// height. For example, an area of 300 by 50 gives 100 by 50 buttons with text height 40.
		/// Button 0 is Yes and button 1 is No.
		/// </summary>
		public void SetYesNoButtons(FloatRect frBottomArea, Texture2D tex, Action<bool, PlayerIndex> yesNoCallback)
		{
			m_YesNoCallback = yesNoCallback;
			m_bIsYesNo = true;

			Vector2 vInitTopLeft = new Vector2(0);
			Vector2 vPerButtonDimensions = new Vector2(frBottomArea.Width / 3.0f, frBottomArea.Height);
			float fTextHeight = vPerButtonDimensions.Y * 0.8f;
			
			m_YesNoButtons = new HGButtonSetEx(frBottomArea, 2, 2, vInitTopLeft, vPerButtonDimensions, fTextHeight, new Texture2D[]{tex}, ControllingPlayer, -1, false, false, Handle_YesNoButtonCallback);
			m_YesNoButtons.SetText(0, MenuConstants.YES, fTextHeight);
			m_YesNoButtons.SetText(1, MenuConstants.NO, fTextHeight);


		}

		/// <summary>
		/// The button index is mapped to the answer: 0 is yes and 1 is no. It is always reported
		/// for PlayerIndex.One, and any other index is ignored.
		/// </summary>
		private void Handle_YesNoButtonCallback(int iNewButtonPressed, int iNewButtonSelected, int iOldButtonSelected)
		{
			switch (iNewButtonPressed)
			{
				case 0:
					Handle_YesNoMsgAccept(true, PlayerIndex.One);
					break;
				case 1:
					Handle_YesNoMsgAccept(false, PlayerIndex.One);
					break;
			}
		}

		public override void LoadContent(ContentManager Content)
		{

		}


		/// <summary>
		/// Once the timer reports done it is set to null, and from then on HandleInput accepts
		/// input.
		/// </summary>
		public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
		{
			//display message for timer length
			if (m_delayTimer != null)
			{
				m_delayTimer.UpdateElapsed(gameTime.ElapsedGameTime);
				if (m_delayTimer.IsDone)
				{
					m_delayTimer = null;
				}
			}

			if (m_YesNoButtons != null)
				m_YesNoButtons.Update(gameTime.ElapsedGameTime);
            
			base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
		}

		/// <summary>
		/// A tap closes a plain box without calling FinishedCallback. In yes/no mode, taps are
		/// passed to the buttons if SetYesNoButtons created them.
		/// </summary>
		public override void HandleInput(InputState input)
		{
			if (m_delayTimer != null)
				return;

			foreach (GestureSample gestSmp in input.Gestures)
			{
				if (gestSmp.GestureType == GestureType.Tap)
				{
					if (!m_bIsYesNo)
					{
						ExitScreen();
						return;
					}
					else
					{
						if (m_YesNoButtons != null)
							m_YesNoButtons.HandleInput(input);
					}
				}
			}
            
			PlayerIndex playerIndex;
			// Select counts as yes and cancel as no. This also applies to plain boxes, which close
			// through Handle_YesNoMsgAccept and so run FinishedCallback.
			if (HELPMENUMAPPING.IsMenuSelect(input, null, null, ControllingPlayer, out playerIndex))
			{
				Handle_YesNoMsgAccept(true, playerIndex);
			}
			else if (HELPMENUMAPPING.IsMenuCancel(input, null, null, ControllingPlayer, out playerIndex))
			{
				Handle_YesNoMsgAccept(false, playerIndex);
			}
		}

		/// <summary>
		/// Order: the yes/no callback first, then FinishedCallback, then the screen exits. Either
		/// callback may be null.
		/// </summary>
		private void Handle_YesNoMsgAccept(bool bYesSetting, PlayerIndex playerIndex)
		{
			if (m_YesNoCallback != null)
				m_YesNoCallback(bYesSetting, playerIndex);
      
			if (FinishedCallback != null)
				this.FinishedCallback(playerIndex);

			ExitScreen();
		}


		/// <summary>
		/// Draws the message box.
		/// </summary>
		public override void Draw(SpriteBatch spriteBatch)
		{
			// Darken down any other screens that were drawn beneath the popup.
			ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);

			// The background boxes take TransitionAlpha as their alpha, so they fade in and out
			// with the screen. Non-premultiplied blending uses that alpha directly.
			Color color = new Color(255, 255, 255, (int)TransitionAlpha);
			
			spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
			HELPSPRITE.DrawSprite(spriteBatch, m_txBorderBG, m_vTotalBoundBGStartPos, m_vTotalBoundBGCentre, 0f, SpriteEffects.None, color);
			HELPSPRITE.DrawSprite(spriteBatch, m_txTextBG, m_vBorderBoundBGCentre, m_vBorderBoundBGTR, 0f, SpriteEffects.None, color);

			// Drawing starts at the top edge of the text block and moves down by each line's
			// height. X stays 0 and the alignment is centred, so each line is centred on the
			// origin.
			Vector2 vPosition = new Vector2(0, m_vTextStartPos.Y);
			for (int i = 0; i < m_szText.Length; i++)
			{
				Color textColor = ColorWithTransitionAlpha(m_TextColors[i]);

				CTextManager.textManager.DrawString(spriteBatch, m_eFont, m_szText[i], vPosition, textColor, m_faTextHeights[i], eAlignHoriz.Center, eAlignVert.Top, false); //Draw from Top (default Center) because the string widths can vary
				vPosition.Y += m_faTextHeights[i];
			}

			if (m_YesNoButtons != null)
				m_YesNoButtons.Draw(spriteBatch, SpriteBackgroundAlpha);
      
			spriteBatch.End();

			base.Draw(spriteBatch);
		}


		/// <summary>
		/// Lines of text. The colour and height arrays below are parallel to it, indexed by line.
		/// </summary>
		string[] m_szText;
		Color[] m_TextColors;
		float[] m_faTextHeights;
		eFonts m_eFont;
		float m_fWidth = 0;
		Vector2 m_vTextBounds;
		Vector2 m_vTextStartPos; //top left corner of text
		Vector2 m_vBorderBoundBGCentre; //centre coordinates of border for text
		Vector2 m_vBorderBoundBGTR; //width and height of text bounding rectangle
		Vector2 m_vTotalBoundBGCentre;
		Vector2 m_vTotalBoundBGStartPos;

		Texture2D m_txBorderBG;
		Texture2D m_txTextBG;

		/// <summary>
		/// Non-null while the delay is still running and input is ignored.
		/// </summary>
		DurationTimer m_delayTimer = null;

		Action<bool, PlayerIndex> m_YesNoCallback;
		INFOGLYPHS[] m_InfoGlyphsYesNo;
		/// <summary>
		/// Set by either yes/no setup method. It stops a tap from closing the box.
		/// </summary>
		bool m_bIsYesNo = false;

		HGButtonSetEx m_YesNoButtons;


		/// <summary>
		/// Gets the callback run when the message box is closed via a gamepad press.
		/// </summary>
		public Action<PlayerIndex> FinishedCallback
		{
			// Handle_YesNoMsgAccept runs this: on select, on cancel, or on a yes/no button press,
			// but not when a tap closes a plain box.
			get { return m_finishCallback; }
			set { m_finishCallback = value; }
		}
		Action<PlayerIndex> m_finishCallback;

		/// <summary>
		/// Field initializers run before the constructor body, so SetMyVariables reads 0.2 here
		/// unless the value is changed later through MsgBoxTransitionOffTime.
		/// </summary>
		double msgBoxTransitionOffSec = 0.2;
		/// <summary>
		/// These defaults match the initial values of the on and off transition fields.
		/// </summary>
		public double DefaultMsgBoxTransitionOnTime
		{
			get { return 0.2; }
		}
		public double DefaultMsgBoxTransitionOffTime
		{
			get { return 0.2; }
		}

		public double MsgBoxTransitionOnTime //hacky overrides
		{
			get { return msgBoxTransitionOnSec; }
			set { msgBoxTransitionOnSec = value; TransitionOnTime = TimeSpan.FromSeconds(value); }
		}
		/// <summary>
		/// The setter also updates TransitionOffTime, because SetMyVariables reads the field only
		/// once.
		/// </summary>
		public double MsgBoxTransitionOffTime
		{
			get { return msgBoxTransitionOffSec; }
			set { msgBoxTransitionOffSec = value; TransitionOffTime = TimeSpan.FromSeconds(value); }
		}
        
	}
}
