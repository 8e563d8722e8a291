// Stand-in for devDept Eyeshot (a commercial CAD component that is not to be had here).
// This is NOT the real component: it holds only the members that PriraTor's code uses,
// written from that code. Slicing (Mesh.Section, Surface.Section) is not implemented.
using System;
using System.Collections.Generic;
using devDept.Geometry;

namespace devDept.Eyeshot.Entities
{
    /// <summary>Something in the scene: its vertices and their bounds.</summary>
    public abstract class Entity
    {
        public Point3D[] Vertices { get; set; }
        public Point3D BoxMin { get; set; }
        public Point3D BoxMax { get; set; }

        protected Entity() { Vertices = new Point3D[0]; }

        /// <summary>Sets BoxMin and BoxMax to the bounds of Vertices ((0,0,0) both when there are none).</summary>
        protected void ComputeBoundingBox()
        {
            if (Vertices == null || Vertices.Length == 0)
            {
                BoxMin = new Point3D(0, 0, 0);
                BoxMax = new Point3D(0, 0, 0);
                return;
            }
            double minX = double.MaxValue, minY = double.MaxValue, minZ = double.MaxValue;
            double maxX = double.MinValue, maxY = double.MinValue, maxZ = double.MinValue;
            foreach (Point3D p in Vertices)
            {
                minX = Math.Min(minX, p.X); minY = Math.Min(minY, p.Y); minZ = Math.Min(minZ, p.Z);
                maxX = Math.Max(maxX, p.X); maxY = Math.Max(maxY, p.Y); maxZ = Math.Max(maxZ, p.Z);
            }
            BoxMin = new Point3D(minX, minY, minZ);
            BoxMax = new Point3D(maxX, maxY, maxZ);
        }
    }

    /// <summary>A triangle given by three indices into a mesh's Vertices.</summary>
    public class IndexTriangle
    {
        public int V1 { get; set; }
        public int V2 { get; set; }
        public int V3 { get; set; }

        public IndexTriangle(int v1, int v2, int v3) { V1 = v1; V2 = v2; V3 = v3; }
    }

    /// <summary>A triangle mesh.</summary>
    public class Mesh : Entity
    {
        public IndexTriangle[] Triangles { get; set; }

        public Mesh(Point3D[] vertices, IndexTriangle[] triangles)
        {
            if (vertices == null) throw new ArgumentNullException("vertices");
            if (triangles == null) throw new ArgumentNullException("triangles");
            foreach (IndexTriangle t in triangles)
            {
                if (t == null || t.V1 < 0 || t.V2 < 0 || t.V3 < 0 ||
                    t.V1 >= vertices.Length || t.V2 >= vertices.Length || t.V3 >= vertices.Length)
                    throw new ArgumentException("a triangle indexes a vertex that does not exist", "triangles");
            }
            Vertices = vertices;
            Triangles = triangles;
            ComputeBoundingBox();
        }

        /// <summary>Merges vertices with exactly the same coordinates and re-indexes the triangles.</summary>
        public void Weld()
        {
            var index = new Dictionary<Tuple<double, double, double>, int>();
            var merged = new List<Point3D>();
            var map = new int[Vertices.Length];
            for (int i = 0; i < Vertices.Length; i++)
            {
                Point3D p = Vertices[i];
                var key = Tuple.Create(p.X, p.Y, p.Z);
                int j;
                if (!index.TryGetValue(key, out j))
                {
                    j = merged.Count;
                    merged.Add(p);
                    index.Add(key, j);
                }
                map[i] = j;
            }
            var triangles = new IndexTriangle[Triangles.Length];
            for (int i = 0; i < Triangles.Length; i++)
                triangles[i] = new IndexTriangle(map[Triangles[i].V1], map[Triangles[i].V2], map[Triangles[i].V3]);
            Vertices = merged.ToArray();
            Triangles = triangles;
            ComputeBoundingBox();
        }

        /// <summary>Does nothing in the stand-in (the edges are only needed by Section).</summary>
        public void ComputeEdges()
        {
        }

        /// <summary>Not available in the stand-in.</summary>
        public ICurve[] Section(Plane plane, double tolerance)
        {
            throw new NotSupportedException("Mesh.Section (slicing) is not available in the Eyeshot stand-in");
        }
    }

    /// <summary>A surface (as read from IGES, which the stand-in cannot read).</summary>
    public class Surface : Entity
    {
        /// <summary>Not available in the stand-in.</summary>
        public static ICurve[] Section(IList<Surface> surfaces, Plane plane, double tolerance)
        {
            throw new NotSupportedException("Surface.Section (slicing) is not available in the Eyeshot stand-in");
        }
    }
}
