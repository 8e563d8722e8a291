using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Drawing;

using ZXing.Datamatrix.Encoder;
using ZXing.Datamatrix;
using ZXing;
using ZXing.Common;

using devDept.Eyeshot.Entities;
using PriraTor;

using devDept.Geometry;

namespace PriraTor
{
    class Barcode
    {
        #region Public_Properties

        /// <summary>
        /// The module count of the most recently encoded symbol after margin removal. Every encode
        /// sets it, including the internal inverted pass.
        /// </summary>
        public int EncodedColumns
        {
            get;
            private set;
        }

        public int EncodedRows
        {
            get;
            private set;
        }

        #endregion Public_Properties

        #region Public_Declarations

        /// <summary>
        /// Closed outlines scaled to the requested size; each successful GenerateListOfPolygons
        /// call replaces them.
        /// </summary>
        public List<PointF[]> barcode_list_of_polygons = new List<PointF[]>();
        public List<PointF> barcode_list_of_center_points = new List<PointF>();

        public enum Gen2ReturnValue
        {
            Failure,
            Success
        }

        public enum Gen2BarcodeType
        {
            DataMatrix,
            QRCode,
            Code39,
            Code128,
        }

        internal const string LocalizationPrefixConstant = "MacroGalvoMarkBarcode";

        #endregion Public_Declarations

        #region Private_Declarations

        private const int MaxGTINCharacters = 18;
        private const int GTINOffset = 2;
        private const int PELVITIX_GTIN_LENGTH_WITHOUT_CHECKDIGIT = 13;

        #endregion Private_Declarations

        #region Public_Methods

        /// <summary>
        /// With no GS1 properties there are no GS1 hints, and a DataMatrix is forced square.
        /// </summary>
        public Gen2ReturnValue GenerateListOfPolygons(BarcodeType barcode_type, float barcode_size_x, float barcode_size_y, string input_text, bool invert, out float x_offset, out float y_offset)
        {
            return GenerateListOfPolygons(barcode_type, barcode_size_x, barcode_size_y, input_text, invert, out x_offset, out y_offset, null);
        }

        /// <summary>
        /// Encodes input_text, traces the set cells into closed outlines and scales them to the
        /// requested size. x_offset and y_offset are nonzero only for an inverted DataMatrix.
        /// </summary>
        public Gen2ReturnValue GenerateListOfPolygons(BarcodeType barcode_type, float barcode_size_x, float barcode_size_y, string input_text, bool invert, out float x_offset, out float y_offset, BarcodePropertiesGS1DataMatrix barcodePropertiesGS1DataMatrix)
        {
            Gen2ReturnValue return_value = Gen2ReturnValue.Success;

            List<PointF[]> polyLineList = new List<PointF[]>();

            float barcode_scale_x = 0.0f;
            float barcode_scale_y = 0.0f;

            x_offset = y_offset = 0.0f;

            return_value = EncodeStringToBarcode(barcode_type, input_text, invert, polyLineList, out barcode_scale_x, out barcode_scale_y, barcodePropertiesGS1DataMatrix);

            if (return_value == Gen2ReturnValue.Success)
            {
                float desired_x_size = 0.0f;
                float desired_y_size = 0.0f;

                //stretch inverted datamatrix to cover entire coding field uniformly
                if ((invert) && (barcode_type == BarcodeType.DataMatrix))
                {
                    // barcode_scale_x is the module count here, so one module is dropped. For
                    // example, size 10 over 20 modules gives a width of 9.5 and an offset of 0.25,
                    // which is half a module on each side.
                    desired_x_size = barcode_size_x - barcode_size_x / barcode_scale_x;
                    desired_y_size = barcode_size_y - barcode_size_y / barcode_scale_y;

                    x_offset = barcode_size_x / barcode_scale_x / 2f;
                    y_offset = barcode_size_y / barcode_scale_y / 2f;
                }
                else
                {
                    // The scale is 1 unless inverted. Inverted non-DataMatrix codes grow by the
                    // extent ratio from EncodeStringToArray.
                    desired_x_size = barcode_size_x * barcode_scale_x;
                    desired_y_size = barcode_size_y * barcode_scale_y;
                }

                TextPolylineGeneratorBarcode tpg = new TextPolylineGeneratorBarcode();

                tpg.BeamDiameter = 0;
                tpg.Compensation = TextPolylineGeneratorBarcode.BeamCompensation.Inside;
                tpg.BezierPoints = 3;
                tpg.BottomLeftX = 0;
                tpg.BottomLeftY = 0;
                tpg.FillAngle = 0;
                tpg.FillPitch = Double.MaxValue;
                // Going through the float's string form gives Width the float's printed decimal
                // value, e.g. 0.1 rather than 0.100000001490116. Formatting and parsing both use
                // the current culture, so the round trip agrees.
                tpg.Width = System.Convert.ToDouble(desired_x_size.ToString());
                tpg.WidthPercent = 100;
                tpg.Height = desired_y_size;
                tpg.Rotation = 0; //Z axis rotation only, angle in radians

                tpg.GenerateShape(polyLineList, true);

                PolylineSortComparer polylineSortComparer = new PolylineSortComparer();
                List<PointF[]> temp = tpg.PolyLine;
                // Outlines are ordered by the X of their first point only. List.Sort is unstable,
                // so outlines starting at the same X may come out in any order.
                temp.Sort(polylineSortComparer);
                // This replaces the previous result rather than appending to it.
                this.barcode_list_of_polygons = temp;
                
                return_value = Gen2ReturnValue.Success;
            }

            return return_value;
        }

        /// <summary>
        /// Stores the center of every set cell, scaled to the barcode size, with Y flipped so that
        /// row 0 lands at the top. An empty array yields an empty list.
        /// </summary>
        public Gen2ReturnValue GenerateListOfCenterPoints(BarcodeType barcode_type, float barcode_size_x, float barcode_size_y, string input_text, bool invert, BarcodePropertiesGS1DataMatrix barcodePropertiesGS1DataMatrix)
        {
            bool[,] barcode_array = new bool[0, 0];
            float barcode_scale_x = 0.0f;
            float barcode_scale_y = 0.0f;

            // The cast maps by numeric value, so BarcodeType has to list the same kinds in the
            // same order as Gen2BarcodeType.
            EncodeStringToArray(input_text, (Gen2BarcodeType)barcode_type, invert, out barcode_array, out barcode_scale_x, out barcode_scale_y, barcodePropertiesGS1DataMatrix);

            //foreach pixel generate the center location
            this.barcode_list_of_center_points = new List<PointF>();

            int x_size = barcode_array.GetLength(0);
            int y_size = barcode_array.GetLength(1);

            for (int x = 0; x < x_size; x++)
            {
                for (int y = 0; y < y_size; y++)
                {
                    if (barcode_array[x, y])
                    {
                        // For example, 10 rows over height 5: row 0 centers at (10 - 0 - 1 + 0.5)
                        // * 0.5 = 4.75, and row 9 at 0.25.
                        this.barcode_list_of_center_points.Add(new PointF(((float)x + 0.5f) * barcode_size_x / (float)x_size, ((float)y_size - y - 1 + 0.5f) * barcode_size_y / (float)y_size));
                    }
                }
            }

            return Gen2ReturnValue.Success;
        }

        #endregion Public_Methods

        #region Private_Methods

        #region Generate_Barcode_Outline

        /// <summary>
        /// Emits boundary segments one unit long for every set cell. Duplicates are expected and
        /// are left for EdgeListsCleanup. The method returns Failure only if an exception is
        /// thrown, which can leave edgeList partly filled.
        /// </summary>
        private Gen2ReturnValue EdgeListBuild(bool[,] consolodatedBooleanArray, List<OneEdge> edgeList)
        {
            Gen2ReturnValue return_value = Gen2ReturnValue.Failure;

            try
            {
                int lowestX = 0;
                int lowestY = 0;
                int highestX = consolodatedBooleanArray.GetLength(0) - 1;
                int highestY = consolodatedBooleanArray.GetLength(1) - 1;

                for (int x = 0; x <= highestX; x++)
                {
                    for (int y = 0; y <= highestY; y++)
                    {
                        if (consolodatedBooleanArray[x, y])
                        {
                            // The edges are placed at the ends of this cell's horizontal and
                            // vertical runs of set cells, not around the cell itself. So every
                            // cell in a run emits the same boundary segment. For example, cells 2
                            // and 3 set in one row both give a left edge at x 2 and a right edge
                            // at x 4. Array y grows downward, so Top has the smaller y.
                            int xLeft = x;
                            int yTop = y;
                            int xRight = x + 1;
                            int yBottom = y + 1;

                            while ((xLeft > lowestX) && consolodatedBooleanArray[xLeft - 1, y])
                            {
                                xLeft--;
                            }

                            while ((xRight <= highestX) && consolodatedBooleanArray[xRight, y])
                            {
                                xRight++;
                            }

                            while ((yTop > lowestY) && consolodatedBooleanArray[x, yTop - 1])
                            {
                                yTop--;
                            }

                            while ((yBottom <= highestY) && consolodatedBooleanArray[x, yBottom])
                            {
                                yBottom++;
                            }

                            edgeList.Add(new OneEdge(xLeft, y, xLeft, y + 1, OneEdge.EdgeSide.Left));
                            edgeList.Add(new OneEdge(xRight, y, xRight, y + 1, OneEdge.EdgeSide.Right));
                            edgeList.Add(new OneEdge(x, yTop, x + 1, yTop, OneEdge.EdgeSide.Top));
                            edgeList.Add(new OneEdge(x, yBottom, x + 1, yBottom, OneEdge.EdgeSide.Bottom));
                        }
                    }
                }

                return_value = Gen2ReturnValue.Success;
            }
            catch
            {
            }

            return return_value;
        }

        /// <summary>
        /// Removes every later edge that covers the same segment as an earlier one, in either
        /// direction, and keeps the first. The cost is quadratic in the number of edges.
        /// </summary>
        private Gen2ReturnValue EdgeListsCleanup(
           List<OneEdge> edgeList)
        {
            Gen2ReturnValue return_value = Gen2ReturnValue.Failure;

            try
            {
                for (int o = 0; o < edgeList.Count - 1; o++)
                {
                    for (int d = o + 1; d < edgeList.Count; d++)
                    {
                        if (edgeList[o].IsDuplicate(edgeList[d]))
                        {
                            edgeList.RemoveAt(d);
                            // Step back so the element that shifted into slot d is also tested.
                            d--;
                        }
                    }
                }

                return_value = Gen2ReturnValue.Success;
            }

            catch
            {
            }

            return return_value;
        }

        /// <summary>
        /// Merges consecutive same-side edges in each loop by moving the surviving edge's end to
        /// the absorbed edge's end. This relies on the directed order from EdgeListsSort. The last
        /// and first edges of a loop are never merged, so a loop that starts partway along a run
        /// keeps that run in two pieces.
        /// </summary>
        private Gen2ReturnValue EdgeListsConsolodate(
            List<List<OneEdge>> edgeListOfLists)
        {
            Gen2ReturnValue return_value = Gen2ReturnValue.Failure;

            try
            {
                foreach (List<OneEdge> edgeList in edgeListOfLists)
                {
                    OneEdge prev_edge = edgeList[0];

                    int i = 1;

                    while (i < edgeList.Count)
                    {
                        //Does this Edge and the next edge run the same direction?
                        if (prev_edge.Side == edgeList[i].Side)
                        {
                            //Do the edges run leftright or topbottom?
                            switch (prev_edge.Side)
                            {
                                case OneEdge.EdgeSide.Top:
                                case OneEdge.EdgeSide.Bottom:
                                    // Same side means same line, so only the far X changes; Y0
                                    // already equals Y1.
                                    prev_edge.X1 = edgeList[i].X1;
                                    break;
                                case OneEdge.EdgeSide.Left:
                                case OneEdge.EdgeSide.Right:
                                    prev_edge.Y1 = edgeList[i].Y1;
                                    break;
                            }
                            edgeList.RemoveAt(i);
                        }
                        else
                        {
                            prev_edge = edgeList[i];
                            i++;
                        }
                    }
                }

                return_value = Gen2ReturnValue.Success;
            }

            catch
            {
            }

            return return_value;
        }

        /// <summary>
        /// Chains the edges into loops. Each loop starts at the first remaining edge and then keeps
        /// taking an edge whose start or end meets the current end. edgeList is consumed, so it is
        /// empty on return unless an exception occurred.
        /// </summary>
        private Gen2ReturnValue EdgeListsSort(
            List<OneEdge> edgeList,
            List<List<OneEdge>> edgeListOfLists)
        {
            // This function takes a list of One Edges
            // and creates a series of edge lists
            // representing adjacent edges.

            Gen2ReturnValue return_value = Gen2ReturnValue.Failure;

            OneEdge previous_edge = null;

            edgeListOfLists.Clear();

            //Go through the entire collection of edges
            try
            {
                //while edges remain in not-yet-sorted list"
                while (edgeList.Count > 0)
                {
                    //If this is the first edge in the list or the first edge after a break
                    if (previous_edge == null)
                    {
                        //Initialize previous edge as edge[0]
                        previous_edge = edgeList[0];

                        //Remove edge[0] from th enot-yet-sorted list
                        edgeList.RemoveAt(0);

                        //The edges will go through the test by first tick across the "top"
                        //edges, down the "right" edges, across the "bottom" edges and
                        //up the "Left" edges.

                        //The code below gaurantees the order of edges to be 
                        //tick right on a top, tick down on a right,
                        //tick left on a bottom, and tick up on a left,

                        switch (previous_edge.Side)
                        {
                            // With y growing downward, this start order walks each loop clockwise
                            // when row 0 is drawn at the top.
                            case OneEdge.EdgeSide.Top:
                                //Put the points in order so that X0 < X1
                                if (previous_edge.X0 > previous_edge.X1)
                                {
                                    previous_edge.Reverse();
                                }
                                break;
                            case OneEdge.EdgeSide.Bottom:
                                //Put the points in order so that X0 > X1
                                if (previous_edge.X0 < previous_edge.X1)
                                {
                                    previous_edge.Reverse();
                                }
                                break;
                            case OneEdge.EdgeSide.Left:
                                //Put the points in order so that Y0 > Y1
                                if (previous_edge.Y0 < previous_edge.Y1)
                                {
                                    previous_edge.Reverse();
                                }
                                break;
                            case OneEdge.EdgeSide.Right:
                                //Put the points in order so that Y0 < Y1
                                if (previous_edge.Y0 > previous_edge.Y1)
                                {
                                    previous_edge.Reverse();
                                }
                                break;
                        }

                        //Add a new (empty) list to the list
                        //of sorted edges

                        edgeListOfLists.Add(new List<OneEdge>());

                        //Add the current edge to th e list of
                        //sorted edges

                        edgeListOfLists[edgeListOfLists.Count - 1].Add(previous_edge);
                    }

                    //Get the last edge added to th elist of
                    //sorted edges
                    OneEdge lastEdge = edgeListOfLists[edgeListOfLists.Count - 1][edgeListOfLists[edgeListOfLists.Count - 1].Count - 1];

                    //Look for the next edge that connects to it
                    OneEdge bestEdge = null;
                    bool mustReverse = false;

                    foreach (OneEdge edge in edgeList)
                    {
                        if (lastEdge.ConnectsWith(edge, out mustReverse))
                        {
                            //Put the edge points in the appropriate order
                            if (mustReverse)
                            {
                                // The candidate is flipped in place before it is chosen. A
                                // matching edge that loses stays flipped in edgeList.
                                edge.Reverse();
                            }

                            //If the found edge has the sme side as the last edge
                            //then it's a perfect match, so the best edge is found
                            if (edge.Side == lastEdge.Side)
                            {
                                // A collinear continuation ends the search at once, because this
                                // break leaves the foreach. The breaks inside the switch below
                                // only leave the switch, and the scan goes on.
                                bestEdge = edge;
                                break;
                            }
                            else
                                //found is not the same side as the last edge
                                switch (lastEdge.Side)
                            {
                                // More than one candidate only appears where set cells touch at a
                                // corner. This preference decides which way the walk turns there.
                                case OneEdge.EdgeSide.Top:
                                    //If the last edge runs left to right we need to turn right
                                    if (lastEdge.X0 < lastEdge.X1)
                                    {
                                        //If the found edge doesn't branch to the right and there's already
                                        //a possible turn, skip it to continue search of a right turn.
                                        if (edge.Side != OneEdge.EdgeSide.Right && bestEdge != null)
                                        {
                                            // This leaves the switch only. The scan continues, and
                                            // bestEdge keeps the earlier candidate.
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        //The last edge runs right to left so look for a left side
                                        if (edge.Side != OneEdge.EdgeSide.Left && bestEdge != null)
                                        {
                                            break;
                                        }
                                    }
                                    //If the code is here, the found edge is the preferred branch or is the first such edge found.
                                    bestEdge = edge;
                                    break;
                                case OneEdge.EdgeSide.Bottom:
                                    //If the last edge runs right to left, look for a left side
                                    if (lastEdge.X0 > lastEdge.X1)
                                    {
                                        //If the found edge doesn't branch to the left and there's already
                                        //a possible turn, skip it to continue search of a left side.
                                        if (edge.Side != OneEdge.EdgeSide.Left && bestEdge != null)
                                        {
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        //The last edge runs left to right so look for a right side
                                        if (edge.Side != OneEdge.EdgeSide.Right && bestEdge != null)
                                        {
                                            break;
                                        }
                                    }
                                    //If the code is here, the found edge is the preferred branch or is the first such edge found.
                                    bestEdge = edge;
                                    break;
                                case OneEdge.EdgeSide.Left:
                                    //If the last edge runs with increasing Y, prefer a bottom edge
                                    if (lastEdge.Y0 < lastEdge.Y1)
                                    {
                                        //If the found edge is a bottom edge or no edge
                                        //was found yet, use this edge
                                        if (edge.Side == OneEdge.EdgeSide.Bottom || bestEdge == null)
                                        {
                                            bestEdge = edge;
                                        }
                                    }
                                    else
                                    {
                                        //If the found edge is a top edge or no edge
                                        //was found yet, use this edge
                                        if (edge.Side == OneEdge.EdgeSide.Top || bestEdge == null)
                                        {
                                            bestEdge = edge;
                                        }
                                    }
                                    break;
                                case OneEdge.EdgeSide.Right:
                                    //If the last edge runs with increasing Y, prefer a bottom edge
                                    if (lastEdge.Y0 < lastEdge.Y1)
                                    {
                                        //If the found edge is a bottom edge or no edge
                                        //was found yet, use this edge
                                        if (edge.Side == OneEdge.EdgeSide.Bottom || bestEdge == null)
                                        {
                                            bestEdge = edge;
                                        }
                                    }
                                    else
                                    {
                                        //If the found edge is a top edge or no edge
                                        //was found yet, use this edge
                                        if (edge.Side == OneEdge.EdgeSide.Top || bestEdge == null)
                                        {
                                            bestEdge = edge;
                                        }
                                    }
                                    break;
                            }
                        }
                    }

                    //If an edge was found
                    if (bestEdge != null)
                    {
                        //Add it to the most recently added edge list
                        edgeListOfLists[edgeListOfLists.Count - 1].Add(bestEdge);

                        //Remove it from the not-yet-sorted list
                        edgeList.Remove(bestEdge);
                    }
                    else
                    { //The closed polyline is done
                        //complete the loop in prepartion to starting the next loop
                        lastEdge.ConnectsWith(previous_edge, out mustReverse);
                        // The next pass starts a fresh loop from the first remaining edge.
                        previous_edge = null;
                    }
                }

                return_value = Gen2ReturnValue.Success;
            }
                
            catch
            {
            }

            return return_value;
        }

        /// <summary>
        /// A loop of N edges becomes N+1 points: the first start point plus every end point. For a
        /// closed loop the last point repeats the first; for example, a lone cell gives 4 edges and
        /// 5 points.
        /// </summary>
        private Gen2ReturnValue EdgeListsToPolylines(
            List<List<OneEdge>> edgeListOfLists,
            List<PointF[]> polyLineList)
        {
            Gen2ReturnValue return_value = Gen2ReturnValue.Failure;

            try
            {
                foreach (List<OneEdge> edgeList in edgeListOfLists)
                {
                    PointF[] pointArray = new PointF[edgeList.Count + 1];

                    pointArray[0] = new PointF((float)edgeList[0].X0, (float)edgeList[0].Y0);

                    int count = 0;
                    foreach (OneEdge edge in edgeList)
                    {
                        count++;
                        pointArray[count] = new PointF((float)edge.X1, (float)edge.Y1);
                    }

                    polyLineList.Add(pointArray);
                }

                return_value = Gen2ReturnValue.Success;
            }
            catch
            {
            }

            return return_value;

        }

        #endregion Generate_Barcode_Outline

        /// <summary>
        /// The steps must run in this order. Cleanup has to come before sorting so each boundary
        /// segment is walked only once. Consolidation needs the directed, ordered chains that the
        /// sort produces.
        /// </summary>
        private Gen2ReturnValue EncodeStringToBarcode(BarcodeType barcode_type, string input_text, bool invert, List<PointF[]> polyLineList, out float barcode_scale_x, out float barcode_scale_y, BarcodePropertiesGS1DataMatrix barcodePropertiesGS1DataMatrix)
        {
            bool[,] barcode_array = new bool[0, 0];

            // The cast maps by numeric value, so BarcodeType has to match the order of
            // Gen2BarcodeType.
            EncodeStringToArray(input_text, (Gen2BarcodeType)barcode_type, invert, out barcode_array, out barcode_scale_x, out barcode_scale_y, barcodePropertiesGS1DataMatrix);

            //The OneEdge class represents a single edge with two points from the Barcode Encoded Array
            List<OneEdge> edgeList = new List<OneEdge>();

            //This list keeps OneEdges connected end to end.
            List<List<OneEdge>> edgeListOfLists = new List<List<OneEdge>>();

            //For each cell in the barcode_array which is set to true,
            // create an edge on each side of the cell and add the edge to 
            // the edgeList.
            EdgeListBuild(barcode_array, edgeList);

            //Remove edge pairs that are collinear and overlap each other
            EdgeListsCleanup(edgeList);

            //Sort all edges in the edgeList into lists of edges divided
            //by disconenctions between adjacent edges.  A connection
            //between adjacent edges indicates a ployline representing
            //an enclsoed region in the barcode_array.
            EdgeListsSort(edgeList, edgeListOfLists);

            //Go through each list of edges and combine adjacent colinear edges
            //into a single edge.
            EdgeListsConsolodate(edgeListOfLists);

            //For each list of edges, build a polyline of the ends of the edges
            //and add the polylines to the polyLineList
            EdgeListsToPolylines(edgeListOfLists, polyLineList);

            return Gen2ReturnValue.Success;
        }

        #region Handle_Barcodes

        /// <summary>
        /// Values outside the enum fall back to DATA_MATRIX.
        /// </summary>
        private ZXing.BarcodeFormat BarcodeTypeToZXing(Gen2BarcodeType barcode_type)
        {
            switch (barcode_type)
                {
                    case Gen2BarcodeType.QRCode:
                        return ZXing.BarcodeFormat.QR_CODE;
                    case Gen2BarcodeType.Code39:
                        return ZXing.BarcodeFormat.CODE_39;
                    case Gen2BarcodeType.Code128:
                        return ZXing.BarcodeFormat.CODE_128;
                    case Gen2BarcodeType.DataMatrix:
                        return ZXing.BarcodeFormat.DATA_MATRIX;
                }

                return ZXing.BarcodeFormat.DATA_MATRIX;
        }

        /// <summary>
        /// Both the normal and the inverted arrays are always built, because the inverted scale of
        /// non-DataMatrix codes is the ratio of their set-cell extents. The scale is 1 when not
        /// inverted. For an inverted DataMatrix it is the module count per axis, which the caller
        /// uses as a divisor.
        /// </summary>
        private Gen2ReturnValue EncodeStringToArray(string text, Gen2BarcodeType barcode_type, bool invert, out bool[,] barcode_array, out float barcode_scale_x, out float barcode_scale_y, BarcodePropertiesGS1DataMatrix barcodePropertiesGS1DataMatrix)
        {
            Gen2ReturnValue return_value = Gen2ReturnValue.Success;

            bool[,] normal_barcode_array = new bool[0, 0];

            bool[,] inverted_barcode_array = new bool[0, 0];

            barcode_array = normal_barcode_array;
            barcode_scale_x = 0.0f;
            barcode_scale_y = 0.0f;

            return_value = EncodeStringToArrayGuts(text, barcode_type, false, out normal_barcode_array, barcodePropertiesGS1DataMatrix);

            if (return_value != Gen2ReturnValue.Success) return return_value;

            return_value = EncodeStringToArrayGuts(text, barcode_type, true, out inverted_barcode_array, barcodePropertiesGS1DataMatrix);

            if (return_value != Gen2ReturnValue.Success) return return_value;

            barcode_array = (invert ? inverted_barcode_array : normal_barcode_array);

            //typical barcode generation results in the barcode being two pixels smaller relative to it's bounding box so recalc any scaling to compensate
            if (invert)
            {
                if (barcode_type == Gen2BarcodeType.DataMatrix)
                {
                    barcode_scale_x = barcode_array.GetLength(0);
                    barcode_scale_y = barcode_array.GetLength(1);
                }
                else
                {
                    int normal_array_minX = Int32.MaxValue;
                    int normal_array_maxX = Int32.MinValue;
                    int normal_array_minY = Int32.MaxValue;
                    int normal_array_maxY = Int32.MinValue;

                    int inverted_array_minX = Int32.MaxValue;
                    int inverted_array_maxX = Int32.MinValue;
                    int inverted_array_minY = Int32.MaxValue;
                    int inverted_array_maxY = Int32.MinValue;

                    for (int i = 0; i < normal_barcode_array.GetLength(0); i++)
                    {
                        for (int j = 0; j < normal_barcode_array.GetLength(1); j++)
                        {
                            if (normal_barcode_array[i, j])
                            {
                                if (i < normal_array_minX) normal_array_minX = i;
                                if (i > normal_array_maxX) normal_array_maxX = i;
                                if (j < normal_array_minY) normal_array_minY = j;
                                if (j > normal_array_maxY) normal_array_maxY = j;

                            }
                        }
                    }

                    for (int i = 0; i < inverted_barcode_array.GetLength(0); i++)
                    {
                        for (int j = 0; j < inverted_barcode_array.GetLength(1); j++)
                        {
                            if (inverted_barcode_array[i, j])
                            {
                                if (i < inverted_array_minX) inverted_array_minX = i;
                                if (i > inverted_array_maxX) inverted_array_maxX = i;
                                if (j < inverted_array_minY) inverted_array_minY = j;
                                if (j > inverted_array_maxY) inverted_array_maxY = j;

                            }
                        }
                    }

                    // For example, inverted cells spanning 0..99 and normal cells spanning 0..90
                    // give 99 / 90 = 1.1.
                    barcode_scale_x = ((float)inverted_array_maxX - (float)inverted_array_minX)
                                   / ((float)normal_array_maxX - (float)normal_array_minX);

                    // If the normal array has a zero Y extent, 1 is forced to avoid dividing by
                    // zero.
                    if (normal_array_maxY == normal_array_minY)
                        barcode_scale_y = 1.0f;
                    else
                        barcode_scale_y = ((float)inverted_array_maxY - (float)inverted_array_minY)
                                       / ((float)normal_array_maxY - (float)normal_array_minY);
                }
            }
            else
            {
                barcode_scale_x = 1.0f;
                barcode_scale_y = 1.0f;
            }

            return Gen2ReturnValue.Success;
        }

        /// <summary>
        /// Expects text to be two leading characters, then 13 digits, then any remainder. It
        /// returns the text with the computed check digit inserted after the 13 digits, so the
        /// result is one character longer. Text under 15 characters throws
        /// GTINCheckDigitInsertionExceptionLengthTooSmall; text under 2 characters throws the
        /// generic wrapper.
        /// </summary>
        private string InsertGTINCheckDigit(string text)
        {
            string newText = string.Empty;
            try
            {
                int[] gtinArray = new int[MaxGTINCharacters];
                string preGtinData = text.Substring(0, GTINOffset);
                string GTIN = string.Empty;
                try
                {
                    GTIN = text.Substring(GTINOffset, PELVITIX_GTIN_LENGTH_WITHOUT_CHECKDIGIT);
                }
                catch(Exception e)
                {
                    throw new GTINCheckDigitInsertionExceptionLengthTooSmall("GTIN length too small", e);
                }
                // MaxGTINCharacters - 3 is 15, which equals GTINOffset + 13. This takes everything
                // after the digits read, and it is empty when text is exactly 15 characters long.
                string postGtinData = text.Substring(Barcode.MaxGTINCharacters - 3);
                int index = 0;
                // Digits are stored right to left, so index 0 is the rightmost digit. Slots past
                // 13 stay zero and add nothing to the sum.
                for (int i = GTIN.Length - 1; i >= 0; i--)
                {
                    char character = GTIN[i];
                    // Only '0' to '9' are accepted. The position reported is the index within the
                    // 13 digits, not within text.
                    if (character < (char)48 || character > (char)57)
                    {
                        throw new GTINCheckDigitInsertionExceptionCharacterOutOfRange(String.Format("GTIN ({0}) character out of range at position {1}", GTIN, i), GTIN, character, i);
                    }
                    gtinArray[index++] = character - (char)48;
                }
                int sum = 0;
                index = 0;

                for (; index < MaxGTINCharacters; index++)
                {
                    // Weights alternate 3, 1, starting from the rightmost digit. For example, the
                    // 13 digits 0000000000001 give a sum of 3, so the check digit is 10 - 3 = 7.
                    sum += gtinArray[index] * ((index % 2 == 0) ? 3 : 1);
                }

                int checkDigit = ((sum % 10));

                // A sum that is a multiple of 10 gives check digit 0, not 10.
                if (checkDigit != 0)
                {
                    checkDigit = 10 - checkDigit;
                }

                char checkDigitCharacter = ((char)(((int)'0') + checkDigit));

                newText = new StringBuilder(preGtinData).Append(GTIN).Append(checkDigitCharacter).Append(postGtinData).ToString();
            }
            catch(GTINCheckDigitInsertionException)
            {
                // Exceptions already of this type pass through unchanged; any other failure is
                // wrapped below.
                throw;
            }
            catch(Exception e)
            {
                throw new GTINCheckDigitInsertionException("Exception caught inserting GTIN into ECC200 GS1 Format Barcode", e);
            }
            return newText;
        }

        /// <summary>
        /// Encodes text and copies the symbol into barcode_array, indexed [column, row] with row 0
        /// at the top, after stripping the blank margin. It also sets EncodedColumns and
        /// EncodedRows.
        /// </summary>
        private Gen2ReturnValue EncodeStringToArrayGuts(string text, Gen2BarcodeType barcode_type, bool invert, out bool[,] barcode_array, BarcodePropertiesGS1DataMatrix barcodePropertiesGS1DataMatrix)
        {
            Dictionary<ZXing.EncodeHintType, object> hints = new Dictionary<EncodeHintType, object>();

            // We should insert the calculated check digit prior to encoding
            if(barcodePropertiesGS1DataMatrix?.IsGS1Format == true && barcodePropertiesGS1DataMatrix?.IsCalculateGTINCheckDigit == true)
            {
                text = InsertGTINCheckDigit(text);
            }

            // A null properties object leaves out every GS1 and size hint, so only FORCE_SQUARE
            // applies.
            if(barcodePropertiesGS1DataMatrix?.IsGS1Format == true)
            {
                hints.Add(EncodeHintType.GS1_FORMAT, true);
            }

            if(barcodePropertiesGS1DataMatrix?.IsEnableFormatSelection == true)
            {
                Dimension dimension = new Dimension(barcodePropertiesGS1DataMatrix.BarcodeSymbolColumns, barcodePropertiesGS1DataMatrix.BarcodeSymbolRows);
                // Equal MIN_SIZE and MAX_SIZE pin the symbol to exactly the chosen columns and
                // rows.
                hints.Add(EncodeHintType.MIN_SIZE, dimension);
                hints.Add(EncodeHintType.MAX_SIZE, dimension);
            }
            else //Use previous default shape hint to force a data matrix with only straight lines
            {
                hints.Add(ZXing.EncodeHintType.DATA_MATRIX_SHAPE, SymbolShapeHint.FORCE_SQUARE);
            }

            ZXing.BarcodeFormat barcode_format = BarcodeTypeToZXing(barcode_type);

            // Width and height of 1 let the writer use its own minimum size, so each matrix cell
            // is one module.
            BitMatrix bitMatrix = new MultiFormatWriter().encode(text, barcode_format, 1, 1, hints);

            int perimeterWidth = 0;

            // Counts the blank rows from the top and uses that count as the margin on all four
            // sides.
            for (int i = 0; i < bitMatrix.Height; i++)
            {
                bool lastModuleWhite = true;

                ZXing.Common.BitArray bitArrayTemp = new ZXing.Common.BitArray(bitMatrix.Width);
                ZXing.Common.BitArray rowVals = bitMatrix.getRow(i, bitArrayTemp);

                for (int j = 0; j < bitMatrix.Width; j++)
                {
                    if (rowVals[j])
                    {
                        lastModuleWhite = false;
                        break;
                    }
                }

                if (!lastModuleWhite) break;

                perimeterWidth++;
            }
            // For example, a 24 by 24 matrix with 2 blank top rows gives 20 by 20. If every row is
            // blank, the sizes go negative and the allocation below throws.
            this.EncodedColumns = bitMatrix.Width - (2 * perimeterWidth);
            this.EncodedRows = bitMatrix.Height - (2 * perimeterWidth);

            barcode_array = new bool[EncodedColumns, EncodedRows];

            for (int yInPdfRow = 0; yInPdfRow < bitMatrix.Height; yInPdfRow++)
            {
                ZXing.Common.BitArray bitArrayTemp = new ZXing.Common.BitArray(bitMatrix.Width);
                ZXing.Common.BitArray rowVals = bitMatrix.getRow(yInPdfRow, bitArrayTemp);

                for (int xInPdfRow = 0; xInPdfRow < rowVals.Size; xInPdfRow++)
                {
                    bool bitColor = rowVals[xInPdfRow];

                    // Inversion happens before cropping, so the stripped margin never appears in
                    // the inverted array.
                    if (invert)
                        bitColor = !bitColor;

                    if ((yInPdfRow >= perimeterWidth) && (yInPdfRow < (bitMatrix.Height - perimeterWidth))
                        && (xInPdfRow >= perimeterWidth) && (xInPdfRow < (bitMatrix.Width - perimeterWidth)))
                    {
                        barcode_array[xInPdfRow - perimeterWidth, yInPdfRow - perimeterWidth] = bitColor;
                    }
                }
            }


            return Gen2ReturnValue.Success;
        }

        #endregion Handle_Barcodes

        #endregion Private_Methods

        #region PolylineSortComparer

        private class PolylineSortComparer : IComparer<PointF[]>
        {
            public int Compare(PointF[] a, PointF[] b)
            {
                float x = a[0].X;
                float y = b[0].X;

                return x.CompareTo(y);
            }

        }

        #endregion PolylineSortComparer

        #region OneEdge_Class

        /// <summary>
        /// One axis-aligned segment of a cell boundary in array coordinates. Sorting and merging
        /// change the fields in place, so the instance held in a loop list is the same object that
        /// was in edgeList.
        /// </summary>
        private class OneEdge
        {
            #region Public_Properties

            public EdgeSide Side;
            public int X0;
            public int X1;
            public int Y0;
            public int Y1;

            #endregion Public_Properties

            #region Constructors

            public OneEdge(int x0, int y0, int x1, int y1, EdgeSide side)
            {
                X0 = x0; Y0 = y0;
                X1 = x1; Y1 = y1;
                Side = side;
            }

            #endregion Constructors

            #region Public_Methods

            /// <summary>
            /// Only this edge's end is tested. Meeting the other edge's end sets mustReverse, so
            /// the caller flips it to start here; meeting its start needs no flip.
            /// </summary>
            public bool ConnectsWith(OneEdge otherEdge, out bool mustReverse)
            {
                mustReverse = false;

                if ((X1 == otherEdge.X1) && (Y1 == otherEdge.Y1))
                {
                    mustReverse = true;
                    return true;
                }

                else if ((X1 == otherEdge.X0) && (Y1 == otherEdge.Y0))
                {
                    return true;
                }

                return false;
            }

            /// <summary>
            /// True for the same segment in either direction; Side is not compared.
            /// </summary>
            public bool IsDuplicate(OneEdge otherEdge)
            {
                //Check whether the edges overlap and run the same way.
                if (
                    (this.X0 == otherEdge.X0)
                 && (this.Y0 == otherEdge.Y0)
                 && (this.X1 == otherEdge.X1)
                 && (this.Y1 == otherEdge.Y1)
                    )
                    return true;

                //Check whether the edges overlap and run opposite ways.
                else if (
                    (this.X0 == otherEdge.X1)
                 && (this.Y0 == otherEdge.Y1)
                 && (this.X1 == otherEdge.X0)
                 && (this.Y1 == otherEdge.Y0)
                    )
                    return true;

                return false;
            }

            /// <summary>
            /// Swaps the endpoints and leaves Side unchanged.
            /// </summary>
            public void Reverse()
            {
                int temp = 0;

                temp = X0;
                X0 = X1;
                X1 = temp;

                temp = Y0;
                Y0 = Y1;
                Y1 = temp;
            }

            #endregion Public_Methods

            #region EdgeSide_Enum

            public enum EdgeSide
            {
                Top,
                Bottom,
                Left,
                Right
            }

            #endregion EdgeSide_Enum
        }
        #endregion OneEdge_Class
    }
}
