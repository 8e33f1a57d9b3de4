using System;
using System.Threading;
using System.Xml.Linq;
using EvriVia.PureHelpers;
using Xunit;

public class HelperTests
{
	[Fact]
	public void DurationTimerCountsElapsedAndTotals()
	{
		var timer = new DurationTimer(1000);
		timer.UpdateElapsed(TimeSpan.FromMilliseconds(250));
		// 250 of 1000 ms gives 0.25, with 750 ms remaining.
		Assert.Equal(0.25f, timer.LerpValue);
		Assert.Equal(750, timer.TimeRemainingMS);
		timer.UpdateElapsed(TimeSpan.FromMilliseconds(750));
		// At exactly 1000 ms the timer is not done; one more millisecond finishes it.
		Assert.False(timer.IsDone);
		timer.UpdateElapsed(TimeSpan.FromMilliseconds(1));
		Assert.True(timer.IsDone);

		var totals = new DurationTimer(100, true);
		totals.UpdateTotal(TimeSpan.FromSeconds(10));
		totals.UpdateTotal(TimeSpan.FromSeconds(10.05));
		// TimePassedMS is the gap between the two totals: 10.05 s - 10 s = 50 ms.
		Assert.Equal(50, totals.TimePassedMS);
	}

	[Fact]
	public void TimerExcludesPauses()
	{
		var timer = new EvriVia.PureHelpers.Timer();
		timer.Pause();
		int iAtPause = timer.GetElapsedMS();
		Thread.Sleep(60);
		// While paused, the elapsed time may drift by at most 5 ms.
		Assert.InRange(timer.GetElapsedMS(), iAtPause, iAtPause + 5);
		timer.Unpause();
		Thread.Sleep(20);
		// The 20 ms sleep is checked with loose bounds, 15 to 55 ms, to allow for scheduler
		// jitter.
		Assert.InRange(timer.GetElapsedMS(), iAtPause + 15, iAtPause + 55);
	}

	[Fact]
	public void ThreadsRunAndThreadedTimerStops()
	{
		object received = null;
		var done = new ManualResetEventSlim();
		IThreadW thread = ThreadWrapped.CreateThread(o => { received = o; done.Set(); }, "state");
		thread.Name = "worker";
		thread.Start();
		Assert.True(done.Wait(2000));
		Assert.Equal("state", received);

		int iCalls = 0;
		var timer = new ThreadedTimer(200, ts => Interlocked.Increment(ref iCalls), "test");
		Thread.Sleep(100);
		timer.SetExitFlag();
		timer.WaitForExit(5, 2000);
		Assert.True(timer.HasExitted());
		// The callback ran more than once before the exit flag was honoured.
		Assert.True(iCalls > 1);

		// A wait that times out inside the callback leaves the thread able to finish its loop.
		var entered = new ManualResetEventSlim();
		var release = new ManualResetEventSlim();
		var slow = new ThreadedTimer(200, ts => { entered.Set(); release.Wait(); }, "slow");
		Assert.True(entered.Wait(2000));
		slow.SetExitFlag();
		// The short wait returns while the callback is still blocked, so the thread has not
		// exited.
		slow.WaitForExit(1, 20);
		Assert.False(slow.HasExitted());
		release.Set();
		slow.WaitForExit(5, 2000);
		Assert.True(slow.HasExitted());
	}

	[Fact]
	public void GenericStringAndArrayHelpers()
	{
		Assert.True(HELPGENERIC.IsEmptyOrNull(""));
		Assert.True(HELPGENERIC.StringsAreIdenticalI("Abc", "aBC"));
		Assert.Equal(2, HELPGENERIC.ContainsCount("a,b,c", ','));
		Assert.Equal("file.txt", HELPGENERIC.FileNameFromFullPath(@"c:\dir\file.txt"));
		Assert.Equal("abc", HELPGENERIC.Truncate("abcdef", 3));
		int iValue;
		Assert.True(HELPGENERIC.TryParseStringToInt("42", out iValue));
		Assert.Equal(42, iValue);
		Assert.False(HELPGENERIC.TryParseStringToInt("x", out iValue));
		Assert.Equal(FailAction.Throw, HELPGENERIC.EnumFromString<FailAction>("Throw", false));
		// A case mismatch gives FailAction.Default here.
		Assert.Equal(FailAction.Default, HELPGENERIC.EnumFromString<FailAction>("throw", false));

		int[] ai = { 1, 2, 3, 4, 5 };
		HELPGENERIC.Shuffle(ai);
		Array.Sort(ai);
		// Shuffle keeps the same elements, so sorting restores the original order.
		Assert.Equal(new[] { 1, 2, 3, 4, 5 }, ai);
		Assert.Equal(2, HELPGENERIC.FindIndexOfItemInArray(ai, 3));
		Assert.Equal(-1, HELPGENERIC.FindIndexOfItemInArray(ai, 9));
		Assert.False(HELPGENERIC.AllObjectsInArrayAreEqual(ai));
		Assert.True(HELPGENERIC.AllObjectsInArrayAreEqual(new[] { 7, 7 }));
	}

	[Fact]
	public void ArrangeSpansWithinSpan()
	{
		InitPureHelpers.SetLogging(LoggingFactory.CreateLogging());
		Span[] one = HELPMATH.ArrangeSpansWithinSpan(new Span(0, 100), 1, 10, 20, null);
		// A single span of 20 is centred in 100: (100 - 20) / 2 = 40, ending at 60.
		Assert.Equal(40, one[0].fStart);
		Assert.Equal(60, one[0].fEnd);

		Span[] three = HELPMATH.ArrangeSpansWithinSpan(new Span(0, 100), 3, 5, null, 15);
		// Each span is 20 wide: 5 + 20 + 15 + 20 + 15 + 20 + 5 = 100.
		Assert.Equal(new[] { 5f, 40f, 75f }, Array.ConvertAll(three, s => s.fStart));
		Assert.Equal(95, three[2].fEnd);
	}

	[Fact]
	public void SpringMovesOnlyWithImpulseAndIsDamped()
	{
		var still = new Spring(5, 0, 0.1f);
		var pushed = new Spring(5, 1, 0.1f);
		var dead = new Spring(5, 1, 1f);
		for (int i = 0; i < 50; i++)
		{
			still.Update(TimeSpan.FromMilliseconds(16));
			pushed.Update(TimeSpan.FromMilliseconds(16));
			dead.Update(TimeSpan.FromMilliseconds(16));
		}
		// With a second argument of 0 the spring never moves.
		Assert.Equal(0, still.Value);
		Assert.NotEqual(0, pushed.Value);
		// With a third argument of 1 the spring is back at 0 after 50 steps of 16 ms.
		Assert.Equal(0, dead.Value);
	}

	[Fact]
	public void XmlValuesFollowTheirFailAction()
	{
		var root = XElement.Parse("<r a='7'><i>3</i><s>text</s><e>Throw</e></r>");
		Assert.Equal(3, HELPXML.GetInt(root, "i", FailAction.Throw, 9));
		Assert.Equal(9, HELPXML.GetInt(root, "missing", FailAction.Default, 9));
		// Assert yields int.MaxValue, not the given default.
		Assert.Equal(int.MaxValue, HELPXML.GetInt(root, "missing", FailAction.Assert, 9));
		Assert.Throws<Exception>(() => HELPXML.GetInt(root, "missing", FailAction.Throw, 9));
		Assert.Equal(7, HELPXML.GetIntAttribute(root, "a", FailAction.Throw, 9));
		Assert.Equal(9, HELPXML.GetIntAttribute(root, "b", FailAction.Default, 9));
		Assert.Throws<Exception>(() => HELPXML.GetIntAttribute(root, "b", FailAction.Throw, 9));
		Assert.Equal("text", HELPXML.GetString(root, "s", FailAction.Throw));
		Assert.Null(HELPXML.GetString(root, "missing", FailAction.Default));
		Assert.Throws<Exception>(() => HELPXML.GetString(root, "missing", FailAction.Throw));
		Assert.Equal(2.5f, HELPXML.GetFloat(root, "missing", false, 2.5f));
		Assert.Equal(FailAction.Throw, HELPXML.GetEnum(root, "e", false, FailAction.Default));
		Assert.Equal(FailAction.Assert, HELPXML.GetEnum(root, "missing", false, FailAction.Assert));
	}
}
