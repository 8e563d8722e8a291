/*
 * Shows one run against the scanner library. spk_open is called first. spk_get_sync_domain then
 * fills the handle sdh, which is passed to every settings wrapper and to the stage. After that, an
 * optional file from the command line is read into vectors. Main returns 0 when it finishes, and 1
 * when there is no scanner or a LibraryException is thrown.
 */
using PriraTor;
using ScanPackHelper;
using System;

namespace Example
{
    // Opens the scanner (the driver's stand-in under Mono), sets and reads a few settings, and prints them;
    // then reads the DXF, SVG or HPGL file named on the command line into vectors and prints them.
    internal static class Program
    {
        private static int Main(string[] args)
        {
            try
            {
                uint sdh = 0;
                ScanPackLib.spk_open();
                uint rc = ScanPackLib.spk_get_sync_domain("scanner", ref sdh);
                // A nonzero return code is printed as its SPK_RC name, and Main returns 1 before
                // any setting is touched.
                if (rc != 0) { Console.WriteLine("no scanner: {0}", (SPK_RC)rc); return 1; }
                Console.WriteLine("scanner handle {0}, driver {1}", sdh, ScanPackLib.ScanPackDllFilePath());

                ScanPackLib.GetLaserDescription(sdh, out LaserDescription laser);
                Console.WriteLine("laser {0} ({1}), {2}-{3} W", laser.Model, laser.SN, laser.MinPower, laser.MaxPower);

                // The object initializer sets Value only after the constructor has taken the
                // handle. The line that follows prints whatever the property returns afterwards.
                PortB portB = new PortB(sdh) { Value = 0x5A };
                Console.WriteLine("port B = 0x{0:X}", portB.Value);

                PointParameters point = new PointParameters(sdh) { Velocity = 250f, LinkRate = 40f };
                Console.WriteLine("point velocity {0}, link rate {1}", point.Velocity, point.LinkRate);

                VectorParameters vector = new VectorParameters(sdh) { MidVelocity = 1200f, LaserOnAdjust = 5f };
                Console.WriteLine("vector mid velocity {0}, laser on adjust {1}", vector.MidVelocity, vector.LaserOnAdjust);

                Stage stage = new Stage(sdh);
                // Position is read after Move, so the printed coordinates show the stage state
                // that follows the move to (10, 20, 0).
                stage.Move(new Point(10, 20, 0));
                Point p = stage.Position;
                Console.WriteLine("stage at ({0}, {1}, {2})", p.X, p.Y, p.Z);

                // Vectors from a DXF, SVG or HPGL file named on the command line.
                if (args.Length > 0)
                {
                    string file = args[0];
                    // The extension is lowercased, so "part.SVG" is still read as SVG. Any
                    // extension other than .svg or .dxf falls through to the HPGL reader, for
                    // example "part.plt" or a file with no extension.
                    string extension = System.IO.Path.GetExtension(file).ToLowerInvariant();
                    // The SVG reader is given an open stream, while the DXF and HPGL readers are
                    // given the file name.
                    VectorList vectors = extension == ".svg" ? new VectorList(new SvgProperties { Stream = System.IO.File.OpenRead(file), SegmentCoefficient = 1 })
                        : extension == ".dxf" ? new VectorList(new DxfProperties { FileName = file })
                        : new VectorList(new HpglProperties { FileName = file });
                    PointList diagonal = new PointList(new DiagonalProperties(vectors, 2));
                    Console.WriteLine("{0}: {1} vectors", file, vectors.Count);
                    // The end points are printed only when the diagonal list holds exactly two
                    // points.
                    if (diagonal.Count == 2)
                        Console.WriteLine("from ({0}, {1}) to ({2}, {3})", diagonal.Element(0).X, diagonal.Element(0).Y, diagonal.Element(1).X, diagonal.Element(1).Y);
                    // Prints at most the first five vectors. With 3 vectors it prints 3, and with
                    // 40 it prints 5.
                    for (int i = 0; i < vectors.Count && i < 5; i++)
                    {
                        Vector v = vectors.Element(i);
                        Console.WriteLine("  ({0}, {1}) -> ({2}, {3})", v.Start.X, v.Start.Y, v.End.X, v.End.Y);
                    }
                }
                return 0;
            }
            catch (LibraryException ex)
            {
                Console.WriteLine(ex.Message);
                return 1;
            }
        }
    }
}
