/*
 * A quadratic Bézier path segment that flattens itself into vectors on construction. Its length
 * sets the vector count, and BezierProperties builds the list from the start, control and end
 * points.
 */
using System;
using System.Drawing.Drawing2D;
using System.Drawing;

namespace PriraTor.SvgParser
{
    sealed class SvgQuadraticCurveSegment : SvgPathSegment
    {
        public PointF ControlPoint { get; set; }

        /// <summary>
        /// Degree elevation to a cubic: the first cubic control point lies two thirds of the way
        /// from Start to ControlPoint.
        /// </summary>
        private PointF FirstControlPoint
        {
            get
            {
                float cpx = Start.X + (ControlPoint.X - Start.X) * 2.0f / 3.0f;
                float cpy = Start.Y + (ControlPoint.Y - Start.Y) * 2.0f / 3.0f;
                return new PointF(cpx, cpy);
            }
        }
        /// <summary>
        /// The second cubic control point lies one third of the way from ControlPoint to End.
        /// </summary>
        private PointF SecondControlPoint
        {
            get
            {
                float cpx = ControlPoint.X + (End.X - ControlPoint.X) / 3.0f;
                float cpy = ControlPoint.Y + (End.Y - ControlPoint.Y) / 3.0f;
                return new PointF(cpx, cpy);
            }
        }

        public SvgQuadraticCurveSegment(PointF start, PointF controlPoint, PointF end, int segments)
        {
            Start = start;
            ControlPoint = controlPoint;
            End = end;
            // The count is the length times the per-unit count, truncated: a straight 10-unit
            // curve with segments = 2 gives 20.
            Segments = (int)(calcLength(Start, ControlPoint, End) * segments);
            Vector_List = new VectorList(new BezierProperties(new Point(start), new Point(controlPoint), new Point(end), Segments));
        }
        public override string ToString()
        {
            return "Q" + ControlPoint.ToSvgString() + " " + End.ToSvgString();
        }

        /// <summary>
        /// This is the exact arc length. With a = 2(P1−P0) and b = P2−2P1+P0, the squared speed is
        /// At² + Bt + C, and the return line integrates its square root from 0 to 1.
        /// </summary>
        private float calcLength(System.Drawing.PointF Start, System.Drawing.PointF ControlPoint, System.Drawing.PointF End)
        {
            float ax = 2.0f* (ControlPoint.X - Start.X);
            float ay = 2.0f * (ControlPoint.Y - Start.Y);
            float bx = End.X - 2.0f * ControlPoint.X + Start.X;
            float by = End.Y - 2.0f * ControlPoint.Y + Start.Y;
            
            float A = 4.0f*(bx*bx+by*by);
            // A near-zero A means the control point sits at the chord's midpoint, so the curve is
            // straight and the chord length is returned; for example, (0,0),(5,0),(10,0) gives 10.
            if (A < 0.00001)
                return (float)Math.Sqrt((End.X - Start.X) * (End.X - Start.X) + (End.Y - Start.Y) * (End.Y - Start.Y));

            float B = 4.0f * (ax * bx + ay * by);
            float C = ax * ax + ay * ay;

            float Sabc = (float)(2.0 * Math.Sqrt(A * (A + B + C)));
            float A2B = 2.0f * A + B;
            float D = B * B - 4.0f * A * C;
            float Sac = (float)(2.0 * Math.Sqrt(A * C));

            return (float)((Sabc * A2B - D * Math.Log(A2B + Sabc) - (B * Sac - D * Math.Log(B + Sac))) / (8.0 * Math.Pow(A, 1.5)));
        }
    }
}
