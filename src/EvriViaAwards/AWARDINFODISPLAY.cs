/*
 * Holds the textures, spacing, font, colours and label that
 * AwardNotification.DrawAwardNotification reads when laying out a pop-up. Every value is fixed at
 * construction through private setters and exposed only through getters, so the copy a
 * notification holds never changes under it. The notification drawing reads TexBG, BorderBitmap,
 * BitmapOffset, BorderText, Font and AwardTerm. The check, padlock and selection textures and the
 * two colours are stored the same way but are not read by that drawing.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using EvriVia.Helpers;

namespace EvriVia.Awards
{
   public struct AWARDINFODISPLAY
   {
      /// <summary>
      /// Page background texture
      /// </summary>
      private Texture2D m_texBG;

      private Texture2D m_texChecked;

      private Texture2D m_texUnchecked;

      private Texture2D m_texPadlock;

      /// <summary>
      /// Selection bitmap
      /// </summary>
      private Texture2D m_texSelection;

      /// <summary>
      /// Border for the bitmap inside the box
      /// </summary>
      private float m_fBorderBitmap;

      /// <summary>
      /// Offset for the bitmap position due to supplmentary words
      /// </summary>
      private float m_fBitmapOffset;

      /// <summary>
      /// Border for the text
      /// </summary>
      private Vector2 m_vBorderText;

      /// <summary>
      /// Font to use
      /// </summary>
      private eFonts m_Font;

      /// <summary>
      /// Colour if unlocked
      /// </summary>
      private Color m_vColorObtained;

      /// <summary>
      /// Colour if locked
      /// </summary>
      private Color m_vColorUnobtained;

      /// <summary>
      /// Either 'Achievements' or 'Awards'
      /// </summary>
      private string m_szAwardTerm;

      //==================================================

      /// <summary>
      /// Constructor
      /// </summary>
      public AWARDINFODISPLAY(Texture2D texBG,
         Texture2D texChecked,
         Texture2D texUnchecked,
         Texture2D padlock,
         Texture2D selection,

         float fBorderBitmap,
         float fBitmapOffset,

         Vector2 vBorderText,

         eFonts font,

         Color colorObtained,
         Color colorUnobtained,

         string awardTerm)
         : this()
      {
         // Chaining to this() above zero-fills all fields so these private setters can be called;
         // each setter just stores its argument with no checks, so null textures or a null term
         // are kept as given.
         SetTexBG(texBG);
         SetTexChecked(texChecked);
         SetTexUnchecked(texUnchecked);
         SetPadlock(padlock);
         SetSelection(selection);

         SetBorderBitmap(fBorderBitmap);
         SetBitmapOffset(fBitmapOffset);

         SetBorderText(vBorderText);

         SetFont(font);

         SetColorObtained(colorObtained);
         SetColorUnobtained(colorUnobtained);

         SetAwardTerm(awardTerm);
        


      }

      //==================================================

      #region Accessors

      public Texture2D TexBG
      {
         get { return m_texBG; }
      }
      private void SetTexBG(Texture2D tex)
      {
         m_texBG = tex;
      }


      public Texture2D TexChecked
      {
         get { return m_texChecked; }
      }
      private void SetTexChecked(Texture2D tex)
      {
         m_texChecked = tex;
      }


      public Texture2D TexUnchecked
      {
         get { return m_texUnchecked; }
      }
      private void SetTexUnchecked(Texture2D tex)
      {
         m_texUnchecked = tex;
      }

      public Texture2D Padlock
      {
         get { return m_texPadlock; }
      }
      private void SetPadlock(Texture2D tex)
      {
         m_texPadlock = tex;
      }

      public Texture2D Selection
      {
         get { return m_texSelection; }
      }
      private void SetSelection(Texture2D tex)
      {
         m_texSelection = tex;
      }

      //--

      public float BorderBitmap
      {
         // The drawing subtracts this twice from the pop-up height to size the icon and once from
         // the width left for text; with a 400-wide, 100-high box and 10 here, the icon is 80 high
         // and the text area 290 wide.
         get { return m_fBorderBitmap; }
      }
      private void SetBorderBitmap(float fBorder)
      {
         m_fBorderBitmap = fBorder;
      }

      public float BitmapOffset
      {
         // Added only to the icon's centre X; the text area does not move with it.
         get { return m_fBitmapOffset; }
      }
      private void SetBitmapOffset(float fOffset)
      {
         m_fBitmapOffset = fOffset;
      }

      public Vector2 BorderText
      {
         // The notification drawing reads only Y: text starts Y below the top, and the two line
         // heights share the box height minus 2*Y.
         get { return m_vBorderText; }
      }
      private void SetBorderText(Vector2 vBorder)
      {
         m_vBorderText = vBorder;
      }

      public eFonts Font
      {
         // One font serves both the term line and the award-name line.
         get { return m_Font; }
      }
      private void SetFont(eFonts font)
      {
         m_Font = font;
      }

      public Color ColorObtained
      {
         get { return m_vColorObtained; }
      }
      private void SetColorObtained(Color vColor)
      {
         m_vColorObtained = vColor;
      }

      public Color ColorUnobtained
      {
         get { return m_vColorUnobtained; }
      }
      private void SetColorUnobtained(Color vColor)
      {
         m_vColorUnobtained = vColor;
      }

      public string AwardTerm
      {
         // Drawn as the first, smaller line of a pop-up, followed by ": ".
         get { return m_szAwardTerm; }
      }
      private void SetAwardTerm(string szTerm)
      {
         m_szAwardTerm = szTerm;
      }


      #endregion
   }
}
