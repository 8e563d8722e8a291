using System.Drawing;
using System.Globalization;

namespace PriraTor.SvgParser
{
    static class PointFExtensions
    {
        /// <summary>
        /// The point as path data writes it: "x y", invariant culture.
        /// </summary>
        public static string ToSvgString(this PointF p)
        {
            return p.X.ToString(CultureInfo.InvariantCulture) + " " + p.Y.ToString(CultureInfo.InvariantCulture);
        }
    }
}
