/*
 * Drives one timed gamepad vibration at a time as a game component. AddRumbleEvent replaces any
 * current event and starts its DurationTimer. Each Update advances the timer and sends the motor
 * strengths, either constant or fading with the timer. When the timer finishes, the motors are
 * zeroed and the event is dropped; after that, Update sends nothing until the next event.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using EvriVia.PureHelpers;

namespace EvriVia.Helpers
{
	public class RumbleComponent : GameComponent
	{
		private DurationTimer m_Timer = null;
		private PlayerIndex m_PlayerIndex;
		private float m_fLeftMotor;
		private float m_fRightMotor;
		private RumbleEventType m_eType;
		private int m_iDurationMS;
		
		public RumbleComponent(Game game) : base(game)
		{
		}
		
		public void AddRumbleEvent(PlayerIndex iPlayerIndex, float fLeftMotor, float RightMotor, RumbleEventType type, int iDurationMS)
		{
			m_PlayerIndex = iPlayerIndex;
			m_fLeftMotor = fLeftMotor;
			m_fRightMotor = RightMotor;
			m_eType = type;
			m_iDurationMS = iDurationMS;
			// The first vibration is sent here, not on the next Update, so the rumble starts at
			// once.
			m_Timer = new DurationTimer(iDurationMS);
			UpdateLeftRightMotor();
		}
		
		private void UpdateLeftRightMotor()
		{
			float fLeftMotor = 0f;
			float fRightMotor = 0f;
			
			if (m_Timer != null)
			{
				// A finished timer stops both motors and is set to null, so the stop is sent only
				// once.
				if (m_Timer.IsDone)
				{
					m_Timer = null;
					
					GamePad.SetVibration(m_PlayerIndex, 0f, 0f);
					return;
				}
			
				switch (m_eType)
				{
					case RumbleEventType.Flat:
						fLeftMotor = m_fLeftMotor;
						fRightMotor = m_fRightMotor;
						break;
					case RumbleEventType.FadeOut:
						// Strength falls as the timer's LerpValue rises: a left motor of 0.8 at
						// LerpValue 0.25 runs at 0.6.
						float f = 1f - m_Timer.LerpValue;
						fLeftMotor = m_fLeftMotor * f;
						fRightMotor = m_fRightMotor * f;
						break;
				}
				
				GamePad.SetVibration(m_PlayerIndex, fLeftMotor, fRightMotor);
			}
		}
		
		public override void Update(GameTime gameTime)
		{
			// The timer advances before the motors are updated, so completion is seen in the same
			// frame.
			if (m_Timer != null)
				m_Timer.UpdateElapsed(gameTime.ElapsedGameTime);
			
			UpdateLeftRightMotor();
			
			base.Update(gameTime);
		}
		
	}
}
