using System;
using System.Drawing;

namespace PriraTor
{
    /// <summary>
    /// Plane geometry helpers of the fill and text generators.
    /// </summary>
    public static class Gen2Math
    {
        public static double Rad2Deg(double radians)
        {
            return radians * 180.0 / Math.PI;
        }

        public static float Distance(PointF a, PointF b)
        {
            float dx = b.X - a.X;
            float dy = b.Y - a.Y;
            return (float)Math.Sqrt(dx * dx + dy * dy);
        }

        public static bool LineToLineIntersection(PointF a1, PointF a2, PointF b1, PointF b2, ref PointF intersection, bool segmentsOnly)
        {
            float x = 0, y = 0;
            if (!LineToLineIntersection(a1.X, a1.Y, a2.X, a2.Y, b1.X, b1.Y, b2.X, b2.Y, ref x, ref y, segmentsOnly)) { return false; }
            intersection = new PointF(x, y);
            return true;
        }

        /// <summary>
        /// Intersection of the line (x1, y1)-(x2, y2) with the line (x3, y3)-(x4, y4); parallel lines have none.
        /// With segmentsOnly the point must lie on both segments, their end points (vertices) included.
        /// </summary>
        public static bool LineToLineIntersection(float x1, float y1, float x2, float y2, float x3, float y3, float x4, float y4, ref float xi, ref float yi, bool segmentsOnly)
        {
            double d = (double)(x2 - x1) * (y4 - y3) - (double)(y2 - y1) * (x4 - x3);
            if (d == 0) { return false; }
            double ta = ((double)(x3 - x1) * (y4 - y3) - (double)(y3 - y1) * (x4 - x3)) / d;
            double tb = ((double)(x3 - x1) * (y2 - y1) - (double)(y3 - y1) * (x2 - x1)) / d;
            if (segmentsOnly && (ta < 0 || ta > 1 || tb < 0 || tb > 1)) { return false; }
            xi = (float)(x1 + ta * (x2 - x1));
            yi = (float)(y1 + ta * (y2 - y1));
            return true;
        }

        /// <summary>
        /// Point at t of the cubic Bezier curve whose four control points start at pts[start].
        /// </summary>
        public static PointF BezierPoint(PointF[] pts, int start, float t)
        {
            float u = 1 - t;
            float a = u * u * u, b = 3 * u * u * t, c = 3 * u * t * t, e = t * t * t;
            return new PointF(a * pts[start].X + b * pts[start + 1].X + c * pts[start + 2].X + e * pts[start + 3].X,
                              a * pts[start].Y + b * pts[start + 1].Y + c * pts[start + 2].Y + e * pts[start + 3].Y);
        }
    }
}
