using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using ScanPackHelper;
using devDept.Eyeshot.Entities;
using devDept.Eyeshot.Translators;
using devDept.Geometry;
using devDept.Graphics;

namespace PriraTor
{
	/// <summary>
	/// List of doubles of X, Y and Z elements in space.  List of pairs or triplets.
	/// </summary>
	public class PointList : Support
	{
		/// <summary>
		/// The initializer keeps the list non-null for constructors that never assign it, such as
		/// the DxfProperties one before ReadDxf fills it.
		/// </summary>
		public List<Point> points = new List<Point>();
		/// <summary>
		/// Zero means not calculated. Each ToPointList overload resets it to zero, and Rotate and
		/// the barcode, DXF and projection constructors leave it at zero.
		/// </summary>
		private float minimum_spacing_between_adjacent_points;
		private Barcode markBarcode;

		public int EncodedColumns
		{
			get
			{
				// Only the BarcodeProperties constructor sets markBarcode, so every other list
				// reports zero.
				if (markBarcode == null)
					return 0;
				else
					return markBarcode.EncodedColumns;
			}
		}

		public int EncodedRows
		{
			get
			{
				if (markBarcode == null)
					return 0;
				else
					return markBarcode.EncodedRows;
			}
		}

		/// <summary>
		/// Returns the absolute value of the minimum distance between two adjcent points in the list of points.  
		/// This is primarily used between the points within a vector.  A value of 0.0 means that it has not been calculated for the list of points and should not be used.
		/// </summary>
		public float MinimumSpacingBetweenAdjacentPoints
		{
			set
			{
				this.minimum_spacing_between_adjacent_points = value; 
			}
			
			get { return this.minimum_spacing_between_adjacent_points; }
		}
		/// <summary>
		/// Find the center of the list of points.
		/// </summary>
		public Point Center
		{
			get 
			{
				// Midpoint of the bounding box from MinMax, not the average of the points, e.g. X
				// from -2 to 6 gives 2. An empty list gives (0, 0, 0).
				Point center = new Point();
				try
				{
					if (points.Count > 0)
					{
						Point min = new Point(0f, 0f, 0f);
						Point max = new Point(0f, 0f, 0f);
						MinMax(points, ref min, ref max);
						center.X = (max.X - min.X) / 2.00f + min.X;
						center.Y = (max.Y - min.Y) / 2.00f + min.Y;
						center.Z = (max.Z - min.Z) / 2.00f + min.Z;
					}
	            }
	            catch (Exception exception)
	            {
	                throw new LibraryException(String.Format("PointList.Center error:\n{0}", exception.Message));
	            }
				return center; 
			}
		}
		/// <summary>
		/// Returns the number of points in the list.
		///</summary>
		public int Count
		{
			get
			{
				return points.Count;
			}
		}

		#region Constructors
		/// <summary>
		/// Create a PointList without any points.
		/// </summary>
		public PointList()
		{
			points = new List<Point>();
			minimum_spacing_between_adjacent_points = 0;
		}
		/// <summary>
		/// Create a list of points from another list of points.
		/// </summary>
        public PointList(List<Point> list_of_points)
        {
			points = new List<Point>();
            foreach (var point in list_of_points)
            {
                // Clones so that later edits to the caller's points do not reach this list.
                points.Add((Point)point.Clone());
            }
			minimum_spacing_between_adjacent_points = MimimumSpacing(points);
        }
		/// <summary>
		/// Create a list of points that only has one point.
		/// </summary>
		/// <param name="point">Point to be added to the list of points.</param>
        public PointList(Point point)
        {
			points = new List<Point>();
			points.Add((Point)point.Clone());
			minimum_spacing_between_adjacent_points = 0;
        }
		/// <summary>
		/// Create a list of points from another list.
		/// </summary>
		/// <param name="pointlist">Another list of points.</param>
        public PointList(PointList pointlist)
        {
			points = new List<Point>();
            for (int i = 0; i < pointlist.points.Count; i++)
            {
                points.Add((Point)pointlist.points[i].Clone());
            }
			minimum_spacing_between_adjacent_points = MimimumSpacing(points);
        }
		/// <summary>
		/// Create a list of points that represent a square.
		/// </summary>
		/// <param name="box">Square properties, width and radius.</param>
        public PointList(BoxProperties box)
        {
            try
            {
                points = new List<Point>();
				// Corners are centred on the origin; the names treat negative Y as the upper edge.
				Point upperleft  = new Point(-box.Width / 2.0f, -box.Height / 2.0f);
				Point upperright = new Point( box.Width / 2.0f, -box.Height / 2.0f);
				Point lowerright = new Point( box.Width / 2.0f,  box.Height / 2.0f);
				Point lowerleft  = new Point(-box.Width / 2.0f,  box.Height / 2.0f);
				// A zero or negative radius gives four sharp corners in the order upper right,
				// upper left, lower left, lower right.
				if (box.Radius <= 0)
				{
					points.Add(upperright);
					points.Add(upperleft);
					points.Add(lowerleft);
					points.Add(lowerright);
				}
				else
				{
				// Each corner arc starts Radius from the corner along one edge, heads toward the
				// corner and ends Radius along the other edge. This makes a quarter circle of
				// radius Radius. Each corner adds Segments + 1 points, and the arcs are not joined
				// by shared points.
				points.AddRange(GetArcPoints(new Point(upperright.X, upperright.Y + box.Radius), upperright, new Point(upperright.X - box.Radius, upperright.Y), box.Segments));
				points.AddRange(GetArcPoints(new Point(upperleft.X  + box.Radius,  upperleft.Y),   upperleft,  new Point(upperleft.X,   upperleft.Y  + box.Radius), box.Segments));
				points.AddRange(GetArcPoints(new Point(lowerleft.X, lowerleft.Y - box.Radius),    lowerleft, new Point(lowerleft.X  + box.Radius,  lowerleft.Y), box.Segments));
				points.AddRange(GetArcPoints(new Point(lowerright.X- box.Radius, lowerright.Y),   lowerright,new Point(lowerright.X, lowerright.Y - box.Radius), box.Segments));
				}
				minimum_spacing_between_adjacent_points = MimimumSpacing(points);
            }
            catch (Exception exception)
            {
                throw new LibraryException(String.Format("PointList(BoxProperties) error:\n{0}", exception.Message));
            } 
        }
		/// <summary>
		/// Create a list of points that represent an arc. Start and end points as well as a third point that falls between the two.  
		/// </summary>
		/// <param name="arc">Arc properties of start, end point and another point.</param>
        public PointList(ArcProperties arc)
        {
            try
            {
                points = new List<Point>();
                points.AddRange(GetArcPoints(arc.Start, arc.Control, arc.End, arc.Segments));
				minimum_spacing_between_adjacent_points = MimimumSpacing(points);
            }
            catch (Exception exception)
            {
                throw new LibraryException(String.Format("PointList(ArcProperties) error:\n{0}", exception.Message));
            }
        }
		/// <summary>
		/// Create a slot from length and width.
		/// </summary>
		/// <param name="Slot">Length and width of slot.</param>
        public PointList(SlotProperties Slot)
        {
			try
			{
                points = new List<Point>();
				// Each end is a half circle of radius Width / 2. With Length 10 and Width 4, the
				// right end runs from (5, 2), heading toward (10, 2), to (5, -2) around (5, 0).
				// The straight sides are the jumps between the two arcs.
				Point start = new Point( Slot.Length / 2.00f,  Slot.Width / 2.00f);  // start position of slot
				Point end1  = new Point( Slot.Length / 2.00f, -Slot.Width / 2.00f);
				Point start1= new Point(-Slot.Length / 2.00f, -Slot.Width / 2.00f);
				Point end   = new Point(-Slot.Length / 2.00f,  Slot.Width / 2.00f);
				Point right_hand_control = new Point(Slot.Length, Slot.Width / 2.00f);
				Point left_hand_control  = new Point(-Slot.Length,-Slot.Width / 2.00f);
				points.AddRange(GetArcPoints(start, right_hand_control, end1, Slot.NumberOfEndSegments));
				points.AddRange(GetArcPoints(start1, left_hand_control, end, Slot.NumberOfEndSegments));
				minimum_spacing_between_adjacent_points = MimimumSpacing(points);
			}
            catch (Exception exception)
            {
				throw new LibraryException(String.Format("PointList(SlotProperties) error:\n{0}", exception.Message));
			}
		}
		/// <summary>
		/// Create an arc with a start and end radius, and a starting and ending angle.
		/// </summary>
		/// <param name="arcSlot">Starting angle, number of arc segments, start and end angles, end radius, and start radius.</param>
        public PointList(ArcSlotProperties arcSlot)
        {
			try
			{
                points = new List<Point>();
                // add first arc
                var pt1 = new Point((float)Math.Cos(arcSlot.StartAngle) * arcSlot.StartRadius, (float)Math.Sin(arcSlot.StartAngle) * arcSlot.StartRadius);
                var pt2 = new Point((float)Math.Cos(arcSlot.EndAngle) * arcSlot.StartRadius, (float)Math.Sin(arcSlot.EndAngle) * arcSlot.StartRadius);
                var pt3 = new Point((float)Math.Cos(arcSlot.EndAngle) * arcSlot.EndRadius, (float)Math.Sin(arcSlot.EndAngle) * arcSlot.EndRadius);
                var pt4 = new Point((float)Math.Cos(arcSlot.StartAngle) * arcSlot.EndRadius, (float)Math.Sin(arcSlot.StartAngle) * arcSlot.EndRadius);

                // Each control is its corner moved one unit at right angles to the radius.
                // Math.Sign turns it toward the sweep, so it only sets the arc's starting
                // direction. Its distance does not change the arc.
                var pt1Arc = new Point((float)(pt1.X + Math.Cos(arcSlot.StartAngle + Math.Sign(arcSlot.EndAngle - arcSlot.StartAngle) * Math.PI / 2d)), (float)(pt1.Y + Math.Sin(arcSlot.StartAngle + Math.Sign(arcSlot.EndAngle - arcSlot.StartAngle) * Math.PI / 2d)));
                var pt2Arc = new Point((float)(pt2.X + Math.Cos(arcSlot.EndAngle + Math.Sign(arcSlot.EndAngle - arcSlot.StartAngle) * Math.PI / 2d)), (float)(pt2.Y + Math.Sin(arcSlot.EndAngle + Math.Sign(arcSlot.EndAngle - arcSlot.StartAngle) * Math.PI / 2d)));
                var pt3Arc = new Point((float)(pt3.X + Math.Cos(arcSlot.EndAngle - Math.Sign(arcSlot.EndAngle - arcSlot.StartAngle) * Math.PI / 2d)), (float)(pt3.Y + Math.Sin(arcSlot.EndAngle - Math.Sign(arcSlot.EndAngle - arcSlot.StartAngle) * Math.PI / 2d)));
                var pt4Arc = new Point((float)(pt4.X + Math.Cos(arcSlot.StartAngle - Math.Sign(arcSlot.EndAngle - arcSlot.StartAngle) * Math.PI / 2d)), (float)(pt4.Y + Math.Sin(arcSlot.StartAngle - Math.Sign(arcSlot.EndAngle - arcSlot.StartAngle) * Math.PI / 2d)));

                // Each arc's last point equals the next arc's first point and is removed. The last
                // removal drops the copy of pt1, so the outline is not closed by a repeated point.
                points.AddRange(GetArcPoints(pt1, pt1Arc, pt2, arcSlot.NumberOfArcSegments)); points.RemoveAt(points.Count - 1);
                points.AddRange(GetArcPoints(pt2, pt2Arc, pt3, arcSlot.NumberOfEndSegments)); points.RemoveAt(points.Count - 1);
                points.AddRange(GetArcPoints(pt3, pt3Arc, pt4, arcSlot.NumberOfArcSegments)); points.RemoveAt(points.Count - 1);
                points.AddRange(GetArcPoints(pt4, pt4Arc, pt1, arcSlot.NumberOfEndSegments)); points.RemoveAt(points.Count - 1);
				minimum_spacing_between_adjacent_points = MimimumSpacing(points);
			}
            catch (Exception exception)
            {
                throw new LibraryException(String.Format("PointList(ArcS;ptProperties) error:\n{0}", exception.Message));
            }
		}
		/// <summary>
		/// Creates a list of points representing a barcode (Code39 and Code128 are not supported).
		/// </summary>
		/// <param name="barcode">Barcode type, height, width, serial number and invert properties.</param>
        public PointList(BarcodeProperties barcode)
        {
			try
			{
                // These two types are rejected before any Barcode is created.
                if (barcode.Type == BarcodeType.Code39 || barcode.Type == BarcodeType.Code128)
                {
                    throw new LibraryException(String.Format("PointList is not supported for the currently selected barcode type.\n"));
                }
				markBarcode = new Barcode();
				markBarcode.GenerateListOfCenterPoints(barcode.Type, barcode.SizeX, barcode.SizeY, barcode.SerialNumber, barcode.Invert, barcode.BarcodePropertiesGS1DataMatrix);
				// Replaces the list with the barcode's centre points and then moves their bounding
				// box centre to the origin. markBarcode is kept for EncodedColumns and
				// EncodedRows.
				ToPointList(ref markBarcode.barcode_list_of_center_points);
				Point center = Center;
				Shift(-center.X, -center.Y, -center.Z);
			}
            catch (Exception exception)
            {
                // Unlike the other constructors, this one keeps the inner exception.
                throw new LibraryException(String.Format("PointList(BarcodeProperties) error:\n{0}", exception.Message), exception);
            }
		}
		/// <summary>
		/// Calculates Bezier curve points with a start, end and control points.
		/// </summary>
		/// <param name="bezier">Start, end and control point properties.</param>
        public PointList(BezierProperties bezier)
        {
			try
			{
				points = new List<Point>();
				points.AddRange(GetBezierPoints(bezier.Start, bezier.Control, bezier.End, bezier.Segments));
					minimum_spacing_between_adjacent_points = MimimumSpacing(points);
			}
            catch (Exception exception)
            {
                throw new LibraryException(String.Format("PointList(BezierProperties) error:\n{0}", exception.Message));
            }
		}
		/// <summary>
		/// Calculates a Cubic Bezier curve points with a start, end and control points.
		/// </summary>
		/// <param name="bezier">Start, end and two control point properties.</param>
        public PointList(CubicBezierProperties bezier)
        {
			try
			{
				points = new List<Point>();
				points.AddRange(GetCubicBezierPoints(bezier.Start, bezier.Control1, bezier.Control2, bezier.End, bezier.Segments));
				minimum_spacing_between_adjacent_points = MimimumSpacing(points);
			}
            catch (Exception exception)
            {
                throw new LibraryException(String.Format("PointList(CubicBezierProperties) error:\n{0}", exception.Message));
            }
		}
		/// <summary>
		/// Quadratic Bezier sampled at t = i / segments. For example, segments = 4 samples t =
		/// 0.25, 0.5 and 0.75, giving 5 points. At t = 0.5 the point is 0.25 start + 0.5 control +
		/// 0.25 end. Segments of 1 or less give just the two ends.
		/// </summary>
		private static List<Point> GetBezierPoints(Point start, Point control, Point end, int segments)
		{
			var points = new List<Point>();
			// Start and end are cloned rather than evaluated, so the ends match the inputs
			// exactly.
			points.Add((Point)start.Clone());
			
			for (int i = 1; i < segments; i++)
			{
				double t = i / (double)segments;
				float x = (float)((1f - t) * (1f - t) * start.X + 2.0f * (1f - t) * t * control.X + t * t * end.X);
				float y = (float)((1f - t) * (1f - t) * start.Y + 2.0f * (1f - t) * t * control.Y + t * t * end.Y);
                float z = (float)((1f - t) * (1f - t) * start.Z + 2.0f * (1f - t) * t * control.Z + t * t * end.Z);
				points.Add(new Point(x, y, z));
			}
			points.Add((Point)end.Clone());
			return points;
		}
        /// <summary>
        /// Cubic form of the same sampling; both controls shape the curve, and the ends are copied
        /// exactly.
        /// </summary>
        private static List<Point> GetCubicBezierPoints(Point start, Point control1, Point control2, Point end, int segments)
        {
            var points = new List<Point>();
            points.Add((Point)start.Clone());

            for (int i = 1; i < segments; i++)
            {
                double t = i / (double)segments;
                float x = (float)((1 - t) * (1 - t) * (1 - t) * start.X + 3.0f * (1f - t) * (1f - t) * t * control1.X + 3.0f * (1f - t) * t* t * control2.X + t * t * t * end.X);
                float y = (float)((1 - t) * (1 - t) * (1 - t) * start.Y + 3.0f * (1f - t) * (1f - t) * t * control1.Y + 3.0f * (1f - t) * t * t * control2.Y + t * t * t * end.Y);
                float z = (float)((1 - t) * (1 - t) * (1 - t) * start.Z + 3.0f * (1f - t) * (1f - t) * t * control1.Z + 3.0f * (1f - t) * t * t * control2.Z + t * t * t * end.Z);
                points.Add(new Point(x, y, z));
            }
            points.Add((Point)end.Clone());
            return points;
        }
		/// <summary>
		/// Generates a list of points along an arc through three points.
		/// </summary>
		/// <param name="start">Start of the arc.</param>
		/// <param name="control">Another point along the arc that is not the start or end.</param>
		/// <param name="end">End of the arc.</param>
		/// <param name="segments">Number of segments along the arc.</param>
		/// <returns>List of points along the arc.</returns>
        public static List<Point> GetArcPoints(Point start, Point control, Point end, int segments)
        {
            try
            {

                var points = new List<Point>();

                var fixed_point = start;
                var arc_endpoint = end;

                Point vectP1 = control.Sum(fixed_point.Negative);
                Point vectP2 = arc_endpoint.Sum(fixed_point.Negative);
                Point vectPrp = VectorProduct(vectP1, vectP2);

                double normVp = Norm(vectPrp);
                double normP1 = Norm(vectP1);
                double normP2 = Norm(vectP2);

                // The ratio is the sine of the angle between the two chords. Below 1E-15 the three
                // points are treated as collinear, and only the two ends are returned.
                if ((normVp / normP1 / normP2) < 1E-15)
                {
                    points.Add((Point)fixed_point.Clone());
                    points.Add((Point)arc_endpoint.Clone());
                    return points;
                }

                // Unit normal of the plane through the three points; it fixes the rotation
                // direction.
                Point unitVector_Prp = new Point(Point.Scale(vectPrp, (float)(1.0 / normVp)));

                // Sweep angle equals twice the angle between the chord to control and the chord to
                // end. The radius equals |P2| / (2 sin of that angle). For start (1, 0), control
                // (0, 1) and end (-1, 0), the chord angle is 45 degrees, the sweep is 90 degrees,
                // the radius is the square root of 2 and the centre is (0, -1).
                double fi = 2 * Math.Atan2(normVp, ScalarProduct(vectP1, vectP2));
                double radio = 0.5 * normP2 * normP2 * normP1 / normVp;

                // The centre lies at right angles to the start direction, so the circle is tangent
                // to the line from start to control.
                Point vectCP = VectorProduct(unitVector_Prp, vectP1);

                Point centerArc = fixed_point.Sum(Point.Scale(vectCP, (float)(radio / normP1)));

                Point r1 = fixed_point.Sum(centerArc.Negative);
                // r1 and r2 are equal-length perpendicular radii in the arc plane. Their cos and
                // sin mix walks from start toward end.
                Point r2 = VectorProduct(unitVector_Prp, r1);

                points.Add((Point)start.Clone());
                for (int i = 1; i < segments; i++)
                {
                    double angle = fi * i / segments;
                    Point vectPunto = centerArc.Sum(r1.Scale((float)Math.Cos(angle)).Sum(r2.Scale((float)Math.Sin(angle))));
                    points.Add(vectPunto);
                }
                points.Add((Point)end.Clone());
                return points;
            }
            catch (Exception exception)
            {
                throw new LibraryException(String.Format("GetArcPoints error:\n{0}", exception.Message));
            }
        }

        private static Point VectorProduct(Point a, Point b)
        {
            float i = a.Y * b.Z - a.Z * b.Y;
            float j = a.Z * b.X - a.X * b.Z;
            float k = a.X * b.Y - a.Y * b.X;
            return new Point(i, j, k);
        }

        private static double ScalarProduct(Point a, Point b)
        {
            // Float products are summed in float and widened to double only on return.
            return a.X * b.X + a.Y * b.Y + a.Z * b.Z;
        }
        private static double Norm(Point a)
        {
            return Math.Sqrt(a.X * a.X + a.Y * a.Y + a.Z * a.Z);
        }
		/// <summary>
		/// Generates a list of points from a set of points in a dxf file.
		/// </summary>
		/// <param name="dxf">DXF file path and center properties.</param>
        public PointList(DxfProperties dxf)
        {
			try
			{
				VectorList null_list = null;
				// ReadDxf fills this list directly; the null VectorList means no vectors are
				// collected.
				ReadDxf(dxf, this, null_list);
				if (dxf.Center)
				{
					Point center = Center;
					Shift(-center.X, -center.Y, -center.Z);
				}
			}
            catch (Exception exception)
            {
                throw new LibraryException(String.Format("PointList(DxfProperties) error:\n{0}", exception.Message));
            }
        }
		/// <summary>
		/// Generates a list of two points that represent the diagonal of a set of points or vectors.
		/// </summary>
		/// <param name="properties">A set of vectors or a set of points.</param>
        public PointList(DiagonalProperties properties)
        {
			try
			{
				var original_points = new List<Point>();
	            // If both lists have items, the vector list wins because it is assigned second.
	            // Both empty gives an empty result and zero spacing.
	            if (properties.OriginalPointList.Count != 0)
	            {
					original_points = properties.OriginalPointList.points;
	            }
				if (properties.OriginalVectorList.Count != 0)
				{
					original_points = ToListOfPoints(properties.OriginalVectorList);
				}
	            points = new List<Point>();
				if (original_points.Count > 0)
				{
					Point min = new Point(0f, 0f, 0f);
					Point max = new Point(0f, 0f, 0f);
					MinMax(original_points, ref min, ref max);
					// Two dimensions flattens the diagonal onto Z = 0.
					if (properties.Dimensions == 2) {min.Z = 0.0f; max.Z = 0.0f;}
					// Goes through Point(object), so min and max are copied.
					points.Add(new Point(min));
					points.Add(new Point(max));
				}
				minimum_spacing_between_adjacent_points = MimimumSpacing(points);
			}
            catch (Exception exception)
            {
                throw new LibraryException(String.Format("PointList(DiagonalProperties) error:\n{0}", exception.Message));
            }
		}
		/// <summary>
		/// Generates a list of points that represents the extents of a list of points or vectors.  The extents are created using 4 points in an xy plane,
		/// or 8 points in a 3d plane.
		/// </summary>
		/// <param name="properties">Original list of points or vectors, and number dimensions.</param>
        public PointList(ExtentProperties properties)
        {
			try
			{
				var original_points = new List<Point>();
	            if (properties.OriginalPointList.Count != 0)
	            {
					original_points = properties.OriginalPointList.points;
	            }
				if (properties.OriginalVectorList.Count != 0)
				{
					original_points = ToListOfPoints(properties.OriginalVectorList);
				}
	            points = new List<Point>();
				if (original_points.Count > 0)
				{
					Point min = new Point(0f, 0f, 0f);
					Point max = new Point(0f, 0f, 0f);
					MinMax(original_points, ref min, ref max);
					// Bottom face first, then top, each ordered around the rectangle. Any
					// Dimensions other than 3 gives the four corners at Z = 0.
					if (properties.Dimensions == 3)
					{
						points.Add(new Point(min.X,min.Y,min.Z));
						points.Add(new Point(max.X,min.Y,min.Z));
						points.Add(new Point(max.X,max.Y,min.Z));
						points.Add(new Point(min.X,max.Y,min.Z));
						points.Add(new Point(min.X,min.Y,max.Z));
						points.Add(new Point(max.X,min.Y,max.Z));
						points.Add(new Point(max.X,max.Y,max.Z));
						points.Add(new Point(min.X,max.Y,max.Z));
					}
					else
					{
						points.Add(new Point(min.X,min.Y,0.0f));
						points.Add(new Point(max.X,min.Y,0.0f));
						points.Add(new Point(max.X,max.Y,0.0f));
						points.Add(new Point(min.X,max.Y,0.0f));
					}
				}
				minimum_spacing_between_adjacent_points = MimimumSpacing(points);
			}
            catch (Exception exception)
            {
                throw new LibraryException(String.Format("PointList(ExtentProperties) error:\n{0}", exception.Message));
            }
		}
		/// <summary>
		/// Generates a list of points that fill within a set of vectors that represent one or more shape.  The shapes must be closed.
		/// </summary>
		/// <param name="fill">Set of vectors representing within a closed shape, beam diameter and line spacing.</param>
        public PointList(FillProperties fill)
        {
			try
			{
				float x_angle = 0.0f;
				float y_angle = 0.0f;
				bool must_rotate = false;

				// A non-zero NormalToPlane means the shapes are filled in a tilted plane. The
				// normal is turned about X and then about Y until it lies along Z.
				if (fill.NormalToPlane.Start.X != 0.0f || fill.NormalToPlane.Start.Y != 0.0f || fill.NormalToPlane.Start.Z != 0.0f ||
					fill.NormalToPlane.End.X   != 0.0f || fill.NormalToPlane.End.Y   != 0.0f || fill.NormalToPlane.End.Z   != 0.0f)  
				{
					must_rotate = true;
					VectorList vector = new VectorList(); vector.vectors.Add(new Vector(fill.NormalToPlane));
					float dy = vector.vectors[0].End.Y - vector.vectors[0].Start.Y;
					float dz =vector.vectors[0].End.Z - vector.vectors[0].Start.Z;
					x_angle = (float)Math.Atan2(dy, dz);
					vector.Rotate(x_angle, 0.0f, 0.0f);
					float dx = vector.vectors[0].End.X - vector.vectors[0].Start.X;
					dz       = vector.vectors[0].End.Z - vector.vectors[0].Start.Z;
					y_angle = (float)Math.Atan2(dx, dz);
					vector.Rotate(0.0f, -y_angle, 0.0f);
				}

                points = new List<Point>();
			
				// fill shapes
				var fill_type = GetFillType(false, fill);
				var list_of_shapes = new List<PointF[]>();
				var closed_shapes = new VectorList();
				// Open shapes are dropped before filling, and the closed ones are rotated by the
				// same angles found for the normal.
				fill.OriginalVectorList.RemoveAnyUnclosedShapes(ref closed_shapes);
				if (must_rotate)
				{
					closed_shapes.Rotate(x_angle, 0.0f, 0.0f);
					closed_shapes.Rotate(0.0f, -y_angle, 0.0f);
				}
				if (fill.Angle != 0.0)
				{
					closed_shapes.Rotate(-fill.Angle);
				}
				list_of_shapes = closed_shapes.ToListOfArraysOfPointfs();
				WeldShapesBase shapes = new WeldShapesBase();
				// The fill works in 2D on PointF, so Z is lost here. The angle is passed in
				// degrees, while Rotate takes radians.
				List<PointF[]> fill_points = shapes.FillShapesWithLines(list_of_shapes, (float)Gen2Math.Rad2Deg(fill.Angle), fill.Spacing, fill.BeamDiameter, fill_type);
				ToPointList(ref fill_points);
				if (must_rotate)
				{
					// After the rotation the shapes share one Z. It is taken from the first closed
					// shape, so with none left this indexing throws and is wrapped.
					Shift(0.0f, 0.0f, closed_shapes.vectors[0].Start.Z);
				}
				// The steps are undone in reverse order: first the fill angle, then Y, then X.
				// Changing this order would leave the points out of their original plane.
				if (fill.Angle != 0.0)
				{
					Rotate(fill.Angle);
				}
				if (must_rotate)
				{
					Rotate(0.0f, y_angle, 0.0f);
					Rotate(-x_angle, 0.0f, 0.0f);
				}
				minimum_spacing_between_adjacent_points = MimimumSpacing(points);
			}
            catch (Exception exception)
            {
                throw new LibraryException(String.Format("PointList(FillProperties) error:\n{0}", exception.Message));
            }
		}
		/// <summary>
		/// Generates a list of points from a bmp file.
		/// </summary>
		/// <param name="image">Bitmap file, spacing between points,desired image width in mm (height is determined from the aspect ratio of the bmp), invert color and bi-directional.</param>
        public PointList(ImageProperties image)
        {
            try
            {
                SPKPointsFromBitmap bitmap_points = new SPKPointsFromBitmap();
				bitmap_points.Spacing = image.Pitch;
				bitmap_points.InvertColor = image.Invert;
				bitmap_points.ImageFileName = image.FileName;
				bitmap_points.Bidirectional = image.Bidirectional;
                // Points across = width divided by pitch, e.g. 50 / 0.1 = 500.
                bitmap_points.SetBitmap((int)(image.DesiredWidth / image.Pitch)); // points_per_mm * desired_width = desired_points_wide.  If bitmap is bigger than this number, it will get rescaled.
                Point_3d_type[] bmp_points = bitmap_points.ConvertBmp2Points();
                ToPointList(bmp_points);
				// Pitch is taken as the spacing instead of being measured.
				minimum_spacing_between_adjacent_points = image.Pitch;
            }
            catch (Exception exception)
            {
                throw new LibraryException(String.Format("PointList(ImageProperties) error:\n{0}", exception.Message));
            }
        }
		/// <summary>
		/// Generates a list of 2 points centered at 0 along the X-axis that represent a line.
		/// </summary>
		/// <param name="line">Line length.</param>
        public PointList(LineProperties line)
        {
			try
			{
				points = new List<Point>();
				points.Add(new Point(-line.Length / 2.0f, 0.0f, 0.0f));
				points.Add(new Point(-line.Length / 2.0f + line.Length, 0.0f, 0.0f));
				minimum_spacing_between_adjacent_points = MimimumSpacing(points);
			}
            catch (Exception exception)
            {
                throw new LibraryException(String.Format("PointList(LineProperties) error:\n{0}", exception.Message));
            }
		}
		/// <summary>
		/// Generates a list of points centered at 0 along the XY-plane that represents a polygon.
		/// </summary>
		/// <param name="polygon">Number of sides and radius from the center.</param>
        public PointList(PolygonProperties polygon)
        {
	        try
	        {
	            points = new List<Point>();
	            // Fewer than three sides gives an empty list. The first vertex lies on +X at
	            // Radius.
	            if (polygon.NumberOfSides >= 3)
	            {
	                var start_angle = 0.0;
	                var incremental_angle = (float)(2 * Math.PI / polygon.NumberOfSides);
	                var n = 0;
	                while (n < polygon.NumberOfSides)
	                {
	                    points.Add(new Point((float)(polygon.Radius * Math.Cos(start_angle)), (float)(polygon.Radius * Math.Sin(start_angle)), 0.0f));
	                    n++;
	                    start_angle += incremental_angle;
	                }
	            }
				minimum_spacing_between_adjacent_points = MimimumSpacing(points);
	        }
	        catch (Exception exception)
	        {
	            throw new LibraryException(String.Format("PointList(PolygonProperties) error:\n{0}", exception.Message));
	        }
		}
		/// <summary>
		/// Generates a list of points on an ellipse that has a semi-major axis of RX and semi-minor axis of RY, a number of segments, and a center of zero.
		/// </summary>
		/// <param name="ellipse">Ellipse parameters.</param>
        public PointList(EllipseProperties ellipse)
        {
	        try
	        {
	            points = new List<Point>();
	            // Needs more than three segments; three or fewer give an empty list.
	            if (ellipse.Segments > 3)
	            {
	                var start_angle = 0.0;
	                var incremental_angle = 2 * Math.PI / ellipse.Segments;
	                var n = 0;
	                while (n < ellipse.Segments)
					{
						float x = (float)(ellipse.RX * Math.Cos(start_angle));
						float y = (float)(ellipse.RY * Math.Sin(start_angle));
	                    points.Add(new Point(x, y));
	                    n++;
	                    start_angle += incremental_angle;
	                }
	            }
				minimum_spacing_between_adjacent_points = MimimumSpacing(points);
	        }
	        catch (Exception exception)
	        {
	            throw new LibraryException(String.Format("PointList(PolygonProperties) error:\n{0}", exception.Message));
	        }
		}
		/// <summary>
		/// Generates a list of points that are the projection of a list of points or vectors onto a solid object.
		/// </summary>
		/// <param name="properties">Object to be projected onto, projection source, and a list of points or a list of vectors to be projected.</param>
        public PointList(ProjectionProperties properties)
        {
			try
			{
				var projected_points = new List<Point>();
				ReadSTL reader = new ReadSTL(properties.SolidObject);
				reader.DoWork();
				// Only the first entity read from the STL is used as the mesh.
				Mesh mesh = (Mesh)reader.Entities[0];
				// Vectors take precedence over points; if both are empty the list stays empty and
				// the spacing stays zero.
				if (properties.SetOfVectors.Count != 0)
				{
					ProjectOntoMesh(mesh, properties.Source, properties.SetOfVectors.vectors, ref projected_points);
				}
				else if (properties.SetOfPoints.Count != 0)
				{
					ProjectOntoMesh(mesh, properties.Source, properties.SetOfPoints.points, ref projected_points);
				}			
				points = projected_points;
			}
            catch (Exception exception)
            {
                throw new LibraryException(String.Format("PointList(ProjectionProperties) error:\n{0}", exception.Message));
            }
		}
		/// <summary>
		/// Generates a list of points that create a spiral that is as big as RadiusMax from the center.
		/// </summary>
		/// <param name="spiral">Maximum radius, points per 360 degrees, and spacing between each 360 degree turn.</param>
        public PointList(SpiralProperties spiral)
        {
			try
			{
				points = new List<Point>();
				double ang = 0;
				double r = 0;
				// A zero step count or zero turn spacing gives an empty list. This also avoids
				// dividing by zero and a loop whose radius never grows.
				if (spiral.PointsPerTurn != 0 && spiral.SpacingTurnToTurn != 0.0f)
				{
					// Archimedean spiral r = ang * SpacingTurnToTurn / 2 pi. With 4 points per
					// turn and spacing 1, r grows by 0.25 per step. The 0.9999999 factors keep
					// points that land on RadiusMax or RadiusMin despite rounding.
					while (Math.Abs(r) * 0.9999999 <= Math.Abs(spiral.RadiusMax))
					{
						// Points inside RadiusMin are skipped but still advance the angle, so the
						// pattern matches an unclipped spiral.
						if (Math.Abs(r) >= Math.Abs(spiral.RadiusMin) * 0.99999999) // if r is greater than rmin (or rmin is negative), then add point to PointList
						{
                            points.Add(new Point((float)(r * Math.Cos(ang)), (float)(r * Math.Sin(ang)), 0.0f));
						}
						ang += 2 * Math.PI / spiral.PointsPerTurn;
						r = ang * spiral.SpacingTurnToTurn / 2 / Math.PI;
					}
				}
				minimum_spacing_between_adjacent_points = MimimumSpacing(points);
			}
	        catch (Exception exception)
	        {
	            throw new LibraryException(String.Format("PointList(SpiralProperties) error:\n{0}", exception.Message));
	        }
		}
		#endregion Constructors

		/// <summary>
		/// Appends a PointList of additional_points to the end of this PointList of points.
		/// </summary>
		/// <param name="additional_points">Points to be added to this list of points.</param>
		public void Append(PointList additional_points)
		{
			try
			{
				int number_of_additional_points = additional_points.points.Count;
				for (int n = 0; n < number_of_additional_points; n++)
				{
					// Added points are cloned, and the spacing is recomputed over the whole list
					// on every call.
					points.Add((Point)additional_points.points[n].Clone());
				}
				minimum_spacing_between_adjacent_points = MimimumSpacing(points);
			}
			catch (Exception exception)
			{
				throw new LibraryException(String.Format("PointList.Append error:\n{0}", exception.Message));
            }
		}
		/// <summary>
		/// Appends a new point to this list of points.
		/// </summary>
		/// <param name="point">New point added to the end of the list.</param>
		public void Append(Point point)
		{
			try
			{
				points.Add((Point)point.Clone());
				minimum_spacing_between_adjacent_points = MimimumSpacing(points);
			}
			catch (Exception exception)
			{
				throw new LibraryException(String.Format("PointList.Append error:\n{0}", exception.Message));
			}
		}
		/// <summary>
		/// Fits the PointList to the maximum dimensions of a solid.
		/// </summary>
		/// <param name="fit_x">X-dimension of the solid.</param>
		/// <param name="fit_y">Y-dimension of the solid.</param>
		/// <param name="fit_z">Z-dimension of the solid.</param>
        public void Fit(float fit_x, float fit_y, float fit_z)
        {
			try
			{
				// using the diagonal, determine the x, y, and z dimensions of the data in PointList
				fit_x = Math.Abs(fit_x);
				fit_y = Math.Abs(fit_y);
				fit_z = Math.Abs(fit_z);
				PointList diagonal = new PointList(new DiagonalProperties(this, 3));
				// Element returns (0, 0, 0) past the end, so an empty list gives zero extents.
				float list_fit_x = Math.Abs(diagonal.Element(1).X - diagonal.Element(0).X);
				float list_fit_y = Math.Abs(diagonal.Element(1).Y - diagonal.Element(0).Y);
				float list_fit_z = Math.Abs(diagonal.Element(1).Z - diagonal.Element(0).Z);
				// determine the smallest factor need to scale the points in PointList to fit inside
				// the x, y, and z fits.
				float scale_factor_x = ((fit_x != 0) && (list_fit_x != 0)) ? (fit_x / list_fit_x) : Single.MaxValue;
				float scale_factor_y = ((fit_y != 0) && (list_fit_y != 0)) ? (fit_y / list_fit_y) : Single.MaxValue;
				float scale_factor_z = ((fit_z != 0) && (list_fit_z != 0)) ? (fit_z / list_fit_z) : Single.MaxValue;
				float scale_factor = Math.Min(Math.Min(scale_factor_x, scale_factor_y), scale_factor_z);
				// set the scale factor to 1.0 if it is maximum
				if (scale_factor == Single.MaxValue)
				{
					scale_factor = 1.0f;
				}
				// Scaling is about the origin, not the centre of the list.
				Scale(scale_factor,scale_factor,scale_factor);
			}
			catch (Exception exception)
			{
				throw new LibraryException(String.Format("PointList.Fit error:\n{0}", exception.Message));
			}
		}
		/// <summary>
		/// Reverses the order of the points in the list.
		/// </summary>
        public void ReverseOrder()
        {
			try
			{
				points.Reverse();
			}
            catch (Exception exception)
            {
                throw new LibraryException(String.Format("PointList.ReverseOrder error:\n{0}", exception.Message));
            }
        }
		/// <summary>
		/// Rotates the points in PointList about the x, y, and z axes.
		/// </summary>
		/// <param name="radians_x">Angle in the x-axis.</param>
		/// <param name="radians_y">Angle in the y-axis.</param>
		/// <param name="radians_z">Angle in the z-axis.</param>
        public void Rotate(float radians_x, float radians_y, float radians_z)
        {
 			rotate(radians_x, radians_y, radians_z);
       }
        public void Rotate(double radians_x, double radians_y, double radians_z)
        {
			rotate(radians_x, radians_y, radians_z);
        }
        private void rotate(double radians_x, double radians_y, double radians_z)
        {
			try
			{
				Xform_3d_type xx = new Xform_3d_type();
				Xform_3d_type yy = new Xform_3d_type();
				Xform_3d_type zz = new Xform_3d_type();
				Xform_3d_type xy = new Xform_3d_type();
				// The ScanPack library is set up before any transform call.
				InitializeScanPack();
				xx = XformRotateX(radians_x);
				yy = XformRotateY(radians_y);
				zz = XformRotateZ(radians_z);
				uint status;
				// The three axis rotations are multiplied into one matrix. A non-zero status
				// returns silently and leaves the points unchanged.
				status = ScanPackLib.spk_mult_xform(ref yy, ref xx, ref xy);
				if (status != 0) return;
				status = ScanPackLib.spk_mult_xform(ref zz, ref xy, ref xy);
				if (status != 0) return;
				float[] points_array = ToArrayOfFloats();
				// Transforms the flat x, y, z array in place, three floats per point.
				status = ScanPackLib.spk_xform_point_field(ref xy, (uint)points.Count, 0, 1, points_array, points_array.Length);
				if (status != 0) return;
                // Writes back into the existing Point objects, so outside references to them see
                // the rotation, and the spacing reads zero afterwards.
                ToPointList(points_array);
			}
            catch (Exception exception)
            {
                throw new LibraryException(String.Format("PointList.Rotate error:\n{0}", exception.Message));
            }
        }
		/// <summary>
		/// Rotates all the points in PointList about the z-axis.
		/// </summary>
		/// <param name="radians_z">Angle about the z-axis.</param>
        public void Rotate(float radians_z)
        {
			rotate_z(radians_z);
        }
        public void Rotate(double radians_z)
        {
			rotate_z(radians_z);
        }
        private void rotate_z(double radians_z)
        {
			try
			{
				Xform_3d_type zz = new Xform_3d_type();
				InitializeScanPack();
				zz = XformRotateZ(radians_z);
				float[] points_array = ToArrayOfFloats();
				uint status = ScanPackLib.spk_xform_point_field(ref zz, (uint)points.Count, 0, 1, points_array, points_array.Length);
				if (status != 0) return;
                ToPointList(points_array);
			}
            catch (Exception exception)
            {
                throw new LibraryException(String.Format("PointList.rotate error:\n{0}", exception.Message));
            }
        }
		/// <summary>
		/// Removes all points previously added that are below value X along the x-axis.
		/// </summary>
		/// <param name="X">Value in the x-axis.</param>
        public void RemoveBelowX(float X)
        {
			try
			{
				// The copy is used only for its count. Points equal to X are dropped too, and kept
				// points are clones appended one by one, each append recomputing the spacing.
				PointList point_list_new   = new PointList(points);
				PointList kept_points = new PointList();
				for (int i = 0; i < point_list_new.Count; i++)
				{
					if (points.ElementAt(i).X > X)
					{
						kept_points.Append(points.ElementAt(i));
					}
				}
				points = new List<Point>();
				points = kept_points.points;
			}
            catch (Exception exception)
            {
                throw new LibraryException(String.Format("PointList.RemoveBelowX error:\n{0}", exception.Message));
            }
        }
		/// <summary>
		/// Removes all points previously added that are below value Y along the y-axis.
		/// </summary>
		/// <param name="Y">Value in the y-axis.</param>
        public void RemoveBelowY(float Y)
        {
			try
			{
				PointList point_list_new   = new PointList(points);
				PointList kept_points = new PointList();
				for (int i = 0; i < point_list_new.Count; i++)
				{
					if (points.ElementAt(i).Y > Y)
					{
						kept_points.Append(points.ElementAt(i));
					}
				}
				points = new List<Point>();
				points = kept_points.points;
			}
            catch (Exception exception)
            {
                throw new LibraryException(String.Format("PointList.RemoveBelowY error:\n{0}", exception.Message));
            }
        }
		/// <summary>
		/// Removes all points previously added that are below value Z along the z-axis.
		/// </summary>
		/// <param name="Z">Value in the z-axis.</param>
        public void RemoveBelowZ(float Z)
        {
			try
			{
				PointList point_list_new   = new PointList(points);
				PointList kept_points = new PointList();
				for (int i = 0; i < point_list_new.Count; i++)
				{
					if (points.ElementAt(i).Z > Z)
					{
						kept_points.Append(points.ElementAt(i));
					}
				}
				points = new List<Point>();
				points = kept_points.points;
			}
            catch (Exception exception)
            {
                throw new LibraryException(String.Format("PointList.RemoveBelowZ error:\n{0}", exception.Message));
            }
        }
		/// <summary>
		/// Removes a point previously added to the PointList.
		/// </summary>
		/// <param name="point">Point that will be removed.</param>
        public void Remove(Point point)
        {
			try
			{
				// Point does not override Equals, so only this exact instance is removed. An
				// equal-valued copy is not matched, and a missing point leaves the list unchanged.
				points.Remove(point);
			}
            catch (Exception exception)
            {
                throw new LibraryException(String.Format("PointList.Remove error:\n{0}", exception.Message));
            }
        }
		/// <summary>
		/// Removes all points in list that match a point.
		/// </summary>
		/// <param name="point">Point to be removed.</param>
        public void RemoveAll(Point point)
        {
			try
			{
				// Matches by reference, as in Remove.
				points.RemoveAll(point.Equals);
			}
            catch (Exception exception)
            {
                throw new LibraryException(String.Format("PointList.RemoveAll error:\n{0}", exception.Message));
            }
        }
		/// <summary>
		/// Removes a point from the list using its index number (0-base).
		/// </summary>
		/// <param name="index">The index of the point to be removed.</param>
        public void RemoveAt(int index)
        {
			try
			{
				points.RemoveAt(index);
			}
            catch (Exception exception)
            {
                throw new LibraryException(String.Format("PointList.RemoveAt error:\n{0}", exception.Message));
            }
        }
		/// <summary>
		/// Removes all points previously added that are above value X along the x-axis.
		/// </summary>
		/// <param name="X">Value in the x-axis that anything above it will be removed.</param>
        public void RemoveAboveX(float X)
        {
			try
			{
				PointList point_list_new   = new PointList(points);
				PointList kept_points = new PointList();
				// Keeps only points strictly below X; a point equal to X is dropped.
				for (int i = 0; i < point_list_new.Count; i++)
				{
					if (points.ElementAt(i).X < X)
					{
						kept_points.Append(points.ElementAt(i));
					}
				}
				points = new List<Point>();
				points = kept_points.points;
			}
            catch (Exception exception)
            {
                throw new LibraryException(String.Format("PointList.RemoveAboveX error:\n{0}", exception.Message));
            }
        }
		/// <summary>
		/// Removes all points previously added that are above value Y along the y-axis.
		/// </summary>
		/// <param name="Y">Value in the y-axis that anything above it will be removed.</param>
        public void RemoveAboveY(float Y)
        {
			try
			{
				PointList point_list_new   = new PointList(points);
				PointList kept_points = new PointList();
				for (int i = 0; i < point_list_new.Count; i++)
				{
					if (points.ElementAt(i).Y < Y)
					{
						kept_points.Append(points.ElementAt(i));
					}
				}
				points = new List<Point>();
				points = kept_points.points;
			}
            catch (Exception exception)
            {
                throw new LibraryException(String.Format("PointList.RemoveAboveY error:\n{0}", exception.Message));
            }
        }
		/// <summary>
		/// Removes all points previously added that are above value Z along the z-axis.
		/// </summary>
		/// <param name="Z">Value in the z-axis that anything above it will be removed.</param>
        public void RemoveAboveZ(float Z)
        {
			try
			{
				PointList point_list_new   = new PointList(points);
				PointList kept_points = new PointList();
				for (int i = 0; i < point_list_new.Count; i++)
				{
					if (points.ElementAt(i).Z < Z)
					{
						kept_points.Append(points.ElementAt(i));
					}
				}
				points = new List<Point>();
				points = kept_points.points;
			}
            catch (Exception exception)
            {
                throw new LibraryException(String.Format("PointList.RemoveAboveZ error:\n{0}", exception.Message));
            }
        }
		/// <summary>
		/// Scale PointList about the (x, y) axis centered at zero using different scales for x, y and z.
		/// </summary>
		/// <param name="x">Scale factor in the x-axis.</param>
		/// <param name="y">Scale factor in the y-axis.</param>
		/// <param name="z">Scale factor in the z-axis.</param>
        public void Scale(float x, float y, float z)
        {
			try
			{
				Xform_3d_type xy = new Xform_3d_type();
				InitializeScanPack();
				uint status;
				// A non-zero status from building or applying the transform returns silently and
				// leaves the points unscaled.
				status = ScanPackLib.spk_gen_scale_xform(x, y, z, ref xy);
				if (status != 0) return;
				float[] points_array = ToArrayOfFloats();
				status = ScanPackLib.spk_xform_point_field(ref xy, (uint)points.Count, 0, 1, points_array, points_array.Length);
				if (status != 0) return;
                ToPointList(points_array);
				minimum_spacing_between_adjacent_points = MimimumSpacing(points);
			}
            catch (Exception exception)
            {
                throw new LibraryException(String.Format("PointList.Scale error:\n{0}", exception.Message));
            }
        }
		/// <summary>
		/// Scale PointList about the (x, y) axis centered at zero using the same scale for all x, y and z.
		/// </summary>
		/// <param name="scale_factor">Scale size for x, y and z.</param>
        public void Scale(float scale_factor)
        {
			try
			{
				Xform_3d_type xy = new Xform_3d_type();
				InitializeScanPack();
				uint status;
				status = ScanPackLib.spk_gen_scale_xform(scale_factor, scale_factor, scale_factor, ref xy);
				if (status != 0) return;
				float[] points_array = ToArrayOfFloats();
				status = ScanPackLib.spk_xform_point_field(ref xy, (uint)points.Count, 0, 1, points_array, points_array.Length);
				if (status != 0) return;
                ToPointList(points_array);
				minimum_spacing_between_adjacent_points = MimimumSpacing(points);
			}
            catch (Exception exception)
            {
                throw new LibraryException(String.Format("PointList.Scale error:\n{0}", exception.Message));
            }
        }
		/// <summary>
		/// Translate (shift) PointList a vector distance from their origin to a new origin.
		/// </summary>
		/// <param name="x">Size of shift in the x-axis.</param>
		/// <param name="y">Size of shift in the y-axis.</param>
		/// <param name="z">Size of shift in the z-axis.</param>
        public void Shift(float x, float y, float z)
        {
			try
			{
				// Moves the existing Point objects in place. The spacing is kept, since a shift
				// does not change distances.
				for (int i = 0; i < points.Count; i++)
				{
					points[i].X = points[i].X + x;
					points[i].Y = points[i].Y + y;
					points[i].Z = points[i].Z + z;
				}
			}
            catch (Exception exception)
            {
                throw new LibraryException(String.Format("PointList.Shift error:\n{0}", exception.Message));
            }
        }
        public void Shift(Point p)
        {
            Shift(p.X, p.Y, p.Z);
        }
		/// <summary>
		/// Wraps a rectangular grid of points onto a cirle.
		/// </summary>
		/// <param name="radius">Radius of the circle that the grid will be wrapped onto.</param>
		/// <param name="center">Place at the center of the grid on the circle (else place it at the end).</param>
        public void WrapCircle(float radius, bool center)
        {
			try
			{
				PointList rotated_grid = new PointList(points);
				Point grid_center = rotated_grid.Center;
				PointList diagonal;
				PointList circle = new PointList();
				float max_theta, start_theta;
				// An angle of 0 maps to +Y, so the wrapped grid sits above the circle's centre.
				float start_angle = (float)(Math.PI / 2.0f);	// rotate by 90 degrees
				// Works on a centred copy and shifts back at the end, so the result keeps the
				// original centre.
				rotated_grid.Shift(-grid_center.X, -grid_center.Y, -grid_center.Z);
				diagonal = new PointList(new DiagonalProperties(rotated_grid, 3));
				float length = diagonal.Element(1).X - diagonal.Element(0).X;
				// The arc length equals the X extent, so it spans length / radius radians. With
				// length 10 and radius 10, centring gives +0.5 to -0.5 and otherwise 0 to -1.
				if (center)
				{
					max_theta = length / radius / 2.0f;
					start_theta = max_theta - length / radius;
				}
				else
				{
					max_theta = 0.0f;
					start_theta = -(length / radius);
				}
				for (int n = 0; n < rotated_grid.points.Count; n++)
				{
					// Y becomes an offset from the radius, and Z is set to zero.
					float new_radius = radius + rotated_grid.points.ElementAt(n).Y;
					// The leftmost X maps to max_theta and the rightmost to start_theta, so
					// increasing X turns clockwise.
					float theta = max_theta - (max_theta - start_theta) * (rotated_grid.points.ElementAt(n).X - diagonal.Element(0).X) / length;
					circle.points.Add(new Point((float)(new_radius * Math.Cos(start_angle + theta)), (float)(new_radius * Math.Sin(start_angle + theta)), 0.0f));
				}
				circle.Shift(grid_center.X, grid_center.Y, grid_center.Z);
				points = new List<Point>();
				points = circle.points;
				minimum_spacing_between_adjacent_points = MimimumSpacing(points);
			}
            catch (Exception exception)
            {
                throw new LibraryException(String.Format("PointList.WrapCircle error:\n{0}", exception.Message));
            }
        }
		/// <summary>
		/// Wraps a rectangular grid of points onto a cylinder,
		/// </summary>
		/// <param name="radius">Radius of the cylinder.</param>
        public void WrapCylinder(float radius)
        {
			try
			{
				PointList rotated_grid = new PointList(points);
				PointList cylinder = new PointList();
				for (int n = 0; n < rotated_grid.points.Count; n++)
				{
					float cylinder_height = rotated_grid.points.ElementAt(n).Y;
					// Dividing X by radius keeps arc length equal to the grid distance at the
					// surface. Y becomes the height along Z.
					float theta = rotated_grid.points.ElementAt(n).X / radius;
					float new_radius = radius + rotated_grid.points.ElementAt(n).Z;	// keeps (0,0,0) in grid at correct spot on the cylinder
					cylinder.points.Add(new Point((float)(new_radius * Math.Cos(theta)), (float)(new_radius * Math.Sin(theta)), cylinder_height));
				}
				// Two quarter turns, first about Z and then about X, reorient the cylinder.
				cylinder.rotate(0.0f, 0.0f, -Math.PI / 2.00f);
				cylinder.rotate(-Math.PI/2.0f, 0.0f, 0.0f);	// force it to face up
				points = new List<Point>();
				points = cylinder.points;
				minimum_spacing_between_adjacent_points = MimimumSpacing(points);
			}
            catch (Exception exception)
            {
                throw new LibraryException(String.Format("PointList.WrapCylinder error:\n{0}", exception.Message));
            }
        }
		/// <summary>
		/// Wraps a rectangular grid of points onto a sphere.
		/// </summary>
		/// <param name="radius">Radius of the sphere.</param>
		/// <param name="wrap_type">Type of mapping used to wrap the grid onto the sphere.</param>
        public void WrapSphere(float radius, WrapType wrap_type)
        {
			try
			{
				PointList rotated_grid = new PointList(points);
				PointList sphere = new PointList();
				for (int n = 0; n < rotated_grid.Count; n++)
				{
					 float x = rotated_grid.Element(n).X;    // horizontal plane passing through the center of the grid
					 float y = rotated_grid.Element(n).Y;    // horizontal plane passing through the center of the grid
					 // Z lifts the point off the surface, so the radius used is r rather than
					 // radius.
					 float r = rotated_grid.Element(n).Z + radius;	// vertical plane passing through the bottom of the grid
					 float px, py, pz;
					 float theta, phi;
					if (wrap_type == WrapType.Gall)
					{
					 	theta = x / r;
					 	// y = 0 lies on the equator (phi = pi/2). The Mercator branch also gives
					 	// pi - 2 atan(1) = pi/2 at y = 0.
					 	phi = (float)(System.Math.PI / 2.0 - y / r);
					}
					else if (wrap_type == WrapType.Mercator)
					{
						theta = x / r;
						phi = (float)(-2.0 * Math.Atan(Math.Exp(y/r)) + Math.PI);
					}
					else if (wrap_type == WrapType.Isotropic)
					{
						theta = (float)(Math.Atan2(y, x));
						phi = (float)(Math.Sqrt(x * x + y * y) / radius);
					}
					else if (wrap_type == WrapType.Stereographic)
					{
						theta = (float)(x * Math.Sqrt(2.0) / radius);
						phi = (float)(Math.PI / 2.0 - 2.0 * Math.Atan(y/(radius * (1.0 + Math.Sqrt(2.0)/2.0))));
					}
					else
					{
						theta = 0.0f;
						phi = 0.0f;
					}
					if (wrap_type == WrapType.Linear)
					{
					    // Linear drops points farther than radius from the axis, so the result can
					    // have fewer points than the grid.
					    if (Math.Sqrt(x * x + y * y) > radius)
						{
						    continue; // skip this point because its outside of the sphere
						}
						px = x;
						py = y;
						pz = (float)(r * Math.Cos(Math.Asin(Math.Sqrt(x * x + y * y) / radius)));
					}
					else
					{
						px = (float)(r * Math.Cos(theta) * Math.Sin(phi));
						py = (float)(r * Math.Sin(theta) * Math.Sin(phi));
						pz = (float)(r * Math.Cos(phi));
					}
					sphere.Append(new Point(px, py, pz));
				}
				// Isotropic and Linear already place the pole on +Z; the other types get the two
				// quarter turns.
				if (wrap_type == WrapType.Isotropic || wrap_type == WrapType.Linear)
				{
				}
				else
				{
			        sphere.rotate(0.0, 0.0, -Math.PI/2.0);
			        sphere.rotate(-Math.PI/2.0, 0.0, 0.0);	// pole looks at camera
				}
				points = new List<Point>();
				points = sphere.points;
				minimum_spacing_between_adjacent_points = MimimumSpacing(points);
			}
            catch (Exception exception)
            {
                throw new LibraryException(String.Format("PointList.WrapSphere error:\n{0}", exception.Message));
            }
        }
		/// <summary>
		/// Returns a point in the PointList using its index number (0-base).
		/// </summary>
		/// <param name="index">The index of the point to retrieve.</param>
		/// <returns>Point of the index.</returns>
		public Point Element(int index)
		{
			try
			{
				// Past the end, returns a new zero point that is not in the list, so editing it
				// changes nothing. A negative index throws and is wrapped.
				if (index >= points.Count)
				{
					return new Point();
				}
				return points.ElementAt(index);
			}
            catch (Exception exception)
            {
                throw new LibraryException(String.Format("PointList.Element error:\n{0}", exception.Message));
            }
        }
		/// <summary>
		/// Converts a list of points to a float array of x1, y1, z1, x2, y2, z2, ... etc.
		/// </summary>
		/// <returns>An array of x1, y1, z1, x2, y2, z2, ... etc.</returns>
        private float[] ToArrayOfFloats()
        {
            // Point n occupies slots 3n to 3n + 2, so two points give six floats.
            float[] float_array = new float[(points.Count * Point.Dimensions)];
            for (int n = 0; n < points.Count; n++)
            {
				float_array[n * Point.Dimensions]     = points.ElementAt(n).X;
				float_array[n * Point.Dimensions + 1] = points.ElementAt(n).Y;
				float_array[n * Point.Dimensions + 2] = points.ElementAt(n).Z;
            }
            return float_array;
        }
		/// <summary>
		/// Converts a list of points to a Point_3d_type array of (x1, y1, z1), (x2, y2, z2), ... etc.
		/// </summary>
		/// <returns>An array of Point_3d_types.</returns>
        internal Point_3d_type[] ToArrayOfPoint_3d_type()
        {
			Point_3d_type[] points_3d = new Point_3d_type[points.Count];
			for (int n = 0; n < points.Count; n++)
			{
				points_3d[n].x = points.ElementAt(n).X;
				points_3d[n].y = points.ElementAt(n).Y;
				points_3d[n].z = points.ElementAt(n).Z;
			}
            return points_3d;
        }
		/// <summary>
		/// Converts a float array of x1, y1, z1, x2, y2, z2, ... etc. to a list of points and stores the result in PointList.
		/// </summary>
		/// <param name="float_array">An array of floats in the form x1, y1, z1, x2, y2, z2,...etc.</param>
        private void ToPointList(float[] float_array)
        {
            // Writes into the existing points rather than rebuilding the list. The array must not
            // hold more triples than there are points.
            for (int n = 0; n < float_array.Length / Point.Dimensions; n++)
            {
				points.ElementAt(n).X =  float_array[n * Point.Dimensions];
				points.ElementAt(n).Y =  float_array[n * Point.Dimensions + 1];
				points.ElementAt(n).Z =  float_array[n * Point.Dimensions + 2];
            }
			minimum_spacing_between_adjacent_points = 0.0f;
        }
		/// <summary>
		/// Converts a Point_3d_type array of (x1, y1, z1), (x2, y2, z2), ... etc. to a PointList.
		/// </summary>
		/// <param name="point_array">Point_3d_types.</param>
        private void ToPointList(ScanPackHelper.Point_3d_type[] point_array)
        {
            // A null array gives an empty list.
            points = new List<Point>();
			if (point_array != null)
			{
				for (int n = 0; n < point_array.Length; n++)
				{
					points.Add(new Point(point_array[n].x, point_array[n].y, point_array[n].z));
				}
			}
			minimum_spacing_between_adjacent_points = 0.0f;
        }
		/// <summary>
		/// Converts a list of PointF arrays to a PointList.
		/// </summary>
		/// <param name="list_of_polygons">List of PointF.</param>
        private void ToPointList(ref List<PointF[]> list_of_polygons)
        {
            // Polygons are joined into one list, so the breaks between them are lost. Z is set to
            // zero.
            points = new List<Point>();
            for (int i = 0; i < list_of_polygons.Count; i++)
            {
                PointF[] pointfs = list_of_polygons[i];
                int number_of_points = pointfs.GetLength(0);
                for (int j = 0; j < number_of_points; j++)
                {
                    points.Add(new Point(pointfs[j].X, pointfs[j].Y, 0.0f));
                }
            }
			minimum_spacing_between_adjacent_points = 0.0f;
        }
		/// <summary>
		/// Converts a list of PointF to a PointList.
		/// </summary>
		/// <param name="list_of_points">List of PointF.</param>
        private void ToPointList(ref List<PointF> list_of_points)
        {
            points = new List<Point>();
            for (int i = 0; i < list_of_points.Count; i++)
            {
                points.Add(new Point(list_of_points[i].X, list_of_points[i].Y, 0.0f));
            }
			minimum_spacing_between_adjacent_points = 0.0f;
        }
		/// <summary>
		/// Finds the minimum spacing between all the adjcent points and returns it.  This method is used to determine the maximum number 
		/// of segments that can be used in a vector that has a known Arc property assigned to it and will reduce rounding errors to zero.
		/// </summary>
		/// <returns>The shortest length between two adjecent points in the list.</returns>
		private float MimimumSpacing(List<Point> points)
		{
			// Only consecutive pairs are compared, not last to first. Zero or one point gives 0,
			// and so do two equal neighbours, which then reads as not calculated.
			float min = float.MaxValue;
			if (points.Count <= 1) { return 0.0f;}
			for (int i = 0; i < points.Count - 1; i++)
			 {
				var vec = new Vector(points[i], points[i+1]);
				float length = vec.Length;
				if (length < min)
				{
					min = length;
				}
			 }
			return min;
		}
	}
}
