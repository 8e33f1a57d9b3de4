/*
 * Builds random Vector2 and Vector3 values, converts between 3D offsets and spherical angles,
 * clamps, indexes and rounds vectors, and lays out a grid of boxes inside a rectangle. The Vector2
 * random helpers draw from the shared m_Random. The Vector3 and rectangle helpers draw through
 * HELPMATH instead. The normalized and nonzero variants build on the plain random ones by retrying
 * until at least one component is nonzero. ArrangeBoxesWithinBox asks
 * HELPMATH.ArrangeSpansWithinSpan once for the rows and once for each row's columns, then joins
 * the two sets of spans into rectangles.
 */
using System;
using Microsoft.Xna.Framework;
using EvriVia.PureHelpers;

namespace EvriVia.Helpers
{
	public static class HELPMATHXNA
	{
		/// <summary>
		/// One generator is shared by every Vector2 random helper here, so their results come from
		/// one interleaved sequence; the field is public, so callers may replace it.
		/// </summary>
		public static Random m_Random = new Random();

		public static Vector2 GetRandomVector2Unsigned(float fMax)
		{
			// NextDouble returns a value in [0, 1), so for a positive fMax each component falls in
			// [0, fMax).
			return new Vector2((float)m_Random.NextDouble() * fMax, (float)m_Random.NextDouble() * fMax);
		}
		
		public static Vector2 GetRandomVector2Signed(float fMax)
		{
			// Maps [0, 1) onto [-fMax, fMax): a draw of 0.25 with fMax 4 gives 0.25 * 8 - 4 = -2.
			return new Vector2((float)(m_Random.NextDouble() * fMax * 2.0 - fMax), (float)(m_Random.NextDouble() * fMax * 2.0 - fMax));
		}
		
		public static Vector2 GetRandomNonzeroVector2Unsigned(float fMax)
		{
			Vector2 v = Vector2.Zero;
			// The vector is drawn again only while both components are zero, so one nonzero
			// component is enough to stop.
			while (v == Vector2.Zero)
				v = GetRandomVector2Unsigned(fMax);
			
			return v;
		}
		
		public static Vector2 GetRandomNonzeroVector2Signed(float fMax)
		{
			Vector2 v = Vector2.Zero;
			while (v == Vector2.Zero)
				v = GetRandomVector2Signed(fMax);
			
			return v;
		}
		
		public static Vector2 GetRandomNormalizedVector2Unsigned()
		{
			Vector2 v = GetRandomNonzeroVector2Unsigned(1f);
			// The nonzero guarantee keeps Normalize away from a zero length. The unsigned source
			// puts the unit vector in the quadrant where X and Y are both zero or more.
			v.Normalize();
			return v;
		}
		
		public static Vector2 GetRandomNormalizedVector2Signed()
		{
			Vector2 v = GetRandomNonzeroVector2Signed(1f);
			// The signed source lets the unit vector point in any quadrant.
			v.Normalize();
			return v;
		}

		public static Vector2 GetRandomVector2Within(FloatRect fr)
		{
			Vector2 v = Vector2.Zero;
			
			// X is drawn between the rectangle's Left and Right, and Y between its Top and Bottom,
			// each on its own.
			v.X = HELPMATH.GetRandomFloatWithinBounds(fr.Left, fr.Right);
			v.Y = HELPMATH.GetRandomFloatWithinBounds(fr.Top, fr.Bottom);
			
			return v;
		}

		public static void RandomUpdateVector2WithinRangeSigned(ref Vector2 v, float fMax, Vector2 vRange)
		{
			// Each axis is updated independently with the same fMax but its own range from vRange.
			HELPMATH.RandomUpdateFloatWithinRangeSigned(ref v.X, fMax, vRange.X);
			HELPMATH.RandomUpdateFloatWithinRangeSigned(ref v.Y, fMax, vRange.Y);
		}
		
		public static Vector3 GetRandomNonzeroVector3Signed(float fMax)
		{
			Vector3 v = new Vector3();
			// All three components are drawn again together until at least one of them is nonzero.
			while (v == Vector3.Zero)
			{
				v.X = HELPMATH.GetRandomFloatSigned(fMax);
				v.Y = HELPMATH.GetRandomFloatSigned(fMax);
				v.Z = HELPMATH.GetRandomFloatSigned(fMax);
			}

			return v;
		}
		
		//Max with dimension zero means that dimension will be zero
		public static Vector3 GetRandomNonzeroVector3Signed(Vector3 vMax)
		{
			// An all-zero max returns at once, because the loop below could not produce a nonzero
			// vector from it.
			if (vMax == Vector3.Zero)
				return Vector3.Zero;
			
			Vector3 v = new Vector3();
			while (v == Vector3.Zero)
			{
				// An axis whose max is zero is skipped and keeps the 0 from the constructor: vMax
				// (2, 0, 1) always yields Y = 0.
				if (vMax.X != 0)
					v.X = HELPMATH.GetRandomFloatSigned(vMax.X);
				
				if (vMax.Y != 0)
					v.Y = HELPMATH.GetRandomFloatSigned(vMax.Y);
				
				if (vMax.Z != 0)
					v.Z = HELPMATH.GetRandomFloatSigned(vMax.Z);
			}

			return v;
		}
		
		public static Vector3 GetRandomVector3(Vector3 vMin, Vector3 vMax)
		{
			// Each axis offset is drawn within that axis's range and added to vMin. With vMin
			// (1,1,1) and vMax (3,1,5) the range is (2,0,4), so Y stays 1. If the whole range is
			// zero, vMin is returned.
			Vector3 vRange = vMax - vMin;
			Vector3 vRandom = HELPMATHXNA.GetRandomNonzeroVector3Unsigned(vRange);
			
			return vMin + vRandom;
		}
		
		public static Vector3 GetRandomNonzeroVector3Unsigned(float fMax)
		{
			Vector3 v = new Vector3();
			while (v == Vector3.Zero)
			{
				v.X = HELPMATH.GetRandomFloatUnsigned(fMax);
				v.Y = HELPMATH.GetRandomFloatUnsigned(fMax);
				v.Z = HELPMATH.GetRandomFloatUnsigned(fMax);
			}

			return v;
		}
		
		//Max with dimension zero means that dimension will be zero
		public static Vector3 GetRandomNonzeroVector3Unsigned(Vector3 vMax)
		{
			if (vMax == Vector3.Zero)
				return Vector3.Zero;
			
			Vector3 v = new Vector3();
			while (v == Vector3.Zero)
			{
				if (vMax.X != 0f)
					v.X = HELPMATH.GetRandomFloatUnsigned(vMax.X);
				
				if (vMax.Y != 0f)
					v.Y = HELPMATH.GetRandomFloatUnsigned(vMax.Y);
				
				if (vMax.Z != 0f)
					v.Z = HELPMATH.GetRandomFloatUnsigned(vMax.Z);
			}

			return v;
		}
		
		public static Vector3 SnappyLerp(Vector3 v1, Vector3 v2, float interpolant)
		{
			// The 0..1 interpolant is first reshaped by the float SnappyLerp, and that result
			// becomes the amount for the straight Vector3 Lerp.
			float f = HELPMATH.SnappyLerp(0f, 1f, interpolant);
	   		return Vector3.Lerp(v1, v2, f);
		}
		
		/// <summary>
		/// Returns the azimuth around the Y axis from Atan2(X, Z), in -π..π: 0 along +Z and π/2
		/// along +X, so an offset of (1, 0, 0) gives π/2.
		/// </summary>
		public static float PhiBetweenTwoPoints(Vector3 vCenter, Vector3 vPoint)
		{
			float fRho, fPhi;
			
			Vector3 v = vPoint - vCenter;
			fRho = v.Length();
			float fAbs = Math.Abs(fRho);
		
			// An offset that lies within 0.000001 of the Y axis on both X and Z is given azimuth
			// 0.
			if (Math.Abs(v.X) < .000001f && Math.Abs(v.Z) < .000001f)
				fPhi = 0f; // avoids division by zero
			else
				fPhi = (float)Math.Atan2(v.X, v.Z);
	
			return fPhi;
		}
		
		public static float ThetaBetweenTwoPoints(Vector3 vCenter, Vector3 vPoint)
		{
			float fRho, fTheta;
			
			Vector3 v = vPoint - vCenter;
			fRho = v.Length();
			float fAbs = Math.Abs(fRho);
		
			// The polar angle is measured from +Y as acos(Y / length): (0, 1, 0) gives 0 and (1,
			// 0, 0) gives π/2. The clamps keep float rounding from pushing the ratio past ±1,
			// where Acos returns NaN.
			float f = v.Y / fRho;
			if (f < -1f) f = -1f;
			if (f > 1f) f = 1f;
			fTheta = (float)Math.Acos(f);
			
			return fTheta;
		}

		public static Vector3 GetVectorFromDistanceAndAngles(float fDistance, float fPhi, float fTheta)
		{
			Vector3 v = new Vector3();
			
			// Inverts the two angle functions above, with theta measured from +Y and phi from +Z
			// toward +X. Distance 2, phi 0 and theta π/2 give (0, 0, 2).
			v.Z = (float)(fDistance * Math.Sin(fTheta) * Math.Cos(fPhi));
			v.X = (float)(fDistance * Math.Sin(fTheta) * Math.Sin(fPhi));
			v.Y = (float)(fDistance * Math.Cos(fTheta));
			
			return v;
		}
		
		public static void UpdateVector3(ref Vector3 v, Vector3 vAmount, Vector3 vMin, Vector3 vMax, bool bWrap)
		{
			// Each axis goes through HELPMATH.UpdateFloat with its own amount and bounds; one
			// bWrap flag applies to all three.
			HELPMATH.UpdateFloat(ref v.X, vAmount.X, vMin.X, vMax.X, bWrap);
			HELPMATH.UpdateFloat(ref v.Y, vAmount.Y, vMin.Y, vMax.Y, bWrap);
			HELPMATH.UpdateFloat(ref v.Z, vAmount.Z, vMin.Z, vMax.Z, bWrap);
		}
		
		public static void UpdateVector3(ref Vector3 v, int iIndex, float fAmount, float fMin, float fMax)
		{
			// Index 0, 1 or 2 picks X, Y or Z; any other index leaves v unchanged. The max check
			// runs before the min check, so if fMin exceeds fMax the component ends at fMin.
			switch (iIndex)
			{
				case 0:
					v.X += fAmount;
					if (v.X > fMax) v.X = fMax;
					if (v.X < fMin) v.X = fMin;
					break;
				case 1:
					v.Y += fAmount;
					if (v.Y > fMax) v.Y = fMax;
					if (v.Y < fMin) v.Y = fMin;
					break;
				case 2:
					v.Z += fAmount;
					if (v.Z > fMax) v.Z = fMax;
					if (v.Z < fMin) v.Z = fMin;
					break;
				default:
					break;
			}
			return;
		}
		
		public static float IndexIntoVector3(Vector3 v, int iIndex)
		{
			switch (iIndex)
			{
				case 0:
					return v.X;
				case 1:
					return v.Y;
				case 2:
					return v.Z;
				default:
					// An index other than 0, 1 or 2 yields NaN rather than an exception, so
					// callers must test for NaN.
					return Single.NaN;
			}
		}
		
		public static void Round(ref Vector3 v, int iDecimals)
		{
			// Math.Round's default rounds exact midpoints to the even digit. The float is widened
			// to double first.
			v.X = (float)Math.Round(v.X, iDecimals);
			v.Y = (float)Math.Round(v.Y, iDecimals);
			v.Z = (float)Math.Round(v.Z, iDecimals);
		}
		
		public static void Clamp(ref Vector2 v, Vector2 vMin, Vector2 vMax)
		{
			v.X = MathHelper.Clamp(v.X, vMin.X, vMax.X);
			v.Y = MathHelper.Clamp(v.Y, vMin.Y, vMax.Y);
		}

		/// <summary>
		/// The row count is a ceiling division: 7 items at 3 per row give (7 + 2) / 3 = 3 rows, the
		/// last holding 1 item. iItemsPerRow must be above zero. Either vBoxDims or vSpaceDims must
		/// have a value; box sizes take precedence, and spacing is passed only when no box size is
		/// given.
		/// </summary>
		public static FloatRect[] ArrangeBoxesWithinBox(FloatRect frOuter, int iNumItems, int iItemsPerRow, 
							Vector2 vMargins, Vector2? vBoxDims, Vector2? vSpaceDims)
		{
			int iNumRows = (iNumItems + iItemsPerRow - 1) / iItemsPerRow;
			Span[] spansVert = HELPMATH.ArrangeSpansWithinSpan(frOuter.SpanV, 
					iNumRows, vMargins.Y, vBoxDims.HasValue ? vBoxDims.Value.Y : (float?)null,
					vBoxDims.HasValue ? (float?)null : vSpaceDims.Value.Y);

			FloatRect[] fr = new FloatRect[iNumItems];

			for (int k = 0; k < iNumRows; k++)
			{
				int iItemsLeft = iNumItems - (k * iItemsPerRow);
				// Only the last row can be short. Its columns are laid out again for its own
				// count, so 1 leftover item is arranged as a one-item row, not in the first column
				// of a full one.
				int iCurrentItemsPerRow = iItemsLeft > iItemsPerRow ? iItemsPerRow : iItemsLeft;

				Span[] spansHoriz = HELPMATH.ArrangeSpansWithinSpan(frOuter.SpanH, 
						iCurrentItemsPerRow, vMargins.X, vBoxDims.HasValue ? vBoxDims.Value.X : (float?)null,
						vBoxDims.HasValue ? (float?)null : vSpaceDims.Value.X);
				
				for (int j = 0; j < iCurrentItemsPerRow; j++)
				{
					// Items are numbered row by row, so item 4 at 3 per row sits in row 1, column
					// 1.
					int iItem = k * iItemsPerRow + j;
					
					fr[iItem].X = spansHoriz[j].fStart;
					fr[iItem].Right = spansHoriz[j].fEnd;
					fr[iItem].Y = spansVert[k].fStart;
					fr[iItem].Bottom = spansVert[k].fEnd;
				}
			}

			return fr;
		}
	}
}
