using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Net;
using EvriVia.Helpers;
using EvriVia.PureHelpers;
using Xunit;

public class TestCommandTests
{
	class LogControl : ILoggingControl
	{
		public List<string> Calls = new List<string>();
		public int LogLevel { get; set; }
		public int DefaultLogLevel { get { return 2; } }
		public int DefaultCategorySpaces { get { return 8; } }
		public int CategoryLength { get; set; }
		public void DisableAllCategories() { Calls.Add("-all"); }
		public void DisableCategory(string sz) { Calls.Add("-" + sz); }
		public void DisableCategoryLogging() { Calls.Add("-cat"); }
		public void EnableAllCategories() { Calls.Add("+all"); }
		public void EnableCategory(string sz) { Calls.Add("+" + sz); }
		public void EnableCategoryLogging() { Calls.Add("+cat"); }
		public void SetCategories(string[] p_szCategories) { }
	}

	static List<string> Steps(TESTSETTINGSMANAGER settings)
	{
		return settings.GetTestCommandList().ConvertAll(c => c.GetWholeCommandString());
	}

	[Fact]
	public void CommandLineOptionsAndStepsRun()
	{
		var settings = new TESTSETTINGSMANAGER();
		// "abc" leaves RefHeight at 480, "\n" splits one argument into two, "Bogus" is dropped,
		// and settings options are consumed rather than kept as steps.
		settings.ParseAndStoreCommandLineParams(null, new[] { "RefWidth:1024", "RefHeight:abc", "SessionType:Ranked", "TimingFactor:1.5", "UseRefRast",
			"EnableAllLogging\nWaitSeconds:1", "Bogus", "EnableCategory:Audio", "WaitUntilScreenIsReady:Play_Game" });
		TESTPARAMS p = settings.GetTestParams();
		Assert.Equal((1024, 480, NetworkSessionType.Ranked, 1.5, true), (p.m_iRefWidth, p.m_iRefHeight, p.m_NetworkSessionType, p.m_fTimingFactor, p.m_bUseRefRast));

		var log = new LogControl();
		var executor = new TestExecutorComponent(null, settings, log);
		// The logging commands take effect when the executor is constructed.
		Assert.Equal(new[] { "+all", "+Audio" }, log.Calls);
		Assert.Equal(new[] { "WaitSeconds:1", "WaitUntilScreenIsReady:Play_Game" }, Steps(settings));

		executor.Initialize();
		var clock = Stopwatch.StartNew();
		// Polls for up to 5 s until the screen-ready step produces a selection.
		while (executor.ScreenNeedsToMakeSelection() == null && clock.ElapsedMilliseconds < 5000)
		{
			executor.Update(new GameTime());
			Thread.Sleep(5);
		}
		// At least 1000 ms shows the WaitSeconds:1 step was honoured before the next step.
		Assert.InRange(clock.ElapsedMilliseconds, 1000, 3000);
		// The underscore in the step's argument becomes a space.
		Assert.Equal("Play Game", executor.ScreenNeedsToMakeSelection());
	}

	[Fact]
	public void SettingsFileIsReadFromTheTitleFolder()
	{
		string szPath = Path.Combine(AppContext.BaseDirectory, "steps.txt");
		File.WriteAllText(szPath, "WaitSeconds:3\nRefWidth:800\n");
		try
		{
			Assert.Equal(new List<string> { "WaitSeconds:3", "RefWidth:800" }, HELPSTORAGE.ReadAllLinesFromFile("steps.txt"));
			var settings = new TESTSETTINGSMANAGER();
			settings.ParseAndStoreCommandLineParams(null, new[] { "TestSettingsFile:steps.txt", "WaitSeconds:9" });
			// The file's lines replace the command-line steps: WaitSeconds:9 is gone.
			Assert.Equal(new[] { "WaitSeconds:3" }, Steps(settings));
			Assert.Equal(800, settings.GetTestParams().m_iRefWidth);
		}
		finally { File.Delete(szPath); }
		Assert.False(HELPSTORAGE.FileExists("steps.txt"));
	}

	[Fact]
	public void RumbleEndsWhenItsTimeIsUp()
	{
		var rumble = new RumbleComponent(null);
		// m_Timer is private; it is read only to see whether the rumble is still running.
		FieldInfo timer = typeof(RumbleComponent).GetField("m_Timer", BindingFlags.NonPublic | BindingFlags.Instance);
		// A 100 ms event is still running after 60 ms and cleared after 120 ms.
		rumble.AddRumbleEvent(PlayerIndex.One, 1f, 1f, RumbleEventType.FadeOut, 100);
		rumble.Update(new GameTime(TimeSpan.Zero, TimeSpan.FromMilliseconds(60)));
		Assert.NotNull(timer.GetValue(rumble));
		rumble.Update(new GameTime(TimeSpan.Zero, TimeSpan.FromMilliseconds(60)));
		Assert.Null(timer.GetValue(rumble));
	}
}
