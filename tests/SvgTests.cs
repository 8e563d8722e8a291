/*
 * Writes SVG bodies into temporary files or streams, parses them into vectors and checks the
 * results in millimetres with y pointing up. The Frame rectangle fixes the bounding box. Unshift
 * then adds back the parser's centring shift, so expected values read as plain drawing coordinates
 * with y negated. Unitless lengths are CSS pixels at 96 per inch, so 37.795 equals 10 mm.
 * AssertHas accepts a vector in either direction within 0.01 mm.
 */
using PriraTor;
using PriraTor.SvgParser;
using System;
using System.Collections.Generic;
using System.IO;
using Path = System.IO.Path;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using Xunit;

namespace Tests
{
    // Job G10: SVG files and streams into vectors, in mm with y up.
    public class SvgTests
    {
        // A 100 mm frame fixes the bounding box, so that the parser's centring is a known shift of (-50, 50).
        private const string Frame = "<rect x=\"0\" y=\"0\" width=\"100mm\" height=\"100mm\"/>";

        [Fact]
        public void ElementsGiveTheVectorsTheyImply()
        {
            // The parse uses segment coefficient 2 through ParseFile.
            List<Vector> v = ParseFile(Frame +
                "<rect x=\"10mm\" y=\"20mm\" width=\"30mm\" height=\"40mm\"/>" +
                "<rect x=\"50mm\" y=\"10mm\" width=\"20mm\" height=\"10mm\" rx=\"2mm\"/>" +
                "<circle cx=\"80mm\" cy=\"80mm\" r=\"5mm\"/>" +
                "<ellipse cx=\"20mm\" cy=\"80mm\" rx=\"6mm\" ry=\"3mm\"/>" +
                "<line x1=\"1mm\" y1=\"2mm\" x2=\"3mm\" y2=\"4mm\"/>" +
                "<polyline points=\"37.795,340.155 75.59,340.155\"/>" +
                "<polygon points=\"-37.795,0 0,0 0,-37.795\" transform=\"translate(377.95,377.95)\"/>" +
                "<polygon points=\"37.795,188.975 75.59,188.975\"/>");
            // The 10 by 20 mm corner becomes (10, -20), and the top edge runs to x 40.
            AssertHas(v, 10, -20, 40, -20);
            AssertHas(v, 40, -60, 10, -60);
            AssertHas(v, 1, -2, 3, -4);
            AssertHas(v, 10, -90, 20, -90);
            // The polygon's translate of 377.95 units is 100 mm, so its corner (-37.795, 0) lands
            // at (90, 100) mm, which becomes (90, -100).
            AssertHas(v, 90, -100, 100, -100);
            AssertHas(v, 100, -100, 100, -90);
            // 188.975 units are 50 mm.
            AssertHas(v, 10, -50, 20, -50);
            Assert.Contains(v, x => Near(x.Start, 20, -50) && Near(x.End, 10, -50));   // the two-point polygon closes on its first point

            // With rx 2 the corner (50, -10) is cut off, and the straight edges end 2 mm from it
            // at (52, -10) and (70, -12).
            List<Point> rounded = Ends(v).Where(p => p.X > 49 && p.X < 71 && p.Y > -21 && p.Y < -9).ToList();
            Assert.Contains(rounded, p => Near(p, 52, -10));
            Assert.Contains(rounded, p => Near(p, 70, -12));
            Assert.DoesNotContain(rounded, p => Near(p, 50, -10));

            List<Point> circle = Ends(v).Where(p => p.X > 74 && p.X < 86 && p.Y < -74 && p.Y > -86).ToList();
            Assert.True(circle.Count > 8);
            // Every sampled circle point must lie within 0.01 of radius 5 about (80, -80).
            Assert.All(circle, p => Assert.Equal(5, Math.Sqrt((p.X - 80) * (p.X - 80) + (p.Y + 80) * (p.Y + 80)), 2));
            List<Point> ellipse = Ends(v).Where(p => p.X > 13 && p.X < 27 && p.Y < -76 && p.Y > -84).ToList();
            Assert.True(ellipse.Count > 8);
            // Ellipse points must satisfy ((x - 20) / 6)^2 + ((y + 80) / 3)^2 = 1.
            Assert.All(ellipse, p => Assert.Equal(1, Math.Pow((p.X - 20) / 6, 2) + Math.Pow((p.Y + 80) / 3, 2), 2));

            // Points read the same under a locale whose decimal separator is a comma.
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // Under de-DE a comma is the decimal separator, and these point lists use commas
            // between x and y, so a culture-sensitive number parse would misread them.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            // The culture is restored in finally so that later tests run under the original locale
            // even if parsing throws.
            try { v = ParseFile(Frame + "<polyline points=\"37.795,340.155 75.59,340.155\"/><polygon points=\"340.155,377.95 377.95,377.95 377.95,340.155\"/>"); }
            finally { Thread.CurrentThread.CurrentCulture = culture; }
            AssertHas(v, 10, -90, 20, -90);
            AssertHas(v, 90, -100, 100, -100);
            AssertHas(v, 100, -100, 100, -90);

            // A drawing left of and above the SVG origin is centred alike.
            v = ParseFile("<rect x=\"-100mm\" y=\"-100mm\" width=\"100mm\" height=\"100mm\"/>");
            AssertHas(v, 0, 0, 100, 0);
            AssertHas(v, 100, -100, 0, -100);
        }

        [Fact]
        public void TenThousandElementsParse()
        {
            StringBuilder lines = new StringBuilder(Frame);
            for (int i = 0; i < 10000; i++)
                lines.Append("<line x1=\"0\" y1=\"0\" x2=\"" + (i % 100) + "\" y2=\"37.795\"/>");
            List<Vector> v = ParseFile(lines.ToString());
            // 10000 lines plus the frame's four edges give 10004 vectors.
            Assert.Equal(10004, v.Count);
            // The last line of each hundred ends at x 99 units = 99 / 3.7795 mm and y 37.795 units
            // = 10 mm, so y becomes -10.
            AssertHas(v, 0, 0, 99 / 3.7795f, -10);
        }

        [Fact]
        public void PathCommandsGroupsAndUse()
        {
            // scale(3.7795) makes the path's numbers read as millimetres.
            List<Vector> v = ParseFile(Frame +
                "<g transform=\"scale(3.7795)\"><path d=\"M 10 30 L 20 30 H 30 V 40 Z " +
                "M 10 50 C 10 60 20 60 20 50 S 30 40 30 50 Q 35 60 40 50 T 50 50 A 5 5 0 0 1 60 50 " +
                "m 0 0 l 5 0 h 5 v 5 c 0 5 5 5 5 0 s 5 -5 5 0 q 2 5 5 0 t 5 0 a 2 2 0 1 0 4 0 z\"/></g>" +
                "<g id=\"mark\" transform=\"translate(188.975,188.975) rotate(90)\"><line x1=\"0\" y1=\"0\" x2=\"37.795\" y2=\"0\"/></g>" +
                "<use href=\"#mark\" x=\"37.795\" y=\"75.59\"/>");
            AssertHas(v, 10, -30, 20, -30);
            AssertHas(v, 20, -30, 30, -30);
            AssertHas(v, 30, -30, 30, -40);
            // Z closes the first subpath from (30, 40) back to its M point (10, 30).
            AssertHas(v, 30, -40, 10, -30);
            // The relative commands start from the arc's end at (60, 50). l, h and v reach (65,
            // 50), (70, 50) and (70, 55), and each curve then advances x by 5, except the final
            // arc, which advances it by 4, to 94.
            foreach (float[] end in new[] { new[] { 20f, -50f }, new[] { 30f, -50f }, new[] { 40f, -50f }, new[] { 50f, -50f }, new[] { 60f, -50f },
                new[] { 65f, -50f }, new[] { 70f, -55f }, new[] { 75f, -55f }, new[] { 80f, -55f }, new[] { 85f, -55f }, new[] { 90f, -55f }, new[] { 94f, -55f } })
                Assert.Contains(Ends(v), p => Near(p, end[0], end[1]));
            // The arc from (50, 50) to (60, 50) with radius 5 is a half circle about (55, 50). Its
            // apex lies 5 mm off the chord at y 45, which becomes -45.
            Assert.InRange(Ends(v).Where(p => p.X > 50.5f && p.X < 59.5f && p.Y > -50.5f && p.Y < -40).Max(p => p.Y), -45.3f, -44.99f);
            // The cubic's control points both sit at y 60, so at t = 0.5 it reaches 50/8 + 3 *
            // 60/8 + 3 * 60/8 + 50/8 = 57.5, which becomes -57.5.
            Assert.InRange(Ends(v).Where(p => p.X > 10.5f && p.X < 19.5f && p.Y < -50.5f).Min(p => p.Y), -57.51f, -57.2f);
            AssertHas(v, 94, -55, 60, -50);
            // The group moves the origin to (50, 50) mm and rotates by 90 degrees, so the 10 mm
            // line along x runs from (50, 50) to (50, 60).
            AssertHas(v, 50, -50, 50, -60);
            // The use element adds a translation of (10, 20) mm ahead of the referenced group's
            // transform, moving that line to (60, 70)-(60, 80).
            AssertHas(v, 60, -70, 60, -80);
            Root root = new Root { Vectors = new VectorList(v) };
            // A copy of a Root is expected to keep every vector.
            Assert.Equal(v.Count, root.Copy().Vectors.Count);
        }

        [Fact]
        public void StreamOverloadDrawsTextAndParsesADoctypeOffline()
        {
            // The DOCTYPE names an external DTD, and the test expects the parse to succeed with it
            // present.
            string svg = "<?xml version=\"1.0\"?><!DOCTYPE svg PUBLIC \"-//W3C//DTD SVG 1.1//EN\" \"http://www.w3.org/Graphics/SVG/1.1/DTD/svg11.dtd\">" +
                Svg(Frame + "<text x=\"10mm\" y=\"95mm\" font-family=\"DejaVu Sans\" font-size=\"5mm\">HI</text>");
            // The stream overload with segment coefficient 1 is used here.
            VectorList list = new VectorList(new SvgProperties { Stream = new MemoryStream(Encoding.UTF8.GetBytes(svg)), SegmentCoefficient = 1 });
            // The 1 to 99 window keeps the frame's edges, at 0 and 100, out of the text points.
            List<Point> text = Ends(Unshift(list)).Where(p => p.X > 1 && p.X < 99 && p.Y < -1 && p.Y > -99).ToList();
            Assert.True(text.Count > 8);
            Assert.InRange(text.Min(p => p.X), 10f, 11f);
            Assert.InRange(text.Max(p => p.X), 12f, 16f);
            // y 95 mm is the text baseline, so the lowest points sit at -95. The letters rise
            // about 3 to 5 mm above it at 5 mm font size.
            Assert.Equal(-95f, text.Min(p => p.Y), 1);
            Assert.InRange(text.Max(p => p.Y), -92f, -90f);
        }

        [Fact]
        public void MissingFilesOtherFilesAndBadPathsFail()
        {
            Assert.Contains("cannot be found or isn't an SVG file", Assert.Throws<SvgException>(() => Parser.Parse("missing.svg", 1)).Message);
            // The content is valid SVG, but a .txt name is still expected to be rejected.
            string text = Path.Combine(Path.GetTempPath(), "not_svg_test.txt");
            File.WriteAllText(text, Svg(Frame));
            Assert.Throws<SvgException>(() => Parser.Parse(text, 1));
            string bad = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".svg");
            // X is not a path command, so this path fails to parse.
            File.WriteAllText(bad, Svg(Frame + "<path d=\"M 0 0 X 10 10\"/>"));
            Assert.Throws<SvgException>(() => Parser.Parse(bad, 1));
            using (new FileStream(bad, FileMode.Open, FileAccess.ReadWrite, FileShare.None)) { }   // the failed parse closed the file
            // Through VectorList, the same kind of failure is wrapped in a LibraryException
            // prefixed with the constructor's name.
            LibraryException e = Assert.Throws<LibraryException>(() => new VectorList(new SvgProperties { Stream = new MemoryStream(Encoding.UTF8.GetBytes(Svg("<path d=\"M 0 0 X 1\"/>"))) }));
            Assert.StartsWith("VectorList(SvgProperties) error:", e.Message);
        }

        /// <summary>
        /// The SVG namespace is given on the root so that the parser recognises the elements.
        /// </summary>
        private static string Svg(string body) { return "<svg xmlns=\"http://www.w3.org/2000/svg\">" + body + "</svg>"; }

        private static List<Vector> ParseFile(string body)
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".svg");
            File.WriteAllText(file, Svg(body));
            // Segment coefficient 2 is used for all file parses in these tests.
            return Unshift(Parser.Parse(file, 2));
        }

        private static List<Vector> Unshift(VectorList list)
        {
            // Undoes the centring, which moves the 100 mm frame by (-50, 50). Shift changes the
            // list in place, and the same backing list is returned.
            list.Shift(50, -50);
            return list.vectors;
        }

        private static IEnumerable<Point> Ends(IEnumerable<Vector> v) { return v.SelectMany(x => new[] { x.Start, x.End }); }

        private static bool Near(Point p, float x, float y, float tolerance = 0.01f) { return Math.Abs(p.X - x) < tolerance && Math.Abs(p.Y - y) < tolerance; }

        private static void AssertHas(List<Vector> v, float x1, float y1, float x2, float y2)
        {
            // Either direction passes because the order of a shape's end points is not what these
            // tests check.
            Assert.True(v.Any(x => Near(x.Start, x1, y1) && Near(x.End, x2, y2) || Near(x.Start, x2, y2) && Near(x.End, x1, y1)),
                string.Format("no vector ({0}, {1}) - ({2}, {3})", x1, y1, x2, y2));
        }
    }
}
