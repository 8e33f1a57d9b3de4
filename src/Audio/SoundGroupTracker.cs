/*
 * Turns a play type into a sequence of indices into a sound group's list, one per GetNext call. It
 * copies the group's count when built, so it must be rebuilt whenever the group grows. Ordered
 * types step through the indices and wrap around, the Random types draw with Random, and Shuffle
 * plays a random permutation and reshuffles at the end of each round.
 */
using System;

namespace EvriVia.Audio
{
   public class SoundGroupTracker
   {
      private SoundGroupPlayType m_playType;
      private int m_iCurrentIndex;
      private int[]  m_shuffledIndexList;
      /// <summary>
      /// -1 matches no index, so the first draw in RandomNoImmediateRepeats is always accepted.
      /// </summary>
      private int m_iLastRandomIndex = -1;
      private readonly Random m_random = new Random();
      private readonly int m_nCount;

      public SoundGroupTracker(SoundGroup soundGroup, SoundGroupPlayType SoundGroupPlayType)
      {   
         m_nCount = soundGroup.Count;
         m_playType = SoundGroupPlayType;
         
         if (m_playType == SoundGroupPlayType.Shuffle)
         {
            m_shuffledIndexList = new int[m_nCount];
            CreateShuffledIndexList();
         }

         if (m_playType == SoundGroupPlayType.OrderedFromRandom)
         {
             // OrderedFromRandom differs from Ordered only in this random starting index.
             m_iCurrentIndex = m_random.Next(m_nCount);
         }
         else
         {
             m_iCurrentIndex = 0;
         }
      }

      private void CreateShuffledIndexList()
      {
          for (int i = 0; i < m_nCount; i++)
          {
              m_shuffledIndexList[i] = i;
          }
         // Swaps each slot with a random one at or after it, so every order is equally likely.
         for( int i=0; i< m_nCount; i++ )
         {
             int j = m_random.Next(i, m_nCount);
             RandomSource.Swap(ref m_shuffledIndexList[ i], ref m_shuffledIndexList[ j ] );
         }
      }

      public int GetNext()
      {
         switch (m_playType)
         {
             case SoundGroupPlayType.Ordered:
             case SoundGroupPlayType.OrderedFromRandom:
             {
                 int iTemp = m_iCurrentIndex;
                 // With 3 sounds and a start at 2, the calls return 2, then 0, 1, 2 and so on.
                 if( ++m_iCurrentIndex >= m_nCount) m_iCurrentIndex = 0;
                 return iTemp;
             }
             case SoundGroupPlayType.Shuffle:
             {
                 if (m_nCount == 1) return 0;
                 int iTemp = m_shuffledIndexList[m_iCurrentIndex];
                 if (++m_iCurrentIndex >= m_nCount)
                 {
                     // The index played last in the finished round is kept, and reshuffling
                     // repeats until the new round does not start with it, so no sound plays twice
                     // in a row across rounds. With one sound this loop could never end, hence the
                     // early return.
                     int iPreviousLast = m_shuffledIndexList[m_shuffledIndexList.Length - 1];
                     do
                     {
                         CreateShuffledIndexList();
                     } while (m_shuffledIndexList[0] == iPreviousLast);
                     m_iCurrentIndex = 0;
                 }
                 return iTemp;
             }
             case SoundGroupPlayType.Random:
             {
                return m_random.Next(m_nCount); 
             }
             case SoundGroupPlayType.RandomNoImmediateRepeats:
             {
                 if (m_nCount == 1) return 0;
                 int iNext;
                 do
                 {
                     iNext = m_random.Next(m_nCount);
                 } while (iNext == m_iLastRandomIndex);
                 m_iLastRandomIndex = iNext;
                 return m_iLastRandomIndex;
             }
             default:
                 return 0;
         }        
      }
   }
}
