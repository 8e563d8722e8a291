/*
 * Shared base of the shape lists: it converts between point and vector lists, finds bounds and
 * near-equal points, builds rotation transforms through the scanner driver, reads DXF entities
 * into points and vectors, casts points onto a triangle mesh along rays from a source, and runs
 * the support programs. ReadDxf and the projection overloads both end in ToListOfVectors or
 * ToListOfPoints, so a change there changes their results too. The driver must be opened by
 * InitializeScanPack before any Xform call, and the static flag that records this is shared by
 * every instance.
 */
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using ScanPackHelper;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;

namespace PriraTor
{
    /// <summary>
    /// What VectorList, PointList and RasterList share: conversions between points and vectors, bounds,
    /// the driver's transforms, DXF reading, projection onto a mesh, and the support programs.
    /// </summary>
    public class Support
    {
        public const float kPi = (float)Math.PI;

        /// <summary>
        /// Static, so the driver is opened once per process whichever subclass instance asks first.
        /// </summary>
        private static bool scanpack_initialized;

        /// <summary>
        /// Loads the scanner driver once; its transform functions need no scanner.
        /// </summary>
        protected void InitializeScanPack()
        {
            try
            {
                // The flag is set only after spk_open returns, so a failed open is tried again on
                // the next call.
                if (!scanpack_initialized)
                {
                    ScanPackLib.spk_open();
                    scanpack_initialized = true;
                }
            }
            catch (Exception ex)
            {
                // Only the inner message is kept, prefixed with the function name.
                throw new LibraryException(string.Format("InitializeScanPack error:\n{0}", ex.Message));
            }
        }

        protected Xform_3d_type XformRotateX(double radians) { return Xform(ScanPackLib.spk_gen_rotate_xform_x, radians, "spk_gen_rotate_xform_x"); }
        protected Xform_3d_type XformRotateY(double radians) { return Xform(ScanPackLib.spk_gen_rotate_xform_y, radians, "spk_gen_rotate_xform_y"); }
        protected Xform_3d_type XformRotateZ(double radians) { return Xform(ScanPackLib.spk_gen_rotate_xform_z, radians, "spk_gen_rotate_xform_z"); }

        /// <summary>
        /// Matches the driver's rotate generators, which fill a transform through ref and return a
        /// status code.
        /// </summary>
        private delegate uint RotateXform(float radians, ref Xform_3d_type xform);

        private static Xform_3d_type Xform(RotateXform generate, double radians, string name)
        {
            Xform_3d_type xform = new Xform_3d_type();
            // The angle is narrowed to float because the driver takes single precision.
            uint e = generate((float)radians, ref xform);
            // Any status other than RetVal_ok becomes a LibraryException naming the driver
            // function and the status as an SPK_RC value.
            if (e != RetVals.RetVal_ok) throw new LibraryException(string.Format("Error calling ScanPackLib.{0}: {1}", name, (SPK_RC)e));
            return xform;
        }

        /// <summary>
        /// The start and end points of every vector.
        /// </summary>
        protected List<Point> ToListOfPoints(VectorList vector_list)
        {
            // Two points per vector, in order, so n vectors give 2n points and shared end points
            // appear twice.
            List<Point> points = new List<Point>();
            foreach (Vector v in vector_list.vectors)
            {
                points.Add(new Point(v.Start));
                points.Add(new Point(v.End));
            }
            return points;
        }

        /// <summary>
        /// Joins consecutive points; closed adds the vector from the last point back to the first.
        /// </summary>
        protected List<Vector> ToListOfVectors(PointList point_list, bool closed)
        {
            List<Vector> vectors = new List<Vector>();
            List<Point> p = point_list.points;
            // Starts at 1 so each vector joins point i-1 to i; fewer than two points give an empty
            // list.
            for (int i = 1; i < p.Count; i++)
            {
                vectors.Add(new Vector(p[i - 1], p[i]));
            }
            // A closing vector needs at least three points; with two it would only retrace the
            // single vector backwards.
            if (closed && p.Count > 2)
            {
                vectors.Add(new Vector(p[p.Count - 1], p[0]));
            }
            return vectors;
        }

        protected void MinMax(List<Point> points, ref Point min, ref Point max)
        {
            // An empty list leaves min and max as the caller passed them.
            if (points.Count == 0) return;
            min = new Point(points.Min(p => p.X), points.Min(p => p.Y), points.Min(p => p.Z));
            max = new Point(points.Max(p => p.X), points.Max(p => p.Y), points.Max(p => p.Z));
        }

        protected bool AlmostEqual(Point a, Point b, float approximation_error)
        {
            // Each axis is compared on its own, so the tolerance is a box, not a sphere: points
            // 0.1 apart in x and y still match with a tolerance of 0.1.
            return Math.Abs(a.X - b.X) <= approximation_error && Math.Abs(a.Y - b.Y) <= approximation_error && Math.Abs(a.Z - b.Z) <= approximation_error;
        }

        protected bool AlmostEqual(Point3D a, Point3D b, float approximation_error)
        {
            return Math.Abs(a.X - b.X) <= approximation_error && Math.Abs(a.Y - b.Y) <= approximation_error && Math.Abs(a.Z - b.Z) <= approximation_error;
        }

        /// <summary>
        /// Fills are hatched edge to edge in one direction: with vectors, or with points along the hatch lines.
        /// </summary>
        protected eFillType GetFillType(bool vectors, FillProperties fill)
        {
            // Both results are edge-to-edge and one-directional; the fill properties do not change
            // the choice.
            return vectors ? eFillType.VectorsUniDirectionalEdgeToEdge : eFillType.PointsUniDirectionalEdgeToEdge;
        }

        #region DXF

        /// <summary>
        /// Full circles get 64 points; arcs get their share of that, rounded up.
        /// </summary>
        private const int DxfSegmentsPerCircle = 64;

        /// <summary>
        /// Reads the ENTITIES of a DXF file: LINE, LWPOLYLINE, POLYLINE (with their closed flag), ARC, CIRCLE and POINT.
        /// Vectors go to vector_list, points (the vertices of every entity and the POINTs) to point_list; either may be null.
        /// </summary>
        protected void ReadDxf(DxfProperties dxf, PointList point_list, VectorList vector_list)
        {
            try
            {
                // A DXF file is a sequence of line pairs: a group code, then its value.
                string[] lines = File.ReadAllLines(dxf.FileName);
                List<KeyValuePair<int, string>> pairs = new List<KeyValuePair<int, string>>();
                // Stops before a last unpaired line; a code that is not an integer throws and
                // becomes a LibraryException.
                for (int i = 0; i + 1 < lines.Length; i += 2)
                {
                    pairs.Add(new KeyValuePair<int, string>(int.Parse(lines[i].Trim(), CultureInfo.InvariantCulture), lines[i + 1].Trim()));
                }
                // The lists are replaced only after the whole file has been split into pairs, so a
                // file that fails there leaves them untouched; a failure later leaves them partly
                // filled.
                if (point_list != null) point_list.points = new List<Point>();
                if (vector_list != null) vector_list.vectors = new List<Vector>();

                bool in_entities = false;
                for (int i = 0; i < pairs.Count; i++)
                {
                    // Entities and section markers begin at group code 0; the other pairs are read
                    // through DxfEntity.
                    if (pairs[i].Key != 0) continue;
                    string type = pairs[i].Value;
                    // The pair after SECTION carries the section name, so only the ENTITIES
                    // section turns reading on.
                    if (type == "SECTION" && i + 1 < pairs.Count) { in_entities = pairs[i + 1].Value == "ENTITIES"; continue; }
                    if (type == "ENDSEC") { in_entities = false; continue; }
                    if (!in_entities) continue;

                    // The pairs up to the next code 0 are this entity's attributes.
                    List<KeyValuePair<int, string>> e = DxfEntity(pairs, i + 1);
                    List<Point> shape = new List<Point>();
                    bool closed = false;
                    switch (type)
                    {
                        case "LINE":
                            shape.Add(new Point(DxfValue(e, 10), DxfValue(e, 20), DxfValue(e, 30)));
                            shape.Add(new Point(DxfValue(e, 11), DxfValue(e, 21), DxfValue(e, 31)));
                            break;
                        case "POINT":
                            shape.Add(new Point(DxfValue(e, 10), DxfValue(e, 20), DxfValue(e, 30)));
                            break;
                        case "LWPOLYLINE":
                            // Bit 1 of group 70 is the closed flag; a missing 70 reads as 0, so
                            // open.
                            closed = ((int)DxfValue(e, 70) & 1) == 1;
                            // LWPOLYLINE vertices are 2D; group 38 gives the shared z, 0 when
                            // absent.
                            float elevation = DxfValue(e, 38);
                            // Vertex x and y values repeat under codes 10 and 20 and are matched
                            // by order; unpaired extras are dropped.
                            List<float> xs = e.Where(p => p.Key == 10).Select(p => DxfFloat(p.Value)).ToList();
                            List<float> ys = e.Where(p => p.Key == 20).Select(p => DxfFloat(p.Value)).ToList();
                            for (int k = 0; k < xs.Count && k < ys.Count; k++) shape.Add(new Point(xs[k], ys[k], elevation));
                            break;
                        case "POLYLINE":
                            closed = ((int)DxfValue(e, 70) & 1) == 1;
                            // POLYLINE vertices follow as separate VERTEX entities, starting right
                            // after this entity's pairs.
                            int j = i + 1 + e.Count;
                            while (j < pairs.Count && pairs[j].Value == "VERTEX")
                            {
                                List<KeyValuePair<int, string>> v = DxfEntity(pairs, j + 1);
                                shape.Add(new Point(DxfValue(v, 10), DxfValue(v, 20), DxfValue(v, 30)));
                                j += 1 + v.Count;
                            }
                            // Moves the outer index to the last vertex pair, so the loop's
                            // increment lands on the entity after the last VERTEX and the vertices
                            // are not read again.
                            i = j - 1;
                            break;
                        case "ARC":
                        case "CIRCLE":
                            float start = type == "ARC" ? DxfValue(e, 50) * kPi / 180 : 0;
                            float end = type == "ARC" ? DxfValue(e, 51) * kPi / 180 : 2 * kPi;
                            // DXF arcs run counter-clockwise, so an end at or below the start
                            // wraps once: 270 to 90 degrees becomes a sweep of 180 degrees.
                            if (end <= start) end += 2 * kPi;
                            // Segments scale with the sweep: a 90 degree arc gives 64 x 0.25 = 16.
                            // The small subtraction keeps float rounding just above a whole number
                            // from adding one more.
                            int segments = Math.Max(1, (int)Math.Ceiling(DxfSegmentsPerCircle * (end - start) / (2 * kPi) - 1e-3));
                            closed = type == "CIRCLE";
                            // A circle drops its last point because the closing vector returns to
                            // the first: 63 + 1 = 64 points, 2 pi / 64 apart, joined by 64
                            // vectors.
                            if (closed) segments--;
                            float r = DxfValue(e, 40);
                            for (int k = 0; k <= segments; k++)
                            {
                                // For a circle the divisor stays 64, so the last point falls one
                                // step short of 2 pi rather than on the start point again.
                                double a = start + (end - start) * k / (closed ? segments + 1 : segments);
                                shape.Add(new Point(DxfValue(e, 10) + (float)(r * Math.Cos(a)), DxfValue(e, 20) + (float)(r * Math.Sin(a)), DxfValue(e, 30)));
                            }
                            break;
                        default:
                            // Unknown entity types add nothing and skip the shared append below.
                            continue;
                    }
                    if (point_list != null) point_list.points.AddRange(shape);
                    // Each entity becomes its own chain, so separate entities are never joined to
                    // each other.
                    if (vector_list != null) vector_list.vectors.AddRange(ToListOfVectors(new PointList(shape), closed));
                }
            }
            catch (Exception ex)
            {
                throw new LibraryException(string.Format("ReadDxf error:\n{0}", ex.Message));
            }
        }

        private static List<KeyValuePair<int, string>> DxfEntity(List<KeyValuePair<int, string>> pairs, int first)
        {
            List<KeyValuePair<int, string>> entity = new List<KeyValuePair<int, string>>();
            // Ends at the next group code 0 or at the end of the file.
            for (int i = first; i < pairs.Count && pairs[i].Key != 0; i++) entity.Add(pairs[i]);
            return entity;
        }

        private static float DxfValue(List<KeyValuePair<int, string>> entity, int code)
        {
            foreach (KeyValuePair<int, string> p in entity)
            {
                // The first pair with the code wins; a missing code gives 0, so a LINE without z
                // codes lies in the plane z = 0.
                if (p.Key == code) return DxfFloat(p.Value);
            }
            return 0;
        }

        private static float DxfFloat(string value)
        {
            // Invariant culture, so a comma decimal setting on the machine does not change how DXF
            // numbers are read.
            return float.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        #endregion

        #region Projection

        protected void ProjectOntoMesh(Mesh mesh, Point source, List<Point> input, ref List<Point> output)
        {
            // Points whose ray misses the mesh are dropped, so the output can be shorter than the
            // input.
            output = new List<Point>();
            foreach (Point p in input)
            {
                Point hit = ProjectOntoMesh(mesh, source, p);
                if (hit != null) output.Add(hit);
            }
        }

        protected void ProjectOntoMesh(Mesh mesh, Point source, List<Point> input, ref List<Vector> output)
        {
            List<Point> points = new List<Point>();
            ProjectOntoMesh(mesh, source, input, ref points);
            // Only the points that hit are joined, so a point that misses leaves a vector straight
            // across from its previous to its next hit.
            output = ToListOfVectors(new PointList(points), false);
        }

        protected void ProjectOntoMesh(Mesh mesh, Point source, List<Vector> input, ref List<Vector> output)
        {
            output = new List<Vector>();
            foreach (Vector v in input)
            {
                Point start = ProjectOntoMesh(mesh, source, v.Start);
                Point end = ProjectOntoMesh(mesh, source, v.End);
                // A vector is kept only when both ends hit; it is not split where the mesh ends.
                if (start != null && end != null) output.Add(new Vector(start, end));
            }
        }

        protected void ProjectOntoMesh(Mesh mesh, Point source, List<Vector> input, ref List<Point> output)
        {
            List<Vector> vectors = new List<Vector>();
            ProjectOntoMesh(mesh, source, input, ref vectors);
            // Gives two points per kept vector, so shared end points repeat.
            output = ToListOfPoints(new VectorList(vectors));
        }

        /// <summary>
        /// Where the ray from source through p first meets a triangle of the mesh; null when it misses.
        /// </summary>
        private static Point ProjectOntoMesh(Mesh mesh, Point source, Point p)
        {
            double[] o = { source.X, source.Y, source.Z };
            // The ray direction is p minus source, so a distance of 1 lands on p itself; hits
            // before and past p are both accepted.
            double[] d = { p.X - source.X, p.Y - source.Y, p.Z - source.Z };
            double best = double.MaxValue;
            // Ray-triangle test of Möller and Trumbore, trying every triangle and keeping the
            // nearest hit.
            foreach (IndexTriangle t in mesh.Triangles)
            {
                double[] a = Coordinates(mesh.Vertices[t.V1]), b = Coordinates(mesh.Vertices[t.V2]), c = Coordinates(mesh.Vertices[t.V3]);
                double[] e1 = { b[0] - a[0], b[1] - a[1], b[2] - a[2] };
                double[] e2 = { c[0] - a[0], c[1] - a[1], c[2] - a[2] };
                double[] h = Cross(d, e2);
                double det = Dot(e1, h);
                // A determinant near zero means the ray runs parallel to the triangle's plane.
                if (Math.Abs(det) < 1e-12) continue;
                double[] s = { o[0] - a[0], o[1] - a[1], o[2] - a[2] };
                double u = Dot(s, h) / det;
                // u and v are barycentric coordinates; the hit lies inside the triangle only when
                // u, v and u + v are all in 0 to 1.
                if (u < 0 || u > 1) continue;
                double[] q = Cross(s, e1);
                double v = Dot(d, q) / det;
                if (v < 0 || u + v > 1) continue;
                double distance = Dot(e2, q) / det;
                // Hits at or behind the source are ignored, so a source lying on the surface does
                // not catch itself.
                if (distance > 1e-9 && distance < best) best = distance;
            }
            if (best == double.MaxValue) return null;
            return new Point((float)(o[0] + best * d[0]), (float)(o[1] + best * d[1]), (float)(o[2] + best * d[2]));
        }

        private static double[] Coordinates(Point3D p) { return new[] { p.X, p.Y, p.Z }; }
        private static double Dot(double[] a, double[] b) { return a[0] * b[0] + a[1] * b[1] + a[2] * b[2]; }
        private static double[] Cross(double[] a, double[] b) { return new[] { a[1] * b[2] - a[2] * b[1], a[2] * b[0] - a[0] * b[2], a[0] * b[1] - a[1] * b[0] }; }

        #endregion

        #region Support programs

        /// <summary>
        /// The folder beside the assembly that holds tile.bmp and the support programs Hershey.exe and Hpgl2Gcx.exe.
        /// </summary>
        protected string SupportFilesPath()
        {
            // Relative to the assembly's own location, not to the current directory.
            return Path.Combine(Path.GetDirectoryName(typeof(Support).Assembly.Location), "Support");
        }

        /// <summary>
        /// A writable work folder for the support programs' files.
        /// </summary>
        protected string DataFilesPath()
        {
            string path = Path.Combine(Path.GetTempPath(), "PriraTor");
            // Does nothing when the folder already exists.
            Directory.CreateDirectory(path);
            return path;
        }

        /// <summary>
        /// Runs a program in work_dir and returns its standard output; false when it fails or does not end within timeout_ms.
        /// </summary>
        protected bool RunProcess(string exe, string args, string work_dir, int timeout_ms, ref string stdout)
        {
            try
            {
                ProcessStartInfo info = new ProcessStartInfo(exe, args)
                {
                    WorkingDirectory = work_dir,
                    UseShellExecute = false,
                    CreateNoWindow = true,
                    RedirectStandardOutput = true
                };
                using (Process process = Process.Start(info))
                {
                    // Output is read while the program runs so that a full pipe buffer cannot hold
                    // the program up until the timeout.
                    System.Threading.Tasks.Task<string> output = process.StandardOutput.ReadToEndAsync();
                    if (!process.WaitForExit(timeout_ms))
                    {
                        // The timeout message is wrapped once more by the catch below, under
                        // "RunProcess error".
                        process.Kill();
                        throw new LibraryException(string.Format("{0} did not end within {1} ms", exe, timeout_ms));
                    }
                    stdout = output.Result;
                    // A nonzero exit code returns false with the output already stored in stdout.
                    return process.ExitCode == 0;
                }
            }
            catch (Exception ex)
            {
                throw new LibraryException(string.Format("RunProcess error:\n{0}", ex.Message));
            }
        }

        #endregion
    }
}
