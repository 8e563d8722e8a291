/*
 * Turns an image file into a list of one-bit raster lines. SetBitmap must load OrigBMP first,
 * because ConvertBmp2Rasters rotates that bitmap and scales it to fit the given bounds. It then
 * thresholds each pixel against a repeating tile image to produce a dithered black and white
 * result, and packs each row into 32-bit words. FastBitmap is a separate pointer-based pixel
 * accessor; the conversion itself uses GetPixel, SetPixel and LockBits directly.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using ScanPackHelper;

namespace PriraTor
{
    class RastersFromBitmap : Support
    {
        public string ImageFileName;
        public Bitmap OrigBMP;
        public float Rotation;
        public bool InvertColor;

        /// <summary>
        /// Never cleared, so each call to ConvertBmp2Rasters appends its rows after those of
        /// earlier calls.
        /// </summary>
        public List<Raster> rasters = new List<Raster>();

        public RastersFromBitmap()
        {
            Rotation = 0;
        }

        /// <summary>
        /// Disposes the previously loaded bitmap before replacing it. Forcing 96 DPI makes
        /// DrawImage at a Point draw the image at its pixel size.
        /// </summary>
        public void SetBitmap(String imageFileName)
        {
            ImageFileName = imageFileName;
            if (OrigBMP != null)
                OrigBMP.Dispose();
            OrigBMP = (Bitmap)Image.FromFile(ImageFileName);
            OrigBMP.SetResolution(96, 96);
        }

        public List<Raster> ConvertBmp2Rasters(
            int max_width, int max_height,
            bool invertColor,
            float rotationRadians,
            float pitch
            )
        {
            // The tile is read again from the support folder on every call and acts as a threshold
            // matrix that repeats across the image.
            Bitmap tileBmp = (Bitmap)Image.FromFile(System.IO.Path.Combine(SupportFilesPath(), "tile.bmp"));
            int tilePixelWidth = tileBmp.Width;
            int tilePixelHeight = tileBmp.Height;

            // Calculate rotated bitmap size
            double cos = Math.Abs(Math.Cos(rotationRadians));
            double sin = Math.Abs(Math.Sin(rotationRadians));
            // The bounding box of the rotated image uses absolute cos and sin, e.g. 100x50 rotated
            // by pi/2 gives 50x100.
            int rot_width = (int)(OrigBMP.Width * cos + OrigBMP.Height * sin);
            int rot_height = (int)(OrigBMP.Width * sin + OrigBMP.Height * cos);

            // Initialize new bitmap to contain rotated image
            Bitmap rotBMP = new Bitmap(rot_width, rot_height);
            using (Graphics rotGraphic = Graphics.FromImage(rotBMP))
            {
                // Set Upside Down Editing
                rotGraphic.TranslateTransform(0, rot_height);
                // Flips the Y axis so the drawing is upside down, and the angle is negated when
                // converted to degrees; the two transforms work together with the later centering
                // translations.
                rotGraphic.ScaleTransform(1, -1);

                // Rotate Bitmap around center
                rotGraphic.TranslateTransform((float)rot_width / 2, (float)rot_height / 2);
                rotGraphic.RotateTransform((float)(rotationRadians * -180 / Math.PI));
                rotGraphic.TranslateTransform(-(float)OrigBMP.Width / 2, -(float)OrigBMP.Height / 2);

                // Paste original bitmap in rotated grapics
                rotGraphic.DrawImage(OrigBMP, new System.Drawing.Point(0, 0));
            }

            float imageAspect = (float)rotBMP.Height / (float)rotBMP.Width;
            int new_width;
            int new_height;

            // Fits the rotated image to the limits while keeping its aspect. For example, with
            // limits 200x100 a square image is height-bound at 100x100, while a 400x100 image is
            // width-bound at 90% of max_width, giving 180x45. The 0.9 factor applies only in this
            // width-bound branch.
            if (imageAspect > (float)max_height / (float)max_width)
            {
                new_height = max_height;
                new_width = (int)((float)max_height * rotBMP.Width / rotBMP.Height);
            }
            else
            {
                new_width = (int)(max_width * 0.9);
                new_height = (int)(imageAspect * new_width);
            }

            Bitmap newBitmap = ResizeImage(rotBMP, new_width, new_height);

            // Bitmap to store raster data
            Bitmap tmpBMP = new Bitmap(newBitmap.Width, newBitmap.Height);

            // Compares luminance (0.299R + 0.587G + 0.114B) with the tile pixel at the same
            // position modulo the tile size. Only brighter pixels are painted white; the rest stay
            // at the new bitmap's default of all-zero bytes.
            for (int x = 0; x < newBitmap.Width; x++)
            {
                for (int y = 0; y < newBitmap.Height; y++)
                {
                    Color color = newBitmap.GetPixel(x, y);
                    double origPixel = (color.R * 0.299) + (color.G * 0.587) + (color.B * 0.114);
                    Color tileColor = tileBmp.GetPixel(x % tilePixelWidth, y % tilePixelHeight);
                    double tilePixel = (tileColor.R * 0.299) + (tileColor.G * 0.587) + (tileColor.B * 0.114);

                    if (origPixel > tilePixel)
                    {
                        tmpBMP.SetPixel(x, y, Color.White);
                    }
                }
            }

            // Centers the rows vertically on zero. Y is advanced before each row is emitted, so
            // with Height 4 and pitch 0.1 the rows sit at -0.1, 0, 0.1 and 0.2.
            Point origin = new Point(0, -pitch * tmpBMP.Height / 2);

            Raster raster = new Raster(origin, (uint)tmpBMP.Width, pitch);

            // Convert Bitmap to Bool Array

            // Lock bitmap and return bitmap data
            Rectangle rect = new Rectangle(0, 0, tmpBMP.Width, tmpBMP.Height);
            BitmapData bmpData = tmpBMP.LockBits(rect, ImageLockMode.ReadOnly,
                tmpBMP.PixelFormat);

            // Determine scanline and buffersize for bitmap iteration
            IntPtr SourceAddress = bmpData.Scan0;
            // Stride is taken as absolute so the buffer size is correct even for bottom-up
            // bitmaps.
            int sourceStride = Math.Abs(bmpData.Stride);
            int sourceBufferSize = sourceStride * tmpBMP.Height;
            byte[] sourceBuffer = new byte[sourceBufferSize];

            /*
             * Sourcebuffer is an array full of a series of bytes for the R, G, B 
             * values of the bitmap
             * 
             * image.Width instead of sourceStride is correct because there are 4 bytes per pixel now
             * Bitmap originally was 1 byte per pixel 8bppIdexed
             */

            // Copy from source address of bmpdata to source buffer
            Marshal.Copy(SourceAddress, sourceBuffer, 0, sourceBufferSize);
            tmpBMP.UnlockBits(bmpData);

            // Initialize array to hold reduced data
            int unitsPerLine = (int)(0.9999 + tmpBMP.Width / 32f);
            // One bit per pixel packed in unitsPerLine words; adding 0.9999 rounds up, e.g. width
            // 70 gives 3 words and width 64 gives 2.
            uint[] sourceLineBits = new uint[unitsPerLine];

            char[] bitValues = new char[tmpBMP.Width];
            for (int y = 0; y < tmpBMP.Height; y++)
            {
                // Clear previous value in sourceBits

                for (int x = 0; x < unitsPerLine; x++)
                    sourceLineBits[x] = 0;

                // Reads the first byte of each 4-byte pixel. For 32 bits per pixel the stride
                // equals Width*4, so indexing by width stays aligned. White gives 255 and becomes
                // '1'; untouched pixels give 0 and become '0'.
                for (int x = 0; x < tmpBMP.Width; x++)
                    bitValues[x] =
                        (sourceBuffer[y * tmpBMP.Width * 4 + x * 4] > 0 ? // Divid
                        '1' : '0');
                // by 4 due to column of bitmap original og 8bpp index becomes 32bppArgb

                // Iterate through sourcebuffer, check if significant amount of r, g, and b and invertcolor is false
                // also check if all are significant colors and invert color is true
                // then add to new boolean array
                for (int x = 0; x < bitValues.Length; x++)
                {
                    // invertColor flips which pixels set a bit, so dark pixels are marked instead
                    // of white ones.
                    if ((bitValues[x] == '1' && !invertColor) ||
                        (bitValues[x] == '0' && invertColor))
                    {
                        // Pixel x goes to word x/32, bit x%32, e.g. x=37 sets bit 5 of word 1.
                        sourceLineBits[x / 32] |= (uint)(1 << (x % 32));
                    }
                }

                origin.Y += pitch;
                raster.Center.Set(origin);

                // The bit array is cloned and the raster itself is cloned before being added,
                // because the same raster and buffer are reused for every row.
                raster.Fill((uint[])sourceLineBits.Clone(), (uint)tmpBMP.Width);

                rasters.Add((Raster)raster.Clone());
            }
            tileBmp.Dispose();
            rotBMP.Dispose();
            newBitmap.Dispose();
            tmpBMP.Dispose();
            return rasters;
        }

        /// <summary>
        /// Scales with bicubic interpolation to exactly the given size, ignoring aspect; the caller
        /// owns and disposes the returned bitmap.
        /// </summary>
        public static Bitmap ResizeImage(Image image, int width, int height)
        {
            Bitmap destImage = new Bitmap(width, height);

            using (var graphics = Graphics.FromImage(destImage))
            {
                graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;

                graphics.DrawImage(image, 0, 0, width, height);
            }
            return destImage;
        }

        /// <summary>
        /// Unsafe direct pixel access. LockImage must be called before GetPixel, SetPixel or
        /// GetPixelNext, and UnlockImage afterwards; pBase is invalid outside that window.
        /// </summary>
        public unsafe class FastBitmap
        {
            private Bitmap workingBitmap = null;
            private int stride = 0;
            private BitmapData bitmapData = null;
            private Byte* pBase = null;

            /// <summary>
            /// Field order blue, green, red, alpha matches the byte order of a Format32bppArgb
            /// pixel in memory.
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
            private PixelData* pixelData = null;

            public FastBitmap(Bitmap inputBitmap)
            {
                workingBitmap = inputBitmap;
            }

            public void LockImage()
            {
                Rectangle bounds = new Rectangle(System.Drawing.Point.Empty, workingBitmap.Size);

                // Width times 4 bytes is already a multiple of 4, so the rounding that follows
                // never changes the stride, and it matches the locked 32bpp layout.
                stride = bounds.Width * sizeof(PixelData);
                if (stride % 4 != 0) stride = 4 * (stride / 4 + 1);
                //Lock Image
                bitmapData = workingBitmap.LockBits(bounds, ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
                pBase = (Byte*)bitmapData.Scan0.ToPointer();
            }

            public Color GetPixel(int x, int y)
            {
                pixelData = (PixelData*)(pBase + y * stride + x * sizeof(PixelData));
                return Color.FromArgb(pixelData->alpha, pixelData->red, pixelData->green, pixelData->blue);
            }

            public float GetBrightness(int x, int y, out Color c)
            {
                c = GetPixel(x, y);
                return c.GetBrightness();
            }

            /// <summary>
            /// Moves on from the pixel last read, so GetPixel must have been called first; moving
            /// past the end of a row continues into the next row.
            /// </summary>
            public Color GetPixelNext()
            {
                pixelData++;
                return Color.FromArgb(pixelData->alpha, pixelData->red, pixelData->green, pixelData->blue);
            }

            public void SetPixel(int x, int y, Color color)
            {
                PixelData* data = (PixelData*)(pBase + y * stride + x * sizeof(PixelData));
                data->alpha = color.A;
                data->red = color.R;
                data->green = color.G;
                data->blue = color.B;
            }

            /// <summary>
            /// Also clears the base pointer so that no pixel address outlives the lock.
            /// </summary>
            public void UnlockImage()
            {
                workingBitmap.UnlockBits(bitmapData);
                bitmapData = null;
                pBase = null;
            }
        }
    }
}
