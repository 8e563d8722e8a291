/*
 * Builds one cubic Bézier segment. The constructor stores the four points, measures the curve with
 * calcLength and turns that length into a count of line segments. It then passes the points and
 * the count to a CubicBezierProperties, from which the VectorList is made. ToString writes the
 * segment back as an absolute C command in its own millimetres.
 */
using System;
using System.Drawing;

namespace PriraTor.SvgParser
{
    /// <summary>
    /// C / c, S / s: a cubic Bézier curve, divided into segments per millimetre of its length.
    /// </summary>
    sealed class SvgCubicCurveSegment : SvgPathSegment
    {
        public PointF FirstControlPoint { get; set; }
        public PointF SecondControlPoint { get; set; }

        public SvgCubicCurveSegment(PointF start, PointF firstControlPoint, PointF secondControlPoint, PointF end, int segments)
        {
            Start = start;
            FirstControlPoint = firstControlPoint;
            SecondControlPoint = secondControlPoint;
            End = end;
            // calcLength reads Start, both control points and End, so they must be set before this
            // line. The count is the length times the per-millimetre density, rounded up and at
            // least 1: a 2.3 mm curve at 4 per mm gives ceil(9.2) = 10, and a curve of length zero
            // still gets 1.
            Segments = Math.Max(1, (int)Math.Ceiling(calcLength() * segments));

            CubicBezierProperties bezier = new CubicBezierProperties();
            bezier.Start = new Point(start);
            bezier.Control1 = new Point(firstControlPoint);
            bezier.Control2 = new Point(secondControlPoint);
            bezier.End = new Point(end);
            bezier.Segments = Segments;
            Vector_List = new VectorList(bezier);
        }

        public override string ToString()
        {
            return "C" + FirstControlPoint.ToSvgString() + " " + SecondControlPoint.ToSvgString() + " " + End.ToSvgString();
        }

        /// <summary>
        /// The length of the curve, from a polyline of 32 pieces.
        /// </summary>
        private float calcLength()
        {
            const int pieces = 32;
            double length = 0;
            PointF previous = Start;
            for (int i = 1; i <= pieces; i++)
            {
                // Each step evaluates the Bernstein form at t = i/32 and adds the chord from the
                // previous point, so the sum never exceeds the true arc length; it is exact when
                // both control points lie on the straight line from Start to End.
                double t = i / (double)pieces;
                double u = 1 - t;
                double x = u * u * u * Start.X + 3 * u * u * t * FirstControlPoint.X + 3 * u * t * t * SecondControlPoint.X + t * t * t * End.X;
                double y = u * u * u * Start.Y + 3 * u * u * t * FirstControlPoint.Y + 3 * u * t * t * SecondControlPoint.Y + t * t * t * End.Y;
                length += Math.Sqrt((x - previous.X) * (x - previous.X) + (y - previous.Y) * (y - previous.Y));
                previous = new PointF((float)x, (float)y);
            }
            return (float)length;
        }
    }
}
