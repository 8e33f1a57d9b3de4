using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

#if XNA
using Texture2D = Microsoft.Xna.Framework.Graphics.Texture2D;
#endif


namespace EvriVia.Awards
{
   public struct AWARDDESC
   {
      private string m_Name;
      private string m_Desc;

      private string m_RewardName;
      private string m_RewardDesc;
      private bool m_bRewardVisible;

      private int m_iPoints;

      private bool m_bAvailableInTrial;

      private bool m_bAutoEnable;

      private Texture2D[] m_Textures;

      //==================================================

      /// <summary>
      /// Constructor
      /// </summary>
      public AWARDDESC(string szName, string szDesc,
         string szRewardName, string szRewardDesc,
         bool bRewardVisible,
         int iPoints,
         bool bAvailableInTrial,
         bool bAutoEnable,
         Texture2D[] tex)
         : this()
      {
         SetName(szName);
         SetDesc(szDesc);
         SetRewardName(szRewardName);
         SetRewardDesc(szRewardDesc);
         SetRewardVisible(bRewardVisible);
         SetPoints(iPoints);
         SetAvailableInTrial(bAvailableInTrial);
         SetAutoEnable(bAutoEnable);
         SetTextures(tex);
      }


      /// <summary>
      /// Constructor
      /// </summary>
      public AWARDDESC(string szName, string szDesc,
         string szRewardName, string szRewardDesc,
         bool bRewardVisible,
         int iPoints,
         bool bAvailableInTrial,
         bool bAutoEnable,
         ContentManager content, string szTexturePathBase)
         : this()
      {
         SetName(szName);
         SetDesc(szDesc);
         SetRewardName(szRewardName);
         SetRewardDesc(szRewardDesc);
         SetRewardVisible(bRewardVisible);
         SetPoints(iPoints);
         SetAvailableInTrial(bAvailableInTrial);
         SetAutoEnable(bAutoEnable);

         SetTextures(new Texture2D[2]);
         for (int i = 0; i < 2; ++i)
         {
            Textures[i] = content.Load<Texture2D>(szTexturePathBase + i.ToString());
         }
      }

      //==================================================

      //==================================================

      #region Accessors
      public string Name
      {
         get { return m_Name; }
      }
      private void SetName(string szName)
      {
         m_Name = szName;
      }


      public string Desc
      {
         get { return m_Desc; }
      }
      private void SetDesc(string szDesc)
      {
         m_Desc = szDesc;
      }

      public string RewardName
      {
         get { return m_RewardName; }
      }
      private void SetRewardName(string szReward)
      {
         m_RewardName = szReward;
      }

      public string RewardDesc
      {
         get { return m_RewardDesc; }
      }
      private void SetRewardDesc(string szDesc)
      {
         m_RewardDesc = szDesc;
      }

      public bool RewardVisible
      {
         get { return m_bRewardVisible; }
      }
      private void SetRewardVisible(bool bVisible)
      {
         m_bRewardVisible = bVisible;
      }

      public int Points
      {
         get { return m_iPoints; }
      }
      private void SetPoints(int iPoints)
      {
         m_iPoints = iPoints;
      }

      public bool AvailableInTrial
      {
         get { return m_bAvailableInTrial; }
      }
      private void SetAvailableInTrial(bool bAvail)
      {
         m_bAvailableInTrial = bAvail;
      }

      public bool AutoEnable
      {
         get { return m_bAutoEnable; }
      }
      private void SetAutoEnable(bool bAuto)
      {
         m_bAutoEnable = bAuto;
      }

      public Texture2D[] Textures
      {
         get { return m_Textures; }
      }
      private void SetTextures(Texture2D[] texs)
      {
         m_Textures = texs;
      }

      public Texture2D InactiveTexture
      {
         get { return Textures[0]; }
      }

      public Texture2D ActiveTexture
      {
         get { return Textures[1]; }
      }
      #endregion
   }


   public struct AWARDDESCSTATE
   {
      private readonly AWARDDESC m_Desc;

      /// <summary>
      /// Is it obtained or not...
      /// </summary>
      private readonly bool m_bObtained;

      //==================================================

      /// <summary>
      /// Constructor
      /// </summary>
      public AWARDDESCSTATE(AWARDDESC desc, bool bObtained)
      {
         m_Desc = desc;
         m_bObtained = bObtained;
      }

      //==================================================

      //==================================================

      #region Accessors

      public AWARDDESC Desc
      {
         get { return m_Desc; }
      }

      public bool Obtained
      {
         get { return m_bObtained; }
      }
      #endregion
   }

}
