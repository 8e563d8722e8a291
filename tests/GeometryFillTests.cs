/*
 * These tests check the geometry layer on small shapes whose results can be worked out by hand:
 * sorting and welding vector lists, wrapping onto a sphere, cylinder and circle, hatch and point
 * fills, rasters, barcodes, system-font text and DXF import. Most tests build a VectorList or
 * PointList from a properties object and compare coordinates against closed-form values with an
 * absolute tolerance. The private helpers at the end build vectors and boxes, turn vectors into
 * culture-independent keys for comparing order, and give tolerant point checks. One test writes a
 * temporary DXF file and deletes it in a finally block, then uses the missing file to check the
 * error path.
 */
using PriraTor;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

namespace Tests
{
    // Jobs G5-G9 and G11: ordering and joining, wrapping, fill, barcodes, text with a system font, DXF.
    public class GeometryFillTests
    {
        /// <summary>
        /// Tol is the absolute tolerance for every Near check and the upward nudge in OffGrid.
        /// </summary>
        private const float Tol = 1e-3f;

        // G5
        [Fact]
        public void SortChainsShapesOrPicksNearestStartOrNearestLink()
        {
            // Quality: a square's edges, one of them reversed, interleaved with a separate line.
            VectorList square = Vl(V(0, 0, 1, 0), V(5, 5, 6, 5), V(0, 1, 1, 1), V(1, 0, 1, 1), V(0, 1, 0, 0));
            // The edges come out chained end to start: 0,1>1,1 is turned round into 1,1>0,1 to
            // continue from 1,1, and the separate line follows after the square is closed.
            square.Sort(SortType.Quality);
            Assert.Equal(new[] { "0,0>1,0", "1,0>1,1", "1,1>0,1", "0,1>0,0", "5,5>6,5" }, Keys(square));

            VectorList v = Vl(V(0, 0, 10, 0), V(1, 0, 1, 5), V(10.5f, 0, 20, 0), V(0.5f, 0.5f, 30, 0));
            VectorList byStart = new VectorList(v), byLink = new VectorList(v);
            // Starting at 0,0 the nearest start is 0.5,0.5 (0.71 away, against 1 for 1,0); from
            // there it is 1,0 (0.71), and 10.5,0 comes last.
            byStart.Sort(SortType.StartProximity);   // next start nearest the previous start
            // The first line ends at 10,0, so 10.5,0 is taken next (0.5 away); that line ends at
            // 20,0, where 1,0 is 19 away and 0.5,0.5 about 19.5, so 1,0 comes before it.
            byLink.Sort(SortType.LinkSize);          // next start nearest the previous end
            Assert.Equal(new[] { "0,0>10,0", "0.5,0.5>30,0", "1,0>1,5", "10.5,0>20,0" }, Keys(byStart));
            Assert.Equal(new[] { "0,0>10,0", "10.5,0>20,0", "1,0>1,5", "0.5,0.5>30,0" }, Keys(byLink));
        }

        // G5
        [Fact]
        public void WeldJoinsEndsWithinTheGapAndRemoveUnclosedKeepsClosedShapes()
        {
            VectorList open = Vl(V(0, 0, 10, 0), V(10.05f, 0, 10.05f, 10));
            // The gap between 10,0 and 10.05,0 is 0.05, so a weld gap of 0.01 must leave the copy
            // as it was.
            VectorList apart = new VectorList(open);
            apart.Weld(0.01f);
            Assert.Equal(Keys(open), Keys(apart));
            // With a gap of 0.1 both ends move to their midpoint 10.025, and the count stays 2, so
            // welding moves ends and does not merge the vectors.
            open.Weld(0.1f);
            Assert.Equal(2, open.Count);
            Near(open.Element(0).End, 10.025f, 0, 0);
            Near(open.Element(1).Start, 10.025f, 0, 0);

            VectorList triangle = Vl(V(0, 0, 10, 0), V(10, 0, 5, 8), V(5, 8, 0.05f, 0));
            // The open corner between 0.05,0 and 0,0 closes at 0.025,0, so the triangle becomes a
            // closed shape that the next call keeps.
            triangle.Weld(0.1f);
            Near(triangle.Element(0).Start, 0.025f, 0, 0);
            Near(triangle.Element(2).End, 0.025f, 0, 0);
            VectorList closed = null;
            // closed is passed by ref and receives the closed shapes that were found.
            triangle.RemoveAnyUnclosedShapes(ref closed);
            Assert.Equal(3, closed.Count);

            VectorList shapes = new VectorList(new BoxProperties(2, 2));
            shapes.Append(Vl(V(5, 0, 6, 0), V(6, 0, 6, 1)));
            // Only the 2 x 2 box is closed; the two-segment path at x 5 to 6 is dropped, and the
            // count of 4 shows the 3 triangle edges left in closed from before are not kept.
            shapes.RemoveAnyUnclosedShapes(ref closed);
            Assert.Equal(4, closed.Count);
            Assert.All(closed.vectors, x => Assert.True(Math.Abs(x.Start.X) <= 1 && Math.Abs(x.End.X) <= 1));
        }

        // G6: (x, 0) wraps to (R sin t, 0, R cos t) and (0, y) to (0, R sin p, R cos p), t and p by projection.
        [Theory]
        [InlineData(WrapType.Linear)]
        [InlineData(WrapType.Gall)]
        [InlineData(WrapType.Mercator)]
        [InlineData(WrapType.Isotropic)]
        [InlineData(WrapType.Stereographic)]
        public void WrapSpherePutsPointsOnTheSphere(WrapType type)
        {
            // R = 10 maps x = 3 and y = 2 to 0.3 and 0.2 radians before the projection is applied.
            const float R = 10;
            double t, p;
            switch (type)
            {
                // Linear keeps the flat coordinate as the height on the sphere: R sin t = 3.
                case WrapType.Linear: t = Math.Asin(0.3); p = Math.Asin(0.2); break;
                // Mercator takes x as the angle directly; atan(sinh(0.2)) is the inverse Mercator
                // latitude for y.
                case WrapType.Mercator: t = 0.3; p = Math.Atan(Math.Sinh(0.2)); break;
                case WrapType.Stereographic: t = 0.3 * Math.Sqrt(2); p = 2 * Math.Atan(0.2 / (1 + Math.Sqrt(2) / 2)); break;
                // Gall and Isotropic are both expected to use the plain angles x / R and y / R.
                default: t = 0.3; p = 0.2; break;
            }
            // The same four points are wrapped once as vector ends and once as a point list, so
            // both code paths must agree.
            VectorList v = Vl(V(0, 0, 3, 0), V(0, 2, 3, 2));
            v.WrapSphere(R, type);
            PointList pl = new PointList(new List<Point> { new Point(0, 0), new Point(3, 0), new Point(0, 2), new Point(3, 2) });
            pl.WrapSphere(R, type);
            foreach (Point[] q in new[] { new[] { v.Element(0).Start, v.Element(0).End, v.Element(1).Start, v.Element(1).End }, pl.points.ToArray() })
            {
                // The origin goes to the pole (0, 0, R).
                Near(q[0], 0, 0, R);
                Near(q[1], (float)(R * Math.Sin(t)), 0, (float)(R * Math.Cos(t)));
                Near(q[2], 0, (float)(R * Math.Sin(p)), (float)(R * Math.Cos(p)));
                // For the corner (3, 2) only its distance from the centre is checked, so it only
                // has to lie on the sphere.
                Near(R, q[3].Abs);
            }
        }

        // G6
        [Fact]
        public void WrapCylinderAndCircleKeepArcLengthAtTheRadius()
        {
            const float R = 10;
            // x becomes arc length at radius R + z and y is kept; for example (-4, 1, 1) is placed
            // at radius 11 and angle -0.4.
            Func<Point, Point> cylinder = a => new Point((float)((R + a.Z) * Math.Sin(a.X / R)), a.Y, (float)((R + a.Z) * Math.Cos(a.X / R)));
            List<Point> grid = new List<Point> { new Point(0, 0, 0), new Point(3, 2, 0), new Point(-4, 1, 1) };
            PointList pc = new PointList(grid);
            pc.WrapCylinder(R);
            VectorList vc = Vl(new Vector(grid[1], grid[2]));
            vc.WrapCylinder(R);
            for (int i = 0; i < 3; i++) Near(pc.points[i], cylinder(grid[i]));
            Near(vc.Element(0).Start, cylinder(grid[1]));
            Near(vc.Element(0).End, cylinder(grid[2]));

            // a 10 x 2 box about the origin: x runs clockwise along the circle from the top (centred or starting there), y adds to the radius
            foreach (bool centred in new[] { true, false })
            {
                Func<Point, Point> circle = a =>
                {
                    // The angle starts at the top (pi / 2) and x moves clockwise; uncentred, the
                    // box's left edge at x = -5 is shifted to the top.
                    double angle = Math.PI / 2 - (centred ? a.X : a.X + 5) / R;
                    return new Point((float)((R + a.Y) * Math.Cos(angle)), (float)((R + a.Y) * Math.Sin(angle)), 0);
                };
                // pw is built from box, so box keeps the unwrapped points to compute each expected
                // result from.
                PointList box = new PointList(new BoxProperties(10, 2)), pw = new PointList(box);
                pw.WrapCircle(R, centred);
                for (int i = 0; i < box.Count; i++) Near(pw.points[i], circle(box.points[i]));
                VectorList vbox = new VectorList(new BoxProperties(10, 2)), vw = new VectorList(vbox);
                vw.WrapCircle(R, centred);
                for (int i = 0; i < vbox.Count; i++) { Near(vw.vectors[i].Start, circle(vbox.vectors[i].Start)); Near(vw.vectors[i].End, circle(vbox.vectors[i].End)); }
            }
        }

        // G7: a 10 x 10 square hatched at 30 degrees, 1 apart; the open shape beside it is left out; the input stays as it was.
        [Fact]
        public void FillHatchesTheClosedSquareAtTheSpacingAndAngle()
        {
            double angle = Math.PI / 6;
            VectorList shapes = new VectorList(new BoxProperties(10, 10));
            shapes.Append(Vl(V(20, 0, 25, 5), V(25, 5, 30, 0)));
            List<string> before = Keys(shapes);
            // shapes holds the closed square and an open two-segment path, and the fill reads it
            // as OriginalVectorList.
            VectorList lines = new VectorList(new FillProperties { OriginalVectorList = shapes, Spacing = 1, Angle = (float)angle });
            Assert.Equal(before, Keys(shapes));

            Assert.Equal(14, lines.Count);   // 10 (cos 30 + sin 30) / 1 = 13.7 across
            List<double> offsets = new List<double>();
            foreach (Vector l in lines.vectors)
            {
                // A hatch line at angle a runs along (cos a, sin a), so dx sin a - dy cos a has to
                // be 0.
                float dx = l.End.X - l.Start.X, dy = l.End.Y - l.Start.Y;
                Near(0, (float)(dx * Math.Sin(angle) - dy * Math.Cos(angle)));
                // Both ends have to lie on the square's outline, where the larger of |x| and |y|
                // is 5.
                foreach (Point e in new[] { l.Start, l.End }) Near(5, Math.Max(Math.Abs(e.X), Math.Abs(e.Y)));
                // The offset is the line's signed distance along the normal (-sin a, cos a).
                offsets.Add(l.Start.Y * Math.Cos(angle) - l.Start.X * Math.Sin(angle));
            }
            offsets.Sort();
            // Sorted offsets have to step by the spacing, and the first plus the last gives 0, so
            // the lines are centred on the square: 14 lines run from -6.5 to 6.5.
            for (int i = 1; i < offsets.Count; i++) Near(1, (float)(offsets[i] - offsets[i - 1]));
            Near(0, (float)(offsets[0] + offsets[offsets.Count - 1]));

            // points: at 90 degrees the lines are vertical, points 1 apart along them
            PointList points = new PointList(new FillProperties { OriginalVectorList = shapes, Spacing = 1, Angle = (float)(Math.PI / 2) });
            // At 90 degrees the lines are vertical, giving 11 columns of 11 points; the open path
            // at x 20 to 30 adds none.
            Assert.Equal(121, points.Count);
            Assert.All(points.points, q => Assert.True(Math.Abs(q.X) < 5 && Math.Abs(q.Y) < 5));
            // Rounding x to two decimals gathers the points of a column despite float noise.
            List<IGrouping<double, Point>> columns = points.points.GroupBy(q => Math.Round(q.X, 2)).ToList();
            Assert.Equal(11, columns.Count);
            foreach (var column in columns)
            {
                List<float> ys = column.Select(q => q.Y).OrderBy(y => y).ToList();
                Assert.Equal(11, ys.Count);
                for (int i = 1; i < ys.Count; i++) Near(1, ys[i] - ys[i - 1]);
            }

            // a second fill by the same filler takes its grid from its own shape, also after a fill of one line
            List<System.Drawing.PointF[]> low = Box(0, 0.5f), high = Box(0.3f, 5);
            WeldShapesBase filler = new WeldShapesBase();
            filler.FillShapesWithLines(low, 0, 1, 0, eFillType.VectorsUniDirectionalIsoGrid);
            // Both fills are flattened with SelectMany, so every point must match in order,
            // compared with the result of a new filler.
            Assert.Equal(new WeldShapesBase().FillShapesWithLines(high, 0, 1, 0, eFillType.VectorsUniDirectionalIsoGrid).SelectMany(l => l),
                filler.FillShapesWithLines(high, 0, 1, 0, eFillType.VectorsUniDirectionalIsoGrid).SelectMany(l => l));
        }

        // G7: a 10 x 10 square turned out of the xy plane is hatched in its own plane; one FillProperties gives lines and points.
        [Theory]
        [InlineData(Math.PI / 4, 0, 0, -1, 1)]    // tilted about x: normal (0, -1, 1)
        [InlineData(0, Math.PI / 2, 1, 0, 0)]     // the yz plane: normal (1, 0, 0)
        public void FillOfASquareOutOfTheXYPlaneStaysInItsPlane(double aboutX, double aboutY, float nx, float ny, float nz)
        {
            VectorList square = new VectorList(new BoxProperties(10, 10));
            // BoxProperties builds the square in the xy plane about the origin, and Rotate turns
            // it into the plane the normal describes.
            square.Rotate(aboutX, aboutY, 0);
            FillProperties fill = new FillProperties { OriginalVectorList = square, Spacing = 1, NormalToPlane = new Vector(new Point(0, 0, 0), new Point(nx, ny, nz)) };
            VectorList lines = new VectorList(fill);
            PointList points = new PointList(fill);
            // The normal given has to read back unchanged after both fills.
            Near(fill.NormalToPlane.End, nx, ny, nz);
            Assert.Equal(11, lines.Count);
            // 11 lines of full length 10 means the hatch runs parallel to a side, from edge to
            // edge.
            Assert.All(lines.vectors, l => Near(10, l.Length));
            Assert.Equal(121, points.Count);
            float n = (float)Math.Sqrt(nx * nx + ny * ny + nz * nz);
            foreach (Point q in points.points.Concat(lines.vectors.SelectMany(l => new[] { l.Start, l.End })))
            {
                // A point's dot product with the normal, divided by the normal's length, is its
                // distance from the plane through the origin, and it has to be 0.
                Near(0, (q.X * nx + q.Y * ny + q.Z * nz) / n);
                // No point may be farther than the square's half diagonal, 5 sqrt 2.
                Assert.True(q.Abs <= 5 * Math.Sqrt(2) + Tol);
            }
        }

        // G7: a right triangle rastered 1 apart: row k, from the bottom, holds the 10 - k pixels left of the hypotenuse.
        [Fact]
        public void RasterListRastersTheClosedShapeRowByRow()
        {
            VectorList triangle = Vl(V(-5, -5, 5, -5), V(5, -5, -5, 5), V(-5, 5, -5, -5));
            // The triangle has its right angle at (-5, -5) and its hypotenuse from (5, -5) to (-5,
            // 5).
            RasterList rasters = new RasterList(new FillProperties { OriginalVectorList = triangle }, triangle, 0, 1);
            Assert.True(rasters.Count >= 10);
            for (int k = 0; k < rasters.Count; k++)
            {
                Raster r = rasters.m_rasters[k];
                // Each row spans x -5 to 5 at pitch 1, which is 11 pixels.
                Assert.Equal(11u, r.NPixels);
                if (k > 0) Near(1, r.Center.Y - rasters.m_rasters[k - 1].Center.Y);
                // Bit 0 is the leftmost pixel; row 0 gives (1 << 10) - 1 = 0x3FF, ten pixels
                // without the one at x = 5, and row 8 gives 3. Higher rows are only required to be
                // nearly empty.
                if (k <= 8) Assert.Equal((1u << (10 - k)) - 1, r.PixelArray[0]);
                else Assert.True(r.PixelArray[0] <= 1);
            }

            // The first row lies on the bottom edge (100 + 0.000001 is 100 in float): the side edges bound it, the bottom edge adds nothing.
            VectorList box = Vl(V(0, 100, 10, 100), V(10, 100, 10, 104), V(10, 104, 0, 104), V(0, 104, 0, 100));
            RasterList boxRows = new RasterList(new FillProperties { OriginalVectorList = box }, box, 0, 1);
            Assert.Equal(11u, boxRows.m_rasters[0].NPixels);
            // The rows at y 100 to 104 all have to come out full, 11 bits = 0x7FF, the edge rows
            // included.
            Assert.All(boxRows.m_rasters.Take(5), r => Assert.Equal(0x7FFu, r.PixelArray[0]));
        }

        // G7: a raster holds a bit a pixel, from the lowest bit of the first word; copies and clones hold their own pixels.
        [Fact]
        public void RasterPixelsAreBitsThatCopiesAndClonesOwn()
        {
            // Pixel i is set for odd i, so word 0 is 0xAAAAAAAA; pixels 32 and 33 go to bits 0 and
            // 1 of word 1, giving 2.
            Raster odd = new Raster(new Point(), 34, 0.5f, Enumerable.Range(0, 34).Select(i => (char)(i % 2)).ToArray());
            Assert.Equal(new[] { 0xAAAAAAAAu, 2u }, odd.PixelArray);
            Raster full = new Raster(new Point(), 34, 0.5f);
            full.Fill();
            // Fill sets only the 34 pixels that exist, so word 1 is 3 and not 0xFFFFFFFF.
            Assert.Equal(new[] { 0xFFFFFFFFu, 3u }, full.PixelArray);
            Raster set = new Raster();
            set.Set(full);
            Assert.Equal(full.PixelArray, set.PixelArray);

            // Equals compares the pixels, so the copy is equal at first and unequal once a word is
            // changed.
            Raster copy = new Raster(odd), clone = (Raster)odd.Clone();
            Assert.True(copy.Equals(odd));
            Assert.False(full.Equals(odd));
            copy.PixelArray[1] = 0;
            clone.PixelArray[0] = 0;
            Assert.False(copy.Equals(odd));
            // Changing the copy and the clone must leave odd's pixels as they were.
            Assert.Equal(new[] { 0xAAAAAAAAu, 2u }, odd.PixelArray);
        }

        // G8
        [Theory]
        [InlineData(BarcodeType.DataMatrix)]
        [InlineData(BarcodeType.QRCode)]
        [InlineData(BarcodeType.Code39)]
        [InlineData(BarcodeType.Code128)]
        public void BarcodeOutlineFillsTheSizeAboutTheOrigin(BarcodeType type)
        {
            VectorList v = new VectorList(new BarcodeProperties { Type = type, SizeX = 20, SizeY = 10, SerialNumber = "ABC123" });
            Assert.True(v.Count > 4);
            List<Point> ends = v.vectors.SelectMany(l => new[] { l.Start, l.End }).ToList();
            // The 20 x 10 field is centred on the origin, so the ends have to reach exactly to
            // plus and minus 10 in x and plus and minus 5 in y.
            Near(-10, ends.Min(e => e.X)); Near(10, ends.Max(e => e.X));
            Near(-5, ends.Min(e => e.Y)); Near(5, ends.Max(e => e.Y));
            if (type == BarcodeType.DataMatrix || type == BarcodeType.QRCode)
            {
                // For the two-dimensional codes the module pitch is the size divided by the number
                // of encoded modules, and every vector end has to lie on that grid.
                float px = 20f / v.EncodedColumns, py = 10f / v.EncodedRows;
                Assert.All(ends, e => { Near(0, OffGrid(e.X + 10, px)); Near(0, OffGrid(e.Y + 5, py)); });
            }
        }

        // G8: outlines are offset by the beam's radius on every side, also where a side is split into collinear pieces;
        // a second run keeps the width asked for, and the font's name reads back as set.
        [Fact]
        public void BeamCompensationOffsetsEverySideAndRunsAgainAlike()
        {
            TextPolylineGeneratorBarcode gen = new TextPolylineGeneratorBarcode { Width = 20, WidthPercent = 50, Height = 10, BeamDiameter = 2, BottomLeftX = 3,
                FillShape = false, Compensation = TextPolylineGeneratorBarcode.BeamCompensation.Outside, FontName = "DejaVu Serif" };
            // Assigning the font name to itself checks that the name read back can be set again
            // without change.
            gen.FontName = gen.FontName;
            Assert.Equal("DejaVu Serif", gen.FontName);
            List<System.Drawing.PointF[]> square = new List<System.Drawing.PointF[]> { new[] {
                new System.Drawing.PointF(0, 0), new System.Drawing.PointF(5, 0), new System.Drawing.PointF(10, 0), new System.Drawing.PointF(10, 10), new System.Drawing.PointF(0, 10) } };
            gen.GenerateShape(square);
            // Running twice must not compensate twice: a radius of 1 on each side gives 10 + 2 =
            // 12, not 14.
            gen.GenerateShape(square);
            System.Drawing.PointF[] outline = gen.PolyLine[0];
            float left = outline.Min(q => q.X), right = outline.Max(q => q.X), bottom = outline.Min(q => q.Y), top = outline.Max(q => q.Y);
            Near(12, right - left);
            Near(12, top - bottom);
            Assert.All(outline, q => Assert.True(Math.Abs(q.X - left) < Tol || Math.Abs(q.X - right) < Tol || Math.Abs(q.Y - bottom) < Tol || Math.Abs(q.Y - top) < Tol,
                FormattableString.Invariant($"({q.X}, {q.Y}) is on no side")));

            // the path alone again leaves the outline where it is; each extent bounds a piece of the path
            System.Drawing.PointF[] kept = (System.Drawing.PointF[])outline.Clone();
            gen.GenerateShape(square, false);
            Assert.Equal(kept, gen.PolyLine[0]);
            Assert.All(gen.GetCharacterExtents(), r => Assert.True(r.Width > 0));
        }

        // G8: an inverted DataMatrix outlines the light modules, which leave out the left column and the bottom row.
        [Fact]
        public void InvertedDataMatrixOutlinesTheLightModulesInTheSameField()
        {
            BarcodeProperties props = new BarcodeProperties { Type = BarcodeType.DataMatrix, SizeX = 10, SizeY = 10, SerialNumber = "ABC123" };
            VectorList normal = new VectorList(props);
            // The same props object is reused with only Invert changed, so any difference comes
            // from inverting.
            props.Invert = true;
            VectorList inverted = new VectorList(props);
            Assert.NotEqual(Keys(normal), Keys(inverted));
            float p = 10f / inverted.EncodedColumns;
            List<Point> ends = inverted.vectors.SelectMany(l => new[] { l.Start, l.End }).ToList();
            // With pitch p, the smallest x and y are -5 + p, because the finder's solid left
            // column and bottom row are dark and give no light outline.
            Near(-5 + p, ends.Min(e => e.X)); Near(5, ends.Max(e => e.X));
            Near(-5 + p, ends.Min(e => e.Y)); Near(5, ends.Max(e => e.Y));
        }

        // G8: GTIN 0400638133393 takes check digit 1 (weights 3, 1, ... from the right: sum 89).
        [Fact]
        public void GS1DataMatrixInsertsTheGTINCheckDigit()
        {
            Func<string, bool, VectorList> gs1 = (text, calculate) => new VectorList(new BarcodeProperties
            {
                Type = BarcodeType.DataMatrix, SizeX = 10, SizeY = 10, SerialNumber = text,
                BarcodePropertiesGS1DataMatrix = new BarcodePropertiesGS1DataMatrix { IsGS1Format = true, IsCalculateGTINCheckDigit = calculate }
            });
            VectorList calculated = gs1("010400638133393" + "10ABC", true);
            // The 14-digit GTIN with its correct check digit 1 has to encode exactly as the 13
            // digits with the digit calculated; the wrong digit 0 must encode differently.
            VectorList given = gs1("0104006381333931" + "10ABC", false);
            VectorList wrong = gs1("0104006381333930" + "10ABC", false);
            // Equal row counts are checked first, so a size mismatch is reported before the
            // comparison of the vector keys.
            Assert.Equal(given.EncodedRows, calculated.EncodedRows);
            Assert.Equal(Keys(given), Keys(calculated));
            Assert.NotEqual(Keys(wrong), Keys(calculated));
        }

        // G8
        [Theory]
        [InlineData("0112345", typeof(GTINCheckDigitInsertionExceptionLengthTooSmall))]
        [InlineData("01040063813339A", typeof(GTINCheckDigitInsertionExceptionCharacterOutOfRange))]
        public void BadGTINSurfacesAsLibraryExceptionWithTheCause(string text, Type cause)
        {
            // The GTIN error is wrapped in a LibraryException, so the cause is searched for along
            // the whole InnerException chain rather than only one level down.
            LibraryException e = Assert.Throws<LibraryException>(() => new VectorList(new BarcodeProperties
            {
                Type = BarcodeType.DataMatrix, SizeX = 10, SizeY = 10, SerialNumber = text,
                BarcodePropertiesGS1DataMatrix = new BarcodePropertiesGS1DataMatrix { IsGS1Format = true, IsCalculateGTINCheckDigit = true }
            }));
            List<Type> chain = new List<Type>();
            for (Exception i = e.InnerException; i != null; i = i.InnerException) chain.Add(i.GetType());
            Assert.Contains(cause, chain);
        }

        // G8: module centres; the finder's solid left column and bottom row, the alternating top row and right column.
        [Fact]
        public void DataMatrixPointsAreModuleCentresAndLinearBarcodesAreRefused()
        {
            PointList pl = new PointList(new BarcodeProperties { Type = BarcodeType.DataMatrix, SizeX = 10, SizeY = 10, SerialNumber = "ABC123" });
            int cols = pl.EncodedColumns, rows = pl.EncodedRows;
            float p = 10f / cols;
            // Module centres lie half a pitch into their cell, so the remainder divided by p has
            // to be 0.5; using p for y too relies on the 10 x 10 field.
            Assert.All(pl.points, q => { Near(0.5f, OffGrid(q.X + 5, p) / p); Near(0.5f, OffGrid(q.Y + 5, p) / p); });
            Func<Func<Point, bool>, int> count = f => pl.points.Count(f);
            // The left column and bottom row are solid, so they hold a point for every row and
            // every column; the alternating top row and right column hold half as many.
            Assert.Equal(rows, count(q => Math.Abs(q.X - (-5 + p / 2)) < Tol));
            Assert.Equal(cols, count(q => Math.Abs(q.Y - (-5 + p / 2)) < Tol));
            Assert.Equal(cols / 2, count(q => Math.Abs(q.Y - (5 - p / 2)) < Tol));
            Assert.Equal(rows / 2, count(q => Math.Abs(q.X - (5 - p / 2)) < Tol));

            // Code39 is linear and has no grid of modules, so building a PointList from it must
            // throw.
            Assert.Throws<LibraryException>(() => new PointList(new BarcodeProperties { Type = BarcodeType.Code39, SizeX = 10, SizeY = 10, SerialNumber = "ABC" }));
        }

        // G9: Height is the em size; DejaVu Sans capitals are 1493/2048 of it. Width squeezes the outline; the text is centred in x.
        [Fact]
        public void SystemFontTextHasTheCapHeightAndWidthCentredInX()
        {
            VectorList text = new VectorList(new TextProperties { Text = "AB", FontNameSystem = "DejaVu Sans", Height = 10, Width = 12 });
            List<Point> ends = text.vectors.SelectMany(l => new[] { l.Start, l.End }).ToList();
            Assert.True(text.Count > 8);
            // The width has to equal Width within 0.05, and max x + min x near 0 shows the text is
            // centred.
            Near(12, ends.Max(e => e.X) - ends.Min(e => e.X), 0.05f);
            Near(0, ends.Max(e => e.X) + ends.Min(e => e.X), 0.01f);
            // The cap height is 10 x 1493 / 2048, about 7.29, with 0.2 allowed for the glyph
            // outlines.
            Near(10 * 1493f / 2048, ends.Max(e => e.Y) - ends.Min(e => e.Y), 0.2f);

            // The generator keeps Width as set: a second run gives the same width, new text its own; the font's name reads back as set.
            TextPolylineGenerator gen = new TextPolylineGenerator { FontName = "DejaVu Serif", Text = "AB", Height = 10, WidthPercent = 50 };
            gen.FontName = gen.FontName;
            Assert.Equal("DejaVu Serif", gen.FontName);
            gen.GenerateShape();
            float first = gen.MaxExtent.X - gen.MinExtent.X;
            gen.GenerateShape();
            // A second run must give the same width, so WidthPercent is not applied again to a
            // width already scaled.
            Near(first, gen.MaxExtent.X - gen.MinExtent.X);
            gen.Text = "ABAB";
            gen.GenerateShape();
            // Doubling the text has to give more than 1.8 times the width, so the width follows
            // the new text and is not the old one kept.
            Assert.True(gen.MaxExtent.X - gen.MinExtent.X > 1.8f * first);

            // the path alone again leaves the placed polylines where they are; each extent bounds a piece of the path
            gen.BottomLeftX = 5;
            gen.GenerateShape();
            List<System.Drawing.PointF> placed = gen.PolyLine.SelectMany(l => l).ToList();
            gen.GenerateShape(false);
            Assert.Equal(placed, gen.PolyLine.SelectMany(l => l));
            Assert.All(gen.GetCharacterExtents(), r => Assert.True(r.Width > 0));
        }

        // G11: LINE, closed LWPOLYLINE at elevation 2, ARC 270 -> 0 degrees (a quarter: 16 segments), CIRCLE (64), POINT.
        [Fact]
        public void DxfGivesVectorsAndPointsOfEachEntity()
        {
            // A new GUID in the name keeps parallel runs from sharing the file.
            string file = Path.Combine(Path.GetTempPath(), "GeometryFillTests_" + Guid.NewGuid().ToString("N") + ".dxf");
            string[] entities =
            {
                "0", "SECTION", "2", "ENTITIES",
                "0", "LINE", "8", "0", "10", "0", "20", "0", "30", "0", "11", "10", "21", "0", "31", "0",
                "0", "LWPOLYLINE", "90", "4", "70", "1", "38", "2", "10", "0", "20", "0", "10", "4", "20", "0", "10", "4", "20", "4", "10", "0", "20", "4",
                "0", "ARC", "10", "10", "20", "0", "30", "0", "40", "5", "50", "270", "51", "0",
                "0", "CIRCLE", "10", "0", "20", "10", "40", "2",
                "0", "POINT", "10", "20", "20", "20",
                "0", "ENDSEC", "0", "EOF"
            };
            // Group codes on even indices are right-aligned to width 3 as in DXF files, and the
            // values on odd indices are written as they are.
            File.WriteAllLines(file, entities.Select((s, i) => i % 2 == 0 ? s.PadLeft(3) : s));
            try
            {
                VectorList v = new VectorList(new DxfProperties { FileName = file });
                // 1 line, 4 edges of the closed polyline (70 = 1), 16 arc pieces and 64 circle
                // pieces.
                Assert.Equal(1 + 4 + 16 + 64, v.Count);
                Near(v.Element(0).End, 10, 0, 0);
                Near(v.Element(1).Start, 0, 0, 2); Near(v.Element(4).End, 0, 0, 2); Near(v.Element(3).Start, 4, 4, 2);
                // Indices 5 to 20 are the arc from (10, -5) at 270 degrees to (15, 0) at 0
                // degrees; 21 to 84 the circle, starting and ending at (2, 10).
                Near(v.Element(5).Start, 10, -5, 0); Near(v.Element(20).End, 15, 0, 0);
                Near(v.Element(21).Start, 2, 10, 0); Near(v.Element(84).End, 2, 10, 0);
                for (int i = 5; i < 85; i++)
                {
                    Point c = i < 21 ? new Point(10, 0, 0) : new Point(0, 10, 0);
                    float r = i < 21 ? 5 : 2;
                    Near(r, v.Element(i).Start.Diff(c).Abs);
                    // A quarter arc in 16 pieces and a full circle in 64 both step by pi / 32, so
                    // each chord is 2r sin(pi / 64).
                    Near((float)(2 * r * Math.Sin(Math.PI / 64)), v.Element(i).Length);
                }

                PointList p = new PointList(new DxfProperties { FileName = file });
                // The points are 2 line ends, 4 polyline corners, 17 arc points (16 pieces + 1),
                // 64 circle points with no repeat because it is closed, and 1 POINT.
                Assert.Equal(2 + 4 + 17 + 64 + 1, p.Count);
                Near(p.points[5], 0, 4, 2); Near(p.points[6], 10, -5, 0); Near(p.points[22], 15, 0, 0); Near(p.points[87], 20, 20, 0);

                // Center: the vectors' box is x -2..15, y -5..12, z 0..2; the POINT widens the points' box to x 20, y 20.
                Near(new VectorList(new DxfProperties { FileName = file, Center = true }).Element(0).Start, -6.5f, -3.5f, -1);
                // The points' box is x -2 to 20, y -5 to 20, with centre (9, 7.5, 1), so the POINT
                // (20, 20, 0) moves to (11, 12.5, -1).
                Near(new PointList(new DxfProperties { FileName = file, Center = true }).points[87], 11, 12.5f, -1);
            }
            finally { File.Delete(file); }
            // By now the file has been deleted, so both constructors have to report the missing
            // file as a LibraryException.
            Assert.Throws<LibraryException>(() => new VectorList(new DxfProperties { FileName = file }));
            Assert.Throws<LibraryException>(() => new PointList(new DxfProperties { FileName = file }));
        }

        private static Vector V(float x1, float y1, float x2, float y2) { return new Vector(x1, y1, x2, y2); }

        private static List<System.Drawing.PointF[]> Box(float left, float height)
        {
            System.Drawing.PointF[] c = { new System.Drawing.PointF(left, 0), new System.Drawing.PointF(left + 10, 0),
                new System.Drawing.PointF(left + 10, height), new System.Drawing.PointF(left, height) };
            // Each side is its own two-point polyline, from corner i to corner i + 1, wrapping
            // back to corner 0.
            return Enumerable.Range(0, 4).Select(i => new[] { c[i], c[(i + 1) % 4] }).ToList();
        }

        private static VectorList Vl(params Vector[] v) { return new VectorList(v.ToList()); }

        private static List<string> Keys(VectorList v)
        {
            // Invariant formatting keeps the keys free of the current culture's decimal separator,
            // so the expected strings match on any system.
            return v.vectors.Select(l => FormattableString.Invariant($"{l.Start.X},{l.Start.Y}>{l.End.X},{l.End.Y}")).ToList();
        }

        /// <summary>
        /// The Tol nudge makes a value just under a multiple count as on it: 1.9999 at pitch 1
        /// floors to 2 and leaves -0.0001, not 0.9999.
        /// </summary>
        private static float OffGrid(float value, float pitch) { return (float)(value - Math.Floor(value / pitch + Tol) * pitch); }

        private static void Near(float expected, float actual, float tol = Tol)
        {
            // The message gives both numbers, so a failure shows how far off the value was.
            Assert.True(Math.Abs(expected - actual) <= tol, FormattableString.Invariant($"expected {expected}, got {actual}"));
        }

        private static void Near(Point actual, float x, float y, float z)
        {
            Assert.True(Math.Abs(actual.X - x) <= Tol && Math.Abs(actual.Y - y) <= Tol && Math.Abs(actual.Z - z) <= Tol,
                FormattableString.Invariant($"expected ({x}, {y}, {z}), got ({actual.X}, {actual.Y}, {actual.Z})"));
        }

        private static void Near(Point actual, Point expected) { Near(actual, expected.X, expected.Y, expected.Z); }
    }
}
