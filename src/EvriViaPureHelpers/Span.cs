using System;

namespace EvriVia.PureHelpers
{

	// a special data-structure for converting between window and normalized 0->1 coordinates.

	public struct Span
	{
		public float fStart;
		public float fEnd;

		public Span(float p_fStart, float p_fEnd)
		{
			fStart = p_fStart;
			fEnd = p_fEnd;
		}

		public float Center
		{
			get { return (fStart + fEnd) / 2.0f; }
		}

		public float Width
		{
			// Negative when fEnd < fStart, which mirrors Lerp's direction.
			get { return fEnd - fStart; }
		}

		/// <summary>
		/// fValue 0 gives fStart and 1 gives fEnd, e.g. Span(100, 300).Lerp(0.25f) = 150; values
		/// outside 0..1 extrapolate.
		/// </summary>
		public float Lerp(float fValue)
		{
			return fStart + Width * fValue;
		}
	}
}
