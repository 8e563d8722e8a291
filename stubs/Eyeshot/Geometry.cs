// Stand-in for devDept Eyeshot (a commercial CAD component that is not to be had here).
// This is NOT the real component: it holds only the members that PriraTor's code uses,
// written from that code.
using System;
using System.Globalization;

namespace devDept.Geometry
{
    /// <summary>A point in space.</summary>
    public class Point3D
    {
        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }

        public Point3D() { }
        public Point3D(double x, double y, double z) { X = x; Y = y; Z = z; }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0}, {1}, {2}", X, Y, Z);
        }
    }

    /// <summary>A point in the plane.</summary>
    public class Point2D
    {
        public double X { get; set; }
        public double Y { get; set; }

        public Point2D() { }
        public Point2D(double x, double y) { X = x; Y = y; }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0}, {1}", X, Y);
        }
    }

    /// <summary>A direction in space.</summary>
    public class Vector3D
    {
        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }

        public Vector3D() { }
        public Vector3D(double x, double y, double z) { X = x; Y = y; Z = z; }

        /// <summary>The vector from <paramref name="from"/> to <paramref name="to"/>.</summary>
        public Vector3D(Point3D from, Point3D to)
        {
            if (from == null) throw new ArgumentNullException("from");
            if (to == null) throw new ArgumentNullException("to");
            X = to.X - from.X; Y = to.Y - from.Y; Z = to.Z - from.Z;
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0}, {1}, {2}", X, Y, Z);
        }
    }

    /// <summary>A plane through a point, given by its normal.</summary>
    public class Plane
    {
        public Point3D Origin { get; set; }
        public Vector3D AxisZ { get; set; }

        public Plane(Point3D origin, Vector3D normal) { Origin = origin; AxisZ = normal; }
    }

    /// <summary>A rotation as a quaternion: x, y, z then w.</summary>
    public class Quaternion
    {
        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }
        public double W { get; set; }

        public Quaternion(double x, double y, double z, double w) { X = x; Y = y; Z = z; W = w; }
    }

    /// <summary>A curve (the callers only cast it to an Entity and read its Vertices).</summary>
    public interface ICurve
    {
    }
}
