/*
 * A menu screen that shows Scrollable items in a vertical window moved by a ScrollPhysics
 * instance. Recalculate derives the scroll range from the items and replaces the physics.
 * HandleInputSummary feeds input to it, Update advances it, and Draw shifts each item by Area.Top
 * minus the scroll. Optional up and down buttons scroll a large step when tapped. Recalculate must
 * run before the first input, Update or Draw, since those use _scrollPhysics without a null check.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using EvriVia;
using EvriVia.Graphics;
using EvriVia.Helpers;

namespace EvriVia.Menu
{
	public class ScrollingScreen : MenuScreen
	{
		/// <summary>
		/// Adding with bRecalculate false leaves the scroll range unchanged until the next
		/// Recalculate.
		/// </summary>
		private List<Scrollable> _scrollables = new List<Scrollable>();

		private float _fMaxHeight;
		private bool _bStartAtBottomOfScreen;

		private ScrollPhysics _scrollPhysics;

		private float _fBaseScrollPerSecond;
		private float _fSticksAffectScrolling;

		readonly Buttons[] CancelPageButtons = new Buttons[]
		{
			Buttons.A,
			Buttons.B,
			Buttons.X,
			Buttons.Y,
			Buttons.Start,
			Buttons.Back,
		};

		#region Public operations

		public ScrollingScreen()
			: base(String.Empty, 0f, 0f, eAlignHoriz.Center, EvriVia.Menu.MenuVerticalAlignment.Top)
		{
			// These are the gestures ScrollPhysics reacts to; ScreenManager.AddScreen sets the
			// TouchPanel to this value.
			EnabledGestures = GestureType.Tap | GestureType.VerticalDrag | GestureType.Flick | GestureType.DragComplete;
		}

		public void AddScrollable(Scrollable scrollable, bool bRecalculate)
		{
			_scrollables.Add(scrollable);
			if (bRecalculate)
				Recalculate();
		}

		#endregion

		#region Public properties

		private HGButton _upButton;

		/// <summary>
		///	Button for scrolling up
		/// </summary>
		public HGButton UpButton
		{
			get
			{
				return _upButton;
			}
			set
			{
				// The getter returns the HGButton built here, not the assigned object, and its
				// callback becomes a big scroll up.
				_upButton = new HGButton(value);
				_upButton.Callback = new Action<object>(scrollUp);
			}
		}


		private HGButton _downButton;
		/// <summary>
		///	Button for scrolling down
		/// </summary>
		public HGButton DownButton
		{
			get
			{
				return _downButton;
			}
			set
			{
				_downButton = new HGButton(value);
				_downButton.Callback = new Action<object>(scrollDown);
			}
		}

		public float BaseScrollPerSecond
		{
			get
			{
				return _fBaseScrollPerSecond;
			}
			set
			{
				_fBaseScrollPerSecond = value;
			}
		}

		public float SticksAffectScrolling
		{
			get
			{
				return _fSticksAffectScrolling;
			}
			set
			{
				_fSticksAffectScrolling = value;
			}
		}

		#endregion

		#region Private operations

		/// <summary>
		/// fMaxTop starts at 0, so negative Y positions never lower it. Example with items at Y 0,
		/// 100 and 400, tallest 80 and Area.Height 300: top mode gives min 0 and max 400 - 300 + 80
		/// = 180, starting at 0. With a top at 100 the max is -120, clamped to 0, so nothing
		/// scrolls. Bottom mode gives max 440 and min -340, starting at -340.
		/// </summary>
		protected void Recalculate()
		{
			// find the lowest top and the tallest height of the scrollables
			_fMaxHeight = 0;
			float fMaxTop = 0;
			foreach (Scrollable scrollable in _scrollables)
			{
				if (scrollable.VPos.Y > fMaxTop)
				{
					fMaxTop = scrollable.VPos.Y;
				}
				if (scrollable.Height > _fMaxHeight)
				{
					_fMaxHeight = scrollable.Height;
				}
			}

			float minScroll;
			float maxScroll;
			if (_bStartAtBottomOfScreen)
			{
				maxScroll = fMaxTop + _fMaxHeight / 2;
				minScroll = -Area.Height - _fMaxHeight / 2;
			}
			else
			{
				minScroll = 0;
				maxScroll = fMaxTop - Area.Height + _fMaxHeight;
				if (maxScroll < 0)
					maxScroll = 0;
			}
			// Wrap-around is on only in bottom mode. The new physics drops the current scroll and
			// any transition, and the speed settings are read only here.
			_scrollPhysics = new ScrollPhysics(minScroll, maxScroll, Area.Height, _bStartAtBottomOfScreen, delegate(Vector2 v) { OnTap(v); });
			_scrollPhysics.BaseScrollPerSecond = BaseScrollPerSecond;
			_scrollPhysics.SticksAffectScrolling = SticksAffectScrolling;

			if (_bStartAtBottomOfScreen)
			{
				//move to the bottom
				_scrollPhysics.ScreenScroll = minScroll;
			}
			else
			{
				_scrollPhysics.ScreenScroll = 0;
			}
		}

		/// <summary>
		/// ScrollPhysics calls this only for taps that do not stop a flick; both buttons test the
		/// same point.
		/// </summary>
		private void OnTap(Vector2 screenPosition)
		{
			if (_upButton != null)
				_upButton.ProcessTapSolo(screenPosition);
			if (_downButton != null)
				_downButton.ProcessTapSolo(screenPosition);
		}

		protected override void OnCancel()
		{
			base.OnCancel();
		}

		public override void HandleInputSummary(InputSummary InputSummary)
		{
			InputState input = InputSummary.InputState;
			_scrollPhysics.HandleInput(input, ControllingPlayer);

			HandleCancelInput(InputSummary);
		}

		private void HandleCancelInput(InputSummary InputSummary)
		{
			// Go back by pressing a button/key that leads to a different screen
			bool bIsCancelInput = false;
			foreach (Buttons button in CancelPageButtons)
			{
				if (InputSummary.InputState.IsNewButtonPress(button, ControllingPlayer))
				{
					bIsCancelInput = true;
					break;
				}
			}
			// A cancel press skips base input handling for the frame, though the physics has
			// already seen the input.
			if (bIsCancelInput)
			{
				OnCancel();
			}
			else
				base.HandleInputSummary(InputSummary);
		}

		public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
		{
			_scrollPhysics.Update(gameTime.ElapsedGameTime);

			if (_upButton != null)
				_upButton.Update(gameTime.ElapsedGameTime);
			if (_downButton != null)
				_downButton.Update(gameTime.ElapsedGameTime);

			base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
		}

		public override void Draw(SpriteBatch spriteBatch)
		{
			base.Draw(spriteBatch);

			spriteBatch.Begin();
			if (this.ScreenState == ScreenState.Active || this.ScreenState == ScreenState.TransitionOn)
			{
				// Items are kept if their extent, taken as VPos.Y plus or minus half their height,
				// lies within the screen widened by the tallest height.
				float screenTop = VirtualScreen.Screen.TopOfScreen - _fMaxHeight;
				float screenBottom = VirtualScreen.Screen.BottomOfScreen + _fMaxHeight;
				foreach (Scrollable scrollable in _scrollables)
				{
					Vector2 v = scrollable.VPos;
					// Example: VPos.Y 400, Area.Top 50 and scroll 180 draw the item at Y 270.
					v.Y += Area.Top - _scrollPhysics.ScreenScroll;
					if (v.Y + scrollable.Height / 2 <= screenBottom
						&& v.Y - scrollable.Height / 2 >= screenTop)
					{
						scrollable.Draw(spriteBatch, v);
					}
				}
			}

			if (_upButton != null)
				_upButton.Draw(spriteBatch, GetTotalAlpha());
			if (_downButton != null)
				_downButton.Draw(spriteBatch, GetTotalAlpha());
			spriteBatch.End();
		}
		bool getStartAtBottomOfScreen()
		{
			return _bStartAtBottomOfScreen;
		}
		protected bool StartAtBottomOfScreen
		{
			get
			{
				return _bStartAtBottomOfScreen;
			}
			set
			{
				_bStartAtBottomOfScreen = value;
				// Setting this rebuilds the physics at once, resetting the scroll to the new
				// start.
				Recalculate();
			}
		}
		void scrollUp(object sender)
		{
			_scrollPhysics.BigScrollUp();
		}

		void scrollDown(object sender)
		{
			_scrollPhysics.BigScrollDown();
		}
		#endregion
	}
}
