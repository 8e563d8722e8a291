/*
 * Holds fill settings, defaulting to zero beam diameter, unit X and Y pitch and unidirectional
 * vectors on a square grid.
 */
namespace PriraTor
{
    internal class FillOptions
    {
        public double BeamDiameter { get; set; }

        public double FillPitchX { get; set; }

        public double FillPitchY { get; set; }

        public eFillType FillType { get; set; }

        public FillOptions()
        {
            BeamDiameter = 0;
            FillPitchX = 1;
            FillPitchY = 1;
            FillType = eFillType.VectorsUniDirectionalSquareGrid;
        }
    }
}
