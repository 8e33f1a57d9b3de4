/*
 * Produces a value that swings smoothly between a bottom and a top along a sine wave. Time comes
 * only from Update calls fed into the TimerUpdatable, so Value stays fixed between updates.
 * Reading Value turns the accumulated seconds into a phase and maps the sine's -1..1 swing onto
 * the range.
 */
using System;
using Microsoft.Xna.Framework;
using EvriVia.PureHelpers;

namespace EvriVia.Helpers
{
	public class Pulse
	{
		private float m_Period;
		private float m_fBottom, m_fTop, m_fRange;
		private TimerUpdatable m_timer;
		
		public Pulse(float fBottom, float fTop, float fPeriod)
		{
			SetRange(fBottom, fTop);
			Period = fPeriod;
			
			m_timer = new TimerUpdatable();
		}
		
		public float Period
		{
			get { return m_Period; }
			set { m_Period = value; }
		}
		
		public void SetRange(float fBottom, float fTop)
		{
			m_fBottom = fBottom; m_fTop = fTop; m_fRange = m_fTop - m_fBottom;
		}
		
		public void Update(TimeSpan tsElapsed)
		{
			m_timer.Update(tsElapsed);
		}
		
		public float Value
		{
			get
			{
				double elapsed = m_timer.GetElapsed().TotalSeconds;
				// The value repeats every Period seconds, so 2 gives one cycle every 2 s.
				float fAngle = (float)elapsed * MathHelper.TwoPi;

				// The sine is shifted into 0..1, and the value starts at the midpoint. With bottom
				// 2, top 6 and period 4, t = 0 gives 4, t = 1 gives 6 and t = 3 gives 2.
				float f = (float) (Math.Sin(fAngle / m_Period) + 1) / 2; 

				float fPulse = m_fBottom + m_fRange * f;
				return fPulse;
			}
		}
	}
}
