using System.Drawing;

namespace PriraTor.SvgParser
{
    /// <summary>
    /// L / l, H / h, V / v: one straight vector from Start to End.
    /// </summary>
    sealed class SvgLineSegment : SvgPathSegment
    {
        public SvgLineSegment(PointF start, PointF end) : base(start, end)
        {
            Segments = 1;
            Vector_List = new VectorList(new Vector(start.X, start.Y, end.X, end.Y));
        }

        public override string ToString()
        {
            return "L" + End.ToSvgString();
        }
    }
}
