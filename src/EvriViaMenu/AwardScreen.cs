/*
 * Shows a popup list of awards as scrollable rows. Each row has an image, a name, a description,
 * reward text, and a checkbox for an obtained award or a padlock for one not yet obtained. The
 * constructor builds one AwardsScrollable per award state, stacks the rows vertically, and sizes
 * the ScrollPhysics range from the bottom of the last row. Each Draw pushes the current scroll
 * offset into every row as its camera position. That recomputes the on-screen rectangle used both
 * for drawing and for tap hit-testing. Taps and menu select lead to OnTap, which toggles a perk,
 * opens a BuyScreen in trial mode, or shows a message box for an award not yet obtained.
 */
#region Using Statements
using EvriVia.Helpers;
using EvriVia.Graphics;
using EvriVia.Awards;
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
#endregion Using Statements

namespace EvriVia.Menu
{
	public class AwardScreen : GameScreen
	{
		/// <summary>
		/// Its ScreenScroll is the vertical camera offset given to every row in Draw. Its scroll
		/// range runs from zero to the content height minus the view height.
		/// </summary>
		private ScrollPhysics m_physDrag;

		/// <summary>
		/// Index of the row chosen with menu up/down; UpdateSelection(InputState) clamps it to the
		/// range from zero to the row count minus one.
		/// </summary>
		private int m_nSelection = 0;

		private TrialModeTracker m_trialModeTracker = new TrialModeTracker();

		/// <summary>
		/// Indexed in step with m_aScrollable, so entry i here describes row i there.
		/// </summary>
		private AWARDDESCSTATE[] m_awardStates;

		private float m_fAwardHeight;
		private float m_fAwardSpacing;

		private readonly IDrawFunctions m_functionsSelection;

		/// <summary>
		/// When true, each row draws its own selection marker through IsSelected. When false, no
		/// row marks itself and Draw overlays m_functionsSelection on the selected row instead.
		/// </summary>
		private readonly bool m_bSmallSelection;

		FloatRect m_frPlayAreaOverall;

		readonly float m_fPlayAreaTop;

		readonly Color m_perkColorObtained;

		readonly float m_fmbTitle;

		readonly float m_fmbNormal;

		readonly float m_fSticks;

		readonly string m_szLwrCasePerkTerm;

		readonly Action m_MenuSelectAudioCallback;

		readonly Action m_BuyScreenAudioCallback;

		readonly Action<int> m_TogglePerkCallback;

		readonly string m_szBuyScreenXMLFile;

		AwardsScrollable[] m_aScrollable;

		EventHandler<EventArgs> m_exitHandler;

		GuideWatcher m_watcher;

		readonly HGButton m_btnBack;
		readonly HGButton m_btnUp;
		readonly HGButton m_btnDown;

		public AwardScreen(AWARDDESCSTATE[] awardStates,
			AWARDINFODISPLAY displayInfo,
			float fAwardHeight,
			float fAwardSpacing,
			bool bSmallSelection,
			IDrawFunctions largeSelection,
			EventHandler<EventArgs> exitHandler,
			FloatRect frPlayRect,
			eAlignHoriz alignHoriz,
			Color cPerkTextObtained,
			Color cPerkTextNotObtained,
			Color cAwardTintObtained,
			Color cAwardTintUnobtained,
			float fmbAwardsTextBig,
			float fmbAwardsTextNormal,
			float fSticksAffectScrolling,
			string szLwrCasePerkTerm,
			Action MenuSelectAudioCallback,
			Action BuyScreenAudioCallback,
			Action<int> TogglePerkCallback,
			string szBuyScreenXMLFile,
			bool[] bPerkStatus,
			INFOGLYPHS infoGlyphs,
			HGButton backButton,
			HGButton upButton,
			HGButton downButton
			)
		{
			m_awardStates = awardStates;
			m_fAwardHeight = fAwardHeight;
			m_fAwardSpacing = fAwardSpacing;
			m_bSmallSelection = bSmallSelection;
			m_functionsSelection = largeSelection;
			m_exitHandler = exitHandler;
			m_frPlayAreaOverall = frPlayRect;
			m_perkColorObtained = cPerkTextObtained;
			m_fmbTitle = fmbAwardsTextBig;
			m_fmbNormal = fmbAwardsTextNormal;
			m_fSticks = fSticksAffectScrolling;
			m_szLwrCasePerkTerm = szLwrCasePerkTerm;
			m_MenuSelectAudioCallback = MenuSelectAudioCallback;
			m_BuyScreenAudioCallback = BuyScreenAudioCallback;
			m_TogglePerkCallback = TogglePerkCallback;
			m_szBuyScreenXMLFile = szBuyScreenXMLFile;

			// Rows are laid out from Y zero; each row adds this top offset when it computes its
			// screen rectangle.
			m_fPlayAreaTop = frPlayRect.Top;

			this.InfoGlyphs = infoGlyphs;

			m_btnBack = new HGButton(backButton);
			m_btnBack.Callback = OnBackButtonPress;

			m_btnUp = new HGButton(upButton);
			m_btnUp.Callback = OnButtonUp;

			m_btnDown = new HGButton(downButton);
			m_btnDown.Callback = OnButtonDown;

			this.EnabledGestures = (GestureType.VerticalDrag | GestureType.Tap | GestureType.Flick | GestureType.DragComplete);

			// The x co-ords are generally calculated from the middle of the screen
			// But only if the screen exactly matches the screen description specified.
			// If the screen is larger - e.g. 69:40 instead of 56:40,
			// then the bitmaps will extend to the left and to the right of the bounds of this screen.
			float fWidth = VirtualScreen.Screen.BitmapWidthFromHeight(displayInfo.TexBG, m_fAwardHeight);

			// The first row's rectangle sits at the play-area left edge for left alignment, or is
			// centred on x = 0 for other alignments. Y starts at zero because the play-area top is
			// added later in AwardsScrollable.CameraPosition.
			var frBoundsIdeal = new FloatRect((alignHoriz == eAlignHoriz.Left)
				? m_frPlayAreaOverall.Left
				: -fWidth / 2.0f, 0.0f, fWidth, fAwardHeight);

			m_aScrollable = new AwardsScrollable[awardStates.Length];

			// bPerkStatus must have at least as many entries as awardStates. Each row moves down
			// by height plus spacing: with height 100 and spacing 10, row tops are 0, 110, 220.
			for (int i = 0; i < awardStates.Length; i++)
			{
				m_aScrollable[i] = new AwardsScrollable(awardStates[i].Desc, displayInfo, frBoundsIdeal, m_fPlayAreaTop,
					cPerkTextObtained, cPerkTextNotObtained, cAwardTintObtained, cAwardTintUnobtained, awardStates[i].Obtained);
				m_aScrollable[i].PerkEnabled = bPerkStatus[i];
				frBoundsIdeal.Move(new Vector2(0, fAwardHeight + fAwardSpacing));
			}

			// Content height is never below the view height, so the scroll maximum is never
			// negative. For example, three rows ending at 320 with a view of 200 give a scroll
			// range of 0 to 120; a view of 400 gives 0 to 0.
			float fMax = Math.Max(m_aScrollable[m_aScrollable.Length - 1].Area.Bottom, frPlayRect.Height);

			// OnTap is handed to the scroll physics as its tap callback, so taps reach
			// OnTap(Vector2) through m_physDrag.
			m_physDrag = new ScrollPhysics(0, fMax - frPlayRect.Height, frPlayRect.Height, false, OnTap);
			m_physDrag.SticksAffectScrolling = m_fSticks;

			IsPopup = true;

			// Sets the IsSelected flags so that row 0 is marked before any input arrives.
			UpdateSelection();
		}

		/// <summary>
		/// Buttons get the first chance at a tap, so a tap one of them takes never reaches a row.
		/// Rows are tested against camera-adjusted rectangles, which are as current as the last
		/// Draw. Taps are always credited to PlayerIndex.One.
		/// </summary>
		private void OnTap(Vector2 vecTapLocation)
		{
			if (null != m_btnBack && m_btnBack.ProcessTapSolo(vecTapLocation)) { return; }
			if (null != m_btnUp && m_btnUp.ProcessTapSolo(vecTapLocation)) { return; }
			if (null != m_btnDown && m_btnDown.ProcessTapSolo(vecTapLocation)) { return; }


			for (int i = 0; i < m_aScrollable.Length; i++)
			{
				if (m_aScrollable[i].AreaCameraAdjusted.Contains(vecTapLocation))
				{
					OnTap(i, PlayerIndex.One);
					return;
				}
			}
		}

		/// <summary>
		/// An obtained award has its perk toggled in the full version, or in trial if the award is
		/// available in trial. Otherwise it opens a BuyScreen whose callback toggles the perk only
		/// when a purchase is reported. An award not yet obtained shows a message box instead.
		/// </summary>
		private void OnTap(int nTapped, PlayerIndex? player)
		{
			AWARDDESCSTATE awardState = m_awardStates[nTapped];

			if (awardState.Obtained)
			{
				m_trialModeTracker.CheckIfTrialModeChanged();
				AWARDDESC desc = awardState.Desc;
				if (!m_trialModeTracker.IsTrialMode || desc.AvailableInTrial)
				{
					TogglePerk(nTapped, true);
					m_MenuSelectAudioCallback();
					return;
				}

				BuyScreen buyScreen = new BuyScreen(m_szBuyScreenXMLFile, true);
				buyScreen.ExitCallback = (bBuy, bAward) =>
				{
					if (bBuy)
					{
						TogglePerk(nTapped, true);
					}
				};

				m_BuyScreenAudioCallback();
				this.ScreenManager.AddScreen(buyScreen, player);

				return;
			}

			string szText;
			Color[] colText;
			float[] pixTextHeightActual;

			if (awardState.Desc.RewardVisible)
			{
				// Each array entry matches one line of szText: name, blank, reward name, blank,
				// reward description, and the empty line after the final newline, six in all. The
				// colour and height arrays must stay the same length as the line count.
				colText = new Color[] { Color.White, Color.White, m_perkColorObtained, Color.White, m_perkColorObtained, Color.White };
				pixTextHeightActual = new float[] { m_fmbTitle, m_fmbNormal, m_fmbTitle, m_fmbNormal, m_fmbNormal, m_fmbNormal };
				szText = awardState.Desc.Name + "\n\n" + awardState.Desc.RewardName + "\n\n" + awardState.Desc.RewardDesc + "\n";
			}
			else
			{
				// Five lines here: name, blank, usage hint, blank, help hint.
				colText = new Color[] { Color.White, Color.White, Color.White, Color.White, Color.White };
				pixTextHeightActual = new float[] { m_fmbTitle, m_fmbNormal, m_fmbNormal, m_fmbNormal, m_fmbNormal };
				szText = awardState.Desc.Name + "\n\nFind out how to use this " + m_szLwrCasePerkTerm + "\n\nCheck System Instrux for Help";
			}

			ScreenManager.AddScreen(new MessageBoxScreen(szText, colText, eFonts.eFONT_0, pixTextHeightActual, m_frPlayAreaOverall.Width), player);
		}

		/// <summary>
		/// Passing false does nothing. The owner is told the index first, and then the local flag
		/// flips so the checkbox redraws.
		/// </summary>
		private void TogglePerk(int nTapped, bool bEnabled)
		{
			if (bEnabled)
			{
				m_TogglePerkCallback(nTapped);
				m_aScrollable[nTapped].PerkEnabled = !m_aScrollable[nTapped].PerkEnabled;
			}
		}


		/// <summary>
		/// Only one row can carry IsSelected, and only in small-selection mode; in large mode Draw
		/// handles the highlight.
		/// </summary>
		private void UpdateSelection()
		{
			if (m_bSmallSelection)
			{
				for (int i = 0; i < m_aScrollable.Length; i++)
				{
					m_aScrollable[i].IsSelected = (i == m_nSelection);
				}
			}
			else
			{
				for (int i = 0; i < m_aScrollable.Length; i++)
				{
					m_aScrollable[i].IsSelected = false;
				}
			}
		}



		private void ResetScroll()
		{
		}




		/// <summary>
		/// Scroll physics runs first, then menu up/down. Cancel is checked before select, so
		/// pressing both in one frame only exits.
		/// </summary>
		public override void HandleInput(InputState input)
		{
			m_physDrag.HandleInput(input, ControllingPlayer);

			UpdateSelection(input);

			PlayerIndex pi;

			if (HELPMENUMAPPING.IsMenuCancel(input, null, null, this.ControllingPlayer, out pi))
			{
				OnBackButtonPress();
			}
			else if ( HELPMENUMAPPING.IsMenuSelect(input, null, null, this.ControllingPlayer, out pi))
			{
				OnTap(m_nSelection, pi);
			}
		}

		private void OnBackButtonPress()
		{
			// The owner's exit handler runs before the screen starts closing.
			m_exitHandler(this, new EventArgs());
			OnCancel();
		}


		protected override void OnCancel()
		{
			base.OnCancel();
		}

		/// <summary>
		/// Down is checked before up. Pressing past either end clamps the index without sound or
		/// scrolling; for example, pressing down on the last of three rows leaves it at 2.
		/// </summary>
		private void UpdateSelection(InputState input)
		{
			PlayerIndex pi;
			bool bScroll = false;

			if (HELPMENUMAPPING.IsMenuDown(input, null, null, this.ControllingPlayer, out pi))
			{
				m_nSelection++;
				if (m_nSelection >= m_aScrollable.Length)
				{
					m_nSelection = m_aScrollable.Length - 1;
				}
				else
				{
					bScroll = true;
				}
			}
			else if (HELPMENUMAPPING.IsMenuUp(input, null, null, this.ControllingPlayer, out pi))
			{
				m_nSelection--;
				if (m_nSelection < 0)
				{
					m_nSelection = 0;
				}
				else
				{
					bScroll = true;
				}
			}

			if (bScroll)
			{
				m_MenuSelectAudioCallback();
				
				// If it's going to be off screen,
				// scroll to make it show.
				m_physDrag.BringRangeIntoView(m_aScrollable[m_nSelection].Area.Top, m_aScrollable[m_nSelection].Area.Bottom);

				UpdateSelection();
			}

		}

		/// <summary>
		/// Buttons advance their timers first, then the scroll physics moves by the elapsed time.
		/// </summary>
		public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
		{
			base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

			if (null != m_watcher)
			{
				m_watcher.Update();
			}

			if (null != m_btnBack) { m_btnBack.Update(gameTime.ElapsedGameTime); }
			if (null != m_btnUp) { m_btnUp.Update(gameTime.ElapsedGameTime); }
			if (null != m_btnDown) { m_btnDown.Update(gameTime.ElapsedGameTime); }


			m_physDrag.Update(gameTime.ElapsedGameTime);
		}

		public override void Draw(SpriteBatch spriteBatch)
		{
			// Dims whatever lies under this popup screen.
			this.ScreenManager.FadeBackBufferToBlack(TransitionAlpha);

			// Rows, the selection overlay and buttons share one batch; Draw3LineAwardDescription
			// relies on the batch already being begun.
			spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);

			FloatRect frSelected = new FloatRect();

			for (int i = 0; i < m_aScrollable.Length; i++)
			{
				// Setting the camera here also refreshes AreaCameraAdjusted, which the tap
				// hit-test and the overlay rectangle read.
				Vector2 v2Camera = new Vector2(0, m_physDrag.ScreenScroll);
				m_aScrollable[i].CameraPosition = v2Camera;
				m_aScrollable[i].Draw(spriteBatch, SpriteBackgroundAlpha);

				if (m_nSelection == i)
				{
					frSelected = m_aScrollable[i].AreaCameraAdjusted;
				}
			}

			// The large overlay is drawn after every row so it sits on top of the selected row.
			if (!m_bSmallSelection
				&& null != m_functionsSelection)
			{
				m_functionsSelection.Draw(spriteBatch, frSelected, 0, SpriteEffects.None, HELPXNA.ApplyAlphaToColor(Color.White, SpriteBackgroundAlpha));
			}

			if (null != m_btnBack) { m_btnBack.Draw(spriteBatch, SpriteBackgroundAlpha); }
			if (null != m_btnUp) { m_btnUp.Draw(spriteBatch, SpriteBackgroundAlpha); }
			if (null != m_btnDown) { m_btnDown.Draw(spriteBatch, SpriteBackgroundAlpha); }

			spriteBatch.End();

			base.Draw(spriteBatch);
		}

		/// <summary>
		/// Callback form for HGButton; the sender is ignored.
		/// </summary>
		private void OnBackButtonPress(object sender)
		{
			this.OnBackButtonPress();
		}

		/// <summary>
		/// Up and down buttons scroll by a large step without changing m_nSelection.
		/// </summary>
		private void OnButtonUp(object sender)
		{
			m_physDrag.BigScrollUp();
		}

		private void OnButtonDown(object sender)
		{
			m_physDrag.BigScrollDown();
		}
	}

	/// <summary>
	/// One award row. It keeps a layout rectangle based at Y zero and turns it into a screen
	/// rectangle whenever its camera position is set.
	/// </summary>
	public class AwardsScrollable : IScrollable
	{
		/// <summary>
		/// Scales the checkbox relative to the combined height of the two reward text rows; 1.0
		/// makes them equal.
		/// </summary>
		public const float fCheckBoxHeightFactor = 1.0f;

		readonly AWARDDESC m_desc;
		readonly AWARDINFODISPLAY m_displayInfo;
		readonly FloatRect m_frIdealActual;
		readonly float m_fIdealScreenLocationOfZero;

		readonly bool m_bObtained;

		readonly Color m_perkTextObtained;
		readonly Color m_perkTextNotObtained;

		readonly Color m_tintObtained;
		readonly Color m_tintUnobtained;
		/// <summary>
		/// Fixed pixel nudge applied to the checkbox, padlock and selection marker position.
		/// </summary>
		readonly static Vector2 v2PadlockOffset = new Vector2(-6, 2);

		public AwardsScrollable(AWARDDESC desc,
			AWARDINFODISPLAY displayInfo, 
			FloatRect areaZeroBased, 
			float fScreenLocationOfZero,
			Color cPerkTextObtained,
			Color cPerkTextNotObtained,
			Color cAwardTintObtained,
			Color cAwardTintUnobtained,
			bool bObtained)
		{
			m_desc = desc;
			m_displayInfo = displayInfo;
			m_frIdealActual = areaZeroBased;
			m_fIdealScreenLocationOfZero = fScreenLocationOfZero;

			m_bObtained = bObtained;

			m_perkTextObtained = cPerkTextObtained;
			m_perkTextNotObtained = cPerkTextNotObtained;

			m_tintObtained = cAwardTintObtained;
			m_tintUnobtained = cAwardTintUnobtained;

			this.CameraPosition = Vector2.Zero;
			this.PerkEnabled = false;
			this.IsSelected = false;
		}

		bool m_bPerkEnabled;
		bool m_bIsSelected;

		public bool PerkEnabled
		{
			get
			{
				return m_bPerkEnabled;
			}
			set
			{
				m_bPerkEnabled = value;
			}
		}

		public bool IsSelected
		{
			get
			{
				return m_bIsSelected;
			}
			set
			{
				m_bIsSelected = value;
			}
		}

		public FloatRect Area
		{
			get { return m_frIdealActual; }
		}

		FloatRect m_frActual;
		/// <summary>
		/// Refreshed only when CameraPosition is set; the constructor sets it to zero, so it holds
		/// a value from the start.
		/// </summary>
		public FloatRect AreaCameraAdjusted
		{
			get { return m_frActual; }
		}

		Vector2 m_v2Camera;

		public Vector2 CameraPosition
		{
			get { return m_v2Camera; }
			set
			{
				m_v2Camera = value;

				// Example: a row at Y 110 with a zero location of 50 and a camera at Y 30 ends up
				// at screen Y 130.
				m_frActual = m_frIdealActual;
				m_frActual.Y += m_fIdealScreenLocationOfZero;
				m_frActual.Move(-m_v2Camera);
			}
		}

		#region IScrollable Members

		public void Update(TimeSpan elapsed)
		{
			
		}

		/// <summary>
		/// Draws at full opacity.
		/// </summary>
		public void Draw(SpriteBatch spriteBatch)
		{
			Draw(spriteBatch, 1.0f);
		}

		public void Draw(SpriteBatch spriteBatch, float fAlpha)
		{
			Draw3LineAwardDescription(spriteBatch, m_frActual, fAlpha, this.PerkEnabled, this.IsSelected);
		}

		// Must have Spritebatch begun already
		public void Draw3LineAwardDescription(SpriteBatch spriteBatch,
			FloatRect frActual,
			float fAlpha,
			bool bPerkEnabled,
			bool bIsSelected)
		{
			Texture2D texAwardImage;
			if (!m_bObtained)
			{
				texAwardImage = m_desc.InactiveTexture;
			}
			else
			{
				texAwardImage = m_desc.ActiveTexture;
			}

			Color colText100 = HELPXNA.ApplyAlphaToColor(Color.White, fAlpha);
			Color colText;

			// colText colours the reward rows of obtained awards and colText2 those of unobtained
			// ones; rows 0 to 2 use the tint colour colPass.
			colText = HELPXNA.ApplyAlphaToColor(m_perkTextObtained, fAlpha);
			Color colText2 = HELPXNA.ApplyAlphaToColor(m_perkTextNotObtained, fAlpha);

			var colPass = HELPXNA.ApplyAlphaToColor(m_bObtained ? m_tintObtained : m_tintUnobtained, fAlpha);

		#region border text
			var framePane = frActual;
			// The border is removed from both top and bottom to get the image height.
			var fDeflate = m_displayInfo.BorderBitmap*2;
			var fPaneHeight = framePane.Height - fDeflate;

			const int nRows = 5;
			float[] pixTextActualHt;
			float fPosy;
			Vector2 v2Pos;

			// Text gets the pane height minus the text border top and bottom. The row fractions
			// below add up to 0.98 of it. For a pane of 100 with a border of 5 this is 90, giving
			// rows of 22.5, 18, 7.2, 22.5 and 18.
			float fTxtHt = framePane.Height - (m_displayInfo.BorderText.Y * 2);

			// The image is centred in a square slot as wide as the row is tall at the left edge,
			// then shifted by BitmapOffset.
			Vector2 v2PosBitmap = new Vector2(framePane.Left + (framePane.Height / 2f), framePane.Center.Y);
			v2PosBitmap.X += m_displayInfo.BitmapOffset;

			// Text starts right of that square slot plus the horizontal text border.
			float fRectV = frActual.Left + frActual.Height + m_displayInfo.BorderText.X;

			string[] aszDesc;

			// When the award is not obtained and its reward is hidden, rows 3 and 4 show teaser
			// text instead of the reward.
			aszDesc = new String[nRows] 
			{ 
				m_desc.Name, 
				m_desc.Desc, 
				"", 
				(m_bObtained || m_desc.RewardVisible)
					? m_desc.RewardName
					: "Reward: No",
				(m_bObtained || m_desc.RewardVisible)
					? m_desc.RewardDesc 
					: "think you can do it?"
			};

			pixTextActualHt = new float[nRows] 
			{
				(fTxtHt * 0.25f),
				(fTxtHt * 0.20f),
				(fTxtHt * 0.08f),
				(fTxtHt * 0.25f), 
				(fTxtHt * 0.20f)
			};

			// The checkbox height is the two reward rows together: 22.5 + 18 = 40.5 in the example
			// above.
			float fRewardRowsHeight = pixTextActualHt[3] + pixTextActualHt[4];
			float fAspectReward = fRewardRowsHeight * fCheckBoxHeightFactor;

			HELPSPRITE.DrawSprite(spriteBatch, m_displayInfo.TexBG, frActual, 0, SpriteEffects.None, colPass);
			HELPSPRITE.DrawSpriteH(spriteBatch, texAwardImage, fPaneHeight, v2PosBitmap, 0, SpriteEffects.None, colPass);

			fPosy = frActual.Top + m_displayInfo.BorderText.Y;

			Vector2[] v2_rPosTextActual = new Vector2[nRows];

			v2Pos = new Vector2(fRectV, fPosy);

			// Each row's position is the previous one plus that row's height, starting at the top
			// border.
			for (int i = 0; i < nRows; i++)
			{
				v2_rPosTextActual[i] = v2Pos;
				v2Pos.Y += pixTextActualHt[i];
			}

			for (int i = 0; i < nRows; i++)
			{
				Color colTextUsed = colPass;
				if (i >= 3)
				{
					colTextUsed = m_bObtained ? colText : colText2;
				}

				CTextManager.textManager.DrawString(spriteBatch, m_displayInfo.Font, aszDesc[i], v2_rPosTextActual[i],
					colTextUsed,
					pixTextActualHt[i],
					eAlignHoriz.Left,
					eAlignVert.Center,
					false
					);
			}
		#endregion border text

			Texture2D texCheck;

			if (!bPerkEnabled)
			{
				texCheck = m_displayInfo.TexUnchecked;
			}
			else
			{
				texCheck = m_displayInfo.TexChecked;
			}

			Vector2 v2PosBox;
			// The box is centred half its size in from the right edge, midway between the
			// positions of reward rows 3 and 4.
			v2PosBox = new Vector2(frActual.Right - fAspectReward/2, ((v2_rPosTextActual[3].Y + v2_rPosTextActual[4].Y)/2f));
			v2PosBox += v2PadlockOffset;

			// Only an obtained award shows a checkbox; the padlock is drawn at 80% of that size.
			// The selection marker is 140% and uses white instead of the tint.
			if (m_bObtained)
			{
				HELPSPRITE.DrawSpriteH(spriteBatch, texCheck, fAspectReward, v2PosBox, 0, SpriteEffects.None, colPass);
			}
			else
			{
				HELPSPRITE.DrawSpriteH(spriteBatch, m_displayInfo.Padlock, fAspectReward*0.8f, v2PosBox, 0, SpriteEffects.None, colPass);
			}

			if (bIsSelected)
			{
				HELPSPRITE.DrawSpriteH(spriteBatch, m_displayInfo.Selection, fAspectReward * 1.4f, v2PosBox, 0, SpriteEffects.None, colText100);
			}
		}

		#endregion
	}
}
