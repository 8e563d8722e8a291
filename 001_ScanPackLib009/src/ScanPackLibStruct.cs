using System;
using System.Runtime.InteropServices;

namespace ScanPackHelper
{
    /// <summary>
    /// The Marker Configuration
    /// </summary>
    /// <remarks>
    /// From Scanpack.dll
    /// </remarks>
    public static partial class ScanPackLib
    {
        public enum STAGES : int
        {
            NUM_STAGES = 4,
            NUM_DIM = 3,
            STAGE_A = 0x00000001,
            STAGE_B = 0x00000002,
            STAGE_C = 0x00000004,
            STAGE_D = 0x00000008
        };

        public enum STAGE_CONFIG : int
        {
            HOME_POLARITY = 0x00000001,
            HOME_SINGE_ENDED = 0x00000002,
            DIRECTION = 0x00000004,
            OUTPUT_EN = 0x00000008,
            PULSE_DIR = 0x00000010,
            CC_CCW = 0x00000020,
            CLEAR_EN = 0x00000040,
            AUTO_WRAP = 0x00000080,
            AUTO_INIT_STAGES = 0x00010000,
            AUTO_CLR_STAGES = 0x00020000,
            FORCE_INIT_STAGES = 0x00040000,
            FIRST_INIT_STAGES = 0x00080000,
            SIMULATE_ENCOD = 0x00100000
        };

        public enum ROTARY_CONFIG : int
        {
            DIS_STAGE_A = 0x00000001,
            DIS_STAGE_C = 0x00000004,
            ROTARY_SEL_GP0 = 0x00000010,
            ROTARY_SEL_GP1 = 0x00000020
        };

        public enum COORDINATION_FLAGS : int
        {
            WAIT_INVIEW_X = 0x00010000,
            WAIT_INVIEW_Y = 0x00020000,
            WAIT_INVIEW_Z = 0x00040000,
            WAIT_POS_RESET_A = 0x00100000,
            WAIT_POS_RESET_B = 0x00200000,
            WAIT_POS_RESET_C = 0x00400000,
            USE_STAGE_A = 0x00000001,
            USE_STAGE_B = 0x00000002,
            USE_STAGE_C = 0x00000004,
            STAGE_MASTER = 0x00000010,
            RETURN_TO_ZERO = 0x00000020,
            REORDER_EXECUTION = 0x00000040,
            AUTO_RESET_TRACK = 0x00000080
        };

        public enum COORDINATION_MODE : int
        {
            COORDINATION_OFF = 0,
            STAGE_TRACKING = 1,
            ROBOT_TRACKING = 2,
            ROBOT_STATIONARY = 3,
            STAGE_AUTO = 4
        };

        /// <summary>
        /// Parameters that control the coordination between the robot and stage motion.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct Coordination_params_type
        {
            public uint Mode;
            public uint Flags;
            public uint WaitInvert;
            public uint WaitEdge;
            public float ResvA;
            public float ResvB;
            public float ResvC;
            public float ResvD;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct Stage_params_type
        {
            public uint Config;
            public float PulseWidthUsec;
            public int CountMin;
            public int CountMax;
            public uint CountWrap;
            public float VelocityMax;
            public float VelocityHome;
            public float VelocityTrack;
            public float BandWidthTrack;
            public float AccelMax;
            public float AccelTrack;
            public float ResvA;
            public float ResvB;
            public float ResvC;
            public float ResvD;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct Servo_params_type
        {
            public float CommandGain;
            public float BandWidthHz;
            public float Damping;
            public float IntegratorBandWidthHz;
            public float PositionFF;
            public float VelocityFF;
            public float AccelFF;
            public float FilterTimeSec;
            public float MaxVelocity;
            public float MaxAccel;
            public float ResvA;
            public float ResvB;
            public float ResvC;
            public float ResvD;
        }

        public enum LASER_SELECT : int
        {
            MAIN = 0,
            GUIDE = 1,
            FOCUS = 2,
            FOCUS_WITHOUT_GUIDE = 3,
            GUIDE_WITHOUT_FOCUS = 4
        };

        public enum LASER_STATUS : int
        {
            TEMPERATURE_ALARM = 0,
            OK = 1,
            BACK_REFLECTION = 2,
            SYSTEM_ALARM = 3,
            POWER_SUPPLY_ALARM = 4,
            LASER_NOT_READY = 5
        };

        /// <remarks>
        /// From LaserLib.dll
        /// </remarks>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct Laser_Status_Record
        {
            public uint Status;
            public float Power;
            public uint InterlockOpen;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
            public string Message;
        }

        /// <remarks>
        /// From LaserLib.dll
        /// </remarks>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        private struct Laser_specification_type
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
            public string Model;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
            public string SN;
            public int Type;
            public float MaxFreqKHz;
            public float MinFreqKHz;
            public float PulseWidthNs;
            public int Control;
            public uint Guide;
            public float MaxPowerW;
            public float MinPowerW;
            public float MaxPulseEnergyJ;
            public float M2;
            public float WavelengthNm;
            public float MaxDuty;
            public float ResvA;
            public float ResvB;
            public float ResvC;
            public float ResvD;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct Raster_params_type
        {
            public int Mode;
            public float PixelPitch;
            public float LinkRate;
            public float LinkSettleTC;
            public float PulseWidth;
            public float PixelFreq;
            public int Replication;
            public int PixelCount;
        }

        public enum WAIT_EVENT_TYPES : int
        {
            XY_POSITION = 0x00000001,
            TIMER = 0x00000002,
            START = 0x00000004,
            STOP_ = 0x00000008,
            POWEROK = 0x00000010,
            INTERLK_OK = 0x00000020,
            GPI0 = 0x00000100,
            GPI1 = 0x00000200,
            GPI2 = 0x00000400,
            GPI3 = 0x00000800,
            IN_VIEW_X = 0x00010000,
            IN_VIEW_Y = 0x00020000,
            IN_VIEW_Z = 0x00040000,
            COORD_DONE = 0x00080000,
            ENC_RESET_A = 0x00100000,
            ENC_RESET_B = 0x00200000,
            ENC_RESET_C = 0x00400000,
            MOVE_DONE_A = 0x01000000,
            MOVE_DONE_B = 0x02000000,
            MOVE_DONE_C = 0x04000000
        };

        /// <remarks>
        /// From LaserLib.dll
        /// </remarks>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct Marker_Config
        {
            /// <summary>
            /// RelSpeed value in a range between 0 and 1.0
            /// </summary>
            public float RelSpeed;
            /// <summary>
            /// Laser energy value in a range between a MinPulseEnergyJ and
            /// MaxPulseEnergyJ (in Joules)
            /// </summary>
            public float Energy;
            /// <summary>
            /// Pitch value in a range between 0 and 250 (in um)
            /// </summary>
            public float Pitch;
            /// <summary>
            /// Laser pulse repetition rate in KHz
            /// </summary>
            public float Frequency;
            /// <summary>
            /// Pulse width for UV laser in ns, a range between MinPulseWidthNs and MaxPulseWidthNs
            /// set 0 for other laser types
            /// </summary>
            public float PulseWidth;
            public float ResvA;
            public float ResvB;
        };

        /** 
         * Specify measurement system units
         * @param
         * UNITS_MICRONS=1, UNITS_MM=2, UNITS_INCHES=3
         */
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct Config_Data
        {
            /// <summary>
            /// Peak settle velocity of servo establishing coordinates 
            /// before shooting a plane. Choose value that does not snap 
            /// rotary axis off table.
            /// </summary>
            public float PeakVelocity;     // (aka V_FILL) Choose value that does not snap rotary axis off table.
            /// <summary>
            /// Positive peak pulse repetition rate in KHz
            /// </summary>
            public float PeakFrequency;    // (aka V_PK) Choose value that avoids sparks & bridging
            /// <summary>
            /// PeakPower means that this value is a unique combination of Laser Power 
            /// and pulse width. Pre-select allowable values.
            /// </summary>
            public float PeakPower;    // (aka PEAK_Power) Choose value that avoids bridging
            public uint Units;   // SPK_UNITS_SI = 1, SPK_UNITS_MM = 2, SPK_UNITS_INCHES = 3
            public float RelSpeed;      // Usually set to the value 1.0
            public float Energy;        // Laser energy in joules
            public float Pitch; // Pitch to use for spot pattern fill is DIAMETER * Pitch / 100
            public float ResvA;
            public float ResvB;
            public float ResvC;
            public float ResvD;
        };

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct Config_Status
        {
            #region Units of measurement
            /// <summary>
            /// Maximum speed --- in simulation this is used for RelStartPt solution
            /// </summary>
            public float Max_Speed;        // (a.k.a V_MAX) maximum jog velocity
            /// <summary>
            /// RelStartPt is the distance in microns from bolt edge to be used as
            /// the starting point to draw vectors.
            /// </summary>
            public float RelStartPt; // relative starting point from focused spot
            /// <summary>
            /// Used to model the energy absorbtion of material being processed (in ???)
            /// </summary>
            public float Kqual;
            /// <summary>
            /// Minimum pulse energy for the Laser (in Joules)
            /// </summary>
            public float Emin; // min pulse energy for device as configured
            /// <summary>
            /// Maximum pulse energy for the Laser (in Joules)
            /// </summary>
            public float Emax; // max pulse energy for device as configured
            /// <summary>
            /// Maximum power for Laser (in ???)
            /// </summary>
            public float Pmax;             // Pmax = f * Emax

            public float V0;               // Velocity at start of vector being shot (microns/sec)
            public float V1;               // Velocity at end of vector being shot (microns/sec)

            public float MidVelocity;   // midvelocity is the peak of the function.
            public float EndVelocity;

            public float Acceleration;
            public float MaxRadialError;
            #endregion

            public int Mode;     // TARGET_1D, etc.  Controls which simulation to
                                 // use to determine RelStartPt 

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 1024)]
            public string Message;
        };

        /// <remarks>
        /// From LaserLib.dll
        /// </remarks>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct Laser_Table_Entry
        {
            public float Velocity;
            public float Frequency;
            public float Power;
            public float PulseWidth;
        };

        /// <remarks>
        /// From LaserLib.dll
        /// </remarks>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct Laser_Table_Entry_Bag
        {
            public const int Size = 8;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = Size)]
            public Laser_Table_Entry[] laser_table_entries;
        };

        /// <remarks>
        /// From LaserLib.dll
        /// </remarks>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct Weld_Config_Data
        {
            public float KeyHoleTime;
            public float KeyHoleDelay;
            public float KeyHoleLaserPower;
            public float KeyHolePulseWidth;
            public float KeyHolePulseFreq;
            public float WeldVelocity;
            public float WeldLaserPower;
            public float WeldPulseFreq;
            public float WeldPulseWidth;
            public uint WobbleType;     // see ScanPack.dll
            public float WobbleFreq;
            public float WobbleAmplitude;
            public float WobbleTimeDelay;
            public float ResvA;
            public float ResvB;
            public float ResvC;
            public float ResvD;

            public override string ToString()
            {
                return ("\nKeyHoleTime = "+KeyHoleTime + 
                                    " \nKeyHoleDelay = "+KeyHoleDelay + 
                                    " \nKeyHoleLaserPower = "+KeyHoleLaserPower + 
                                    " \nKeyHolePulseWidth = "+KeyHolePulseWidth + 
                                    " \nKeyHolePulseFreq = "+KeyHolePulseFreq + 
                                    " \nWeldVelocity = "+WeldVelocity + 
                                    " \nWeldLaserPower = "+WeldLaserPower + 
                                    " \nWeldPulseFreq = "+WeldPulseFreq + 
                                    " \nWeldPulseWidth = "+WeldPulseWidth + 
                                    " \nWobbleType = "+WobbleType + 
                                    " \nWobbleFreq = "+WobbleFreq + 
                                    " \nWobbleAmplitude = "+WobbleAmplitude + 
                                    " \nWobbleTimeDelay = "+WobbleTimeDelay+" \n");
            }
        };

        /// <remarks>
        /// From LaserLib.dll
        /// </remarks>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct Weld_Point_Config_Data
        {
            public float WeldTime;
            public float WeldLaserPower;
            public float WeldPulseFreq;
            public float WeldPulseWidth;
            public uint WobbleType;     // see ScanPackLib.cs
            public float WobbleFreq;
            public float WobbleAmplitude;
            public float WobbleTimeDelay;
            public float ResvA;
            public float ResvB;
            public float ResvC;
            public float ResvD;

            public override string ToString()
            {
                return ("\nWeldTime = "+WeldTime +
                        " \nWeldLaserPower = "+WeldLaserPower +
                        " \nWeldPulseFreq = "+WeldPulseFreq +
                        " \nWeldPulseWidth = "+WeldPulseWidth +
                        " \nWobbleType = "+WobbleType +
                        " \nWobbleFreq = "+WobbleFreq +
                        " \nWobbleAmplitude = "+WobbleAmplitude +
                        " \nWobbleTimeDelay = "+WobbleTimeDelay+" \n");
 
            }
        };

        /// <remarks>
        /// From LaserLib.dll
        /// </remarks>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct Scan_Vectors_Config_Data
        {
            public float VelocityInitial;
            public float VelocityMaximum;
            public float Acceleration;
            public float LinkRate;
            public float LinkSettle;
            public float LaserOnAdjust;
            public float LaserOffAdjust;
            public float ResvA;
            public float ResvB;
            public float ResvC;
            public float ResvD;

            public override string ToString()
            {
                return ("\nVelocityInitial = "+VelocityInitial +
                        " \nVelocityMaximum = "+VelocityMaximum +
                        " \nAcceleration = "+Acceleration +
                        " \nLinkRate = "+LinkRate +
                        " \nLinkSettle = "+LinkSettle +
                        " \nLaserOnAdjust = "+LaserOnAdjust +
                        " \nLaserOffAdjust = "+LaserOffAdjust+" \n"); 
            }
        };

        /// <remarks>
        /// From LaserLib.dll
        /// </remarks>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct Scan_Points_Config_Data
        {
            public float Velocity;
            public float LinkRate;
            public float LinkSettleTc;
            public float LaserOnAdj;
            public float LaserPower;
            public float PulseFreq;
            public float PulseWidth;
            public Int32 PulseCount;
            public float ResvA;
            public float ResvB;
            public float ResvC;
            public float ResvD;

            public override string ToString()
            {
                return ("\nVelocity = "+Velocity +
                        " \nLinkRate = "+LinkRate +
                        " \nLinkSettleTc = "+LinkSettleTc +
                        " \nLaserOnAdj = "+LaserOnAdj +
                        " \nLaserPower = "+LaserPower +
                        " \nPulseFreq = "+PulseFreq +
                        " \nPulseWidth = "+PulseWidth +
                        " \nPulseCount = "+PulseCount +" \n");
            }
        };

        /// <remarks>
        /// From ScanPack.dll
        /// </remarks>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct Bridge_status_t
        {
            public UInt32 OutObjectCount;  // current number of output object images in the data link messages.
            public UInt32 OutStalled;      // data link thread is stalled due to low intrinsic buffering capacity
            public UInt32 OutByteCount;    // current number of bytes in the output object image
            public UInt32 EventStatus;     // Bit pattern of events passed to the data link thread.
            public UInt32 WaitEventStatus; // bit pattern indicating the OR of all active wait events
            public UInt32 Warning;         // host comm mgr has an issue with JSON init file please check file and correct params.
            public UInt32 OutJobCount;     // number of frames in the translated portion of the output object
            public UInt32 JobID;           // job id most recently passed to hardware
            public UInt32 ObjectID;        // object id most recently passed to hardware
            public UInt32 FrameID;         // frame id value most recently passed to hardware
            public UInt32 IssuedObjectID;  // object id most recently passed to the trajectory generator, may be translated but not presented to hardware
            public UInt32 OutFrameCount;   // number of frames in the output object - tells number passed to hardware
            public float ResvA;
            public float ResvB;
            public float ResvC;
            public float ResvD;
        };

        /// <remarks>
        /// From LaserLib.dll
        /// </remarks>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct MessageBag
        {
            public const int Size = 1024;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = Size)]
            public string Message;
        };

        /// <remarks>
        /// From LaserLib.dll
        /// </remarks>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct ScannerFile
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
            public string name;
            public UInt32 ResvA;
               public UInt32 ResvB;
               public UInt32 ResvC;
            public UInt32 ResvD;
        }

        /// <remarks>
        /// From LaserLib.dll
        /// </remarks>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct ScannerFileBag
        {
            public const int Size = 256;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = Size)]
            public ScannerFile[] scanner_file;
        }

        /// <remarks>
        /// From LaserLib.dll
        /// </remarks>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct SyncDomainDescriptor
        {
            public UInt32 handle;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
            public string name;       // remote system
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
            public string shortname;  // local system, appended to remote for disambiguation
        }

        /// <remarks>
        /// From LaserLib.dll
        /// </remarks>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct SyncDomainDescriptorBag
        {
            public const int Size = 256;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = Size)]
            public SyncDomainDescriptor[] sdds;
        };

        /// <summary>
        /// The  Unique handle (UInt32) to use with the SpkC++ API to identify an
        /// Ethernet-based control system -Matches name in 
        /// spkSystem::InitializeAppSpk.xml startup file.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct SyncDomainInformation
        {
            /// <summary>
            /// IP address of the laser control computer.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 40)]
            public string m_LaserIpaddress;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 40)]
            public string m_LaserFileHostname;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 40)]
            public string m_LaserFileIpaddress;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 40)]
            public string m_LaserPathConfiguration;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 40)]
            public string m_LaserPathHome;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 40)]
            public string m_LaserPathVersion;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 40)]
            public string m_LaserUsername;
        };

        /// <remarks>
        /// From LaserLib.dll
        /// </remarks>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct SyncDomainNames
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
            public string name;       // remote system
            public UInt32 ConnectionStatus;		// 0 = not created, 1 = opening, 2=opened, 3=failed to open, 4=abnormal close
            public UInt32 ResvA;
              public UInt32 ResvB;
              public UInt32 ResvC;
            public UInt32 ResvD;
        }

        /// <remarks>
        /// From LaserLib.dll
        /// </remarks>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct SyncDomainNamesBag
        {
            public const int Size = 256;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = Size)]
            public SyncDomainNames[] sdn;
        };

        /// <remarks>
        /// From LaserLib.dll
        /// </remarks>
        [StructLayout(LayoutKind.Sequential)]
        public struct VersionInformation
        {
            // can have extra stuffed at the end if caller uses larger structure
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
            public string description;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
            public string part_number;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
            public string version_number;
        }

        /// <remarks>
        /// From ScanPack.dll
        /// </remarks>
        [StructLayout(LayoutKind.Sequential)]
        public struct VersionInfoBag
        {
            public const int Size = 32;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = Size)]
            public VersionInformation[] v_info;
        }

        public enum EciFlowControl :  int
        {
           // set ReadyFlag
           ECI_FLOW_CNTRL_READY_SIG      = 0x0001
        // initial reset has been completed, power has been applied
        // new setting takes effect at next  ecLink_flow_control
        // S/W command - write output port 10C to read this value 

        // Only provides active high response so only SET is visible as signal is active.
        ,ECI_FLOW_CNTRL_ACTIVE_SIG       = 0x0002

        // Only provides active high response so only SET is visible as signal is active.
        ,ECI_FLOW_CNTRL_ERROR_SIG        = 0x0004

        ,ECI_FLOW_CNTRL_HW_ENAB          = 0x0010
        ,ECI_FLOW_CNTRL_STOP_ERR         = 0x0020

        ,ECI_FLOW_CNTRL_FIFO_EXIT        = 0x0040
        // sends output command as if exit had happened, FIFO not reset, use as notification method

        ,ECI_FLOW_CNTRL_FIFO_RELEASE     = 0x0080
        // FIFO never filled, reset bit to zero

        // SW Commmand
        ,ECI_FLOW_CNTRL_FIFO_RESET       =0x0100
        // FIFO reset, auto clr
        };

    }  
}  // namespace
