/*
 * Converts a text string in a TrueType font into outline geometry. GenerateShape renders Text into
 * a GraphicsPath, normalises it to em units with Y pointing up, and scales it to Height and a
 * chosen width. It can then walk the path into closed polylines, flattening each Bezier into
 * BezierPoints samples and offsetting contours by half BeamDiameter. Rotation and the
 * BottomLeftX/BottomLeftY translation come last and are applied to both the path and the
 * polylines. The extent properties and GetCharacterExtents read these results, so they reflect the
 * most recent GenerateShape call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace PriraTor
{
    // class to generate polyline for true type font
    class TextPolylineGenerator
    {
        #region public classes

        /// <summary>
        /// Pairs a point with a length; the constructor starts both at zero.
        /// </summary>
        public class Intersection
        {
            public PointF point;
            public double shrink_length;

            public Intersection()
            {
                point.X = 0.0f;
                point.Y = 0.0f;
                shrink_length = 0.0;
            }
        }

        #endregion

        #region public enums

        /// <summary>
        /// Side of each contour the polyline is shifted to by half the beam diameter; None leaves
        /// points unchanged.
        /// </summary>
        public enum BeamCompensation { None, Inside, Outside };

        #endregion

        #region const

        /// <summary>
        /// GDI+ path point type values: the low three bits (PathTypeMask) give start, line or cubic
        /// Bezier, 0x20 flags a marker and 0x80 closes the subpath.
        /// </summary>
        private const int PathTypeStart = 0; 
        private const int PathTypeLine = 1; 
        private const int PathTypeCurve = 3; 
        private const int PathTypeMask = 7; 
        private const int PathTypeMarker = 0x20; 
        private const int PathTypeEnd = 128; 

        #endregion

        #region private fields

        /// <summary>
        /// Rebuilt and transformed in place by GenerateShape, so afterwards it holds the final
        /// rotated and translated outline.
        /// </summary>
        private GraphicsPath graphicsPath;
        /// <summary>
        /// One closed point array per contour; replaced only when GenerateShape runs with
        /// generatePolyLines true.
        /// </summary>
        private List<PointF[]> polyLine;
        private FontFamily fontFamily;        

        #endregion

        #region public properties

        public String FontName
        {
            get
            {
                return fontFamily.Name;
            }
            // Disposes the previous family, treats null or empty as Arial and test-renders "TEST"
            // in the regular style. If creating or rendering fails, it falls back to Arial without
            // reporting it.
            set
            {
                try
                {
                    if (fontFamily != null)
                        fontFamily.Dispose();
                    var name = String.IsNullOrEmpty(value) ? "Arial" : value;
                    fontFamily = new FontFamily(name);
                    using (var graphicsPath = new GraphicsPath())
                    {
                        graphicsPath.Reset();
                        graphicsPath.AddString("TEST", fontFamily, 0, 100f, System.Drawing.Point.Empty, new StringFormat());
                    }
                }
                catch
                {
                    fontFamily = new FontFamily("Arial");
                }
            }
        }

        public double BottomLeftX { get; set; }

        public double BottomLeftY { get; set; }

        public String Text { get; set; }

        /// <summary>
        /// Target total width; 0 keeps the width the text gets from Height.
        /// </summary>
        public double Width { get; set; }

        /// <summary>
        /// Percentage applied to the chosen width: 100 keeps it, 50 halves it.
        /// </summary>
        public int WidthPercent { get; set; }

        /// <summary>
        /// Output size of one em of the font (default 1000).
        /// </summary>
        public double Height { get; set; }

        /// <summary>
        /// Degrees passed to Matrix.Rotate.
        /// </summary>
        public int Rotation { get; set; }

        public BeamCompensation Compensation { get; set; }

        public bool FillShape { get; set; }

        public double FillPitch { get; set; }

        public int FillAngle { get; set; }

        public double BeamDiameter { get; set; }

        /// <summary>
        /// Intermediate samples per Bezier segment; 0 keeps only segment end points.
        /// </summary>
        public int BezierPoints { get; set; }

        public GraphicsPath GraphicsPath { get { return graphicsPath; } }

        public List<PointF[]> PolyLine { get { return polyLine; } }

        /// <summary>
        /// Smallest X and Y over all polyline points, or the path bounds when no polylines exist,
        /// as after GenerateShape(false) on a fresh object.
        /// </summary>
        public PointF MinExtent
        {
            get
            {
                PointF pt = new PointF(float.MaxValue, float.MaxValue);
                if (polyLine.Count < 1)
                {
                    var rect = GraphicsPath.GetBounds();
                    pt.X = Math.Min(rect.Left, rect.Right);
                    pt.Y = Math.Min(rect.Top, rect.Bottom);
                }
                else
                {
                    foreach(var polygon in polyLine)
                    {
                        foreach(var polygon_pt in polygon)
                        {
                            if (polygon_pt.X < pt.X)
                                pt.X = polygon_pt.X;
                            if (polygon_pt.Y < pt.Y)
                                pt.Y = polygon_pt.Y;
                        }
                    }
                }
                return pt;
            }
        }

        /// <summary>
        /// Largest X and Y, found the same way as MinExtent.
        /// </summary>
        public PointF MaxExtent
        {
            get
            {
                PointF pt = new PointF(float.MinValue, float.MinValue);
                if (polyLine.Count < 1)
                {
                    var rect = GraphicsPath.GetBounds();
                    pt.X = Math.Max(rect.Left, rect.Right);
                    pt.Y = Math.Max(rect.Top, rect.Bottom);
                }
                else
                {
                    foreach(var polygon in polyLine)
                    {
                        foreach(var polygon_pt in polygon)
                        {
                            if (polygon_pt.X > pt.X)
                                pt.X = polygon_pt.X;
                            if (polygon_pt.Y > pt.Y)
                                pt.Y = polygon_pt.Y;
                        }
                    }
                }
                return pt;
            }
        }
        #endregion

        #region public methods

        /// <summary>
        /// Defaults: Arial 1000 units tall, natural width, no rotation or compensation, 3 samples
        /// per curve, 25-unit beam.
        /// </summary>
        public TextPolylineGenerator()
        {
            this.Text = String.Empty;
            this.FontName = "Arial";
            this.BottomLeftX = this.BottomLeftY = 0.0;
            this.Rotation = 0;
            this.WidthPercent = 100;
            this.Width = 0.0;
            this.Height = 1000.0;
            this.BezierPoints = 3;
            this.FillShape = true;
            this.Compensation = BeamCompensation.None;
            this.FillAngle = 0;
            this.FillPitch = 50.0;
            this.BeamDiameter = 25.0;
            this.graphicsPath = new GraphicsPath();
            this.polyLine = new List<PointF[]>();
        }

        // generate polylines from truetype font
        public void GenerateShape(bool generatePolyLines = true)
        {
            // Text is rendered at an em size of 1000 so that dividing by the same factor yields em
            // units.
            const float FontNormalizeFactor = 1000f;

            graphicsPath.Reset();
            graphicsPath.AddString(this.Text, fontFamily, 0, FontNormalizeFactor, PointF.Empty, StringFormat.GenericDefault);
            Matrix m = new Matrix();

            // first, flip it and then scale it back into [-0.5, 0.5] in the Y axis
            m.Scale(1f / FontNormalizeFactor, -1f / FontNormalizeFactor);
            graphicsPath.Transform(m);

            // now, translate it up so that [0,1] is the Y axis
            m.Reset();
            // Shifts up by 1000 / 2 / 1000 = 0.5 em.
            m.Translate(0.0f, FontNormalizeFactor / 2f / FontNormalizeFactor);
            graphicsPath.Transform(m);

            // now, scale it so that 1 unit is the Height asked for
            m.Reset();
            // Uniform scale: with Height 1000, one em becomes 1000 units on both axes.
            m.Scale(System.Convert.ToSingle(this.Height), System.Convert.ToSingle(this.Height));
            graphicsPath.Transform(m);

            var boundingBox = graphicsPath.GetBounds();

            // X-only scale: bounds 2400 wide with Width 0 and WidthPercent 50 give width 1200 and
            // an X factor of 0.5; Width 3000 at 100 percent stretches by 1.25.
            double width = (Width == 0.0 ? boundingBox.Width : Width) * WidthPercent / 100.0;
            m.Reset();
            m.Scale(System.Convert.ToSingle(width) / boundingBox.Width, 1f);
            graphicsPath.Transform(m);
            // Polylines are taken before rotation and translation, which are applied to them
            // separately below, so beam compensation works in the unrotated frame.
            if(generatePolyLines)
                GeneratePolyLinesFromPath();
            m.Reset();
            // Rotates about the origin before translating, so the text turns about the point that
            // ends up at BottomLeftX/BottomLeftY.
            m.Rotate(System.Convert.ToSingle(Rotation));
            graphicsPath.Transform(m);
            // With generatePolyLines false the existing polylines are left untouched and may
            // belong to an earlier text.
            if (generatePolyLines)
                foreach (var p in polyLine)
                {
                    // TransformPoints rewrites each array in place, keeping the polylines aligned
                    // with the path.
                    m.TransformPoints(p);
                }
            m.Reset();
            m.Translate((float)BottomLeftX, (float)BottomLeftY);
            graphicsPath.Transform(m);
            if (generatePolyLines)
                foreach (var p in polyLine)
                {
                    m.TransformPoints(p);
                }
            m.Dispose();
        }

        /// <summary>
        /// Returns the bounds of each marker-delimited section of the path in final coordinates,
        /// since the path was transformed in place; the list is empty if nothing has been
        /// generated.
        /// </summary>
        public List<RectangleF> GetCharacterExtents()
        {
            List<RectangleF> extents = new List<RectangleF>();
            if(graphicsPath != null && graphicsPath.PointCount > 0)
            {
                GraphicsPathIterator iter = new GraphicsPathIterator(graphicsPath);
                var markerPath = new GraphicsPath();
                // Any nonzero start value just lets the loop run; NextMarker returns 0 when no
                // sections remain, and that empty result is not added.
                int pointCount = 9999;
                while(pointCount != 0)
                {
                    pointCount = iter.NextMarker(markerPath);
                    var charExtent = markerPath.GetBounds();
                    // Reset so each GetBounds call sees only the current section.
                    markerPath.Reset();
                    if (pointCount != 0)
                        extents.Add(charExtent);
                }
                iter.Dispose();
                markerPath.Dispose();
            }
            return extents;
        }

        #endregion

        /////////////////////////////////////////////////////////////
        #region private methods

        private void GeneratePolyLinesFromPath()
        {
            // Walks the path once, collecting each subpath into polygon and emitting it, closed
            // and compensated, when a point carries the close flag.
            polyLine.Clear();
            List<PointF> polygon = new List<PointF>();
            for (int i = 0; i < graphicsPath.PointCount; i++)
            {
                // Masking drops the marker and close flags so only the segment kind is switched
                // on.
                int p_type = graphicsPath.PathTypes[i] & PathTypeMask;
                switch (p_type)
                {
                    // A start point begins a new contour; the point itself is added after the
                    // switch.
                    case PathTypeStart:
                        polygon.Clear();
                        break;
                    case PathTypeLine:
                        break;
                    case PathTypeCurve:
                        // first check if BezierPoints is set to more than 0
                        if (BezierPoints > 0)
                        {
                            // start at p1 and add points along the curve to the polygon
                            // ending at p2
                            //   0 -- 1 ......... BezierPoints+1 -- BezierPoints+2
                            // p1   p2                            p1'             p2'
                            float t = 1.0f / (BezierPoints + 1.0f);
                            float t_increment = t;
                            // Samples at t = k/(BezierPoints+1), so 3 samples use t = 0.25, 0.5
                            // and 0.75. Index i-1 is the curve start, i and i+1 its control
                            // points, i+2 its end.
                            for (int ti = 1; ti <= BezierPoints; ti++)
                            {
                                polygon.Add(Gen2Math.BezierPoint(graphicsPath.PathPoints, i - 1, t));
                                t += t_increment;
                            }
                        }
                        i += 2; // skip rest of the points
                        break;
                    default:
                        break;
                }
                // After a curve, i has moved to the curve end, so each curve adds BezierPoints
                // samples plus its end point.
                polygon.Add(graphicsPath.PathPoints[i]);
                if (((graphicsPath.PathTypes[i] & PathTypeEnd) == PathTypeEnd))
                {
                    // Repeats the first point unless the last already lies within 1e-7 of it, so
                    // every emitted array starts and ends on the same point.
                    if (Gen2Math.Distance(graphicsPath.PathPoints[i], polygon[0]) > 1e-07f)
                        polygon.Add(polygon[0]);
                    polyLine.Add(BeamCompensatePolygon(polygon));
                }
            }
        }
        /// <summary>
        /// Shifts each segment sideways by half BeamDiameter and joins neighbouring shifted
        /// segments at their intersection, returning an array of the same length. It expects a
        /// closed polygon of at least two points, as built by GeneratePolyLinesFromPath.
        /// </summary>
        private PointF[] BeamCompensatePolygon(List<PointF> polygon)
        {
            if (Compensation == BeamCompensation.None)
                return polygon.ToArray();
            var comp_points = new PointF[polygon.Count];
            PointF point1 = PointF.Empty, point2 = PointF.Empty;
            float beam_radius = (float)(BeamDiameter * 0.5);
            for (int ii = 1; ii < polygon.Count; ii++)
            {
                // line segment
                float dx = polygon[ii].X - polygon[ii - 1].X;
                float dy = polygon[ii].Y - polygon[ii - 1].Y;
                float scale = (float)Math.Sqrt(dx * dx + dy * dy);
                dx /= scale;
                dy /= scale;
                // Together these give a perpendicular offset of length beam_radius: for a segment
                // along +X with the default 25 beam, Outside moves it to Y + 12.5 and Inside to Y
                // - 12.5. Which side is geometrically outside depends on the contour's winding.
                dx *= Compensation == BeamCompensation.Inside ? -beam_radius : beam_radius;
                dy *= Compensation == BeamCompensation.Inside ? beam_radius : -beam_radius;
                point1.X = polygon[ii - 1].X + dy;
                point1.Y = polygon[ii - 1].Y + dx;
                point2.X = polygon[ii].X + dy;
                point2.Y = polygon[ii].Y + dx;

                // The shared corner comp_points[ii-1] moves to where this offset line crosses the
                // previous one; if they do not intersect, it keeps the previous segment's end.
                if (ii > 1)
                {
                    PointF rslt = PointF.Empty;
                    if (Gen2Math.LineToLineIntersection(point1, point2, comp_points[ii - 2], comp_points[ii - 1], ref rslt, false))
                    {
                        comp_points[ii - 1].X = rslt.X;
                        comp_points[ii - 1].Y = rslt.Y;
                    }
                    comp_points[ii].X = point2.X;
                    comp_points[ii].Y = point2.Y;
                }
                else
                {
                    // The first segment only seeds the first two offset points.
                    comp_points[0].X = point1.X;
                    comp_points[0].Y = point1.Y;
                    comp_points[1].X = point2.X;
                    comp_points[1].Y = point2.Y;
                }
            }
            // Fixes the corner at the start by intersecting the first and last offset segments,
            // then copies it to the final entry so the result stays closed.
            Gen2Math.LineToLineIntersection(comp_points[0], comp_points[1],
                        comp_points[comp_points.Length - 2], comp_points[comp_points.Length - 1], ref comp_points[0], false);
            comp_points[comp_points.Length - 1].X = comp_points[0].X;
            comp_points[comp_points.Length - 1].Y = comp_points[0].Y;
            return comp_points;
        }

        #endregion
    }
}
