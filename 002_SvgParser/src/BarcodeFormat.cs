/*
 * Holds a barcode symbol's height and width, taken either directly or from a ZXing Data Matrix
 * symbol description, and reports whether the symbol is square.
 */
using ScanPackHelper;

namespace PriraTor
{
    public class BarcodeFormat
    {
        public int Height { get; private set; }
        public int Width { get; private set; }

        public BarcodeFormat(int height, int width)
        {
            Height = height;
            Width = width;
        }

        public BarcodeFormat(ZXing.Datamatrix.Encoder.SymbolInfo si) : this(si.getSymbolHeight(), si.getSymbolWidth()) { }

        public bool IsSquare { get { return Width == Height; } }
    }
}
