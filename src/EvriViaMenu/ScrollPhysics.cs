using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using System;
using EvriVia.Menu;
using EvriVia.Graphics;
using EvriVia.Helpers;
using EvriVia.PureHelpers;

namespace EvriVia.Menu
{
	/// <summary>
	/// The offset is moved by stick velocity, by flick velocity, by drags that set it directly, and
	/// by timed transitions. A running transition overrides the others in each Update.
	/// </summary>
	public class ScrollPhysics
	{
		private readonly float _fMinScrollAmount;
		private readonly float _fMaxScrollAmount;
		private readonly float _fScreenScrollWindowHeight;
		/// <summary>
		/// With wrapping, passing either limit jumps to the other end. Without it, the offset may
		/// overshoot a limit by at most 5 units before being clamped.
		/// </summary>
		private readonly bool _bWrapAround;
		private readonly Action<Vector2> _TapCallback;
		private bool _bIsDragging;
		private float _fScreenFlickVelocity;
		private DurationTimer _transitionTimer;
		private float _fTransitionBeginning;
		private float _fTransitionEnd;
		private float _fStickScrollVelocity;

		private float _fBaseScrollPerSecond;
		float _fSticksAffectScrolling;
		private float _fScreenScroll;

		public ScrollPhysics(
			float fMinScrollAmount
			, float fMaxScrollAmount
			, float fScreenScrollWindowHeight
			, bool bWrap
			, Action<Vector2> TapCallback)
		{
			_fMinScrollAmount = fMinScrollAmount;
			_fMaxScrollAmount = fMaxScrollAmount;
			_fScreenScrollWindowHeight = fScreenScrollWindowHeight;
			_bWrapAround = bWrap;
			_TapCallback = TapCallback;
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

		public float ScreenScroll
		{
			get
			{
				return _fScreenScroll;
			}
			set
			{
				_fScreenScroll = value;
			}
		}

		/// <summary>
		/// Adjusts the targeted scroll position to make range visible if possible.
		/// Currently designed for scrollports, not for wrapping scrolling.
		/// </summary>
		public void BringRangeIntoView(float fSelectionTop, float fSelectionBottom)
		{
			if (fSelectionTop < ScreenScroll)
			{
				_fTransitionBeginning = ScreenScroll;
				// Example: window 600, selection top 1000, scroll 1200 gives a target of 520. The
				// target is clamped at the minimum scroll.
				_fTransitionEnd = fSelectionTop - _fScreenScrollWindowHeight * (4f / 5f);
				if (_fTransitionEnd < _fMinScrollAmount)
				{
					_fTransitionEnd = _fMinScrollAmount;
				}
				_transitionTimer = new DurationTimer((int)(1000 * 0.8f));
			}

			// When the selection is taller than the window both branches run, and this one wins.
			if (fSelectionBottom > ScreenScroll + _fScreenScrollWindowHeight)
			{
				_fTransitionBeginning = ScreenScroll;
				// Example: window 600, selection bottom 2000 gives a target of 1880.
				_fTransitionEnd = fSelectionBottom - _fScreenScrollWindowHeight * (1f - 4f / 5f);
				if (_fTransitionEnd > _fMaxScrollAmount)
				{
					_fTransitionEnd = _fMaxScrollAmount;
				}
				_transitionTimer = new DurationTimer((int)(1000 * 0.8f));
			}
		}

		public void ScrollRelative(float fScrollAmount)
		{
			if (_transitionTimer != null)
			{
				float currentTransitionLength = _fTransitionEnd - _fTransitionBeginning;
				// Only a step in the same direction as the running transition adds 90% of the part
				// not yet covered. With LerpValue 0.5 and a 400-unit transition, 180 is added, so
				// repeated presses build up.
				if (fScrollAmount * currentTransitionLength > 0)
				{
					fScrollAmount += (1 - _transitionTimer.LerpValue) * currentTransitionLength * 0.9f;
				}
			}
			// The step is taken from the current offset, not from the previous target.
			float fNextTargetScroll = ScreenScroll + fScrollAmount;
			if (_bWrapAround == false)
			{
				// attempt to not allow scrolling all the way off the screen
				if (fNextTargetScroll > _fMaxScrollAmount)
				{
					fNextTargetScroll = _fMaxScrollAmount;
				}
				else if (fNextTargetScroll < _fMinScrollAmount)
				{
					fNextTargetScroll = _fMinScrollAmount;
				}
			}

			_fTransitionEnd = fNextTargetScroll;
			_fTransitionBeginning = ScreenScroll;
			_transitionTimer = new DurationTimer((int)(1000 * 0.8f));
		}

		public void SmallScrollUp()
		{
			// Small steps are 3/20 of the window and big steps 13/20; for a 600-unit window that
			// is 90 and 390.
			ScrollRelative(-_fScreenScrollWindowHeight * (3f / 20f));
		}

		public void SmallScrollDown()
		{
			ScrollRelative(_fScreenScrollWindowHeight * (3f / 20f));
		}

		public void BigScrollUp()
		{
			ScrollRelative(-_fScreenScrollWindowHeight * (13f / 20f));
		}

		public void BigScrollDown()
		{
			ScrollRelative(_fScreenScrollWindowHeight * (13f / 20f));
		}

		void CorrectForWrap()
		{
			// Limits the overshoot to 5 units past either end.
			if (ScreenScroll < _fMinScrollAmount - 5)
			{
				ScreenScroll = _fMinScrollAmount - 5;
			}
			if (ScreenScroll > _fMaxScrollAmount + 5)
			{
				ScreenScroll = _fMaxScrollAmount + 5;
			}
		}

		bool WrapScreenScroll()
		{
			bool bReturn = false;
			if (ScreenScroll < _fMinScrollAmount)
			{
				// The overshoot carries over: with a range of 0 to 1000, -30 becomes 970 and 1030
				// becomes 30.
				ScreenScroll = _fMaxScrollAmount - (_fMinScrollAmount - ScreenScroll);
				bReturn = true;
			}
			else if (ScreenScroll > _fMaxScrollAmount)
			{
				ScreenScroll = _fMinScrollAmount + (ScreenScroll - _fMaxScrollAmount);
				bReturn = true;
			}
			return bReturn;
		}

		public void HandleInput(InputState input, PlayerIndex? ControllingPlayer)
		{
			HandleInputSticks(input, ControllingPlayer);
			HandleInputTouch(input);

			// Respond to the paging and arrow keys.
			if (input.IsNewKeyPress(Keys.PageDown, ControllingPlayer))
			{
				BigScrollDown();
			}
			else if (input.IsNewKeyPress(Keys.PageUp, ControllingPlayer))
			{
				BigScrollUp();
			}
			if (input.IsNewKeyPress(Keys.Down, ControllingPlayer))
			{
				SmallScrollDown();
			}
			else if (input.IsNewKeyPress(Keys.Up, ControllingPlayer))
			{
				SmallScrollUp();
			}
		}

		void HandleInputSticks(InputState input, PlayerIndex? playerIndex)
		{
			float fLeftYPadValue = 0f;
			for (int i = 0; i < input.CurrentGamePadStates.Length; i++)
			{
				bool bUseController = false;

				// With no controlling player, every pad counts. Both sticks add together, and the
				// sum is clamped to ±1.
				if (playerIndex == null)
				{
					bUseController = true;
				}
				else if (playerIndex == (PlayerIndex)i)
				{
					bUseController = true;
				}

				if (bUseController)
				{
					fLeftYPadValue -= input.CurrentGamePadStates[i].ThumbSticks.Left.Y;
					fLeftYPadValue -= input.CurrentGamePadStates[i].ThumbSticks.Right.Y;
				}
			}
			fLeftYPadValue = MathHelper.Clamp(fLeftYPadValue, -1, +1);
			if (_bWrapAround == false)
			{
				// The stick sign flips between modes. With base 0, full stick up and
				// SticksAffectScrolling 200, the velocity is -200 without wrapping and +200 with
				// it.
				fLeftYPadValue *= -1;
			}
			// BaseScrollPerSecond gives a steady drift even with the sticks at rest.
			_fStickScrollVelocity = -(_fBaseScrollPerSecond + fLeftYPadValue * _fSticksAffectScrolling);
		}

		void HandleInputTouch(InputState input)
		{
			foreach (GestureSample gestureSample in input.Gestures)
			{
				if (gestureSample.GestureType == GestureType.VerticalDrag)
				{
					// A drag moves the offset directly in logical units and cancels any flick. It
					// also sets _bIsDragging, which freezes Update's motion until DragComplete.
					ScreenScroll -= VirtualScreen.Screen.ScreenToLogicalHeight(gestureSample.Delta.Y);
					if (_bWrapAround == false)
					{
						CorrectForWrap();
					}
					else
					{
						WrapScreenScroll();
					}
					_fScreenFlickVelocity = 0;
					_bIsDragging = true;
				}
				else if (gestureSample.GestureType == GestureType.Flick)
				{
					_fScreenFlickVelocity = -VirtualScreen.Screen.ScreenToLogicalHeight(gestureSample.Delta.Y);
					_bIsDragging = false;
				}
				else if (gestureSample.GestureType == GestureType.Tap)
				{
					// A tap during a flick only stops the flick; the callback fires only when the
					// list is still.
					if (_fScreenFlickVelocity != 0)
					{
						_fScreenFlickVelocity = 0;
					}
					else if (_TapCallback != null)
					{
						_TapCallback(VirtualScreen.Screen.ScreenToLogicalPos(gestureSample.Position));
					}
				}
				else if (gestureSample.GestureType == GestureType.DragComplete)
				{
					_bIsDragging = false;
				}
			}
		}

		public void Update(TimeSpan elapsedTime)
		{
			// While dragging, stick motion, flick motion and the transition timer are all paused;
			// only the limit clamp still runs.
			if (_bIsDragging)
			{
				if (_bWrapAround == false)
				{
					CorrectForWrap();
				}
				_fScreenFlickVelocity = 0;
				return;
			}
			ScreenScroll += _fStickScrollVelocity * (float)elapsedTime.TotalSeconds;
			#region clamp the velocity off to 0 if we are outside of the maximums
			// if we are is outside the range, clamp the velocity to zero if it is the wrong direction

			//we cant go off the top or bottom of the menu, but only while we have more bit to move
			bool bUnreachedEnd = false;
			bool bBottomUnreached = false;

			if (_bWrapAround == false)
			{
				if (ScreenScroll < _fMinScrollAmount)
				{
					bUnreachedEnd = true;				//we are out of the limits
					bBottomUnreached = true;			//we are not up high enough
				}
				else if (ScreenScroll > _fMaxScrollAmount)
				{
					bUnreachedEnd = true;				//we are out of the limits
					bBottomUnreached = false;			//we are not down low enough
				}
			}

			//reduce the velocity a bit each tick -
			//call it friction semi-realistic but really its just a way to "weight" the screen instead of making it seem too loose like a porsche in a snowstorm
			float fKeepPercentSpeed = 1 - 2.5f * (float)elapsedTime.TotalSeconds;
			fKeepPercentSpeed = (MathHelper.Clamp(fKeepPercentSpeed, 0, 1));
			_fScreenFlickVelocity *= fKeepPercentSpeed;

			ScreenScroll += _fScreenFlickVelocity * (float)elapsedTime.TotalSeconds;

			if (_bWrapAround == false)
			{
				bool bOutOfBounds = false;
				// until we reach the end then, check if we are reaching it now
				if (ScreenScroll < _fMinScrollAmount)
				{
					bOutOfBounds = true;				//we are now out of the limits
				}
				else if (ScreenScroll > _fMaxScrollAmount)
				{
					bOutOfBounds = true;				//we are now out of the limits
				}

				// If the offset started this frame out of range and is now inside, it snaps to the
				// limit it came from and stops.
				if (bUnreachedEnd && !bOutOfBounds)
				{
					//we arent out of the bounds anymore - make sure we are in the bounds a little better perhaps?
					_fScreenFlickVelocity = 0;
					ScreenScroll = bBottomUnreached ? _fMinScrollAmount : _fMaxScrollAmount;
				}
				else
				{
					//apply pressure to make sure we dont go off either end
					if (ScreenScroll < _fMinScrollAmount)
					{
						if (ScreenScroll < _fMinScrollAmount - 5)
						{
							//we are badly off the top
							_fScreenFlickVelocity = 0;
							ScreenScroll = _fMinScrollAmount - 5;
						}
						else
							_fScreenFlickVelocity += (_fMinScrollAmount - ScreenScroll) * 2.5f;
					}
					else if (ScreenScroll > _fMaxScrollAmount)
					{
						if (ScreenScroll > _fMaxScrollAmount + 5)
						{
							//we are badly off the bottom
							_fScreenFlickVelocity = 0;
							ScreenScroll = _fMaxScrollAmount + 5;
						}
						else
							_fScreenFlickVelocity -= (ScreenScroll - _fMaxScrollAmount) * 2.5f;
					}
				}
			}
			else
			{
				WrapScreenScroll();
			}
			// Speeds below 1 unit per second are zeroed so the list comes to rest.
			if (Math.Abs(_fScreenFlickVelocity) < 1)
			{
				_fScreenFlickVelocity = 0;
			}
			#endregion

			if (_transitionTimer != null)
			{
				_transitionTimer.UpdateElapsed(elapsedTime);
				// A running transition sets the offset outright each frame and cancels any flick.
				ScreenScroll = HELPMATH.SnappyLerp(_fTransitionBeginning, _fTransitionEnd, _transitionTimer.LerpValue);
				if (_bWrapAround)
				{
					// Ease the target scroll based upon the wrap around, so animations are smooth
					float fFinishedScrollAmount = _fTransitionEnd;
					// When the offset wraps, the rest of the path is moved onto the other end with
					// the remaining time. With a range of 0 to 1000 and a target of -100, the path
					// becomes 1000 to 900.
					if (WrapScreenScroll())
					{
						// Recenter the difference in scroll, so now we reach out target scroll sooner
						if (fFinishedScrollAmount < _fMinScrollAmount)
						{
							_fTransitionBeginning = _fMaxScrollAmount;
							_fTransitionEnd = _fMaxScrollAmount - (_fMinScrollAmount - fFinishedScrollAmount);
						}
						else if (fFinishedScrollAmount > _fMaxScrollAmount)
						{
							_fTransitionBeginning = _fMinScrollAmount;
							_fTransitionEnd = _fMinScrollAmount + (fFinishedScrollAmount - _fMaxScrollAmount);
						}

						_transitionTimer = new DurationTimer(_transitionTimer.TimeRemainingMS);
					}
				}
				_fScreenFlickVelocity = 0;

				// Clearing the timer hands control back to flicks and sticks.
				if (_transitionTimer.IsDone)
				{
					_transitionTimer = null;
					_fTransitionBeginning = 0;
					_fTransitionEnd = 0;
				}
			}
		}
	}
}
