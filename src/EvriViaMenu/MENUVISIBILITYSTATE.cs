using Microsoft.Xna.Framework;

namespace EvriVia.Menu
{
	/// <summary>
	/// Timer-driven menu visibility: Visible, then Fading once AutoFadeOut is set and the delay has
	/// passed, then Invisible. Only SetState(Visible) resets the clock.
	/// </summary>
	public class MENUVISIBILITYSTATE
	{
		MenuVisibilityState m_currentState = MenuVisibilityState.Visible;
		int m_iDelayBeforeFading; //if fading, wait for m_iDelayBeforeFading milliseconds before starting to fade out (if set to autofade)
		int m_iFadeDuration; //duration for which to fade out in ms, only used if fading and autofade are both true
		bool m_paused = false; //pause fade timers (m_secondsStateIsUp) from incrementing

		public MENUVISIBILITYSTATE(int iDelayBeforeFading, int iFadeDuration)
		{
			m_iDelayBeforeFading = iDelayBeforeFading;
			m_iFadeDuration = iFadeDuration;
		}
		
		bool m_bAutoFadeOut = false;
		public bool AutoFadeOut
		{
			get { return m_bAutoFadeOut; }
			set { m_bAutoFadeOut = value; }
		} 

		float m_secondsStateIsUp = 0;

		/// <summary>
		/// Fading is never entered from here, so a request for it is ignored; Invisible keeps the
		/// running timer, while Visible restarts it from zero.
		/// </summary>
		public void SetState(MenuVisibilityState p_state)
		{
			switch (p_state)
			{
				case MenuVisibilityState.Visible:
					m_currentState = MenuVisibilityState.Visible;
					m_secondsStateIsUp = 0;
					break;
				case MenuVisibilityState.Invisible:
					m_currentState = MenuVisibilityState.Invisible;
					break;
				case MenuVisibilityState.Fading:
					//fade state can't be set, only used in Update call
					break;
			}
		}

		public void Pause()
		{
			m_paused = true;
		}
		public void Unpause()
		{
			m_paused = false;
		}
		public bool IsPaused
		{
			get { return m_paused; }
		}


		/// <summary>
		/// Get data on the visibility state of this menu. The returned struct can be passed to GetEntryColor to get the colours for each entry
		/// </summary>
		/// <returns></returns>
		public MenuVisibility GetInfo()
		{
			MenuVisibility info = new MenuVisibility();

			// The timer is truncated to whole milliseconds, matching the comparisons in Update.
			int millisecondsStateIsUp = (int)(1000 * m_secondsStateIsUp);
			switch (m_currentState)
			{
				case MenuVisibilityState.Visible:
					info.fMenuAlpha = 1;
					info.bVisible = true;
					break;
				case MenuVisibilityState.Fading:
					// Alpha falls linearly with fade time, e.g. 250 ms into a 1000 ms fade gives
					// 0.75; the clamp covers overshoot before Update moves to Invisible. A zero
					// fade duration divides by zero here.
					info.fMenuAlpha = 1 - (float)millisecondsStateIsUp/(float)m_iFadeDuration;
					info.fMenuAlpha = MathHelper.Clamp(info.fMenuAlpha, 0, 1);
					info.bVisible = true;
					break;
				case MenuVisibilityState.Invisible:
					info.fMenuAlpha = 0;
					info.bVisible = false;
					break;
			}

			info.state = m_currentState;

			return info;
		}

		public MenuVisibilityState GetState()
		{
			return m_currentState;
		}


		public void Update(GameTime gameTime)
		{
			if (!m_paused)
			{
				// While paused the timer stops, but state changes are still checked against the
				// time already accrued.
				m_secondsStateIsUp += (float)gameTime.ElapsedGameTime.TotalSeconds;				
			}
			int millisecondsStateIsUp = (int)(1000 * m_secondsStateIsUp); //for accuracy

			switch (m_currentState)
			{
				case MenuVisibilityState.Visible:
					// The comparison is strictly greater, so with a 2000 ms delay fading starts on
					// the first update after 2000 ms, not at exactly 2000.
					if (AutoFadeOut && millisecondsStateIsUp > m_iDelayBeforeFading)
					{
						m_currentState = MenuVisibilityState.Fading;
						// Reset so the fade is timed from its own start rather than from when the
						// menu became visible.
						m_secondsStateIsUp = 0;
					}
					break;
				case MenuVisibilityState.Fading:
					if (millisecondsStateIsUp > m_iFadeDuration)//fade duration ended, now invisible
					{
						m_currentState = MenuVisibilityState.Invisible;
						m_secondsStateIsUp = 0;
					}
					break;
				case MenuVisibilityState.Invisible:
					//do nothing
					break;
			}
		}



	}
}
