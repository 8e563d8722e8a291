using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

namespace PriraTor.SvgParser
{
    /// <summary>
    /// The SVG transform attribute: a list of matrix, translate, scale, rotate, skewX and skewY,
    /// applied right to left as SVG does.
    /// The numbers of a transform are SVG user units (px, y down); the vectors it is applied to are
    /// the parser's millimetres with y pointing up. A transform written as the SVG matrix
    /// [a c e; b d f] therefore moves a point (X, Y) of the vectors to
    /// (a X - c Y + e / 3.7795, -b X + d Y - f / 3.7795):
    /// translate(tx, ty) shifts by (tx, -ty) in mm, rotate(angle) turns clockwise as seen, skews flip sign.
    /// </summary>
    static class Transform
    {
        private static readonly Regex transformPattern = new Regex(
            @"\G[\s,]*(matrix|translate|scale|rotate|skewX|skewY)\s*\(([^)]*)\)[\s,]*",
            RegexOptions.CultureInvariant);

        private static readonly Regex numberPattern = new Regex(
            @"[+-]?(?:\d+\.?\d*|\.\d+)(?:[eE][+-]?\d+)?",
            RegexOptions.CultureInvariant);

        /// <summary>
        /// Applies an SVG transform list to vectors in millimetres, y pointing up.
        /// </summary>
        /// <param name="vectors">The vectors of the element (not changed).</param>
        /// <param name="transform">The value of the transform attribute, e.g. "translate(10,20) rotate(45)".</param>
        /// <returns>The transformed vectors.</returns>
        public static VectorList ApplyTransforms(VectorList vectors, string transform)
        {
            try
            {
                if (vectors == null) { return new VectorList(); }
                if (String.IsNullOrWhiteSpace(transform) || transform.Trim() == "none") { return vectors; }

                return ApplyMatrix(vectors, ParseTransformList(transform));
            }
            catch (Exception e)
            {
                throw new SvgException(String.Format("Transform.ApplyTransforms(): {0}", e.Message));
            }
        }

        /// <summary>
        /// The matrix {a, b, c, d, e, f} of an SVG transform list, in SVG user space (px, y down).
        /// </summary>
        internal static double[] ParseTransformList(string transform)
        {
            double[] matrix = Identity();
            int position = 0;

            while (position < transform.Length)
            {
                Match match = transformPattern.Match(transform, position);
                if (!match.Success || match.Length == 0)
                {
                    if (transform.Substring(position).Trim(' ', '\t', '\r', '\n', ',').Length == 0) { break; }
                    throw new SvgException(String.Format("\"{0}\" is not a transform list.", transform));
                }
                position += match.Length;

                // the list is applied right to left: the matrix of the list is the product left to right
                matrix = Multiply(matrix, ParseOne(match.Groups[1].Value, match.Groups[2].Value));
            }
            return matrix;
        }

        private static double[] ParseOne(string name, string arguments)
        {
            List<double> a = new List<double>();
            string rest = numberPattern.Replace(arguments, m =>
            {
                a.Add(Double.Parse(m.Value, NumberStyles.Float, CultureInfo.InvariantCulture));
                return " ";
            });
            if (rest.Trim(' ', '\t', '\r', '\n', ',').Length != 0)
            {
                throw new SvgException(String.Format("{0}({1}) has an argument that is not a number.", name, arguments));
            }

            switch (name)
            {
                case "matrix":
                    {
                        if (a.Count != 6) { break; }
                        return new double[] { a[0], a[1], a[2], a[3], a[4], a[5] };
                    }
                case "translate":
                    {
                        if (a.Count == 1) { return new double[] { 1, 0, 0, 1, a[0], 0 }; }
                        if (a.Count == 2) { return new double[] { 1, 0, 0, 1, a[0], a[1] }; }
                        break;
                    }
                case "scale":
                    {
                        if (a.Count == 1) { return new double[] { a[0], 0, 0, a[0], 0, 0 }; }
                        if (a.Count == 2) { return new double[] { a[0], 0, 0, a[1], 0, 0 }; }
                        break;
                    }
                case "rotate":
                    {
                        if (a.Count != 1 && a.Count != 3) { break; }
                        double radians = a[0] * Math.PI / 180.0;
                        double cos = Math.Cos(radians);
                        double sin = Math.Sin(radians);
                        double[] rotation = new double[] { cos, sin, -sin, cos, 0, 0 };
                        if (a.Count == 1) { return rotation; }
                        // rotate(angle, cx, cy) = translate(cx, cy) rotate(angle) translate(-cx, -cy)
                        return Multiply(Multiply(new double[] { 1, 0, 0, 1, a[1], a[2] }, rotation), new double[] { 1, 0, 0, 1, -a[1], -a[2] });
                    }
                case "skewX":
                    {
                        if (a.Count != 1) { break; }
                        return new double[] { 1, 0, Math.Tan(a[0] * Math.PI / 180.0), 1, 0, 0 };
                    }
                case "skewY":
                    {
                        if (a.Count != 1) { break; }
                        return new double[] { 1, Math.Tan(a[0] * Math.PI / 180.0), 0, 1, 0, 0 };
                    }
            }
            throw new SvgException(String.Format("{0}({1}) has the wrong number of arguments.", name, arguments));
        }

        internal static double[] Identity()
        {
            return new double[] { 1, 0, 0, 1, 0, 0 };
        }

        /// <summary>
        /// The product l * r of two SVG matrices {a, b, c, d, e, f}: r applies first.
        /// </summary>
        internal static double[] Multiply(double[] l, double[] r)
        {
            return new double[]
            {
                l[0] * r[0] + l[2] * r[1],
                l[1] * r[0] + l[3] * r[1],
                l[0] * r[2] + l[2] * r[3],
                l[1] * r[2] + l[3] * r[3],
                l[0] * r[4] + l[2] * r[5] + l[4],
                l[1] * r[4] + l[3] * r[5] + l[5]
            };
        }

        /// <summary>
        /// Applies an SVG user-space matrix {a, b, c, d, e, f} (px, y down) to vectors in millimetres, y up.
        /// </summary>
        internal static VectorList ApplyMatrix(VectorList vectors, double[] m)
        {
            VectorList output = new VectorList();
            foreach (Vector v in vectors.vectors)
            {
                output.vectors.Add(new Vector(apply(m, v.Start), apply(m, v.End)));
            }
            return output;
        }

        private static Point apply(double[] m, Point p)
        {
            double x = m[0] * p.X - m[2] * p.Y + m[4] / SvgShape.PxPerMm;
            double y = -m[1] * p.X + m[3] * p.Y - m[5] / SvgShape.PxPerMm;
            return new Point((float)x, (float)y, p.Z);
        }
    }
}
