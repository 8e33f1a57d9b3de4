using System;
using System.Diagnostics;

namespace EvriViaStart
{
	/// <summary>
	/// Runs the EvriVia framework's start: one game that joins every part.
	/// </summary>
	public static class Program
	{
		[STAThread]
		public static void Main(string[] args)
		{
			// The parts log through System.Diagnostics.Trace: show it on the console.
			Trace.Listeners.Add(new ConsoleTraceListener());
			using (var game = new EvriViaGame(args))
			{
				game.Run();
			}
		}
	}
}
