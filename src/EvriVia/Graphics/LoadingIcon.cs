/*
 * Draws a rotating icon under two title lines and an optional percentage line. The text block is
 * stacked from the top and centred vertically on the icon position. Icon and text fade in together
 * through a DurationTimer of 200 that only advances when Update is called. Update first runs the
 * inherited update; the Rotation passed to the sprite draw is the inherited property. A percentage
 * of 0 hides the percentage line and takes its height out of the block.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using EvriVia.PureHelpers;
using EvriVia.Helpers;

namespace EvriVia.Graphics
{
	public class LoadingIcon : DrawableObject
	{
		public LoadingIcon(
			Texture2D texIcon,
			Vector2 vPos,
			float fIconHeight,
			string szTitle1,
			float fTitleHeight1,
			string szTitle2,
			float fTitleHeight2,
			float fPercentageHeight,
            float fRotationVelocity)
		{
			m_vPosition = vPos;
            RotationVelocity = fRotationVelocity;

			m_texIcon = texIcon;
			m_fIconHeight = fIconHeight;

			m_szTitle1 = szTitle1;
			m_fTitle1Hight = fTitleHeight1;

			m_szTitle2 = szTitle2;
			m_fTitle2Hight = fTitleHeight2;

			m_fPercentageHeight = fPercentageHeight;

            // Created in the constructor but advanced only by Update, so the fade starts at the
            // first Update, not at construction.
            m_transIn = new DurationTimer(200);
		}

		/// <summary>
		/// Not clamped. Any nonzero value, even a negative one, shows the line.
		/// </summary>
		public int Percentage
		{
			set { m_iPercentage = value; }
			get { return m_iPercentage; }
		}

		#region Virtual Methods

		public override void Update(TimeSpan tsElapsed)
		{
			base.Update(tsElapsed);

			m_transIn.UpdateElapsed(tsElapsed);
		}

		public override void Draw(SpriteBatch spriteBatch, float fAlpha)
		{
			base.Draw(spriteBatch);

			// The caller's alpha is scaled by the fade-in timer's LerpValue, and one colour is
			// used for the icon and every text line.
			float fAlphaLerp = fAlpha * m_transIn.LerpValue;
			Color color = HELPXNA.ApplyAlphaToColor(Color.White, fAlphaLerp);

			HELPSPRITE.DrawSpriteH(
				spriteBatch,
				m_texIcon,
				m_fIconHeight,
				m_vPosition,
				Rotation,
				SpriteEffects.None,
				color);

			// Percentage height
			float fPercentageHeight = 0;
			// Example: titles 40 and 30 high, percentage 20, Y = 300. The total is 90, so title 1
			// starts at 255, title 2 at 295 and the percentage at 325. With Percentage 0 the total
			// is 70, and the titles start at 265 and 305.
			if (Percentage != 0)
				fPercentageHeight = m_fPercentageHeight;

			// Text heights
			float fTotalTextHeight = m_fTitle1Hight + m_fTitle2Hight + fPercentageHeight;

			// Text positions
			Vector2 vTextPositionTitle1 = new Vector2(
				m_vPosition.X,
				(m_vPosition.Y - (fTotalTextHeight / 2.0f)));

			Vector2 vTextPositionTitle2 = new Vector2(
				m_vPosition.X,
				(m_vPosition.Y - (fTotalTextHeight / 2.0f)) + m_fTitle1Hight);

			Vector2 vTextPositionPercentage = new Vector2(
				m_vPosition.X,
				(m_vPosition.Y - (fTotalTextHeight / 2.0f)) + m_fTitle1Hight + m_fTitle2Hight);

			// Percentage string
			String szPercentage = Percentage.ToString() + '%';

			CTextManager.textManager.DrawString(spriteBatch, eFonts.Miramonte_Bold,
				m_szTitle1,
				vTextPositionTitle1,
				color,
				m_fTitle1Hight,
				eAlignHoriz.Center,
				eAlignVert.Top,
				false);

			CTextManager.textManager.DrawString(spriteBatch, eFonts.Miramonte_Bold,
				m_szTitle2,
				vTextPositionTitle2,
				color,
				m_fTitle2Hight,
				eAlignHoriz.Center,
				eAlignVert.Top,
				false);

			if (Percentage != 0)
			{
				CTextManager.textManager.DrawString(spriteBatch, eFonts.Miramonte_Bold,
					szPercentage,
					vTextPositionPercentage,
					color,
					fPercentageHeight,
					eAlignHoriz.Center,
					eAlignVert.Top,
					false);
			}
		}
		#endregion

		#region Data
		private Texture2D m_texIcon;
		private float m_fIconHeight;

		private string m_szTitle1;
		private float m_fTitle1Hight;

		private string m_szTitle2;
		private float m_fTitle2Hight;

		private float m_fPercentageHeight;

		private DurationTimer m_transIn;
		private int m_iPercentage;
		#endregion
	}
}
