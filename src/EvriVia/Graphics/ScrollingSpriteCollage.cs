/*
 * Fills the logical screen with rows of sprites that scroll sideways forever. Several copies of
 * one grid of texture sets are laid side by side. Init sizes the rows to fit between the top and
 * bottom margins and creates one FrameTable per copy. Update advances a scroll offset, and when
 * the offset passes a full cycle width it shifts the offset back by one cycle and rotates the
 * FrameTable array, so the visible picture stays continuous. Draw walks every grid cell across all
 * copies and draws only the cells near the screen, reading each cell's texture set index from its
 * copy's FrameTable.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Vector2 = Microsoft.Xna.Framework.Vector2;
using EvriVia.Helpers;

namespace EvriVia.Graphics
{
    public class ScrollingSpriteCollage
    {
        #region Member Variables
        /// <summary>
        /// Shared by every copy. Values from FrameTable.Indices index into this array.
        /// </summary>
        TEXSET[] texSet;

        int iNumSpritesToDraw;
        int iNumSets;
        int iNumRowsToDraw;

        float fTopAndBottomMargin;
        float fSpriteSpacing;

        int iNumMarginRows;
        int iNumSpritesPerRow;
        float fSpriteHeight;
        float fSpriteWidth;
        /// <summary>
        /// Horizontal distance covered by one copy of the grid, including the spacing after each
        /// sprite. It is the amount by which Update wraps the scroll offset.
        /// </summary>
        float fCycleWidth;

        bool bRandomize;

        float fScrollSpeed;
        /// <summary>
        /// Kept between -fCycleWidth and 0 by Update. Draw adds it to the X start of every row.
        /// </summary>
        float fScrollCounter;
        #endregion
        #region Constructor/Destructor
        /// <summary>
        /// Wraps plain textures as background-only TEXSET entries, with FG null, so Draw draws a
        /// single layer for each of them.
        /// </summary>
        public ScrollingSpriteCollage(Texture2D[] p_texSet,
                                      int iDrawSets,
                                      int iNumRows,
                                      float fTopAndBottomMargins,
                                      float fSpacing,
                                      float fScrollSpeed,
                                      bool bRandomizeInitially,
                                      bool bRandomizeEachCycle)
        {
            var tmp = new TEXSET[p_texSet.Length];
            for(var ui = 0; ui < p_texSet.Length; ++ui)
            {
                tmp[ui] = new TEXSET();
                tmp[ui].BG = p_texSet[ui];
                tmp[ui].FG = null;
            }
            Init(tmp,
                 iDrawSets,
                 iNumRows,
                 fTopAndBottomMargins,
                 fSpacing,
                 fScrollSpeed,
                 bRandomizeInitially,
                 bRandomizeEachCycle);
        }
        public ScrollingSpriteCollage(TEXSET[] texSet,
                                      int iDrawSets,
                                      int iNumRows,
                                      float fTopAndBottomMargins,
                                      float fSpacing,
                                      float fScrollSpeed,
                                      bool bRandomizeInitially,
                                      bool bRandomizeEachCycle)
        {
            Init(texSet,
                 iDrawSets,
                 iNumRows,
                 fTopAndBottomMargins,
                 fSpacing,
                 fScrollSpeed,
                 bRandomizeInitially,
                 bRandomizeEachCycle);
        }
        #endregion
        #region Methods - Init
        void Init(TEXSET[] p_texSet,
                  int iDrawSets,
                  int iNumRows,
                  float fTopAndBottomMargins,
                  float fSpacing,
                  float fSpeed,
                  bool bRandomizeInitially,
                  bool bRandomizeEachCycle)
        {
            texSet = p_texSet;
            iNumSets = iDrawSets;
            iNumRowsToDraw = iNumRows;
            fTopAndBottomMargin = fTopAndBottomMargins;
            fSpriteSpacing = fSpacing;
            fScrollSpeed = fSpeed;
            bRandomize = bRandomizeEachCycle;

            //Setup low's 'cuz they're easy
            int iNumExtraSprites = texSet.Length % iNumRows;
            // Only a whole number of sprites per row is used. Example: 14 sets and 3 rows drop 2,
            // leaving 12 drawn, 4 per row. iNumRows must be positive, because integer % and / by 0
            // throw DivideByZeroException.
            iNumSpritesToDraw = texSet.Length - iNumExtraSprites;

            //Determine how many spacings there will be between the rows
            iNumMarginRows = iNumRowsToDraw - 1;

            //Determine how many sprites per row there are going to be.
            iNumSpritesPerRow = iNumSpritesToDraw / iNumRows;

            //The rows have to fit on the screen between the top and bottom margins
            float fHeightThatRowsMustFitOn = VirtualScreen.Screen.LogicalScreenDims.Y - 2f * fTopAndBottomMargin;
            //Row height is the vertical space left after you determine all the spacings and margins
            float fLeftOverVerticalSpaceAfterSpacing = fHeightThatRowsMustFitOn - iNumMarginRows * fSpriteSpacing;

            // Example: logical height 1000, margin 50, spacing 10 and 3 rows give (1000 - 100 -
            // 20) / 3 ≈ 293.3 per row. Width then comes from the fixed ratio on the next line.
            fSpriteHeight = fLeftOverVerticalSpaceAfterSpacing / iNumRows;
            //Maintain aspect ratio with the images
            fSpriteWidth = fSpriteHeight * 1.7777778f;

            // Example: 4 sprites per row at width 521.5 with spacing 10 give a cycle width of
            // 2126.
            fCycleWidth = iNumSpritesPerRow * (fSpriteWidth + fSpriteSpacing);

            // One FrameTable per copy, each sized to the drawn sprite count. Randomizing here
            // gives each copy its own initial order.
            sprite_collages = new FrameTable[iNumSets];
            for (int i = 0; i < iNumSets; i++)
            {
                sprite_collages[i] = new FrameTable(iNumSpritesToDraw);
                if(bRandomizeInitially)
                    sprite_collages[i].Randomize();
            }
        }
        #endregion
        #region Private Methods
        /// <summary>
        /// Used when the offset has moved right past 0. The last copy moves to index 0, and Draw
        /// places index 0 farthest left. After Update subtracts a cycle width, every other copy
        /// stays where it was on screen.
        /// </summary>
        void MoveSetsAroundHandleRight()
        {
            //Remove the last set and readd to the front
            FrameTable sc_Finished = sprite_collages[sprite_collages.Length - 1];
            for (int i = sprite_collages.Length - 1; i > 0; i--)
            {
                sprite_collages[i] = sprite_collages[i - 1];
            }
            sprite_collages[0] = sc_Finished;
            if (bRandomize)
                sprite_collages[0].Randomize();
        }
        /// <summary>
        /// The mirror of the right-hand case. The first copy moves to the end, which Draw places on
        /// the far right. It is optionally reshuffled before it comes into view.
        /// </summary>
        void MoveSetsAroundHandleLeft()
        {
            FrameTable scptr = sprite_collages[0];
            for (int i = 0; i < sprite_collages.Length - 1; i++)
            {
                sprite_collages[i] = sprite_collages[i + 1];
            }
            sprite_collages[sprite_collages.Length - 1] = scptr;
            if (bRandomize)
                sprite_collages[sprite_collages.Length - 1].Randomize();
        }
        #endregion
        #region Methods - Update
        public void Update(GameTime gameTime)
        {
            // A positive speed moves the sprites to the right, and a negative speed moves them to
            // the left.
            fScrollCounter += (float)gameTime.ElapsedGameTime.TotalSeconds * fScrollSpeed;
            // Only one wrap is applied per frame. Example: cycle 2126 and an offset of -5 that
            // gains 12 becomes 7, which is above 0, so it becomes -2119 and the copies rotate
            // right.
            if (fScrollCounter + fCycleWidth < 0)
            {
                fScrollCounter += fCycleWidth;
                MoveSetsAroundHandleLeft();
            }
            else if (fScrollCounter > 0)
            {
                // Subtracting exactly one cycle width while rotating the copies keeps every
                // visible sprite at the same screen position.
                fScrollCounter -= fCycleWidth;
                MoveSetsAroundHandleRight();
            }
        }
        #endregion
        #region Methods - Draw
        public void Draw(SpriteBatch spriteBatch, Color c)
        {
            int i;
            int iRow;
            int iNumPerRow;
            int iTexSetToDraw;

            // Starts at the left edge and top margin of the logical screen, offset by the scroll
            // counter, and moved down half a sprite height onto the first row.
            Vector2 vPosStart = - VirtualScreen.Screen.LogicalScreenDims/2f + new Vector2(0f + fScrollCounter,
                                                                                         fTopAndBottomMargin +
                                                                                         fSpriteHeight/2f);

            Vector2 vPos = vPosStart;
            for (iRow = 0; iRow < iNumRowsToDraw; iRow++)
            {
                for (iNumPerRow = 0; iNumPerRow < iNumSpritesPerRow * iNumSets; iNumPerRow++)
                {
                    // Skips sprites more than one sprite width beyond either screen edge. Their
                    // position is still advanced below, so the columns stay aligned.
                    if(vPos.X + fSpriteWidth >= VirtualScreen.Screen.LeftOfScreen &&
                       vPos.X - fSpriteWidth <= VirtualScreen.Screen.RightOfScreen)
                    {
                        // Splits the running column into a copy and a cell. Example: 4 per row,
                        // column 6 and row 1 give copy 1 and cell index 1*4 + 2 = 6.
                        var iCollageIndex = iNumPerRow/iNumSpritesPerRow;
                        var iSpriteIndex = iRow*iNumSpritesPerRow + iNumPerRow%iNumSpritesPerRow;
                        iTexSetToDraw = sprite_collages[iCollageIndex].Indices[iSpriteIndex];
                        HELPSPRITE.DrawSpriteH(spriteBatch,
                                               texSet[iTexSetToDraw].BG,
                                               fSpriteHeight,
                                               vPos,
                                               0f,
                                               SpriteEffects.None,
                                               c);
                        if(texSet[iTexSetToDraw].FG != null)
                        {
                            HELPSPRITE.DrawSpriteH(spriteBatch,
                                                   texSet[iTexSetToDraw].FG,
                                                   fSpriteHeight,
                                                   vPos,
                                                   0f,
                                                   SpriteEffects.None,
                                                   c);
                        }
                    }
                    // Advances one sprite width plus spacing. This matches fCycleWidth, so each
                    // copy occupies exactly one cycle.
                    vPos.X += fSpriteWidth + fSpriteSpacing;
                }
                // Each row restarts at the same scrolled X, so all rows move together.
                vPos.X = vPosStart.X;
                vPos.Y += fSpriteHeight + fSpriteSpacing;
            }
        }
        #endregion
        #region Restricted member variables
        /// <summary>
        /// Reordered in place by the two rotation methods. Its order is the left-to-right order
        /// that Draw uses.
        /// </summary>
        FrameTable[] sprite_collages;
        #endregion
    }
}
