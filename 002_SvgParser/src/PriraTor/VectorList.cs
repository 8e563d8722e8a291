/*
 * Builds and edits an ordered list of 3D line segments (Vector objects with Start and End points)
 * taken from many sources: barcodes, simple shapes, curves, text, DXF, SVG, HPGL, plane sections
 * of STL or IGES models, hatch fills and projections onto a mesh. Most constructors turn a
 * PointList into segments with ToListOfVectors, or turn arrays of 2D points into consecutive
 * segments with ToVectorList. Shift, Rotate and Scale then edit the coordinates in place. Rotate
 * and Scale do this by copying them into a flat float array that ScanPack transforms, then writing
 * the array back. Sorting, welding and finding closed outlines all chain segments with
 * GetFirstShape and AlmostEqual, using a tolerance of one millionth of the bounding diagonal.
 */
using devDept.Eyeshot;
using devDept.Eyeshot.Entities;
using devDept.Eyeshot.Translators;
using devDept.Geometry;
using devDept.Graphics;
using PriraTor.SvgParser;
using ScanPackHelper;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace PriraTor
{
    /// <summary>
    /// Inherits from Support, which supplies the helpers used throughout: ToListOfVectors,
    /// ToListOfPoints, AlmostEqual, MinMax, RunProcess, ReadDxf, ProjectOntoMesh, the ScanPack
    /// transform builders and the support and data folder paths.
    /// </summary>
    public class VectorList : Support
    {
        /// <summary>
        /// The working list of segments. It is public and many methods write coordinates through
        /// the stored Vector references (Shift, ExtendFirst, ExtendLast, SplitFirstAndRotateOrder,
        /// the float-array write-back), so anyone holding one of these Vector objects sees those
        /// edits.
        /// </summary>
        public List<Vector> vectors = new List<Vector>(); 
        /// <summary>
        /// Set only by the BarcodeProperties constructor; for every other source it stays null, and
        /// the two Encoded properties then report zero.
        /// </summary>
        private Barcode markBarcode;
        /// <summary>
        /// Counts the endpoint comparisons made by VectorIsWellConnected; RemoveAnyUnclosedShapes
        /// resets it to zero before each run.
        /// </summary>
        private int checks;

        /// <summary>
        /// The null-conditional plus ?? turns a missing barcode into 0 rather than an exception.
        /// </summary>
        public int EncodedColumns => markBarcode?.EncodedColumns ?? 0;
        public int EncodedRows => markBarcode?.EncodedRows ?? 0;
        /// <summary>
        /// Collects every Start and End point into a PointList through ToListOfPoints and returns
        /// that PointList's Center. Shift, WrapCircle and the barcode, DXF, HPGL and text
        /// constructors use it to recentre the list.
        /// </summary>
        public Point Center
        {
            get {

                Point pt = new Point();
                try
                {
                    PointList pl = new PointList(ToListOfPoints(this));
                    pt = pl.Center;
                }
                catch (Exception ex)
                {
                    // The rethrown LibraryException carries only the original message text, not
                    // the inner exception. Most members in this class follow the same pattern; the
                    // barcode constructor is the one that also passes the inner exception.
                    throw new LibraryException(string.Format("VectorList.Center error:\n{0}", ex.Message));
                }
                return pt;
            }
        }
        /// <summary>
        /// Returns the cross product of the first segment reversed (Start minus End) and the second
        /// segment (End minus Start), as a Vector from the origin. It is not normalised. Example:
        /// v0 from (1,0,0) to (0,0,0) gives a=(1,0,0), and v1 from (0,0,0) to (0,1,0) gives
        /// b=(0,1,0). The components y1*z2−z1*y2, z1*x2−x1*z2 and x1*y2−y1*x2 then give (0,0,1).
        /// </summary>
        public Vector Normal
        {
            get
            {
                // Fewer than two segments leaves no pair to cross, so a default Vector is
                // returned.
                if (vectors.Count > 1)
                {
                    Vector v0 = vectors.ElementAt(0);
                    Vector v1 = vectors.ElementAt(1);
                    float x1 = v0.Start.X - v0.End.X;
                    float x2 = v1.End.X - v1.Start.X;
                    float y1 = v0.Start.Y - v0.End.Y;
                    float y2 = v1.End.Y - v1.Start.Y;
                    float z1 = v0.Start.Z - v0.End.Z;
                    float z2 = v1.End.Z - v1.Start.Z;

                    return new Vector(new Point(0, 0, 0), new Point(y1 * z2 - z1 * y2, z1 * x2 - x1 * z2, x1 * y2 - y1 * x2));
                }
                else return new Vector();
            }
        }

        public int Count => vectors.Count;
        
        public VectorList()
        {
            vectors = new List<Vector>();
        }
        /// <summary>
        /// Stores a Clone of the argument rather than the caller's instance, as do the VectorList
        /// and List&lt;Vector&gt; copy constructors below and both Append overloads.
        /// </summary>
        public VectorList(Vector Vector)
        {
            vectors = new List<Vector>();
            vectors.Add((Vector)Vector.Clone());            
        }
        public VectorList(VectorList vectorlist)
        {
            vectors = new List<Vector>();
            for (int i = 0; i < vectorlist.vectors.Count; i++)
            {
                vectors.Add((Vector)vectorlist.vectors[i].Clone());
            }
        }        
        public VectorList(List<Vector> list_of_vectors)
        {
            vectors = new List<Vector>();
            foreach (Vector v in list_of_vectors)
            {
                vectors.Add((Vector)v.Clone());
            }
        }

        /// <summary>
        /// Generates the barcode polygons, converts each polygon's consecutive points to segments,
        /// then moves the shape so its Center lands on (ShiftX, ShiftY, 0). Example: a Center of
        /// (5,5,0) with ShiftX=1 and ShiftY=0 gives Shift(−4,−5,0), which puts the Center at
        /// (1,0,0).
        /// </summary>
        public VectorList(BarcodeProperties barcode)
        {
            try
            {
                markBarcode = new Barcode();
                markBarcode.GenerateListOfPolygons(barcode.Type, barcode.SizeX, barcode.SizeY, barcode.SerialNumber, barcode.Invert, out float ShiftX, out float ShiftY, barcode.BarcodePropertiesGS1DataMatrix);
                // Replaces vectors entirely with the segments of
                // markBarcode.barcode_list_of_polygons, all at z=0.
                ToVectorList(ref markBarcode.barcode_list_of_polygons);
                Point cen = Center;
                Shift(-cen.X + ShiftX, -cen.Y + ShiftY, -cen.Z);
            }
            catch (Exception ex)
            {
                throw new LibraryException(string.Format("VectorList(BarcodeProperties) error:\n{0}", ex.Message), ex);
            }
        }
        public VectorList(SlotProperties Slot)
        {
            try
            {
                // ToListOfVectors is called with true for the outline sources (slot, arc slot,
                // box, ellipse, polygon, diagonal) and with false for arcs, Béziers, lines and
                // spirals.
                vectors = ToListOfVectors(new PointList(Slot), true);
            }
            catch (Exception ex)
            {
                throw new LibraryException(string.Format("VectorList(SlotProperties) error:\n{0}", ex.Message));
            }
        }
        public VectorList(ArcSlotProperties arcSlot)
        {
            try
            {
                vectors = ToListOfVectors(new PointList(arcSlot), true);
            }
            catch (Exception ex)
            {
                throw new LibraryException(string.Format("VectorList(ArcSlotProperties) error:\n{0}", ex.Message));
            }
        }
        /// <summary>
        /// Builds the box outline like the other closed shapes and then traces it backwards. The
        /// list order is reversed and each segment's Start and End are swapped, the same steps
        /// ReverseOrder performs. Example: A→B, B→C becomes C→B, B→A.
        /// </summary>
        public VectorList(BoxProperties box)
        {
            try
            {
                vectors = ToListOfVectors(new PointList(box), true);
                vectors.Reverse();
                List<Vector> re_vec = new List<Vector>();
                for (int i = 0; i < vectors.Count; ++i)
                {
                    Point p1 = new Point(vectors.ElementAt(i).Start.X, vectors.ElementAt(i).Start.Y, vectors.ElementAt(i).Start.Z);
                    Point p2 = new Point(vectors.ElementAt(i).End.X, vectors.ElementAt(i).End.Y, vectors.ElementAt(i).End.Z);

                    // Each reversed segment is a new Vector built from fresh Point copies with the
                    // ends swapped (p2 as Start, p1 as End).
                    re_vec.Add(new Vector(p2, p1));
                }
                vectors = re_vec;
            }
            catch (Exception ex)
            {
                throw new LibraryException(string.Format("VectorList(BoxProperties) error:\n{0}", ex.Message));
            }
        }
        public VectorList(ArcProperties arc)
        {
            try { vectors = ToListOfVectors(new PointList(arc), false); }
            catch (Exception ex) { throw new LibraryException(string.Format("VectorList(ArcProperties) error:\n{0}", ex.Message)); }
        }
        public VectorList(BezierProperties bezier)
        {
            try { vectors = ToListOfVectors(new PointList(bezier), false); }
            catch (Exception ex) { throw new LibraryException(string.Format("VectorList(BezierProperties) error:\n{0}", ex.Message)); }
        }
        public VectorList(CubicBezierProperties bezier)
        {
            try { vectors = ToListOfVectors(new PointList(bezier), false); }
            catch (Exception ex) { throw new LibraryException(string.Format("VectorList(CubicBezierProperties) error:\n{0}", ex.Message)); }
        }
        public VectorList(EllipseProperties ellipse)
        {
            try { vectors = ToListOfVectors(new PointList(ellipse), true); }
            catch (Exception ex) { throw new LibraryException(string.Format("VectorList(EllipseProperties) error:\n{0}", ex.Message)); }
        }
        /// <summary>
        /// Builds the diagonal segments of the bounding box of either the original points or the
        /// original vectors. If both are non-empty, the vector list wins because it is assigned
        /// second. If both are empty, an empty PointList is converted.
        /// </summary>
        public VectorList(DiagonalProperties properties)
        {
            try
            {
                PointList pl = new PointList();
                if (properties.OriginalPointList.Count != 0) { pl = new PointList(new DiagonalProperties(properties.OriginalPointList, properties.Dimensions)); }
                if (properties.OriginalVectorList.Count != 0) { pl = new PointList(new DiagonalProperties(properties.OriginalVectorList, properties.Dimensions)); }
                vectors = ToListOfVectors(pl, true);
            }
            catch (Exception ex) { throw new LibraryException(string.Format("VectorList(DiagonalProperties): {0}", ex.Message)); }                       
        }
        /// <summary>
        /// ReadDxf from Support fills this instance directly. When dxf.Center is set, the shape is
        /// then moved so its Center sits at the origin in all three axes.
        /// </summary>
        public VectorList(DxfProperties dxf)
        {
            try
            {
                PointList points = null;
                ReadDxf(dxf, points, this);
                if (dxf.Center)
                {
                    Point c = Center;
                    Shift(-c.X, -c.Y, -c.Z);
                }                
            }
            catch (Exception ex) { throw new LibraryException(string.Format("VectorList(DxfProperties) error:\n{0}", ex.Message)); }
        }
        public VectorList(SvgProperties svg)
        {
            try
            {
                // Copies the parsed list into a new List, but the Vector objects themselves are
                // the ones held by the parser's result.
                vectors = new List<Vector>(Parser.Parse(svg.Stream, svg.SegmentCoefficient).vectors);
            }
            catch (Exception ex)
            {
                throw new LibraryException(string.Format("VectorList(SvgProperties) error: \n{0}", ex.Message));
            }
        }
        public VectorList(SliceProperties stl)
        {
            try { ReadSlice(stl, this); }
            catch (Exception ex) { throw new LibraryException(string.Format("VectorList(StlProperties) error:\n{0}", ex.Message)); }
        }
        /// <summary>
        /// Cuts an IGES surface model or an STL mesh with a plane and turns the section curves into
        /// segments. It also records statistics on stl: surface, curve and segment counts and
        /// bounding box. An off-screen Eyeshot ViewportLayout is set up so the readers have a scene
        /// to add entities to. The section curves are welded into chains before they are converted.
        /// With vector_list null, the file is still read and sectioned and stl is still filled, but
        /// no segments are produced and stl.vectors stays 0.
        /// </summary>
        public void ReadSlice(SliceProperties stl, VectorList vector_list)
        {
            try
            {
                // ICurvesToVectors only appends, so the target list is emptied first; otherwise
                // segments from an earlier slice or constructor would remain.
                if (vector_list != null) { vector_list.vectors = new List<Vector>(); }
                
                // The legend and the toolbar below are only passed into the Viewport constructor;
                // neither takes part in reading or sectioning.
                Legend legend1 = new Legend(0, 100, "Title", "Subtitle", new System.Drawing.Point(24, 24), new Size(10, 30), true, false, false, "{0:0.##}", System.Drawing.Color.Transparent, System.Drawing.Color.Black, System.Drawing.Color.Black, new Font("Tahoma", 10F, System.Drawing.FontStyle.Bold), new Font("Tahoma", 8.25F), new[] { System.Drawing.Color.FromArgb(0, 0, 255), System.Drawing.Color.FromArgb(0, 63, 255), System.Drawing.Color.FromArgb(0, 127, 255), System.Drawing.Color.FromArgb(0, 191, 255), System.Drawing.Color.FromArgb(0, 255, 255), System.Drawing.Color.FromArgb(0, 255, 191), System.Drawing.Color.FromArgb(0, 255, 127), System.Drawing.Color.FromArgb(0, 255, 63), System.Drawing.Color.FromArgb(0, 255, 0), System.Drawing.Color.FromArgb(63, 255, 0), System.Drawing.Color.FromArgb(127, 255, 0), System.Drawing.Color.FromArgb(191, 255, 0), System.Drawing.Color.FromArgb(255, 255, 0), System.Drawing.Color.FromArgb(255, 191, 0), System.Drawing.Color.FromArgb(255, 127, 0), System.Drawing.Color.FromArgb(255, 63, 0), System.Drawing.Color.FromArgb(255, 0, 0) });

                ToolBar toolBar1 = new ToolBar(toolBarPositionType.HorizontalTopCenter, true, new[] { new ToolBarButton(null, "Zoom Window",  "Zoom Window", toolBarButtonStyleType.ToggleButton, true), new ToolBarButton(null,"Zoom", "Zoom", toolBarButtonStyleType.ToggleButton, true), new ToolBarButton(null, "Pan", "Pan", toolBarButtonStyleType.ToggleButton, true), new ToolBarButton(null, "Rotate", "Rotate", toolBarButtonStyleType.ToggleButton, true), new ToolBarButton(null, "Zoom Fit", "Zoom Fit", toolBarButtonStyleType.PushButton, true) });

                // The layout is configured the way a Windows Forms designer would configure it.
                // EndInit ends the ISupportInitialize phase before the layout is unlocked and
                // used.
                var viewportLayout = new ViewportLayout
                {
                    Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right,
                    Cursor = System.Windows.Forms.Cursors.Default,
                    Location = new System.Drawing.Point(12, 12),
                    MinimumSize = new System.Drawing.Size(8, 8),
                    Name = "viewportLayout1",
                    Size = new System.Drawing.Size(320, 340),
                    TabIndex = 0,

                    Viewports = { new Viewport(new System.Drawing.Point(0, 0), new System.Drawing.Size(320, 340), new BackgroundSettings(backgroundStyleType.LinearGradient, System.Drawing.Color.WhiteSmoke, System.Drawing.Color.White, System.Drawing.Color.FromArgb(102, 163, 210), 0.75, null), new Camera(new Point3D(0, 0, 50), 600, new Quaternion(0.08682408883346517, 0.15038373318043533, 0.492403876506104, 0.8528685319524434), projectionType.Perspective, 50, 2), toolBar1, new Legend[] { legend1 }, displayType.Rendered, true, false, false, new Grid(new Point3D(-50, -50, 0), new Point3D(100, 100, 0), 10, new Plane(new Point3D(0, 0, 0), new Vector3D(0, 0, 1)), System.Drawing.Color.FromArgb(100, 128, 128, 128), System.Drawing.Color.FromArgb(100, System.Drawing.Color.Black), false, true, false), new OriginSymbol(10, originSymbolStyleType.Ball, new Font("Tahoma", 8.25F), System.Drawing.Color.Black, System.Drawing.Color.Red, System.Drawing.Color.Green, System.Drawing.Color.Blue, "Origin", "X", "Y", "Z", false, true), false, new RotateSettings(new MouseButton(System.Windows.Forms.MouseButtons.Middle, modifierKeys.None), 10, true, 1, rotationType.Trackball, rotationCenterType.Viewport), new ZoomSettings(new MouseButton(System.Windows.Forms.MouseButtons.Middle, modifierKeys.Shift), 25, true, zoomStyleType.Exponential, false, 1, System.Drawing.Color.DeepSkyBlue), new PanSettings(new MouseButton(System.Windows.Forms.MouseButtons.Middle, modifierKeys.Ctrl), 25, true)) }
                };
                ((System.ComponentModel.ISupportInitialize)viewportLayout).EndInit();
                viewportLayout.Unlock("YOUR-EYESHOT-LICENSE-KEY");
                viewportLayout.Grid.Visible = false;

                // Section curves are added to this red layer. The returned layer index is what
                // Entities.Add uses below.
                int sectionLayer = viewportLayout.Layers.Add(new Layer("Section", System.Drawing.Color.Red, null, 3, true));

                // Counters are reset so the stl statistics describe only this call.
                stl.surfaces = 0;
                stl.curves = 0;
                stl.vectors = 0;
                // Starting min at float.MaxValue and max at float.MinValue (the most negative
                // float) makes the first Math.Min or Math.Max take the first entity's box values.
                stl.min = new Point(float.MaxValue, float.MaxValue, float.MaxValue);
                stl.max = new Point(float.MinValue, float.MinValue, float.MinValue);

                // The cutting plane passes through NormalToPlane.Start, and its normal points from
                // Start to End. Example: Start (0,0,5) and End (0,0,6) give the plane z=5 with a
                // +Z normal.
                var origin = new devDept.Geometry.Point3D(stl.NormalToPlane.Start.X, stl.NormalToPlane.Start.Y, stl.NormalToPlane.Start.Z);
                var normal = new Vector3D(new Point3D(stl.NormalToPlane.Start.X, stl.NormalToPlane.Start.Y, stl.NormalToPlane.Start.Z), new Point3D(stl.NormalToPlane.End.X, stl.NormalToPlane.End.Y, stl.NormalToPlane.End.Z));

                var plane = new Plane(origin, normal);
                // EndsWith with ignoreCase true and a null culture compares without case using the
                // current culture, so ".IGS" and ".igs" both match. Any other extension falls
                // through to the ".stl" test and then to the unsupported-file exception.
                if (stl.FileName.EndsWith(".igs", true, null))
                {
                    ReadIGES reader = new ReadIGES(stl.FileName, false);
                    reader.DoWork();
                    reader.AddToScene(viewportLayout);

                    var surfaces = new List<Surface>();

                    // Only Surface entities are sectioned. Each one also widens the running
                    // bounding box through its BoxMin and BoxMax, cast from double to float.
                    for (int i = 0; i < viewportLayout.Entities.Count; i++)
                        if (viewportLayout.Entities[i] is Surface)
                        {
                            surfaces.Add((Surface)viewportLayout.Entities[i]);
                            stl.min.X = Math.Min(stl.min.X, (float)viewportLayout.Entities[i].BoxMin.X);
                            stl.min.Y = Math.Min(stl.min.Y, (float)viewportLayout.Entities[i].BoxMin.Y);
                            stl.min.Z = Math.Min(stl.min.Z, (float)viewportLayout.Entities[i].BoxMin.Z);
                            stl.max.X = Math.Max(stl.max.X, (float)viewportLayout.Entities[i].BoxMax.X);
                            stl.max.Y = Math.Max(stl.max.Y, (float)viewportLayout.Entities[i].BoxMax.Y);
                            stl.max.Z = Math.Max(stl.max.Z, (float)viewportLayout.Entities[i].BoxMax.Z);
                        }
                    // This exception, like every other in the method, is caught by the outer
                    // handler and rethrown with the "ReadStl error" prefix.
                    if (surfaces.Count == 0)                    
                        throw new LibraryException(string.Format("{0} contains no surfaces", stl.FileName));
                    
                    stl.surfaces = surfaces.Count;
                    // Surface.Section intersects all surfaces with the plane using GapTolerance;
                    // the number of resulting curves is recorded before welding.
                    var curves = Surface.Section(surfaces, plane, stl.GapTolerance);
                    stl.curves = curves.Length;

                    // Adding the curves to the section layer only puts them into the scene;
                    // conversion below works on the curves array itself.
                    foreach (var curve in curves) { Entity entity = (Entity)curve; viewportLayout.Entities.Add(entity, sectionLayer);}
                    
                    // Weld reorders, reverses and snaps the curves so that each chain's vertices
                    // run head to tail. ICurvesToVectors then emits the segments in that chained
                    // order and direction.
                    var welded_curves = Weld(curves, stl.GapTolerance);
                    ICurvesToVectors(welded_curves, vector_list, stl.GapTolerance);
                    if (vector_list != null) { stl.vectors = vector_list.vectors.Count; }
                }
                else if (stl.FileName.EndsWith(".stl", true, null))
                {
                    ReadSTL reader = new ReadSTL(stl.FileName);
                    reader.DoWork();
                    reader.AddToScene(viewportLayout);

                    // An STL must yield exactly one entity. A null list throws here and more than
                    // one throws below. An empty list makes ElementAt(0) throw, which the outer
                    // handler rewraps.
                    if (reader.Entities == null)
                        throw new LibraryException(string.Format("{0} contains no entities", stl.FileName));

                    if (reader.Entities.Count() > 1)
                        throw new LibraryException(string.Format("{0} contains {1} entities", stl.FileName, reader.Entities.Count()));

                    Entity entity = reader.Entities.ElementAt(0);
                    Mesh mesh = (Mesh)entity;

                    // The bounding box is taken straight from the mesh, before Weld and
                    // ComputeEdges run and before the mesh is sectioned.
                    stl.min.X = (float)mesh.BoxMin.X;
                    stl.min.Y = (float)mesh.BoxMin.Y;
                    stl.min.Z = (float)mesh.BoxMin.Z;
                    stl.max.X = (float)mesh.BoxMax.X;
                    stl.max.Y = (float)mesh.BoxMax.Y;
                    stl.max.Z = (float)mesh.BoxMax.Z;
                    mesh.Weld();
                    mesh.ComputeEdges();
                    var curves = mesh.Section(plane, stl.GapTolerance);
                    stl.curves = curves.Length;

                    foreach (var curve in curves) { entity = (Entity)curve; viewportLayout.Entities.Add(entity, sectionLayer); }
                    var welded_curves = Weld(curves, stl.GapTolerance);
                    ICurvesToVectors(welded_curves, vector_list, stl.GapTolerance);
                    if (vector_list != null) { stl.vectors = vector_list.vectors.Count; }
                }
                else throw new LibraryException(string.Format("{0} is an unsupported file type", stl.FileName));
            }
            catch (Exception ex) { throw new LibraryException(string.Format("ReadStl error:\n{0}", ex.Message)); }
        }
        /// <summary>
        /// For each curve, walks its Entity.Vertices and emits a segment from the last kept point
        /// to each following vertex that AlmostEqual does not consider equal to it. Vertices within
        /// approximation_error of the last kept point are skipped. Example with tolerance 0.01:
        /// vertices (0,0), (0.001,0), (1,0) give the single segment (0,0)→(1,0). pt1 restarts on
        /// each curve, so no segment bridges two curves. A null vector_list makes the method do
        /// nothing.
        /// </summary>
        public void ICurvesToVectors(ICurve[] curves, VectorList vector_list, float approximation_error)
        {
            if (vector_list != null)
            {
                foreach (ICurve curve in curves)
                {
                    Entity entity = (Entity)curve;
                    Point pt1 = new Point();
                    Point pt2 = new Point();
                    bool first = true;

                    // Vertices are double-precision Point3D values and are narrowed to float here.
                    foreach (Point3D p in entity.Vertices)
                    {
                        if (first == true) { pt1 = new Point((float)p.X, (float)p.Y, (float)p.Z); first = false; }
                        else
                        {
                            pt2 = new Point((float)p.X, (float)p.Y, (float)p.Z);
                            if (AlmostEqual(pt1, pt2, approximation_error) == false)
                            {
                                vector_list.vectors.Add(new Vector(new Point(pt1.X, pt1.Y, pt1.Z), new Point(pt2.X, pt2.Y, pt2.Z)));
                                // pt1 only advances when a segment is emitted, so a run of
                                // near-duplicate vertices collapses onto the first of them.
                                pt1 = pt2;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Greedily chains section curves. The first curve seeds the chain; each pass finds one
        /// remaining curve whose end touches the chain's tail or head, orients it and attaches it.
        /// Vertices arrays are reversed or snapped in place, so the input curve entities themselves
        /// change. When a pass attaches nothing, the next leftover curve is appended unconnected
        /// and the chain continues from it. An empty input returns an empty array.
        /// </summary>
        private ICurve[] Weld(ICurve[] input_curves, float approximation_error)
        {
            List<ICurve> todo = new List<ICurve>();
            List<ICurve> done = new List<ICurve>();

            todo = input_curves.ToList();

            if (todo.Count > 0)
            {
                done.Add(todo[0]);
                todo.RemoveAt(0);

                while (todo.Count > 0)
                {
                    // Used after the for loop to see whether this pass attached anything.
                    int nLocalCount = done.Count;

                    for (int i = 0; i < todo.Count; i++)
                    {
                        Entity E1 = (Entity)todo[i];
                        // The first and last vertices of the candidate, and the chain's outer
                        // ends: the start of done[0] and the end of done's last curve.
                        Point3D E1pt0 = E1.Vertices[0];
                        Point3D E1pt1 = E1.Vertices[E1.Vertices.Length - 1];
                        Entity done0 = (Entity)done[0];
                        Entity donen = (Entity)done[done.Count - 1];
                        Point3D done0pt0 = done0.Vertices[0];
                        Point3D donenpt1 = donen.Vertices[donen.Vertices.Length - 1];

                        // The candidate's start meets the chain's tail, so it is appended as it
                        // is. Its first vertex is overwritten with the tail point so the two share
                        // one coordinate exactly.
                        if (AlmostEqual(donenpt1, E1pt0, approximation_error))
                        {
                            E1.Vertices[0] = donenpt1;
                            done.Add(todo[i]);
                            todo.RemoveAt(i);
                            break;
                        }
                        else if (AlmostEqual(donenpt1, E1pt1, approximation_error))
                        {
                            // The candidate's end meets the tail, so its vertices are reversed to
                            // make that end its start before appending. The touching vertex keeps
                            // its own coordinate.
                            Array.Reverse(E1.Vertices);
                            done.Add(todo[i]);
                            todo.RemoveAt(i);
                            break;
                        }
                        else if (AlmostEqual(done0pt0, E1pt0, approximation_error))
                        {
                            // The candidate's start meets the chain's head, so after reversal its
                            // end touches the head and it is inserted in front.
                            Array.Reverse(E1.Vertices);
                            done.Insert(0, todo[i]);
                            todo.RemoveAt(i);
                            break;
                        }
                        else if (AlmostEqual(done0pt0, E1pt1, approximation_error))
                        {
                            // The candidate's end meets the head, so it is inserted in front, with
                            // its last vertex overwritten by the head point.
                            E1.Vertices[E1.Vertices.Length - 1] = done0pt0;
                            done.Insert(0, todo[i]);
                            todo.RemoveAt(i);
                            break;
                        }
                    }
                    // Without this forced step, a curve that touches nothing would keep the while
                    // loop running forever.
                    if (nLocalCount == done.Count)
                    {
                        done.Add(todo[0]);
                        todo.RemoveAt(0);
                    }
                }
                // If the finished chain's first start lies within tolerance of its last end, the
                // last vertex is set to the first so the loop closes exactly.
                Entity first_entity = (Entity)done[0];
                Entity last_entity = (Entity)done[done.Count - 1];
                Point3D firstpt0 = first_entity.Vertices[0];
                Point3D lastpt1 = last_entity.Vertices[last_entity.Vertices.Length - 1];
                if (AlmostEqual(firstpt0, lastpt1, approximation_error))
                {
                    last_entity.Vertices[last_entity.Vertices.Length - 1] = first_entity.Vertices[0];
                }
            }
            return done.ToArray();
        }
        /// <summary>
        /// Builds the axis-aligned bounding box of the original points, or of the original vectors
        /// when there are any. As in the diagonal constructor, the vectors win when both are
        /// present. Dimensions 3 yields 12 edges: four at min Z, four at max Z and four verticals.
        /// Any other value yields one rectangle at z=0. No input points gives an empty list.
        /// </summary>
        public VectorList(ExtentProperties properties)
        {
            try
            {
                List<Point> pl = new List<Point>();
                if (properties.OriginalPointList.Count != 0) { pl = properties.OriginalPointList.points; }
                if (properties.OriginalVectorList.Count != 0) { pl = ToListOfPoints(properties.OriginalVectorList); }

                vectors = new List<Vector>();
                if (pl.Count > 0)
                {
                    Point min = new Point(0, 0, 0);
                    Point max = new Point(0, 0, 0);
                    // MinMax overwrites the zero-initialised min and max with the component-wise
                    // extremes of pl.
                    MinMax(pl, ref min, ref max);
                    if (properties.Dimensions == 3)
                    {
                        vectors.Add(new Vector(new Point(min.X, min.Y, min.Z), new Point(max.X, min.Y, min.Z)));
                        vectors.Add(new Vector(new Point(max.X, min.Y, min.Z), new Point(max.X, max.Y, min.Z)));
                        vectors.Add(new Vector(new Point(max.X, max.Y, min.Z), new Point(min.X, max.Y, min.Z)));
                        vectors.Add(new Vector(new Point(min.X, max.Y, min.Z), new Point(min.X, min.Y, min.Z)));
                        vectors.Add(new Vector(new Point(min.X, min.Y, max.Z), new Point(max.X, min.Y, max.Z)));
                        vectors.Add(new Vector(new Point(max.X, min.Y, max.Z), new Point(max.X, max.Y, max.Z)));
                        vectors.Add(new Vector(new Point(max.X, max.Y, max.Z), new Point(min.X, max.Y, max.Z)));
                        vectors.Add(new Vector(new Point(min.X, max.Y, max.Z), new Point(min.X, min.Y, max.Z)));
                        vectors.Add(new Vector(new Point(min.X, min.Y, min.Z), new Point(min.X, min.Y, max.Z)));
                        vectors.Add(new Vector(new Point(max.X, min.Y, min.Z), new Point(max.X, min.Y, max.Z)));
                        vectors.Add(new Vector(new Point(max.X, max.Y, min.Z), new Point(max.X, max.Y, max.Z)));
                        vectors.Add(new Vector(new Point(min.X, max.Y, min.Z), new Point(min.X, max.Y, max.Z)));
                    }
                    else
                    {
                        // Example: points (0,0,0) and (2,1,3) with Dimensions 2 give
                        // (0,0)→(2,0)→(2,1)→(0,1)→(0,0), and the Z range is ignored.
                        vectors.Add(new Vector(new Point(min.X, min.Y, 0f), new Point(max.X, min.Y, 0f)));
                        vectors.Add(new Vector(new Point(max.X, min.Y, 0f), new Point(max.X, max.Y, 0f)));
                        vectors.Add(new Vector(new Point(max.X, max.Y, 0f), new Point(min.X, max.Y, 0f)));
                        vectors.Add(new Vector(new Point(min.X, max.Y, 0f), new Point(min.X, min.Y, 0f)));
                    }
                }
            }
            catch (Exception ex)
            {
                throw new LibraryException(string.Format("VectorList(ExtentProperties) error:\n{0}", ex.Message));
            }
        }
        /// <summary>
        /// Fills the closed outlines of fill.OriginalVectorList with hatch lines. If a plane normal
        /// is given, the outlines are first rotated flat into XY. They are then rotated by −Angle
        /// and handed as 2D segments to WeldShapesBase.FillShapesWithLines. The resulting lines
        /// replace this list and then go through the inverse steps in reverse order: Z restored,
        /// +Angle, +rot_y about Y, −rot_x about X.
        /// </summary>
        public VectorList(FillProperties fill)
        {
            try
            {
                float rot_x = 0;
                float rot_y = 0;
                bool need_flatten = false;

                // A NormalToPlane with all six coordinates zero means the outlines already lie in
                // XY and are used as they are.
                if (fill.NormalToPlane.Start.X != 0 || fill.NormalToPlane.Start.Y != 0 || fill.NormalToPlane.Start.Z != 0 || fill.NormalToPlane.End.X != 0 || fill.NormalToPlane.End.Y != 0 || fill.NormalToPlane.End.Z != 0)
                {
                    need_flatten = true;
                    VectorList V = new VectorList();
                    V.vectors.Add(new Vector(fill.NormalToPlane));
                    float y = V.vectors[0].End.Y - V.vectors[0].Start.Y;
                    float z = V.vectors[0].End.Z - V.vectors[0].Start.Z;
                    // rot_x is measured from the normal's Y and Z direction components. rot_y is
                    // measured from X and Z after the X rotation has been applied to the normal.
                    // Example: a normal along +Z gives atan2(0,1)=0 for both, so nothing rotates.
                    rot_x = (float)Math.Atan2(y, z);

                    V.Rotate(rot_x, 0, 0);
                    float x = V.vectors[0].End.X - V.vectors[0].Start.X;
                    z = V.vectors[0].End.Z - V.vectors[0].Start.Z;
                    rot_y = (float)Math.Atan2(x, z);

                    V.Rotate(0, -rot_y, 0);
                }

                vectors = new List<Vector>();

                // GetFillType from Support derives the fill mode from the fill settings; it is
                // passed on unchanged to FillShapesWithLines.
                eFillType fillType = GetFillType(true, fill);

                List<System.Drawing.PointF[]> B = new List<System.Drawing.PointF[]>();
                VectorList closed = new VectorList();
                // Only segments that survive RemoveAnyUnclosedShapes are filled. That method works
                // on clones, so fill.OriginalVectorList itself is not modified.
                fill.OriginalVectorList.RemoveAnyUnclosedShapes(ref closed);
                if (need_flatten)
                {
                    // The outlines get the same two rotations, in the same order, that were
                    // applied to the normal.
                    closed.Rotate(rot_x, 0, 0);
                    closed.Rotate(0, -rot_y, 0);
                }
                if (fill.Angle != 0) { closed.Rotate(-fill.Angle); }
                // ToListOfArraysOfPointfs keeps only X and Y, which is why the outlines must lie
                // flat before this point.
                B = closed.ToListOfArraysOfPointfs();

                WeldShapesBase WS = new WeldShapesBase();
                // Angle is kept in radians for Rotate, but FillShapesWithLines receives it in
                // degrees through Gen2Math.Rad2Deg.
                List<System.Drawing.PointF[]> polygons = WS.FillShapesWithLines(B, (float)Gen2Math.Rad2Deg(fill.Angle), fill.Spacing, fill.BeamDiameter, fillType);
                // The fill lines replace vectors and all lie at z=0.
                ToVectorList(ref polygons);
                if (need_flatten)
                {
                    // Lifts the lines back to the height of the flattened outlines, taken from the
                    // first closed segment. If no closed segment survived while a plane was given,
                    // indexing closed.vectors[0] throws and the constructor fails with
                    // LibraryException.
                    Shift(0, 0, closed.vectors[0].Start.Z);                
                }
                if (fill.Angle != 0) { Rotate(fill.Angle); }
                // Y is undone before X because the forward steps applied X first.
                if (need_flatten)
                {
                    Rotate(0, rot_y, 0);
                    Rotate(-rot_x, 0, 0);                    
                }
            }
            catch (Exception ex)
            {
                throw new LibraryException(string.Format("VectorList(FillProperties) error:\n{0}", ex.Message));
            }
        }
        /// <summary>
        /// Converts an HPGL file by running Hpgl2Gcx.exe from the support folder in the data folder
        /// and then reading the tab-separated file temphpgl.tsv that is left in that folder. The
        /// file path is made absolute, escaped and wrapped in quotes. Each line gives one segment:
        /// columns 0 and 1 are the start X and Y, columns 3 and 4 the end X and Y. Both Z values
        /// are forced to 0. The file is deleted only after the segments have been read and any
        /// centring done.
        /// </summary>
        public VectorList(HpglProperties properties)
        {
            try
            {
                string prog = System.IO.Path.Combine(SupportFilesPath(), "Hpgl2Gcx.exe");
                string args = @"-c=vector_cmds.def -hpgl=" + @"""" + EscapeArgument(System.IO.Path.GetFullPath(properties.FileName)) + @"""";
                string working_dir = DataFilesPath();
                string stdout = string.Empty;
                vectors = new List<Vector>();
                RunProcess(prog, args, working_dir, 15000, ref stdout);
                string path = System.IO.Path.Combine(working_dir, "temphpgl.tsv");
                string[] lines = System.IO.File.ReadLines(path).ToArray();
                foreach (string line in lines)
                {
                    string[] result = line.Split('\t');
                    List<float> r = new List<float>();

                    foreach (string s in result)
                    {
                        // Convert.ToSingle parses with the current culture, so the decimal
                        // separator in the file must match it. An unparsable field throws and
                        // aborts the whole constructor.
                        r.Add(System.Convert.ToSingle(s));
                    }
                    Point p1 = new Point(r[0], r[1], 0);
                    Point p2 = new Point(r[3], r[4], 0);
                    vectors.Add(new Vector(p1, p2));
                }
                if (properties.Center)
                {
                    Point c = Center;
                    Shift(-c.X, -c.Y, -c.Z);
                }
                System.IO.File.Delete(path);
            }
            catch (Exception ex)
            {
                throw new LibraryException(string.Format("VectorList(HpglProperties) error:\n{0}", ex.Message));
            }
        }
        public VectorList(LineProperties properties)
        {
            try { vectors = ToListOfVectors(new PointList(properties), false); }
            catch (Exception ex) { throw new LibraryException(string.Format("VectorList(LineProperties) error:\n{0}", ex.Message)); }
        }
        public VectorList(PolygonProperties properties)
        {
            try { vectors = ToListOfVectors(new PointList(properties), true); }
            catch (Exception ex) { throw new LibraryException(string.Format("VectorList(PolygonProperties) error:\n{0}", ex.Message)); }
        }

        /// <summary>
        /// Reads the STL file given by SolidObject, takes its first entity as a Mesh, and projects
        /// from Source onto that mesh. It projects SetOfVectors when there are any, otherwise
        /// SetOfPoints. When both are empty, the list stays empty.
        /// </summary>
        public VectorList(ProjectionProperties properties)
        {
            try
            {
                List<Vector> V = new List<Vector>();
                ReadSTL read = new ReadSTL(properties.SolidObject);
                read.DoWork();
                Mesh mesh = (Mesh)read.Entities[0];
                if (properties.SetOfVectors.Count != 0)
                {
                    ProjectOntoMesh(mesh, properties.Source, properties.SetOfVectors.vectors, ref V);
                }
                else if (properties.SetOfPoints.Count != 0)
                {
                    ProjectOntoMesh(mesh, properties.Source, properties.SetOfPoints.points, ref V);
                }
                vectors = V;
            }
            catch (Exception ex)
            {
                throw new LibraryException(string.Format("VectorList(ProjectionProperties) error:\n{0}", ex.Message));
            }
        }
        public VectorList(SpiralProperties properties)
        {
            try { vectors = ToListOfVectors(new PointList(properties), false); }
            catch (Exception ex) { throw new LibraryException(string.Format("VectorList(SpiralProperties) error:\n{0}", ex.Message)); }
        }        
        /// <summary>
        /// Turns text into strokes in one of two ways. With no system font name, a Hershey font is
        /// chosen and the external Hershey.exe prints the strokes. Otherwise TextPolylineGenerator
        /// outlines the text in the named system font. Both paths end by centring the result
        /// horizontally only.
        /// </summary>
        public VectorList(TextProperties text)
        {
            try
            {
                vectors = new List<Vector>();
                if (text.FontNameSystem == string.Empty)
                {
                    string font = string.Empty;

                    // Maps each HersheyFont value to the font name passed to Hershey.exe; any
                    // value not listed falls back to the sans font.
                    switch (text.FontNameHershey)
                    {
                        case HersheyFont.Sans: font = "HersheySans"; break;
                        case HersheyFont.SansBold: font = "HersheySans-Bold"; break;
                        case HersheyFont.Serif: font = "HersheySerif"; break;
                        case HersheyFont.SerifItalic: font = "HersheySerif-Italic"; break;
                        case HersheyFont.SerifBold: font = "HersheySerif-Bold"; break;
                        case HersheyFont.SerifBoldItalic: font = "HersheySerif-BoldItalic"; break;
                        case HersheyFont.Cyrillic: font = "HersheyCyrillic"; break;
                        case HersheyFont.Script: font = "HersheyScript"; break;
                        case HersheyFont.ScriptBold: font = "HersheyScript-Bold"; break;
                        case HersheyFont.GothicEnglish: font = "HersheyGothicEnglish"; break;
                        case HersheyFont.GothicGerman: font = "HersheyGothicGerman"; break;
                        case HersheyFont.GothicItalian: font = "HersheyGothicItalian"; break;
                        case HersheyFont.SerifSymbol: font = "HersheySerifSymbol"; break;
                        case HersheyFont.SerifSymbolBold: font = "HersheySerifSymbol-Bold"; break;
                        case HersheyFont.SansSymbol: font = "HersheySansSymbol"; break; case HersheyFont.Glyph: font = "HersheyGlyph"; break;
                        default: font = "HersheySans"; break;
                    }

                    string stdout = string.Empty;
                    // Hershey.exe is given the arguments: font name, height, and the quoted,
                    // escaped text. If RunProcess returns false, no segments are parsed and the
                    // list stays empty.
                    if (RunProcess(System.IO.Path.Combine(SupportFilesPath(), "Hershey.exe"), font + " " + text.Height.ToString() + @" """ + EscapeArgument(text.Text) + @"""", SupportFilesPath(), 15000, ref stdout) == true)
                    {
                        string[] val = stdout.Split('\n');
                        foreach (string i in val)
                        {
                            // Empty pieces, such as the one after a trailing newline, are skipped.
                            // Every other line must hold six tab-separated numbers: start X, Y, Z
                            // then end X, Y, Z.
                            if (i.Length != 0)
                            {
                                string[] result = i.Split('\t');
                                List<float> r = new List<float>();

                                foreach (string s in result)
                                {
                                    r.Add(System.Convert.ToSingle(s));                                    
                                }
                                Point p1 = new Point(r[0], r[1], r[2]);
                                Point p2 = new Point(r[3], r[4], r[5]);
                                vectors.Add(new Vector(p1, p2));
                            }
                        }
                        // A Width of 0 keeps the font's natural width. Otherwise the 2D bounding
                        // diagonal gives the current X span, and only X is scaled to match.
                        // Example: a span of 20 with Width 30 gives a factor of 1.5.
                        if (text.Width != 0)
                        {
                            VectorList v = new VectorList(new DiagonalProperties(this, 2));
                            float fontwidth = Math.Abs(v.Element(0).End.X - v.Element(0).Start.X);
                            Scale((float)((System.Convert.ToDouble(text.Width)) / fontwidth), 1f, 1f);
                        }
                    }
                }
                else
                {
                    List<PointF[]> final_output = new List<PointF[]>();
                    TextPolylineGenerator gen = new TextPolylineGenerator();
                    vectors = new List<Vector>();
                    final_output.Clear();
                    // The generator runs with fixed settings; only the font name, height, text and
                    // width come from the caller.
                    gen.Compensation = TextPolylineGenerator.BeamCompensation.None;
                    gen.BezierPoints = 3;
                    gen.BottomLeftX = 0;
                    gen.BottomLeftY = 0;
                    gen.FillAngle = 0;
                    gen.FillPitch = 50.0;
                    gen.FillShape = false;
                    gen.Rotation = 0;
                    gen.BeamDiameter = 25;
                    gen.FontName = text.FontNameSystem;
                    gen.Height = System.Convert.ToDouble(text.Height);
                    gen.Text = text.Text;
                    gen.Width = System.Convert.ToDouble(text.Width);
                    gen.WidthPercent = 100;
                    // gen.PolyLine holds the outlines as point arrays, and ToVectorList turns
                    // consecutive points into segments at z=0.
                    gen.GenerateShape(true);
                    final_output = gen.PolyLine;
                    ToVectorList(ref final_output);
                }
                Point p = Center;
                // Only X is recentred, so the vertical position produced by the font path is kept.
                Shift(-p.X, 0, 0);
            }
            catch (Exception ex)
            {
                throw new LibraryException(string.Format("VectorList(TextProperties) error:\n{0}", ex.Message));
            }
        }
        /// <summary>
        /// Quotes a value for a Windows command line using the usual rule for backslashes. A run of
        /// backslashes before a double quote is doubled, and one more is added to escape the quote.
        /// A run before any other character is left as it is. A trailing run is doubled because the
        /// caller appends a closing quote. Example: a\"b becomes a\\\"b, and C:\dir\ becomes
        /// C:\dir\\. Null or empty input is returned unchanged.
        /// </summary>
        private static string EscapeArgument(string value)
        {
            if (string.IsNullOrEmpty(value)) { return value; }
            System.Text.StringBuilder escaped = new System.Text.StringBuilder();
            int backslashes = 0;
            foreach (char ch in value)
            {
                // Backslashes are only counted here; they are written once the next character
                // shows whether they precede a quote.
                if (ch == '\\') { backslashes++; continue; }
                if (ch == '"') { escaped.Append('\\', backslashes * 2 + 1); }
                else { escaped.Append('\\', backslashes); }
                backslashes = 0;
                escaped.Append(ch);
            }
            escaped.Append('\\', backslashes * 2);
            return escaped.ToString();
        }

        /// <summary>
        /// List.Remove matches by Equals and removes only the first match.
        /// </summary>
        public void Remove(Vector vector)
        {
            try { vectors.Remove(vector); }
            catch (Exception ex) { throw new LibraryException(string.Format("VectorList.Remove error:\n{0}", ex.Message)); }
        }
        /// <summary>
        /// Finds the first contiguous run in this list that equals vector_list element by element,
        /// using Vector.Equals, and removes it. Returns true on success. An empty vector_list, or
        /// one longer than this list, returns false. Example: removing [B,C] from [A,B,C,B,C]
        /// matches at index 1 and leaves [A,B,C].
        /// </summary>
        public bool Remove(VectorList vector_list)
        {
            for (int startIndex = 0; vector_list.Count > 0 && startIndex + vector_list.Count <= vectors.Count; ++startIndex)
            {
                int matched = 0;
                while (matched < vector_list.Count && vectors[startIndex + matched].Equals(vector_list.vectors[matched])) { ++matched; }
                if (matched == vector_list.Count)
                {
                    vectors.RemoveRange(startIndex, matched);
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Keeps only segments whose Start and End X both lie strictly above X. A segment touching
        /// or crossing X is dropped whole; nothing is clipped. Example with X=0: (−1→2) is dropped,
        /// (1→2) is kept, (0→3) is dropped. The survivors are clones made by Append. The other
        /// Remove Below and Remove Above methods apply the same rule to their own axis and
        /// direction.
        /// </summary>
        public void RemoveBelowX(float X)
        {
            try
            {
                // The copy is only used for its Count, which equals vectors.Count; the loop itself
                // reads vectors.
                VectorList new_vectorlist = new VectorList(vectors);
                VectorList final_vectorlist = new VectorList();

                for (int i = 0; i < new_vectorlist.Count; ++i)
                {
                    if ((vectors.ElementAt(i).Start.X > X) && (vectors.ElementAt(i).End.X > X))
                    {
                        final_vectorlist.Append(vectors.ElementAt(i));
                    }
                }
                vectors = new List<Vector>();
                vectors = final_vectorlist.vectors;
            }
            catch (Exception ex) { throw new LibraryException(string.Format("VectorList.RemoveBelowX error:\n{0}", ex.Message)); }
        }
        public void RemoveBelowY(float Y)
        {
            try
            {
                VectorList new_vectorlist = new VectorList(vectors);
                VectorList final_vectorlist = new VectorList();

                for (int i = 0; i < new_vectorlist.Count; ++i)
                {
                    if ((vectors.ElementAt(i).Start.Y > Y) && (vectors.ElementAt(i).End.Y > Y))
                    {
                        final_vectorlist.Append(vectors.ElementAt(i));
                    }
                }
                vectors = new List<Vector>();
                vectors = final_vectorlist.vectors;
            }
            catch (Exception ex) { throw new LibraryException(string.Format("VectorList.RemoveBelowY error:\n{0}", ex.Message)); }
        }
        public void RemoveBelowZ(float Z)
        {
            try
            {
                VectorList new_vectorlist = new VectorList(vectors);
                VectorList final_vectorlist = new VectorList();

                for (int i = 0; i < new_vectorlist.Count; ++i)
                {
                    if ((vectors.ElementAt(i).Start.Z > Z) && (vectors.ElementAt(i).End.Z > Z))
                    {
                        final_vectorlist.Append(vectors.ElementAt(i));
                    }
                }
                vectors = new List<Vector>();
                vectors = final_vectorlist.vectors;
            }
            catch (Exception ex) { throw new LibraryException(string.Format("VectorList.RemoveBelowZ error:\n{0}", ex.Message)); }
        }
        /// <summary>
        /// Mirror of RemoveBelowX: both ends must lie strictly below X for a segment to be kept.
        /// </summary>
        public void RemoveAboveX(float X)
        {
            try
            {
                VectorList new_vectorlist = new VectorList(vectors);
                VectorList final_vectorlist = new VectorList();

                for (int i = 0; i < new_vectorlist.Count; ++i)
                {
                    if ((vectors.ElementAt(i).Start.X < X) && (vectors.ElementAt(i).End.X < X))
                    {
                        final_vectorlist.Append(vectors.ElementAt(i));
                    }
                }
                vectors = new List<Vector>();
                vectors = final_vectorlist.vectors;
            }
            catch (Exception ex) { throw new LibraryException(string.Format("VectorList.RemoveAboveX error:\n{0}", ex.Message)); }
        }
        public void RemoveAboveY(float Y)
        {
            try
            {
                VectorList new_vectorlist = new VectorList(vectors);
                VectorList final_vectorlist = new VectorList();

                for (int i = 0; i < new_vectorlist.Count; ++i)
                {
                    if ((vectors.ElementAt(i).Start.Y < Y) && (vectors.ElementAt(i).End.Y < Y))
                    {
                        final_vectorlist.Append(vectors.ElementAt(i));
                    }
                }
                vectors = new List<Vector>();
                vectors = final_vectorlist.vectors;
            }
            catch (Exception ex) { throw new LibraryException(string.Format("VectorList.RemoveAboveY error:\n{0}", ex.Message)); }
        }
        public void RemoveAboveZ(float Z)
        {
            try
            {
                VectorList new_vectorlist = new VectorList(vectors);
                VectorList final_vectorlist = new VectorList();

                for (int i = 0; i < new_vectorlist.Count; ++i)
                {
                    if ((vectors.ElementAt(i).Start.Z < Z) && (vectors.ElementAt(i).End.Z < Z))
                    {
                        final_vectorlist.Append(vectors.ElementAt(i));
                    }
                }
                vectors = new List<Vector>();
                vectors = final_vectorlist.vectors;
            }
            catch (Exception ex) { throw new LibraryException(string.Format("VectorList.RemoveAboveZ error:\n{0}", ex.Message)); }
        }
        /// <summary>
        /// Passing vector.Equals as the predicate removes every element that Vector.Equals matches,
        /// not just the first.
        /// </summary>
        public void RemoveAll(Vector vector)
        {
            try { vectors.RemoveAll(vector.Equals); }
            catch (Exception ex) { throw new LibraryException(string.Format("VectorList.RemoveAll error:\n{0}", ex.Message)); }
        }
        public void RemoveAt(int index)
        {
            try { vectors.RemoveAt(index); }
            catch (Exception ex) { throw new LibraryException(string.Format("VectorList.RemoveAt error:\n{0}", ex.Message)); }
        }        

        /// <summary>
        /// endIndex is captured before the loop, so appending a list to itself copies its original
        /// elements once and then stops, instead of running forever.
        /// </summary>
        public void Append(VectorList additional_vectors)
        {
            try
            {
                int endIndex = additional_vectors.vectors.Count;

                for (int i = 0; i < endIndex; ++i)
                {
                    vectors.Add((Vector)additional_vectors.vectors[i].Clone());
                }
            }
            catch (Exception ex) { throw new LibraryException(string.Format("VectorList.Append error:\n{0}", ex.Message)); }
        }
        public void Append(Vector vector)
        {
            try { vectors.Add((Vector)vector.Clone()); }
            catch (Exception ex) { throw new LibraryException(string.Format("VectorList.Append error:\n{0}", ex.Message)); }
        }

        /// <summary>
        /// Scales uniformly, by the same factor on every axis, so the 3D bounding box fits inside
        /// the given extents. Negative targets are taken as their absolute values. An axis whose
        /// target or current extent is zero is ignored by giving it float.MaxValue. If every axis
        /// is ignored, the factor is 1. The factor can also enlarge. Example: a 10×4×0 box fitted
        /// to (5,5,0) gives ratios 0.5, 1.25 and MaxValue, so it is scaled by 0.5.
        /// </summary>
        public void Fit(float fit_x, float fit_y, float fit_z)
        {
            try
            {
                fit_x = Math.Abs(fit_x);
                fit_y = Math.Abs(fit_y);
                fit_z = Math.Abs(fit_z);

                // The diagonal PointList holds the box's opposite corners as elements 0 and 1.
                PointList final_dimensions = new PointList(new DiagonalProperties(this, 3));
                float x_length = Math.Abs(final_dimensions.Element(1).X - final_dimensions.Element(0).X);
                float y_length = Math.Abs(final_dimensions.Element(1).Y - final_dimensions.Element(0).Y);
                float z_length = Math.Abs(final_dimensions.Element(1).Z - final_dimensions.Element(0).Z);

                float x_ratio = fit_x == 0 || x_length == 0 ? float.MaxValue : fit_x / x_length;
                float y_ratio = fit_y == 0 || y_length == 0 ? float.MaxValue : fit_y / y_length;
                float z_ratio = fit_z == 0 || z_length == 0 ? float.MaxValue : fit_z / z_length;
                float shrink = Math.Min(Math.Min(x_ratio, y_ratio), z_ratio);
                if (shrink == float.MaxValue) { shrink = 1; }                
                Scale(shrink, shrink, shrink);
            }
            catch (Exception ex) { throw new LibraryException(string.Format("VectorList.Fit error:\n{0}", ex.Message)); }
        }
        
        /// <summary>
        /// Reverses the drawing direction of the whole path: list order is reversed and each
        /// segment's ends are swapped. Example: A→B, B→C becomes C→B, B→A. The result uses new
        /// Vector objects.
        /// </summary>
        public void ReverseOrder()
        {
            try
            {
                vectors.Reverse();
                List<Vector> re_vec = new List<Vector>();
                for (int i = 0; i < vectors.Count; ++i)
                {
                    Point p1 = new Point(vectors.ElementAt(i).Start.X, vectors.ElementAt(i).Start.Y, vectors.ElementAt(i).Start.Z);
                    Point p2 = new Point(vectors.ElementAt(i).End.X, vectors.ElementAt(i).End.Y, vectors.ElementAt(i).End.Z);

                    re_vec.Add(new Vector(p2, p1));
                }
                vectors = re_vec;
            }
            catch (Exception ex) { throw new LibraryException(string.Format("VectorList.ReverseOrder error:\n{0}", ex.Message)); }            
        }
        public void Rotate(float radians_x, float radians_y, float radians_z) { rotate(radians_x, radians_y, radians_z); }
        public void Rotate(double radians_x, double radians_y, double radians_z) { rotate(radians_x, radians_y, radians_z); }        
        /// <summary>
        /// Rotates every point about the origin axes by building separate X, Y and Z rotation
        /// transforms. X and Y are combined first, then Z with that result, so the order is fixed
        /// even when some angles are zero. If any ScanPack call does not return RetVal_ok, the
        /// method returns before writing back, leaving the list as it was. InitializeScanPack is
        /// called before the library is used, here and in every other transform method.
        /// </summary>
        private void rotate(double radians_x, double radians_y, double radians_z)
        {
            try
            {
                // Create the initial transform.
                Xform_3d_type z_transform = new Xform_3d_type();
                Xform_3d_type final_transform = new Xform_3d_type();
                Xform_3d_type temp_transform = new Xform_3d_type();
                Xform_3d_type temp_transform2 = new Xform_3d_type();
                InitializeScanPack();
                temp_transform = XformRotateX(radians_x);
                temp_transform2 = XformRotateY(radians_y);
                z_transform = XformRotateZ(radians_z);
                if (ScanPackLib.spk_mult_xform(ref temp_transform2, ref temp_transform, ref final_transform) != ScanPackHelper.RetVals.RetVal_ok) { return; }
                if (ScanPackLib.spk_mult_xform(ref z_transform, ref final_transform, ref final_transform) != ScanPackHelper.RetVals.RetVal_ok) { return; }
                // Allocate an array of floats to hold the 3d coordinates to be transformed.
                float[] float_array = ToArrayOfFloats();                
                // Apply the transform to the points.
                if (ScanPackLib.spk_xform_point_field(ref final_transform, (uint)vectors.Count * (uint)Vector.PointsPerVector, 0, 1, float_array, float_array.Length) != ScanPackHelper.RetVals.RetVal_ok) { return; };                                        
                // Writes the transformed coordinates back into the existing Vector objects in
                // place.
                ToVectorList(float_array);
            }
            catch (Exception ex) { throw new LibraryException(string.Format("VectorList.Rotate error:\n{0}", ex.Message)); }
        }
        public void Rotate(float radians_z) { rotate_z(radians_z); }
        public void Rotate(double radians_z) { rotate_z(radians_z); }       
        /// <summary>
        /// Same as rotate but with a single Z rotation. The coordinates are written back only when
        /// the transform call succeeds.
        /// </summary>
        private void rotate_z(double radians_z)
        {
            try
            {
                // Create the initial transform.
                Xform_3d_type final_transform = new Xform_3d_type();
                InitializeScanPack();
                final_transform = XformRotateZ(radians_z);                          
                // Allocate an array of floats to hold the 3d coordinates to be transformed.
                float[] float_array = ToArrayOfFloats();
                // Apply the transform to the points.
                if (ScanPackLib.spk_xform_point_field(ref final_transform, (uint)vectors.Count * (uint)Vector.PointsPerVector, 0, 1, float_array, float_array.Length) == ScanPackHelper.RetVals.RetVal_ok) { ToVectorList(float_array); };                               
            }
            catch (Exception ex) { throw new LibraryException(string.Format("VectorList.rotate error:\n{0}", ex.Message)); }
        }
        /// <summary>
        /// Scales each axis by its own factor with a ScanPack scale transform. Like the rotations,
        /// it leaves the list unchanged when a ScanPack call fails.
        /// </summary>
        public void Scale(float x_dim, float y_dim, float z_dim)
        {
            try
            {
                Xform_3d_type transform = new Xform_3d_type();
                InitializeScanPack();
                if (ScanPackLib.spk_gen_scale_xform(x_dim, y_dim, z_dim, ref transform) != ScanPackHelper.RetVals.RetVal_ok) { return; }
                float[] float_array = ToArrayOfFloats();
                if (ScanPackLib.spk_xform_point_field(ref transform, (uint)vectors.Count * (uint)Vector.PointsPerVector, 0, 1, float_array, float_array.Length) != ScanPackHelper.RetVals.RetVal_ok) { return; };
                ToVectorList(float_array);
            }
            catch (Exception ex) { throw new LibraryException(string.Format("VectorList.Scale error:\n{0}", ex.Message)); }
        }
        public void Scale(float scale_factor)
        {
            try
            {
                Xform_3d_type transform = new Xform_3d_type();
                InitializeScanPack();
                if (ScanPackLib.spk_gen_scale_xform(scale_factor, scale_factor, scale_factor, ref transform) != ScanPackHelper.RetVals.RetVal_ok) { return; }
                float[] float_array = ToArrayOfFloats();
                if (ScanPackLib.spk_xform_point_field(ref transform, (uint)vectors.Count * (uint)Vector.PointsPerVector, 0, 1, float_array, float_array.Length) != ScanPackHelper.RetVals.RetVal_ok) { return; };
                ToVectorList(float_array);
            }
            catch (Exception ex) { throw new LibraryException(string.Format("VectorList.Scale error:\n{0}", ex.Message)); }
        }
        
        /// <summary>
        /// Replaces each segment by the pieces from SplitVector, keeping their order.
        /// list_of_original_vectors is the same List object as vectors, so it is emptied while the
        /// pieces are made, and vectors is then pointed at the new list.
        /// </summary>
        public void Split(float max_length)
        {
            try
            {
                List<Vector> list_of_original_vectors = vectors;
                List<Vector> list_of_split_vectors = new List<Vector>();
                while (list_of_original_vectors.Count > 0)
                {
                    List<Vector> split_vectors = SplitVector(list_of_original_vectors[0], max_length);
                    list_of_split_vectors.AddRange(split_vectors);
                    list_of_original_vectors.RemoveAt(0);
                }
                vectors = list_of_split_vectors;
            }
            catch (Exception ex) { throw new LibraryException(string.Format("VectorList.Split error:\n{0}", ex.Message)); }
        }
        /// <summary>
        /// Cuts the first segment at its midpoint. The second half stays first and the first half
        /// moves to the end of the list, so a closed loop now starts mid-way along its old first
        /// edge. Example: (0,0)→(2,0) becomes (1,0)→(2,0) at the front and (0,0)→(1,0) at the back.
        /// An empty list is left alone.
        /// </summary>
        public void SplitFirstAndRotateOrder()
        {
            try
            {
                if (vectors.Count > 0)
                {
                    // V is a separate copy, so after the first segment's Start is moved, V still
                    // holds the original start.
                    Vector V = new Vector(vectors.First());
                    vectors.First().Start.X = 0.5f * (V.Start.X + V.End.X);
                    vectors.First().Start.Y = 0.5f * (V.Start.Y + V.End.Y);
                    vectors.First().Start.Z = 0.5f * (V.Start.Z + V.End.Z);
                    // Set copies the midpoint's coordinates into V.End, so V ends where the
                    // shortened first segment now begins.
                    V.End.Set(vectors.First().Start);
                    vectors.Add(V);
                }
            }
            catch (Exception ex) { throw new LibraryException(string.Format("VectorList.SplitFirstAndRotateOrder error:\n{0}", ex.Message)); }            
        }
        /// <summary>
        /// Moves the first segment's Start backwards along its own direction by length; a negative
        /// length shortens it instead. Example: (0,0)→(4,0) with length 1 becomes (−1,0)→(4,0). For
        /// a zero-length segment the divisor is set to 1, and since the direction is zero the point
        /// does not move.
        /// </summary>
        public void ExtendFirst(float length)
        {
            try
            {
                if (vectors.Count > 0)
                {
                    float current_length = vectors.First().Length;
                    if (current_length == 0.0f) { current_length = 1.0f; }
                    Point x = new Point(length * (vectors.First().End.X - vectors.First().Start.X) / current_length, length * (vectors.First().End.Y - vectors.First().Start.Y) / current_length, length * (vectors.First().End.Z - vectors.First().Start.Z) / current_length);
                    vectors.First().Start.X -= x.X;
                    vectors.First().Start.Y -= x.Y;
                    vectors.First().Start.Z -= x.Z;
                }
            }
            catch (Exception ex) { throw new LibraryException(string.Format("VectorList.ExtendFirst error:\n{0}", ex.Message)); }
        }
        /// <summary>
        /// Same as ExtendFirst but moves the last segment's End forwards along its direction.
        /// </summary>
        public void ExtendLast(float length)
        {
            try
            {
                if (vectors.Count > 0)
                {
                    float current_length = vectors.Last().Length;
                    if (current_length == 0.0f) { current_length = 1.0f; }
                    Point x = new Point(length * (vectors.Last().End.X - vectors.Last().Start.X) / current_length, length * (vectors.Last().End.Y - vectors.Last().Start.Y) / current_length, length * (vectors.Last().End.Z - vectors.Last().Start.Z) / current_length);
                    vectors.Last().End.X += x.X;
                    vectors.Last().End.Y += x.Y;
                    vectors.Last().End.Z += x.Z;
                }
            }
            catch (Exception ex) { throw new LibraryException(string.Format("VectorList.ExtendLast error:\n{0}", ex.Message)); }            
        }
        /// <summary>
        /// Cuts a segment into equal-length pieces no longer than max_vector_length, splitting off
        /// one piece at a time. Each time the remaining length is divided into n parts, where n is
        /// the quotient plus 0.999 truncated, and the first part is split off. Example: length 10
        /// with max 3 gives n=4 and a 2.5 piece; the remaining 7.5 gives n=3 and 2.5; then 5 gives
        /// n=2 and 2.5; the last 2.5 stops the loop. That is four equal pieces.
        /// </summary>
        private List<Vector> SplitVector(Vector vector, float max_vector_length)
        {
            try
            {
                List<Vector> list_of_split_vectors = new List<Vector>();
                Vector temp_vector = (Vector)vector.Clone();
                // The 1.001 margin keeps a segment that is only a rounding error longer than the
                // limit from being split into an extra sliver.
                while (temp_vector.Length > max_vector_length * 1.001)
                {
                    Vector left_vector = new Vector(temp_vector);
                    Vector right_vector = new Vector(temp_vector);
                    int number_of_divisions = (int)((temp_vector.Length / max_vector_length) + 0.999);
                    double scale = 1.0 / number_of_divisions;
                    // divider is Start + (End − Start) × 1/n, the first of the n equal cut points.
                    Point divider = new Point(temp_vector.Start.Sum(temp_vector.End.Diff(temp_vector.Start).Scale(scale)));
                    left_vector.End = divider;
                    right_vector.Start = divider;
                    list_of_split_vectors.Add((Vector)left_vector.Clone());
                    temp_vector = (Vector)right_vector.Clone();
                }
                list_of_split_vectors.Add((Vector)temp_vector.Clone());
                return list_of_split_vectors;
            }
            catch (Exception ex) { throw new LibraryException(string.Format("SplitVector error:\n{0}", ex.Message)); }
        }
        /// <summary>
        /// Adds the offset to every point in place, through the stored Vector references.
        /// </summary>
        public void Shift(float x, float y, float z)
        {
            try
            {
                for (int i = 0; i < vectors.Count; ++i)
                {
                    vectors.ElementAt(i).Start.X = vectors.ElementAt(i).Start.X + x;
                    vectors.ElementAt(i).Start.Y = vectors.ElementAt(i).Start.Y + y;
                    vectors.ElementAt(i).Start.Z = vectors.ElementAt(i).Start.Z + z;
                    vectors.ElementAt(i).End.X = vectors.ElementAt(i).End.X + x;
                    vectors.ElementAt(i).End.Y = vectors.ElementAt(i).End.Y + y;
                    vectors.ElementAt(i).End.Z = vectors.ElementAt(i).End.Z + z;
                }
            }
            catch (Exception ex) { throw new LibraryException(string.Format("VectorList.Shift error:\n{0}", ex.Message)); }
        }
        public void Shift(Point p) { Shift(p.X, p.Y, p.Z); }
        public void Shift(float x, float y) { Shift(x, y, 0); }
        /// <summary>
        /// Reorders the segments. Quality chains them into connected shapes with GetFirstShape and
        /// concatenates the shapes; the segments may be flipped and are rebuilt as new Vector
        /// objects. StartProximity and LinkSize both pick, one at a time, the remaining segment
        /// whose Start is nearest the current point, with ties going to the lower index. They
        /// differ only in which point comes next, and each step searches the whole remaining list.
        /// </summary>
        public void Sort(SortType type)
        {
            try
            {
                if (type == SortType.Quality)
                {
                    bool first_shape_is_closed = false;
                    List<Vector> not_synched = new List<Vector>(vectors);
                    // Only the diagonal's length is used, inside GetFirstShape, to set the
                    // chaining tolerance to one millionth of it.
                    VectorList original_diagonal = new VectorList(new DiagonalProperties(this, 3));
                    List<Vector> first_shape = new List<Vector>();
                    List<Vector> remaining_shapes = new List<Vector>();
                    List<Vector> sorted = new List<Vector>();

                    while (not_synched.Count() > 0)
                    {
                        GetFirstShape(not_synched, original_diagonal, ref first_shape, ref remaining_shapes, ref first_shape_is_closed);
                        not_synched = remaining_shapes;
                        sorted.AddRange(first_shape);
                    }

                    vectors = sorted;
                }               
                else if (type == SortType.StartProximity)
                {
                    if (vectors.Count() > 0)
                    {
                        List<Vector> new_vectors = new List<Vector>();
                        int index = 0;
                        // The first choice is always index 0, because its start is at distance
                        // zero from p and a later index must be strictly closer to win.
                        Point p = new Point(vectors[index].Start);
                        float temp_difference = 0;

                        while (vectors.Count() > 0)
                        {
                            index = 0;
                            temp_difference = p.Sum(vectors[index].Start.Negative).Abs;
                            for (int i = 1; i < vectors.Count(); ++i)
                            {
                                float all_directions = p.Sum(vectors[i].Start.Negative).Abs;
                                if (all_directions < temp_difference)
                                {
                                    temp_difference = all_directions;
                                    index = i;
                                }
                            }
                            // StartProximity measures from the previous Start, so segments are
                            // grouped by where they begin.
                            p = vectors[index].Start;
                            new_vectors.Add(vectors[index]);
                            vectors.RemoveAt(index);
                        }
                        vectors = new_vectors;
                    }
                }
                else if (type == SortType.LinkSize)
                {
                    if (vectors.Count() > 0)
                    {
                        List<Vector> new_vectors = new List<Vector>();
                        int index = 0;
                        Point p = new Point(vectors[index].Start);
                        float temp_difference = 0;

                        while (vectors.Count() > 0)
                        {
                            index = 0;
                            temp_difference = p.Sum(vectors[index].Start.Negative).Abs;
                            for (int i = 1; i < vectors.Count(); ++i)
                            {
                                float all_directions = p.Sum(vectors[i].Start.Negative).Abs;
                                if (all_directions < temp_difference)
                                {
                                    temp_difference = all_directions;
                                    index = i;
                                }
                            }
                            // LinkSize measures from the previous End, so each next segment is the
                            // one starting nearest to where the last one finished.
                            p = vectors[index].End;
                            new_vectors.Add(vectors[index]);
                            vectors.RemoveAt(index);
                        }
                        vectors = new_vectors;
                    }
                }
            }
            catch (Exception ex) { throw new LibraryException(string.Format("VectorList.Sort error:\n{0}", ex.Message)); }
        }
        /// <summary>
        /// Joins loose open paths. The segments are chained into shapes at the tight one-millionth
        /// tolerance and split into closed and open shapes. The two nearest open shapes are then
        /// joined repeatedly while their gap is within gap_tolerance. A single remaining open shape
        /// whose ends lie within gap_tolerance is closed at their midpoint. The result lists closed
        /// shapes first, then open ones. A non-positive tolerance or an empty list returns at once.
        /// </summary>
        public void Weld(float gap_tolerance)
        {
            if (gap_tolerance <= 0) { return; }
            if (vectors.Count <= 0) { return; }
            try
            {
                bool first_shape_is_closed = false;
                List<Vector> not_synched = new List<Vector>(vectors);
                VectorList original_diagonal = new VectorList(new DiagonalProperties(this, 3));
                List<Vector> first_shape = new List<Vector>();
                List<Vector> remaining_shapes = new List<Vector>();
                List<List<Vector>> closed_shapes = new List<List<Vector>>();
                List<List<Vector>> open_shapes = new List<List<Vector>>();

                while (not_synched.Count() > 0)
                {
                    GetFirstShape(not_synched, original_diagonal, ref first_shape, ref remaining_shapes, ref first_shape_is_closed);
                    not_synched = remaining_shapes;
                    if (first_shape_is_closed == true) { closed_shapes.Add(first_shape); }
                    else { open_shapes.Add(first_shape); }
                }
                // Each round checks every pair of open shapes with GapBetweenOpenShapes and keeps
                // the smallest gap. The loop stops when that gap exceeds the tolerance or when one
                // shape is left.
                while (open_shapes.Count > 1)
                {
                    float shortest_gap = float.MaxValue;
                    int shape1 = 0;
                    int shape2 = 0;
                    for (int i = 0; i < open_shapes.Count - 1; ++i)
                    {
                        for (int j = i + 1; j < open_shapes.Count; ++j)
                        {
                            float temp_gap = GapBetweenOpenShapes(open_shapes[i], open_shapes[j]);
                            if (temp_gap < shortest_gap) { shortest_gap = temp_gap; shape1 = i; shape2 = j; }
                        }
                    }
                    if (shortest_gap <= gap_tolerance)
                    {
                        List<Vector> joined_shape = JoinOpenShapes(open_shapes[shape1], open_shapes[shape2]);
                        // shape2 is always greater than shape1, so removing shape2 first keeps the
                        // shape1 index valid.
                        open_shapes.RemoveAt(shape2);
                        open_shapes.RemoveAt(shape1);
                        open_shapes.Add(joined_shape);
                    }
                    else { break; }
                }

                // A single segment is skipped, since its start and end belong to the same segment.
                if (open_shapes.Count == 1 && open_shapes[0].Count() > 1)
                {
                    Vector v = new Vector(open_shapes[0][0].Start, open_shapes[0][open_shapes[0].Count - 1].End);
                    if (v.Length <= gap_tolerance)
                    {
                        // Both ends are moved to their midpoint. Example: ends at (0,0) and
                        // (0,0.2) both become (0,0.1).
                        Point p = ((Point)open_shapes[0][open_shapes[0].Count - 1].End.Clone()).MidPoint((Point)open_shapes[0][0].Start.Clone());
                        open_shapes[0][open_shapes[0].Count - 1].End = (Point)p.Clone();
                        open_shapes[0][0].Start = (Point)p.Clone();
                    }
                }

                // The list is rebuilt from the chained shapes, whose segments are new objects made
                // by GetFirstShape and JoinOpenShapes.
                vectors = new List<Vector>();
                foreach (List<Vector> closed in closed_shapes) { vectors.AddRange(closed); }
                foreach (List<Vector> open in open_shapes) { vectors.AddRange(open); }
            }
            catch (Exception ex) { throw new LibraryException(string.Format("VectorList.Weld error:\n{0}", ex.Message)); }
        }                
        /// <summary>
        /// The gap between two open paths is the shortest of the four distances between their outer
        /// endpoints, either end against either end.
        /// </summary>
        private float GapBetweenOpenShapes(List<Vector> shape1, List<Vector> shape2)
        {
            float e1_s2 = new Vector(shape1[shape1.Count - 1].End, shape2[0].Start).Length;
            float e1_e2 = new Vector(shape1[shape1.Count - 1].End, shape2[shape2.Count - 1].End).Length;
            float s1_s2 = new Vector(shape1[0].Start, shape2[0].Start).Length;
            float s1_e2 = new Vector(shape1[0].Start, shape2[shape2.Count - 1].End).Length;
            float gap = float.MaxValue;
            if (e1_s2 < gap) gap = e1_s2;
            if (e1_e2 < gap) gap = e1_e2;
            if (s1_s2 < gap) gap = s1_s2;
            if (s1_e2 < gap) gap = s1_e2;
            return gap;
        }
        /// <summary>
        /// Picks the closest pair of endpoints, with ties going to the earlier GapId because
        /// comparisons are strict. The shapes are then oriented so one path's end meets the other's
        /// start: shape2 is flipped for end-to-end, shape1 for start-to-start, and for start-to-end
        /// shape2 simply comes first. Both meeting endpoints are moved to their midpoint. Example:
        /// shape1 ends at (0,0) and shape2 starts at (0.2,0), so both become (0.1,0).
        /// </summary>
        private List<Vector> JoinOpenShapes(List<Vector> shape1, List<Vector> shape2)
        {
            float e1_s2 = new Vector(shape1[shape1.Count - 1].End, shape2[0].Start).Length;
            float e1_e2 = new Vector(shape1[shape1.Count - 1].End, shape2[shape2.Count - 1].End).Length;
            float s1_s2 = new Vector(shape1[0].Start, shape2[0].Start).Length;
            float s1_e2 = new Vector(shape1[0].Start, shape2[shape2.Count - 1].End).Length;
            float gap = float.MaxValue;
            GapId id = GapId.END1_TO_START2;
            bool direction = true;
            if (e1_s2 < gap) { gap = e1_s2; id = GapId.END1_TO_START2; }
            if (e1_e2 < gap) { gap = e1_e2; id = GapId.END1_TO_END2; }
            if (s1_s2 < gap) { gap = s1_s2; id = GapId.START1_TO_START2; }
            if (s1_e2 < gap) { gap = s1_e2; id = GapId.START1_TO_END2; }
            switch (id)
            {
                case GapId.END1_TO_START2: { direction = true; } break;
                case GapId.END1_TO_END2: { direction = true; shape2 = ReverseAndFlipShape(shape2); } break;
                case GapId.START1_TO_START2: { direction = true; shape1 = ReverseAndFlipShape(shape1); } break;
                // With shape2's end touching shape1's start, no flip is needed; shape2 is emitted
                // first.
                case GapId.START1_TO_END2: { direction = false; } break;
            }
            List<Vector> joined = new List<Vector>();
            if (direction)
            {
                Point p = ((Point)shape1[shape1.Count - 1].End.Clone()).MidPoint((Point)shape2[0].Start.Clone());
                for (int i = 0; i < shape1.Count; ++i)
                {
                    Point start = new Point((Point)shape1[i].Start.Clone());
                    Point end = new Point((Point)shape1[i].End.Clone());
                    // Only the last segment of the leading shape is bent to the midpoint; all
                    // other points are copied unchanged.
                    if (i == shape1.Count - 1) { end = (Point)p.Clone(); }
                    joined.Add(new Vector(start, end));
                }
                for (int i = 0; i < shape2.Count; ++i)
                {
                    Point start = new Point((Point)shape2[i].Start.Clone());
                    Point end = new Point((Point)shape2[i].End.Clone());
                    // The trailing shape's first segment starts at the same midpoint, so the
                    // joined path is continuous.
                    if (i == 0) { start = (Point)p.Clone(); }
                    joined.Add(new Vector(start, end));
                }
            }
            else
            {
                Point p = ((Point)shape2[shape2.Count - 1].End.Clone()).MidPoint((Point)shape1[0].Start.Clone());
                for (int i = 0; i < shape2.Count; ++i)
                {
                    Point start = new Point((Point)shape2[i].Start.Clone());
                    Point end = new Point((Point)shape2[i].End.Clone());
                    if (i == shape2.Count - 1) { end = (Point)p.Clone(); }
                    joined.Add(new Vector(start, end));
                }
                for (int i = 0; i < shape1.Count; ++i)
                {
                    Point start = new Point((Point)shape1[i].Start.Clone());
                    Point end = new Point((Point)shape1[i].End.Clone());
                    if (i == 0) { start = (Point)p.Clone(); }
                    joined.Add(new Vector(start, end));
                }
            }
            return joined;
        }
        /// <summary>
        /// Returns a new path that runs the other way: each segment's ends are swapped and the list
        /// order is reversed. The input list is not modified.
        /// </summary>
        private List<Vector> ReverseAndFlipShape(List<Vector> shape)
        {
            List<Vector> new_shape = new List<Vector>();
            foreach (Vector v in shape) { new_shape.Add(new Vector((Point)v.End.Clone(), (Point)v.Start.Clone())); }
            new_shape.Reverse();
            return new_shape;
        }
        /// <summary>
        /// Bends the shape around a circle. It is first centred on the origin. Then X becomes an
        /// angle, so an X distance equals arc length at radius, and Y becomes an offset from
        /// radius. Angles run from startangle at the leftmost X to endangle at the rightmost, plus
        /// a fixed kPi/2 offset. With center true the arc is split evenly about that offset. Z is
        /// dropped, and the result is shifted back by the original Center.
        /// </summary>
        public void WrapCircle(float radius, bool center)
        {
            try
            {
                VectorList O = new VectorList(vectors);
                VectorList N = new VectorList();

                Point c = O.Center;

                O.Shift(-c.X, -c.Y, -c.Z);

                PointList p = new PointList(new DiagonalProperties(O, 3));

                float xspan = p.Element(1).X - p.Element(0).X;
                float startangle;
                float endangle;
                float rotation = Support.kPi / 2;
                if (center)
                {
                    // Example: xspan 10 and radius 10 with center true give startangle 0.5 and
                    // endangle −0.5. With center false they give 0 and −1.
                    startangle = xspan / (radius) / 2;
                    endangle = startangle - xspan / (radius);
                }
                else
                {
                    startangle = 0;
                    endangle = -(xspan / (radius));
                }
                for (int i = 0; i < O.vectors.Count; ++i)
                {
                    // A point with Y=0 lands exactly on the circle; positive Y moves it outwards.
                    float r = radius + O.vectors.ElementAt(i).Start.Y;
                    // Linear interpolation: the leftmost X, p.Element(0).X, gives startangle and
                    // leftmost X plus xspan gives endangle.
                    float angle = startangle - (startangle - endangle) * (O.vectors.ElementAt(i).Start.X - p.Element(0).X) / xspan;
                    Point s = new Point((float)(r * Math.Cos(rotation + angle)), (float)(r * Math.Sin(rotation + angle)), 0);
                    r = radius + O.vectors.ElementAt(i).End.Y;
                    angle = startangle - (startangle - endangle) * (O.vectors.ElementAt(i).End.X - p.Element(0).X) / xspan;
                    Point e = new Point((float)(r * Math.Cos(rotation + angle)), (float)(r * Math.Sin(rotation + angle)), 0);
                    N.vectors.Add(new Vector(s, e));
                }
                N.Shift(c.X, c.Y, c.Z);
                vectors = new List<Vector>();
                vectors = N.vectors;
            }
            catch (Exception ex) { throw new LibraryException(string.Format("VectorList.WrapCircle error:\n{0}", ex.Message)); }
        }
        /// <summary>
        /// Rolls the shape onto a cylinder whose axis is Y. X becomes the angle x/radius,
        /// preserving arc length at radius. Z becomes an offset from radius, and Y is kept along
        /// the axis. Example: x=0, z=0 lands at (radius, 0, y) before the closing rotations. Unlike
        /// WrapCircle, the shape is not centred first, so X=0 sets where the angle starts.
        /// </summary>
        public void WrapCylinder(float radius)
        {
            try
            {
                VectorList O = new VectorList(vectors);
                VectorList N = new VectorList();

                for (int i = 0; i < O.vectors.Count;++i)
                {
                    float y = O.vectors.ElementAt(i).Start.Y;
                    float theta = O.vectors.ElementAt(i).Start.X / radius;
                    float r = radius + O.vectors.ElementAt(i).Start.Z;
                    Point s = new Point((float)(r * Math.Cos(theta)), (float)(r * Math.Sin(theta)), y);
                    y = O.vectors.ElementAt(i).End.Y;
                    theta = O.vectors.ElementAt(i).End.X / radius;
                    r = radius + O.vectors.ElementAt(i).End.Z;
                    Point e = new Point((float)(r * Math.Cos(theta)), (float)(r * Math.Sin(theta)), y);
                    N.vectors.Add(new Vector(s, e));
                }
                // The two quarter-turn rotations, about Z and then X, reorient the wrapped result;
                // the private rotate is called directly on the new list.
                N.rotate(0, 0, -Math.PI/2);                
                N.rotate(-Math.PI/2, 0, 0);
                vectors = new List<Vector>();
                vectors = N.vectors;
            }
            catch (Exception ex) { throw new LibraryException(string.Format("VectorList.WrapCylinder error:\n{0}", ex.Message)); }
        }
        /// <summary>
        /// Maps each point onto a sphere of the given radius. Z plus radius becomes the distance
        /// from the centre, and the angles come from X and Y by the formula of the chosen wrap
        /// type. The non-Linear types then place the point at those angles. Linear keeps X and Y
        /// and lifts Z onto the sphere. Any type not handled leaves both angles at 0.
        /// </summary>
        public void WrapSphere(float radius, WrapType wrap_type)
        {
            try
            {
                VectorList original = new VectorList(vectors);
                VectorList new_vectorlist = new VectorList();
                for (int i = 0; i < original.Count; ++i)
                {                    
                    float x = original.Element(i).Start.X;
                    float y = original.Element(i).Start.Y;
                    float z_shifted = original.Element(i).Start.Z + radius;
                    float latitude;
                    float longitude;
                    // Gall example: at x=0, y=0 the angles are 0 and π/2, so the point maps to
                    // (z_shifted, 0, 0) before the final rotation.
                    if (wrap_type == WrapType.Gall) { latitude = (float)(x / radius); longitude = (float)(Math.PI / 2.0 - (y) / radius); }
                    else if (wrap_type == WrapType.Mercator) { latitude = (float)(x / radius); longitude = (float)(-2.0 * Math.Atan(Math.Exp(y / radius)) + Math.PI); }
                    else if (wrap_type == WrapType.Isotropic) { latitude = (float)(Math.Atan2(y, x)); longitude = (float)(Math.Sqrt(x * x + y * y) / radius); }
                    else if (wrap_type == WrapType.Stereographic) { latitude = (float)(x * Math.Sqrt(2) / radius); longitude = (float)(Math.PI / 2 - 2 * Math.Atan(y / (radius * (1 + Math.Sqrt(2) / 2)))); }
                    else { latitude = 0; longitude = 0; }
                    Point s;
                    if (wrap_type == WrapType.Linear)
                    {
                        // Linear cannot map a point farther than radius from the axis, so the
                        // whole segment is dropped if either end lies outside; continue skips the
                        // Append.
                        if (Math.Sqrt(x * x + y * y) > radius) { continue; }
                        // Example: radius 10 and point (6,0,0) give 10 × cos(asin(0.6)) = 8 for
                        // the new Z.
                        s = new Point(x, y, (float)(z_shifted * Math.Cos(Math.Asin(Math.Sqrt(x * x + y * y) / radius))));
                    }
                    else { s = new Point((float)(z_shifted * Math.Cos(latitude) * Math.Sin(longitude)), (float)(z_shifted * Math.Sin(latitude) * Math.Sin(longitude)), (float)(z_shifted * Math.Cos(longitude))); }
                    
                    x = original.Element(i).End.X;
                    y = original.Element(i).End.Y;
                    z_shifted = original.Element(i).End.Z + radius;
                    if (wrap_type == WrapType.Gall) { latitude = (float)(x / radius); longitude = (float)(Math.PI / 2.0 - (y) / radius); }
                    else if (wrap_type == WrapType.Mercator) { latitude = (float)(x / radius); longitude = (float)(-2.0 * Math.Atan(Math.Exp(y / radius)) + Math.PI); }
                    else if (wrap_type == WrapType.Isotropic) { latitude = (float)(Math.Atan2(y, x)); longitude = (float)(Math.Sqrt(x * x + y * y) / radius); }
                    else if (wrap_type == WrapType.Stereographic) { latitude = (float)(x * Math.Sqrt(2) / radius); longitude = (float)(Math.PI / 2 - 2 * Math.Atan(y / (radius * (1 + Math.Sqrt(2) / 2)))); }
                    else { latitude = 0; longitude = 0; }
                    Point e;
                    if (wrap_type == WrapType.Linear)
                    {
                        if (Math.Sqrt(x * x + y * y) > radius) { continue; }
                        e = new Point(x, y, (float)(z_shifted * Math.Cos(Math.Asin(Math.Sqrt(x * x + y * y) / radius))));
                    }
                    else { e = new Point((float)(z_shifted * Math.Cos(latitude) * Math.Sin(longitude)), (float)(z_shifted * Math.Sin(latitude) * Math.Sin(longitude)), (float)(z_shifted * Math.Cos(longitude))); }
                    new_vectorlist.Append(new Vector(s, e));
                }                
                // Only the angle-based wraps get the two reorienting quarter turns; Isotropic and
                // Linear results are left as computed.
                if (wrap_type != WrapType.Isotropic && wrap_type != WrapType.Linear) { new_vectorlist.rotate(0, 0, -Math.PI / 2); new_vectorlist.rotate(-Math.PI / 2, 0, 0); }
                vectors = new List<Vector>();
                vectors = new_vectorlist.vectors;
            }
            catch (Exception ex) { throw new LibraryException(string.Format("VectorList.WrapSphere error:\n{0}", ex.Message)); }
        }

        /// <summary>
        /// An index at or past Count returns a new default Vector instead of throwing. A negative
        /// index makes ElementAt throw, and that is rewrapped.
        /// </summary>
        public Vector Element(int index)
        {
            try
            {
                if (index >= vectors.Count) { return new Vector(); }
                else { return vectors.ElementAt(index); }
            }
            catch (Exception ex) { throw new LibraryException(string.Format("VectorList.Element error:\n{0}", ex.Message)); }
        }     
        /// <summary>
        /// Returns in closed_shapes only the segments whose two ends both touch some other
        /// remaining segment's end. Passes repeat until one removes nothing, because dropping a
        /// dangling segment can leave its neighbour dangling next. It works on clones, so this list
        /// is left intact. Endpoints count as touching within one millionth of the bounding
        /// diagonal.
        /// </summary>
        public void RemoveAnyUnclosedShapes(ref VectorList closed_shapes)
        {
            try
            {
                bool removed_any = true;
                VectorList original_diagonal = new VectorList(new DiagonalProperties(this, 3));
                float fraction = original_diagonal.Element(0).Length / 1e6f;
                List<Vector> vectors_temp = vectors.Select(v => (Vector)v.Clone()).ToList();
                checks = 0;
                while (removed_any == true)
                {
                    removed_any = false;
                    for (int s = 0; s < vectors_temp.Count; ++s)
                    {
                        if (VectorIsWellConnected(vectors_temp, s, fraction) == false)
                        {
                            // Stepping s back re-examines the element that just moved into the
                            // removed slot.
                            vectors_temp.RemoveAt(s);
                            s--;
                            removed_any = true;
                        }
                    }
                }
                closed_shapes = new VectorList();
                closed_shapes.vectors = vectors_temp;
            }
            catch (Exception ex) { throw new LibraryException(string.Format("VectorList.RemoveAnyUnclosedShapes error:\n{0}", ex.Message)); }
        }
        /// <summary>
        /// Reports whether both ends of shapes[s] meet an end of another segment, in either
        /// direction, within approximation_error. For inner indices the list neighbours are checked
        /// first, which settles well-ordered outlines quickly. Any end still unmatched is then
        /// checked against every other segment. The first and last indices go straight to the full
        /// scan.
        /// </summary>
        public bool VectorIsWellConnected(List<Vector> shapes, int s, float approximation_error)
        {
            try
            {
                bool connected_start_point = false;
                bool connected_end_point = false;
                Point p1_s = shapes[s].Start;
                Point p1_e = shapes[s].End;
                if (s > 0 && s < shapes.Count - 1)
                {
                    if (AlmostEqual(p1_s, shapes[s - 1].Start, approximation_error) || AlmostEqual(p1_s, shapes[s - 1].End, approximation_error)) { connected_start_point = true; }
                    if (AlmostEqual(p1_e, shapes[s + 1].Start, approximation_error) || AlmostEqual(p1_e, shapes[s + 1].End, approximation_error)) { connected_end_point = true; }
                    if (connected_start_point && connected_end_point) { return true; }
                }
                for (int s2 = 0; s2 < shapes.Count; ++s2)
                {
                    if (s2 != s)
                    {
                        checks++;
                        if (connected_start_point == false) { if (AlmostEqual(p1_s, shapes[s2].Start, approximation_error) || AlmostEqual(p1_s, shapes[s2].End, approximation_error)) { connected_start_point = true; } }
                        if (connected_end_point == false) { if (AlmostEqual(p1_e, shapes[s2].Start, approximation_error) || AlmostEqual(p1_e, shapes[s2].End, approximation_error)) { connected_end_point = true; } }
                        if (connected_start_point && connected_end_point) { return true; }
                    }
                }
                return false;
            }
            catch (Exception ex) { throw new LibraryException(string.Format("VectorIsWellConnected error:\n{0}", ex.Message)); }
        }
        /// <summary>
        /// Starting from the first segment, grows one connected path by attaching remaining
        /// segments at either end. A segment is flipped where needed so the path runs head to tail,
        /// and each attached segment is rebuilt from new Points. Growth stops when the path's start
        /// meets its end, or when a full pass adds nothing. The path counts as closed only with
        /// more than two segments, so a two-segment out-and-back is returned open. Empty input
        /// gives an empty path.
        /// </summary>
        private void GetFirstShape(List<Vector> all_shapes, VectorList all_shapes_diagonal, ref List<Vector> first_shape, ref List<Vector> remaining_shapes, ref bool first_shape_is_closed)
        {
            try
            {
                first_shape_is_closed = false;
                first_shape = new List<Vector>();
                remaining_shapes = new List<Vector>();
                remaining_shapes.AddRange(all_shapes);
                if (remaining_shapes.Count == 0) { return; }
                first_shape.Add(remaining_shapes[0]);
                remaining_shapes.RemoveAt(0);
                // The chaining tolerance is one millionth of the whole drawing's bounding diagonal
                // length.
                float fraction = all_shapes_diagonal.Element(0).Length / 1e6f;
                while (remaining_shapes.Count > 0)
                {
                    int local_count = first_shape.Count;
                    for (int i = 0; i < remaining_shapes.Count; ++i)
                    {
                        if (AlmostEqual(first_shape[first_shape.Count - 1].End, remaining_shapes[i].Start, fraction))
                        {
                            first_shape.Add(new Vector(new Point(remaining_shapes[i].Start), new Point(remaining_shapes[i].End)));
                            remaining_shapes.RemoveAt(i);
                        }                        
                        else if (AlmostEqual(first_shape[first_shape.Count - 1].End, remaining_shapes[i].End, fraction))
                        {
                            // Example: the path ends at (1,0) and the candidate is (2,0)→(1,0), so
                            // it is added as (1,0)→(2,0).
                            first_shape.Add(new Vector(new Point(remaining_shapes[i].End), new Point(remaining_shapes[i].Start)));
                            remaining_shapes.RemoveAt(i);
                        }
                        else if (AlmostEqual(first_shape[0].Start, remaining_shapes[i].Start, fraction))
                        {
                            first_shape.Insert(0, new Vector(new Point(remaining_shapes[i].End), new Point(remaining_shapes[i].Start)));
                            remaining_shapes.RemoveAt(i);
                        }                        
                        else if (AlmostEqual(first_shape[0].Start, remaining_shapes[i].End, fraction))
                        {
                            first_shape.Insert(0, new Vector(new Point(remaining_shapes[i].Start), new Point(remaining_shapes[i].End)));
                            remaining_shapes.RemoveAt(i);
                        }
                        else { continue; }
                        // Closure is tested after each attachment, so the method returns as soon
                        // as the loop closes, even with segments left over.
                        if (AlmostEqual(first_shape[0].Start, first_shape[first_shape.Count - 1].End, fraction))
                        {
                            if (first_shape.Count > 2) { first_shape_is_closed = true; }
                            return;
                        }
                        // After one attachment the scan restarts, because indices have shifted and
                        // the path's ends have moved.
                        break;
                    }
                    if (local_count == first_shape.Count) { return; }
                }
            }
            catch (Exception ex) { throw new LibraryException(string.Format("VectorList.GetFirstShape error:\n{0}", ex.Message)); }
        }
        /// <summary>
        /// Packs the coordinates six floats per segment: Start X, Y, Z then End X, Y, Z. The stride
        /// is Point.Dimensions × Vector.PointsPerVector, and the fixed offsets 0–5 match a stride
        /// of six. Example: segment 2's Start.X sits at index 12. ScanPack transforms this array,
        /// and ToVectorList(float[]) reads it back.
        /// </summary>
        internal float[] ToArrayOfFloats()
        {            
            // Allocate an array of floats to hold the 3d coordinates to be transformed.
            float[] float_array = new float[vectors.Count * Point.Dimensions * Vector.PointsPerVector];
            try
            {
                for (int i = 0; i < vectors.Count; ++i)
                {
                    float_array[i * Point.Dimensions * Vector.PointsPerVector + 0] = vectors.ElementAt(i).Start.X;
                    float_array[i * Point.Dimensions * Vector.PointsPerVector + 1] = vectors.ElementAt(i).Start.Y;
                    float_array[i * Point.Dimensions * Vector.PointsPerVector + 2] = vectors.ElementAt(i).Start.Z;
                    float_array[i * Point.Dimensions * Vector.PointsPerVector + 3] = vectors.ElementAt(i).End.X;
                    float_array[i * Point.Dimensions * Vector.PointsPerVector + 4] = vectors.ElementAt(i).End.Y;
                    float_array[i * Point.Dimensions * Vector.PointsPerVector + 5] = vectors.ElementAt(i).End.Z;
                }
            }
            catch (Exception ex) { throw new LibraryException(string.Format("VectorList.ToArrayOfFloats error:\n{0}", ex.Message)); }
            return float_array;
        }
        /// <summary>
        /// Produces one two-point array per segment with Z discarded; this is the 2D form the fill
        /// code expects.
        /// </summary>
        internal List<PointF[]> ToListOfArraysOfPointfs()
        {
            List<PointF[]> pointf = new List<PointF[]>();
            try
            {                
                for (int i = 0; i < vectors.Count; ++i)
                {
                    List<PointF> tempPointf = new List<PointF>();
                    tempPointf.Add(new PointF(vectors.ElementAt(i).Start.X, vectors.ElementAt(i).Start.Y));
                    tempPointf.Add(new PointF(vectors.ElementAt(i).End.X, vectors.ElementAt(i).End.Y));
                    pointf.Add(tempPointf.ToArray());
                }
            }
            catch (Exception ex) { throw new LibraryException(string.Format("VectorList.ToListOfArraysOfPointfs error:\n{0}", ex.Message)); }
            return pointf;
        }
        /// <summary>
        /// Writes the array back into the existing Vector objects. The count comes from the array
        /// length, so the array must have been made by ToArrayOfFloats for this same list.
        /// </summary>
        private void ToVectorList(float[] float_array)
        {
            try
            {
                for (int i = 0; i < float_array.Length / Point.Dimensions / Vector.PointsPerVector; ++i)
                {
                    vectors.ElementAt(i).Start.X = float_array[i * Point.Dimensions * Vector.PointsPerVector + 0];
                    vectors.ElementAt(i).Start.Y = float_array[i * Point.Dimensions * Vector.PointsPerVector + 1];
                    vectors.ElementAt(i).Start.Z = float_array[i * Point.Dimensions * Vector.PointsPerVector + 2];
                    vectors.ElementAt(i).End.X = float_array[i * Point.Dimensions * Vector.PointsPerVector + 3];
                    vectors.ElementAt(i).End.Y = float_array[i * Point.Dimensions * Vector.PointsPerVector + 4];
                    vectors.ElementAt(i).End.Z = float_array[i * Point.Dimensions * Vector.PointsPerVector + 5];
                }
            }
            catch (Exception ex) { throw new LibraryException(string.Format("VectorList.ToVectorList(float[]) error:\n{0}", ex.Message)); }
        }
        /// <summary>
        /// Replaces the list with segments between consecutive points of each array, at z=0. No
        /// segment joins an array's last point back to its first, so a closed outline must repeat
        /// its first point. An array with fewer than two points adds nothing.
        /// </summary>
        private void ToVectorList(ref List<System.Drawing.PointF[]> list_of_polygons)
        {
            try
            {
                vectors = new List<Vector>();
                for (int i = 0; i < list_of_polygons.Count; ++i)
                {
                    PointF[] polygon = list_of_polygons[i];
                    for (int j = 0; j < polygon.GetLength(0) - 1; ++j)
                    {
                        Point p1 = new Point(polygon[j].X, polygon[j].Y, 0);
                        Point p2 = new Point(polygon[j + 1].X, polygon[j + 1].Y, 0);
                        vectors.Add(new Vector(p1, p2));
                    }
                }
            }
            catch (Exception ex) { throw new LibraryException(string.Format("VectorList.ToVectorList(ref List<PointF[]>) error:\n{0}", ex.Message)); }
        }
        /// <summary>
        /// Names the four endpoint pairings JoinOpenShapes compares; their order is the tie-break
        /// order.
        /// </summary>
        private enum GapId { END1_TO_START2, END1_TO_END2, START1_TO_START2, START1_TO_END2 }
    }    
}
