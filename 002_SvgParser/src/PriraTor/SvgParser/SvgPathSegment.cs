using System.Drawing;

namespace PriraTor.SvgParser
{
    /// <summary>
    /// One command of path data. Start and End are in the parser's millimetres with y pointing up;
    /// Vector_List holds the vectors that draw the segment, Segments how many the curve was divided into.
    /// </summary>
    abstract class SvgPathSegment
    {
        public PointF Start { get; set; }
        public PointF End { get; set; }

        /// <summary>
        /// The number of line segments that approximate the segment.
        /// </summary>
        public int Segments { get; set; }

        /// <summary>
        /// The vectors of the segment, in millimetres, y pointing up.
        /// </summary>
        public VectorList Vector_List { get; set; }

        protected SvgPathSegment()
        {
            Vector_List = new VectorList();
        }

        protected SvgPathSegment(PointF start, PointF end)
        {
            Start = start;
            End = end;
            Vector_List = new VectorList();
        }
    }
}
