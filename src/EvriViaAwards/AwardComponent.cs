/*
 * Records which awards are obtained, saves that state through an async save device, and shows a
 * sliding pop-up for each newly obtained award. SetAward marks an award, saves it and queues an
 * AwardNotification. Update advances the single current notification and, once it finishes, takes
 * the next one in arrival order, while Draw renders only the current one. Award indices are shared
 * between the AWARDDESC array and the storage slots, because the storage is built from the award
 * names in array order.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using EasyStorage;
using EvriVia.Helpers;
using EvriVia.PureHelpers;
using SpriteBatch = Microsoft.Xna.Framework.Graphics.SpriteBatch;


namespace EvriVia.Awards
{
   /// <summary>
   /// Data file
   /// Awards unlocked/accessible per trial, etc...
   /// </summary>
   public class AwardComponent : DrawableGameComponent
   {
      private IAsyncSaveDevice m_SaveDevice;
      /// <summary>
      /// Indexed the same way as the stored states; every public index-based method reads both with
      /// the same index.
      /// </summary>
      private readonly AWARDDESC[] m_AwardInfo;
      private readonly AWARDINFODISPLAY m_DisplayInfo;
      private readonly AWARDINFOANIMATION m_AnimationInfo;
      private readonly FloatRect m_Bounds;

      /// <summary>
      /// Invoked from SetAward as soon as an award is newly obtained, before its pop-up is queued;
      /// may be null.
      /// </summary>
      private readonly AwardNotificationDelegate m_AwardInitialNotification;

      /// <summary>
      /// Invoked from PopNotification when a queued pop-up becomes current, which can be many
      /// frames after the initial callback; may be null.
      /// </summary>
      private readonly AwardNotificationDelegate m_AwardDisplayingNotification;

      //--------------------------------------------------
      // Storage stuff.....

      private readonly SpriteBatch m_SpriteBatch;

      /// <summary>
      /// Storage
      /// </summary>
      private StorageAwards m_StorageAwards;

      // --
      // Notifying...


      /// <summary>
      /// List of awards
      /// </summary>
      private Queue<AwardNotification> m_Queue = new Queue<AwardNotification>();


      /// <summary>
      /// Current Notification
      /// </summary>
      private AwardNotification m_Notification;
      //--------------------------------------------------


      //==================================================
      /// <summary>
      /// Constructor
      /// </summary>
      public AwardComponent(
         Game game,
         AWARDDESC[] awardDescs,
         AWARDINFODISPLAY displayInfo,
         AWARDINFOANIMATION animationInfo,
         FloatRect frRect,
         AwardNotificationDelegate callbackInitial,
         AwardNotificationDelegate callbackDisplaying,
         DelegateUserWarning storageUserWarningCallback,
         IAsyncSaveDevice storageDevice,
         string szContainerName,
         string szFileNameBase)
         : base(game)
      {
         m_AwardInfo = awardDescs;
         m_DisplayInfo = displayInfo;
         m_AnimationInfo = animationInfo;
         m_Bounds = frRect;
         m_AwardInitialNotification = callbackInitial;
         m_AwardDisplayingNotification = callbackDisplaying;

         m_SpriteBatch = new SpriteBatch(game.GraphicsDevice);
         
         m_SaveDevice = storageDevice;
         m_StorageAwards = new StorageAwards(
            szContainerName,
            szFileNameBase,
            CreateFileDesc(m_AwardInfo),
            storageUserWarningCallback);
         // Loads saved states through the device passed in; every later save uses the same device.
         m_StorageAwards.Load(m_SaveDevice);

         // The component adds itself to the game's component list, so its Update and Draw run each
         // frame without the caller registering it.
         this.Game.Components.Add(this);
      }

      //==================================================

      /// <summary>
      /// Clear all awards and save
      /// </summary>
      public void ClearAwards()
      {
         // Only the stored states are reset; a pop-up already queued or showing still plays out.
         m_StorageAwards.SetDefaults();
         m_StorageAwards.Save(m_SaveDevice);
      }

      //==================================================

      /// <summary>
      /// Set an award...
      /// </summary>
      /// <param name="iIndex"></param>
      public void SetAward(int iIndex)
      {
         // Reading the old state first means a call for an award already obtained does nothing
         // beyond the assignment: no save, no callback and no pop-up.
         bool bNotify = !m_StorageAwards.AwardStates[iIndex];

         m_StorageAwards.AwardStates[iIndex] = true;

         // okay it wasn't previously set... display :)
         if (bNotify)
         {
            // Saving happens only on the first unlock, before the pop-up is built and queued.
            this.SaveAwards();

            AWARDDESC desc = m_AwardInfo[iIndex];
            AwardNotification notification = new AwardNotification(desc, iIndex, m_DisplayInfo, m_AnimationInfo,
               m_Bounds);
            if (m_AwardInitialNotification != null)
               m_AwardInitialNotification(desc, iIndex);
            m_Queue.Enqueue(notification);
         }
      }

      //==================================================

      public bool IsAwardObtained(int iIndex)
      {
         return m_StorageAwards.AwardStates[iIndex];
      }

      //==================================================

      public AWARDDESCSTATE GetAwardDescState(int iIndex)
      {
         bool bResult = m_StorageAwards.AwardStates[iIndex];
         return new AWARDDESCSTATE(m_AwardInfo[iIndex], bResult);
      }

      //==================================================

      public AWARDDESCSTATE[] GetAwardDescStates()
      {
         // One entry per award definition, in the same order, each pairing the definition with its
         // stored flag.
         AWARDDESCSTATE[] states = new AWARDDESCSTATE[m_AwardInfo.Length];
         
         for (int i = 0; i < states.Length; ++i)
         {
            bool bResult = m_StorageAwards.AwardStates[i];
            states[i] = new AWARDDESCSTATE(m_AwardInfo[i], bResult);
         }

         return states;
      }

      //==================================================

      private void SaveAwards()
      {
         m_StorageAwards.Save(m_SaveDevice);
      }

      //==================================================

      /// <summary>
      /// create the list of names
      /// </summary>
      private static List<string> CreateFileDesc(AWARDDESC[] awardDescs)
      {
         // Names go in array order so that storage slot i belongs to m_AwardInfo[i].
         List<string> list = new List<string>(awardDescs.Length);

         foreach (var desc in awardDescs)
         {
            list.Add(desc.Name);
         }

         return list;
      }

      //==================================================

      /// <summary>
      /// Get an award by name
      /// </summary>
      private AWARDDESC GetAwardDesc(string szName)
      {
         foreach (var desc in m_AwardInfo)
         {
            // Returns the first matching entry; with no match the result is default(AWARDDESC),
            // whose Name and Textures are null.
            if (HELPGENERIC.StringsAreIdenticalI(szName, desc.Name))
               return desc;
         }

         return default(AWARDDESC);
      }

      //==================================================

      //==================================================

      /// <summary>
      /// Update the current notification
      /// </summary>
      public override void Update(GameTime gameTime)
      {
         base.Update(gameTime);

         if (m_Notification != null)
         {
            m_Notification.Update(gameTime.ElapsedGameTime);

            // A finished notification is dropped here, and PopNotification below may take the next
            // one in the same frame; that one draws nothing until its first Update sets
            // m_bRequestsDrawn.
            if (m_Notification.State == AwardNotificationState.Finished)
               m_Notification = null;
         }

         PopNotification();
      }

      //==================================================

      private void PopNotification()
      {
         // Only one notification is current at a time; the rest wait in the order SetAward queued
         // them.
         if (m_Queue.Count > 0 && m_Notification == null)
         {
            m_Notification = m_Queue.Dequeue();

            if (m_AwardDisplayingNotification != null)
               m_AwardDisplayingNotification(m_Notification.Desc, m_Notification.AwardIndex);
         }
      }

      //==================================================

      /// <summary>
      /// Draw the current notification
      /// </summary>
      public override void Draw(GameTime gameTime)
      {
         base.Draw(gameTime);

         // The batch is begun and ended every frame even when nothing is showing; NonPremultiplied
         // blending lets the alpha in the white tint fade straight-alpha textures.
         m_SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
         if (m_Notification != null)
         {
            m_Notification.Draw(m_SpriteBatch);
         }
         m_SpriteBatch.End();
      }

   }
}
