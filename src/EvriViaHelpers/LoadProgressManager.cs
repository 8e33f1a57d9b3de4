/*
 * Tracks loading progress over a sequence of weighted items and reports the total on a 0-100
 * scale. Weights are scaled to sum to 100 on construction and after RemoveItem. Callers advance
 * CurrentItem in order and report each item's own progress through PercentageOfCurrentItem or
 * CurrentItemCompleted. TotalPercentage adds the weights of finished items to the current item's
 * share. A Timer measures how long each item takes; once the last item reaches 100 through
 * PercentageOfCurrentItem, those measured times replace the weights.
 */
using System.Collections.Generic;
using EvriVia.PureHelpers;

namespace EvriVia.Helpers
{
	public class LoadProgressManager : ILoadProgressCurrentItem
	{
		private int m_iCurrentItem;
		private float m_fPercentageOfCurrentItem; // 0 - 100
		/// <summary>
		/// Each item's share of the total, scaled to sum to 100.
		/// </summary>
		private List<float> m_listItems;
		
		private Timer m_timer;
		private int m_iNumTimes;
		/// <summary>
		/// Milliseconds measured for each item, one slot per item.
		/// </summary>
		private int[] m_TimerValues;
		
		public LoadProgressManager(float[] fItemWeights)
		{			
			// The array is copied into a new list, so the caller's array is not rescaled.
			_Init(new List<float>(fItemWeights));
		}
		
		public void RemoveItem(int iIndex)
		{
			// The remaining weights are scaled back up to 100: removing 50 from 50, 30, 20 gives a
			// factor of 100 / 50 = 2, so the list becomes 60, 40. _Init then discards any timings
			// measured so far.
			float fOldMaxTotal = 100f - m_listItems[iIndex];
			float fFactor = 100f / fOldMaxTotal;
			
			m_listItems.RemoveAt(iIndex);
			for (int k = 0; k < m_listItems.Count; k++)
			{
				m_listItems[k] = m_listItems[k] * fFactor;
			}
			
			_Init(m_listItems);
		}
		
		private void _Init(List<float> listItemPercentages)
		{
			m_listItems = listItemPercentages;
			_EnsureOneHundredPercentTotal(m_listItems);
			m_timer = new Timer();
			m_iNumTimes = 0;
			m_TimerValues = new int[listItemPercentages.Count];
		}
		
		public int CurrentItem
		{
			get { return m_iCurrentItem; }
			set
			{
				m_fPercentageOfCurrentItem = 0f;
				m_iCurrentItem = value;
				// set the value for the time of the current item.
				if (m_iCurrentItem != 0)
				{
					// When items advance one at a time, m_iNumTimes holds the index of the item
					// just finished, so its elapsed time lands in its own slot. The timer then
					// restarts for the new item. Setting item 0 records nothing.
					m_TimerValues[m_iNumTimes++] = m_timer.GetElapsedMS();
					m_iNumTimes = m_iCurrentItem;
					m_timer.Start();
				}
			}
		}
		
		public float PercentageOfCurrentItem
		{
			get { return m_fPercentageOfCurrentItem; }
			set 
			{
				float f = m_fPercentageOfCurrentItem;
				m_fPercentageOfCurrentItem = value;
				// Only the last item can trigger the timing capture, and only on the update that
				// first crosses 100.
				if (m_iCurrentItem == m_listItems.Count - 1)
				{
					if (m_fPercentageOfCurrentItem >= 100f && f < 100f)
					{
						// read the current item off the timer here.
						m_TimerValues[m_iCurrentItem] = m_timer.GetElapsedMS();
						_InitItemPercentages(2);
					}
				}
			}
		}
		
		private void _InitItemPercentages(int x)
		{
			int iTotalRunningTime = 0;
			for (int k = 0; k < m_TimerValues.Length; k++)
			{
				iTotalRunningTime += m_TimerValues[k];
			}

			// The measured times become the weights; with no time measured they stay as they are.
			if (iTotalRunningTime == 0)
				return;

			for (int k = 0; k < m_TimerValues.Length; k++)
			{
				// Each weight becomes its share of the total measured time: 300 ms and 100 ms give
				// 75 and 25.
				m_listItems[k] = 100f * m_TimerValues[k] / iTotalRunningTime;
			}
		}
		
		public float CurrentItemCompleted(int iCompleted, int iTotal)
		{
			// iTotal must not be 0. The item's progress is kept from 0 to 100 and returned from 0 to 1.
			m_fPercentageOfCurrentItem = iCompleted * 100f / iTotal;
			return m_fPercentageOfCurrentItem / 100f;
		}
		
		public float TotalPercentage
		{
			get
			{
				float fPercent = 0f;
				for (int k = 0; k < m_iCurrentItem; k++)
				{
					fPercent += m_listItems[k];
				}
				// With weights 60, 40, current item 1 and that item at 50, the total is 60 + 40 *
				// 50 / 100 = 80.
				fPercent += m_listItems[m_iCurrentItem] * m_fPercentageOfCurrentItem / 100f;
				return fPercent;
			}
		}
		
		private void _EnsureOneHundredPercentTotal(List<float> listItemPercentages)
		{
			float fTotal = 0f;
			foreach (float f in listItemPercentages)
			{
				fTotal += f;
			}

			// Scales the weights so that they total 100.
			for (int k = 0; k < listItemPercentages.Count; k++)
			{
				// Weights 1, 1 and 2 sum to 4 and become 25, 25 and 50.
				listItemPercentages[k] = listItemPercentages[k] * 100f / fTotal;
			}
		}
	}
}
