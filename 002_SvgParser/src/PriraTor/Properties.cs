using System.IO;

namespace PriraTor
{
    // The property classes that VectorList, PointList and RasterList build shapes from.
    // Lengths are in millimetres, angles in radians.

    public class ArcProperties
    {
        /// <summary>The arc leaves Start towards Control (a point on its tangent there) and ends at End.</summary>
        public Point Start { get; set; } = new Point();
        public Point Control { get; set; } = new Point();
        public Point End { get; set; } = new Point();
        public int Segments { get; set; }
    }

    public class ArcSlotProperties
    {
        public float StartAngle { get; set; }
        public float EndAngle { get; set; }
        public float StartRadius { get; set; }
        public float EndRadius { get; set; }
        public int NumberOfArcSegments { get; set; }
        public int NumberOfEndSegments { get; set; }
    }

    public class BarcodeProperties
    {
        public BarcodeType Type { get; set; }
        public float SizeX { get; set; }
        public float SizeY { get; set; }
        public string SerialNumber { get; set; } = string.Empty;
        public bool Invert { get; set; }
        /// <summary>GS1 options of a DataMatrix; null for a plain barcode.</summary>
        public BarcodePropertiesGS1DataMatrix BarcodePropertiesGS1DataMatrix { get; set; }
    }

    public class BarcodePropertiesGS1DataMatrix
    {
        public bool IsGS1Format { get; set; }
        public bool IsCalculateGTINCheckDigit { get; set; }
        public bool IsEnableFormatSelection { get; set; }
        public int BarcodeSymbolColumns { get; set; }
        public int BarcodeSymbolRows { get; set; }
    }

    public class BezierProperties
    {
        public BezierProperties() { }

        public BezierProperties(Point start, Point control, Point end, int segments)
        {
            Start = start;
            Control = control;
            End = end;
            Segments = segments;
        }

        public Point Start { get; set; } = new Point();
        public Point Control { get; set; } = new Point();
        public Point End { get; set; } = new Point();
        public int Segments { get; set; }
    }

    public class BoxProperties
    {
        public BoxProperties(float width, float height)
        {
            Width = width;
            Height = height;
        }

        public float Width { get; set; }
        public float Height { get; set; }
        /// <summary>Corner radius; 0 gives square corners.</summary>
        public float Radius { get; set; }
        /// <summary>Segments of each rounded corner.</summary>
        public int Segments { get; set; }
    }

    public class CubicBezierProperties
    {
        public Point Start { get; set; } = new Point();
        public Point Control1 { get; set; } = new Point();
        public Point Control2 { get; set; } = new Point();
        public Point End { get; set; } = new Point();
        public int Segments { get; set; }
    }

    public class DiagonalProperties
    {
        public DiagonalProperties(PointList points, int dimensions)
        {
            OriginalPointList = points;
            Dimensions = dimensions;
        }

        public DiagonalProperties(VectorList vectors, int dimensions)
        {
            OriginalVectorList = vectors;
            Dimensions = dimensions;
        }

        public PointList OriginalPointList { get; } = new PointList();
        public VectorList OriginalVectorList { get; } = new VectorList();
        /// <summary>2 flattens to the xy plane, 3 keeps z.</summary>
        public int Dimensions { get; }
    }

    public class ExtentProperties
    {
        public ExtentProperties(PointList points, int dimensions)
        {
            OriginalPointList = points;
            Dimensions = dimensions;
        }

        public ExtentProperties(VectorList vectors, int dimensions)
        {
            OriginalVectorList = vectors;
            Dimensions = dimensions;
        }

        public PointList OriginalPointList { get; } = new PointList();
        public VectorList OriginalVectorList { get; } = new VectorList();
        public int Dimensions { get; }
    }

    public class DxfProperties
    {
        public string FileName { get; set; }
        /// <summary>Shift the result so that its centre is at the origin.</summary>
        public bool Center { get; set; }
    }

    public class EllipseProperties
    {
        public EllipseProperties(float rx, float ry, int segments)
        {
            RX = rx;
            RY = ry;
            Segments = segments;
        }

        public float RX { get; set; }
        public float RY { get; set; }
        public int Segments { get; set; }
    }

    public class FillProperties
    {
        /// <summary>Normal of the plane of the shapes; a zero vector means the xy plane.</summary>
        public Vector NormalToPlane { get; set; } = new Vector();
        /// <summary>The shapes to fill; shapes that are not closed are left out.</summary>
        public VectorList OriginalVectorList { get; set; } = new VectorList();
        /// <summary>Angle of the fill lines.</summary>
        public float Angle { get; set; }
        /// <summary>Distance between the fill lines.</summary>
        public float Spacing { get; set; }
        public float BeamDiameter { get; set; }
    }

    public class HpglProperties
    {
        public string FileName { get; set; }
        public bool Center { get; set; }
    }

    public class ImageProperties
    {
        public string FileName { get; set; }
        /// <summary>Distance between points.</summary>
        public float Pitch { get; set; }
        /// <summary>Width of the result; the height follows the image's aspect ratio.</summary>
        public float DesiredWidth { get; set; }
        public bool Invert { get; set; }
        public bool Bidirectional { get; set; }
    }

    public class LineProperties
    {
        public float Length { get; set; }
    }

    public class PolygonProperties
    {
        public PolygonProperties(int sides, float radius)
        {
            NumberOfSides = sides;
            Radius = radius;
        }

        public int NumberOfSides { get; set; }
        public float Radius { get; set; }
    }

    public class ProjectionProperties
    {
        /// <summary>The STL file of the solid to project onto.</summary>
        public string SolidObject { get; set; }
        /// <summary>The point the projection rays start from.</summary>
        public Point Source { get; set; } = new Point();
        public VectorList SetOfVectors { get; set; } = new VectorList();
        public PointList SetOfPoints { get; set; } = new PointList();
    }

    public class SliceProperties
    {
        /// <summary>An STL or IGES file.</summary>
        public string FileName { get; set; }
        /// <summary>The slicing plane: through Start, normal towards End.</summary>
        public Vector NormalToPlane { get; set; } = new Vector();
        public float GapTolerance { get; set; }
        // Written by the slicing: what it found.
        public int surfaces;
        public int curves;
        public int vectors;
        public Point min;
        public Point max;
    }

    public class SlotProperties
    {
        public float Length { get; set; }
        public float Width { get; set; }
        public int NumberOfEndSegments { get; set; }
    }

    public class SpiralProperties
    {
        public float RadiusMax { get; set; }
        public float RadiusMin { get; set; }
        public float SpacingTurnToTurn { get; set; }
        public int PointsPerTurn { get; set; }
    }

    public class SvgProperties
    {
        public Stream Stream { get; set; }
        public int SegmentCoefficient { get; set; }
    }

    public class TextProperties
    {
        public string Text { get; set; } = string.Empty;
        /// <summary>A system font; empty selects FontNameHershey.</summary>
        public string FontNameSystem { get; set; } = string.Empty;
        public HersheyFont FontNameHershey { get; set; }
        public float Height { get; set; }
        public float Width { get; set; }
    }
}
