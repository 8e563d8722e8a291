/*
 * Turns text, rectangles or polygons into outlines scaled to a set height and width, and
 * optionally into closed polylines with hatch lines for a beam to trace. Each GenerateShape
 * overload clears the shared GraphicsPath, adds its content and hands over to
 * GenerateShapesInGraphicsPath. That method normalises the path, builds polylines from it (curves
 * sampled, edges offset by half the beam diameter when compensation is on) and adds fill segments,
 * then rotates and moves path and polylines together. Settings must be set before GenerateShape is
 * called, and results are read afterwards from GraphicsPath, PolyLine, the extents and
 * GetCharacterExtents.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace PriraTor
{

    internal class TextPolylineGeneratorBarcode
    {
        #region Enums

        public enum BeamCompensation
        {
            None = 0,
            Inside = 1,
            Outside = 2
        }

        #endregion

        #region Fields

        /// <summary>
        /// GDI+ path point type codes: the low three bits (mask 7) give start, line or Bézier, and
        /// the 128 bit flags the point that closes a figure.
        /// </summary>
        private const int PathTypeCurve = 3;
        private const int PathTypeEnd = 128;
        private const int PathTypeLine = 1;
        private const int PathTypeMarker = 32;
        private const int PathTypeMask = 7;
        private const int PathTypeStart = 0;
        private FontFamily fontFamily;
        private GraphicsPath graphicsPath;
        /// <summary>
        /// Closed outline polygons from the path, followed by two-point fill segments; rebuilt by
        /// GeneratePolyLinesFromPath and exposed live through PolyLine.
        /// </summary>
        private List<PointF[]> polyLine;

        #endregion

        #region Constructors

        public TextPolylineGeneratorBarcode()
        {
            // Set first so fontFamily is not null when GenerateShape or the FontName getter runs.
            FontName = "Arial";

            BottomLeftX = BottomLeftY = 0;
            Rotation = 0;
            WidthPercent = 100;
            Width = 0;
            Height = 1000;

            // Three samples per Bézier segment, plus a 25-unit beam and 50-unit hatch pitch,
            // measured in output units where the shape is 1000 high by default.
            BezierPoints = 3;
            FillShape = true;
            Compensation = BeamCompensation.None;

            FillAngle = 0;
            FillPitch = 50;
            BeamDiameter = 25;

            graphicsPath = new GraphicsPath();
            polyLine = new List<PointF[]>();
        }

        #endregion

        #region Properties

        public double BeamDiameter { get; set; }

        public int BezierPoints { get; set; }

        public double BottomLeftX { get; set; }

        public double BottomLeftY { get; set; }

        public BeamCompensation Compensation { get; set; }

        public double FillAngle { get; set; }

        public double FillPitch { get; set; }

        public bool FillShape { get; set; }

        public string FontName
        {
            get { return fontFamily.Name; }
            set
            {
                // Adding a sample string to a throwaway path checks that the family can actually
                // produce outlines; any failure while disposing, creating or drawing falls back to
                // Arial.
                try
                {
                    if (fontFamily != null)
                        fontFamily.Dispose();

                    var fontName = string.IsNullOrEmpty(value) ? "Arial" : value;
                    fontFamily = new FontFamily(fontName);
                    using (var gp = new GraphicsPath())
                    {
                        gp.Reset();
                        gp.AddString("TEST", fontFamily, 0, 100, System.Drawing.Point.Empty, new StringFormat());
                    }
                }
                catch
                {
                    fontFamily = new FontFamily("Arial");
                }
            }
        }

        public GraphicsPath GraphicsPath
        {
            get { return graphicsPath; }
        }

        public double Height { get; set; }

        /// <summary>
        /// With no polylines this uses the path bounds (Right and Bottom, since width and height
        /// are non-negative); otherwise it scans every polyline point, fill segments included.
        /// </summary>
        public PointF MaxExtent
        {
            get
            {
                var maxExtent = new PointF(float.MinValue, float.MinValue);

                if (polyLine.Count < 1)
                {
                    RectangleF bounds = GraphicsPath.GetBounds();
                    maxExtent.X = Math.Max(bounds.Left, bounds.Right);
                    maxExtent.Y = Math.Max(bounds.Top, bounds.Bottom);
                }
                else
                {
                    foreach (var paArray in polyLine)
                    {
                        foreach (PointF pntF in paArray)
                        {
                            if (pntF.X > maxExtent.X)
                                maxExtent.X = pntF.X;
                            if (pntF.Y > maxExtent.Y)
                                maxExtent.Y = pntF.Y;
                        }
                    }
                }

                return maxExtent;
            }
        }

        /// <summary>
        /// Mirror of MaxExtent, starting from float.MaxValue and keeping the smallest coordinates.
        /// </summary>
        public PointF MinExtent
        {
            get
            {
                var mnExtent = new PointF(float.MaxValue, float.MaxValue);

                if (polyLine.Count < 1)
                {
                    RectangleF bounds = GraphicsPath.GetBounds();
                    mnExtent.X = Math.Min(bounds.Left, bounds.Right);
                    mnExtent.Y = Math.Min(bounds.Top, bounds.Bottom);
                }
                else
                {
                    foreach (var paArray in polyLine)
                    {
                        foreach (PointF pntF in paArray)
                        {
                            if (pntF.X < mnExtent.X)
                                mnExtent.X = pntF.X;
                            if (pntF.Y < mnExtent.Y)
                                mnExtent.Y = pntF.Y;
                        }
                    }
                }

                return mnExtent;
            }
        }

        /// <summary>
        /// The live list, not a copy, so changes made by callers show up in the extents.
        /// </summary>
        public List<PointF[]> PolyLine
        {
            get { return polyLine; }
        }

        public double Rotation { get; set; }

        public double Width { get; set; }

        public int WidthPercent { get; set; }

        #endregion

        #region Methods

        public void GenerateShape(string textToGenerate, bool generatePolyLines = true)
        {
            // generate shapes
            graphicsPath.Reset();

            // add text to path            
            // height of 1000 is arbitrary - just kept consistent to be able to
            // manipulate result afterwards
            graphicsPath.AddString(textToGenerate, fontFamily, 0, 1000f, PointF.Empty, StringFormat.GenericDefault);
            GenerateShapesInGraphicsPath(generatePolyLines);
        }

        public void GenerateShape(Rectangle[] rectangleArray, bool generatePolyLines = true)
        {
            // generate shapes
            graphicsPath.Reset();

            graphicsPath.AddRectangles(rectangleArray);
            GenerateShapesInGraphicsPath(generatePolyLines);
        }

        public void GenerateShape(List<PointF[]> polyLineArrayList, bool generatePolyLines = true)
        {
            // generate shapes
            graphicsPath.Reset();

            // AddPolygon closes each array, so every input array yields one closed polyline even
            // when its last point differs from its first.
            foreach (PointF[] pArray in polyLineArrayList)
                graphicsPath.AddPolygon(pArray);
            GenerateShapesInGraphicsPath(generatePolyLines);
        }

        /// <summary>
        /// Splits the path at its markers and returns the bounds of each marked section in the
        /// path's current, already transformed coordinates, so call it after GenerateShape.
        /// </summary>
        public List<RectangleF> GetCharacterExtents()
        {
            var extents = new List<RectangleF>();
            if (graphicsPath != null && graphicsPath.PointCount > 0)
            {
                // iterate over points
                var iter = new GraphicsPathIterator(graphicsPath);
                var subPath = new GraphicsPath();

                // Any non-zero start value enters the loop; NextMarker returns 0 once the path is
                // used up, and that final empty section is not added.
                int pointCount = 9999;
                while (pointCount != 0)
                {
                    pointCount = iter.NextMarker(subPath);
                    RectangleF subPathBounds = subPath.GetBounds();
                    subPath.Reset();
                    if (pointCount != 0)
                        extents.Add(subPathBounds);
                }
                iter.Dispose();
                subPath.Dispose();
            }
            return extents;
        }

        /// <summary>
        /// Offsets a closed polygon by half the beam diameter and returns an array of the same
        /// length. Each edge is shifted along its unit normal, to the left of travel for Outside
        /// and to the right for Inside; e.g. edge (0,0)→(100,0) with BeamDiameter 25 becomes
        /// (0,12.5)→(100,12.5) for Outside and lies at y = -12.5 for Inside.
        /// </summary>
        private PointF[] BeamCompensatePolygon(List<PointF> polygon)
        {
            if (Compensation == BeamCompensation.None)
                return polygon.ToArray();
            var pResult = new PointF[polygon.Count];      // same number of points
            var pA = PointF.Empty;
            var pB = PointF.Empty;
            var rBeam = (float)(BeamDiameter * 0.5);
            for (var i = 1; i < polygon.Count; i++)
            {
                // find normal
                float dx = polygon[i].X - polygon[i - 1].X;
                float dy = polygon[i].Y - polygon[i - 1].Y;
                var l = (float)Math.Sqrt(dx * dx + dy * dy);
                dx /= l;
                dy /= l;
                dx *= Compensation == BeamCompensation.Inside ? -rBeam : rBeam;
                dy *= Compensation == BeamCompensation.Inside ? rBeam : -rBeam;
                pA.X = polygon[i - 1].X + dy;
                pA.Y = polygon[i - 1].Y + dx;
                pB.X = polygon[i].X + dy;
                pB.Y = polygon[i].Y + dx;
                // From the second edge on, the shared vertex is moved to where the new offset
                // edge's line meets the previous one, giving a mitred corner; if no intersection
                // is returned, the end of the previous offset edge is kept.
                if (i > 1)
                {
                    var pt = PointF.Empty;
                    if (Gen2Math.LineToLineIntersection(pA, pB, pResult[i - 2], pResult[i - 1], ref pt, false))
                    {
                        pResult[i - 1].X = pt.X;
                        pResult[i - 1].Y = pt.Y;
                    }
                    pResult[i].X = pB.X;
                    pResult[i].Y = pB.Y;
                }
                else
                {
                    pResult[0].X = pA.X;
                    pResult[0].Y = pA.Y;
                    pResult[1].X = pB.X;
                    pResult[1].Y = pB.Y;
                }
            }
            // Joins the first and last offset edges the same way, then copies that corner to the
            // last point so the result stays closed.
            Gen2Math.LineToLineIntersection(pResult[0], pResult[1], pResult[pResult.Length - 2],
                                            pResult[pResult.Length - 1],
                                            ref pResult[0], false);
            pResult[pResult.Length - 1].X = pResult[0].X;
            pResult[pResult.Length - 1].Y = pResult[0].Y;
            return pResult;
        }

        /// <summary>
        /// Hatches the outlines with parallel chords FillPitch apart across their bounding
        /// rectangle grown by one unit. pAngle is the chord direction from FillAngle in radians,
        /// and the start moves perpendicular to it, beginning one pitch in from the corner; e.g.
        /// FillAngle 0 gives pAngle (1,0) and a start that drops 50 units in Y per chord, until
        /// GetIntersection finds no crossing with the rectangle.
        /// </summary>
        private void FillShapesWithLines()
        {
            var limits = new CartesianRectangleF();
            limits.Surround(PolyLine);
            limits.Inflate(1f);
            var pIntersection = PointF.Empty;
            var pEnd = PointF.Empty;
            var pAngle = PointF.Empty;
            pAngle.X = (float)Math.Cos(FillAngle);
            pAngle.Y = (float)Math.Sin(FillAngle);
            PointF pStart = FillAngle < 0 ? limits.BottomLeft : limits.TopLeft;
            pStart.X += Math.Abs(pAngle.Y) * (float)FillPitch;
            pStart.Y += Math.Abs(pAngle.X) * (float)FillPitch * (FillAngle < 0 ? 1 : -1);
            while (limits.GetIntersection(pStart, pAngle, out pIntersection, out pEnd))
            {
                GenerateFillLines(pIntersection, pEnd);
                pStart.X += Math.Abs(pAngle.Y) * (float)FillPitch;
                pStart.Y += Math.Abs(pAngle.X) * (float)FillPitch * (FillAngle < 0 ? 1 : -1);
            }
        }

        /// <summary>
        /// Finds where the chord crosses every polyline edge, sorts the hits by distance from
        /// startPoint and merges hits closer than 0.0001, such as a chord through a vertex shared
        /// by two edges. The hits are then paired first-second, third-fourth, so the inside spans
        /// become fill segments and an odd last hit is dropped.
        /// </summary>
        private void GenerateFillLines(PointF startPoint, PointF endPoint)
        {
            var found = new List<PointF>();
            // Segments added by earlier chords are already in polyLine and are tested here as
            // well.
            foreach (PointF[] pArray in polyLine)
            {
                for (int i = 1; i < pArray.Length; i++)
                {
                    var pt = PointF.Empty;
                    if (Gen2Math.LineToLineIntersection(startPoint, endPoint, pArray[i - 1], pArray[i], ref pt, true))
                        found.Add(pt);
                }
            }
            if (found.Count > 1)
            {
                // order by nearness to start
                found.Sort((PointF pntA, PointF pntB) => Gen2Math.Distance(startPoint, pntA)
                                                        .CompareTo(Gen2Math.Distance(startPoint, pntB)));
                // remove duplicates
                for (int i = 1; i < found.Count; i++)
                {
                    if (Gen2Math.Distance(found[i], found[i - 1]) < 0.0001f)
                        found.RemoveAt(i--);
                }
                // generate fill lines
                for (int i = 1; i < found.Count; i += 2)
                    polyLine.Add(new[] { found[i - 1], found[i] });
            }
        }

        /// <summary>
        /// Flattens the path into closed point lists: a start point opens a new list, line points
        /// are copied, and each Bézier adds BezierPoints samples before its end point. Only figures
        /// whose last point carries the close flag are kept, after compensation.
        /// </summary>
        private void GeneratePolyLinesFromPath()
        {
            polyLine.Clear();

            // iterate over points
            var ppList = new List<PointF>();
            for (int i = 0; i < graphicsPath.PointCount; i++)
            {
                int pType = graphicsPath.PathTypes[i] & PathTypeMask;
                if (pType == PathTypeStart)
                {
                    ppList.Clear();
                }
                else if (pType == PathTypeCurve)
                {
                    if (BezierPoints > 0)
                    {
                        // Samples at even steps of t, e.g. BezierPoints 3 gives t = 0.25, 0.5 and
                        // 0.75 on the curve that starts at point i-1.
                        float p = 1 / (BezierPoints + 1f);
                        float d = p;
                        for (int j = 1; j <= BezierPoints; j++)
                        {
                            ppList.Add(Gen2Math.BezierPoint(graphicsPath.PathPoints, i - 1, p));
                            p += d;
                        }
                    }
                    // A cubic Bézier takes three path points after its start; skipping two leaves
                    // i on the end point, which is added below.
                    i += 2;
                }
                ppList.Add(graphicsPath.PathPoints[i]);
                if ((graphicsPath.PathTypes[i] & PathTypeEnd) == PathTypeEnd)
                {
                    // need to close loop
                    if (Gen2Math.Distance(graphicsPath.PathPoints[i], ppList[0]) > 0.0000001f)
                        ppList.Add(ppList[0]);
                    // The list is compensated as a whole, ending with a copy of its first point,
                    // so BeamCompensatePolygon's final corner join closes the offset ring.
                    polyLine.Add(BeamCompensatePolygon(ppList));
                }
            }
        }

        /// <summary>
        /// Normalises the path, then sizes it: Y is flipped and divided by the height, the bounds
        /// are moved to the origin, Width 0 scales both axes by Height, otherwise X is stretched to
        /// Width, and X is then squashed to WidthPercent. E.g. a 3:1 string with Height 1000, Width
        /// 0 and WidthPercent 50 ends up 1500 by 1000.
        /// </summary>
        private void GenerateShapesInGraphicsPath(bool generatePolyLines = true)
        {
            RectangleF bounds = graphicsPath.GetBounds();
            var matrix = new Matrix();

            // scale to be 1 unit in height
            matrix.Scale(1f / bounds.Height, -1f / bounds.Height);
            graphicsPath.Transform(matrix);
            RectangleF bounds2 = graphicsPath.GetBounds();
            matrix.Reset();

            // translate to origin
            matrix.Translate(-bounds2.X, -bounds2.Y);
            graphicsPath.Transform(matrix);
            matrix.Reset();

            // scale to suitable size
            if (Width == 0)
                matrix.Scale(Convert.ToSingle(Height), Convert.ToSingle(Height));
            else
                matrix.Scale(Convert.ToSingle(Width / graphicsPath.GetBounds().Width), Convert.ToSingle(Height));
            graphicsPath.Transform(matrix);
            bounds2 = graphicsPath.GetBounds();
            double width = (Width == 0 ? bounds2.Width : Width) * WidthPercent / 100.0;

            // squash to fit width
            matrix.Reset();
            matrix.Scale(Convert.ToSingle(width) / bounds2.Width, 1);
            graphicsPath.Transform(matrix);

            // get path data
            if (generatePolyLines)
            {
                // Polylines and fill are built before rotation, so the hatch angle is relative to
                // the shape; the same rotate and translate matrices are then applied to path and
                // polylines alike.
                GeneratePolyLinesFromPath();
                if (FillShape)
                    FillShapesWithLines();
            }

            // rotate path
            matrix.Reset();
            // Matrix.Rotate takes degrees, so Rotation goes through Gen2Math.Rad2Deg; it turns
            // about the origin, which is the shape's bottom-left corner after normalisation.
            matrix.Rotate(Convert.ToSingle(Gen2Math.Rad2Deg(Rotation)));
            graphicsPath.Transform(matrix);

            // rotate polylines
            if (generatePolyLines)
                foreach (PointF[] pArray in PolyLine)
                    matrix.TransformPoints(pArray);

            // translate to required position
            matrix.Reset();
            // Moves the origin, and with it the unrotated bottom-left corner, to (BottomLeftX,
            // BottomLeftY).
            matrix.Translate((float)BottomLeftX, (float)BottomLeftY);
            graphicsPath.Transform(matrix);

            // translate polylines
            if (generatePolyLines)
                foreach (PointF[] pArray in PolyLine)
                    matrix.TransformPoints(pArray);
            matrix.Dispose();
        }

        #endregion
    }
}
