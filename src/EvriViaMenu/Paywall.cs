/*
 * Runs an action only after the player has passed the trial check. If the tracker reports trial
 * mode, a buy screen is added; otherwise actionMain runs at once. When the buy screen exits
 * without a purchase screen, it is simply removed and actionMain does not run from here. Otherwise
 * a GuideWatcher fires a handler that runs actionMain and removes the screen. Update must be
 * called every frame so the watcher can see the guide close.
 */
using System;
using EvriVia.Helpers;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;

namespace EvriVia.Menu
{
	public class Paywall
	{
		TrialModeTracker _myTrialModeTracker;

		GuideWatcher _guideWatcher;
		bool _bLoopBreaker;
        
		public Paywall(ScreenManager screenManager, PlayerIndex playerIndex, string szBuyScreenXML, Action actionMain)
		{
			_myTrialModeTracker = new TrialModeTracker();

			if (_myTrialModeTracker.IsTrialMode)
			{
				BuyScreen newBuyScreen = new BuyScreen(szBuyScreenXML, true);
				newBuyScreen.ExitCallback = (bPurchasedFullGame, bShowPurchasedScreen) =>
				{
					// Cleared on each exit, so the handler below can run once for this exit.
					_bLoopBreaker = false;
					
					if (!bShowPurchasedScreen)
						screenManager.RemoveScreen(newBuyScreen);
					else
					{
						// Runs when the guide closes; the buy screen reports the purchase once the guide
						// has already closed, so it also runs at once then.
						EventHandler<EventArgs> guideClosed = (sender, e) =>
						{
							if (!_bLoopBreaker)
							{
								actionMain();
								screenManager.RemoveScreen(newBuyScreen);
								_bLoopBreaker = true;
							}
						};
						_guideWatcher = new GuideWatcher(guideClosed);
						// If the guide is already closed, the handler runs at once. The loop
						// breaker then stops the watcher from running it a second time.
						if (!Guide.IsVisible)
							guideClosed(null, EventArgs.Empty);
					}
				};
				screenManager.AddScreen(newBuyScreen, playerIndex);
			}
			else
			{
				actionMain();
			}
		}

		public void Update()
		{
			if (_guideWatcher != null)
			{
				_guideWatcher.Update();
			}
		}

		bool _bIsDone = false;
		public bool IsDone
		{
			get { return _bIsDone; }
		}
	}
}
