/*
 * Collects coloured vertices for line lists or triangle lists in a fixed array of 500. It draws
 * them with a BasicEffect whose orthographic projection maps viewport pixels with the origin at
 * top-left. The call order is Begin, then AddVertex or the line, box and rect helpers, then End to
 * draw and reset. DrawNoFlush draws but keeps the batch begun, so its vertices are drawn again
 * next time. Vertices can go through VirtualScreen to turn logical coordinates into screen ones.
 * When the array is about to fill at the start of a primitive, its contents are drawn early and
 * filling starts over.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace EvriVia.Graphics
{
    public class PrimitiveBatch : IDisposable
    {
        /// <summary>
        /// Capacity of the vertex array. The overflow rule in AddVertex keeps at most 498 vertices
        /// in use.
        /// </summary>
        const int c_DEFAULT_BUFFER_SIZE            = 500;

        private Color m_DefaultColor = Color.White;
        private int m_iNumVertsInBuffer;

        private readonly VertexPositionColor[] m_iVertexBuffer = new VertexPositionColor[c_DEFAULT_BUFFER_SIZE];
        private BasicEffect m_BasicEffect;

        private GraphicsDevice m_GraphicsDevice;
        private PrimitiveType m_PrimitiveType;

        private bool m_bBegun;
        private int m_nNumVertsPerPrimitive;
        private bool m_bDisposed = false;
        private bool m_bLogicalCoordinates = true;

        // flags
        private bool m_bNeedToFlush = false;       // did it overflow the buffer, need another push?

        /// <summary>
        /// Begin has already turned away strips. Any type other than LineList or TriangleList
        /// throws here.
        /// </summary>
        private static int GetPrimitiveVertexCount(PrimitiveType primitiveType)
        {
            switch (primitiveType)
            {
                case PrimitiveType.LineList:
                    return 2;

                case PrimitiveType.TriangleList:
                    return 3;

           	    default:
           		    throw new InvalidOperationException();
            }
        }

        public PrimitiveBatch(GraphicsDevice graphicsDevice, Vector2 vLogicalScreenDimensions)
        {
            if (graphicsDevice == null)
                throw new ArgumentNullException("GraphicsDevice cannot be NULL");

            m_GraphicsDevice = graphicsDevice;

            m_BasicEffect = new BasicEffect(graphicsDevice);
            m_BasicEffect.VertexColorEnabled = true;
            // Left 0, right width, bottom height, top 0: y grows downward in pixels, with depth
            // from 0 to 1. The viewport size is read once, so a later viewport change is not
            // reflected.
            m_BasicEffect.Projection = Matrix.CreateOrthographicOffCenter
                                        (
                                            0,
                                            graphicsDevice.Viewport.Width,
                                            graphicsDevice.Viewport.Height,
                                            0,
                                            0,  // minimum depth?
                                            1   // maximum depth ?
                                        );
        }

        #region IDisposable Methods

        public void Dispose()
        {
            Dispose(true);

            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The m_bDisposed check makes a second Dispose do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (!m_bDisposed)
                {
                    if (m_BasicEffect != null)
                        this.m_BasicEffect.Dispose();

                    m_bDisposed = true;
                }
            }
        }
        #endregion

        #region Color

        public Color DefaultColor
        {
            get { return m_DefaultColor; }
            set { m_DefaultColor = value; }
        }
        #endregion

        #region Rendering
        public bool HasBegun
        {
            get { return m_bBegun; }
        }

        /// <summary>
        /// Throws if a batch is already begun, so End or Flush must come first. The effect pass is
        /// applied once here, not before each draw.
        /// </summary>
        public void Begin(PrimitiveType primitiveType, bool bLogicalCoordinates)
        {
            if (m_bBegun)
                throw new InvalidOperationException("End must be called before Begin can be called again.");

            if (primitiveType == PrimitiveType.TriangleStrip ||
                primitiveType == PrimitiveType.LineStrip)
                throw new NotSupportedException("The specified primitiveType is not supported by PrimitiveBatch.");

            // Sets how every vertex in this batch is mapped, until the next Begin.
            m_bLogicalCoordinates = bLogicalCoordinates;
            m_PrimitiveType = primitiveType;
            m_nNumVertsPerPrimitive = GetPrimitiveVertexCount(primitiveType);

            m_BasicEffect.CurrentTechnique.Passes[0].Apply();

            m_bBegun = true;
        }

        /// <summary>
        /// Makes four edges as eight vertices in pairs, so it draws a box outline only in a
        /// LineList batch.
        /// </summary>
        public void DrawBox(Vector2 vTopLeft, Vector2 vBottomRight, Color color)
        {
            // we want to draw a box using lines, so we need 4 lines, or 8 control points.

            var topRight = new Vector2(vBottomRight.X, vTopLeft.Y);
            var bottomLeft = new Vector2(vTopLeft.X, vBottomRight.Y);

            // manually expand the DrawLine function
            AddVertex(vTopLeft, color);
            AddVertex(topRight, color);

            AddVertex(topRight, color);
            AddVertex(vBottomRight, color);

            AddVertex(vBottomRight, color);
            AddVertex(bottomLeft, color);

            AddVertex(bottomLeft, color);
            AddVertex(vTopLeft, color);
        }

        public void DrawBox(Vector2 vTopLeft, Vector2 vBottomRight)
        {
            DrawBox(vTopLeft, vBottomRight, DefaultColor);
        }

        /// <summary>
        /// Rectangle.Right and Bottom are X + Width and Y + Height, so the outline reaches those
        /// edges.
        /// </summary>
        public void DrawRect(Rectangle rect, Color color)
        {
            // expanded this rect to be drawn as 4 lines.
            AddVertex(new Vector2(rect.Left,  rect.Top   ), color);
            AddVertex(new Vector2(rect.Right, rect.Top   ), color);             // line 1
            AddVertex(new Vector2(rect.Right, rect.Top   ), color);
            AddVertex(new Vector2(rect.Right, rect.Bottom), color);             // line 2
            AddVertex(new Vector2(rect.Right, rect.Bottom), color);
            AddVertex(new Vector2(rect.Left,  rect.Bottom), color);             // line 3
            AddVertex(new Vector2(rect.Left,  rect.Bottom), color);
            AddVertex(new Vector2(rect.Left,  rect.Top   ), color);             // line  4
        }

        public void DrawRect(Rectangle rect)
        {
            DrawRect(rect, DefaultColor);
        }

        public void AddVertex(Vector2 vertex, Color color)
        {
            if (!m_bBegun)
                throw new InvalidOperationException("Begin must be called before AddVertex can be called.");
            // The capacity check runs only where a new primitive starts, so no primitive is split
            // across two draws. Example, LineList: at 498 vertices, 498 % 2 = 0 and 498 + 2 >=
            // 500, so 249 lines are drawn and the count resets. TriangleList also stops at 498,
            // which is 166 triangles.
            var bNewPrimitive = m_iNumVertsInBuffer % m_nNumVertsPerPrimitive == 0;
            if (bNewPrimitive && (m_iNumVertsInBuffer + m_nNumVertsPerPrimitive >= m_iVertexBuffer.Length))
            {
                // the buffer is full: draw what it holds and start filling it again
                m_bNeedToFlush = true;

                DoDraw();
                m_iNumVertsInBuffer = 0;
            }
            // transform the coordinates because our screen is scaled!
            Vector2 vertexScreen = new Vector2();

            if (m_bLogicalCoordinates)
            {
                // Converts through VirtualScreen.Screen from logical to screen pixels, to match
                // the pixel projection.
                vertexScreen = VirtualScreen.Screen.LogicalToScreenPos(vertex);
            }
            else
            {
                vertexScreen = vertex;
            }

            // z = 0 sits inside the projection's 0 to 1 depth range.
            m_iVertexBuffer[m_iNumVertsInBuffer].Position = new Vector3(vertexScreen, 0);
            m_iVertexBuffer[m_iNumVertsInBuffer].Color = color;

            m_iNumVertsInBuffer++;
        }

        public void AddVertex(Vector2 vertex)
        {
            AddVertex(vertex, DefaultColor);
        }

        public void DrawLine(Vector2 v1, Vector2 v2, Color color)
        {
            AddVertex(v1, color);
            AddVertex(v2, color);
        }

        public void DrawLine(Vector2 v1, Vector2 v2)
        {
            DrawLine(v1, v2, DefaultColor);
        }

        /// <summary>
        /// With bFlush false the buffered vertices stay and the batch stays begun.
        /// </summary>
        public void Draw(bool bFlush)
        {
            if (!m_bBegun)
                throw new InvalidOperationException("Begin must be called before Draw can be called.");

            DoDraw();

            if (bFlush)
                Flush();
        }

        public void End()
        {
            Draw(true);
        }

        public void DrawNoFlush()
        {
            Draw(false);
        }

        /// <summary>
        /// Drops buffered vertices without drawing them and ends the batch, so Begin can be called
        /// again.
        /// </summary>
        public void Flush()
        {
            m_iNumVertsInBuffer = 0;
            m_bBegun = false;
            m_bNeedToFlush = false;    // we flushed, make sure to set flag to false
        }

        private void DoDraw()
        {
            if (!m_bBegun)
                throw new InvalidOperationException("Begin must be called before Draw can be called.");

            if (m_iNumVertsInBuffer != 0)
            {
                // Integer division leaves out an unfinished primitive. Example: 7 vertices in a
                // LineList draw 3 lines. An empty buffer makes no device call.
                int primitiveCount = m_iNumVertsInBuffer / m_nNumVertsPerPrimitive;

                // now you can draw nice!!
                m_GraphicsDevice.DrawUserPrimitives(m_PrimitiveType, m_iVertexBuffer, 0, primitiveCount);
            }
        }
        #endregion
    }
}
