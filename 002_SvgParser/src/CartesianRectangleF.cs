/*
 * Axis-aligned rectangle with Y pointing up, so Top is the larger Y value. It can be built from a
 * GDI RectangleF, fitted around polygon points, grown on all sides, and intersected with an
 * infinite line to find where that line enters and leaves it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace PriraTor
{
    class CartesianRectangleF
    {
        const float zeroLimit = 1e-12f;
        public float Left { get; private set; }
        public float Bottom { get; private set; }
        public float Right { get; private set; }
        public float Top { get; private set; }

        /// <summary>
        /// RectangleF.Top is its smaller Y, which becomes Bottom here; likewise RectangleF.Bottom
        /// becomes Top.
        /// </summary>
        public CartesianRectangleF(RectangleF rectF)
        {
            Left = rectF.Left;
            Bottom = rectF.Top;
            Right = rectF.Right;
            Top = rectF.Bottom;
        }

        public CartesianRectangleF()
        {
            Left = Right = 0;
            Top = Bottom = 0;
        }

        /// <summary>
        /// Starts from inverted extremes so that the first point sets every side. With an empty
        /// list, or only empty polygons, the bounds stay at MaxValue/MinValue and Width and Height
        /// come out negative.
        /// </summary>
        public void Surround(List<PointF[]> polygonList)
        {
            Left = float.MaxValue;
            Bottom = float.MaxValue;
            Right = float.MinValue;
            Top = float.MinValue;
            foreach (var polygon in polygonList)
            {
                foreach (var point in polygon)
                {
                    if (point.X < Left)
                        Left = point.X;
                    if (point.X > Right)
                        Right = point.X;
                    if (point.Y < Bottom)
                        Bottom = point.Y;
                    if (point.Y > Top)
                        Top = point.Y;
                }
            }
        }

        public void Inflate(float amount)
        {
            Left -= amount;
            Right += amount;
            Bottom -= amount;
            Top += amount;
        }

        /// <summary>
        /// Treats origin plus vector as an infinite line and collects its crossings with the four
        /// sides. It returns true and fills both points only when exactly two crossings are found;
        /// otherwise the points stay Empty. Because the comparisons are strict, a crossing exactly
        /// on a corner or edge end is dropped, so a line through a corner yields false.
        /// </summary>
        public bool GetIntersection(PointF origin, PointF vector, out PointF point1, out PointF point2)
        {
            List<PointF> result = new List<PointF>();
            point1 = point2 = PointF.Empty;

            // Vector along y axis
            if (Math.Abs(vector.X) < zeroLimit)
            {
                // A vertical line counts only if it lies strictly between Left and Right; it then
                // meets Bottom and Top at its own X.
                if (origin.X > Left && origin.X < Right)
                {
                    result.Add(new PointF(origin.X, Bottom));
                    result.Add(new PointF(origin.X, Top));
                }
            }
            //Vector along x axis
            else if (Math.Abs(vector.Y) < zeroLimit)
            {
                if (origin.Y > Bottom && origin.Y < Top)
                {
                    result.Add(new PointF(Left, origin.Y));
                    result.Add(new PointF(Right, origin.Y));
                }
            }
            else
            {
                // s and e are straight line equation parameters
                float s = vector.Y / vector.X;
                // Slope-intercept form y = s*x + e. For example, with bounds 0..10 on both axes,
                // origin (2,5) and vector (1,1): s=1, e=3, the left side gives (0,3) and the top
                // gives x=(10-3)/1=7, so (7,10); the bottom and right crossings fall outside.
                float e = origin.Y - s * origin.X;

                // Check left side
                float y = s * Left + e;
                if (y > Bottom && y < Top)
                    result.Add(new PointF(Left, y));

                // Check bottom side
                y = (Bottom - e) / s;
                // Here y holds the X coordinate where the line reaches Bottom, solved from Bottom
                // = s*x + e.
                if (y > Left && y < Right)
                    result.Add(new PointF(y, Bottom));

                // Check right side
                y = s * Right + e;
                if (y > Bottom && y < Top)
                    result.Add(new PointF(Right, y));

                // Check top side
                y = (Top - e) / s;
                if (y > Left && y < Right)
                    result.Add(new PointF(y, Top));
            }

            if (result.Count == 2)
            {
                point1 = result[0];
                point2 = result[1];
            }
            return result.Count == 2;
        }

        public float Width { get { return Right - Left; } }
        public float Height { get { return Top - Bottom; } }
        public PointF TopLeft { get { return new PointF(Left, Top); } }
        public PointF TopRight { get { return new PointF(Right, Top); } }
        public PointF BottomLeft { get { return new PointF(Left, Bottom); } }
        public PointF BottomRight { get { return new PointF(Right, Bottom); } }
    }
}
