/*
 * Draws a debug grid of evenly spaced lines with numeric labels, as a drawable game component
 * sorted by the given draw order. Draw does nothing until bDrawGrid is set. When it runs,
 * GridParams.bLogicalOrScreenCoordinates picks one of two pairs of helpers. The logical pair spans
 * the logical screen centered on the origin, and the screen pair spans the real screen in pixels
 * from its top-left corner. Each pair first feeds line vertices to the shared PrimitiveBatch, then
 * writes labels through the text manager into this component's own SpriteBatch, which Initialize
 * must create before the first Draw.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace EvriVia.Graphics
{
    public class GridComponent : DrawableGameComponent
    {
        static public readonly Color[] ActualGridColors = { Color.White, Color.Red,
            Color.Orange, Color.Yellow, Color.Green, Color.Blue, Color.Purple,
            Color.Gray, Color.Black};

        public enum GridColors
        {
            White,

            Red,
            Orange,
            Yellow,
            Green,
            Blue,
            Purple,
            Gray,

            Black,

            /// <summary>
            /// MAX is not a color: it equals the length of ActualGridColors, 9, so valid color
            /// indices run from 0 to 8.
            /// </summary>
            MAX
        };

        PrimitiveBatch m_PrimitiveBatch;

        SpriteBatch m_SpriteBatch;

        /// <summary>
        /// Every drawing loop steps by this object's spacing, so both components must stay
        /// positive; a zero or negative step never reaches the loop bound.
        /// </summary>
        GRIDPARAMS m_GridParams;

        public GRIDPARAMS GridParams
        {
            get { return m_GridParams; }
            set { m_GridParams = value; }
        }

        bool m_bDrawGrid;

        public bool bDrawGrid
        {
            get { return m_bDrawGrid; }
            set { m_bDrawGrid = value; }
        }

        eFonts m_efont;

        eAlignHoriz m_eAlignHoriz = eAlignHoriz.Left;

        float m_fFontScale = 3f;

        /// <summary>
        /// This overrides the 100-unit GRIDPARAMS default: 10 logical units in logical mode, 50
        /// pixels in screen mode.
        /// </summary>
        public GridComponent(Game game, int iDrawOrder, PrimitiveBatch p_PrimitiveBatch,
            bool bLogicalOrScreenCoordinates)
            : base(game)
        {
            m_PrimitiveBatch = p_PrimitiveBatch;
            DrawOrder = iDrawOrder;
            m_GridParams = new GRIDPARAMS();
            m_GridParams.bLogicalOrScreenCoordinates = bLogicalOrScreenCoordinates;
            if (bLogicalOrScreenCoordinates)
            {
                m_GridParams.vGridSpacing = new Vector2(10f, 10f);
            }
            else
            {
                m_GridParams.vGridSpacing = new Vector2(50f, 50f);
            }
        }

        public override void Initialize()
        {
            base.Initialize();
            // Built here because it needs GraphicsDevice; Draw uses it, so Initialize must run
            // before the first Draw.
            m_SpriteBatch = new SpriteBatch(GraphicsDevice);
        }

        public override void Update(GameTime gameTime)
        {
        }

        /// <summary>
        /// Each pair of AddVertex calls forms one LineList segment spanning the full logical height
        /// or width. Example: logical dims 480x800 and spacing 10 give half-extents 240x400, so the
        /// +x loop emits vertical lines at 0, 10, ..., 240, which is 25 lines.
        /// </summary>
        void DrawVertexGridLogicalCoordinates()
        {
            Color color;

            float fX;
            float fY;

            // Halved because the grid is centered on the logical origin and reaches half the
            // dimensions in each direction.
            Vector2 vLogicalScreenDim = VirtualScreen.Screen.LogicalScreenDims / 2f;

            color = ActualGridColors[m_GridParams.iColorIndex];

            /////// +x 
            for (fX = 0f; fX <= vLogicalScreenDim.X; fX += m_GridParams.vGridSpacing.X)
            {
                m_PrimitiveBatch.AddVertex(new Vector2(fX, -vLogicalScreenDim.Y), color);
                m_PrimitiveBatch.AddVertex(new Vector2(fX, vLogicalScreenDim.Y), color);
            }

            /////// -x 
            for (fX = 0f; fX >= -vLogicalScreenDim.X; fX -= m_GridParams.vGridSpacing.X)
            {
                // Stepping down from 0 covers the negative half; the line at 0 comes from this
                // loop and from the one above.
                m_PrimitiveBatch.AddVertex(new Vector2(fX, -vLogicalScreenDim.Y), color);
                m_PrimitiveBatch.AddVertex(new Vector2(fX, vLogicalScreenDim.Y), color);
            }

            /////// -y 
            for (fY = 0; fY >= -vLogicalScreenDim.Y; fY -= m_GridParams.vGridSpacing.Y)
            {
                m_PrimitiveBatch.AddVertex(new Vector2(-vLogicalScreenDim.X, fY), color);
                m_PrimitiveBatch.AddVertex(new Vector2(vLogicalScreenDim.X, fY), color);
            }

            /////// +y 
            for (fY = 0; fY <= vLogicalScreenDim.Y; fY += m_GridParams.vGridSpacing.Y)
            {
                m_PrimitiveBatch.AddVertex(new Vector2(-vLogicalScreenDim.X, fY), color);
                m_PrimitiveBatch.AddVertex(new Vector2(vLogicalScreenDim.X, fY), color);
            }
        }

        void DrawStringsGridLogicalCoordinates()
        {
            float fX;
            float fY;
            Vector2 vLogicalScreenDim = VirtualScreen.Screen.LogicalScreenDims / 2f;

            Color color = ActualGridColors[m_GridParams.iColorIndex];

            /////// +x 
            for (fX = 0f; fX <= vLogicalScreenDim.X; fX += m_GridParams.vGridSpacing.X)
            {
                CTextManager.textManager.DrawInt32
                    (m_SpriteBatch, m_efont, (int)fX, new Vector2(fX, 0f), color, m_fFontScale,
                     m_eAlignHoriz, eAlignVert.Top);
            }

            /////// -x  
            for (fX = 0f; fX >= -vLogicalScreenDim.X; fX -= m_GridParams.vGridSpacing.X)
            {
                CTextManager.textManager.DrawInt32
                    (m_SpriteBatch, m_efont, (int)fX, new Vector2(fX, 0f), color, m_fFontScale,
                     m_eAlignHoriz, eAlignVert.Top);
            }

            /////// -y 
            for (fY = 0; fY >= -vLogicalScreenDim.Y; fY -= m_GridParams.vGridSpacing.Y)
            {
                CTextManager.textManager.DrawInt32
                    (m_SpriteBatch, m_efont, (int)fY, new Vector2(0f, fY), color, m_fFontScale,
                     m_eAlignHoriz, eAlignVert.Top);
            }

            /////// +y 
            for (fY = 0; fY <= vLogicalScreenDim.Y; fY += m_GridParams.vGridSpacing.Y)
            {
                CTextManager.textManager.DrawInt32
                    (m_SpriteBatch, m_efont, (int)fY, new Vector2(0f, fY), color, m_fFontScale,
                     m_eAlignHoriz, eAlignVert.Top);
            }
        }

        /// <summary>
        /// Screen mode has no negative half: lines start at pixel 0 and step right and down to the
        /// real screen size. Example: 800x480 with spacing 50 gives vertical lines at 0 to 800 (17
        /// lines) and horizontal lines at 0 to 450 (10 lines), since 500 exceeds 480.
        /// </summary>
        void DrawVertexGridScreenCoordinates()
        {
            Vector2 vRealScreenDim = VirtualScreen.Screen.RealScreenDimensions;

            Color color = ActualGridColors[m_GridParams.iColorIndex];

            float fX;
            float fY;

            /////// +x 
            for (fX = 0f; fX <= vRealScreenDim.X; fX += m_GridParams.vGridSpacing.X)
            {
                m_PrimitiveBatch.AddVertex(new Vector2(fX, 0), color);
                m_PrimitiveBatch.AddVertex(new Vector2(fX, vRealScreenDim.Y), color);
            }

            /////// +y 
            for (fY = 0; fY <= vRealScreenDim.Y; fY += m_GridParams.vGridSpacing.Y)
            {
                m_PrimitiveBatch.AddVertex(new Vector2(0, fY), color);
                m_PrimitiveBatch.AddVertex(new Vector2(vRealScreenDim.X, fY), color);
            }
        }

        void DrawStringGridScreenCoordinates()
        {
            Vector2 vRealScreenDim = VirtualScreen.Screen.RealScreenDimensions;

            Color color = ActualGridColors[m_GridParams.iColorIndex];

            float fX;
            float fY;

            /////// +x 
            for (fX = 0f; fX <= vRealScreenDim.X; fX += m_GridParams.vGridSpacing.X)
            {
                // Unlike the logical labels, these go through DrawInt32Screen with pixel
                // positions.
                CTextManager.textManager.DrawInt32Screen
                    (m_SpriteBatch, m_efont, (int)fX, new Vector2(fX, 0f), color,
                     m_fFontScale, m_eAlignHoriz, eAlignVert.Top);
            }

            /////// +y 
            for (fY = 0; fY <= vRealScreenDim.Y; fY += m_GridParams.vGridSpacing.Y)
            {
                CTextManager.textManager.DrawInt32Screen
                    (m_SpriteBatch, m_efont, (int)fY, new Vector2(0, fY), color,
                     m_fFontScale, m_eAlignHoriz, eAlignVert.Top);
            }
        }

        /// <summary>
        /// Draws only while bDrawGrid is set: the lines through the PrimitiveBatch, then their
        /// labels in one sprite batch.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            if (!m_bDrawGrid)
                return;
            bool bLogical = m_GridParams.bLogicalOrScreenCoordinates;
            // Begin receives the same mode flag that picks the vertex helper below.
            m_PrimitiveBatch.Begin(PrimitiveType.LineList, bLogical);
            if (bLogical)
                DrawVertexGridLogicalCoordinates();
            else
                DrawVertexGridScreenCoordinates();
            m_PrimitiveBatch.End();
            // The line batch is ended before the sprite batch begins, so the labels are drawn
            // after the lines.
            m_SpriteBatch.Begin();
            if (bLogical)
                DrawStringsGridLogicalCoordinates();
            else
                DrawStringGridScreenCoordinates();
            m_SpriteBatch.End();
        }
    }

    /// <summary>
    /// This is a reference type: GridParams hands out this object, so changes a caller makes to it
    /// take effect on the next Draw.
    /// </summary>
    public class GRIDPARAMS
    {
        public bool bLogicalOrScreenCoordinates;
        public Vector2 vGridSpacing;
        /// <summary>
        /// Index into GridComponent.ActualGridColors; the default 0 is white.
        /// </summary>
        public int iColorIndex;

        public GRIDPARAMS()
        {
            bLogicalOrScreenCoordinates = true;
            vGridSpacing = new Vector2(100f, 100f);
            iColorIndex = 0;
        }
    }
}
