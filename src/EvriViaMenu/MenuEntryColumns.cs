using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using EvriVia.Graphics;


namespace EvriVia.Menu
{
	/// <summary>
	/// this is a menu entry class for other classes such as but no limited to CCardListMenuScreen.
	/// It displays the tab-separated parts of its text in different columns.
	/// </summary>
	public class MenuEntryColumns : MenuEntry
	{
        /// <summary>
		/// 'positions' are x-coordinates given by AddColumn/AddColumns and are used in Draw
		/// Note that positions cannot be changed once they have been added.
		/// </summary>
		List<CPositonInfo>	positions;
        /// <summary>
        /// Holds the text that mszText was last split from, so the split only happens again after
        /// the text changes.
        /// </summary>
        string cachedText;
        string[] mszText;

        /// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="szTitle">Text that will be displayed for this menu entry.</param>
		public MenuEntryColumns(string szTitle)
			: base(szTitle)
		{
			positions = new List<CPositonInfo>();
            mszText = null;
            cachedText = null;
		}

        /// <summary>
        /// Call this as many times as required to define the menu, one column at a time in left-to-right
        /// order with x-coordinates and alignment type.
        /// Note that you must have at least one column.
        /// </summary>
        /// <param name="fXCoordinate"></param>
        /// <param name="align"></param>
        public void AddColumn(float fXCoordinate, eAlignHoriz align)
        {
            CPositonInfo pos = new CPositonInfo(fXCoordinate, align);

            positions.Add(pos);
        }


        public void AddColumns(float[] fXCoordinate, eAlignHoriz[] align)
        {
            // The align array must be at least as long as fXCoordinate; only fXCoordinate's length
            // sets how many columns are added.
            for (int i = 0; i < fXCoordinate.Length; ++i)
                AddColumn(fXCoordinate[i], align[i]);
        }
        public void SetSpecificColor(Color? p_SpecificColor)
        {
            m_SpecificColor = p_SpecificColor;

        }


		/// <summary>
		/// Queries how wide the entry is, in pixels.
		/// </summary>
		public override float TextWidth()
		{
            // The entry always claims the full logical screen width, since its columns are placed
            // at fixed x positions rather than by the width of its text.
            return VirtualScreen.Screen.LogicalScreenDims.X;
		}

		/// <summary>
		/// Draws a menu entry.
		/// </summary>
        public override void Draw(ScreenManager screenManager, EvriVia.Helpers.FloatRect frArea, Vector2 position, Color p_color, float fTotalAlpha, eAlignHoriz p_just, bool isSelected, bool bEnlargeSelected, Texture2D texInc, Texture2D texDec, float fIncDecSpread)
		{
			SpriteBatch		spriteBatch = screenManager.SpriteBatch;

            // split the column texts on the tab characters
            if (cachedText != this.text)
            {
                // Splitting "Name\tCost\tType" gives three parts, drawn at columns 0, 1 and 2 in
                // that order.
                mszText = this.text.Split('\t');
                cachedText = this.text;
            }

            SpriteFont SFont;
            Color color;
            float fCurrentTextHeight;
            eAlignHoriz Just;
            GetTextProperties(ref position, ref p_color, fTotalAlpha, p_just, isSelected,
                              bEnlargeSelected, out color, out fCurrentTextHeight, out Just);
            SFont = CTextManager.textManager.GetSpritefontFromEnum(FontMenuEntryTextForAllEntries);
            for (int i = 0; i < mszText.Length; ++i)
            {
                // Each tab-separated part needs a column already added here, so the text must hold
                // no more parts than there are columns; extra columns are simply left unused.
                CPositonInfo pos = positions[i];
                // The x position comes from the column, while the y position set up by
                // GetTextProperties is kept for every column.
                position.X = pos.MinX;

                // This writes the cleaned part back into mszText, so the cached parts stay cleaned
                // until the text changes and is split again.
                CleanText(ref mszText[i], SFont); // strip "unwanted" characters
                CTextManager.textManager.DrawString(spriteBatch, FontMenuEntryTextForAllEntries, mszText[i], position, color, fCurrentTextHeight,
                                        positions[i].Align, eAlignVert.Center, false);
            }
            if (isSelected)
            {
                DrawHelpText(spriteBatch, frArea, FontMenuEntryHelpText, helptext, fTotalAlpha, false);
            }
		}
    }
}
