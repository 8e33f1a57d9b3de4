/*
 * Shows a debug menu with one entry per award from an award component and a final entry that
 * clears every award. Picking an award entry sets that award, and the clear entry wipes awards and
 * then runs a perk-clearing callback supplied by the caller. After construction and after each
 * action, the labels are rebuilt from fresh award states, with a suffix that depends on whether
 * each award has been obtained.
 */
using System;
using EvriVia.Awards;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace EvriVia.Menu
{
	public class AwardDebugMenu : MenuScreen
	{
		private MenuEntry[] m_arrAwardDescs;

		private MenuEntry m_EntryClearAwards;

		private AwardComponent m_AwardComponent;

		private Action m_ClearPerksCallback;

		public AwardDebugMenu(AwardComponent awardComponent, float fDefaultMenuTitleHeight, float fDefaultMenuEntryHeight, string szAwardTermPlural, Action clearPerksCallback) : base("$(VELMELIA,VELMELIA_AWARDSDEBUG_TITLE)", fDefaultMenuTitleHeight, fDefaultMenuEntryHeight, eAlignHoriz.Left, MenuVerticalAlignment.Center, null)
		{
			this.m_AwardComponent = awardComponent;
			this.m_ClearPerksCallback = clearPerksCallback;
			AWARDDESCSTATE[] awardDescStates = this.m_AwardComponent.GetAwardDescStates();
			this.m_arrAwardDescs = new MenuEntry[awardDescStates.Length];
			for (int i = 0; i < awardDescStates.Length; i++)
			{
				// Award entries are created in award-state order and before the clear entry, so a
				// selected entry's menu index matches its award index in SetAward.
				this.m_arrAwardDescs[i] = base.CreateMenuEntry(awardDescStates[i].Desc.Name, string.Empty, new EventHandler<MenuActionEventArgs<NO_TAG>>(this.AwardDescEntrySelected));
			}
			this.m_EntryClearAwards = base.CreateMenuEntry("Clear All " + szAwardTermPlural, string.Empty, new EventHandler<MenuActionEventArgs<NO_TAG>>(this.ClearAllEntrySelected));
			this.AutoFadeOut = false;
			this.RefreshMenuEntries();
		}

		private void RefreshMenuEntries()
		{
			AWARDDESCSTATE[] awardDescStates = this.m_AwardComponent.GetAwardDescStates();
			for (int i = 0; i < awardDescStates.Length; i++)
			{
				// Indexes the array sized at construction, so the component must return no more
				// states than it did then.
				this.m_arrAwardDescs[i].Text = awardDescStates[i].Desc.Name + (awardDescStates[i].Obtained ? " #" : " $");
			}
		}

		private void ClearAllEntrySelected(object sender, MenuActionEventArgs<NO_TAG> e)
		{
			this.m_AwardComponent.ClearAwards();
			// Awards are cleared first, then the caller's callback clears perks, and only then are
			// the labels refreshed.
			this.m_ClearPerksCallback();
			this.RefreshMenuEntries();
		}

		private void AwardDescEntrySelected(object sender, MenuActionEventArgs<NO_TAG> e)
		{
			int menuSelection = e.MenuSelection;
			this.m_AwardComponent.GetAwardDescStates();
			this.m_AwardComponent.SetAward(menuSelection);
			this.RefreshMenuEntries();
		}

		public override void HandleInputSummary(InputSummary inputSummary)
		{
			base.HandleInputSummary(inputSummary);
		}

		public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
		{
			base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
		}

		public override void Draw(SpriteBatch spriteBatch)
		{
			base.Draw(spriteBatch);
		}
	}
}
