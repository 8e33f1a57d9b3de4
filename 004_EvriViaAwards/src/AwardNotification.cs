using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using EvriVia.Animation;
using EvriVia.Helpers;

namespace EvriVia.Awards
{
   // -- Draws a notification for an award

   public class AwardNotification
   {

      private AWARDDESC m_Desc;
      private int m_DescIndex;

      private readonly int m_iAwardIndex;


      private AWARDINFODISPLAY m_DisplayInfo;

      private AWARDINFOANIMATION m_AnimationInfo;

      private FloatRect m_Bounds;

      private AwardNotificationState m_State;

      private AwardSlideAnimation m_animNotification;

      private TimeSpan m_elapsedTime;


      //==================================================

      /// <summary>
      /// Constructor
      /// </summary>
      public AwardNotification(AWARDDESC desc, int iIndex, AWARDINFODISPLAY display,
         AWARDINFOANIMATION animation, FloatRect bounds)
      {
         m_Desc = desc;
         m_DescIndex = iIndex;

         m_iAwardIndex = iIndex;
         m_DisplayInfo = display;
         m_AnimationInfo = animation;
         m_Bounds = bounds;

         m_State = AwardNotificationState.SlidingIn;

         // The slide always uses the inactive texture, so the description must have at least one
         // texture loaded or this throws.
         m_animNotification = new AwardSlideAnimation(
            m_AnimationInfo.Direction,
            m_Desc.InactiveTexture,
            m_Bounds,
            m_AnimationInfo.TransitionTime);
         // Starts at once, so the slide-in clock runs from the first Update after this
         // notification is dequeued.
         m_animNotification.Start();
      }

      //==================================================




      //==================================================

      /// <summary>
      /// We were built so draw us
      /// </summary>
      public void Draw(SpriteBatch batch)
      {
         PopulateBatch(batch);
      }

      //==================================================

      /// <summary>
      /// Get the bitmap and position
      /// </summary>
      private void PopulateBatch(SpriteBatch batch)
      {
         m_animNotification.Draw(batch);
      }
      //==================================================

      /// <summary>
      /// Update ourself
      /// </summary>
      public void Update(TimeSpan dt)
      {
         switch (m_State)
         {
            case AwardNotificationState.SlidingIn:
            {
               m_animNotification.Update(dt);

               if (m_animNotification.Finished)
               {
                  m_State = AwardNotificationState.Holding;
                  // The hold timer starts at zero only when the slide-in ends, so slide time does
                  // not count toward HoldTime.
                  m_elapsedTime = new TimeSpan(0);
               }
            }
               break;


            case AwardNotificationState.Holding:
            {
               m_elapsedTime += dt;

               // HoldTime is in milliseconds and the test is strict; with HoldTime 2000 the
               // slide-out starts on the first frame after more than 2000 ms in total.
               if (m_elapsedTime.TotalMilliseconds > m_AnimationInfo.HoldTime)
               {
                  m_State = AwardNotificationState.SlidingOut;
                  // The same animation object is reversed for the slide-out, so Finished must be
                  // false again after TransitionOut or this step would end at once.
                  m_animNotification.TransitionOut();
               }
               break;
            }

            case AwardNotificationState.SlidingOut:
            {
               m_animNotification.Update(dt);

               if (m_animNotification.Finished)
               {
                  m_State = AwardNotificationState.Finished;
               }
            }
               break;

            // Finished needs no update; AwardComponent drops the notification once it sees this
            // state.
            default:
               break;
         }
      }

      //==================================================

      //==================================================

      #region Accessors

      public AWARDDESC Desc
      {
         get { return m_Desc; }
      }

      public int AwardIndex
      {
         get { return m_DescIndex; }
      }

      public AwardNotificationState State
      {
         get { return m_State; }
      }

      #endregion
   }

   //==================================================


}
