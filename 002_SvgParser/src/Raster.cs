/*
 * Stores one line of pixels as 32-bit words, one bit per pixel, together with a centre point, a
 * pixel pitch and the derived line length. Pixel i sits in word i / 32 at bit i % 32, and every
 * constructor and fill routine uses this layout. Clone, Set and the copy constructor give the new
 * raster its own pixel array. The UInt32[] constructor and Fill(UInt32[], n) keep the caller's
 * array.
 */
using System;

namespace PriraTor
{
    public class Raster :ICloneable
    {
        private uint m_n_pixels = 0;                       // Number of pixels in the raster
        private uint m_n_words = 0;                        // Number of 32 bit words in the raster (rounded up)
        private float m_pitch = 0;                  // distance between pixels
        private float m_length = 0;                 // length of the raster
        private UInt32[] m_pixels_binary;                // raster binary contents, 1 bit per pixel
        private Point m_center = new Point();        // center point of raster
 
        // Constructors
        public Raster()
        {
            m_center.Set(new Point());     // default location
        }
        public Raster(Raster r)
        {
            m_center.Set(r.Center);
            m_n_pixels = r.NPixels;
            m_pitch = r.Pitch;
            // Length runs from the first pixel centre to the last, so 5 pixels at pitch 0.5 give
            // 2.0.
            m_length = m_pitch * (m_n_pixels - 1);
            // Word count is the pixel count divided by 32 and rounded up, so 40 pixels need 2
            // words and 64 need exactly 2.
            m_n_words = (m_n_pixels % 32 == 0 ? m_n_pixels / 32 : (m_n_pixels / 32) + 1);
            // A source with no pixel array leaves this raster's array null.
            m_pixels_binary = (UInt32[])r.PixelArray?.Clone();
        }
        public Raster(Point center, UInt32 n_pixels, float pitch)
        {
            m_center.Set(center);
            m_n_pixels = n_pixels;
            m_n_words = (m_n_pixels % 32 == 0 ? m_n_pixels / 32 : (m_n_pixels / 32) + 1);
            m_pitch = pitch;
            m_length = m_pitch*(m_n_pixels - 1);
        }
        public Raster(Point center, UInt32 n_pixels, float pitch, UInt32[] pixel_array)
        {
            m_center.Set(center);
            m_n_pixels = n_pixels;
            m_n_words = (m_n_pixels % 32 == 0 ? m_n_pixels / 32 : (m_n_pixels / 32) + 1);
            m_pitch = pitch;
            m_length = m_pitch * (m_n_pixels - 1);
            // The caller's array is stored by reference, so later changes to it show up in this
            // raster.
            m_pixels_binary = pixel_array;        
        }
        public Raster(Point center, UInt32 n_pixels, float pitch, char[] pixel_array)
        {
            m_center.Set(center);
            m_n_pixels = n_pixels;
            m_n_words = (m_n_pixels % 32 == 0 ? m_n_pixels / 32 : (m_n_pixels / 32) + 1);
            m_pitch = pitch;
            m_length = m_pitch * (m_n_pixels - 1);
            // Exactly one char per pixel is required; any other length throws before any bits are
            // built.
            if (m_n_pixels != (UInt32)pixel_array.Length)
                throw new LibraryException("Raster pixel count error:\n");
            m_pixels_binary = new UInt32[m_n_words];
            for (int i = 0; i < pixel_array.Length; i++)
                m_pixels_binary[i / 32] |= (pixel_array[i] == 0 ? 0U : 1U) << (i % 32);
        }
        public void Set(Raster r)
        {
            m_center.Set(r.Center);
            m_n_pixels = r.m_n_pixels;
            m_n_words = (m_n_pixels % 32 == 0 ? m_n_pixels / 32 : (m_n_pixels / 32) + 1);
            m_pitch = r.m_pitch;
            m_length = m_pitch * (m_n_pixels - 1);
            m_pixels_binary = new UInt32[r.PixelArray.Length];
            for (int i = 0; i < r.PixelArray.Length; i++)
                m_pixels_binary[i]= r.PixelArray[i];
        }
        public void Fill()
        {
            // Replaces any earlier contents and sets only the first NPixels bits; spare bits in
            // the last word stay zero.
            m_pixels_binary = new UInt32[m_n_words];
            for (int i = 0; i < m_n_pixels; i++)
                m_pixels_binary[i / 32] |= 1U << (i % 32);
        }
        public void Fill(UInt32[] pixel_array, UInt32 n_pixels)
        {
            m_n_pixels = n_pixels;
            // The word count comes from the array length, not from n_pixels, and pitch, length and
            // centre keep their previous values.
            m_n_words = (UInt32)pixel_array.Length;
            m_pixels_binary = pixel_array;
        }

        public Point Center
        {
            get { return m_center; }
            set { m_center = value; }
        }
        public UInt32 NPixels{
            get { return m_n_pixels; }
        }
        public float Pitch
        {
            get { return m_pitch; }
        }
        public float Length
        {
            get { return m_length; }
        }
        public UInt32 NWords
        {
            get { return m_n_words; }
        }
        public UInt32[] PixelArray {
            get { return m_pixels_binary; }
        }
        public object Clone()
        {
            try
            {
                // A new Point and a copy of the pixel words mean the clone shares no objects with
                // this raster.
                return new Raster(
                new Point(Center.X, Center.Y, Center.Z),
                NPixels,
                Pitch, (UInt32[])PixelArray?.Clone()
                        );
            }
            catch (Exception ex)
            {
                // Any failure is rethrown as a LibraryException that carries the original message.
                throw new LibraryException(string.Format("Raster.Clone error:\n{0}", ex.Message));
            }
        }
        /// <summary>
        /// Centre and pitch are compared with exact float equality, then the first NWords words of
        /// both arrays, so one differing bit makes the rasters unequal.
        /// </summary>
        internal bool Equals(Raster raster)
        {
            if (m_center.X != raster.Center.X)
                return false;
            if (m_center.Y != raster.Center.Y)
                return false;
            if (m_center.Z != raster.Center.Z)
                return false;
            if (m_n_pixels != raster.NPixels)
                return false;
            if (m_pitch != raster.Pitch)
                return false;
            for (int i = 0; i < m_n_words; i++)
            {
                if (m_pixels_binary[i] != raster.PixelArray[i])
                    return false;
            }
            return true;
        }
        public override string ToString()
        {
            string s = string.Empty;
            s += "Raster @(" + m_center.X.ToString() + "," + m_center.Y.ToString() + "):\n";
            // Prints the packed words as unsigned decimals, not individual pixels.
            foreach (UInt32 i in m_pixels_binary)
                s += i.ToString() + ",";
            return s+"\n"; //print words (width = n_pixels)
        }
    }
}
