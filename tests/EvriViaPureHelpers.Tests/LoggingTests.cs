using System.Diagnostics;
using System.IO;
using EvriVia.PureHelpers;
using Xunit;

public class LoggingTests
{
	/// <summary>Runs the action with Trace output caught and gives back what was written.</summary>
	internal static string Capture(System.Action action)
	{
		var writer = new StringWriter();
		var listener = new TextWriterTraceListener(writer);
		Trace.Listeners.Add(listener);
		// Flushing before the listener is removed makes sure buffered text reaches the writer.
		try { action(); listener.Flush(); }
		finally { Trace.Listeners.Remove(listener); }
		return writer.ToString();
	}

	[Fact]
	public void LinesReachTheOutputByLevel()
	{
		ILogging log = LoggingFactory.CreateLogging();
		// Level 2 passes the default filter and level 3 does not.
		string szOut = Capture(() => { log.WriteLine(2, "shown"); log.WriteLine(3, "too verbose"); });
		Assert.Contains("shown", szOut);
		Assert.DoesNotContain("too verbose", szOut);
	}

	[Fact]
	public void CategoriesFilterAndRawStaysKnown()
	{
		ILogging log;
		ILoggingControl control;
		LoggingFactory.CreateLogging(out log, out control);
		control.SetCategories(new[] { "Net", "IO" });
		control.EnableCategoryLogging();
		// Category names are matched without regard to case, so disabling "net" silences "NET".
		control.DisableCategory("net");
		// Lines with no category fall under "RAW", even though it is not in the category list.
		control.DisableCategory("RAW");
		string szOut = Capture(() =>
		{
			log.WriteLine("NET", 2, "net line");
			log.WriteLine("IO", 2, "io line");
			log.WriteLine(2, "raw line");
			// A level-0 line is written even when its category is disabled.
			log.WriteLine("NET", 0, "error line");
		});
		Assert.DoesNotContain("net line", szOut);
		Assert.DoesNotContain("raw line", szOut);
		// The category name is padded to eight characters in the output.
		Assert.Contains("IO      ", szOut);
		Assert.Contains("io line", szOut);
		Assert.Contains("error line", szOut);

		control.EnableAllCategories();
		Assert.Contains("raw line", Capture(() => log.WriteLine(2, "raw line")));
	}
}
