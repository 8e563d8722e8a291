using System;

namespace ScanPackHelper
{
   public class Point_3D
   {
      /// <summary>
      /// X, Y and Z, the indexer and GetArray all read and write this one three-element array, so
      /// index 0 is X, 1 is Y and 2 is Z.
      /// </summary>
      private float [] ordinates = new float [3];

      public float X { get { return ordinates [0]; } set { ordinates [0] = value; } }
      public float Y { get { return ordinates [1]; } set { ordinates [1] = value; } }
      public float Z { get { return ordinates [2]; } set { ordinates [2] = value; } }

      public Point_3D ()
      {
         ordinates [0] = 0;
         ordinates [1] = 0;
         ordinates [2] = 0;
      }

      public Point_3D (float x, float y, float z)
      {
         ordinates [0] = x;
         ordinates [1] = y;
         ordinates [2] = z;
      }

      /// <summary>
      /// Only the first three elements of the array are read, so it needs at least three, and any
      /// extra ones are ignored.
      /// </summary>
      public Point_3D (float [] array)
      {
         ordinates [0] = array [0];
         ordinates [1] = array [1];
         ordinates [2] = array [2];
      }

      public Point_3D (Point_3D point)
      {
         ordinates [0] = point.X;
         ordinates [1] = point.Y;
         ordinates [2] = point.Z;
      }

      public Point_3D (Point_3d_type point)
      {
         ordinates [0] = point.x;
         ordinates [1] = point.y;
         ordinates [2] = point.z;
      }

      public static int Dimension { get { return 3; } }
      /// <summary>
      /// Returns a copy, so changing the returned array does not move the point.
      /// </summary>
      public float [] GetArray ()
      {
         float [] retArray = new float [ordinates.Length];
         for (int i = 0; i < retArray.Length; i++) {
            retArray [i] = ordinates [i];
         }

         return retArray;
      }

      /// <summary>
      /// Valid indices are 0 to 2; any other index throws IndexOutOfRangeException from the array.
      /// </summary>
      public float this [int index]
      {
         get { return ordinates [index]; }
         set { ordinates [index] = value; }
      }
   }

   public class LineSegment
   {
      private Point_3D _start;
      private Point_3D _end;

      public static int NumPoints { get { return 2; } }

      /// <summary>
      /// Keeps the given point objects by reference, so changing them later also moves this
      /// segment.
      /// </summary>
      public LineSegment (Point_3D start, Point_3D end)
      {
         _start = start;
         _end = end;
      }

      public Point_3D Start
      {
         get { return _start; }
         set { _start = value; }
      }

      public Point_3D End
      {
         get { return _end; }
         set { _end = value; }
      }

      /// <summary>
      /// Euclidean distance between the ends, for example (0,0,0) to (3,4,0) gives sqrt(9+16+0) =
      /// 5.
      /// </summary>
      public float Length { get { return (float)Math.Sqrt (Math.Pow (End.X - Start.X, 2) + Math.Pow (End.Y - Start.Y, 2) + Math.Pow (End.Z - Start.Z, 2)); } }

      public LineSegment ()
      {
         _start = new Point_3D ();
         _end = new Point_3D ();
      }

      public LineSegment (float x0, float y0, float z0, float x1, float y1, float z1)
      {
         _start = new Point_3D (x0, y0, z0);
         _end = new Point_3D (x1, y1, z1);
      }

      /// <summary>
      /// Builds new end points instead of changing the old ones, so point objects shared with other
      /// segments stay where they were.
      /// </summary>
      public void Add (Point_3D offset)
      {
         _start = new Point_3D (_start.X + offset.X, _start.Y + offset.Y, _start.Z + offset.Z);
         _end = new Point_3D (_end.X + offset.X, _end.Y + offset.Y, _end.Z + offset.Z);
      }

      public Point_3D MidPoint ()
      {
         return new Point_3D ((Start.X + End.X) / 2, (Start.Y + End.Y) / 2, (Start.Z + End.Z) / 2);
      }

      public LineSegment Reverse ()
      {
         // The new segment holds the same two point objects in swapped order, so moving a point
         // moves both segments; Tag is the only extra state carried over.
         LineSegment Reversed = new LineSegment (End, Start);
         Reversed.Tag = Tag;
         return Reversed;
      }

      public static LineSegment Offset (LineSegment original, float x, float y, float z)
      {
         // The default constructor makes fresh points, so the result shares no point objects with
         // the original, and its Tag starts as null.
         LineSegment newLineSegment = new LineSegment ();
         newLineSegment.Start.X = original.Start.X + x;
         newLineSegment.Start.Y = original.Start.Y + y;
         newLineSegment.Start.Z = original.Start.Z + z;
         newLineSegment.End.X = original.End.X + x;
         newLineSegment.End.Y = original.End.Y + y;
         newLineSegment.End.Z = original.End.Z + z;

         return newLineSegment;
      }

      /// <summary>
      /// Returns a segment that keeps the start and has the given length along the same direction.
      /// </summary>
      public LineSegment Trim (float trimAt)
      {
         // Interpolates linearly from Start, for example (0,0,0) to (10,0,0) with trimAt 4 gives a
         // ratio of 0.4 and a new end at (4,0,0); a trimAt above Length puts the end past the old
         // end.
         float remainingLengthRatio = trimAt / Length;

         float x = (1 - remainingLengthRatio) * Start.X + remainingLengthRatio * End.X;
         float y = (1 - remainingLengthRatio) * Start.Y + remainingLengthRatio * End.Y;
         float z = (1 - remainingLengthRatio) * Start.Z + remainingLengthRatio * End.Z;

         return new LineSegment (Start, new Point_3D (x, y, z));
      }

      public LineSegment Reset (Point_3D origin)
      {
         return new LineSegment ();
      }

      /// <summary>
      /// Reverse copies Tag to the new segment, Add keeps it on this segment, and Offset and Trim
      /// leave it null.
      /// </summary>
      public object Tag { get; set; }
   }

   public class LaserDescription
   {
      public string Model;
      public string SN;
      public float MaxFreq,MinFreq;

      public ControlType Control;
      public float MaxPower,MinPower;
   }
}
