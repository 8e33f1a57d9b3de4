/*
 * Hands out indices from 0 to iNumValues - 1 according to a RepeatType. The choices are a fixed
 * cycle, a cycle from a random start, a shuffled order redrawn after each pass, plain random
 * picks, and random picks that do not repeat the previous one. The counter, the shuffle array and
 * the last value persist between GetNext calls.
 */
using System;
using Microsoft.Xna.Framework;
using EvriVia.PureHelpers;

namespace EvriVia.Helpers
{
	public class RepeatTracker
	{
		private RepeatType m_RepeatType;
		private int m_iCounter;
		private int[] m_RepeatArray;
		private int m_iNumValues;
		/// <summary>
		/// Starts at -1 so that the first draw in RandomNoImmediateRepeats is accepted whatever it
		/// is.
		/// </summary>
		private int m_iLastValue = -1;
		
		private Random m_Rnd = new Random();
		
		public RepeatTracker(RepeatType repeatType, int iNumValues)
		{
			m_iNumValues = iNumValues;
			m_RepeatType = repeatType;
			
			if (m_RepeatType == RepeatType.Shuffle)
			{
				m_RepeatArray = new int[m_iNumValues];
				InitShuffleArray();
			}

			if (m_RepeatType == RepeatType.OrderedFromRandom)
				m_iCounter = m_Rnd.Next(m_iNumValues);
			else
				m_iCounter = 0;
		}

		private void InitShuffleArray()
		{
			for (int k = 0; k < m_iNumValues; k++)
			{
				m_RepeatArray[k] = k;
			}
			
			// Every position is swapped with a randomly chosen position anywhere in the array.
			for (int k = 0; k < m_iNumValues; k++)
			{
				int iOut = m_Rnd.Next(m_iNumValues);
				HELPGENERIC.Swap<int>(ref m_RepeatArray[k], ref m_RepeatArray[iOut]);
			}
		}

		public int GetNext()
		{
			switch (m_RepeatType)
			{
				case RepeatType.Ordered:
				case RepeatType.OrderedFromRandom:
					int iReturnNumber = m_iCounter++;
					
					if (m_iCounter >= m_iNumValues)
						m_iCounter = 0;
					
					return iReturnNumber;
				case RepeatType.Shuffle:
					// With a single value, the reshuffle loop below could not end, because the
					// first entry would always equal the last.
					if (m_iNumValues == 1) return 0;
					
					int iCurrentNumber = m_RepeatArray[m_iCounter++];
					if (m_iCounter >= m_iNumValues)
					{
						// iLast is the value just returned. The array is reshuffled until it no
						// longer starts with that value, so the join between passes does not
						// repeat.
						int iLast = m_RepeatArray[m_RepeatArray.Length - 1];
						do
						{
							InitShuffleArray();
						} while (m_RepeatArray[0] == iLast);

						m_iCounter = 0;
					}
					
					return iCurrentNumber;
				case RepeatType.Random:
					return m_Rnd.Next(m_iNumValues);
				case RepeatType.RandomNoImmediateRepeats:
					// One value returns at once, because the redraw loop below needs at least two
					// values to find one that differs from the last.
					if (m_iNumValues == 1) return 0;
					
					int iTempLastValue;
					while (true)
					{
						iTempLastValue = m_Rnd.Next(m_iNumValues);
						if (iTempLastValue != m_iLastValue)
						{
							m_iLastValue = iTempLastValue;
							break;
						}
					}
					
					return m_iLastValue;
			}
			return 0;
		}
	}
}
