/*
 * Drives the stage axes of one library handle: reading the position, reading and writing an
 * offset, initialising, counting, positioning, moving, tracking and turning off stages. Points
 * cross the boundary by copying X, Y and Z into a Point_3d_type for the call, or back into a new
 * Point. Initialize, ClearCount, SetCount and SetPosition send their command and then call the
 * private WaitDone, which arms a wait mask for the selected stages and calls spk_wait. Move waits
 * through spk_wait_stage_done instead, Track calls WaitDone only when BlockQueue is true, and
 * TurnOff returns right after its command. All failures come out as LibraryException with a Stage
 * error prefix.
 */
using System;
using static PriraTor.Stage;

namespace PriraTor
{
    public class Stage
    {
        /// <summary>
        /// A bit set: A, B and C are bits 0 to 2 and ALL is 7; selections are passed to the library
        /// as their unsigned number.
        /// </summary>
        [System.Flags]
        public enum StageSelect : uint
        {
            A = 1,
            B = 2,
            C = 4,
            ALL = (A | B | C)
        }

        /// <summary>
        /// Handle passed to every library call.
        /// </summary>
        private readonly uint sdh;

        public Stage(uint sdh) { this.sdh = sdh; }

        /// <summary>
        /// Read-only; a new Point is built from the filled structure on every access.
        /// </summary>
        public Point Position
        {
            get
            {
                try
                {
                    uint e;
                    ScanPackHelper.SPK_RC rc;
                    ScanPackHelper.Point_3d_type pt;
                    pt = new ScanPackHelper.Point_3d_type();

                    e = ScanPackHelper.ScanPackLib.spk_get_stage_position(this.sdh, ref pt);
                    rc = (ScanPackHelper.SPK_RC)e; if (e != 0) throw new LibraryException(string.Format("Error calling ScanPackLib.spk_get_stage_position: {0}", rc));

                    return new Point(pt.x, pt.y, pt.z);

                }
                catch (Exception ex)
                {
                    throw new LibraryException(string.Format("Stage error:\n{0}", ex.Message));
                }
            }
        }

        public Point Offset
        {
            get
            {
                try
                {
                    uint e;
                    ScanPackHelper.SPK_RC rc;
                    ScanPackHelper.Point_3d_type pt;
                    pt = new ScanPackHelper.Point_3d_type();

                    e = ScanPackHelper.ScanPackLib.GetStageOffset(this.sdh,ref pt);
                    rc = (ScanPackHelper.SPK_RC)e; if (e != 0) throw new LibraryException(string.Format("Error calling ScanPackLib.GetStageOffset: {0}", rc));

                    return new Point(pt.x, pt.y, pt.z);
                }
                catch (Exception ex)
                {
                    throw new LibraryException(string.Format("Stage error:\n{0}", ex.Message));
                }
            }
            // The structure is built only from the given point, with no read of the old offset, so
            // all three coordinates are replaced.
            set
            {
                try
                {
                    uint e;
                    ScanPackHelper.SPK_RC rc;

                    ScanPackHelper.Point_3d_type pt;

                    pt = new ScanPackHelper.Point_3d_type();

                    pt.x = value.X;
                    pt.y = value.Y;
                    pt.z = value.Z;

                    e = ScanPackHelper.ScanPackLib.SetStageOffset(this.sdh,ref pt);
                    rc = (ScanPackHelper.SPK_RC)e; if (e != 0) throw new LibraryException(string.Format("Error calling ScanPackLib.SetStageOffset: {0}", rc));

                }
                catch (Exception ex)
                {
                    throw new LibraryException(string.Format("Stage error:\n{0}", ex.Message));
                }
            }
        }

        /// <summary>
        /// Sends spk_init_stage for the selected stages and then calls WaitDone with the same
        /// selection before returning.
        /// </summary>
        public void Initialize(StageSelect Stages)
        {
            try
            {
                uint e;
                ScanPackHelper.SPK_RC rc;

                e = ScanPackHelper.ScanPackLib.spk_init_stage(sdh, (uint)Stages);
                rc = (ScanPackHelper.SPK_RC)e; if (e != 0) throw new LibraryException(string.Format("Error calling ScanPackLib.spk_init_stage: {0}", rc));

                // WaitDone wraps its own errors with the Stage error prefix, and this catch adds a
                // second one, e.g. "Stage error:\nStage error:\nError calling
                // ScanPackLib.spk_set_wait_on_event: <code name>".
                WaitDone(Stages);
            }
            catch (Exception ex)
            {
                throw new LibraryException(string.Format("Stage error:\n{0}", ex.Message));
            }
        }

        public void ClearCount(StageSelect Stages)
        {
            try
            {
                uint e;
                ScanPackHelper.SPK_RC rc;

                e = ScanPackHelper.ScanPackLib.spk_clear_stage_count(sdh, (uint)Stages);
                rc = (ScanPackHelper.SPK_RC)e; if (e != 0) throw new LibraryException(string.Format("Error calling ScanPackLib.spk_clear_stage: {0}", rc));

                WaitDone(Stages);
            }
            catch (Exception ex)
            {
                throw new LibraryException(string.Format("Stage error:\n{0}", ex.Message));
            }
        }

        /// <summary>
        /// Passes the selection mask and Count to the library in one call, then waits on the same
        /// selection.
        /// </summary>
        public void SetCount(StageSelect Stages, int Count)
        {
            try
            {
                uint e;
                ScanPackHelper.SPK_RC rc;

                e = ScanPackHelper.ScanPackLib.spk_set_stage_count(sdh, (uint)Stages, Count);
                rc = (ScanPackHelper.SPK_RC)e; if (e != 0) throw new LibraryException(string.Format("Error calling ScanPackLib.spk_set_stage_count: {0}", rc));

                WaitDone(Stages);
            }
            catch (Exception ex)
            {
                throw new LibraryException(string.Format("Stage error:\n{0}", ex.Message));
            }
        }

        /// <summary>
        /// Sets all three coordinates in one call and so waits on ALL instead of a selection from
        /// the caller.
        /// </summary>
        public void SetPosition(Point Position)
        {
            try
            {
                uint e;
                ScanPackHelper.SPK_RC rc;
                ScanPackHelper.Point_3d_type pt;

                pt.x = Position.X;
                pt.y = Position.Y;
                pt.z = Position.Z;

                e = ScanPackHelper.ScanPackLib.spk_set_stage_position(sdh, ref pt);
                rc = (ScanPackHelper.SPK_RC)e; if (e != 0) throw new LibraryException(string.Format("Error calling ScanPackLib.spk_set_stage_position: {0}", rc));

                WaitDone(StageSelect.ALL);
            }
            catch (Exception ex)
            {
                throw new LibraryException(string.Format("Stage error:\n{0}", ex.Message));
            }
        }

        /// <summary>
        /// Returns as soon as the call succeeds; unlike the other stage commands it does not call
        /// WaitDone.
        /// </summary>
        public void TurnOff(StageSelect Stages)
        {
            try
            {
                uint e;
                ScanPackHelper.SPK_RC rc;

                e = ScanPackHelper.ScanPackLib.spk_turn_off_stage(sdh, (uint)Stages);
                rc = (ScanPackHelper.SPK_RC)e; if (e != 0) throw new LibraryException(string.Format("Error calling ScanPackLib.spk_turn_off_stage: {0}", rc));

            }
            catch (Exception ex)
            {
                throw new LibraryException(string.Format("Stage error:\n{0}", ex.Message));
            }
        }

        /// <summary>
        /// Turns a stage selection into a wait-event mask by keeping only bits 0 to 2 and shifting
        /// them to bits 24 to 26, e.g. B | C = 6 gives 6 &lt;&lt; 24 = 0x06000000 and ALL gives
        /// 0x07000000; any bit outside ALL is dropped first. The mask is set with
        /// spk_set_wait_on_event, then spk_wait is called with 0.0.
        /// </summary>
        private void WaitDone(StageSelect Stages)
        {
            try
            {
                uint e;
                ScanPackHelper.SPK_RC rc;

                e = ScanPackHelper.ScanPackLib.spk_set_wait_on_event(sdh, ((uint)(Stages & StageSelect.ALL) << 24));
                rc = (ScanPackHelper.SPK_RC)e; if (e != 0) throw new LibraryException(string.Format("Error calling ScanPackLib.spk_set_wait_on_event: {0}", rc));

                e = ScanPackHelper.ScanPackLib.spk_wait(sdh, 0.000f);
                rc = (ScanPackHelper.SPK_RC)e; if (e != 0) throw new LibraryException(string.Format("Error calling ScanPackLib.pk_wait: {0}", rc));

            }
            catch (Exception ex)
            {
                throw new LibraryException(string.Format("Stage error:\n{0}", ex.Message));
            }
        }

        /// <summary>
        /// Velocity and Acceleration default to 0 and are handed to spk_move_stage with
        /// acceleration first, the reverse of this method's parameter order.
        /// </summary>
        public void Move(Point Position,float Velocity = 0,float Acceleration = 0)
        {
            try
            {
                uint e;
                ScanPackHelper.SPK_RC rc;
                ScanPackHelper.Point_3d_type pt;
                pt = new ScanPackHelper.Point_3d_type();
                pt.x = Position.X;
                pt.y = Position.Y;
                pt.z = Position.Z;

                e = ScanPackHelper.ScanPackLib.spk_move_stage(sdh, Acceleration, Velocity, ref pt);
                rc = (ScanPackHelper.SPK_RC)e; if (e != 0) throw new LibraryException(string.Format("Error calling ScanPackLib.spk_move_stage: {0}", rc));

                // Completion is awaited with spk_wait_stage_done rather than WaitDone, so no
                // wait-event mask is set on this path.
                e = ScanPackHelper.ScanPackLib.spk_wait_stage_done(sdh);
                rc = (ScanPackHelper.SPK_RC)e; if (e != 0) throw new LibraryException(string.Format("Error calling ScanPackLib.spk_wait_stage_done: {0}", rc));

            }
            catch (Exception ex)
            {
                throw new LibraryException(string.Format("Stage Move error:\n{0}", ex.Message));
            }
        }

        /// <summary>
        /// Sends the point with spk_track_stage; when BlockQueue is true it then calls WaitDone
        /// with an empty selection, which makes the mask 0, and when false it returns straight
        /// after the command.
        /// </summary>
        public void Track(Point Position, bool BlockQueue = true)
        {
            try
            {
                uint e;
                ScanPackHelper.SPK_RC rc;
                ScanPackHelper.Point_3d_type pt;
                pt = new ScanPackHelper.Point_3d_type();
                pt.x = Position.X;
                pt.y = Position.Y;
                pt.z = Position.Z;

                e = ScanPackHelper.ScanPackLib.spk_track_stage(sdh, ref pt);
                rc = (ScanPackHelper.SPK_RC)e; if (e != 0) throw new LibraryException(string.Format("Error calling ScanPackLib.spk_track_stage: {0}", rc));

                if (BlockQueue) WaitDone(0);
            }
            catch (Exception ex)
            {
                throw new LibraryException(string.Format("Stage error:\n{0}", ex.Message));
            }
        }
    }
}
