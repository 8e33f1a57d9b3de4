/*
 * Holds the fixed timing and direction for an award pop-up. AwardNotification builds a
 * DurationTimer from TransitionTime for both the slide-in and the slide-out, builds one from
 * HoldTime for the phase in between, and reads Direction to choose the edge it slides across.
 */
using Microsoft.Xna.Framework;

namespace EvriVia.Awards
{
   public struct AWARDINFOANIMATION
   {
      private AwardSlideDirection m_Direction;
      private int m_iTransitionTime;
      private int m_iHoldTime;

      //==================================================

      /// <summary>
      /// Constructor
      /// </summary>
      public AWARDINFOANIMATION(AwardSlideDirection direction,
         int iTransitionTime,
         int iHoldTime)
         : this()
      {
         // Chaining to this() zero-fills every field first, which C# requires before a struct
         // constructor may call the private setters.
         SetDirection(direction);
         SetTransitionTime(iTransitionTime);
         SetHoldTime(iHoldTime);
      }

      //==================================================

      #region Accessors

      public AwardSlideDirection Direction
      {
         get { return m_Direction; }
      }

      private void SetDirection(AwardSlideDirection direction)
      {
         m_Direction = direction;
      }

      /// <summary>
      /// Time to slide in/out
      /// </summary>
      public int TransitionTime
      {
         get { return m_iTransitionTime; }
      }
      private void SetTransitionTime(int iTime)
      {
         m_iTransitionTime = iTime;
      }

      public int HoldTime
      {
         get { return m_iHoldTime; }
      }
      private void SetHoldTime(int iHold)
      {
         m_iHoldTime = iHold;
      }
      #endregion
   }
}
