using System;
using System.Linq;
using Microsoft.Xna.Framework;
using EvriVia.PureHelpers;

namespace EvriVia.Helpers
{
    /// <summary>
    /// A rectange struct that uses floats instead of ints.
    /// </summary>
    public struct FloatRect
    {
        /// <summary> x location of top-left corner </summary>
        private float m_X;
        /// <summary> y location of top-left corner </summary>
        private float m_Y;
        /// <summary> Width along horizonal </summary>
        private float m_Width;
        /// <summary> Height along vertical </summary>
        private float m_Height;

        /// <summary> Copy constructor </summary>
        public FloatRect(FloatRect f1)
        {
            this.m_X = f1.m_X;
            this.m_Y = f1.m_Y;
            this.m_Width = f1.m_Width;
            this.m_Height = f1.m_Height;
        }

        /// <summary>
        /// Creates a floatrect with the given dimensions
        /// </summary>
        public FloatRect(float fX, float fY, float fWidth, float fHeight)
        {
            this.m_X = fX;
            this.m_Y = fY;
            this.m_Width = fWidth;
            this.m_Height = fHeight;

        }

        /// <summary>
        /// Creates a rect
        /// </summary>
        public FloatRect(Vector2 vUpperLeft, Vector2 vLowerRight)
        {
            this.m_X = vUpperLeft.X;
            this.m_Y = vUpperLeft.Y;
            // Width and height are not forced positive; a lower-right left of or above the
            // upper-left gives negative size.
            this.m_Width = vLowerRight.X - vUpperLeft.X;
            this.m_Height = vLowerRight.Y - vUpperLeft.Y;
        }

        /// <summary>
        /// Creates a floatrect with the given dimensions
        /// </summary>
        public FloatRect(Vector2 vCenter, float fWidth, float fHeight)
        {
            // Center minus half the size, e.g. center (10,10) with 4x2 gives X=8, Y=9.
            this.m_X = vCenter.X - (fWidth / 2.0f);
            this.m_Y = vCenter.Y - (fHeight / 2.0f);
            this.m_Width = fWidth;
            this.m_Height = fHeight;
        }

        /// <summary>
        /// x location of top-left corner
        /// </summary>
        public float X
        {
            get { return this.m_X; }
            set
            {
                this.m_X = value;
            }
        }

        /// <summary>
        /// y location of top-left corner
        /// </summary>
        public float Y
        {
            get { return this.m_Y; }
            set
            {
                this.m_Y = value;
            }
        }

        /// <summary>
        /// Width along horizonal
        /// </summary>
        public float Width
        {
            get { return this.m_Width; }
            set
            {
                this.m_Width = value;
            }
        }

        /// <summary>
        /// Height along vertical
        /// </summary>
        public float Height
        {
            get { return this.m_Height; }
            set
            {
                this.m_Height = value;
            }
        }

        /// <summary>
        /// Returns true if a point is contained in the area.
        /// </summary>
        public bool Contains(Vector2 vLoc)
        {
            // Edges are inclusive: a point exactly on Right or Bottom counts as inside.
            if (vLoc.X < this.Left)
            {
                return false;
            }

            if (vLoc.X > this.Right)
            {
                return false;
            }

            if (vLoc.Y < this.Top)
            {
                return false;
            }

            if (vLoc.Y > this.Bottom)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// y location of top-left corner
        /// </summary>
        public float Top
        {
            get
            {
                return this.m_Y;
            }
            set
            {
                // Moving the top keeps the bottom edge fixed, so Bottom is read before m_Y
                // changes; swapping these lines would keep the height instead.
                this.m_Height = this.Bottom - value;
                this.m_Y = value;
            }
        }

        /// <summary>
        /// y location of bottom of area
        /// </summary>
        public float Bottom
        {
            get
            {
                return this.m_Y + this.m_Height;
            }
            set
            {
                // Only the height changes; the top stays where it is.
                this.m_Height = value - this.m_Y;
            }
        }

        /// <summary>
        /// x location of left side of area
        /// </summary>
        public float Left
        {
            // No setter here, unlike Right; change X to move the left edge, which also moves
            // Right.
            get
            {
                return this.m_X;
            }
        }

        /// <summary>
        /// x location of right side of area
        /// </summary>
        public float Right
        {
            get
            {
                return this.m_X + this.m_Width;
            }
            set
            {
                // Only the width changes; the left edge stays where it is.
                this.m_Width = value - this.m_X;
            }
        }

        /// <summary>
        /// Gets the location of the area's upper-left corner
        /// </summary>
        public Vector2 UpperLeft
        {
            get
            {
                return new Vector2(this.m_X, this.m_Y);
            }
        }

        /// <summary>
        /// Gets the location of the area's upper-right corner
        /// </summary>
        public Vector2 UpperRight
        {
            get
            {
                return new Vector2(this.m_X + this.Size.X, this.m_Y);
            }
        }

        /// <summary>
        /// Gets the location of the area's lower-left corner
        /// </summary>
        public Vector2 LowerLeft
        {
            get
            {
                return new Vector2(this.m_X, this.m_Y + this.Size.Y);
            }
        }

        /// <summary>
        /// Gets the location of the area's lower-right corner
        /// </summary>
        public Vector2 LowerRight
        {
            get
            {
                return UpperLeft + Size;
            }
        }

        /// <summary>
        /// Size of the area
        /// </summary>
        public Vector2 Size
        {
            get
            {
                return new Vector2(this.Width, this.Height);
            }
        }

        /// <summary>
        /// Gets the location of the area's center
        /// </summary>
        public Vector2 Center
        {
            get
            {
                return this.UpperLeft + (this.Size / 2.0f);
            }
        }

        /// <summary>
        /// Converts this area to a standard XNA rectangle (truncates)
        /// </summary>
        public Rectangle ToRectangle()
        {
            // Each field is cast on its own, so 1.9 becomes 1 and -0.5 becomes 0 (toward zero, not
            // floor).
            return new Rectangle((int)m_X, (int)m_Y, (int)m_Width, (int)m_Height);
        }

        /// <summary>
        /// Scales the area by the given size, maintaining the same center
        /// </summary>
        public void ScaleCentered(Vector2 vScale)
        {
            // Component-wise scale: a 10x4 rect scaled by (2,0.5) becomes 20x2, and X shifts by
            // -5, Y by +1, to keep the center.
            Vector2 vNewSize = this.Size * vScale;
            Vector2 vDiff = vNewSize - this.Size;

            this.m_X -= (vDiff.X / 2.0f);
            this.m_Y -= (vDiff.Y / 2.0f);
            this.m_Width = vNewSize.X;
            this.m_Height = vNewSize.Y;
        }

        /// <summary>
        /// Adds the given amount to the area's size, maintaining the same center.
        /// </summary>
        public void AddSizeCentered(Vector2 vAdd)
        {
            // Half the added size goes on each side; adding (4,2) moves the corner by (-2,-1).
            this.m_X -=vAdd.X/2.0f;
            this.m_Y -= vAdd.Y/2.0f;
            this.m_Width += vAdd.X;
            this.m_Height += vAdd.Y;
        }

        /// <summary>
        /// Moves the rect by the given <paramref name="vMove"/> amount.
        /// </summary>
        public void Move(Vector2 vMove)
        {
            this.m_X += vMove.X;
            this.m_Y += vMove.Y;
        }

        /// <summary>
        /// Creates a vector from the given thumbstick within this area's range
        /// </summary>
        public Vector2 MapThumbstickToVector(Vector2 vStick)
        {
            // The rect's upper-left and lower-right are passed as the two ends of the range.
            return HELPSTICKS.MapStickToRange(vStick, this.UpperLeft, this.LowerRight);
        }

        /// <summary>
        /// Creates a thumbstick inside this area's range to correspond with the given vector.
        /// </summary>
        public Vector2 MapVectorToThumbstick(Vector2 vRange)
        {
            Vector2 vStick = HELPSTICKS.MapRangeToStick(vRange, this.UpperLeft, this.LowerRight);
            return vStick;
        }

        /// <summary>
        /// Clamps a vector to this area.
        /// </summary>
        public Vector2 Clamp(Vector2 v)
        {
            bool bWasClamped = false;
            return this.Clamp(v, out bWasClamped);
        }
        
        /// <summary>
        /// Each axis is clamped on its own, so a point outside a corner snaps to that corner; edges
        /// are inclusive, so a point on an edge is not reported as clamped.
        /// </summary>
        public Vector2 Clamp(Vector2 v, out bool bWasClamped)
        {
            bWasClamped = false;

            // With a negative width, Left is greater than Right and the first branch wins.
            if (v.X < this.Left)
            {
                v.X = this.Left;
                bWasClamped = true;
            }
            else if (v.X > this.Right)
            {
                v.X = this.Right;
                bWasClamped = true;
            }

            if (v.Y < this.Top)
            {
                v.Y = this.Top;
                bWasClamped = true;
            }
            else if (v.Y > this.Bottom)
            {
                v.Y = this.Bottom;
                bWasClamped = true;
            }

            return v;
        }

        /// <summary>
        /// Gets the horizontal span of this area
        /// </summary>
        public Span SpanH
        {
            get
            {
                return new Span(this.Left, this.Right);
            }
        }

        /// <summary>
        /// Gets the vertical span of this area.
        /// </summary>
        public Span SpanV
        {
            get
            {
                return new Span(this.Top, this.Bottom);
            }
        }

        /// <summary>
        /// Gets a rect that is a subset of this rect from a given percentage rectangle.
        /// </summary>
        public FloatRect GetSubareaFromPercentages(Vector2 vUpperLeft, Vector2 vSize)
        {
            // Percentages are fractions: 0 is this rect's near edge and 1 its far edge, and they
            // are not clamped, so values outside 0..1 give an area outside this rect.
            Vector2 vNewUpperLeft = new Vector2(MathHelper.Lerp(this.m_X, this.m_X + this.m_Width, vUpperLeft.X),
            MathHelper.Lerp(this.m_Y, this.m_Y + this.m_Height, vUpperLeft.Y));

            // Size is a fraction of this rect's size, e.g. (0.5,0.25) of 200x100 gives 100x25.
            Vector2 vNewSize = vSize * this.Size;

            return new FloatRect(vNewUpperLeft, vNewUpperLeft + vNewSize);
        }

   
        /// <summary>
        /// Gets a rect that is a subset of this rect from a given percentage rectangle.
        /// </summary>
        public FloatRect GetSubareaFromPercentages(float fX, float fY, float fHorizPercent, float fVertPercent)
        {
            return GetSubareaFromPercentages(new Vector2(fX,fY), new Vector2(fHorizPercent,fVertPercent));
        }

        /// <summary>
        /// Creates a horizontal line area.
        /// </summary>
        public static FloatRect CreateForHorizontalLine(float fLeft, float fRight, float fY, float fHeight)
        {
            // fY is the line's center; the area spans fY minus half the height to fY plus half the
            // height.
            float fHalfHeight = fHeight / 2.0f;

            FloatRect f = new FloatRect
            {
                m_X = fLeft,
                m_Y = fY - fHalfHeight,
                Height = fHeight,
                Width = fRight - fLeft
            };

            return f;
        }

        /// <summary>
        /// Creates a vertical line area.
        /// </summary>
        public static FloatRect CreateForVerticalLine(float fTop, float fBottom, float fX, float fWidth)
        {
            // fX is the line's center; the area spans fX minus half the width to fX plus half the
            // width.
            float fHalfWidth = fWidth / 2.0f;

            FloatRect f = new FloatRect
            {
                m_Y = fTop,
                m_X = fX - fHalfWidth,
                Width = fWidth,
                Height = fBottom - fTop
            };

            return f;
        }

    }
}
