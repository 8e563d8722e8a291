using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;

namespace PriraTor.SvgParser
{
    /// <summary>
    /// The large-arc flag of an elliptical arc.
    /// </summary>
    enum SvgArcSize
    {
        Small = 0,
        Large = 1
    }

    /// <summary>
    /// The sweep of an elliptical arc in the coordinates it is given in: Positive turns from Start to End
    /// through increasing angles, Negative through decreasing ones. In the parser's coordinates (y up)
    /// Positive is counter-clockwise, so SVG's sweep-flag 1 (clockwise on screen) is Negative there.
    /// </summary>
    enum SvgArcSweep
    {
        Negative = 0,
        Positive = 1
    }

    /// <summary>
    /// A / a: an elliptical arc from Start to End with radii RadiusX, RadiusY, its x axis turned by Angle degrees
    /// (counter-clockwise in the coordinates given), as SVG's endpoint parameterisation (SVG 1.1, F.6.5) defines it:
    /// radii too small are scaled up, a zero radius gives a straight vector, Start equal to End gives nothing.
    /// </summary>
    sealed class SvgArcSegment : SvgPathSegment
    {
        public float RadiusX { get; set; }
        public float RadiusY { get; set; }
        public float Angle { get; set; }
        public SvgArcSize Size { get; set; }
        public SvgArcSweep Sweep { get; set; }

        public SvgArcSegment(PointF start, float radiusX, float radiusY, float angle, SvgArcSize size, SvgArcSweep sweep, PointF end, int segments)
        {
            Start = start;
            End = end;
            RadiusX = Math.Abs(radiusX);
            RadiusY = Math.Abs(radiusY);
            Angle = angle;
            Size = size;
            Sweep = sweep;
            Vector_List = new VectorList();

            if (start == end) { Segments = 0; return; }
            if (RadiusX == 0 || RadiusY == 0)
            {
                Segments = 1;
                Vector_List = new VectorList(new Vector(start.X, start.Y, end.X, end.Y));
                return;
            }

            List<PointF> points = arcPoints(segments);
            Segments = points.Count - 1;
            List<Vector> vectors = new List<Vector>();
            for (int i = 1; i < points.Count; i++)
            {
                vectors.Add(new Vector(points[i - 1].X, points[i - 1].Y, points[i].X, points[i].Y));
            }
            Vector_List = new VectorList(vectors);
        }

        /// <summary>
        /// The points of the arc, Start and End included; segments per millimetre of the arc's length.
        /// </summary>
        private List<PointF> arcPoints(int segments)
        {
            double rx = RadiusX;
            double ry = RadiusY;
            double phi = Angle * Math.PI / 180.0;
            double cos = Math.Cos(phi);
            double sin = Math.Sin(phi);

            // the start point in the ellipse's axes, halfway frame
            double dx = (Start.X - End.X) / 2.0;
            double dy = (Start.Y - End.Y) / 2.0;
            double x1 = cos * dx + sin * dy;
            double y1 = -sin * dx + cos * dy;

            // radii too small to reach: scale them up
            double lambda = (x1 * x1) / (rx * rx) + (y1 * y1) / (ry * ry);
            if (lambda > 1)
            {
                rx *= Math.Sqrt(lambda);
                ry *= Math.Sqrt(lambda);
            }

            // the centre
            double numerator = rx * rx * ry * ry - rx * rx * y1 * y1 - ry * ry * x1 * x1;
            double denominator = rx * rx * y1 * y1 + ry * ry * x1 * x1;
            double root = denominator == 0 ? 0 : Math.Sqrt(Math.Max(0, numerator / denominator));
            if ((Size == SvgArcSize.Large) == (Sweep == SvgArcSweep.Positive)) { root = -root; }
            double cx1 = root * rx * y1 / ry;
            double cy1 = -root * ry * x1 / rx;
            double cx = cos * cx1 - sin * cy1 + (Start.X + End.X) / 2.0;
            double cy = sin * cx1 + cos * cy1 + (Start.Y + End.Y) / 2.0;

            // the start angle and the sweep
            double theta1 = Math.Atan2((y1 - cy1) / ry, (x1 - cx1) / rx);
            double theta2 = Math.Atan2((-y1 - cy1) / ry, (-x1 - cx1) / rx);
            double delta = theta2 - theta1;
            if (Sweep == SvgArcSweep.Positive && delta < 0) { delta += 2 * Math.PI; }
            if (Sweep == SvgArcSweep.Negative && delta > 0) { delta -= 2 * Math.PI; }

            double length = Math.Abs(delta) * (rx + ry) / 2.0;
            int n = Math.Max(1, (int)Math.Ceiling(length * segments));

            List<PointF> points = new List<PointF>();
            points.Add(Start);
            for (int i = 1; i < n; i++)
            {
                double theta = theta1 + delta * i / n;
                double ex = rx * Math.Cos(theta);
                double ey = ry * Math.Sin(theta);
                points.Add(new PointF((float)(cx + cos * ex - sin * ey), (float)(cy + sin * ex + cos * ey)));
            }
            points.Add(End);
            return points;
        }

        public override string ToString()
        {
            return "A" + RadiusX.ToString(CultureInfo.InvariantCulture) + " " + RadiusY.ToString(CultureInfo.InvariantCulture) + " "
                + Angle.ToString(CultureInfo.InvariantCulture) + " " + (int)Size + " " + (int)Sweep + " " + End.ToSvgString();
        }
    }
}
