/*
 * Shows a buy prompt loaded from an XML file and reports the outcome through ExitCallback. Select
 * either opens the marketplace and waits for its guide watcher, or closes and reports (true,
 * false). Cancel reports (false, false). ExitCallback is called without a null check, so it must
 * be set before the screen takes input.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using EvriVia.Helpers;
using EvriVia.Awards;


namespace EvriVia.Menu
{
	public class BuyScreen : DisplayXMLScreen
	{
		TrialModeTracker m_trialModeTracker = new TrialModeTracker();
		
		/// <summary>
		/// First argument is true on the confirm paths; the second is true only after a return from
		/// the marketplace with a changed trial state.
		/// </summary>
		public Action<bool, bool> ExitCallback;

		GuideWatcher m_watcher;

		readonly bool m_bThisScreenShowsMarketplaceOnAPress;

		public BuyScreen(string szFile, bool bThisScreenShowsMarketplaceOnAPress)
			: base(szFile)
		{
			m_bThisScreenShowsMarketplaceOnAPress = bThisScreenShowsMarketplaceOnAPress;
		}

		public override void LoadContent(ContentManager Content)
		{
			base.LoadContent(Content); 
		}

		/// <summary>
		/// If the trial state has not changed, the screen stays open after the marketplace closes.
		/// </summary>
		private void OnExitMarketplace(object sender, EventArgs e)
		{
			if (m_trialModeTracker.CheckIfTrialModeChanged())
			{
				ExitCallback(true, true);
				this.ExitScreen();
			}
		}


		public override void HandleInput(InputState input)
		{
			PlayerIndex player;
			
			if (HELPMENUMAPPING.IsMenuSelect(input, null, null, this.ControllingPlayer, out player))
			{
				if (m_bThisScreenShowsMarketplaceOnAPress)
				{
					// The watcher is kept so that Update can poll it until the marketplace closes.
					m_watcher = ScreenManager.TryToShowMarketplace(player, OnExitMarketplace);
				}
				else
				{
					this.ExitScreen();
					ExitCallback(true, false);
				}
			}
			else if (HELPMENUMAPPING.IsMenuCancel(input, null, null, this.ControllingPlayer, out player))
			{
				ExitCallback(false, false);
				this.ExitScreen();
			}
		}

		public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
		{
			// Polled before the base update so the marketplace exit callback fires within this
			// frame.
			if (null != m_watcher)
			{
				m_watcher.Update();
			}

			base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
		}


		public override void Draw(SpriteBatch spriteBatch)
		{
			base.Draw(spriteBatch);
		}
	}
}
