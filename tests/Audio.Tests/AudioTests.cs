using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using EvriVia.Audio;
using EvriVia.Tests;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Media;
using Xunit;

// Audio runs on the test thread (OpenAL is not tied to the GraphicsHost thread); the host's Game
// gives the components their Game and the ContentManager its graphics service.
public class AudioTests
{
	static readonly Game s_Game = GraphicsHost.Instance.Game;
	static readonly ContentManager s_Content = new ContentManager(s_Game.Services, "Content");
	readonly List<string> m_Log = new List<string>();

	/// <summary>
	/// A fresh collection for each test: one effect, one music sound, and the group Ambient over
	/// the numbered ambient files 1 to 3, played in order.
	/// </summary>
	SoundCollection Collection()
	{
		var sc = new SoundCollection(s_Content, s_Game, "Test");
		sc.Add("Move", "Audio/menu_move");
		sc.Add("Tune", "Audio/ambient01", SoundCategory.Music);
		sc.AddMultiple("Ambient", "Audio/ambient", 1, 3, SoundGroupPlayType.Ordered);
		return sc;
	}

	/// <summary>
	/// Total time stays zero; only the elapsed time changes between calls.
	/// </summary>
	static GameTime Elapsed(double ms) { return new GameTime(TimeSpan.Zero, TimeSpan.FromMilliseconds(ms)); }
	/// <summary>
	/// A zero-length tick runs a component's upkeep without moving game time.
	/// </summary>
	static void Tick(GameComponent c) { c.Update(Elapsed(0)); }
	/// <summary>
	/// Polls for at most about 2 s (100 x 20 ms) and returns even if the sound still plays, so the
	/// assertion that follows is what fails.
	/// </summary>
	static void WaitStopped(IPlayableSound s) { for (int i = 0; i < 100 && s.GetState() != SoundState.Stopped; i++) Thread.Sleep(20); }
	/// <summary>
	/// Reads a non-public instance or static field; when o is null, t must name the type.
	/// </summary>
	static object Field(object o, string name, Type t = null) { return (t ?? o.GetType()).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static).GetValue(o); }
	static SoundEffectInstance Instance(IPlayableSound s) { return (SoundEffectInstance)Field(s, "instance"); }
	/// <summary>
	/// Every name here is one letter, so an index into the string is the pick number.
	/// </summary>
	static string Next(SoundGroup g, int n) { return string.Concat(Enumerable.Range(0, n).Select(i => g.GetNextFriendlyName())); }

	[Fact]
	public void TrackerFollowsEachPlayType()
	{
		var g = new SoundGroup("G", SoundGroupPlayType.Ordered);
		foreach (var n in new[] { "a", "b", "c" }) g.Add(n);
		// Ordered wraps to the first sound after the last.
		Assert.Equal("abcab", Next(g, 5));
		g.SetPlayType(SoundGroupPlayType.OrderedFromRandom);
		Assert.Contains(Next(g, 4), new[] { "abca", "bcab", "cabc" });
		g.SetPlayType(SoundGroupPlayType.Random);
		// Over 60 picks every sound is expected; the chance that one is missed is about 3 x
		// (2/3)^60, near 1e-10.
		Assert.Equal("abc", string.Concat(Next(g, 60).Distinct().OrderBy(c => c)));
		g.SetPlayType(SoundGroupPlayType.RandomNoImmediateRepeats);
		string s = Next(g, 60);
		Assert.All(Enumerable.Range(1, 59), i => Assert.NotEqual(s[i - 1], s[i]));
		g.SetPlayType(SoundGroupPlayType.Shuffle);
		s = Next(g, 60);
		// Every round of three is a shuffle of all three, and a round never begins with the sound just played.
		Assert.All(Enumerable.Range(0, 20), r => Assert.Equal("abc", string.Concat(s.Substring(r * 3, 3).OrderBy(c => c))));
		Assert.All(Enumerable.Range(1, 19), r => Assert.NotEqual(s[r * 3 - 1], s[r * 3]));
		// One sound: the no-repeat types give it again rather than searching for another.
		var one = new SoundGroup("One");
		one.Add("x");
		Assert.Equal("xx", Next(one, 2));
		one.SetPlayType(SoundGroupPlayType.RandomNoImmediateRepeats);
		Assert.Equal("xx", Next(one, 2));
	}

	[Fact]
	public void CollectionPlaysAndDropsFinishedSounds()
	{
		var sc = Collection();
		Assert.True(sc.Exists("Move", "Audio/menu_move") && sc.Exists("Ambient", "Audio/ambient03"));
		sc.PlayOnce("Move");
		var kept = sc.GetPlayableSound("Ambient");
		kept.Play();
		Tick(sc);
		// The one-shot and the fetched sound both count as active after the upkeep.
		Assert.Equal(2, sc.ActiveSounds);
		WaitStopped(kept);
		Tick(sc);
		// The one-shot sound has left; the game's own sound stays to be played again.
		Assert.Equal(0, sc.ActiveSounds);
		Assert.Equal(1, sc.TotalSounds);
		kept.Play();
		kept.StopAndDelete();
		Tick(sc);
		Assert.Equal(0, sc.TotalSounds);
		// A released sound is passed over by the next upkeep.
		var released = sc.GetPlayableSound("Move");
		released.Play();
		((IAudioControl)released).Release();
		// Nothing is asserted here: the upkeep must pass over the released sound without throwing.
		Tick(sc);
		// A content name with a space is loaded as it is given.
		string szAudio = Path.Combine(AppContext.BaseDirectory, "Content", "Audio");
		// The copy sits beside the built asset and is deleted right after Add, so Exists passing
		// afterwards shows that Add loaded it at once.
		File.Copy(Path.Combine(szAudio, "menu_move.xnb"), Path.Combine(szAudio, "menu tone.xnb"), true);
		try { sc.Add("Tone", "Audio/menu tone"); }
		finally { File.Delete(Path.Combine(szAudio, "menu tone.xnb")); }
		Assert.True(sc.Exists("Tone", "Audio/menu tone"));
	}

	[Fact]
	public void GlobalSettingsReachEverySound()
	{
		var sc = Collection();
		var s = sc.GetPlayableSound("Ambient");
		s.IsLooped = true;
		s.Play();
		sc.VolumeGlobal = 0.5f;
		sc.TimingFactor = 2f;
		Assert.Equal(0.25f, Instance(s).Volume, 3); // group default 0.5 x global 0.5
		Assert.Equal(1f, Instance(s).Pitch);
		sc.PauseGlobal = true;
		var later = sc.GetPlayableSound("Ambient");
		later.Play();
		Assert.Equal(SoundState.Paused, Instance(s).State);
		Assert.NotEqual(SoundState.Playing, Instance(later).State); // held until the pause ends
		sc.PauseGlobal = false;
		Assert.Equal(SoundState.Playing, Instance(s).State);
		Assert.Equal(SoundState.Playing, Instance(later).State);
		// Releases the looped sound so it does not play on into other tests.
		sc.ReleaseAllResources();
	}

	[Fact]
	public void MusicIsMutedWhileTheGameHasNoMusicControl()
	{
		var sc = Collection();
		var music = sc.GetPlayableSound("Tune");
		var fx = sc.GetPlayableSound("Move");
		// Looped, so neither short tone ends and leaves the collection while the volumes are read.
		music.IsLooped = fx.IsLooped = true;
		music.Play();
		fx.Play();
		Tick(sc);
		Assert.NotEqual(0f, Instance(music).Volume);
		// The static music-control state is set by hand, and its refresh interval is made MaxValue
		// so that an upkeep does not read the real value over it.
		object state = Field(null, "s_AudioState", typeof(SoundCollection));
		Action<bool> setControl = b =>
		{
			state.GetType().GetMethod("SetRefreshInterval").Invoke(state, new object[] { b ? TimeSpan.FromSeconds(1) : TimeSpan.MaxValue });
			state.GetType().GetField("CachedValue", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(state, b);
		};
		// The state is static and shared by every collection, so it is restored even if an
		// assertion fails.
		try
		{
			setControl(false);
			Tick(sc);
			Assert.Equal(0f, Instance(music).Volume);
			Assert.NotEqual(0f, Instance(fx).Volume);
		}
		finally { setControl(true); }
		// The restored control takes effect at the next upkeep.
		Tick(sc);
		Assert.NotEqual(0f, Instance(music).Volume);
		// Always-mute set and cleared again gives the music back.
		sc.AlwaysMuteMusic = true;
		// Always-mute applies at once, with no upkeep.
		Assert.Equal(0f, Instance(music).Volume);
		sc.AlwaysMuteMusic = false;
		Assert.NotEqual(0f, Instance(music).Volume);
		sc.ReleaseAllResources();
	}

	[Fact]
	public void GroupPlayerWaitsBetweenSounds()
	{
		var sc = Collection();
		// Equal delays fix the wait between sounds at 100 ms; the callback's third argument is the
		// log message.
		var p = new SoundGroupPlayer(sc, "Ambient", (n, l, m) => m_Log.Add(m)) { MaxDelay = 100, MinDelay = 100 };
		p.Start(false, false);
		Assert.StartsWith("Playing 'Ambient'", m_Log.Last());
		// Waits up to about 2 s of real time for the sound to end, ticking with zero elapsed so
		// that the delay does not count down yet.
		for (int i = 0; i < 100 && m_Log.Last().StartsWith("Playing"); i++) { Thread.Sleep(20); p.Update(Elapsed(0)); }
		Assert.Equal("Between sounds. Delay 100ms", m_Log.Last());
		// 60 ms of the 100 ms delay keeps it waiting; the next 60 ms makes 120 ms and passes it.
		p.Update(Elapsed(60));
		Assert.Equal("Between sounds. Delay 100ms", m_Log.Last());
		p.Update(Elapsed(60));
		Assert.StartsWith("Playing 'Ambient'", m_Log.Last());
		p.Stop();
	}

	[Fact]
	public void MusicStopsWhileDeactivatedAndComesBack()
	{
		// Calls Game's protected OnDeactivated or OnActivated, as a focus change in the window
		// would.
		Action<string> raise = name => typeof(Game).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(s_Game, new object[] { s_Game, EventArgs.Empty });
		// The player's volume before the game's music; it is expected back once the game's song
		// stops.
		float fUserVolume = MediaPlayer.Volume;
		var bmm = new BackgroundMusicManager(s_Game, true);
		bmm.Volume = 0.4f;
		bmm.Play(s_Content.Load<Song>("Audio/music"), true);
		Assert.Equal(MediaState.Playing, MediaPlayer.State);
		Assert.True(MediaPlayer.IsRepeating);
		Assert.Equal(0.4f, MediaPlayer.Volume);
		// The first deactivation after this is skipped and the second stops the music.
		bmm.IgnoreNextDeactivation();
		raise("OnDeactivated");
		Assert.Equal(MediaState.Playing, MediaPlayer.State);
		raise("OnDeactivated");
		Assert.Equal(MediaState.Stopped, MediaPlayer.State);
		Assert.Equal(fUserVolume, MediaPlayer.Volume);
		// An update while deactivated does not start the song again.
		bmm.Update(Elapsed(1000));
		Assert.Equal(MediaState.Stopped, MediaPlayer.State);
		raise("OnActivated");
		Assert.Equal(MediaState.Playing, MediaPlayer.State);
		Assert.Equal(0.4f, MediaPlayer.Volume);
		bmm.Update(Elapsed(1000));
		Assert.True(bmm.IsGameMusicPlaying);
		bmm.Stop();
		Assert.Equal(MediaState.Stopped, MediaPlayer.State);
		// A song that does not repeat is not started again once it has ended.
		bmm.Play(s_Content.Load<Song>("Audio/music"), false);
		bmm.Update(Elapsed(1000));
		Assert.True(bmm.IsGameMusicPlaying);
		// Waits up to 7.5 s (150 x 50 ms) for the song to end.
		for (int i = 0; i < 150 && MediaPlayer.State != MediaState.Stopped; i++) Thread.Sleep(50);
		Assert.Equal(MediaState.Stopped, MediaPlayer.State);
		bmm.Update(Elapsed(1000));
		Assert.Equal(MediaState.Stopped, MediaPlayer.State);
		Assert.Null(bmm.CurrentSong);
	}
}
