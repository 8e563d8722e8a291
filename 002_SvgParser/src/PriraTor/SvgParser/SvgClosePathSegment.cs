using System.Drawing;

namespace PriraTor.SvgParser
{
    /// <summary>
    /// Z / z: a straight vector from the current point back to the start of the subpath;
    /// none when the subpath is already closed.
    /// </summary>
    sealed class SvgClosePathSegment : SvgPathSegment
    {
        public SvgClosePathSegment(PointF start, PointF end) : base(start, end)
        {
            if (start != end)
            {
                Segments = 1;
                Vector_List = new VectorList(new Vector(start.X, start.Y, end.X, end.Y));
            }
        }

        public override string ToString()
        {
            return "z";
        }
    }
}
