/*
 * Turns a raster image into plotting points by ordered dithering. A SetBitmap overload loads
 * ImageFileName into Bmp, optionally resizing it. ConvertBmp2Points then compares each pixel's
 * brightness with the matching pixel of a threshold tile repeated across the image. For each pixel
 * that passes, it emits one point that is centred, scaled by Spacing and optionally rotated. The
 * nested FastBitmap reads pixels straight from locked bitmap memory, so LockImage must come before
 * any pixel access and UnlockImage after. Bmp has to be loaded before converting, or the call ends
 * in a LibraryException.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using ScanPackHelper;

namespace PriraTor
{
    class SPKPointsFromBitmap : Support
    {
        /// <summary>
        /// Path read by both SetBitmap overloads; changing it has no effect until SetBitmap is
        /// called again.
        /// </summary>
        public String ImageFileName;
        /// <summary>
        /// Image scanned by ConvertBmp2Points, one candidate point per pixel; null after a failed
        /// load.
        /// </summary>
        public Bitmap Bmp;
        /// <summary>
        /// Output distance between neighbouring pixels. The constructor leaves it at 0, which would
        /// put every point at the origin, so it needs setting before converting.
        /// </summary>
        public float Spacing;
        /// <summary>
        /// Angle in degrees; nonzero values rotate each point about the image centre, clockwise for
        /// positive angles.
        /// </summary>
        public float Rotation;
        /// <summary>
        /// When true, even rows (0, 2, 4...) are scanned right to left so consecutive rows
        /// alternate direction; this changes only the order of points, not which ones appear.
        /// </summary>
        public bool Bidirectional;
        /// <summary>
        /// When false, a pixel yields a point if it is brighter than its tile pixel; when true,
        /// only if darker. Equal brightness yields no point in either mode.
        /// </summary>
        public bool InvertColor;

        public SPKPointsFromBitmap()
        {
            Rotation = 0.0f;
        }

        /// <summary>
        /// Loads at native size. Any failure, such as a missing file, an unreadable format or an
        /// image that is not a Bitmap, leaves Bmp null instead of throwing.
        /// </summary>
        public void SetBitmap()
        {
            try
            {
                Bmp = (Bitmap)Image.FromFile(ImageFileName);
            }
            catch
            {
                Bmp = null;
            }
        }

        /// <summary>
        /// Keeps the aspect ratio with integer division: 800x600 to width 400 gives 400*600/800 =
        /// 300 rows, and 1000x333 to width 300 gives 99. Any exception, including a width the
        /// Bitmap constructor rejects, leaves Bmp null.
        /// </summary>
        public void SetBitmap(int desired_width_in_pixels)
        {
            try
            {
                Bmp = (Bitmap)Image.FromFile(ImageFileName);
                if (desired_width_in_pixels != Bmp.Size.Width)
                {
                    // The resized copy is a separate Bitmap, so the loaded one is disposed to
                    // release its memory and the lock Image.FromFile holds on the file.
                    Bitmap original = Bmp;
                    Bmp = new Bitmap(Bmp, new Size(desired_width_in_pixels, desired_width_in_pixels * Bmp.Size.Height / Bmp.Size.Width));
                    original.Dispose();
                }
            }
            catch (Exception)
            {
                Bmp = null;
            }
        }

        /// <summary>
        /// Returns points in scan order, rows from the top, or null (never an empty array) when no
        /// pixel passes. Any failure, including a missing tile.bmp, is rethrown as a
        /// LibraryException carrying the original message.
        /// </summary>
        public Point_3d_type[] ConvertBmp2Points()
        {
            List<Point_3d_type> List_pixels = new List<Point_3d_type>();

            try
            {
                // The tile is reloaded on every call; its pixel brightnesses serve as per-position
                // thresholds.
                Bitmap tile_bmp = (Bitmap)Image.FromFile(System.IO.Path.Combine(SupportFilesPath(), "tile.bmp"));

                int tile_w, tile_h;
                tile_w = tile_bmp.Width;
                tile_h = tile_bmp.Height;

                FastBitmap Src = new FastBitmap(Bmp);
                FastBitmap Tile = new FastBitmap(tile_bmp);

                Src.LockImage();
                Tile.LockImage();

                // The four loops below differ only in scan direction and comparison sign, so any
                // change to point placement or rotation must be made in all four.
                if (InvertColor == false)
                {

                    for (int y = 0; y < Bmp.Height; y++)
                    {
                        if ((y % 2 == 0) && Bidirectional)
                        {
                            for (int x = Bmp.Width - 1; x > -1; x--)
                            {
                                Color src_color;
                                float src_brightness = Src.GetBrightness(x, y, out src_color);
                                Color tile_color;
                                // The tile repeats through the modulo: with an 8-pixel-wide tile,
                                // x = 19 is compared against tile column 3.
                                float tile_brightness = Tile.GetBrightness(x % tile_w, y % tile_h, out tile_color);
                                if (src_brightness > tile_brightness)
                                {
                                    Point_3d_type pt;
                                    pt = new Point_3d_type();
                                    // Centres the image on the origin and flips Y so the top rows
                                    // are positive. Width/2 is integer division: for width 5 and
                                    // Spacing 0.1, x = 0 gives -0.2 and x = 4 gives 0.2; for
                                    // height 4, y = 0 gives 0.2 and y = 3 gives -0.1.
                                    pt.x = (x - Bmp.Width / 2) * Spacing;
                                    pt.y = (Bmp.Height / 2 - y) * Spacing;
                                    if (Rotation != 0)
                                    {
                                        double angle_in_radians = Rotation * Math.PI / 180.0; // convert to radians from degrees
                                        double sin = Math.Sin(angle_in_radians);
                                        double cos = Math.Cos(angle_in_radians);
                                        // For 90 degrees, sin = 1 and cos = 0, so (x, y) becomes
                                        // (y, -x): (1, 0) turns to (0, -1).
                                        double rotatedX = pt.x * cos + pt.y * sin;
                                        double rotatedY = -pt.x * sin + pt.y * cos;
                                        pt.x = (float)rotatedX;
                                        pt.y = (float)rotatedY;
                                    }
                                    List_pixels.Add(pt);
                                }
                            }
                        }
                        else
                        {
                            for (int x = 0; x < Bmp.Width; x++)
                            {
                                Color src_color;
                                float src_brightness = Src.GetBrightness(x, y, out src_color);
                                Color tile_color;
                                float tile_brightness = Tile.GetBrightness(x % tile_w, y % tile_h, out tile_color);
                                if (src_brightness > tile_brightness)
                                {
                                    Point_3d_type pt;
                                    pt = new Point_3d_type();
                                    pt.x = (x - Bmp.Width / 2) * Spacing;
                                    pt.y = (Bmp.Height / 2 - y) * Spacing;
                                    if (Rotation != 0)
                                    {
                                        double angle_in_radians = Rotation * Math.PI / 180.0; // convert to radians from degrees
                                        double sin = Math.Sin(angle_in_radians);
                                        double cos = Math.Cos(angle_in_radians);
                                        double rotatedX = pt.x * cos + pt.y * sin;
                                        double rotatedY = -pt.x * sin + pt.y * cos;
                                        pt.x = (float)rotatedX;
                                        pt.y = (float)rotatedY;
                                    }
                                    List_pixels.Add(pt);
                                }
                            }
                        }
                    }

                }
                else
                {

                    for (int y = 0; y < Bmp.Height; y++)
                    {
                        if ((y % 2 == 0) && Bidirectional)
                        {
                            for (int x = Bmp.Width - 1; x > -1; x--)
                            {
                                Color src_color;
                                float src_brightness = Src.GetBrightness(x, y, out src_color);
                                Color tile_color;
                                float tile_brightness = Tile.GetBrightness(x % tile_w, y % tile_h, out tile_color);
                                // Inverted mode: only pixels darker than the threshold produce a
                                // point.
                                if (src_brightness < tile_brightness)
                                {
                                    Point_3d_type pt;
                                    pt = new Point_3d_type();
                                    pt.x = (x - Bmp.Width / 2) * Spacing;
                                    pt.y = (Bmp.Height / 2 - y) * Spacing;
                                    if (Rotation != 0)
                                    {
                                        double angle_in_radians = Rotation * Math.PI / 180.0; // convert to radians from degrees
                                        double sin = Math.Sin(angle_in_radians);
                                        double cos = Math.Cos(angle_in_radians);
                                        double rotatedX = pt.x * cos + pt.y * sin;
                                        double rotatedY = -pt.x * sin + pt.y * cos;
                                        pt.x = (float)rotatedX;
                                        pt.y = (float)rotatedY;
                                    }
                                    List_pixels.Add(pt);
                                }
                            }
                        }
                        else
                        {
                            for (int x = 0; x < Bmp.Width; x++)
                            {
                                Color src_color;
                                float src_brightness = Src.GetBrightness(x, y, out src_color);
                                Color tile_color;
                                float tile_brightness = Tile.GetBrightness(x % tile_w, y % tile_h, out tile_color);
                                if (src_brightness < tile_brightness)
                                {
                                    Point_3d_type pt;
                                    pt = new Point_3d_type();
                                    pt.x = (x - Bmp.Width / 2) * Spacing;
                                    pt.y = (Bmp.Height / 2 - y) * Spacing;
                                    if (Rotation != 0)
                                    {
                                        double angle_in_radians = Rotation * Math.PI / 180.0; // convert to radians from degrees
                                        double sin = Math.Sin(angle_in_radians);
                                        double cos = Math.Cos(angle_in_radians);
                                        double rotatedX = pt.x * cos + pt.y * sin;
                                        double rotatedY = -pt.x * sin + pt.y * cos;
                                        pt.x = (float)rotatedX;
                                        pt.y = (float)rotatedY;
                                    }
                                    List_pixels.Add(pt);
                                }
                            }
                        }
                    }
                }

                // Bmp itself stays with this object and is not disposed here.
                Src.UnlockImage();
                Tile.UnlockImage();
                tile_bmp.Dispose();

                if (List_pixels.Count == 0)
                {
                    return null;
                }
                else
                {
                    return List_pixels.ToArray();
                }
            }
            catch (Exception exception)
            {
                throw new LibraryException(String.Format("ConvertBmp2Points error:\n{0}", exception.Message));
            }
        }

        /// <summary>
        /// Gives pointer access to a Bitmap's pixels through LockBits without owning the bitmap. No
        /// coordinate is range-checked, so callers keep x and y inside the image and call only
        /// between LockImage and UnlockImage.
        /// </summary>
        public class FastBitmap
        {
            private Bitmap workingBitmap;
            private int stride;
            private BitmapData bitmapData;
            /// <summary>
            /// Start of the locked buffer; null outside a LockImage/UnlockImage pair.
            /// </summary>
            private unsafe byte* pBase = null;
            /// <summary>
            /// Cursor left on the pixel last read by GetPixel, which GetPixelNext advances.
            /// </summary>
            private unsafe PixelData* pixelData = null;

            public unsafe FastBitmap(Bitmap inputBitmap)
            {
                workingBitmap = inputBitmap;
            }

            /// <summary>
            /// Locks the whole image as 32-bit ARGB for reading and writing, with conversion if the
            /// bitmap has another format.
            /// </summary>
            public unsafe void LockImage()
            {
                Rectangle bounds = new Rectangle(System.Drawing.Point.Empty, workingBitmap.Size);

                // Row length in bytes as 4 bytes per pixel times width, rounded up to a multiple
                // of 4; a 640-pixel row gives 2560.
                stride = bounds.Width * sizeof(PixelData);
                if (stride % 4 != 0) stride = 4 * (stride / 4 + 1);

                //Lock Image
                bitmapData = workingBitmap.LockBits(bounds, ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
                pBase = (byte*)bitmapData.Scan0.ToPointer();
            }

            /// <summary>
            /// Matches the in-memory byte order of a Format32bppArgb pixel (blue, green, red,
            /// alpha), so the field order must not change.
            /// </summary>
            private struct PixelData
            {
                public byte blue;
                public byte green;
                public byte red;
                public byte alpha;

                public override string ToString()
                {
                    return "(" + alpha.ToString() + ", " + red.ToString() + ", " + green.ToString() + ", " + blue.ToString() + ")";
                }
            }

            /// <summary>
            /// Address is row start (y * stride) plus 4 bytes per x; it also leaves pixelData there
            /// for GetPixelNext.
            /// </summary>
            public unsafe Color GetPixel(int x, int y)
            {
                pixelData = (PixelData*)(pBase + y * stride + x * sizeof(PixelData));
                return Color.FromArgb(pixelData->alpha, pixelData->red, pixelData->green, pixelData->blue);
            }

            /// <summary>
            /// Color.GetBrightness gives HSL lightness from 0 to 1: white 1, black 0, pure red 0.5.
            /// The colour itself comes back through c.
            /// </summary>
            public float GetBrightness(int x, int y, out Color c)
            {
                c = GetPixel(x, y);
                return c.GetBrightness();
            }

            /// <summary>
            /// Reads the pixel after the one last read, so an earlier GetPixel call must set the
            /// starting point.
            /// </summary>
            public unsafe Color GetPixelNext()
            {
                pixelData++;
                return Color.FromArgb(pixelData->alpha, pixelData->red, pixelData->green, pixelData->blue);
            }

            /// <summary>
            /// Because the lock is ReadWrite, values written here reach the bitmap at UnlockImage.
            /// </summary>
            public unsafe void SetPixel(int x, int y, Color color)
            {
                PixelData* data = (PixelData*)(pBase + y * stride + x * sizeof(PixelData));
                data->alpha = color.A;
                data->red = color.R;
                data->green = color.G;
                data->blue = color.B;
            }

            /// <summary>
            /// After this, LockImage must run again before any further pixel access.
            /// </summary>
            public unsafe void UnlockImage()
            {
                workingBitmap.UnlockBits(bitmapData);
                bitmapData = null;
                pBase = null;
            }
        }

        /// <summary>
        /// Rotates pt in place about the origin with the same clockwise formula used inline in
        /// ConvertBmp2Points; angle is in degrees.
        /// </summary>
        private void RotatePoint(float angle, ref Point_3d_type pt)
        {
            double angle_in_radians = angle * Math.PI / 180.0; // convert to radians from degrees
            double sin = Math.Sin(angle_in_radians);
            double cos = Math.Cos(angle_in_radians);
            double rotatedX = pt.x * cos + pt.y * sin;
            double rotatedY = -pt.x * sin + pt.y * cos;
            pt.x = (float)rotatedX;
            pt.y = (float)rotatedY;
        }
    }
}
