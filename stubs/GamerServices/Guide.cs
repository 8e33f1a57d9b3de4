// Stand-in for Microsoft.Xna.Framework.GamerServices.Guide (Xbox-only XNA 4.0, not in MonoGame):
// the system guide's trial check, marketplace, message boxes and keyboard input. No UI is drawn.
// The game stays in trial (unpaid) always; only a test's own call to SetBoughtForTestsOnly may
// change that.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Threading;

[assembly: InternalsVisibleTo("EvriViaHelpers.Tests")]
[assembly: InternalsVisibleTo("Audio.Tests")]
[assembly: InternalsVisibleTo("EvriViaMenu.Tests")]
[assembly: InternalsVisibleTo("EvriViaAwards.Tests")]
[assembly: InternalsVisibleTo("EvriVia.Tests")]
[assembly: InternalsVisibleTo("Avatars.Tests")]

namespace Microsoft.Xna.Framework.GamerServices
{
	public static class Guide
	{
		/// <summary>How long ShowMarketplace keeps the guide open.</summary>
		internal static int MarketplaceOpenMS = 250;

		static bool s_bBoughtByTest;
		static readonly Stopwatch s_Clock = Stopwatch.StartNew();
		static long s_lVisibleUntilMS = -1;

		/// <summary>True while the guide is open (only ShowMarketplace opens it, for a short while).</summary>
		public static bool IsVisible
		{
			get { return s_Clock.ElapsedMilliseconds < Interlocked.Read(ref s_lVisibleUntilMS); }
		}

		/// <summary>True (unpaid) unless a test has called SetBoughtForTestsOnly; SimulateTrialMode can only add trial.</summary>
		public static bool IsTrialMode
		{
			get { return SimulateTrialMode || !s_bBoughtByTest; }
		}

		public static bool SimulateTrialMode { get; set; }

		/// <summary>For tests only: sets the game as bought (or back to unpaid). Nothing else may call it.</summary>
		internal static void SetBoughtForTestsOnly(bool bBought)
		{
			s_bBoughtByTest = bBought;
		}

		/// <summary>Opens the guide and closes it again a moment later with nothing bought.</summary>
		public static void ShowMarketplace(PlayerIndex player)
		{
			Interlocked.Exchange(ref s_lVisibleUntilMS, s_Clock.ElapsedMilliseconds + MarketplaceOpenMS);
		}

		/// <summary>Completes at once with the focused button as the choice; the callback runs before this returns.</summary>
		public static IAsyncResult BeginShowMessageBox(string title, string text, IEnumerable<string> buttons, int focusButton, MessageBoxIcon icon, AsyncCallback callback, object state)
		{
			return Complete(new GuideResult(state, (int?)focusButton), callback);
		}

		public static int? EndShowMessageBox(IAsyncResult result)
		{
			return (int?)End(result).m_oValue;
		}

		/// <summary>Completes at once with the default text as the input; the callback runs before this returns.</summary>
		public static IAsyncResult BeginShowKeyboardInput(PlayerIndex player, string title, string description, string defaultText, AsyncCallback callback, object state)
		{
			return Complete(new GuideResult(state, defaultText), callback);
		}

		public static string EndShowKeyboardInput(IAsyncResult result)
		{
			return (string)End(result).m_oValue;
		}

		static IAsyncResult Complete(GuideResult result, AsyncCallback callback)
		{
			if (callback != null)
				callback(result);
			return result;
		}

		static GuideResult End(IAsyncResult result)
		{
			GuideResult r = result as GuideResult;
			if (r == null)
				throw new ArgumentException("Not a result of this Guide call.", "result");
			return r;
		}

		sealed class GuideResult : IAsyncResult
		{
			public readonly object m_oValue;
			readonly object m_oState;
			ManualResetEvent m_Event;

			public GuideResult(object state, object value)
			{
				m_oState = state;
				m_oValue = value;
			}

			public object AsyncState { get { return m_oState; } }
			public WaitHandle AsyncWaitHandle { get { return m_Event ?? (m_Event = new ManualResetEvent(true)); } }
			public bool CompletedSynchronously { get { return true; } }
			public bool IsCompleted { get { return true; } }
		}
	}
}
