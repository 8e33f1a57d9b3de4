using System;
using Microsoft.Xna.Framework;
using EvriVia.PureHelpers;

namespace EvriVia.Helpers
{
	public class Pulse
	{
		private float m_Frequency;
		private float m_fBottom, m_fTop, m_fRange;
		private TimerUpdatable m_timer;
		
		public Pulse(float fBottom, float fTop, float fFreq)
		{
			SetRange(fBottom, fTop);
			Frequency = fFreq;
			
			m_timer = new TimerUpdatable();
		}
		
		public float Frequency
		{
			get { return m_Frequency; }
			set { m_Frequency = value; }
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
				// Despite its name, Frequency acts as a period: the value repeats every Frequency
				// seconds, so 2 gives one cycle every 2 s.
				float fAngle = (float)elapsed * MathHelper.TwoPi;

				// The sine is moved from -1..1 to 0..1 before it is scaled into [bottom, top].
				float f = (float) (Math.Sin(fAngle / m_Frequency) + 1) / 2; 

				float fPulse = m_fBottom + m_fRange * f;
				return fPulse;
			}
		}
	}
}
