/*
 * Keeps a list of HGButtons as a radio group with at most one selected index. A tap on a different
 * enabled button unselects the old one, records the new index and confirms the new button, which
 * runs its callback. An optional sound callback plays before that. Update and Draw are passed on
 * to every button in list order.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using EvriVia.PureHelpers;

namespace EvriVia.Graphics
{
	public class HGButtonSet
	{
		/// <summary>
		/// The list is kept by reference, not copied. iInitialSelect is either -1 or a valid index;
		/// any other value makes the List indexer throw.
		/// </summary>
		public HGButtonSet(
			List<HGButton> buttonList,
			int iInitialSelect,
			bool bInvokeTapOnInitialSelect,
			bool bReselectable,
            PlaySoundEffectCallbackType PlaySoundEffectCallback)
		{
            m_PlaySoundEffectCallback = PlaySoundEffectCallback;
			m_listPB = buttonList;
			m_bReselectable = bReselectable;

			// -1 means no initial selection and is stored as it is, so no button counts as selected.
			m_iSelectIndex = iInitialSelect;
			if (iInitialSelect != -1)
			{
				if (bInvokeTapOnInitialSelect == true)
					m_listPB[iInitialSelect].InvokeTap();
				else
					m_listPB[iInitialSelect].SetSelectedNoInvoke();
			}
		}

		/// <summary>
		/// Every other button is unselected. An index outside the list unselects them all but is
		/// still stored.
		/// </summary>
		public void SetSelectedNoInvoke(int iButtonIndex)
		{
			for (int i = 0; i < m_listPB.Count; i++)
			{
				if (i == iButtonIndex)
					m_listPB[i].SetSelectedNoInvoke();
				else
					m_listPB[i].UnSelect();
			}
			m_iSelectIndex = iButtonIndex;
		}

		public void Enable(int iButtonIndex)
		{
			m_listPB[iButtonIndex].Enabled = true;
		}

		public void Disable(int iButtonIndex)
		{
			m_listPB[iButtonIndex].Enabled = false;
		}

		/// <summary>
		/// The first enabled button in list order that contains the tap handles it, and later
		/// buttons are not checked. Tapping the button that is already selected does nothing unless
		/// the set is reselectable. Even then, ConfirmTap skips the callback while the button is
		/// still Pushed.
		/// </summary>
		public void ProcessTap(Vector2 vTap)
		{
			for (int i = 0; i < m_listPB.Count; i++)
			{
                if (m_listPB[i].ContainsTap(vTap) && m_listPB[i].Enabled == true)
				{
					if (i != m_iSelectIndex)
					{
                        OnButtonTap();
						// The range check covers the -1 "no selection" value.
						if (m_iSelectIndex >= 0 && m_iSelectIndex < m_listPB.Count)
							m_listPB[m_iSelectIndex].UnSelect();
						m_iSelectIndex = i;
						m_listPB[i].ConfirmTap();
					}
					else
					{
						if (m_bReselectable == true)
						{
                            OnButtonTap();
							m_listPB[i].ConfirmTap();
						}
					}
					return;
				}
			}
		}

        /// <summary>
        /// With no sound callback given, taps are silent.
        /// </summary>
        private void OnButtonTap()
        {
            if (m_PlaySoundEffectCallback != null)
                m_PlaySoundEffectCallback();
        }

		public int Selected 
        {
            get { return m_iSelectIndex; }
        }

		public virtual void Update(TimeSpan tsElapsed)
		{
            foreach (var button in m_listPB)
                button.Update(tsElapsed);
		}

		public virtual void Draw(
			SpriteBatch spriteBatch,
			float fAlpha)
		{
            foreach (var button in m_listPB)
                button.Draw(spriteBatch, fAlpha);
		}

		#region Data
		private List<HGButton> m_listPB = new List<HGButton>();
		private int m_iSelectIndex;
		private bool m_bReselectable;
        private readonly PlaySoundEffectCallbackType m_PlaySoundEffectCallback;
		#endregion
	}
}
