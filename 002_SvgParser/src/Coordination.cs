/*
 * Wraps the coordination parameter block of the ScanPack library in typed properties for one
 * handle. Every getter fills a fresh parameter structure with spk_get_coordination_parameters and
 * returns one field cast to an enum. Every setter first fetches the same structure, replaces one
 * field and writes the whole structure back with spk_set_coordination_parameters, so the other
 * fields keep the values the library reported. Nothing is cached: each property access is its own
 * library round trip, and changing several properties means several separate get-and-set pairs.
 * Any failure, whether a zero handle or a non-zero return code, reaches the caller as a
 * LibraryException with a coordination parameter error prefix.
 */
using System;
using WaitEvent = ScanPackHelper.ScanPackLib.WAIT_EVENT_TYPES;

namespace PriraTor
{
    public class Coordination
    {
        /// <summary>
        /// Bit masks kept in the Flags field of the parameter structure; they combine freely, e.g.
        /// UseStageA | StageMaster is 1 + 16 = 17, and WaitInViewX | WaitEncodA is 0x10000 +
        /// 0x100000 = 0x110000.
        /// </summary>
        [System.Flags] public enum CoordinationFlags
        {
            /// <summary>
            /// The wait bits form two groups of three: bits 16 to 18 for the view axes and bits 20
            /// to 22 for the encoders, with bit 19 left unnamed.
            /// </summary>
            WaitInViewX = 1 << 16, 
            WaitInViewY = 1 << 17, 
            WaitInViewZ = 1 << 18, 
            WaitEncodA = 1 << 20, 
            WaitEncodB = 1 << 21,
            WaitEncodC = 1 << 22, 

            /// <summary>
            /// The low byte holds the stage-use bits 0 to 2 for stages A to C and the behaviour
            /// bits 4 to 7; bit 3 is unnamed.
            /// </summary>
            UseStageA = 1 << 0, 
            UseStageB = 1 << 1,
            UseStageC = 1 << 2, 
            StageMaster = 1 << 4, 
            ReturnToZero = 1 << 5,
            ReOrderExecution = 1 << 6, 
            AutoResetTracking = 1 << 7
        }

        /// <summary>
        /// Stored in and read from the Mode field of the parameter structure as a plain unsigned
        /// number.
        /// </summary>
        public enum CoordinationMode
        {
            Off = 0,
            StageTrack = 1, 
            RobotTrack = 2,
            RobotStationary = 3, 
            StageAuto = 4
        }

        /// <summary>
        /// Handle passed to every library call; each accessor rejects the value 0 before any call
        /// is made.
        /// </summary>
        private readonly uint sdh;
        public Coordination(uint sdh) { this.sdh = sdh; }

        public CoordinationMode Mode
        {
            get
            {
                try
                {
                    uint e;
                    ScanPackHelper.SPK_RC rc;
                    ScanPackHelper.ScanPackLib.Coordination_params_type CoordinationParams;

                    // A new default structure is passed by reference to the call below, which
                    // fills it.
                    CoordinationParams = new ScanPackHelper.ScanPackLib.Coordination_params_type();

                    // Thrown inside the try, so the catch below also wraps it and the caller sees
                    // "Coordination Parameter error:\nno scanner connected".
                    if (sdh == 0) throw new LibraryException(string.Format("no scanner connected",0));
                    e = ScanPackHelper.ScanPackLib.spk_get_coordination_parameters(sdh, ref CoordinationParams);
                    // The return code is cast to SPK_RC only so that its name appears in the
                    // message; any non-zero value counts as a failure.
                    rc = (ScanPackHelper.SPK_RC)e; if (e != 0) throw new LibraryException(string.Format("Error calling ScanPackLib.spk_get_coordination_parameters: {0}", rc));

                    // The cast does not check the value: a stored number outside 0 to 4 comes back
                    // as an unnamed CoordinationMode value, not as an error.
                    return (CoordinationMode)(CoordinationParams.Mode);
                }
                catch (Exception ex)
                {
                    // Every exception from the block, including the LibraryException thrown just
                    // above, is rewrapped here, giving messages such as "Coordination Parameter
                    // error:\nError calling ScanPackLib.spk_get_coordination_parameters: <code
                    // name>"; only the message of the original exception is carried over.
                    throw new LibraryException(string.Format("Coordination Parameter error:\n{0}", ex.Message));
                }
            }
            // Read-modify-write: the current structure is fetched first so that writing it back
            // changes only Mode.
            set
            {
                try
                {
                    uint e;
                    ScanPackHelper.SPK_RC rc;
                    ScanPackHelper.ScanPackLib.Coordination_params_type CoordinationParams;

                    CoordinationParams = new ScanPackHelper.ScanPackLib.Coordination_params_type();

                    if (sdh == 0) throw new LibraryException(string.Format("no scanner connected", 0));

                    // Without this fetch, the write below would send default values for every
                    // field other than Mode.
                    e = ScanPackHelper.ScanPackLib.spk_get_coordination_parameters(sdh, ref CoordinationParams);
                    rc = (ScanPackHelper.SPK_RC)e; if (e != 0) throw new LibraryException(string.Format("Error calling ScanPackLib.spk_get_coordination_parameters: {0}", rc));

                    // The enum is stored as its underlying number, e.g. RobotStationary becomes 3;
                    // no range check is done.
                    CoordinationParams.Mode = (uint)value;

                    e = ScanPackHelper.ScanPackLib.spk_set_coordination_parameters(sdh, ref CoordinationParams);
                    rc = (ScanPackHelper.SPK_RC)e; if (e != 0) throw new LibraryException(string.Format("Error calling ScanPackLib.spk_set_coordination_parameters: {0}", rc));


                }
                catch (Exception ex)
                {
                    // Failures in either the fetch or the write come out with this prefix, and the
                    // inner message names the call that failed.
                    throw new LibraryException(string.Format("Coordination  Parameter error:\n{0}", ex.Message));
                }
            }
        }

        /// <summary>
        /// Exposes the Flags field as a CoordinationFlags bit set, using the same fetch-then-write
        /// pattern as Mode.
        /// </summary>
        public CoordinationFlags Flags
        {
            get
            {
                try
                {
                    uint e;
                    ScanPackHelper.SPK_RC rc;

                    ScanPackHelper.ScanPackLib.Coordination_params_type CoordinationParams;

                    CoordinationParams = new ScanPackHelper.ScanPackLib.Coordination_params_type();

                    if (sdh == 0) throw new LibraryException(string.Format("no scanner connected", 0));

                    e = ScanPackHelper.ScanPackLib.spk_get_coordination_parameters(sdh, ref CoordinationParams);
                    rc = (ScanPackHelper.SPK_RC)e; if (e != 0) throw new LibraryException(string.Format("Error calling ScanPackLib.spk_get_coordination_parameters: {0}", rc));

                    // Bits the enum does not name pass through the cast unchanged, so a value read
                    // here and assigned back keeps them.
                    return (CoordinationFlags)(CoordinationParams.Flags);
                }
                catch (Exception ex)
                {
                    throw new LibraryException(string.Format("Coordination Parameter error:\n{0}", ex.Message));
                }
            }
            // Assigning replaces the whole flag word rather than OR-ing bits into it; to turn on
            // one flag, read, combine and assign, e.g. Flags = Flags | ReturnToZero, which costs
            // two fetches and one write.
            set
            {
                try
                {
                    uint e;
                    ScanPackHelper.SPK_RC rc;
                    ScanPackHelper.ScanPackLib.Coordination_params_type CoordinationParams;

                    CoordinationParams = new ScanPackHelper.ScanPackLib.Coordination_params_type();

                    if (sdh == 0) throw new LibraryException(string.Format("no scanner connected", 0));

                    e = ScanPackHelper.ScanPackLib.spk_get_coordination_parameters(sdh, ref CoordinationParams);
                    rc = (ScanPackHelper.SPK_RC)e; if (e != 0) throw new LibraryException(string.Format("Error calling ScanPackLib.spk_get_coordination_parameters: {0}", rc));

                    CoordinationParams.Flags = (uint)value;

                    e = ScanPackHelper.ScanPackLib.spk_set_coordination_parameters(sdh, ref CoordinationParams);
                    rc = (ScanPackHelper.SPK_RC)e; if (e != 0) throw new LibraryException(string.Format("Error calling ScanPackLib.spk_set_coordination_parameters: {0}", rc));

                }
                catch (Exception ex)
                {
                    throw new LibraryException(string.Format("Coordination  Parameter error:\n{0}", ex.Message));
                }
            }
        }

        /// <summary>
        /// WaitInvert and WaitEdge both use the library's WAIT_EVENT_TYPES under the alias
        /// WaitEvent, each stored in its own field of the same structure.
        /// </summary>
        public WaitEvent WaitInvert
        {
            get
            {
                try
                {
                    uint e;
                    ScanPackHelper.SPK_RC rc;
                    ScanPackHelper.ScanPackLib.Coordination_params_type CoordinationParams;

                    CoordinationParams = new ScanPackHelper.ScanPackLib.Coordination_params_type();

                    if (sdh == 0) throw new LibraryException(string.Format("no scanner connected", 0));

                    e = ScanPackHelper.ScanPackLib.spk_get_coordination_parameters(sdh, ref CoordinationParams);
                    rc = (ScanPackHelper.SPK_RC)e; if (e != 0) throw new LibraryException(string.Format("Error calling ScanPackLib.spk_get_coordination_parameters: {0}", rc));

                    // Cast without any check, like the other getters.
                    return (WaitEvent)(CoordinationParams.WaitInvert);
                }
                catch (Exception ex)
                {
                    throw new LibraryException(string.Format("Coordination Parameter error:\n{0}", ex.Message));
                }
            }
            set
            {
                try
                {
                    uint e;
                    ScanPackHelper.SPK_RC rc;
                    ScanPackHelper.ScanPackLib.Coordination_params_type CoordinationParams;

                    CoordinationParams = new ScanPackHelper.ScanPackLib.Coordination_params_type();

                    if (sdh == 0) throw new LibraryException(string.Format("no scanner connected", 0));

                    e = ScanPackHelper.ScanPackLib.spk_get_coordination_parameters(sdh, ref CoordinationParams);
                    rc = (ScanPackHelper.SPK_RC)e; if (e != 0) throw new LibraryException(string.Format("Error calling ScanPackLib.spk_get_coordination_parameters: {0}", rc));

                    // Only WaitInvert is replaced; WaitEdge, Mode and Flags are written back as
                    // fetched.
                    CoordinationParams.WaitInvert = (uint)value;

                    e = ScanPackHelper.ScanPackLib.spk_set_coordination_parameters(sdh, ref CoordinationParams);
                    rc = (ScanPackHelper.SPK_RC)e; if (e != 0) throw new LibraryException(string.Format("Error calling ScanPackLib.spk_set_coordination_parameters: {0}", rc));

                }
                catch (Exception ex)
                {
                    throw new LibraryException(string.Format("Coordination  Parameter error:\n{0}", ex.Message));
                }
            }
        }

        /// <summary>
        /// Same pattern as WaitInvert, applied to the WaitEdge field.
        /// </summary>
        public WaitEvent WaitEdge
        {
            get
            {
                try
                {
                    uint e;
                    ScanPackHelper.SPK_RC rc;
                    ScanPackHelper.ScanPackLib.Coordination_params_type CoordinationParams;

                    CoordinationParams = new ScanPackHelper.ScanPackLib.Coordination_params_type();

                    if (sdh == 0) throw new LibraryException(string.Format("no scanner connected", 0));

                    e = ScanPackHelper.ScanPackLib.spk_get_coordination_parameters(sdh, ref CoordinationParams);
                    rc = (ScanPackHelper.SPK_RC)e; if (e != 0) throw new LibraryException(string.Format("Error calling ScanPackLib.spk_get_coordination_parameters: {0}", rc));

                    return (WaitEvent)(CoordinationParams.WaitEdge);
                }
                catch (Exception ex)
                {
                    throw new LibraryException(string.Format("Coordination Parameter error:\n{0}", ex.Message));
                }
            }
            set
            {
                try
                {
                    uint e;
                    ScanPackHelper.SPK_RC rc;
                    ScanPackHelper.ScanPackLib.Coordination_params_type CoordinationParams;

                    CoordinationParams = new ScanPackHelper.ScanPackLib.Coordination_params_type();

                    if (sdh == 0) throw new LibraryException(string.Format("no scanner connected", 0));

                    e = ScanPackHelper.ScanPackLib.spk_get_coordination_parameters(sdh, ref CoordinationParams);
                    rc = (ScanPackHelper.SPK_RC)e; if (e != 0) throw new LibraryException(string.Format("Error calling ScanPackLib.spk_get_coordination_parameters: {0}", rc));

                    // The write sends the fetched values for all other fields, so a change made to
                    // any of them between the fetch and this write is replaced by the fetched
                    // value.
                    CoordinationParams.WaitEdge = (uint)value;

                    e = ScanPackHelper.ScanPackLib.spk_set_coordination_parameters(sdh, ref CoordinationParams);
                    rc = (ScanPackHelper.SPK_RC)e; if (e != 0) throw new LibraryException(string.Format("Error calling ScanPackLib.spk_set_coordination_parameters: {0}", rc));

                }
                catch (Exception ex)
                {
                    throw new LibraryException(string.Format("Coordination  Parameter error:\n{0}", ex.Message));
                }
            }
        }
    }
}
