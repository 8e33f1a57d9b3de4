/*
 * Turns gamepad input into usable values: it combines both thumbsticks, strips and rescales dead
 * zones, maps between the stick's -1..1 span and arbitrary ranges, and reduces sticks and D-pads
 * to a single up/down value. Every helper is static and keeps no state; the instance constructor
 * does nothing.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using EvriVia.PureHelpers;

namespace EvriVia.Helpers
{
	public class HELPSTICKS
	{
		public HELPSTICKS()
		{
		}
		
		public static Vector2 ClampSummedThumbsticks(GamePadThumbSticks sticks)
		{
			// The sticks are summed and each axis is clamped to -1..1, so both sticks pushed fully
			// right give X = 1, not 2.
			Vector2 v = sticks.Left + sticks.Right;
			HELPMATHXNA.Clamp(ref v, new Vector2(-1f), new Vector2(1f));

			return v;
		}
		
		/// <summary>
		/// True only when both axes are at or beyond their thresholds; either axis inside its dead
		/// zone returns false.
		/// </summary>
		public static bool IsOutsideDeadZone(Vector2 vPosUnit, Vector2 vDeadZone)
		{
			if (Math.Abs(vPosUnit.X) < vDeadZone.X)
				return false;
			
			if (Math.Abs(vPosUnit.Y) < vDeadZone.Y)
				return false;
			
			return true;
		}
		
		public static Vector2 RemoveDeadZone(Vector2 vPosUnit, Vector2 vDeadZone)
		{
			Vector2 v = Vector2.Zero;
			
			v.X = RemoveDeadZone(vPosUnit.X, vDeadZone.X);
			v.Y = RemoveDeadZone(vPosUnit.Y, vDeadZone.Y);
			
			return v;
		}
		
		public static float RemoveDeadZone(float fUnit, float fDeadZone)
		{
			if (Math.Abs(fUnit) < fDeadZone)
				return 0f;
			
			// Readings outside the dead zone are rescaled so the live band still spans to ±1: with
			// a dead zone of 0.2, 0.6 becomes (0.6 - 0.2) / 0.8 = 0.5, 1 stays 1, and -0.6 becomes
			// -0.5.
			float f = 1f - fDeadZone;
			float fPlus;
			
			if (fUnit >= 0)
				fPlus = (fUnit - fDeadZone)/ f;
			else
				fPlus = (fUnit + fDeadZone)/ f;
			
			return fPlus;
		}
		
		public static float MapStickToRange1D(float fStickPos, float fMin, float fMax)
		{
			// Stick -1 maps to fMin, 0 to the midpoint and 1 to fMax.
			float f = (fStickPos + 1f) / 2f;
			
			return MathHelper.Lerp(fMin, fMax, f);
		}
		
		public static float MapRangeToStick1D(float fRangeValue, float fMin, float fMax)
		{
			float fRange = fMax - fMin;
			float fNormalized = fRangeValue - fMin;
			float f = fNormalized / fRange;
			
			// The inverse mapping: over the range 0..10, 7.5 normalizes to 0.75 and becomes (0.75
			// - 0.5) * 2 = 0.5.
			return (f - .5f) * 2;
		}
		
		public static Vector2 MapRangeToStick(Vector2 vInputPos, Vector2 vMin, Vector2 vMax)
		{
			Vector2 v = Vector2.Zero;
			
			v.X = MapRangeToStick1D(vInputPos.X, vMin.X, vMax.X);
			v.Y = MapRangeToStick1D(vInputPos.Y, vMin.Y, vMax.Y);
			
			return v;
		}
		
		public static Vector2 MapStickToRange(Vector2 vInputPos, Vector2 vMin, Vector2 vMax)
		{
			Vector2 v = Vector2.Zero;
			
			v.X = MapStickToRange1D(vInputPos.X, vMin.X, vMax.X);
			v.Y = MapStickToRange1D(vInputPos.Y, vMin.Y, vMax.Y);
			
			return v;
		}
		
		public static float GetOverallUpDown(GamePadState[] currentGamePadStates, PlayerIndex? playerIndex)
		{
	        float fDelta = 0f;

	        // A null playerIndex sums every pad; otherwise only the pad at that index counts.
	        // Stick Y is positive upward and is subtracted, and D-pad down adds 1, so negative
	        // means up. Stick Y 0.6 plus D-pad down gives -0.6 + 1 = 0.4 before the clamp.
	        for (int k = 0; k < currentGamePadStates.Length; k++)
	        {
		        bool bCheckPrimaryStickButtons = false;
		
		        if (playerIndex == null)
			        bCheckPrimaryStickButtons = true;
		        else if ((int)playerIndex == k)
			        bCheckPrimaryStickButtons = true;
		
		        if (bCheckPrimaryStickButtons)
		        {
			        fDelta -= currentGamePadStates[k].ThumbSticks.Left.Y;
			        fDelta -= currentGamePadStates[k].ThumbSticks.Right.Y;
			
			        GamePadDPad dpad = currentGamePadStates[k].DPad;
			        if (dpad.Down == ButtonState.Pressed)
						fDelta += 1f;
			
				    if (currentGamePadStates[k].DPad.Up == ButtonState.Pressed)
						fDelta -= 1f;
		        }
	        }
	        
	        fDelta = MathHelper.Clamp(fDelta, -1f, 1f);
	        
	        return fDelta;
        }
	}
}
