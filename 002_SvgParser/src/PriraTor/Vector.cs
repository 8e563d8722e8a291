/*
 * Defines a straight segment with two ends, Start and End. Each constructor builds new Point
 * objects for the ends, and Clone goes through the copy constructor. Two vectors are equal when
 * all six end coordinates match exactly.
 */
using System;

namespace PriraTor
{
    /// <summary>
    /// A straight line from Start to End; the element of VectorList.
    /// </summary>
    [Serializable]
    public class Vector : ICloneable
    {
        public static int PointsPerVector = 2;

        public Point Start { get; set; }
        public Point End { get; set; }

        public Vector()
        {
            Start = new Point();
            End = new Point();
        }

        public Vector(Point start, Point end)
        {
            Start = new Point(start);
            End = new Point(end);
        }

        public Vector(Vector vector) : this(vector.Start, vector.End) { }

        public Vector(float x1, float y1, float x2, float y2)
        {
            Start = new Point(x1, y1);
            End = new Point(x2, y2);
        }

        public float Length
        {
            get { return End.Diff(Start).Abs; }
        }

        public object Clone()
        {
            return new Vector(this);
        }

        public override bool Equals(object obj)
        {
            Vector v = obj as Vector;
            // Compares the coordinates as exact floats and keeps direction, so (0,0)->(1,1) is not
            // equal to (1,1)->(0,0). A null or a non-Vector argument gives false.
            return v != null && Start.X == v.Start.X && Start.Y == v.Start.Y && Start.Z == v.Start.Z
                && End.X == v.End.X && End.Y == v.End.Y && End.Z == v.End.Z;
        }

        public override int GetHashCode()
        {
            // Uses only X and Y of both ends and leaves out Z. Vectors that are equal under Equals
            // still get the same hash, because every value used here is one that Equals compares.
            return Start.X.GetHashCode() ^ (Start.Y.GetHashCode() << 2) ^ (End.X.GetHashCode() << 4) ^ (End.Y.GetHashCode() << 6);
        }
    }
}
