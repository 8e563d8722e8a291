/*
 * Builds a unit cube as an ASCII or binary STL file in the temp folder and projects points and
 * vectors onto it from a point source above. The expected coordinates follow from similar
 * triangles. The source is at z 10, the inputs at z 2 and the top face at z 1, so each input's x
 * and y offset from the source grows by 9/8. The tests check where rays land on the top face and
 * that inputs whose rays miss the solid are dropped. Two further tests pin the error text for a
 * missing solid and for slicing.
 */
using PriraTor;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

namespace Tests
{
    // Jobs G14 and G15: projection onto an STL solid through the Eyeshot stand-in; slicing stops at Eyeshot's licence check.
    public class ProjectionTests
    {
        // The unit cube's twelve triangles, as corner indices of x + 2y + 4z.
        private static readonly int[][] CubeTriangles =
        {
            new[] { 0, 2, 1 }, new[] { 1, 2, 3 }, new[] { 4, 5, 6 }, new[] { 5, 7, 6 },
            new[] { 0, 1, 4 }, new[] { 1, 5, 4 }, new[] { 2, 6, 3 }, new[] { 3, 6, 7 },
            new[] { 0, 4, 2 }, new[] { 2, 4, 6 }, new[] { 1, 3, 5 }, new[] { 3, 7, 5 }
        };

        /// <summary>
        /// Runs the same projection checks against both STL encodings, so the reader must accept
        /// either.
        /// </summary>
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void PointsAndVectorsProjectOntoTheTopFace(bool binary)
        {
            string stl = Cube(binary);
            PointList above = new PointList();
            above.Append(new Point(0.25f, 0.5f, 2));
            above.Append(new Point(0.75f, 0.25f, 2));
            // The ray from the source through (3, 3, 2) reaches z 1 at x = y = 0.5 + 2.5 * 9/8 =
            // 3.3125, outside the cube, so this point is dropped and only two remain.
            above.Append(new Point(3, 3, 2));
            Point source = new Point(0.5f, 0.5f, 10);

            PointList points = new PointList(new ProjectionProperties { SolidObject = stl, Source = source, SetOfPoints = above });
            Assert.Equal(2, points.Count);
            Point p = points.Element(0);
            Assert.Equal(1f, p.Z, 4);
            // Worked value: 0.5 + (0.25 - 0.5) * 9/8 = 0.21875; y stays 0.5 because the source and
            // the point share y 0.5.
            Assert.Equal(0.5f + (0.25f - 0.5f) * 9 / 8, p.X, 4);
            Assert.Equal(0.5f, p.Y, 4);

            // The same two projected points given to a VectorList are expected to form a single
            // vector that ends on the top face.
            VectorList joined = new VectorList(new ProjectionProperties { SolidObject = stl, Source = source, SetOfPoints = above });
            Assert.Single(joined.vectors);
            Assert.Equal(1f, joined.Element(0).End.Z, 4);

            VectorList lines = new VectorList();
            lines.Append(new Vector(new Point(0.5f, 0.5f, 2), new Point(0.5f, 0.6f, 2)));
            // This vector's end (5, 5, 2) projects outside the cube, and the whole vector is
            // expected to be dropped rather than clipped.
            lines.Append(new Vector(new Point(0.5f, 0.5f, 2), new Point(5, 5, 2)));
            VectorList projected = new VectorList(new ProjectionProperties { SolidObject = stl, Source = source, SetOfVectors = lines });
            Assert.Single(projected.vectors);
            // The start lies straight under the source, so only its z changes, from 2 to 1.
            Assert.Equal(new[] { 0.5f, 0.5f, 1f }, Xyz(projected.Element(0).Start));
            // Worked value: 0.5 + (0.6 - 0.5) * 9/8 = 0.6125.
            Assert.Equal(0.5f + 0.1f * 9 / 8, projected.Element(0).End.Y, 4);

            PointList ends = new PointList(new ProjectionProperties { SolidObject = stl, Source = source, SetOfVectors = lines });
            Assert.Equal(2, ends.Count);
        }

        [Fact]
        public void MissingSolidFailsWithTheLibraryMessage()
        {
            // No Source is set because reading the solid is expected to fail first. The failure
            // surfaces as a LibraryException prefixed with the constructor's name.
            LibraryException e = Assert.Throws<LibraryException>(() => new PointList(new ProjectionProperties { SolidObject = "missing.stl", SetOfPoints = new PointList(new Point(0, 0, 1)) }));
            Assert.StartsWith("PointList(ProjectionProperties) error:", e.Message);
        }

        [Fact]
        public void SlicingStopsAtEyeshotsLicenceCheck()
        {
            // The normal runs from z 0.5 to z 1.5, a plane through the middle of the cube. The
            // test only pins that the read step fails with a licence message.
            SliceProperties slice = new SliceProperties { FileName = Cube(false), NormalToPlane = new Vector(new Point(0, 0, 0.5f), new Point(0, 0, 1.5f)), GapTolerance = 0.01f };
            LibraryException e = Assert.Throws<LibraryException>(() => new VectorList(slice));
            Assert.Contains("ReadStl error:", e.Message);
            Assert.Contains("licence", e.Message);
        }

        /// <summary>
        /// Writes to a fixed name per encoding, so each call overwrites the previous cube. Corner
        /// index i gives x = i &amp; 1, y = (i &gt;&gt; 1) &amp; 1, z = (i &gt;&gt; 2) &amp; 1; for
        /// example 6 gives (0, 1, 1).
        /// </summary>
        private static string Cube(bool binary)
        {
            Func<int, float[]> corner = i => new float[] { i & 1, (i >> 1) & 1, (i >> 2) & 1 };
            string file = Path.Combine(Path.GetTempPath(), binary ? "cube_test_binary.stl" : "cube_test_ascii.stl");
            if (binary)
            {
                using (BinaryWriter w = new BinaryWriter(File.Create(file)))
                {
                    // Binary STL layout: an 80-byte header, a uint32 triangle count, then 50 bytes
                    // per triangle. Those are twelve floats (normal and three vertices) and a
                    // uint16 attribute, 84 + 12 * 50 = 684 bytes in all.
                    w.Write(new byte[80]);
                    w.Write((uint)CubeTriangles.Length);
                    foreach (int[] t in CubeTriangles)
                    {
                        // Normals are written as zero, so the reader must work from the vertices.
                        for (int k = 0; k < 3; k++) w.Write(0f);
                        foreach (int v in t) foreach (float c in corner(v)) w.Write(c);
                        w.Write((ushort)0);
                    }
                }
            }
            else
            {
                StringBuilder s = new StringBuilder("solid cube\n");
                foreach (int[] t in CubeTriangles)
                {
                    s.Append("facet normal 0 0 0\nouter loop\n");
                    // Invariant culture keeps a dot as the decimal separator whatever the
                    // machine's locale.
                    foreach (int v in t) s.AppendFormat(CultureInfo.InvariantCulture, "vertex {0} {1} {2}\n", corner(v)[0], corner(v)[1], corner(v)[2]);
                    s.Append("endloop\nendfacet\n");
                }
                File.WriteAllText(file, s.Append("endsolid cube\n").ToString());
            }
            return file;
        }

        /// <summary>
        /// Returning an array lets Assert.Equal compare all three coordinates exactly in one call.
        /// </summary>
        private static float[] Xyz(Point p) { return new[] { p.X, p.Y, p.Z }; }
    }
}
