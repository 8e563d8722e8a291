/*
 * Drives the library through its support programs for Hershey text, HPGL plot files and bitmaps,
 * checking that sizes, units and pixel selection come out as requested. Text size is read back
 * through the two diagonal corners of the drawn vectors. Bitmap tests share a 20 by 10 pixel image
 * whose left half is black and right half white. That image is turned both into sampled points and
 * into bit-packed rasters.
 */
using PriraTor;
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using Xunit;

namespace Tests
{
    // Jobs G9 (Hershey fonts), G12 and G13: the support programs' stand-ins (stubs/Hershey, stubs/Hpgl2Gcx) and tile.bmp.
    public class SupportProgramTests
    {
        [Fact]
        public void HersheyTextHasTheHeightAndWidthAsked()
        {
            // Two letters in a stroke font should yield many short vectors, hence more than ten.
            VectorList text = new VectorList(new TextProperties { Text = "AB", FontNameHershey = HersheyFont.Sans, Height = 10 });
            Assert.True(text.Count > 10);
            // The two corners are expected at y 0 and y 10, with x values that sum to zero. The
            // text therefore rests on y 0 with the height asked for and is centred on x 0.
            PointList d = new PointList(new DiagonalProperties(text, 2));
            Assert.Equal(0f, d.Element(0).Y, 3);
            Assert.Equal(10f, d.Element(1).Y, 3);
            Assert.Equal(0f, d.Element(0).X + d.Element(1).X, 3);

            // Setting Width stretches the text so that its corners are 30 apart in x while the
            // height stays 10.
            VectorList wide = new VectorList(new TextProperties { Text = "AB", FontNameHershey = HersheyFont.Sans, Height = 10, Width = 30 });
            PointList w = new PointList(new DiagonalProperties(wide, 2));
            Assert.Equal(30f, w.Element(1).X - w.Element(0).X, 3);
            Assert.Equal(10f, w.Element(1).Y - w.Element(0).Y, 3);
        }

        [Fact]
        public void HpglSquareGivesItsVectorsInMillimetres()
        {
            string file = "square_test.plt"; // relative to the current folder, not to the work folder Hpgl2Gcx.exe runs in
            // HPGL plotter units are 0.025 mm, so the 400-unit sides become 10 mm. Pen-down points
            // give four vectors in the order drawn.
            File.WriteAllText(file, "IN;SP1;PU0,0;PD400,0,400,400,0,400,0,0;PU;");
            VectorList square = new VectorList(new HpglProperties { FileName = file });
            Assert.Equal(4, square.Count);
            Assert.Equal(new[] { 0f, 0f, 10f, 0f }, Ends(square.Element(0)));
            Assert.Equal(new[] { 0f, 10f, 0f, 0f }, Ends(square.Element(3)));

            // Center moves the 10 mm square so its middle sits on the origin, shifting every
            // coordinate by -5.
            VectorList centred = new VectorList(new HpglProperties { FileName = file, Center = true });
            Assert.Equal(new[] { -5f, -5f, 5f, -5f }, Ends(centred.Element(0)));

            // A missing plot file is reported as a LibraryException rather than an empty list.
            Assert.Throws<LibraryException>(() => new VectorList(new HpglProperties { FileName = file + ".missing" }));
        }

        [Fact]
        public void ImagePointsOnlyWhereBrightAtThePitchInBothDirections()
        {
            string file = HalfWhiteImage();
            // A 20-pixel-wide image scaled to 10 mm wide is 5 mm high. A 0.5 mm pitch gives 20
            // columns and 10 rows of samples, and only the 10 white columns per row yield points,
            // so 10 * 10 = 100.
            PointList uni = new PointList(new ImageProperties { FileName = file, Pitch = 0.5f, DesiredWidth = 10 });
            Assert.Equal(100, uni.Count);
            // The image is centred, spanning x -5 to 5, so the white half gives x 0 to 4.5 in
            // steps of 0.5.
            Assert.All(uni.points, p => Assert.InRange(p.X, 0f, 4.5f));
            // Sampling starts with the top row at y 2.5 and runs left to right.
            Assert.Equal(new[] { 0f, 2.5f }, new[] { uni.Element(0).X, uni.Element(0).Y });
            Assert.Equal(new[] { 0.5f, 2.5f }, new[] { uni.Element(1).X, uni.Element(1).Y });

            PointList bi = new PointList(new ImageProperties { FileName = file, Pitch = 0.5f, DesiredWidth = 10, Bidirectional = true });
            // Bidirectional sampling reverses every other row. The first row starts at its right
            // end (4.5), and the eleventh point starts the second row at its left end, one pitch
            // lower at y 2.
            Assert.Equal(new[] { 4.5f, 2.5f }, new[] { bi.Element(0).X, bi.Element(0).Y });
            Assert.Equal(new[] { 0f, 2f }, new[] { bi.Element(10).X, bi.Element(10).Y });

            PointList inverted = new PointList(new ImageProperties { FileName = file, Pitch = 0.5f, DesiredWidth = 10, Invert = true });
            // Invert selects the dark half instead, which lies left of the centre.
            Assert.All(inverted.points, p => Assert.InRange(p.X, -5f, -0.5f));

            // An image that cannot be read is an error, not an image without points.
            Assert.Throws<LibraryException>(() => new PointList(new ImageProperties { FileName = file + ".missing", Pitch = 0.5f, DesiredWidth = 10 }));
        }

        [Fact]
        public void RastersFollowTheImageBitsAndPrint()
        {
            string file = HalfWhiteImage();
            RasterList rasters = new RasterList(file, 100, 10, false, 0, 0.5f);
            // The ten rasters and 20 pixels each match the bitmap's 10 rows and 20 columns.
            Assert.Equal(10, rasters.Count);
            RasterList inverted = new RasterList();
            // Filling an empty list through Image2Rasters is expected to match the constructor,
            // here with inversion on.
            inverted.Image2Rasters(file, 100, 10, true, 0, 0.5f);
            Assert.Equal(10, inverted.Count);
            for (int i = 0; i < rasters.Count; i++)
            {
                Assert.Equal(20u, rasters.m_rasters[i].NPixels);
                // Bit k of the first word holds pixel k of the row. Pixels 0 to 7 are black and 12
                // to 19 white, so those bytes read all clear and all set; inversion swaps them.
                uint bits = rasters.m_rasters[i].PixelArray[0];
                Assert.Equal(0u, bits & 0xFFu);
                Assert.Equal(0xFFu, (bits >> 12) & 0xFFu);
                Assert.Equal(0xFFu, inverted.m_rasters[i].PixelArray[0] & 0xFFu);
                Assert.Equal(0u, (inverted.m_rasters[i].PixelArray[0] >> 12) & 0xFFu);
            }

            StringWriter console = new StringWriter();
            TextWriter previous = Console.Out;
            // Console output is captured and always restored in finally, so a failing print cannot
            // leave later tests writing into this buffer.
            Console.SetOut(console);
            try { rasters.ShowRastersConsole(); }
            finally { Console.SetOut(previous); }
            string[] lines = console.ToString().Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
            // One line per raster, each showing the dark and bright runs as 0s and 1s.
            Assert.Equal(10, lines.Length);
            Assert.Contains("00000000", lines[0]);
            Assert.Contains("11111111", lines[0]);

            // Unlike the ImageProperties path, the raster constructor lets FileNotFoundException
            // through unwrapped.
            Assert.Throws<FileNotFoundException>(() => new RasterList(file + ".missing", 100, 10, false, 0, 0.5f));
        }

        private static string HalfWhiteImage()
        {
            // A fresh GUID name per call keeps tests from sharing or overwriting each other's
            // image.
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".bmp");
            using (Bitmap bmp = new Bitmap(20, 10))
            {
                for (int x = 0; x < 20; x++)
                    for (int y = 0; y < 10; y++)
                        bmp.SetPixel(x, y, x < 10 ? Color.Black : Color.White);
                bmp.Save(file, System.Drawing.Imaging.ImageFormat.Bmp);
            }
            return file;
        }

        /// <summary>
        /// Packs both end points' x and y into one array for a single exact comparison.
        /// </summary>
        private static float[] Ends(Vector v) { return new[] { v.Start.X, v.Start.Y, v.End.X, v.End.Y }; }
    }
}
