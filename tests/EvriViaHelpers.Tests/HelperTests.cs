using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using EvriVia.Helpers;
using EvriVia.PureHelpers;
using Xunit;

public class HelperTests
{
	[Fact]
	public void MathArrangesBoxesAndAngles()
	{
		InitPureHelpers.SetLogging(LoggingFactory.CreateLogging());
		var boxes = HELPMATHXNA.ArrangeBoxesWithinBox(new FloatRect(0, 0, 100, 100), 3, 2, Vector2.Zero, new Vector2(20), null);
		// Three 20 x 20 boxes, two to a row, in 100 x 100: the first row sits at x 0 and 80, and
		// the lone third box is centred at x 40 on the bottom row (y 80).
		Assert.Equal(new[] { new FloatRect(0, 0, 20, 20), new FloatRect(80, 0, 20, 20), new FloatRect(40, 80, 20, 20) }, boxes);
		var spaced = HELPMATHXNA.ArrangeBoxesWithinBox(new FloatRect(0, 0, 100, 100), 2, 2, new Vector2(5), null, new Vector2(10));
		// With a 5 margin and a 10 gap, each of two columns is (100 - 10 - 10) / 2 = 40 wide, so
		// the second starts at 5 + 40 + 10 = 55, and the height is 100 - 10 = 90.
		Assert.Equal(new FloatRect(55, 5, 40, 90), spaced[1]);

		Vector3 v = HELPMATHXNA.GetVectorFromDistanceAndAngles(2f, 0.5f, 1f);
		Assert.Equal(0.5f, HELPMATHXNA.PhiBetweenTwoPoints(Vector3.Zero, v), 4);
		Assert.Equal(1f, HELPMATHXNA.ThetaBetweenTwoPoints(Vector3.Zero, v), 4);
		HELPMATHXNA.UpdateVector3(ref v, 1, 10f, -1f, 1f);
		Assert.Equal(1f, v.Y);
		// Index 3 is past Z and gives NaN rather than throwing.
		Assert.True(float.IsNaN(HELPMATHXNA.IndexIntoVector3(v, 3)));
	}

	[Fact]
	public void FloatRectEdgesClampAndSubareas()
	{
		var fr = new FloatRect(10, 20, 100, 50);
		// Setting Top moves only that edge: Bottom stays at 70 and the height shrinks from 50 to
		// 40.
		fr.Top = 30;
		Assert.Equal((30f, 70f), (fr.Top, fr.Bottom));
		bool bClamped;
		// The rectangle spans x 10 to 110 and y 30 to 70, so (200, 0) clamps to (110, 30).
		Assert.Equal(new Vector2(110, 30), fr.Clamp(new Vector2(200, 0), out bClamped));
		Assert.True(bClamped);
		// The lower-right corner counts as inside.
		fr.Clamp(fr.LowerRight, out bClamped);
		Assert.False(bClamped);
		// x 10 + 50% of 100 = 60, y 30 + 0, width 50% of 100 = 50, height 50% of 40 = 20.
		Assert.Equal(new FloatRect(60, 30, 50, 20), fr.GetSubareaFromPercentages(0.5f, 0f, 0.5f, 0.5f));
		Vector2 vCenter = fr.Center;
		fr.ScaleCentered(new Vector2(2, 1));
		Assert.Equal((vCenter, 200f), (fr.Center, fr.Width));
		// Each value truncates toward zero: 1.9 gives 1, -0.5 gives 0, and 3.5 gives 3.
		Assert.Equal(new Rectangle(1, 0, 3, 2), new FloatRect(1.9f, -0.5f, 3.5f, 2f).ToRectangle());
	}

	[Fact]
	public void PulseRepeatsEveryPeriodSeconds()
	{
		// The pulse starts at the midpoint 5, peaks at 10 a quarter period (0.5 s) later, and
		// reaches 0 at three quarters (1.5 s).
		var pulse = new Pulse(0f, 10f, 2f);
		Assert.Equal(5f, pulse.Value, 3);
		pulse.Update(TimeSpan.FromSeconds(0.5));
		Assert.Equal(10f, pulse.Value, 3);
		pulse.Update(TimeSpan.FromSeconds(1));
		Assert.Equal(0f, pulse.Value, 3);
	}

	[Fact]
	public void XmlReadsVectorsColoursTextAndEnums()
	{
		var root = XElement.Parse("<r><C><R>1</R><G>0.5</G><B>0</B></C><P><X>1</X><Y>2</Y><Z>3</Z></P><T>1,2,3</T><E>FadeOut</E></r>");
		Assert.Equal(new Vector3(1, 0.5f, 0), HELPXMLXNA.GetVector3(root, "C", VectorType.RGB));
		Assert.Equal(new Vector3(1, 2, 3), HELPXMLXNA.GetVector3(root, "P", VectorType.XYZ));
		Assert.Equal(Vector3.Zero, HELPXMLXNA.GetVector3(root, "None", VectorType.XYZ));

		Vector3 v;
		RumbleEventType type;
		HELPXMLXNA.GetVectorOrEnum(root, "T", out v, out type);
		// Comma-separated text gives a vector with Flat, an enum name gives a zero vector, and a
		// missing element gives both defaults.
		Assert.Equal((new Vector3(1, 2, 3), RumbleEventType.Flat), (v, type));
		HELPXMLXNA.GetVectorOrEnum(root, "E", out v, out type);
		Assert.Equal((Vector3.Zero, RumbleEventType.FadeOut), (v, type));
		HELPXMLXNA.GetVectorOrEnum(root, "None", out v, out type);
		Assert.Equal((Vector3.Zero, RumbleEventType.Flat), (v, type));

		// The numbers read the same where the machine's decimal separator is a comma.
		CultureInfo saved = CultureInfo.CurrentCulture;
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		try
		{
			Assert.True(HELPXMLXNA.TryGetVector3FromString(XElement.Parse("<r><T>1.5,2,0.25</T></r>"), "T", false, out v));
			Assert.Equal(new Vector3(1.5f, 2, 0.25f), v);
		}
		finally { CultureInfo.CurrentCulture = saved; }
	}

	[Fact]
	public void LoadProgressWeightsTotalOneHundred()
	{
		// Weights 3 and 7 scale to 30 and 70. Item 1 half done gives 30 + 35 = 65.
		var lpm = new LoadProgressManager(new[] { 3f, 7f });
		lpm.CurrentItem = 1;
		Assert.Equal(0.5f, lpm.CurrentItemCompleted(1, 2));
		Assert.Equal(65f, lpm.TotalPercentage, 3);

		// Weights 1, 1, 2 scale to 25, 25, 50, so 25 + 12.5 = 37.5. Removing item 2 leaves 50 and
		// 50, so 50 + 25 = 75.
		var three = new LoadProgressManager(new[] { 1f, 1f, 2f });
		three.CurrentItem = 1;
		three.PercentageOfCurrentItem = 50f;
		Assert.Equal(37.5f, three.TotalPercentage, 3);
		three.RemoveItem(2);
		Assert.Equal(75f, three.TotalPercentage, 3);

		// When the last item completes, the measured times become the weights.
		var timed = new LoadProgressManager(new[] { 50f, 50f });
		// The sleep makes item 0 take far longer than item 1, so once the measured times become
		// the weights, item 0 alone covers most of the 100.
		Thread.Sleep(100);
		timed.CurrentItem = 1;
		timed.PercentageOfCurrentItem = 100f;
		Assert.Equal(100f, timed.TotalPercentage, 2);
		timed.PercentageOfCurrentItem = 0f;
		Assert.InRange(timed.TotalPercentage, 85f, 100f);
	}

	static int[] Take(RepeatType type, int iNum, int iCount)
	{
		var tracker = new RepeatTracker(type, iNum);
		return Enumerable.Range(0, iCount).Select(_ => tracker.GetNext()).ToArray();
	}

	[Fact]
	public void RepeatTrackerOrders()
	{
		Assert.Equal(new[] { 0, 1, 2, 0 }, Take(RepeatType.Ordered, 3, 4));
		var fromRandom = Take(RepeatType.OrderedFromRandom, 3, 6);
		// The start is random, but each next value steps by one, modulo 3.
		Assert.All(Enumerable.Range(0, 5), i => Assert.Equal((fromRandom[i] + 1) % 3, fromRandom[i + 1]));
		Assert.All(Take(RepeatType.Random, 3, 50), i => Assert.InRange(i, 0, 2));
		var noRepeats = Take(RepeatType.RandomNoImmediateRepeats, 2, 30);
		Assert.All(Enumerable.Range(0, 29), i => Assert.NotEqual(noRepeats[i], noRepeats[i + 1]));
		var shuffled = Take(RepeatType.Shuffle, 4, 40);
		// Each block of four is a permutation, and no value repeats across block boundaries
		// either.
		Assert.All(Enumerable.Range(0, 10), k => Assert.Equal(new[] { 0, 1, 2, 3 }, shuffled.Skip(k * 4).Take(4).OrderBy(i => i)));
		Assert.All(Enumerable.Range(0, 39), i => Assert.NotEqual(shuffled[i], shuffled[i + 1]));
	}

	[Fact]
	public void SticksDeadZonesRangesAndUpDown()
	{
		// What lies beyond the dead zone is rescaled: (0.6 - 0.2) / (1 - 0.2) = 0.5.
		Assert.Equal(0.5f, HELPSTICKS.RemoveDeadZone(0.6f, 0.2f), 4);
		Assert.Equal(-0.5f, HELPSTICKS.RemoveDeadZone(-0.6f, 0.2f), 4);
		Assert.Equal(0f, HELPSTICKS.RemoveDeadZone(0.1f, 0.2f));
		Assert.False(HELPSTICKS.IsOutsideDeadZone(new Vector2(0.9f, 0.1f), new Vector2(0.2f)));
		// 0 maps to the midpoint 15 of 10 to 20, and 10 maps back to -1.
		Assert.Equal(15f, HELPSTICKS.MapStickToRange1D(0f, 10f, 20f));
		Assert.Equal(-1f, HELPSTICKS.MapRangeToStick1D(10f, 10f, 20f));
		var sticks = new GamePadThumbSticks(new Vector2(0.75f, 0.25f), new Vector2(0.75f, -0.5f));
		// The sum (1.5, -0.25) has X clamped to 1.
		Assert.Equal(new Vector2(1f, -0.25f), HELPSTICKS.ClampSummedThumbsticks(sticks));

		var down = new GamePadDPad(ButtonState.Released, ButtonState.Pressed, ButtonState.Released, ButtonState.Released);
		var pad = new GamePadState(new GamePadThumbSticks(new Vector2(0f, 0.5f), Vector2.Zero), new GamePadTriggers(), new GamePadButtons(), down);
		Assert.Equal(0.5f, HELPSTICKS.GetOverallUpDown(new[] { pad }, null));
		// Values from each pad add up, capped at 1. Asking for player two with only one pad gives
		// 0.
		Assert.Equal(1f, HELPSTICKS.GetOverallUpDown(new[] { pad, pad, pad }, null));
		Assert.Equal(0f, HELPSTICKS.GetOverallUpDown(new[] { pad }, PlayerIndex.Two));
	}

	class Counter : CachedItem<int>
	{
		/// <summary>
		/// The value is recomputed on the first GetValue, on ForceUpdate, and on every call once
		/// UpdateFrequency is zero.
		/// </summary>
		protected override void UpdateValue() { m_Value++; }
	}

	[Fact]
	public void CachedItemAndTimerUpdatable()
	{
		var counter = new Counter();
		Assert.Equal(1, counter.GetValue());
		Assert.Equal(1, counter.GetValue());
		counter.ForceUpdate();
		Assert.Equal(2, counter.GetValue());
		counter.UpdateFrequency = TimeSpan.Zero;
		Assert.Equal(3, counter.GetValue());

		var timer = new TimerUpdatable();
		timer.Update(TimeSpan.FromMilliseconds(40));
		timer.Pause();
		timer.Update(TimeSpan.FromMilliseconds(100));
		timer.Unpause();
		timer.Update(new GameTime(TimeSpan.Zero, TimeSpan.FromMilliseconds(10)));
		// 40 + 10 ms are counted; the 100 ms while paused are not.
		Assert.Equal(50, timer.GetElapsedMS());
		timer.Start();
		Assert.Equal(0, timer.GetElapsedMS());
	}
}
