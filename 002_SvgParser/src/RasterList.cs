/*
 * Holds an ordered list of rasters and builds them either from a bitmap file through
 * RastersFromBitmap or by scanline-filling closed vector outlines. The fill constructor turns the
 * outline so the fill direction is horizontal, then steps a scan line upward by the pitch. On each
 * step it finds where the line crosses the edges and sets the pixels between pairs of sorted
 * crossings, which gives one Raster per row. AnchorPoint reports the first raster's centre.
 */
using devDept.Geometry;
using devDept.Graphics;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using ZXing;

namespace PriraTor
{
    public class RasterList : Support
    {
        public List<Raster> m_rasters;
        public float spacing;
        public Point AnchorPoint
        {
            get
            {
                Point anchor = new Point();
                try
                {
                    anchor = m_rasters[0].Center;
                }
                catch (Exception ex)
                {
                    // An empty list makes the index fail, and the error is rewrapped with its
                    // original message.
                    throw new LibraryException(string.Format("RasterList.AnchorPoint error:\n{0}", ex.Message));
                }
                return anchor;
            }
        }
        public int Count
        {
            get { return m_rasters.Count; }
        }
        // Constructors
        public RasterList()
        {
            m_rasters = new List<Raster>();
        }
        public RasterList(Raster raster)
        {
            m_rasters = new List<Raster>(); ;
            m_rasters.Add(raster);
        }
        public RasterList(string imageFileName, int maxWidth, int maxHeight, bool invertColor, float rotate, float pitch)
        {
            m_rasters = new List<Raster>();
            RastersFromBitmap rastersFromBitmap = new RastersFromBitmap();
            rastersFromBitmap.SetBitmap(imageFileName);
            Add(rastersFromBitmap.ConvertBmp2Rasters(maxWidth, maxHeight, invertColor, rotate, pitch));
        }
        public RasterList(FillProperties fill, VectorList vectors, float fillAngle, float pitch )
        {
            m_rasters = new List<Raster>();
            GetFillType(true, fill);

            VectorList vl = new VectorList();
            fill.OriginalVectorList.RemoveAnyUnclosedShapes(ref vl);

            // Rotating by the negative angle makes the requested fill direction horizontal, so the
            // scan can work along x.
            if(fillAngle != 0)
                vl.Rotate(-fillAngle);

            // find dimensions of bounding box
            float xs = 99999.0f;
            float xL = -99999.0f;
            float yS = 99999.0f;
            float yL = -99999.0f;
            // Limits start at ±99999 and narrow to the smallest start and largest end coordinates
            // of the edges.
            foreach (Vector v in vl.vectors)
            {
                if (v.Start.X < xs)
                    xs = v.Start.X;
                if (v.Start.Y < yS)
                    yS = v.Start.Y;
                if (v.End.X > xL)
                    xL = v.End.X;
                if (v.End.Y > yL)
                    yL = v.End.Y;
            }
            // Starting just above the lowest y keeps the first scan line from passing exactly
            // through the bottom vertices.
            float yP = yS + 0.000001f;
            // Both ends of the width are included, so width 10 at pitch 1 gives (int)(10 + 1.999)
            // = 11 pixels.
            int nX = (int)(((xL - xs) / pitch) + 1.999);
            // m maps a distance from xs to a pixel index; here 10 / 10 = 1, so the right edge
            // lands on pixel 10.
            float m = (nX - 1) / (xL - xs);
            float yOffset = -(yL - yS) / 2;
            while(yP <= yL+pitch) {
                List<float> iSections = new List<float>();
                foreach(Vector v in vl.vectors) {
                    // Horizontal edges are skipped, and any other edge whose y range holds the
                    // scan line adds one interpolated crossing.
                    if (v.Start.Y != v.End.Y && (v.Start.Y <= yP && v.End.Y >= yP || v.Start.Y >= yP && v.End.Y <= yP))
                    {
                        if(v.Start.X == v.End.X){
                            iSections.Add(v.Start.X);
                        } else{
                            iSections.Add(v.Start.X + (v.Start.Y-yP) / (v.Start.Y-v.End.Y) * (v.End.X-v.Start.X));
                        }
                    }
                }
                iSections.Sort();
                List<float> iSectionsList = iSections.Distinct().ToList();
                
                bool insideShape = false;
                int[] rasterOutput = new int[nX];
                int xStart = 0;
                foreach (float xSect in iSectionsList) {
                    if (insideShape) {
                        int xEnd = (int)((xSect - xs) * m);
                        if (xEnd > xStart)
                            for (int i = xStart; i <= xEnd; i++)
                                rasterOutput[i] = 1;
                        insideShape = false;
                    }
                    else {
                        // Entry is rounded up and exit truncated, so with xs = 0, m = 1 and
                        // crossings 2.3 and 5.7 the code fills pixels 3 to 5.
                        xStart = (int)(((xSect - xs) * m) + 0.99);
                        insideShape = true;
                    }
                }
                // Word count is rounded up by adding .9999, and bits are packed as in Raster.
                UInt32[] rasterRow = new UInt32[(int)(.9999+(rasterOutput.Length / 32.0))];
                for (int i = 0; i < rasterOutput.Length;i++) {
                    if (rasterOutput[i] == 1)
                        rasterRow[i/32] |=  1U << (i % 32);
                }
                // yP advances before the centre is set, so with yS = 0, yL = 10 and pitch 1 the
                // first row is centred near y = 1 - 5 = -4.
                yP += pitch;
                Raster raster = new Raster();
                raster.Center = new Point(0.0f, yP - yS + yOffset, 0.0f);
                raster.Fill((uint[])rasterRow.Clone(), (uint)rasterOutput.Length);
                Console.Write(raster.ToString());
                Console.WriteLine();
                m_rasters.Add((Raster)raster.Clone());
            }
        }

        // Methods
        public void Add(Raster raster)
        {
            // The pixel array is passed by reference, so the stored raster shares it with the
            // argument.
            Raster r = new Raster(raster.Center, raster.NPixels, raster.Pitch, raster.PixelArray);
            m_rasters.Add(r);
        }
        public void Add(List<Raster> rasters)
        {
            foreach (Raster r in rasters)
            {
                m_rasters.Add(r);
            }
        }
        public void Image2Rasters(string imageFileName, int maxWidth, int maxHeight, bool invertColor, float rotate, float pitch)
        {
            RastersFromBitmap rastersFromBitmap = new RastersFromBitmap();
            rastersFromBitmap.SetBitmap(imageFileName);
            Add(rastersFromBitmap.ConvertBmp2Rasters(maxWidth, maxHeight, invertColor, rotate, pitch));
        }
        public void ShowRastersConsole()
        {
            foreach (Raster raster in m_rasters)
            {
                StringBuilder stringBuilder = new StringBuilder();

                stringBuilder.Append(raster.Center.X);
                stringBuilder.Append(", ");
                stringBuilder.Append(raster.Center.Y);
                stringBuilder.Append("        ");

                foreach (uint pixel in raster.PixelArray)
                {
                    // Each word is shown as 32 binary digits, reversed so bit 0, the first pixel,
                    // comes leftmost; word 5 shows as 101 followed by 29 zeros.
                    char[] charArray = Convert.ToString(pixel, 2).PadLeft(32, '0').ToCharArray();
                    Array.Reverse(charArray);
                    stringBuilder.Append(new string(charArray));
                    stringBuilder.Append(" ");
                }
                Console.WriteLine(stringBuilder.ToString().Trim());
            }
        }
    }
}
