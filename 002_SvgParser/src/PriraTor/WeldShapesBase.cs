/*
 * Fills closed outlines, given as a list of line segments, with horizontal scan lines and turns
 * each inside span into either a vector or a row of single points. FillShapesWithLines sizes and
 * centres the stack of scan lines on the bounding box of the segments, flattens the segments into
 * a float array and calls GenerateFillLines once per line, with the line index rising from zero.
 * GenerateFillLines intersects its scan line with the segments, pairs the sorted crossings into
 * inside spans and trims them by the beam diameter. For grid fill types it then snaps the spans to
 * grid columns through AdjustFillLineToSquareGrid or AdjustFillLineToIsoGrid. Those adjusters
 * share last_line and the reference line fields with GenerateFillLines, which resets last_line on
 * line zero, so the lines of one run must be generated in increasing order.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using devDept.Geometry;

namespace PriraTor
{

    class WeldShapesBase
    {

        #region Internal Classes
        /// <summary>
        /// A straight segment between two points; inside GenerateFillLines both the scan line and
        /// the shape edges it crosses are carried as this type.
        /// </summary>
        private class LineSegment
        {
            private PointF m_start;
            private PointF m_end;

            public LineSegment()
            {
                m_start = new PointF();
                m_end = new PointF();
            }
            public LineSegment(PointF start, PointF end)
            {
                m_start = start;
                m_end = end;
            }
            public PointF Start
            {
                get { return m_start; }
                set { m_start = value; }
            }
            public PointF End
            {
                get { return m_end; }
                set { m_end = value; }
            }
            public float Length()
            {
                float dx = End.X - Start.X;
                float dy = End.Y - Start.Y;
                return (float)Math.Sqrt(dx * dx + dy * dy); 
            }
            public PointF MidPoint()
            {
                // Midpoint as the start plus half the delta on each axis, e.g. (0,0)-(4,2) gives
                // (2,1).
                return new PointF((m_end.X - m_start.X) / 2 + m_start.X, (m_end.Y - m_start.Y) / 2 + m_start.Y);
            }
        }
        /// <summary>
        /// One crossing of a scan line with a shape edge: the crossing point plus both segments, so
        /// later steps can check where the edge lies relative to the scan line.
        /// </summary>
        private class Intersection
        {
            public PointF point;
            public LineSegment fill_segment;
            public LineSegment shape_segment;
            /// <summary>
            /// Starts with the point at the origin and two empty segments; GenerateFillLines
            /// overwrites all three when it records a hit.
            /// </summary>
            public Intersection()
            {
                point.X = 0;
                point.Y = 0;
                fill_segment = new LineSegment();
                shape_segment = new LineSegment();
            }
        }
        #endregion

        /// <summary>
        /// Counts the segment tests GenerateFillLines has run since the last line with index zero;
        /// within this class it is only reset and incremented.
        /// </summary>
        private int build_intersection_list_counter;

        /// <summary>
        /// Settings of the current fill; it is created on first use, and FillType, BeamDiameter and
        /// both pitches are overwritten on every call of FillShapesWithLines.
        /// </summary>
        public FillOptions FillOptions { get; set; }


        /// <summary>
        /// Returns the fill as a list of point arrays: two-point arrays for vector types and
        /// one-point arrays for point types. Only the first two points of each input array are
        /// read, as one edge, so every array must hold at least two. The steps are: set the
        /// pitches, count and centre the scan lines inside the bounding box shrunk by the beam
        /// diameter at top and bottom, then generate the lines bottom-up.
        /// </summary>
        public List<PointF[]> FillShapesWithLines(List<PointF[]> PolyLineIn, float angle, float spacing, float beam_diameter, eFillType type)
        {
            CartesianRectangleF primitive_bounds = new CartesianRectangleF();
            // Scan lines reach one unit past the left and right sides of the bounds, so edges
            // lying on those sides still lie within the scan line's span.
            float ExtensionDistance = 1;
            PointF bounds_start = new PointF();
            PointF bounds_end = new PointF();
            List<PointF[]> PolyLineOut = new List<PointF[]>();

            if (FillOptions == null)
            {
                FillOptions = new FillOptions();
            }
            // Only the fill type and the beam diameter come from the arguments; any other settings
            // already held in FillOptions are kept. A negative beam diameter is used by its
            // magnitude.
            FillOptions.FillType = type;
            FillOptions.BeamDiameter = Math.Abs(beam_diameter);

            switch (FillOptions.FillType)
            {
                case eFillType.VectorsUniDirectionalSquareGrid:
                case eFillType.VectorsBiDirectionalSquareGrid:
                case eFillType.VectorsUniDirectionalIsoGrid:
                case eFillType.VectorsBiDirectionalIsoGrid:
                case eFillType.VectorsUniDirectionalEdgeToEdge:
                case eFillType.VectorsBiDirectionalEdgeToEdge:

                    // Both pitches are spacing scaled by 0.99999, e.g. spacing 2 gives 1.99998;
                    // every listed case and the default set the same values.
                    FillOptions.FillPitchY = spacing * 0.99999f;
                    FillOptions.FillPitchX = spacing * 0.99999f;
                    break;
                case eFillType.PointsUniDirectionalSquareGrid:
                case eFillType.PointsBiDirectionalSquareGrid:
                case eFillType.PointsUniDirectionalIsoGrid:
                case eFillType.PointsBiDirectionalIsoGrid:
                case eFillType.PointsUniDirectionalEdgeToEdge:
                case eFillType.PointsBiDirectionalEdgeToEdge:
                default:
                    FillOptions.FillPitchY = spacing * 0.99999f;
                    FillOptions.FillPitchX = spacing * 0.99999f;
                    break;
            }

            if (((eFillType.PointsUniDirectionalIsoGrid == FillOptions.FillType) || (eFillType.PointsBiDirectionalIsoGrid == FillOptions.FillType)) ||
                    ((eFillType.VectorsUniDirectionalIsoGrid == FillOptions.FillType) || (eFillType.VectorsBiDirectionalIsoGrid == FillOptions.FillType)))
            {
                // Iso grids keep the X pitch but space rows by spacing times cos 30°, about 0.866
                // for spacing 1, so together with the half-pitch stagger of odd rows the points
                // form equilateral triangles.
                FillOptions.FillPitchX = spacing * 0.99999f;
                FillOptions.FillPitchY = spacing * Math.Cos(Math.PI / 6) * 0.99999f;
            }

            //check values
            if (FillOptions.FillPitchX == 0) FillOptions.FillPitchX = 1;
            // A zero pitch becomes 1 and a negative one its magnitude, so the divisions by the
            // pitches below do not divide by zero.
            if (FillOptions.FillPitchX < 0) FillOptions.FillPitchX = Math.Abs(FillOptions.FillPitchX);
            if (FillOptions.FillPitchY == 0) FillOptions.FillPitchY = 1;
            if (FillOptions.FillPitchY < 0) FillOptions.FillPitchY = Math.Abs(FillOptions.FillPitchY);

            // The bounding box of the input sets both the number of scan lines and the horizontal
            // extent of every scan line.
            primitive_bounds.Surround(PolyLineIn);

            //actual length of the fill line use when calculating the number of required polylines
            float length = (float)(primitive_bounds.Height - FillOptions.BeamDiameter - FillOptions.BeamDiameter);
            // Lines fit into the height left after removing one beam diameter at the top and one
            // at the bottom: e.g. height 10, beam 0.5 and pitch 2 give length 9, and 9 / 2 = 4.5,
            // so 4 + 1 = 5 lines.
            int number_of_lines = (int)(length / FillOptions.FillPitchY) + 1;

            //correct the number of lines if required
            if (AlmostEqual(number_of_lines, (float)(length / FillOptions.FillPitchY) + 1, 0.000001f))
            {
                // When the length is within 1e-6 of an exact multiple of the pitch, the count is
                // reduced by one, e.g. length 8 with pitch 2 first gives 5 and then 4.
                number_of_lines--;
            }

            //calculate used fill pattern height as might not fit exactly into bounding rect
            float fill_height = (float)((number_of_lines - 1) * FillOptions.FillPitchY);

            //calculate new fill pattern height offset to center fill height
            float fill_pattern_height_offset = (primitive_bounds.Height - fill_height) / 2;

            //now initialize start and end points based on primitive center and fill pattern width
            bounds_start.X = primitive_bounds.Left - ExtensionDistance;
            bounds_end.X = primitive_bounds.Right + ExtensionDistance;

            //the fill drawing starts at the bottom for all fill types.
            bounds_start.Y = primitive_bounds.Bottom + fill_pattern_height_offset;
            // Every scan line is horizontal, with start and end sharing one Y. E.g. height 10 with
            // 5 lines at pitch 2 spans 8, so the first line sits at Bottom + (10 - 8) / 2 = Bottom
            // + 1, centring the pattern.
            bounds_end.Y = bounds_start.Y;

            //create array of start and end coordinates to all segments to be fill against

            float[] PolyLineInArray = new float[PolyLineIn.Count * 4];
            // Each edge takes four consecutive floats x1, y1, x2, y2, so GenerateFillLines can
            // walk the array with a pointer in steps of four.
            int array_id = 0;

            foreach (PointF[] pts in PolyLineIn)
            {
                PolyLineInArray[array_id++] = pts[0].X;
                PolyLineInArray[array_id++] = pts[0].Y;
                PolyLineInArray[array_id++] = pts[1].X;
                PolyLineInArray[array_id++] = pts[1].Y;
            }

            // The line index starts at zero, which resets the shared grid state in
            // GenerateFillLines, and rises by one per line; Y moves up by FillPitchY after each
            // call.
            for (uint i = 0; i < number_of_lines; i++)
            {
                GenerateFillLines(bounds_start, bounds_end, PolyLineInArray, ref PolyLineOut, i);
                bounds_start.Y += (float)FillOptions.FillPitchY;
                bounds_end.Y += (float)FillOptions.FillPitchY;
            }
            return PolyLineOut;
        }

        float Length(PointF vector_start, PointF vector_end)
        {
            float dx = vector_end.X - vector_start.X;
            float dy = vector_end.Y - vector_start.Y;
            return (float)Math.Sqrt(dx * dx + dy * dy);
        }

        /// <summary>
        /// Inclusive tolerance test that ignores the sign of approximation_error, which the point
        /// walkers depend on because their tolerance is negative when the start lies left of the
        /// end.
        /// </summary>
        bool AlmostEqual(float a, float b, float approximation_error)
        {
            return Math.Abs(a - b) <= Math.Abs(approximation_error);
        }
        /// <summary>
        /// Both axes must lie within the tolerance.
        /// </summary>
        bool AlmostEqual(PointF a, PointF b, float approximation_error)
        {
            return AlmostEqual(a.X, b.X, approximation_error) && AlmostEqual(a.Y, b.Y, approximation_error);
        }

        /// <summary>
        /// Uses the sign of the 2D cross product of the fill direction with the vector to each
        /// segment midpoint; equal signs, or a zero for a midpoint on the line, give true. E.g.
        /// fill (0,0)-(1,0) with midpoints at y 2 and y -1 gives products 2 and -1, so false.
        /// </summary>
        bool BothLineSegmentsAreOnSameSideOfFillLine(LineSegment fill_line, LineSegment line1, LineSegment line2)
        {
            PointF line_1_midpoint = line1.MidPoint();
            PointF line_2_midpoint = line2.MidPoint();

            float crossproduct_for_1st_line = ((fill_line.End.X - fill_line.Start.X) * (line_1_midpoint.Y - fill_line.Start.Y) - (fill_line.End.Y - fill_line.Start.Y) * (line_1_midpoint.X - fill_line.Start.X));
            float crossproduct_for_2nd_line = ((fill_line.End.X - fill_line.Start.X) * (line_2_midpoint.Y - fill_line.Start.Y) - (fill_line.End.Y - fill_line.Start.Y) * (line_2_midpoint.X - fill_line.Start.X));

            if ((crossproduct_for_1st_line * crossproduct_for_2nd_line) >= 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Finds where one horizontal scan line crosses the edges in PolyLineInArray, turns the
        /// crossings into inside spans and appends their output to PolyLineOut. The line index
        /// parity picks the direction for bidirectional types and the column offset for iso grids.
        /// </summary>
        unsafe void GenerateFillLines(PointF bounds_start, PointF bounds_end, float[] PolyLineInArray, ref List<PointF[]> PolyLineOut, uint line)
        {
            LineSegment reference_line = new LineSegment(bounds_start, bounds_end);
            List<Intersection> interections = new List<Intersection>();
            float xi = 0, yi = 0;

            float start_x = bounds_start.X;
            float start_y = bounds_start.Y;
            float end_x = bounds_end.X;
            float end_y = bounds_end.Y;
            // Line zero starts a new run: setting last_line to its maximum makes the next grid
            // adjuster call re-seed its reference columns.
            if(0 == line)
            {
                build_intersection_list_counter = 0;
                last_line = uint.MaxValue;
            }
            
            // fixed pins the array for the pointer walk; each edge is read as ptr[0] to ptr[3].
            fixed (float* ptr_head = &PolyLineInArray[0])
            {
                for (float* ptr = ptr_head, ptr_end = ptr + PolyLineInArray.Length; ptr < ptr_end; ptr += 4)
                {
                    build_intersection_list_counter++;
                    // The last argument, true, is passed to the library call for this edge test,
                    // while the grid adjusters pass false; the crossing point comes back in xi and
                    // yi.
                    if (Gen2Math.LineToLineIntersection(start_x, start_y, end_x, end_y,
                                                       *ptr, ptr[1], ptr[2], ptr[3],
                                                       ref xi, ref yi, true))
                    {
                        //create the intersection line segment
                        PointF line_intersection_segment_start = new PointF(*ptr, ptr[1]);
                        PointF line_intersection_segment_end = new PointF(ptr[2], ptr[3]);

                        Intersection currentIntersection = new Intersection();
                        currentIntersection.point = new PointF(xi, yi);
                        currentIntersection.fill_segment = reference_line;
                        currentIntersection.shape_segment = new LineSegment(line_intersection_segment_start, line_intersection_segment_end);
                        interections.Add(currentIntersection);
                    }
                }
            }

            // Removal and pairing need at least two crossings; a scan line with fewer crossings
            // adds nothing.
            if (interections.Count > 1)
            {
                // The scan line runs from bounds_start at its left end, so sorting by distance
                // from it orders the crossings left to right, and consecutive pairs then bound the
                // spans inside the outline.
                interections.Sort((Intersection EntryA, Intersection EntryB) => { return Gen2Math.Distance(bounds_start, EntryA.point).CompareTo(Gen2Math.Distance(bounds_start, EntryB.point)); });

                for (int line_counter = 0; line_counter < interections.Count; line_counter++)
                {
                    //remove any segments whos end point matches the start of the fill line, as these will be excluded
                    //by the LineToLineIntersection() method because of the vertice rule.
                    if (interections[line_counter].shape_segment.Start.Y == reference_line.Start.Y)
                    {
                        if (interections[line_counter].shape_segment.End.Y < reference_line.Start.Y)
                        {
                            // An edge that only touches the scan line at one end is kept when its
                            // other end lies above the line and dropped when it lies below. E.g.
                            // at a peak vertex whose two edges both go down, both are dropped and
                            // no crossing remains, while at a vertex on a rising side one edge
                            // stays, so the pairing stays even. Decrementing the index after
                            // RemoveAt keeps the next entry from being skipped.
                            interections.RemoveAt(line_counter--);
                        }
                    }
                    else if (interections[line_counter].shape_segment.End.Y == reference_line.Start.Y)
                    {
                        if (interections[line_counter].shape_segment.Start.Y < reference_line.Start.Y)
                        {
                            interections.RemoveAt(line_counter--);
                        }
                    }
                }

            }
            if (interections.Count > 1)
            {
                // Crossings are taken in pairs (0,1), (2,3) and so on, as entry and exit of the
                // outline; an unpaired last crossing is ignored.
                for (int line_counter = 1; line_counter < interections.Count; line_counter += 2)
                {
                    int number_of_fill_points = 0;
                    Intersection FillStart = interections[line_counter - 1];
                    Intersection FillEnd = interections[line_counter];
                    
                    // FillStart and FillEnd refer to list entries, so the shrink edits the stored
                    // Intersection points. E.g. a span 10 wide with beam 0.5 becomes 9, and a span
                    // no wider than 1 returns 0 and is skipped.
                    double len = ShrinkSegment(ref FillStart, ref FillEnd, FillOptions.BeamDiameter);

                    if (len <= 0)
                    {
                        continue;
                    }

                    switch (FillOptions.FillType)
                    {
                        case eFillType.PointsUniDirectionalEdgeToEdge:
                        case eFillType.PointsBiDirectionalEdgeToEdge:
                            {
                                // For edge-to-edge points the span is trimmed equally at both ends
                                // to a whole number of pitches. E.g. len 9.5 and pitch 2 give
                                // whole 8 and rest 1.5, so 0.75 comes off each end, leaving 8 / 2
                                // + 1 = 5 points.
                                float whole_number = (float)((int)(len / FillOptions.FillPitchX) * FillOptions.FillPitchX);
                                float rest = (float)(len - whole_number);
                                len = ApplyShrinkLengthToFillSegment(ref FillStart.point, rest / 2, ref FillEnd.point, rest / 2);
                                number_of_fill_points = (int)(len / FillOptions.FillPitchX) + 1;
                                if (number_of_fill_points == 0)
                                {
                                    continue;
                                }
                            }
                            break;
                        case eFillType.VectorsUniDirectionalSquareGrid:
                        case eFillType.VectorsBiDirectionalSquareGrid:
                            {
                                // Vector types drop the span when snapping leaves no length. Point
                                // types below test only the count, so a span snapped to one grid
                                // point still yields a single point.
                                len = AdjustFillLineToSquareGrid(ref FillStart.point, ref FillEnd.point, line, ref number_of_fill_points);
                                if (len <= 0)
                                {
                                    continue;
                                }
                            }
                            break;
                        case eFillType.PointsUniDirectionalSquareGrid:
                        case eFillType.PointsBiDirectionalSquareGrid:
                            {
                                len = AdjustFillLineToSquareGrid(ref FillStart.point, ref FillEnd.point, line, ref number_of_fill_points);
                                if (number_of_fill_points == 0)
                                {
                                    continue;
                                }
                            }
                            break;
                        case eFillType.VectorsUniDirectionalIsoGrid:
                        case eFillType.VectorsBiDirectionalIsoGrid:
                            {
                                // Same as the square grid case, but the adjuster uses columns
                                // shifted by half a pitch on odd lines.
                                len = AdjustFillLineToIsoGrid(ref FillStart.point, ref FillEnd.point, line, ref number_of_fill_points);
                                if (len <= 0)
                                {
                                    continue;
                                }
                            }
                            break;
                        case eFillType.PointsUniDirectionalIsoGrid:
                        case eFillType.PointsBiDirectionalIsoGrid:
                            {
                                len = AdjustFillLineToIsoGrid(ref FillStart.point, ref FillEnd.point, line, ref number_of_fill_points);
                                if (number_of_fill_points == 0)
                                {
                                    continue;
                                }
                            }
                            break;
                    }

                    // Vector types emit two-point arrays and point types one-point arrays;
                    // edge-to-edge vector types arrive here with the span trimmed only by the
                    // beam.
                    switch (FillOptions.FillType)
                    {
                        case eFillType.VectorsUniDirectionalSquareGrid:
                        case eFillType.VectorsUniDirectionalIsoGrid:
                        case eFillType.VectorsUniDirectionalEdgeToEdge:
                            {
                                PolyLineOut.Add(new PointF[] { FillStart.point, FillEnd.point });
                            }
                            break;
                        case eFillType.VectorsBiDirectionalSquareGrid:
                        case eFillType.VectorsBiDirectionalIsoGrid:
                        case eFillType.VectorsBiDirectionalEdgeToEdge:
                            {
                                // Bidirectional vectors are reversed on even lines, so consecutive
                                // lines run in opposite directions, starting right to left on line
                                // zero.
                                if ((line % 2) == 0)
                                {
                                    PolyLineOut.Add(new PointF[] { FillEnd.point, FillStart.point });
                                }
                                else
                                {
                                    PolyLineOut.Add(new PointF[] { FillStart.point, FillEnd.point });
                                }
                            }
                            break;
                        case eFillType.PointsUniDirectionalSquareGrid:
                        case eFillType.PointsUniDirectionalIsoGrid:
                        case eFillType.PointsUniDirectionalEdgeToEdge:
                            {
                                PointF current = FillStart.point;
                                PointF next = new PointF();
                                // Walks from the start in steps of FillPitchX and emits one point
                                // per step while X stays at or left of the end. The tolerance is a
                                // millionth of the span, e.g. 3e-6 for a span of 3; a step landing
                                // within it is snapped onto the exact end point before the walk
                                // steps past it and stops.
                                float approximation_error = (current.X - FillEnd.point.X) / 1000000;
                                while (true)
                                {
                                    if (AlmostEqual(current, FillEnd.point, approximation_error))
                                    {
                                        current = FillEnd.point;
                                        next.X = current.X + (float)FillOptions.FillPitchX;
                                        next.Y = current.Y;
                                        PolyLineOut.Add(new PointF[] { current });
                                        current = next;
                                        continue;
                                    }
                                    if ((current.X <= FillEnd.point.X) && (current.Y <= FillEnd.point.Y))
                                    {
                                        next.X = current.X + (float)FillOptions.FillPitchX;
                                        next.Y = current.Y;
                                        PolyLineOut.Add(new PointF[] { current });
                                        current = next;
                                        continue;
                                    }
                                    break;
                                }
                            }
                            break;
                        case eFillType.PointsBiDirectionalSquareGrid:
                        case eFillType.PointsBiDirectionalIsoGrid:
                        case eFillType.PointsBiDirectionalEdgeToEdge:
                            {
                                // On even lines the walk runs from the end leftwards to the start,
                                // mirroring the bidirectional vectors.
                                if ((line % 2) == 0)
                                {
                                    PointF current = FillEnd.point;
                                    PointF next = new PointF();
                                    float approximation_error = (current.X - FillStart.point.X) / 1000000;
                                    while (true)
                                    {
                                        if (AlmostEqual(current, FillStart.point, approximation_error))
                                        {
                                            current = FillStart.point;
                                            next.X = current.X - (float)FillOptions.FillPitchX;
                                            next.Y = current.Y;
                                            PolyLineOut.Add(new PointF[] { current });
                                            current = next;
                                            continue;
                                        }
                                        if ((current.X >= FillStart.point.X) && (current.Y >= FillStart.point.Y))
                                        {
                                            next.X = current.X - (float)FillOptions.FillPitchX;
                                            next.Y = current.Y;
                                            PolyLineOut.Add(new PointF[] { current });
                                            current = next;
                                            continue;
                                        }
                                        break;
                                    }
                                }
                                else
                                {
                                    PointF current = FillStart.point;
                                    PointF next = new PointF();
                                    float approximation_error = (current.X - FillEnd.point.X) / 1000000;
                                    while (true)
                                    {
                                        if (AlmostEqual(current, FillEnd.point, approximation_error))
                                        {
                                            current = FillEnd.point;
                                            next.X = current.X + (float)FillOptions.FillPitchX;
                                            next.Y = current.Y;
                                            PolyLineOut.Add(new PointF[] { current });
                                            current = next;
                                            continue;
                                        }
                                        if ((current.X <= FillEnd.point.X) && (current.Y <= FillEnd.point.Y))
                                        {
                                            next.X = current.X + (float)FillOptions.FillPitchX;
                                            next.Y = current.Y;
                                            PolyLineOut.Add(new PointF[] { current });
                                            current = next;
                                            continue;
                                        }
                                        break;
                                    }
                                }
                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Pulls both crossing points inward along X by shrink_length and returns the remaining
        /// width. When the width is at most twice shrink_length, FillStart is pointed at FillEnd
        /// and 0 is returned, so the caller skips the span.
        /// </summary>
        double ShrinkSegment(ref Intersection FillStart, ref Intersection FillEnd, double shrink_length)
        {
            double length = Math.Abs(FillStart.point.X - FillEnd.point.X);
            if (length <= (shrink_length + shrink_length))
            {
                FillStart = FillEnd;
                length = 0;
            }
            else
            {
                FillStart.point.X += (float)shrink_length;
                FillEnd.point.X -= (float)shrink_length;
                length = Math.Abs(FillStart.point.X - FillEnd.point.X);
            }
            return length;
        }

        /// <summary>
        /// Works like ShrinkSegment, but on plain points and with a separate amount for each end;
        /// e.g. X 0 to 9.5 trimmed by 0.75 at each end gives 0.75 to 8.75 and returns 8.
        /// </summary>
        double ApplyShrinkLengthToFillSegment(ref PointF FillStart, float FillStartShrinkLength, ref PointF FillEnd, float FillEndShrinkLength)
        {
            double length = Math.Abs(FillStart.X - FillEnd.X);
            if (length <= (FillStartShrinkLength + FillEndShrinkLength))
            {
                FillStart = FillEnd;
                length = 0;
            }
            else
            {
                FillStart.X += FillStartShrinkLength;
                FillEnd.X -= FillEndShrinkLength;
                length = Math.Abs(FillStart.X - FillEnd.X);
            }
            return length;
        }

        /// <summary>
        /// Snaps a span to the iso grid, whose columns are spaced FillPitchX apart, with odd lines
        /// using columns shifted by half a pitch. Returns the snapped length, or 0 when no usable
        /// grid point lies in the span; number_of_points receives the point count for point types
        /// and 0 for vector types.
        /// </summary>
        double AdjustFillLineToIsoGrid(ref PointF FillStart, ref PointF FillEnd, uint line, ref int number_of_points)
        {
            #region Setup fill reference lines for odd and even lines

            PointF fill_reference_point = PointF.Empty;
            PointF reference_line_start = PointF.Empty;
            PointF reference_line_end = PointF.Empty;

            // Seeding happens only when line is below last_line, which after the reset on line
            // zero means the first span of a run that reaches an adjuster. Its start X becomes the
            // even column and that X plus half a pitch the odd column, each stored as a vertical
            // segment one row pitch tall.
            if ((line < last_line))
            {
                reference_line_even_start.X = FillStart.X;
                reference_line_even_start.Y = FillStart.Y;
                reference_line_even_end.X = FillStart.X;
                reference_line_even_end.Y = FillStart.Y + (float)FillOptions.FillPitchY;
                reference_line_odd_start.X = reference_line_even_start.X + (float)FillOptions.FillPitchX / 2;
                reference_line_odd_start.Y = reference_line_even_start.Y;
                reference_line_odd_end.X = reference_line_even_end.X + (float)FillOptions.FillPitchX / 2;
                reference_line_odd_end.Y = reference_line_even_end.Y;
            }
            last_line = line;
            // E.g. an even column at X 3 with pitch 1 puts the points of odd lines on X 3.5, 4.5
            // and so on.
            reference_line_start = (line % 2) == 0 ? reference_line_even_start : reference_line_odd_start;
            reference_line_end = (line % 2) == 0 ? reference_line_even_end : reference_line_odd_end;
            #endregion

            // The crossing of the scan line with the vertical reference line gives a point of the
            // grid column at this row's Y; without a crossing the span is dropped.
            if (false == Gen2Math.LineToLineIntersection(FillStart, FillEnd,
                    reference_line_start, reference_line_end,
                    ref fill_reference_point, false))
            {
                return 0;
            }

            #region Figure out if start and end are right

            PointF start = PointF.Empty;
            PointF end = PointF.Empty;
            PointF point_outside_hook = PointF.Empty;

            // Stepping back whole pitches gives a grid point at or left of FillStart, whichever
            // side of the column FillStart lies on; e.g. column X 0, FillStart X 3.3 and pitch 1
            // give ceil(3.3) = 4 steps and a hook at -4.
            int number_of_steps = (int)Math.Ceiling(Gen2Math.Distance(FillStart, fill_reference_point) / FillOptions.FillPitchX);
            point_outside_hook.X = fill_reference_point.X - (number_of_steps * (float)FillOptions.FillPitchX);
            point_outside_hook.Y = fill_reference_point.Y;


            // Stepping forward whole pitches from the hook gives the first grid point at or right
            // of FillStart: from -4, ceil(7.3) = 8 steps reach X 4.
            number_of_steps = (int)Math.Ceiling(Gen2Math.Distance(FillStart, point_outside_hook) / FillOptions.FillPitchX);

            start.X = point_outside_hook.X + (number_of_steps * (float)FillOptions.FillPitchX);
            start.Y = point_outside_hook.Y;

            // If that first grid point lies beyond FillEnd, the span holds no grid point.
            if (Gen2Math.Distance(point_outside_hook, start) > Gen2Math.Distance(point_outside_hook, FillEnd))
            {
                return 0;
            }

            // When less than one pitch remains between start and FillEnd, point types collapse the
            // span to the single point start, while vector types drop it.
            switch (FillOptions.FillType)
            {
                case eFillType.PointsUniDirectionalSquareGrid:
                case eFillType.PointsBiDirectionalSquareGrid:
                case eFillType.PointsUniDirectionalIsoGrid:
                case eFillType.PointsBiDirectionalIsoGrid:
                case eFillType.PointsUniDirectionalEdgeToEdge:
                case eFillType.PointsBiDirectionalEdgeToEdge:
                    {
                        if (Math.Abs(Gen2Math.Distance(point_outside_hook, FillEnd) - Gen2Math.Distance(point_outside_hook, start)) < FillOptions.FillPitchX)
                        {
                            FillEnd = start;
                        }
                    }
                    break;
                default:
                    {
                        if (Math.Abs(Gen2Math.Distance(point_outside_hook, FillEnd) - Gen2Math.Distance(point_outside_hook, start)) < FillOptions.FillPitchX)
                        {
                            return 0;
                        }
                    }
                    break;
            }
            // The end snaps back to the last grid point not past FillEnd; e.g. start 4 and FillEnd
            // 7.8 give 3 steps and an end of 7, so point types get 3 / 1 + 1 = 4 points.
            number_of_steps = (int)(Gen2Math.Distance(start, FillEnd) / FillOptions.FillPitchX);
            end.X = start.X + (number_of_steps * (float)FillOptions.FillPitchX);
            end.Y = start.Y;
            #endregion

            FillStart = start;
            FillEnd = end;

            double length = Gen2Math.Distance(FillStart, FillEnd);
            switch (FillOptions.FillType)
            {
                case eFillType.VectorsUniDirectionalSquareGrid:
                case eFillType.VectorsBiDirectionalSquareGrid:
                case eFillType.VectorsUniDirectionalIsoGrid:
                case eFillType.VectorsBiDirectionalIsoGrid:
                case eFillType.VectorsUniDirectionalEdgeToEdge:
                case eFillType.VectorsBiDirectionalEdgeToEdge:
                    {
                        number_of_points = 0;
                    }
                    break;
                default:
                    {
                        number_of_points = (int)(length / FillOptions.FillPitchX) + 1;
                    }
                    break;
            }
            // Lengths under 1e-7 count as zero, which makes vector types skip the span, while a
            // one-point span keeps its point count of 1.
            return (length < 0.0000001) ? 0 : length;
        }

        /// <summary>
        /// Grid state shared by both adjusters and reset through GenerateFillLines: the index of
        /// the last adjusted line and the even and odd reference column segments.
        /// </summary>
        uint last_line = uint.MaxValue;
        PointF reference_line_even_start = PointF.Empty;
        PointF reference_line_even_end = PointF.Empty;
        PointF reference_line_odd_start = PointF.Empty;
        PointF reference_line_odd_end = PointF.Empty;

        /// <summary>
        /// Applies the same snapping as AdjustFillLineToIsoGrid, but odd lines use the same columns
        /// as even ones, so points line up vertically in a square pattern when both pitches match.
        /// </summary>
        double AdjustFillLineToSquareGrid(ref PointF FillStart, ref PointF FillEnd, uint line, ref int number_of_points)
        {
            PointF fill_reference_point = PointF.Empty;
            number_of_points = 0;

            // Seeded from the first adjusted span of a run, as in the iso version, with both
            // parities sharing one column.
            if ((line < last_line))
            {
                reference_line_even_start.X = FillStart.X;
                reference_line_even_start.Y = FillStart.Y;
                reference_line_even_end.X = FillStart.X;
                reference_line_even_end.Y = FillStart.Y + (float)FillOptions.FillPitchY;
                reference_line_odd_start = reference_line_even_start;
                reference_line_odd_end = reference_line_even_end;
            }
            last_line = line;
            PointF reference_line_start = (line % 2) == 0 ? reference_line_even_start : reference_line_odd_start;
            PointF reference_line_end = (line % 2) == 0 ? reference_line_even_end : reference_line_odd_end;

            if (false == Gen2Math.LineToLineIntersection(FillStart, FillEnd,
                        reference_line_start, reference_line_end,
                        ref fill_reference_point, false))
            {
                return 0;
            }

            PointF start = PointF.Empty;
            PointF end = PointF.Empty;
            PointF point_outside_hook = PointF.Empty;

            int number_of_steps = (int)Math.Ceiling(Gen2Math.Distance(FillStart, fill_reference_point) / FillOptions.FillPitchX);
            point_outside_hook.X = fill_reference_point.X - (number_of_steps * (float)FillOptions.FillPitchX);
            point_outside_hook.Y = fill_reference_point.Y;

            number_of_steps = (int)Math.Ceiling(Gen2Math.Distance(FillStart, point_outside_hook) / FillOptions.FillPitchX);

            start.X = point_outside_hook.X + (number_of_steps * (float)FillOptions.FillPitchX);
            start.Y = point_outside_hook.Y;

            if (Gen2Math.Distance(point_outside_hook, start) > Gen2Math.Distance(point_outside_hook, FillEnd))
            {
                return 0;
            }

            switch (FillOptions.FillType)
            {
                case eFillType.PointsUniDirectionalSquareGrid:
                case eFillType.PointsBiDirectionalSquareGrid:
                case eFillType.PointsUniDirectionalIsoGrid:
                case eFillType.PointsBiDirectionalIsoGrid:
                case eFillType.PointsUniDirectionalEdgeToEdge:
                case eFillType.PointsBiDirectionalEdgeToEdge:
                    {
                        if (Math.Abs(Gen2Math.Distance(point_outside_hook, FillEnd) - Gen2Math.Distance(point_outside_hook, start)) < FillOptions.FillPitchX)
                        {
                            FillEnd = start;
                        }
                    }
                    break;
                default:
                    {
                        if (Math.Abs(Gen2Math.Distance(point_outside_hook, FillEnd) - Gen2Math.Distance(point_outside_hook, start)) < FillOptions.FillPitchX)
                        {
                            return 0;
                        }
                    }
                    break;
            }
            number_of_steps = (int)(Gen2Math.Distance(start, FillEnd) / FillOptions.FillPitchX);
            end.X = start.X + (number_of_steps * (float)FillOptions.FillPitchX);
            end.Y = start.Y;

            FillStart = start;
            FillEnd = end;

            double length = Gen2Math.Distance(FillStart, FillEnd);
            switch (FillOptions.FillType)
            {
                case eFillType.VectorsUniDirectionalSquareGrid:
                case eFillType.VectorsBiDirectionalSquareGrid:
                case eFillType.VectorsUniDirectionalIsoGrid:
                case eFillType.VectorsBiDirectionalIsoGrid:
                case eFillType.VectorsUniDirectionalEdgeToEdge:
                case eFillType.VectorsBiDirectionalEdgeToEdge:
                    {
                        number_of_points = 0;
                    }
                    break;
                default:
                    {
                        number_of_points = (int)(length / FillOptions.FillPitchX) + 1;
                    }
                    break;
            }
            return (length < 0.0000001) ? 0 : length;
        }
    }
}
