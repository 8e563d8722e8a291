/*
 * These xUnit tests drive the scanner device wrappers through one sync-domain handle that
 * Scanner.Open obtains for each test. Most tests write values through a wrapper's properties or
 * methods and read them back, so they rely on the driver keeping state per handle between calls.
 * Other tests check the helpers that flatten and unflatten line segments and the text of the
 * driver's config records. The last test checks that a zero or never-issued handle fails with a
 * LibraryException whose message names the condition or the driver's error code.
 */
using PriraTor;
using ScanPackHelper;
using System;
using Xunit;

namespace Tests
{
    // Jobs D1-D10: the device classes on the scanner driver's stand-in (stubs/ScanPackDriver).
    public class DeviceTests
    {
        /// <summary>
        /// xUnit builds a fresh class instance for every test, so this initializer opens a handle
        /// anew each time, and a failed open fails the test before its body runs.
        /// </summary>
        private readonly uint sdh = Scanner.Open();

        [Fact]
        public void OpenScannerGivesHandleLaserDescriptionAndDriverPath()
        {
            Assert.NotEqual(0u, sdh);
            // A return of 0 counts as success throughout these driver calls.
            Assert.Equal(0u, ScanPackLib.GetLaserDescription(sdh, out LaserDescription laser));
            Assert.False(string.IsNullOrEmpty(laser.Model));
            Assert.True(laser.MaxPower > laser.MinPower);
            Assert.EndsWith("libscanpackstub.so", ScanPackLib.ScanPackDllFilePath());
        }

        [Fact]
        public void PortsReadWriteSetAndClearBits()
        {
            // PortA has not been written here, so this checks the value the driver starts with.
            Assert.Equal(0u, new PortA(sdh).Value);
            PortB b = new PortB(sdh);
            b.Value = 0xA5;
            Assert.Equal(0xA5u, b.Value);

            PortC c = new PortC(sdh);
            // Clearing all eight bits first makes the result independent of earlier state: setting
            // 0x0C turns on bits 2 and 3, and clearing 0x04 then leaves only 0x08.
            c.Clear(0xFF);
            c.Set(0x0C);
            c.Clear(0x04);
            Assert.Equal(0x08u, c.Value);

            PortF f = new PortF(sdh);
            // All 32 bits are cleared, then ready and error are set, active is added and error is
            // removed, which leaves active and ready.
            f.Clear(0xFFFFFFFF);
            f.Set(OutputSignalBits.ReadyBit | OutputSignalBits.ErrorBit);
            f.Set(OutputSignalBits.ActiveBit);
            f.Clear(OutputSignalBits.ErrorBit);
            Assert.Equal(OutputSignalBits.ActiveBit | OutputSignalBits.ReadyBit, f.OutputSignals);
            // The enum view OutputSignals and the raw uint Value must agree on the same bits.
            Assert.Equal((uint)(OutputSignalBits.ActiveBit | OutputSignalBits.ReadyBit), f.Value);
        }

        [Fact]
        public void PointParametersReadBackAndPulseTableTakesEntries()
        {
            PointParameters p = new PointParameters(sdh);
            p.LaserOnAdj = 1.5f; p.Mode = 2; p.Velocity = 300f; p.LinkRate = 40f; p.LinkError = 0.25f; p.LinkSettleTc = 7f;
            // Boxing keeps each value's type, so Mode must read back as the int 2; a float 2f
            // would not be equal to it.
            Assert.Equal(new object[] { 1.5f, 2, 300f, 40f, 0.25f, 7f }, new object[] { p.LaserOnAdj, p.Mode, p.Velocity, p.LinkRate, p.LinkError, p.LinkSettleTc });
            p.ClearLaserEntries();
            // The call with four arguments and the call with a fifth both have to be accepted;
            // nothing is read back.
            p.AddLaserEntry(10f, 2f, 50f, 3);
            p.AddLaserEntry(10f, 2f, 50f, 3, 20f);
        }

        [Fact]
        public void VectorParametersReadBackAndLaserTableFills()
        {
            VectorParameters v = new VectorParameters(sdh);
            v.EndVelocity = 100f; v.MidVelocity = 200f; v.LinkSettleTc = 3f; v.LinkRate = 4f; v.MaxAccelRatio = 0.5f;
            v.MaxRadialError = 0.01f; v.LaserOffAdjust = 6f; v.LaserOnAdjust = 7f; v.VertexSettleTc = 8f; v.Mode = 1;
            Assert.Equal(new object[] { 100f, 200f, 3f, 4f, 0.5f, 0.01f, 6f, 7f, 8f, 1 },
                new object[] { v.EndVelocity, v.MidVelocity, v.LinkSettleTc, v.LinkRate, v.MaxAccelRatio, v.MaxRadialError, v.LaserOffAdjust, v.LaserOnAdjust, v.VertexSettleTc, v.Mode });
            v.ClearLaserEntries();
            // 128 entries fill the table, so the 129th call must fail and the message names the
            // driver code.
            for (int i = 0; i < 128; i++) v.AddLaserEntry(100f, 20f, 1f, 50f, 10f);
            LibraryException full = Assert.Throws<LibraryException>(() => v.AddLaserEntry(100f, 20f, 1f, 50f));
            Assert.Contains("SPK_VECT_TABLE_ERROR", full.Message);
            // After clearing, the table takes entries again.
            v.ClearLaserEntries();
            v.AddLaserEntry(100f, 20f, 1f, 50f);
        }

        [Fact]
        public void WobbleAndRasterParametersReadBack()
        {
            WobbleParameters w = new WobbleParameters(sdh);
            w.Type = 1; w.Frequency = 500f; w.Amplitude = 0.2f; w.TimeDelay = 3f; w.LaserOffsetAdj = 4f; w.LaserForwardAdj = 5f; w.LaserEdgeAdj = 6f;
            Assert.Equal(new object[] { 1, 500f, 0.2f, 3f, 4f, 5f, 6f },
                new object[] { w.Type, w.Frequency, w.Amplitude, w.TimeDelay, w.LaserOffsetAdj, w.LaserForwardAdj, w.LaserEdgeAdj });

            RasterParameters r = new RasterParameters(sdh);
            r.PixelPitch = 0.05f; r.LinkRate = 9f; r.LinkSettleTc = 2f; r.Replication = 3; r.PulseWidth = 4f; r.Mode = 1; r.PixelFreq = 20f; r.PixelCount = 640;
            Assert.Equal(new object[] { 0.05f, 9f, 2f, 3, 4f, 1, 20f, 640 },
                new object[] { r.PixelPitch, r.LinkRate, r.LinkSettleTc, r.Replication, r.PulseWidth, r.Mode, r.PixelFreq, r.PixelCount });
        }

        [Fact]
        public void StageMovesAndHoldsOffset()
        {
            Stage s = new Stage(sdh);
            s.Initialize(Stage.StageSelect.ALL);
            s.ClearCount(Stage.StageSelect.A);
            s.SetCount(Stage.StageSelect.B, 100);
            s.SetPosition(new Point(1, 2, 3));
            Assert.Equal(new[] { 1f, 2f, 3f }, Xyz(s.Position));
            // Move leaves the stage at its target, and Track then adds its argument: (4, 5, 6) +
            // (0.5, 0, -1) = (4.5, 5, 5).
            s.Move(new Point(4, 5, 6), 10, 100);
            Assert.Equal(new[] { 4f, 5f, 6f }, Xyz(s.Position));
            s.Track(new Point(0.5f, 0, -1));
            Assert.Equal(new[] { 4.5f, 5f, 5f }, Xyz(s.Position));
            // Offset is kept apart from Position and reads back as written.
            s.Offset = new Point(0.1f, 0.2f, 0.3f);
            Assert.Equal(new[] { 0.1f, 0.2f, 0.3f }, Xyz(s.Offset));
            s.TurnOff(Stage.StageSelect.ALL);
        }

        [Fact]
        public void RotaryAndCoordinationReadBack()
        {
            Rotary r = new Rotary(sdh);
            r.Enable = true; r.Radius = 25f; r.Width = 80f;
            Assert.True(r.Enable);
            Assert.Equal(25f, r.Radius);
            Assert.Equal(80f, r.Width);
            // Enable is checked both ways, so a property stuck at true would fail.
            r.Enable = false;
            Assert.False(r.Enable);

            Coordination c = new Coordination(sdh);
            c.Mode = Coordination.CoordinationMode.StageTrack;
            // Two flags are combined to show that the whole mask reads back, not only a single
            // bit.
            c.Flags = Coordination.CoordinationFlags.UseStageA | Coordination.CoordinationFlags.WaitInViewX;
            c.WaitInvert = ScanPackLib.WAIT_EVENT_TYPES.GPI1;
            c.WaitEdge = ScanPackLib.WAIT_EVENT_TYPES.START;
            Assert.Equal(Coordination.CoordinationMode.StageTrack, c.Mode);
            Assert.Equal(Coordination.CoordinationFlags.UseStageA | Coordination.CoordinationFlags.WaitInViewX, c.Flags);
            Assert.Equal(ScanPackLib.WAIT_EVENT_TYPES.GPI1, c.WaitInvert);
            Assert.Equal(ScanPackLib.WAIT_EVENT_TYPES.START, c.WaitEdge);
        }

        [Fact]
        public void VectorPackingRoundTrips()
        {
            // Each segment flattens to its start x, y, z followed by its end x, y, z.
            float[] values = ScanPackLib.MakeFloatArray(new[] { new LineSegment(1, 2, 3, 4, 5, 6), new LineSegment(7, 8, 9, 10, 11, 12) });
            Assert.Equal(new float[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12 }, values);
            // The floats are regrouped three at a time, so 12 floats give 4 points and the last
            // one is (10, 11, 12).
            Point_3d_type[] points = ScanPackLib.FloatArray2Point3d(values);
            Assert.Equal(4, points.Length);
            Assert.Equal(new[] { 10f, 11f, 12f }, new[] { points[3].x, points[3].y, points[3].z });
            LineSegment segment = new LineSegment(1, 2, 3, 4, 5, 6);
            // Adding (1, 1, 1) shifts both ends, so (1, 2, 3)-(4, 5, 6) becomes (2, 3, 4)-(5, 6,
            // 7).
            segment.Add(new Point_3D(1, 1, 1));
            Assert.Equal(new[] { 2f, 3f, 4f, 5f, 6f, 7f }, ScanPackLib.MakeFloatArray(new[] { segment }));
        }

        [Fact]
        public void DriverConfigRecordsPrintOneFieldALine()
        {
            object[] records = { new ScanPackLib.Weld_Config_Data(), new ScanPackLib.Weld_Point_Config_Data(),
                new ScanPackLib.Scan_Vectors_Config_Data(), new ScanPackLib.Scan_Points_Config_Data() };
            // Each default-built record must print text that starts with a newline.
            Assert.All(records, record => Assert.StartsWith("\n", record.ToString()));
        }

        [Fact]
        public void HandleZeroIsNoScannerAndUnknownHandleNamesTheDriverCode()
        {
            // Handle 0 has to fail on a setter as well as on getters of several wrapper types.
            Assert.Contains("no scanner connected", Assert.Throws<LibraryException>(() => new PortB(0).Value = 1).Message);
            Assert.Contains("no scanner connected", Assert.Throws<LibraryException>(() => new PointParameters(0).Mode).Message);
            Assert.Contains("no scanner connected", Assert.Throws<LibraryException>(() => new Rotary(0).Radius).Message);
            Assert.Contains("no scanner connected", Assert.Throws<LibraryException>(() => new Coordination(0).Mode).Message);

            // sdh + 1 was never issued, so the error has to name the driver's unavailable-domain
            // code.
            LibraryException e = Assert.Throws<LibraryException>(() => new VectorParameters(sdh + 1).EndVelocity);
            Assert.Contains("SPK_SYNC_DOMAIN_UNAVAILABLE", e.Message);
            Assert.Contains("SPK_SYNC_DOMAIN_UNAVAILABLE", Assert.Throws<LibraryException>(() => new Stage(sdh + 1).Position).Message);
        }

        /// <summary>
        /// The point is flattened to an array so that Assert.Equal compares the coordinates one by
        /// one, exactly.
        /// </summary>
        private static float[] Xyz(Point p) { return new[] { p.X, p.Y, p.Z }; }
    }

    internal static class Scanner
    {
        /// <summary>
        /// spk_open has to succeed before spk_get_sync_domain fills sdh by ref for the domain named
        /// "scanner", and any non-zero return code fails the calling test.
        /// </summary>
        public static uint Open()
        {
            uint sdh = 0;
            Assert.Equal(0u, ScanPackLib.spk_open());
            Assert.Equal(0u, ScanPackLib.spk_get_sync_domain("scanner", ref sdh));
            return sdh;
        }
    }
}
