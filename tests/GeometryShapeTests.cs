/*
 * Xunit tests that drive PointList and VectorList through shape generation from property objects,
 * bounding queries, transforms and list editing. The static helpers At, Is and Has compare
 * coordinates, either rounded to Digits places or within Tolerance on each axis. Square gives each
 * caller a fresh closed loop, so a test can edit it without affecting another. The class holds
 * only constants and static helpers, so no state passes between tests. Most tests check shapes by
 * fixed corner values worked out by hand, and check closed outlines with IsClosedLoop.
 */
using PriraTor;
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Tests
{
    // Jobs G1-G4: shapes, bounds, transforms and editing of VectorList and PointList
    // (Rotate and Scale run on the scanner driver's stand-in). Lengths in mm, angles in radians.
    public class GeometryShapeTests
    {
        /// <summary>
        /// Decimal places passed to the xUnit Assert.Equal precision overloads: both values are
        /// rounded to three places before they are compared.
        /// </summary>
        private const int Digits = 3;
        /// <summary>
        /// Absolute per-axis margin used by Has and by the bounds checks, where values are not
        /// compared by rounding.
        /// </summary>
        private const float Tolerance = 1e-3f;
        private const float HalfPi = (float)(Math.PI / 2);
        /// <summary>
        /// cos 45° = sin 45° ≈ 0.7071, so r * R45 gives both coordinates of a point at 45° on a
        /// circle of radius r.
        /// </summary>
        private static readonly float R45 = (float)Math.Sqrt(0.5);

        /// <summary>
        /// Checks all three coordinates, so a stray Z fails the test even for shapes drawn in the
        /// xy plane.
        /// </summary>
        private static void At(float x, float y, float z, Point p) { Assert.Equal(x, p.X, Digits); Assert.Equal(y, p.Y, Digits); Assert.Equal(z, p.Z, Digits); }
        /// <summary>
        /// The two-coordinate form still requires Z to be 0.
        /// </summary>
        private static void At(float x, float y, Point p) { At(x, y, 0, p); }
        /// <summary>
        /// Checks both ends of a flat vector, each with Z 0.
        /// </summary>
        private static void Is(float x1, float y1, float x2, float y2, Vector v) { At(x1, y1, v.Start); At(x2, y2, v.End); }

        /// <summary>
        /// Order-free check: passes if any point lies within Tolerance of (x, y, z) on every axis.
        /// It is used where the test does not fix the order in which corners come out.
        /// </summary>
        private static void Has(IEnumerable<Point> points, float x, float y, float z = 0)
        { Assert.Contains(points, p => Math.Abs(p.X - x) < Tolerance && Math.Abs(p.Y - y) < Tolerance && Math.Abs(p.Z - z) < Tolerance); }

        // Every vector ends where the next one starts, the last one where the first one starts.
        private static void IsClosedLoop(VectorList v)
        {
            // Index (i + 1) % Count wraps the last vector back to the first. Only X and Y of the
            // next start are passed, so every end must also have Z 0. An empty list passes
            // trivially, and a single vector must end at its own start.
            for (int i = 0; i < v.Count; i++) At(v.Element((i + 1) % v.Count).Start.X, v.Element((i + 1) % v.Count).Start.Y, v.Element(i).End);
        }

        /// <summary>
        /// Plain 3D Euclidean distance, used to compare radii about the fitted circle centre.
        /// </summary>
        private static float Distance(Point a, Point b) { return (float)Math.Sqrt((a.X - b.X) * (a.X - b.X) + (a.Y - b.Y) * (a.Y - b.Y) + (a.Z - b.Z) * (a.Z - b.Z)); }

        // (0,0) -> (10,0) -> (10,10) -> (0,10) -> (0,0)
        private static VectorList Square()
        { return new VectorList(new List<Vector> { new Vector(0, 0, 10, 0), new Vector(10, 0, 10, 10), new Vector(10, 10, 0, 10), new Vector(0, 10, 0, 0) }); }

        [Fact]
        public void LinePolygonBoxAndEllipseHaveTheirCorners()
        {
            // A line of Length 10 is centred on the origin along x, giving two points 5 mm either
            // side.
            PointList line = new PointList(new LineProperties { Length = 10 });
            Assert.Equal(2, line.Count);
            At(-5, 0, line.Element(0)); At(5, 0, line.Element(1));
            VectorList lineVectors = new VectorList(new LineProperties { Length = 10 });
            // Assert.Single also fixes that a line yields exactly one vector.
            Is(-5, 0, 5, 0, Assert.Single(lineVectors.vectors));

            // Four corners at radius 10, the first on the +x axis and the rest a quarter turn
            // counterclockwise each.
            PointList polygon = new PointList(new PolygonProperties(4, 10));
            Assert.Equal(4, polygon.Count);
            At(10, 0, polygon.Element(0)); At(0, 10, polygon.Element(1)); At(-10, 0, polygon.Element(2)); At(0, -10, polygon.Element(3));
            // Vector i runs from corner i to corner i + 1, and the last one closes back to corner
            // 0.
            VectorList polygonVectors = new VectorList(new PolygonProperties(4, 10));
            Assert.Equal(4, polygonVectors.Count);
            Is(10, 0, 0, 10, polygonVectors.Element(0));
            IsClosedLoop(polygonVectors);
            Assert.Equal(3, new VectorList(new PolygonProperties(3, 10)).Count);

            // A 20 x 10 box is centred on the origin, so its corners are (±10, ±5). Their order is
            // left open, hence Has.
            PointList box = new PointList(new BoxProperties(20, 10));
            VectorList boxVectors = new VectorList(new BoxProperties(20, 10));
            Assert.Equal(4, box.Count);
            Assert.Equal(4, boxVectors.Count);
            IsClosedLoop(boxVectors);
            foreach (float x in new[] { -10f, 10f })
                foreach (float y in new[] { -5f, 5f })
                {
                    Has(box.points, x, y);
                    // The starts of the four closed-loop vectors must cover all four corners.
                    Has(boxVectors.vectors.Select(v => v.Start), x, y);
                }

            // Semi-axes 10 along x and 5 along y, sampled at quarter turns starting on +x.
            PointList ellipse = new PointList(new EllipseProperties(10, 5, 4));
            Assert.Equal(4, ellipse.Count);
            At(10, 0, ellipse.Element(0)); At(0, 5, ellipse.Element(1)); At(-10, 0, ellipse.Element(2)); At(0, -5, ellipse.Element(3));
            VectorList ellipseVectors = new VectorList(new EllipseProperties(10, 5, 4));
            Assert.Equal(4, ellipseVectors.Count);
            IsClosedLoop(ellipseVectors);
        }

        [Fact]
        public void ArcsAndBeziersRunFromStartToEndThroughTheirCurve()
        {
            // Four segments give five points, because both ends are included.
            ArcProperties arc = new ArcProperties { Start = new Point(10, 0), Control = new Point(10, 10), End = new Point(-10, 0), Segments = 4 };
            PointList arcPoints = new PointList(arc);
            Assert.Equal(5, arcPoints.Count);
            At(10, 0, arcPoints.Element(0)); At(-10, 0, arcPoints.Element(4));
            // The circle through the first, middle and last points holds every point.
            Point a = arcPoints.Element(0), b = arcPoints.Element(2), c = arcPoints.Element(4);
            // Circumcentre of a, b and c. As a worked example with (10,0), (0,10) and (-10,0): d =
            // 2 * (100 + 0 + 100) = 400, both numerators come to 0, and the centre is (0,0). d
            // would be 0 for three collinear points.
            double d = 2 * (a.X * (b.Y - c.Y) + b.X * (c.Y - a.Y) + c.X * (a.Y - b.Y));
            double a2 = a.X * a.X + a.Y * a.Y, b2 = b.X * b.X + b.Y * b.Y, c2 = c.X * c.X + c.Y * c.Y;
            Point centre = new Point((float)((a2 * (b.Y - c.Y) + b2 * (c.Y - a.Y) + c2 * (a.Y - b.Y)) / d), (float)((a2 * (c.X - b.X) + b2 * (a.X - c.X) + c2 * (b.X - a.X)) / d));
            // Every sampled point, not only the three used above, must lie at the same radius to
            // Digits places.
            foreach (Point p in arcPoints.points) Assert.Equal(Distance(a, centre), Distance(p, centre), Digits);
            VectorList arcVectors = new VectorList(arc);
            Assert.Equal(4, arcVectors.Count);
            // The vectors chain the sampled points: vector 0 runs from the start to point 1, and
            // the last one ends at End.
            Is(10, 0, arcPoints.Element(1).X, arcPoints.Element(1).Y, arcVectors.Element(0));
            At(-10, 0, arcVectors.Element(3).End);

            // With 2 segments the middle point is at t = 0.5: 0.25*(0,0) + 0.5*(10,20) +
            // 0.25*(20,0) = (10,10).
            PointList bezier = new PointList(new BezierProperties(new Point(0, 0), new Point(10, 20), new Point(20, 0), 2));
            Assert.Equal(3, bezier.Count);
            At(0, 0, bezier.Element(0)); At(10, 10, bezier.Element(1)); At(20, 0, bezier.Element(2));
            Assert.Equal(2, new VectorList(new BezierProperties(new Point(0, 0), new Point(10, 20), new Point(20, 0), 2)).Count);

            // Both control points have Z 4, so the curve leaves the plane. At t = 0.5 the weights
            // are 1/8, 3/8, 3/8, 1/8, giving x = 3.75 + 1.25 = 5, y = 3.75 + 3.75 = 7.5 and z =
            // 1.5 + 1.5 = 3.
            CubicBezierProperties cubic = new CubicBezierProperties { Start = new Point(0, 0), Control1 = new Point(0, 10, 4), Control2 = new Point(10, 10, 4), End = new Point(10, 0), Segments = 2 };
            PointList cubicPoints = new PointList(cubic);
            Assert.Equal(3, cubicPoints.Count);
            At(0, 0, 0, cubicPoints.Element(0)); At(5, 7.5f, 3, cubicPoints.Element(1)); At(10, 0, 0, cubicPoints.Element(2));
            VectorList cubicVectors = new VectorList(cubic);
            Assert.Equal(2, cubicVectors.Count);
            // The shared midpoint is also where the first of the two vectors ends.
            At(5, 7.5f, 3, cubicVectors.Element(0).End);
        }

        [Fact]
        public void RoundedBoxSlotArcSlotAndSpiralFollowTheirRadii()
        {
            // Corner radius 2: each corner is a quarter circle about (±8, ±3), its middle point 2 mm from that centre.
            PointList rounded = new PointList(new BoxProperties(20, 10) { Radius = 2, Segments = 2 });
            // 4 corners x (2 segments + 1) points = 12. The straight sides join the arc ends and
            // add no points.
            Assert.Equal(12, rounded.Count);
            // m ≈ 1.414 is how far the 45° point of a radius-2 arc sits from its centre, on both x
            // and y.
            float m = 2 * R45;
            foreach (float sx in new[] { -1f, 1f })
                foreach (float sy in new[] { -1f, 1f })
                {
                    // The arc ends touch the sides: (±10, ±3) on the short sides and (±8, ±5) on
                    // the long sides.
                    Has(rounded.points, sx * 10, sy * 3); Has(rounded.points, sx * 8, sy * 5);
                    // The arc middle at (±9.414, ±4.414).
                    Has(rounded.points, sx * (8 + m), sy * (3 + m));
                }
            // Rounding must stay inside the original 20 x 10 outline.
            Assert.All(rounded.points, p => Assert.True(Math.Abs(p.X) <= 10 + Tolerance && Math.Abs(p.Y) <= 5 + Tolerance));
            VectorList roundedVectors = new VectorList(new BoxProperties(20, 10) { Radius = 2, Segments = 2 });
            // 8 arc segments plus 4 straight sides.
            Assert.Equal(12, roundedVectors.Count);
            IsClosedLoop(roundedVectors);

            // Slot 20 x 10: straight sides y = ±5 from x = -10 to 10, ends are half circles of radius 5.
            PointList slot = new PointList(new SlotProperties { Length = 20, Width = 10, NumberOfEndSegments = 2 });
            // Each end has 2 segments and so 3 points, centred on (±10, 0) with radius 5. The
            // overall length comes to 30.
            Assert.Equal(6, slot.Count);
            foreach (float[] p in new[] { new[] { 10f, 5 }, new[] { 15f, 0 }, new[] { 10f, -5 }, new[] { -10f, -5 }, new[] { -15f, 0 }, new[] { -10f, 5 } }) Has(slot.points, p[0], p[1]);
            VectorList slotVectors = new VectorList(new SlotProperties { Length = 20, Width = 10, NumberOfEndSegments = 2 });
            // 2 + 2 end segments plus 2 straight sides.
            Assert.Equal(6, slotVectors.Count);
            IsClosedLoop(slotVectors);

            // Arc slot: from angle 0 to pi/2 between radii 10 and 20; its ends are half circles about (15, 0) and (0, 15).
            ArcSlotProperties arcSlot = new ArcSlotProperties { StartAngle = 0, EndAngle = HalfPi, StartRadius = 10, EndRadius = 20, NumberOfArcSegments = 2, NumberOfEndSegments = 2 };
            PointList arcSlotPoints = new PointList(arcSlot);
            // 3 points on each of the two arcs plus the middle of each end cap. The caps share
            // their end points with the arcs.
            Assert.Equal(8, arcSlotPoints.Count);
            // In order: the inner arc at radius 10, the cap tip (-5,15) about (0,15), the outer
            // arc at radius 20, and the cap tip (15,-5) about (15,0).
            foreach (float[] p in new[] { new[] { 10f, 0 }, new[] { 10 * R45, 10 * R45 }, new[] { 0f, 10 }, new[] { -5f, 15 }, new[] { 0f, 20 }, new[] { 20 * R45, 20 * R45 }, new[] { 20f, 0 }, new[] { 15f, -5 } })
                Has(arcSlotPoints.points, p[0], p[1]);
            VectorList arcSlotVectors = new VectorList(arcSlot);
            // 2 inner + 2 outer + 2 + 2 cap segments.
            Assert.Equal(8, arcSlotVectors.Count);
            IsClosedLoop(arcSlotVectors);

            // Spiral: 0.5 mm more radius per point (2 mm a turn, 4 points a turn), from RadiusMin out to RadiusMax.
            PointList spiral = new PointList(new SpiralProperties { RadiusMax = 10, RadiusMin = 0, SpacingTurnToTurn = 2, PointsPerTurn = 4 });
            // (10 - 0) / 0.5 = 20 radius steps, plus the starting point, gives 21 points.
            Assert.Equal(21, spiral.Count);
            // Point 1 is a quarter turn counterclockwise at radius 0.5. Point 20 is 20 quarter
            // turns, or 5 full turns, later and is back on +x at radius 10.
            At(0, 0, spiral.Element(0)); At(0, 0.5f, spiral.Element(1)); At(10, 0, spiral.Element(20));
            // Abs of point i must be 0.5 mm times i.
            for (int i = 0; i < spiral.Count; i++) Assert.Equal(0.5f * i, spiral.Element(i).Abs, Digits);
            PointList outer = new PointList(new SpiralProperties { RadiusMax = 10, RadiusMin = 5, SpacingTurnToTurn = 2, PointsPerTurn = 4 });
            // (10 - 5) / 0.5 = 10 steps + 1 = 11 points.
            Assert.Equal(11, outer.Count);
            // It starts where the full spiral reaches radius 5: index 10, which is 10 quarter
            // turns and lands on -x.
            At(-5, 0, outer.Element(0));
            // 21 points give 20 vectors.
            Assert.Equal(20, new VectorList(new SpiralProperties { RadiusMax = 10, RadiusMin = 0, SpacingTurnToTurn = 2, PointsPerTurn = 4 }).Count);
        }

        [Fact]
        public void DiagonalExtentCenterAndNormalBoundTheShape()
        {
            // Four points whose ranges are x -5..7, y -3..6 and z -2..4.
            VectorList shape = new VectorList(new List<Vector> { new Vector(new Point(-5, 2, 1), new Point(7, -3, 4)), new Vector(new Point(0, 6, -2), new Point(1, 1, 1)) });
            PointList points = new PointList(shape.vectors.SelectMany(v => new[] { v.Start, v.End }).ToList());

            // The last argument is the number of axes. With 3 the diagonal runs from the minimum
            // corner to the maximum corner.
            PointList diagonal = new PointList(new DiagonalProperties(shape, 3));
            Assert.Equal(2, diagonal.Count);
            At(-5, -3, -2, diagonal.Element(0)); At(7, 6, 4, diagonal.Element(1));
            // With 2 axes Z is dropped to 0. The same result comes from a PointList source as from
            // a VectorList.
            PointList flat = new PointList(new DiagonalProperties(points, 2));
            At(-5, -3, 0, flat.Element(0)); At(7, 6, 0, flat.Element(1));
            Vector diagonalVector = Assert.Single(new VectorList(new DiagonalProperties(shape, 3)).vectors);
            At(-5, -3, -2, diagonalVector.Start); At(7, 6, 4, diagonalVector.End);

            PointList extent2 = new PointList(new ExtentProperties(shape, 2));
            // 2 axes give the 4 corners of a rectangle and 3 axes the 8 corners of a box.
            Assert.Equal(4, extent2.Count);
            PointList extent3 = new PointList(new ExtentProperties(points, 3));
            Assert.Equal(8, extent3.Count);
            foreach (float x in new[] { -5f, 7 })
                foreach (float y in new[] { -3f, 6 })
                {
                    Has(extent2.points, x, y);
                    foreach (float z in new[] { -2f, 4 }) Has(extent3.points, x, y, z);
                }
            VectorList box2 = new VectorList(new ExtentProperties(points, 2));
            Assert.Equal(4, box2.Count);
            IsClosedLoop(box2);
            // A 2-axis extent outline is flat: every end has Z 0.
            Assert.All(box2.vectors, v => Assert.True(v.Start.Z == 0 && v.End.Z == 0));
            // 12 edges of the 12 x 9 x 6 box, 4 along each axis.
            VectorList box3 = new VectorList(new ExtentProperties(shape, 3));
            // Edge lengths are rounded to three places and sorted, so the edge order does not
            // matter.
            Assert.Equal(new[] { 6f, 6, 6, 6, 9, 9, 9, 9, 12, 12, 12, 12 }, box3.vectors.Select(v => (float)Math.Round(v.Length, 3)).OrderBy(l => l));

            // Center is the middle of the bounds, ((-5+7)/2, (-3+6)/2, (-2+4)/2) = (1, 1.5, 1). It
            // is not the mean of the points, whose x would be 0.75.
            At(1, 1.5f, 1, shape.Center);
            At(1, 1.5f, 1, points.Center);

            // The normal of a shape in the xy plane is along z: |(-10,10,0) x (-10,-10,0)| = 200.
            Vector normal = new VectorList(new PolygonProperties(4, 10)).Normal;
            At(0, 0, 0, normal.Start);
            // Only the size of Z is checked, so the test does not fix which way the normal points.
            Assert.Equal(0, normal.End.X, Digits); Assert.Equal(0, normal.End.Y, Digits); Assert.Equal(200, Math.Abs(normal.End.Z), Digits);
            VectorList upright = new VectorList(new PolygonProperties(4, 10));
            // A quarter turn about x stands the square up in the xz plane. Its normal then lies
            // along y with the same length, 200.
            upright.Rotate(HalfPi, 0, 0);
            Assert.Equal(0, upright.Normal.End.X, Digits); Assert.Equal(200, Math.Abs(upright.Normal.End.Y), Digits); Assert.Equal(0, upright.Normal.End.Z, Digits);
        }

        [Fact]
        public void ShiftRotateAboutZScaleAndFitMoveEveryPoint()
        {
            VectorList line = new VectorList(new LineProperties { Length = 10 });
            line.Shift(1, 2, 3);
            // Shift adds the offset to both ends: (-5,0,0) + (1,2,3) = (-4,2,3).
            At(-4, 2, 3, line.Element(0).Start); At(6, 2, 3, line.Element(0).End);
            PointList polygon = new PointList(new PolygonProperties(4, 10));
            polygon.Shift(new Point(1, 2, 3));
            At(11, 2, 3, polygon.Element(0));

            PointList points = new PointList(new PolygonProperties(4, 10));
            // With one angle, the float overload turns about z counterclockwise: (10,0) goes to
            // (0,10).
            points.Rotate(HalfPi);
            At(0, 10, points.Element(0)); At(-10, 0, points.Element(1));
            VectorList vectors = new VectorList(new PolygonProperties(4, 10));
            // The double overload gives the same turn for vectors.
            vectors.Rotate((double)HalfPi);
            Is(0, 10, -10, 0, vectors.Element(0));

            VectorList box = new VectorList(new BoxProperties(20, 10));
            // Uniform scale about the origin: the corners (±10, ±5) become (±20, ±10).
            box.Scale(2);
            Assert.All(box.vectors, v => Assert.True(Math.Abs(Math.Abs(v.Start.X) - 20) < Tolerance && Math.Abs(Math.Abs(v.Start.Y) - 10) < Tolerance));
            VectorList skew = new VectorList(new Vector(new Point(1, 1, 1), new Point(-1, 2, -3)));
            // Per-axis scale: (-1,2,-3) becomes (-2,6,-12).
            skew.Scale(2, 3, 4);
            At(2, 3, 4, skew.Element(0).Start); At(-2, 6, -12, skew.Element(0).End);
            PointList pointSkew = new PointList(new Point(1, 1, 1));
            pointSkew.Scale(2, 3, 4);
            At(2, 3, 4, pointSkew.Element(0));
            // Uniform 0.5 after (2,3,4) gives (1,1.5,2).
            pointSkew.Scale(0.5f);
            At(1, 1.5f, 2, pointSkew.Element(0));

            // Fit keeps the proportions: the 20 x 10 box fits 30 x 5 at half size and 40 x 40 at twice its size.
            VectorList fitted = new VectorList(new BoxProperties(20, 10));
            // The factor is the smaller of 30/20 = 1.5 and 5/10 = 0.5, so the 20 x 10 box becomes
            // 10 x 5 with corners (±5, ±2.5).
            fitted.Fit(30, 5, 0);
            // Math.Sign picks each start's quadrant, so each corner is compared with its own
            // scaled position. The starts of the closed loop cover all four corners.
            Assert.All(fitted.vectors, v => Has(new[] { v.Start }, Math.Sign(v.Start.X) * 5f, Math.Sign(v.Start.Y) * 2.5f));
            PointList grown = new PointList(new BoxProperties(20, 10));
            // min(40/20, 40/10) = 2, so the box grows to corners (±20, ±10).
            grown.Fit(40, 40, 40);
            Assert.All(grown.points, p => Has(new[] { p }, Math.Sign(p.X) * 20f, Math.Sign(p.Y) * 10f));
        }

        // The images of (10,0,0), (0,10,0) and (0,0,10) under a quarter turn about x, y or z (right-hand rule).
        [Theory]
        [InlineData(1, 0, 0, 10, 0, 0, 0, 0, 10, 0, -10, 0)]
        [InlineData(0, 1, 0, 0, 0, -10, 0, 10, 0, 10, 0, 0)]
        [InlineData(0, 0, 1, 0, 10, 0, -10, 0, 0, 0, 0, 10)]
        public void RotateAboutXYZTurnsTheAxes(int qx, int qy, int qz, float xx, float xy, float xz, float yx, float yy, float yz, float zx, float zy, float zz)
        {
            // The three axis points, each 10 mm from the origin.
            PointList points = new PointList(new List<Point> { new Point(10, 0, 0), new Point(0, 10, 0), new Point(0, 0, 10) });
            points.Rotate(qx * HalfPi, qy * HalfPi, qz * HalfPi);
            // About x, y goes to z and z goes to -y. About y, z goes to x and x goes to -z. About
            // z, x goes to y and y goes to -x.
            At(xx, xy, xz, points.Element(0)); At(yx, yy, yz, points.Element(1)); At(zx, zy, zz, points.Element(2));

            // Vector 0 carries the x and y axis points as its start and end, and vector 1 starts
            // at the z axis point, so one rotation checks all three.
            VectorList vectors = new VectorList(new List<Vector> { new Vector(new Point(10, 0, 0), new Point(0, 10, 0)), new Vector(new Point(0, 0, 10), new Point(0, 0, 0)) });
            vectors.Rotate(qx * Math.PI / 2, qy * Math.PI / 2, qz * Math.PI / 2);
            At(xx, xy, xz, vectors.Element(0).Start); At(yx, yy, yz, vectors.Element(0).End); At(zx, zy, zz, vectors.Element(1).Start);
        }

        [Fact]
        public void SplitExtendSplitFirstAndReverseEditTheVectors()
        {
            VectorList split = new VectorList(new Vector(0, 0, 10, 0));
            // Split(4) on a single vector leaves three equal pieces of 10/3 mm each.
            split.Split(4);
            Assert.Equal(3, split.Count);
            Is(0, 0, 10f / 3, 0, split.Element(0)); Is(10f / 3, 0, 20f / 3, 0, split.Element(1)); Is(20f / 3, 0, 10, 0, split.Element(2));

            VectorList open = new VectorList(new List<Vector> { new Vector(0, 0, 10, 0), new Vector(10, 0, 10, 10) });
            // ExtendFirst moves the first start back 2 mm along its direction, and ExtendLast
            // moves the last end 3 mm forward. The joint at (10,0) stays where it is.
            open.ExtendFirst(2);
            open.ExtendLast(3);
            Is(-2, 0, 10, 0, open.Element(0)); Is(10, 0, 10, 13, open.Element(1));

            VectorList diamond = new VectorList(new PolygonProperties(4, 10));
            // The first vector, (10,0)->(0,10), is cut at (5,5). Its second half becomes element 0
            // and its first half moves to the end, so the loop now starts at (5,5) and stays
            // closed with 5 vectors.
            diamond.SplitFirstAndRotateOrder();
            Assert.Equal(5, diamond.Count);
            Is(5, 5, 0, 10, diamond.Element(0)); Is(10, 0, 5, 5, diamond.Element(4));
            IsClosedLoop(diamond);

            VectorList reversed = Square();
            // Both the order and the direction flip: the old last vector (0,10)->(0,0) becomes
            // (0,0)->(0,10) at the front, and the old first vector becomes (10,0)->(0,0) at the
            // back.
            reversed.ReverseOrder();
            Is(0, 0, 0, 10, reversed.Element(0)); Is(10, 0, 0, 0, reversed.Element(3));
            IsClosedLoop(reversed);
            PointList reversedPoints = new PointList(new PolygonProperties(4, 10));
            reversedPoints.ReverseOrder();
            // Point order reverses: the old last corner (0,-10) comes first.
            At(0, -10, reversedPoints.Element(0)); At(10, 0, reversedPoints.Element(3));
        }

        [Fact]
        public void RemoveAppendAndElementEditTheLists()
        {
            VectorList square = Square();
            // A separately built vector with the same ends is found, so matching is by
            // coordinates.
            square.Remove(new Vector(10, 0, 10, 10));
            Assert.Equal(3, square.Count);
            // The removed vector was index 1, so (10,10)->(0,10) has moved up to index 1.
            Is(10, 10, 0, 10, square.Element(1));
            square.RemoveAt(0);
            Is(10, 10, 0, 10, square.Element(0));

            VectorList runs = Square();
            // Removing a run of two consecutive vectors leaves the first and the last.
            Assert.True(runs.Remove(new VectorList(new List<Vector> { new Vector(10, 0, 10, 10), new Vector(10, 10, 0, 10) })));
            Assert.Equal(2, runs.Count);
            Is(0, 0, 10, 0, runs.Element(0)); Is(0, 10, 0, 0, runs.Element(1));
            // The two vectors are both present, but only in the order last then first. The run is
            // not matched across that order, so Remove returns false and changes nothing.
            Assert.False(runs.Remove(new VectorList(new List<Vector> { new Vector(0, 10, 0, 0), new Vector(0, 0, 10, 0) })));
            Assert.Equal(2, runs.Count);

            VectorList twice = Square();
            twice.Append(new Vector(0, 0, 10, 0));
            // This vector differs from (0,0)->(10,0) only by start Z 1, so nothing matches and the
            // count stays at 5.
            twice.RemoveAll(new Vector(new Point(0, 0, 1), new Point(10, 0, 0)));
            Assert.Equal(5, twice.Count);
            // Both copies of (0,0)->(10,0) go, leaving 3.
            twice.RemoveAll(new Vector(0, 0, 10, 0));
            Assert.Equal(3, twice.Count);
            Assert.DoesNotContain(new Vector(0, 0, 10, 0), twice.vectors);

            // Below/above keep the vectors whose both ends lie beyond the limit.
            var cases = new (Action<VectorList> remove, Vector kept)[]
            {
                (v => v.RemoveBelowX(5), new Vector(10, 0, 10, 10)), (v => v.RemoveAboveX(5), new Vector(0, 10, 0, 0)),
                (v => v.RemoveBelowY(5), new Vector(10, 10, 0, 10)), (v => v.RemoveAboveY(5), new Vector(0, 0, 10, 0)),
            };
            // Each case runs on a fresh Square. Only the one side lying wholly beyond 5 survives,
            // for example x = 10 for RemoveBelowX.
            foreach (var c in cases) { VectorList v = Square(); c.remove(v); Assert.Equal(c.kept, Assert.Single(v.vectors)); }
            Vector up = new Vector(new Point(0, 0, 1), new Point(1, 0, 1)), down = new Vector(new Point(0, 0, -1), new Point(1, 0, -1)), across = new Vector(new Point(0, 0, -1), new Point(0, 0, 1));
            VectorList layers = new VectorList(new List<Vector> { up, down, across });
            // across goes from z -1 to 1, so one end is below 0 and it is removed along with down.
            layers.RemoveBelowZ(0);
            Assert.Equal(up, Assert.Single(layers.vectors));
            layers = new VectorList(new List<Vector> { up, down, across });
            layers.RemoveAboveZ(0);
            Assert.Equal(down, Assert.Single(layers.vectors));

            VectorList appended = new VectorList();
            Vector first = new Vector(0, 0, 1, 0);
            VectorList more = Square();
            appended.Append(first);
            appended.Append(more);
            // Editing first after it was appended, or shifting more, must not change appended. The
            // list keeps its own copies.
            first.End.X = 50;
            more.Shift(100, 0, 0);
            Is(0, 0, 1, 0, appended.Element(0));
            Assert.Equal(5, appended.Count);
            Is(0, 0, 10, 0, appended.Element(1));
            // Element at index Count returns an empty Vector rather than throwing.
            Assert.Equal(new Vector(), appended.Element(5));

            PointList points = new PointList(new PolygonProperties(4, 10)); // (10,0) (0,10) (-10,0) (0,-10)
            // Removes (0,10) by value, and then RemoveAt(0) drops (10,0).
            points.Remove(points.Element(1));
            points.RemoveAt(0);
            At(-10, 0, points.Element(0)); At(0, -10, points.Element(1));
            points.Append(new Point(3, 4, 5));
            // Appending a PointList adds its points in order: (-5,0), then (5,0) at index 4.
            points.Append(new PointList(new LineProperties { Length = 10 }));
            Assert.Equal(5, points.Count);
            At(3, 4, 5, points.Element(2)); At(5, 0, points.Element(4));
            // As with vectors, index Count returns a zero point.
            At(0, 0, 0, points.Element(5));
            var pointCases = new (Action<PointList> remove, float x, float y)[]
            {
                (p => p.RemoveBelowX(5), 10, 0), (p => p.RemoveAboveX(-5), -10, 0), (p => p.RemoveBelowY(5), 0, 10), (p => p.RemoveAboveY(-5), 0, -10),
            };
            // Each limit of ±5 leaves exactly one corner of a fresh square beyond it.
            foreach (var c in pointCases) { PointList p = new PointList(new PolygonProperties(4, 10)); c.remove(p); At(c.x, c.y, Assert.Single(p.points)); }
            PointList stack = new PointList(new List<Point> { new Point(0, 0, -1), new Point(0, 0, 1) });
            stack.RemoveBelowZ(0);
            At(0, 0, 1, Assert.Single(stack.points));
            stack = new PointList(new List<Point> { new Point(0, 0, -1), new Point(0, 0, 1) });
            stack.RemoveAboveZ(0);
            At(0, 0, -1, Assert.Single(stack.points));
        }

        [Fact]
        public void RemoveFindsARunOfOneVectorAnywhere()
        {
            VectorList square = Square();
            // A run of one vector is found in the middle of the list, and then at its end.
            Assert.True(square.Remove(new VectorList(new Vector(10, 10, 0, 10))));
            Assert.Equal(3, square.Count);
            Assert.DoesNotContain(new Vector(10, 10, 0, 10), square.vectors);
            Assert.True(square.Remove(new VectorList(new Vector(0, 10, 0, 0))));
            Assert.Equal(2, square.Count);
            // A run that starts inside a partial match: (b, b, c) in (b, b, b, c).
            Vector b = new Vector(0, 0, 1, 0), c = new Vector(1, 0, 1, 1);
            VectorList repeated = new VectorList(new List<Vector> { b, b, b, c });
            // Matching from index 0 gets b, b and then fails on the third b. The run actually
            // starts at index 1, so the search has to try the next start index rather than skip
            // past the partial match, leaving the first b.
            Assert.True(repeated.Remove(new VectorList(new List<Vector> { b, b, c })));
            Assert.Equal(b, Assert.Single(repeated.vectors));
        }

        [Fact]
        public void ShapesDoNotShareThePointsOfTheirProperties()
        {
            ArcProperties arc = new ArcProperties { Start = new Point(10, 0), Control = new Point(10, 10), End = new Point(-10, 0), Segments = 4 };
            BezierProperties bezier = new BezierProperties(new Point(0, 0), new Point(10, 20), new Point(20, 0), 2);
            CubicBezierProperties cubic = new CubicBezierProperties { Start = new Point(0, 0), Control1 = new Point(0, 10), Control2 = new Point(10, 10), End = new Point(10, 0), Segments = 2 };
            foreach (PointList moved in new[] { new PointList(arc), new PointList(bezier), new PointList(cubic) })
            {
                // Moving the generated lists must leave the property objects' points untouched.
                moved.Shift(1, 1, 1);
                moved.Rotate(HalfPi);
            }
            At(10, 0, 0, arc.Start); At(-10, 0, 0, arc.End);
            At(0, 0, 0, bezier.Start); At(20, 0, 0, bezier.End);
            At(0, 0, 0, cubic.Start); At(10, 0, 0, cubic.End);
            // A list built again from the same arc still starts at (10,0).
            At(10, 0, new PointList(arc).Element(0));
        }

        [Fact]
        public void BadIndexesThrowLibraryExceptionNamingTheMethod()
        {
            // Index 4 is one past the last vector. The message names the class and method.
            Assert.Contains("VectorList.RemoveAt error", Assert.Throws<LibraryException>(() => Square().RemoveAt(4)).Message);
            Assert.Contains("VectorList.Element error", Assert.Throws<LibraryException>(() => Square().Element(-1)).Message);
            PointList points = new PointList(new LineProperties { Length = 10 });
            Assert.Contains("PointList.RemoveAt error", Assert.Throws<LibraryException>(() => points.RemoveAt(2)).Message);
            Assert.Contains("PointList.Element error", Assert.Throws<LibraryException>(() => points.Element(-1)).Message);
            // The failed RemoveAt leaves both points in place.
            Assert.Equal(2, points.Count);
        }
    }
}
