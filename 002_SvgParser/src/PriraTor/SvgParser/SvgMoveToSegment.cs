using System.Drawing;

namespace PriraTor.SvgParser
{
    /// <summary>
    /// M / m: moves the current point; draws nothing.
    /// </summary>
    sealed class SvgMoveToSegment : SvgPathSegment
    {
        public SvgMoveToSegment(PointF start, PointF end) : base(start, end)
        {
            Segments = 0;
        }

        public SvgMoveToSegment(PointF moveTo) : this(moveTo, moveTo) { }

        public override string ToString()
        {
            return "M" + End.ToSvgString();
        }
    }
}
