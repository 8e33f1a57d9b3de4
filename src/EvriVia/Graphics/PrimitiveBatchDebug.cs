/*
 * Wraps a PrimitiveBatch so that debug shapes can be drawn without guarding each call site with
 * DEBUG checks. Every drawing and batching method forwards to the inner batch and carries the
 * Conditional("DEBUG") attribute. In a build without DEBUG, calls to those methods are dropped,
 * and their arguments are never evaluated. The constructor, Dispose, DefaultColor and HasBegun are
 * not conditional. The inner batch is therefore created in every build and must be disposed in
 * every build.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System.Diagnostics;
using Vector2 = Microsoft.Xna.Framework.Vector2;
using EvriVia.Helpers;

namespace EvriVia.Graphics
{
    /// <summary>
    /// Helper class so we don't have to check DEBUG all the time
    /// </summary>
    public class PrimitiveBatchDebug : IDisposable
    {
        private PrimitiveBatch _pb;

        /// <summary>
        /// Creates the inner batch unconditionally, so graphics resources are taken even when no
        /// debug drawing will ever run.
        /// </summary>
        public PrimitiveBatchDebug(GraphicsDevice graphicsDevice, Vector2 vLogicalScreenDimensions)
        {
            _pb = new PrimitiveBatch(graphicsDevice, vLogicalScreenDimensions);
        }

        public void Dispose()
        {
            _pb.Dispose();
        }

        public Color DefaultColor
        {
            get { return _pb.DefaultColor; }
            set { _pb.DefaultColor = value; }
        }

        public bool HasBegun
        {
            get { return _pb.HasBegun; }
        }

        /// <summary>
        /// Begin and End are both conditional. In a build without DEBUG, a Begin/End pairing check
        /// on the caller's side never sees either call.
        /// </summary>
        [Conditional("DEBUG")]
        public void Begin(PrimitiveType primitiveType, bool bLogicalCoordinates)
        {
            _pb.Begin(primitiveType, bLogicalCoordinates);
        }
        [Conditional("DEBUG")]
        public void DrawBox(Vector2 vTopLeft, Vector2 vBottomRight, Color color)
        {
            _pb.DrawBox(vTopLeft, vBottomRight, color);
        }
        [Conditional("DEBUG")]
        public void DrawBox(Vector2 vTopLeft, Vector2 vBottomRight)
        {
            _pb.DrawBox(vTopLeft, vBottomRight);
        }
        [Conditional("DEBUG")]
        public void DrawRect(Rectangle rect, Color color)
        {
            _pb.DrawRect(rect, color);
        }
        [Conditional("DEBUG")]
        public void DrawRect(Rectangle rect)
        {
            _pb.DrawRect(rect);
        }
        /// <summary>
        /// FloatRect has no overload of its own on the inner batch, so it is drawn as a box from
        /// its upper-left to its lower-right corner.
        /// </summary>
        [Conditional("DEBUG")]
        public void DrawFloatRect(FloatRect fr, Color color)
        {
            _pb.DrawBox(fr.UpperLeft, fr.LowerRight, color);
        }
        [Conditional("DEBUG")]
        public void DrawFloatRect(FloatRect fr)
        {
            _pb.DrawBox(fr.UpperLeft, fr.LowerRight);
        }
        [Conditional("DEBUG")]
        public void AddVertex(Vector2 vertex, Color color)
        {
            _pb.AddVertex(vertex, color);
        }
        [Conditional("DEBUG")]
        public void AddVertex(Vector2 vertex)
        {
            _pb.AddVertex(vertex);
        }
        [Conditional("DEBUG")]
        public void DrawLine(Vector2 v1, Vector2 v2, Color color)
        {
            _pb.DrawLine(v1, v2, color);
        }
        [Conditional("DEBUG")]
        public void DrawLine(Vector2 v1, Vector2 v2)
        {
            _pb.DrawLine(v1, v2);
        }
        [Conditional("DEBUG")]
        public void End()
        {
            _pb.End();
        }
        [Conditional("DEBUG")]
        public void Draw(bool bFlush)
        {
            _pb.Draw(bFlush);
        }
        [Conditional("DEBUG")]
        public void DrawNoFlush()
        {
            _pb.DrawNoFlush();
        }
        [Conditional("DEBUG")]
        public void Flush()
        {
            _pb.Flush();
        }
    }
}
