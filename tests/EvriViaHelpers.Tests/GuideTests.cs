using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using EvriVia.Helpers;
using EvriVia.HGWrappers;
using Xunit;

public class GuideTests
{
	[Fact]
	public void TrialStaysUntilATestSetsTheGameBought()
	{
		// Each change is reported once: the first check after the bought flag flips is true, and
		// the next is false.
		TrialModeTracker.CallMeRightWhenGameStartsUp(false);
		var tracker = new TrialModeTracker();
		Assert.True(tracker.IsTrialMode);
		Assert.False(tracker.CheckIfTrialModeChanged());
		Guide.SetBoughtForTestsOnly(true);
		try
		{
			Assert.True(tracker.CheckIfTrialModeChanged());
			Assert.False(tracker.IsTrialMode);
			Assert.False(tracker.CheckIfTrialModeChanged());
		}
		finally { Guide.SetBoughtForTestsOnly(false); }
		// Going back to not bought counts as a change as well.
		Assert.True(tracker.CheckIfTrialModeChanged());
	}

	[Fact]
	public void GamerLookupsFollowSignInAndPrivileges()
	{
		Assert.Equal("Player1", HELPGAMER.FindEligibleSignedInGamer().Gamertag);
		Assert.True(HELPGAMER.CanPlayerPurchase(PlayerIndex.One));
		Assert.False(HELPGAMER.CanPlayerPurchase(PlayerIndex.Two));
		Assert.Equal("Player3", HELPGAMER.GetDisplayName(2));

		// SignedInGamers is shared static state, so the entry is put back in finally.
		SignedInGamer saved = Gamer.SignedInGamers[0];
		// Ann, with these flags, is neither eligible nor able to purchase, yet her display name is
		// still found.
		Gamer.SignedInGamers[0] = new SignedInGamer("Ann", PlayerIndex.One, false, true, true);
		try
		{
			Assert.Null(HELPGAMER.FindEligibleSignedInGamer());
			Assert.False(HELPGAMER.CanPlayerPurchase(PlayerIndex.One));
			Assert.Equal("Ann", HELPGAMER.GetDisplayName(PlayerIndex.One));
		}
		finally { Gamer.SignedInGamers[0] = saved; }
	}

	[Fact]
	public void GuideBoxesAnswerAndWatcherSeesTheGuideClose()
	{
		int? iResult = -1;
		int iAbout = 0;
		HELPGUIDE.ShowMessageBoxYesNo("Quit?", null, null, 1, ar => iResult = HELPGUIDE.EndShowMessageBox(ar), () => iAbout++);
		// The box answers at once here: the callback gets 0, and the other action runs once.
		Assert.Equal((0, 1), (iResult, iAbout));

		int iCalls = 0;
		var watcher = new GuideWatcher((s, e) => iCalls++);
		watcher.Update();
		Guide.ShowMarketplace(PlayerIndex.One);
		// The guide opened by ShowMarketplace is still up after 20 ms but gone within 5 s.
		Assert.False(HELPGUIDE.WaitForGuideToDisappear(20));
		watcher.Update();
		Assert.True(HELPGUIDE.WaitForGuideToDisappear(5000));
		watcher.Update();
		watcher.Update();
		// Several updates after the guide closes still give only one call.
		Assert.Equal(1, iCalls);
	}

	[Fact]
	public void WrappedPopupsSignalAroundKeyboardInput()
	{
		var seen = new List<bool>();
		EventHandler<BoolEventArgs> handler = (s, e) => seen.Add(e.Value);
		WRAPPEDPOPUPS.UIShownOrHidden += handler;
		string szText = null;
		try
		{
			WRAPPEDPOPUPS.BeginShowKeyboardInput(0, "Name", "Your name", "Ann", ar => szText = WRAPPEDPOPUPS.EndShowKeyboardInput(ar), null, null);
		}
		finally { WRAPPEDPOPUPS.UIShownOrHidden -= handler; }
		Assert.Equal("Ann", szText);
		// UIShownOrHidden is raised with true before the input and false after it.
		Assert.Equal(new[] { true, false }, seen);

		int iAbout = 0;
		WRAPPEDPOPUPS.ShowMessageBox("Title", "", () => iAbout++);
		Assert.Equal(1, iAbout);
	}
}
