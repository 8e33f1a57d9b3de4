using System;
using System.Collections.Generic;
using System.IO;
using EasyStorage;
using EvriVia.Awards;
using EvriVia.Graphics;
using EvriVia.Helpers;
using EvriVia.PureHelpers;
using EvriVia.Tests;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

public class AwardTests : IDisposable
{
	/// <summary>
	/// A fresh folder per test instance keeps one test's saved award file from being loaded by
	/// another; Dispose deletes it.
	/// </summary>
	readonly string m_szFolder = Path.Combine(Path.GetTempPath(), "evrivia-awards-" + Guid.NewGuid().ToString("N"));
	readonly List<string> m_warnings = new List<string>();
	readonly List<string> m_events = new List<string>();

	public AwardTests()
	{
		InitAwards.SetLogging(LoggingFactory.CreateLogging());
	}

	public void Dispose()
	{
		// The host's Game is shared across tests, so the AwardComponents added to it are removed
		// here rather than carried into the next test.
		GraphicsHost.Run(d => GraphicsHost.Instance.Game.Components.Clear());
		if (Directory.Exists(m_szFolder)) Directory.Delete(m_szFolder, true);
	}

	static AWARDDESC Award(GraphicsDevice d, string szName)
	{
		return new AWARDDESC(szName, "desc", "reward", "reward desc", true, 10, true, false,
			new[] { G.Tex(d, 1, Color.Gray), G.Tex(d, 1, Color.Gold) });
	}

	static AWARDINFOANIMATION Animation { get { return new AWARDINFOANIMATION(AwardSlideDirection.FromTop, 100, 100); } }

	AwardComponent Component()
	{
		return GraphicsHost.Run(d =>
		{
			AWARDDESC[] awards = { Award(d, "One"), Award(d, "Two") };
			return new AwardComponent(GraphicsHost.Instance.Game, awards, default(AWARDINFODISPLAY), Animation,
				new FloatRect(0, 0, 100, 20), (a, i) => m_events.Add("earned " + a.Name), (a, i) => m_events.Add("shown " + a.Name),
				m_warnings.Add, new FolderSaveDevice(m_szFolder), "Awards", "awards.dat");
		});
	}

	void Update(AwardComponent component, int iMS)
	{
		GraphicsHost.Run(d => component.Update(new GameTime(TimeSpan.Zero, TimeSpan.FromMilliseconds(iMS))));
	}

	[Fact]
	public void EarningSavesNotifiesOnceAndQueuesOnePopUp()
	{
		AwardComponent awards = Component();
		// No file is saved yet, so the first load gives exactly one warning.
		Assert.Single(m_warnings);
		awards.SetAward(1);
		// Earning an award that is already earned adds no second "earned" event and queues no
		// second pop-up.
		awards.SetAward(1);
		Update(awards, 16);
		Assert.Equal(new[] { "earned Two", "shown Two" }, m_events);
		// Two 500 ms steps let the one pop-up play out, and no further events follow.
		Update(awards, 500);
		Update(awards, 500);
		Assert.Equal(2, m_events.Count);

		AwardComponent reloaded = Component();
		Assert.True(reloaded.IsAwardObtained(1));
		Assert.False(reloaded.IsAwardObtained(0));
		// The reload finds the saved file, so no new warning is added.
		Assert.Single(m_warnings);

		reloaded.ClearAwards();
		Assert.False(Component().IsAwardObtained(1));
	}

	[Fact]
	public void LoadsEachSavedVersionAndFallsBackToDefaults()
	{
		var device = new FolderSaveDevice(m_szFolder);
		var names = new List<string> { "One", "Two" };
		Func<int, Action<BinaryWriter>, StorageAwards> load = (iVersion, write) =>
		{
			device.Save("Awards", "a.dat", s => { var w = new BinaryWriter(s); w.Write(iVersion); write(w); w.Flush(); });
			var storage = new StorageAwards("Awards", "a.dat", names, m_warnings.Add);
			storage.Load(device);
			return storage;
		};

		// Version 8 layout: an award count followed by one bool per award.
		StorageAwards v8 = load(8, w => { w.Write(2); w.Write(false); w.Write(true); });
		Assert.Equal(new[] { false, true }, v8.AwardStates);
		Assert.False(v8.RequestResave);
		foreach (int iOld in new[] { 1, 6 })
		{
			// Versions 1 and 6 carry no states: every award loads as false, a resave is requested,
			// and no warning is given.
			StorageAwards old = load(iOld, w => { });
			Assert.Equal(new[] { false, false }, old.AwardStates);
			Assert.True(old.RequestResave);
		}
		Assert.Empty(m_warnings);

		// Version 3 is not a readable version: the states stay at their defaults and one warning
		// is added.
		StorageAwards unknown = load(3, w => w.Write(true));
		Assert.Equal(new[] { false, false }, unknown.AwardStates);
		Assert.Single(m_warnings);

		var missing = new StorageAwards("Awards", "none.dat", names, m_warnings.Add);
		// A state is set first to show that a missing file resets the states to false rather than
		// leaving them as they were.
		missing.AwardStates[0] = true;
		missing.Load(device);
		Assert.Equal(new[] { false, false }, missing.AwardStates);
		Assert.Equal(2, m_warnings.Count);
	}

	[Fact]
	public void NotificationRunsThroughItsStatesAndDraws()
	{
		G.Fonts();
		Color[] px = null, pxOff = null;
		AwardNotification notification = null;
		var seen = new List<AwardNotificationState>();
		GraphicsHost.Run(d =>
		{
			var display = new AWARDINFODISPLAY(G.Tex(d, 1, Color.Blue), null, null, null, null, 2f, 0f, new Vector2(2f, 2f),
				eFonts.Swansea, Color.White, Color.Gray, "Award");
			notification = new AwardNotification(Award(d, "One"), 0, display, Animation, new FloatRect(-50, -10, 100, 20));
		});
		Action<GraphicsDevice> draw = d =>
		{
			var sb = new SpriteBatch(d);
			sb.Begin();
			notification.Draw(sb);
			sb.End();
		};
		// Twelve 30 ms steps, 360 ms in all, are enough to see all four states.
		for (int i = 0; i < 12; i++)
		{
			// Read before Update, so the off frame is rendered right after a step that began while
			// sliding off.
			bool bWasOff = notification.State == AwardNotificationState.TransitionOff;
			notification.Update(TimeSpan.FromMilliseconds(30));
			if (!seen.Contains(notification.State)) seen.Add(notification.State);
			if (notification.State == AwardNotificationState.Active && px == null)
				px = G.Render(120, 40, draw);
			if (bWasOff && pxOff == null)
				pxOff = G.Render(120, 40, draw);
		}
		Assert.Equal(new[] { AwardNotificationState.TransitionOn, AwardNotificationState.Active, AwardNotificationState.TransitionOff, AwardNotificationState.Finished }, seen);
		// Indexes are row * 120 + column. The box rests at columns 10 to 109 and rows 10 to 29:
		// (105, 27) is on its blue background, (60, 5) is above it, and (20, 20) is where the gold
		// texture is drawn.
		Assert.Equal(new Color(0, 0, 255), px[27 * 120 + 105]);
		Assert.Equal(Color.Black, px[5 * 120 + 60]);
		Assert.InRange(Vector3.Distance(Color.Gold.ToVector3(), px[20 * 120 + 20].ToVector3()), 0f, 0.02f);
		// Sliding off, it leaves by the top, the side it came in from: it is drawn above its resting place (rows 10 to 29).
		Rectangle off = G.Ink(pxOff, 120);
		Assert.True(off.Top < 10 && off.Bottom < 20, off.ToString());
	}
}
