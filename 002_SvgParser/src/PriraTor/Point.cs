/*
 * A mutable single-precision 3D point that also serves as a vector. Constructors, including one
 * that checks an arbitrary object's runtime type, read coordinates from this type, System.Drawing
 * points and devDept geometry points. Negative, Sum, Diff, Scale and MidPoint each build a new
 * Point and leave the receiver unchanged. Only Set and the property setters modify an existing
 * instance. Two-dimensional sources leave Z at zero.
 */
using System;
using System.Xml.Serialization;

namespace PriraTor
{
    [Serializable]
    public class Point : ICloneable
    {
        public float X { get; set; }
        public float Y { get; set; }
        public float Z { get; set; }

        public Point()
        {
            X = 0;
            Y = 0;
            Z = 0;
        }

        public Point(float x, float y)
        {
            X = x;
            Y = y;
            Z = 0;
        }

        public Point(float x, float y, float z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        /// <summary>
        /// Tries the supported types in order. Any other type, including null, throws
        /// LibraryException. Double coordinates from devDept types are narrowed to float, so values
        /// needing more than about seven significant digits lose precision.
        /// </summary>
        public Point(object point)
        {
            if (point is Point)
            {
                Point p = (Point)point;
                X = p.X;
                Y = p.Y;
                Z = p.Z;
            }
            else if (point is System.Drawing.Point)
            {
                System.Drawing.Point p = (System.Drawing.Point)point;
                X = p.X;
                Y = p.Y;
                Z = 0;
            }
            else if (point is System.Drawing.PointF)
            {
                System.Drawing.PointF p = (System.Drawing.PointF)point;
                X = p.X;
                Y = p.Y;
                Z = 0;
            }
            else if (point is devDept.Geometry.Point3D)
            {
                devDept.Geometry.Point3D p = (devDept.Geometry.Point3D)point;
                X = (float)p.X;
                Y = (float)p.Y;
                Z = (float)p.Z;
            }
            else if (point is devDept.Geometry.Point2D)
            {
                devDept.Geometry.Point2D p = (devDept.Geometry.Point2D)point;
                X = (float)p.X;
                Y = (float)p.Y;
                Z = 0;
            }
            else
            {
                throw new LibraryException("Object not supported for Point");
            }
        }

        /// <summary>
        /// Overwrites all three coordinates in place, so every other reference to this instance
        /// sees the new values.
        /// </summary>
        public void Set(Point point)
        {
            X = point.X;
            Y = point.Y;
            Z = point.Z;
        }

        /// <summary>
        /// Euclidean length from the origin, for example (3, 4, 0) gives 5. The sum of squares is
        /// computed in float before the square root.
        /// </summary>
        public float Abs
        {
            get
            {
                return (float)Math.Sqrt(X * X + Y * Y + Z * Z);
            }
        }

        /// <summary>
        /// Static and fixed at 3, even for points built from 2D sources whose Z is zero.
        /// </summary>
        public static int Dimensions
        {
            get
            {
                return 3;
            }
        }

        public Point Negative
        {
            get { return new Point(-X, -Y, -Z); }
        }

        public Point Sum(Point a)
        {
            return new Point(X + a.X, Y + a.Y, Z + a.Z);
        }

        public Point Diff(Point a)
        {
            return new Point(X - a.X, Y - a.Y, Z - a.Z);
        }

        internal static Point Diff(Point a, Point b)
        {
            return new Point(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        }

        public Point Scale(float b)
        {
            float x = X * b;
            float y = Y * b;
            float z = Z * b;
            return new Point(x, y, z);
        }

        /// <summary>
        /// Multiplies in double and narrows each coordinate to float once at the end.
        /// </summary>
        public Point Scale(double b)
        {
            float x = (float)(X * b);
            float y = (float)(Y * b);
            float z = (float)(Z * b);
            return new Point(x, y, z);
        }

        internal static Point Scale(Point a, float b)
        {
            float x = a.X * b;
            float y = a.Y * b;
            float z = a.Z * b;
            return new Point(x, y, z);
        }

        internal static Point Scale(Point a, double b)
        {
            float x = (float)(a.X * b);
            float y = (float)(a.Y * b);
            float z = (float)(a.Z * b);
            return new Point(x, y, z);
        }

        /// <summary>
        /// Adds the two points and then halves the sum, for example (0, 0, 0) and (2, 4, 6) give
        /// (1, 2, 3).
        /// </summary>
        public Point MidPoint(Point a)
        {
            return Scale(new Point(a.X + X, a.Y + Y, a.Z + Z), 0.5f);
        }

        /// <summary>
        /// Returns an independent copy with the same coordinates, typed as object, so callers must
        /// cast it back to Point.
        /// </summary>
        public object Clone()
        {
            try
            {
                return new Point(X, Y, Z);
            }
            catch (Exception e)
            {
                throw new LibraryException(string.Format("Point.Clone error:\n{0}", e.Message));
            }
        }

        #region Methods (Point3D)

        public devDept.Geometry.Point3D ToPoint3D()
        {
            return new devDept.Geometry.Point3D(X, Y, Z);
        }

        /// <summary>
        /// Narrows each double coordinate to float, as the object-based constructor does.
        /// </summary>
        public static Point FromPoint3D(devDept.Geometry.Point3D p)
        {
            return new Point((float)p.X, (float)p.Y, (float)p.Z);
        }

        #endregion
    }
}
