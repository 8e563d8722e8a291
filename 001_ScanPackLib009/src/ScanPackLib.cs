using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Linq;


namespace ScanPackHelper
{
    /** <summary>
     *The ScanPackLib class is a C# wrapper class around the unsafe methods
     *of ScanPack.dll. Companion classes provide wrappers around groups of
     *related ScanPack.dll methods.
     *</summary>
     */
    public static partial class ScanPackLib
    {
        #region LaserLib.dll functions

        /// <summary>
        /// This takes no sync domain handle, unlike the other LaserLib.dll calls in this file,
        /// which act on a handle from spk_get_sync_domain.
        /// </summary>
        [DllImport("LaserLib.dll")]
        public static extern UInt32 InitLaserLIB();

        /// <summary>
        /// The current units are returned through u. The return value is a status code, not the
        /// units.
        /// </summary>
        [DllImport("LaserLib.dll")]
        public static extern UInt32 GetUnits(ref UInt32 u);

        /// <summary>
        /// Takes the units value directly. GetUnits reads it back through a reference.
        /// </summary>
        [DllImport("LaserLib.dll")]
        public static extern UInt32 SetUnits(UInt32 u);

        /// <summary>
        /// The laser to use is chosen by LASER_SELECT. DisableLaser takes only the handle.
        /// </summary>
        [DllImport("LaserLib.dll")]
        public static extern UInt32 EnableLaser(
            UInt32 sdh,
            LASER_SELECT Laser);

        [DllImport("LaserLib.dll")]
        public static extern UInt32 DisableLaser(
                UInt32 sdh);

        /// <summary>
        /// Like EnableLaser, this names the laser through LASER_SELECT, while TurnOffLaser takes
        /// only the handle.
        /// </summary>
        [DllImport("LaserLib.dll")]
        public static extern UInt32 TurnOnLaser(
                UInt32 sdh,
                LASER_SELECT Laser);

        [DllImport("LaserLib.dll")]
        public static extern UInt32 TurnOffLaser(
                UInt32 sdh);

        [DllImport("LaserLib.dll")]
        public static extern UInt32 InitScanner(
                UInt32 sdh);

        /// <summary>
        /// This is private. Callers reach it through GetLaserDescription, which copies the native
        /// specification into a LaserDescription.
        /// </summary>
        [DllImport("LaserLib.dll")]
        private static extern UInt32 GetLaserType(
                UInt32 sdh,
                ref Laser_specification_type laserSpec);
        /// <summary>
        /// The native side fills the caller's Laser_Status_Record through the reference. The
        /// managed layout of the struct has to match what LaserLib.dll writes.
        /// </summary>
        [DllImport("LaserLib.dll")]
        public static extern UInt32 GetLaserStatus(
                UInt32 sdh,
                ref Laser_Status_Record status);

        /**-------------------------------------------------------------------
         *   Configure Vectors - sets the current parameters for drawing vectors.
         *@param sdh - handle  returned by SpkGetSyncDomain
         *@param VelocityInitial - initial velocity of the marker in um/sec
         *  (usually expressed in work coordinates)
         *@param VelocityMaximum - maximum velocity of the marker in um/sec
         *  (usually expressed in work coordinates)
         *@param Acceleration - instantaneous acceleration of the marker 
         *  in mm/s/s (jump speed)
         *@param LinkRate  - the frequency of laser pulses in the inter-vector link - 
         *  in this release this is disabled to allow trajectory prescribed by the robot to be followed
         *@param LinkSettle - inter-vector timeconstant - in this relaease this is defaulted to 0.00001 sec in 
         *all cases to minimize the possibility to overrun the compensator
         *@param LaserOnAdjust - the time in frames when the laser is turned on 
         *with respect to the time that the marker reaches the beginning of the line segment.
         *a positive value means that the laser comes on early
         *@param LaserOffAdjust - the time in frames when the laser is turned off 
         *with respect to the time that the marker reaches the end of the line segment.
         *a negative value means that the laser comes off early.  
         *The net effect of the LaserOnAdjust and LaserOffAdjust parameters is a translation.  
         *for the vector in the direction from A to B.
         *@param ResvA - Reserved for future use.  Set to zero.
         *@param ResvB - Reserved for future use.  Set to zero.
         *@param ResvC - Reserved for future use.  Set to zero.
         *@param ResvD - Reserved for future use.  Set to zero.
         *@param pLaserTable -- array of up to 128 entries containing defined 
         *velocity-power-frequency combinations.  
         *Zero filled entries are ignored.  Non-zero entries may be placed ANYWHERE of the array
         *and will be interpreted correctly. To be valid entry, a velocity-power-frequency
         *combination must have a velocity value in the range of VELOCITY_MIN and VELOCITY_MAX,
         *must have a power value in the range of POWER_MIN and POWER_MAX, and must have
         *a frequency and power combination that does not exceed the model specific MAX_PULSE_ENERGY 
         *specification.  The velocity values in different entries do NOT need to be in ascending order.
         *Zero velocity indicates an unused parameter entry.  This is the recommended way to invalidate
         *a table entry.  Individual tables entries can be updated without the need to retransmit
         *the entire table.  To update an entry, set the new velocity-power-frequency
         *combination at the same table index as the entry to be overwritten.
         */

        [DllImport("LaserLib.dll")]
        public static extern UInt32 ConfigVectors(
                  UInt32 sdh,
                  Marker_Config MConfig,
                  ref Config_Data Data,
                  ref Config_Status Report);

        /// <summary>
        /// This overload matches the ref Config_Status form but passes the report as a raw pointer.
        /// A caller can pass IntPtr.Zero or unmanaged memory, which the ref form cannot express.
        /// Both overloads bind to the same ConfigVectors export.
        /// </summary>
        [DllImport("LaserLib.dll")]
        public static extern UInt32 ConfigVectors(
                UInt32 sdh,
                Marker_Config MConfig,
                ref Config_Data Data,
                IntPtr Report);

        /**-------------------------------------------------------------------
         *   Get Vector Config - Gets the current vector configuration
         *@param sdh - handle  returned by SpkGetSyncDomain
         *@param VelocityInitial - initial velocity of the marker in um/sec
         *  (usually expressed in work coordinates)
         *@param VelocityMaximum - maximum velocity of the marker in um/sec
         *  (usually expressed in work coordinates)
         *@param Acceleration - instantaneous acceleration of the marker 
         *  in mm/s/s (jump speed)
         *@param LinkRate  - the frequency of laser pulses in the inter-vector link - 
         *  in this release this is disabled to allow trajectory prescribed by the robot to be followed
         *@param LinkSettle - inter-vector timeconstant - in this relaease this is defaulted to 0.00001 sec in 
         *all cases to minimize the possibility to overrun the compensator
         *@param LaserOnAdjust - the time in frames when the laser is turned on 
         *with respect to the time that the marker reaches the beginning of the line segment.
         *a positive value means that the laser comes on early
         *@param LaserOffAdjust - the time in frames when the laser is turned off 
         *with respect to the time that the marker reaches the end of the line segment.
         *a negative value means that the laser comes off early.  
         *The net effect of the LaserOnAdjust and LaserOffAdjust parameters is a translation.  
         *for the vector in the direction from A to B.
         *@param ResvA - Reserved for future use.  Set to zero.
         *@param ResvB - Reserved for future use.  Set to zero.
         *@param ResvC - Reserved for future use.  Set to zero.
         *@param ResvD - Reserved for future use.  Set to zero.
         *
         *@param pLaserTable -- array of up to 128 entries containing defined 
         *velocity-power-frequency combinations.  
         *Zero filled entries are ignored.  Non-zero entries may be placed ANYWHERE of the array
         *and will be interpreted correctly. To be valid entry, a velocity-power-frequency
         *combination must have a velocity value in the range of VELOCITY_MIN and VELOCITY_MAX,
         *must have a power value in the range of POWER_MIN and POWER_MAX, and must have
         *a frequency and power combination that does not exceed the model specific MAX_PULSE_ENERGY 
         *specification.  The velocity values in different entries do NOT need to be in ascending order.
         *Zero velocity indicates an unused parameter entry.  This is the recommended way to invalidate
         *a table entry.  Individual tables entries can be updated without the need to retransmit
         *the entire table.  To update an entry, set the new velocity-power-frequency
         *combination at the same table index as the entry to be overwritten.
         */                 
        [DllImport("LaserLib.dll")]
        public static extern UInt32 GetVectorConfig(
                  UInt32 sdh,
                  ref Config_Data Data,
                  ref Config_Status Report);

        /**-------------------------------------------------------------------
         * Configure Points - sets the current parameters for drawing points.
         *@param sdh - handle  returned by SpkGetSyncDomain
         *@param Velocity - average linear step velocity in work piece coordinates
         *stage motion step size is Velocity divided by LinkRate
         *@param LinkRate  - the frequency (Hz) of point steps.
         *point timing is based on SceanCorLib timing generator so LinkRate must be a multiple of the correction frequency:
         *100,000 Hz =f(correction) / 60.
         *@param LinkHifSettle - a hack to implement timeout in the link while waiting for data.
         *@param LaserOnAdjust - the time (sec)  when the laser is turned on with respect to the time that the marker 
         *     begins the step.  a positive value means that the laser comes on early.
         *@param LaserTablength - not used (for now).
         *@param LaserPower  - range 0 - 1 fractional value of the maximum power. The LaserPower is the average optical power
         *   payload of the defined laser setting table for a point being dwelled.
         *@param LaserFreq - the QSwitch frequency in KHz.  This value selects one of the rows in the laser setting table.
         *@param PulseWidth - under development.
         *@param PulseCount - under development.
         *
         *@param ResvA - Reserved for future use.  Set to zero.
         *@param ResvB - Reserved for future use.  Set to zero.
         *@param ResvC - Reserved for future use.  Set to zero.
         *@param ResvD - Reserved for future use.  Set to zero.
         */
        [DllImport("LaserLib.dll")]
        public static extern UInt32 ConfigPoints(
            UInt32 sdh,
            Marker_Config MConfig,
            ref Config_Data Data,
            ref Config_Status Report);

        /// <summary>
        /// This mirrors the ConfigVectors pointer overload: the same ConfigPoints export, with the
        /// report given as an IntPtr instead of a ref struct. IntPtr.Zero can be passed here; the
        /// ref overload always passes the address of a live struct.
        /// </summary>
        [DllImport("LaserLib.dll")]
        public static extern UInt32 ConfigPoints(
            UInt32 sdh,
            Marker_Config MConfig,
            ref Config_Data Data,
            IntPtr Report);

        /**-------------------------------------------------------------------
         *   Get Point Config - Gets the current point configuration
         *@param sdh - handle  returned by SpkGetSyncDomain
         *@param Velocity - average linear step velocity in work piece coordinates
         *stage motion step size is Velocity divided by LinkRate
         *@param LinkRate  - the frequency (Hz) of point steps.
         *point timing is based on SceanCorLib timing generator so LinkRate must be a multiple of the correction frequency:
         *100,000 Hz =f(correction) / 60.
         *@param LinkHifSettle - a hack to implement timeout in the substep link while waiting for data.
         *@param LaserOnAdjust - the time (sec)  when the laser is turned on with respect to the time that the marker 
         *     begins the step.  a positive value means that the laser comes on early.
         *@param LaserTablength - not used (for now).
         *@param LaserPower  - range 0 - 1 fractional value of the maximum power. The LaserPower is the average optical power
         *   payload of the defined laser setting table for a point being dwelled.
         *@param LaserFreq - the QSwitch frequency in KHz.  This value selects one of the rows in the laser setting table.
         *@param PulseWidth - under development.
         *@param PulseCount - under development.
         *
         *@param ResvA - Reserved for future use.  Set to zero.
         *@param ResvB - Reserved for future use.  Set to zero.
         *@param ResvC - Reserved for future use.  Set to zero.
         *@param ResvD - Reserved for future use.  Set to zero.
         */
        [DllImport("LaserLib.dll")]
        public static extern UInt32 GetPointConfig(
            UInt32 sdh,
            ref Config_Data Data,
            ref Config_Status Report);

        /**-------------------------------------------------------------------
         * The SpkSoftwareReset requests an asynchronous reset of the Robot
         * It may be useful to call spk_stream_enable(false) prior to
         * doing a software reset.  Once software reset request has been made
         * all subsequent calls to open the Komodo service will fail until the
         * underlying OS restarts the Komodo service.  This process may take as
         * much as 5 seconds to complete.
         * disconnects.
         *
         *
         */
        [DllImport("LaserLib.dll")]
        public static extern UInt32 SoftwareReset();

        /**------------------------------------------------------------------
         * The FocusCheck Position is the unique point in the output "Field of Vision" that must be touched
         * by the canonical Main laser output (for example, NewWave Excitation 4 mm diameter TEMoo focused laser beam spot)
         * to satisfy focus criteria.
         *  
         */

        [DllImport("LaserLib.dll")]
        public static extern UInt32 GetFocusCheckPosition(UInt32 sdh, ref Point_3d_type p);

        /**-------------------------------------------------------------------
         *See SpkCreateEvent  - returns the event handle for "Job Done" events.
         * @param  syncDomain    - handle to get event handle from
         * @param  h             - returns the event handle
         * @return 0 on success, negative on failure
         */
        [DllImport("LaserLib.dll")]
        public static extern UInt32 GetJobEventHandle(UInt32 syncDomain, ref UInt32 h);

        /**------------------------------------------------------------------
         * Specify laser settings for VectorWeld()
         * @param syncDomain  - handle previously opened by SpkGetSyncDomain()
         * @param data        - Pointer to structure of weld pulse/vector settings
         * @return If function completes successfully, returns 0, 
         *          otherwise it returns a nonzero error code.
         */
        [DllImport("LaserLib.dll")]
        public static extern UInt32 ConfigVectWeld(
            UInt32 syncdomain, 
            ref Weld_Config_Data data);

        /**---------------------------------------------------------------------
         * Specify laser setting for PointWeld()
         * @param syncDomain  - handle previously opened by SpkGetSyncDomain()
         * @param data        - Pointer to structure of weld pulse/point settings
         * @return If function completes successfully, returns 0, 
         *          otherwise it returns a nonzero error code.
         */
        [DllImport("LaserLib.dll")]
        public static extern UInt32 ConfigPointWeld(
            UInt32 syncdomain, 
            ref Weld_Point_Config_Data data);

        /** <summary>
         *The ConfigVectorsMark function specifies laser settings to be used in subsequent MarkVectors operations.
         * Specifies laser settings to be used in subsequent MarkVectors operations. These settings are unaffected by any previous ConfigVectors calls.
         * @param  syncDomain  - handle previously opened by SpkGetSyncDomain()
         * @param  MConfig     - Configuration parameters
         * @return If function completes successfully, returns 0, otherwise it returns a nonzero error code.
         *</summary>
         */
        [DllImport("LaserLib.dll")]
        public static extern UInt32 ConfigVectorsMark(
            UInt32 sdh,
            ref Marker_Config MConfig);

        /** <summary>
         *The ConfigVectorsScan function specifies laser settings to be used in subsequent ScanVectors operations. These settings are unaffected by any previous ConfigVectors calls.
         * @param  syncdomain          - handle previously opened by SpkGetSyncDomain()
         * @param  data                - Pointer to structure of scan-specific settings
         * @param  laser_table_in      - Pointer to array of structures of velocity-specific laser settings
         * @param  laser_table_in_count - Number of entries in laser_table_in_count
         * @param  laser_table_out     - pointer to array of returned values
         * @param  laser_table_out_size - allocated size of laser_table_out
         * @param  laser_table_out_count - pointer to return count
         *</summary>
         */
        [DllImport("LaserLib.dll")]
        public static extern UInt32 ConfigVectorsScan(
            UInt32 syncdomain, // IN
            ref Scan_Vectors_Config_Data data, // IN
            Laser_Table_Entry[] laser_table_in, // IN (OPTIONAL)
            Int32 laser_table_in_count, // IN
            ref Laser_Table_Entry_Bag laser_table_out, // OUT (OPTIONAL)
            UInt32 laser_table_out_size, // IN with sizeof(laser_table_out)
            ref UInt32 laser_table_out_count); // OUT with count of laser_table_out

        /**---------------------------------------------------------------------
         * Used to specify laser settings to be used in subsequent ScanPoints() 
         * operations. These settings are unaffected by any previous ConfigPoints() 
         * calls.
         *
         * @param Sdh  - handle previously opened by SpkGetSyncDomain
         * @param data        - Pointer to structure of scan-specific settings
         * 
         * @return If function completes successfully, returns 0, otherwise it 
         *          returns a nonzero error code.
         */
        [DllImport("LaserLib.dll")]
        public static extern UInt32 ConfigPointsScan(
            UInt32 syncdomain, 
            ref Scan_Points_Config_Data data);

        /**---------------------------------------------------------------------
         * Configures laser for subsequent point operations.
         * @param sdh  - handle returned by SpkGetSyncDomain
         * @param MConfig - placeholder until released for future use.
         * 
         * @return If function completes successfully, returns 0, otherwise it 
         *          returns a nonzero error code.
         *
         */
        [DllImport("LaserLib.dll", CharSet = CharSet.Ansi)]
        public static extern UInt32 ConfigPointsMark(
            UInt32 sdh,
            ref Marker_Config MConfig);

        /**
         * GetRotaryConfig()
         * @param syncDomain
         * @param data-
         *          sizeof(Rotary_Config_type)
         *         If function completes successfully, data contains current
         *         scanner transformation settings. 
         *
         * 
         * @return If function completes successfully, returns 0, otherwise it 
         *          returns a nonzero error code.
         *          
         * 
         */
        [DllImport("LaserLib.dll")]
        public static extern UInt32 GetRotaryConfig(
            UInt32 syncdomain,
            ref Rotary_Config_type data);

        /**
         * Used to Set Rotary Config
         * @param syncdomain
         * @param data
         * 
         * @return:  If function completes successfully, returns 0,
         * otherwise it returns a nonzero error code.
         * 
         */
        [DllImport("LaserLib.dll")]
        public static extern UInt32 SetRotaryConfig(
            UInt32 syncdomain,
            ref Rotary_Config_type data);

        /** 
         * Used to save the current scanner transform
         * @param syncDomain- handle previously opened by SpkGetSyncDomain
         * 
         */
        /** Reads and sets the stage offset (LaserLIB). */
        [DllImport("LaserLib.dll")]
        public static extern UInt32 GetStageOffset(
            UInt32 syncdomain,
            ref Point_3d_type offset);

        /// <summary>
        /// This is the setter paired with GetStageOffset. The offset is passed by reference as a
        /// Point_3d_type.
        /// </summary>
        [DllImport("LaserLib.dll")]
        public static extern UInt32 SetStageOffset(
            UInt32 syncdomain,
            ref Point_3d_type offset);

        /// <summary>
        /// The rotary settings are passed by reference. This is the same type that GetRotaryConfig
        /// fills and SetRotaryConfig takes.
        /// </summary>
        [DllImport("LaserLib.dll")]
        public static extern UInt32 SaveRotaryConfig(
            UInt32 syncdomain,
            ref Rotary_Config_type data);

        /**
         * 
         * @Saves stage2world transform
         * @param syncdomain
         * @param T
         * @param R
         * 
         *      IN  uint32 syncdomain     - Synchronization Domain returned by spk_get_sync_domain()
               IN 				transform      - Pointer to a Transform structure
                                           all values must be set by caller
               IN  Rotary_Config_type data - Structure containing the current Rotation settings

        RETURN  1 if successful, -1 if unsuccessful
         */

        [DllImport("LaserLib.dll")]
        public static extern UInt32 SaveStageTransform(
            UInt32 syncdomain,
            ref Xform_3d_type T,
            ref Rotary_Config_type R);

        /// <summary>
        /// In this overload the transform is a raw pointer, so IntPtr.Zero or unmanaged memory can
        /// be supplied while the rotary settings are still passed by reference. The return type is
        /// UInt32, so the -1 failure value described above arrives as 0xFFFFFFFF (4294967295), not
        /// as a negative number.
        /// </summary>
        [DllImport("LaserLib.dll")]
        public static extern UInt32 SaveStageTransform(
            UInt32 syncdomain,
            IntPtr T,
            ref Rotary_Config_type R);

        /// <summary>
        /// This is the counterpart to the overload above: the transform goes by reference and the
        /// rotary settings as a raw pointer. The same 0xFFFFFFFF reading applies to a -1 failure.
        /// </summary>
        [DllImport("LaserLib.dll")]
        public static extern UInt32 SaveStageTransform(
            UInt32 syncdomain,
            ref Xform_3d_type T,
            IntPtr R);

        /**
         * Used to save coordination parameters
         * @param syncDomain- handle previously opened by SpkGetSyncDomain
         * 
         */
        [DllImport("LaserLib.dll")]
        public static extern UInt32 SaveCoordination(
            UInt32 syncdomain,
            ref Coordination_params_type Coord);

        /**
         * Used to save specified stages to home position or clears the well initialized flag
         * @param syncDomain- handle previously opened by SpkGetSyncDomain
         * @param stages - choose one of STAGE_A, STAGE_B, STAGE_C 
         */
        [DllImport("LaserLib.dll")]
        public static extern UInt32 HomeOrclearStages(
            UInt32 syncdomain,
            UInt32 stages);

        /**
         * Offline XFORM
         * 
         */

        [DllImport("LaserLib.dll")]
        public static extern UInt32 GetStage2WorldXform(
            UInt32 syncDomain, // IN
            ref Xform_3d_type xForm);// OUT

        /// <summary>
        /// This is the LaserLib.dll entry for the stage-to-world transform. It is a separate export
        /// from spk_set_stage_2_world_xform in ScanPack.dll, though both take an Xform_3d_type by
        /// reference.
        /// </summary>
        [DllImport("LaserLib.dll")]
        public static extern UInt32 SetStage2WorldXform(
            UInt32 syncDomain, // IN
            ref Xform_3d_type xForm);

        /* -------------------------------------------------------
        Used to specify a 2D transformation (XY only) from the nominal
            window coordinates to the actual window coordinates.
        */
        [DllImport("LaserLib.dll")]
        public static extern UInt32 SetAdapter2D
            (
                UInt32 sdh, 
                ref float xoff,
                ref float yoff,
                ref float xscale,
                ref float yscale,
                ref float angle);

        /* -------------------------------------------------------
        Used to specify a 2D transformation (XY only) from the nominal
            window coordinates to the actual window coordinates.
        */
        [DllImport("LaserLib.dll")]
        public static extern UInt32 GetAdapter2D
            (
                UInt32 sdh,
                ref float xoff,
                ref float yoff,
                ref float xscale,
                ref float yscale,
                ref float angle);

        /**------------------------------------------------------------------------------------------
        *  Private
        *  Gets positions of the stage/scanning system mechanical axes
        * 
        *  Returns the stage positions expressed in the stage coordinate system.
        *  @param sdh - handle  returned by SpkGetSyncDomain
        *  @param stage_pt - structure to hold the current xyz positions of mechnical axes
        *  @return 0 for success, else see spk_error_codes.h
        */
        [DllImport("ScanPack.dll", CharSet = CharSet.Ansi)]
        public static extern UInt32 spk_get_workspace_position(
                            UInt32 syncDomain,
                            ref Point_3d_type workspace_pos);

        /** -----------------------------------------------------------------------
                spk_get_stage_position() - returns the current stage position
                @param sdh - handle  returned by SpkGetSyncDomain
                @param stage_pt - point to hold the position values
                @return 0 for success, else see spk_error_codes.h
         */
        [DllImport("ScanPack.dll", CharSet = CharSet.Ansi)]
        public static extern UInt32 spk_get_stage_position(
                            UInt32 syncDomain,
                            ref Point_3d_type stage_pt);

        /** ------------------------------------------------------------------
                Sets position of the stage/scanning system mechanical axes -
                may generate error so use with care.
                @param handle  returned by SpkGetSyncDomain
                @param stage_pt - structure  position values
                @return 0 for success, else see spk_error_codes.h
         */
        [DllImport("ScanPack.dll", CharSet = CharSet.Ansi)]
        public static extern UInt32 spk_set_stage_position(
                            UInt32 syncDomain,
                            ref Point_3d_type stage_pt);

        /** -----------------------------------------------------------------------
                  Specify the starting conditions  to be set by robotInitialize()
                  @param handle  returned by SpkGetSyncDomain
                  @param a  0=x stage, 1 = y stage, 2 = theta stage
                  @param velocity the maximum stage velocity for initialization
         * @param syncDomain
         * @param stageId - 0,1,2,...
         * @param pValue - Pointer to structure containing the parameters
                 * @return 0 for success, else see spk_error_codes.h
         */
        [DllImport("ScanPack.dll", CharSet = CharSet.Ansi)]
        public static extern UInt32 spk_set_stage_parameters(
                            UInt32 syncDomain,
                            UInt32 stageId,
                            ref Stage_params_type pValue);

        /// <summary>
        /// This is the reader paired with spk_set_stage_parameters. It uses the same stageId
        /// numbering and fills the caller's Stage_params_type.
        /// </summary>
        [DllImport("ScanPack.dll", CharSet = CharSet.Ansi)]
        public static extern UInt32 spk_get_stage_parameters(
                            UInt32 syncDomain,
                            UInt32 stageId,
                            ref Stage_params_type pValue);

        /** -----------------------------------------------------------------------
                  Relative move against the current stage position
                  @param sync_domain  returned by SpkGetSyncDomain
                  @param stage_pt - target position
                  @return 0 for success, else see spk_error_codes.h
        
          Example:   error<<spk_stage_motion_tracking(sync_domain, &stage_pt);
         */
        [DllImport("ScanPack.dll", CharSet = CharSet.Ansi)]
        public static extern UInt32 spk_track_stage(
                                    UInt32 syncDomain,
                                    ref Point_3d_type stage_pt);

        /** -----------------------------------------------------------------------
          setups the stage and a default coordination envelope
         @param syncDomain - Sync. Domain returned by spk_get_sync_domain()
         @param stageSelectMask - select stages to be initialized
                        STAGE_A   (0x00000001)
                        STAGE_B   (0x00000002)
                        STAGE_C   (0x00000004)
                        STAGE_D   (0x00000008)

       Stages "B" (y) and "C" (z) are typically the x-y component of the 
        sample plane in an inverted optical microscope.  Stage "B" is mechanically
        in the rear of the microscope in this arrangement.  The "A" stage is typically
        the motorized theta axis in the optical path.  The optical path is directed down
        the "C" axis, toward the sample plane.
         */
        [DllImport("ScanPack.dll", CharSet = CharSet.Ansi)]
        public static extern UInt32 spk_init_stage(
            UInt32 syncDomain,
            UInt32 stageSelectMask);

        /** -----------------------------------------------------------------------
           Turn off selected stages so that they may be moved by hand
          * 
         * Turn off selected stages so that they may be moved by hand
         * @param syncDomain
         * @param stageSelectMask
         */
        [DllImport("ScanPack.dll", CharSet = CharSet.Ansi)]
        public static extern UInt32 spk_turn_off_stage(
            UInt32 syncDomain,
            UInt32 stageSelectMask);

        /** -----------------------------------------------------------------------
                  wait for motion commands to complete synchronously
                  
                  
                  
                  * @param sync_domain  returned by SpkGetSyncDomain
                  * @return 0 for success, else see spk_error_codes.h
                  
                  This function must be called after any function
                  that moves the stage if the program is to wait for the
                  stage motion to complete.
         */
        [DllImport("ScanPack.dll", CharSet = CharSet.Ansi)]
        public static extern UInt32 spk_wait_stage_done(UInt32 syncDomain);

        /** -----------------------------------------------------------------------
        Retrieve the translation parameters of the stage to world (mm) transformation.
        @param syncDomain
        @param pXform

        Data points in the stage coordinate system are aligned to a
        world coordinate system using an affine transformation.  The primary D3 methods
        use the parameters of this transformation to effect the transformation of point
        from one coordinate system to the other.

        Stage positions are busines in units of microns (mmeters/1000) and this transformation
        aligns the positions reported in the stage coordinate system with the MM work coordinates
        in the rotated 2D coordinate system created by the stage+microscope mechanics.
         */
        [DllImport("ScanPack.dll", CharSet = CharSet.Ansi)]
        public static extern UInt32 spk_get_stage_2_world_xform(UInt32 syncDomain, ref Xform_3d_type pXform);

        /** -----------------------------------------------------------------------
                Set the translation parameters of the stage to world coordinate transformation.
                @param syncDomain
                @param pXform
        */
        [DllImport("ScanPack.dll", CharSet = CharSet.Ansi)]
        public static extern UInt32 spk_set_stage_2_world_xform(UInt32 syncDomain, ref Xform_3d_type pXform);

        /** -----------------------------------------------------------------------
        Used to specify sizes and positioning limits of the xy stage         
        @param sdh  - Sync. Domain returned by spk_get_sync_domain()
        @param pStatus  -  Pointer to Stage_status_type is the output
                           stageId can only be STAGE_A, STAGE_B, or STAGE_C
         */

        [DllImport("ScanPack.dll", CharSet = CharSet.Ansi)]
        public static extern UInt32 spk_get_stage_status(
            UInt32 syncDomain,
            UInt32 stageId,
            ref Stage_status_type status);

        /** -----------------------------------------------------------------------
                Used to specify parameters that control the coordination
                between the robot and stage motion.
         * @param  syncDomain  returned by SpkGetSyncDomain
         * @param pCoordination - pointer to the coordination parameters
         * @return 0 for success, else see spk_error_codes.h
            1. Parameter Mode = static_cast<uint32_t>(COORDINATION_MODE::STAGE_TRACKING)
            needed for autofocus and optical sectioning applications

            2. Flags defines two basic coordination modes:  Stationary and Tracking that
            can be extended to one additional coordination mode: Hybrid.

                 Stationary - stage is stationary while the robot is active
                          Flags = static_cast<uint32_t>STAGE_FLAGS::USE_STAGE_A
                          Flags = static_cast<uint32_t>STAGE_FLAGS::USE_STAGE_B
                 Tracking - stage may move while the robot is active
                          Flags = USE_STAGE_A | USE_STAGE_B | WAIT_POS_RESET_A | WAIT_POS_RESET_B
                 Hybrid - one stage is moving while the robot operates - this is a variation
                    of the Tracking mode.


            3. If WAIT_EVENT = 0, the Komodo Engine will wait for an IN_VIEW event with respect to the stage motion limits
                     to occur before continuing the current Robot operation.

            4. Parameter: WaitInvert =  0  inverts the IN_VIEW event sense
                                     = 0x00000001 enables the IN_VIEW event sense

            5. Parameter:   WaitWaitEdge 0 = leading edge IN_VIEW event is detected as first
                                           1 = trailing edge IN_VIEW event is detected first

            6. The default message integer address is COORDINATED_MMI_MESSAGE_ADDR (0x0000AF60)
            To override the default address, provide a non-default address in
            the ResvX fields of the coordination message.

         */

        [DllImport("ScanPack.dll", CharSet = CharSet.Ansi)]
        public static extern UInt32 spk_get_coordination_parameters(UInt32 syncDomain, ref Coordination_params_type pCoordination);

        /** -----------------------------------------------------------------------
                  Used to specify parameters that control the coordination
                  between the robot and stage motion.
         * @param  syncDomain  returned by SpkGetSyncDomain
         * @param pCoordination - pointer to the coordination parameters
         * @returns 0 for success, else see spk_error_codes.h

            1. Parameter Mode = static_cast<uint32_t>(COORDINATION_MODE::STAGE_TRACKING)
            needed for autofocus and optical sectioning applications

            2. Flags defines two basic coordination modes:  Stationary and Tracking that
            can be extended to one additional coordination mode: Hybrid.

                 Stationary - stage is stationary while the robot is active
                          Flags = static_cast<uint32_t>STAGE_FLAGS::USE_STAGE_A
                          Flags = static_cast<uint32_t>STAGE_FLAGS::USE_STAGE_B
                 Tracking - stage may move while the robot is active
                          Flags = USE_STAGE_A | USE_STAGE_B | WAIT_POS_RESET_A | WAIT_POS_RESET_B
                 Hybrid - one stage is moving while the robot operates - this is a variation
                    of the Tracking mode.


            3. If WAIT_EVENT = 0, the Komodo Engine will wait for an IN_VIEW event with respect to the stage motion limits
                     to occur before continuing the current Robot operation.

            4.Parameter: WaitInvert =  0  inverts the IN_VIEW event sense
                                        =  0x00000001 enables the IN_VIEW event sense

            5. Parameter:   WaitWaitEdge 0 = leading edge IN_VIEW event is detected as firat
                                                              1 = trailing edge IN_VIEW event is detected first

            6. The default message integer address is COORDINATED_MMI_MESSAGE_ADDR (0x0000AF60)
            To override the default address, provide a non-default address in
            the ResvX fields of the coordination message.

         */
         [DllImport("ScanPack.dll", CharSet = CharSet.Ansi)]
        public static extern UInt32 spk_set_coordination_parameters(UInt32 syncDomain, ref Coordination_params_type pCoordination);

        /**-------------------------------------------------------------------
 *  Retrieve the stage inview parameters
 *  @param syncDomain - Sync. Domain returned by spk_get_sync_domain()
 *  @param view -   Pointer to Point3d is the InView desired after homing
 * @param pView
*/
        [DllImport("ScanPack.dll", CharSet = CharSet.Ansi)]
        public static extern UInt32 spk_get_in_view(
            UInt32 syncDomain,
            ref Linesegment_type pView);

        /**-------------------------------------------------------------------
 *  Retrieve the position of the stages
 *  @param syncDomain - Sync. Domain returned by spk_get_sync_domain()
 *  @param view -   Pointer to Point3d is the InView desired after homing
 * @param pView
*/
        [DllImport("ScanPack.dll", CharSet = CharSet.Ansi)]
        public static extern UInt32 spk_set_in_view(
            UInt32 syncDomain,
            ref Linesegment_type pView);


       /**-------------------------------------------------------------------
 *  Set the inview parameter  so that the desired
 *  InView is reached.
 *  @param syncDomain - Sync. Domain returned by spk_get_sync_domain()
 *  @param view -   Pointer to Point3d is the InView desired after homing
 * @param pView
 */
        [DllImport("ScanPack.dll", CharSet = CharSet.Ansi)]
        public static extern UInt32 spk_get_in_view_hysteresis(
            UInt32 syncDomain,
            ref Linesegment_type pView);

        /**-------------------------------------------------------------------
 *  Set the inview parameter  so that the desired
 *  InView is reached.
 *  @param syncDomain - Sync. Domain returned by spk_get_sync_domain()
 *  @param view -   Pointer to Point3d is the InView desired after homing
 * @param pView
 */

        [DllImport("ScanPack.dll", CharSet = CharSet.Ansi)]
        public static extern UInt32 spk_set_in_view_hysteresis
                      (UInt32 syncDomain, ref Linesegment_type pView);

        /**-------------------------------------------------------------------
         *  Retrieve the field size
         *  @param syncDomain - Sync. Domain returned by spk_get_sync_domain()
         *  @param pView - receives the field size
         */
        [DllImport("ScanPack.dll", CharSet = CharSet.Ansi)]
        public static extern UInt32 spk_get_field_size(
            UInt32 syncDomain,
            ref Linesegment_type pView);


        /**-------------------------------------------------------------------
                  Reset count register to the center of the Inview value.
                  This function moves the stage.
                    @param syncDomain  returned by SpkGetSyncDomain
                    @param  stageSelectMask
                           STAGE_A   (0x00000001)
                           STAGE_B   (0x00000002)
                           STAGE_C   (0x00000004)
                           STAGE_D   (0x00000008)
                    These values may be "OR"d {|}  to select multiple hardware stages
         */
        [DllImport("ScanPack.dll", CharSet = CharSet.Ansi)]
        public static extern UInt32 spk_clear_stage_count(
            UInt32 syncDomain,
            UInt32 stageSelectMask);

        /** Sets the count of the selected stages. */
        [DllImport("ScanPack.dll", CharSet = CharSet.Ansi)]
        public static extern UInt32 spk_set_stage_count(
            UInt32 syncDomain,
            UInt32 stageSelectMask,
            Int32 count);

        /**-------------------------------------------------------------------
          * Jog the mass of mechanics constrained by each axis
          * < p>Suitable only for low-pass point outputs with laser off.
          * @param syncDomain  returned by SpkGetSyncDomain
          * @param accel stage acceleration to apply in um/s/s
          * @param Velocity - velocity in specified coords um/sec
          * @return 0 for success, else see spk_error_codes.h
          */
        [DllImport("ScanPack.dll", CharSet = CharSet.Ansi)]
        public static extern UInt32 spk_jog_stage(
            UInt32 syncDomain,
            float accel,
            ref Point_3d_type pVelocity_in_world_coord);


        /**-------------------------------------------------------------------
                   Motion of the stage/scanning system in world coordinates
                   MOTION VECTORS - the end point of the motion vector is drawd downstream from a spot in the rotating FOV
                   HIGH POINT OUTPUT RATE SHOULD YIELD ABUNDANT SAMPLING DENSITY ALONG THE MOTION VECTOR.
                   Use caution with this function - do not suddenly stop or start an axis
                   without first setting the velocity to zero.

             * @param syncDomain  returned by spk_get_sync_domain()
            * @param accel stage acceleration to apply in um/s/s
             * @param velocity mechanical velocity  at which deceleration occurs
              * @param  stage_pt pointer to vector with start and end coordinates
              * @return 0 for success, else see spk_error_codes.h
         */
        [DllImport("ScanPack.dll", CharSet = CharSet.Ansi)]
        public static extern UInt32 spk_move_stage(
            UInt32 syncDomain,
            float accel,
            float velocity,
            ref Point_3d_type stage_pt);

        /// <summary>
        /// Moving the mechanical axes to specific points, measured in physical units.
        /// </summary>
        /// <param name="sdh">returned by SpkGetSyncDomain</param>
        /// <param name="stage_pt">pointer to vector with start and end coordinates</param>
        /// <returns>0 for success, else see spk_error_codes.h</returns>
        [DllImport("LaserLib.dll", CharSet = CharSet.Ansi)]
        public static extern UInt32 MoveStage(
            UInt32 sdh,
            ref Point_3d_type stage_pt);

        /**-------------------------------------------------------------------
            Move specific mechanical stage axis
              @param sd - sync domain
              @param stageId - axis to move (0-based index)
              @param accel   - accerlation for stage in UU/S/S (UU = engineering unit)
              @param vel     - Velocity of stage in UU/S
              @param position - target position in mechanical units
              @return alwayls zero
         */
        [DllImport("ScanPack.dll", CharSet = CharSet.Ansi)]
        public static extern UInt32 spk_move_axis(
            UInt32 syncDomain,
            UInt32 stageId,
            float accel,
            float velocity,
            Int32 Position);

        /**-------------------------------------------------------------------
                     Move specific mechanical stage in a continous fashion
                       @param  syncDomain        el index (0-based index)
          * @param stageId - axis to move
                       @param accel   - accerlation for stage in UU/S/S (UU = engineering unit)
                       @param vel     - Velocity of stage in UU/S
                       @return alwayls zero
         */
        [DllImport("ScanPack.dll", CharSet = CharSet.Ansi)]
        public static extern UInt32 spk_jog_axis(
            UInt32 syncDomain,
            UInt32 stageId,
            float accel,
            float velocity);

        /**-------------------------------------------------------------------
                 Append the given 32-bit user id to all subsequent objects.
                 This value may be retrieved by the user to uniquely identify
                 each object.  
                 @param syncDomain - Sync. Domain returned by spk_get_sync_domain()
                 @param id - the id to append
                 @return always zero
         */
        [DllImport("ScanPack.dll", CharSet = CharSet.Ansi)]
        public static extern UInt32 spk_set_job_id(
            UInt32 syncDomain,
            UInt32 id);

        /**-------------------------------------------------------------------
         * Append the given 32-bit user id to all subsequent objects.
         * This value may be retrieved by the user to uniquely identify
         * each object. 
         * @param  syncDomain - Sync. Domain returned by spk_get_sync_domain()
         * @param  id - the id to append
         * @return always zero
         */
        [DllImport("ScanPack.dll", CharSet = CharSet.Ansi)]
        public static extern UInt32 spk_set_auto_id(
            UInt32 syncDomain,
            UInt32 value);

        /**-------------------------------------------------------------------
         * This function should be called at the end of the job.  The
         * caller may wait for this event in order to know when the
         * job has been completed.
         */
        [DllImport("ScanPack.dll", CharSet = CharSet.Ansi)]
        public static extern UInt32 spk_set_end_of_job(UInt32 syncDomain);

        /**-------------------------------------------------------------------
         * Insert a specified id into the output stream.  The caller
         * may block on this event to ensure that the operation has
         *  been completed.
         *  @param  syncDomain - Sync. Domain returned by spk_get_sync_domain()
         *  @param  id - the id to append
         *  @return always zero
         */
        [DllImport("ScanPack.dll", CharSet = CharSet.Ansi)]
        public static extern UInt32 spk_set_object_id(
            UInt32 syncDomain,
            UInt32 id);

       /**-------------------------------------------------------------------
         * Sets focus laser output fractional power - 
         * @param syncDomain returned by SpkGetSyncDomain
         * @param power normalized power level (0=0%, 1=100%)for the laser source
         */
        [DllImport("ScanPack.dll", CharSet = CharSet.Ansi)]
        public static extern UInt32 spk_focus_power(UInt32 syncDomain, UInt32 power);


        /**-------------------------------------------------------------------
         * Sets guide laser output fractional power - 
         *
         * @param syncDomain returned by SpkGetSyncDomain
         * @param power normalized power level (0=0%, 1=100%)for the laser source
         */
        [DllImport("ScanPack.dll", CharSet = CharSet.Ansi)]
        public static extern UInt32 spk_guide_power(UInt32 syncDomain, UInt32 power);

        /**-------------------------------------------------------------------
         * Build a new list of transformation trajectory points  - 
         * any existing transformation trajectory point list is cleared.
         *@param syncDomain returned by SpkGetSyncDomain
         */
        [DllImport("ScanPack.dll", CharSet = CharSet.Ansi)]
        public static extern UInt32 spk_clear_work_2_world_xform_trajectory
            (UInt32 syncDomain);

        /**-------------------------------------------------------------------
         * Add a specified transformation trajectory point - 
         * transformation trajectories point lists are appended to 
         * existing point lists.  Use spk_clear_work_2_world_xform_trajectory()
         * to clear the current list before appending a new list.
         *@param syncDomain returned by spk_get_sync_domain()
         *@param  time      - time into trajectory for frame specfication
         *@param  xform     - pointer to transform at time "time"
         *@param  flags     - retrieval flags
         */
        [DllImport("ScanPack.dll", CharSet = CharSet.Ansi)]
        public static extern UInt32 spk_add_work_2_world_xform_trajectory_point(
            UInt32 syncDomain,                        //  IN:  sync domain from spk_get_sync_domain()
            ref Xform_3d_type xform,                        //  IN:  transform at time "time" 
            double time,                        //  IN:  relative time of transform start within trajectory
            UInt32 flags);                       //  IN:  flags

        /**-------------------------------------------------------------------
         *Get interpolated   transformation trajectory point at a specified
         * time from the  start of the trajectory.
         *@param syncDomain returned by spk_get_sync_domain()
         *  @param  time      - time into trajectory for frame specfication
         *  @param  xform     - pointer to transform at time "time"
         *  @param flags     - pointer to transformation flags    - default is 0
         */
        [DllImport("ScanPack.dll", CharSet = CharSet.Ansi)]
        public static extern UInt32 spk_get_work_2_world_xform_trajectory_xform(
            UInt32 syncDomain,                        //  IN:  sync domain from spk_get_sync_domain()
            ref Xform_3d_type xform,                        // OUT:  xform at specified time
            double time,                        //  IN:  relative time of trajectory for retrieval 
            ref UInt32 flags);                      //  IN:  flags



        /**-------------------------------------------------------------------
         * Sets output  work     coords to world coords Xform.
         *
         * This function calculates the inverse of the Xform matrix, and 
         * transforms work coords into world coords.
         *  
         *@param syncDomain
         *@param xform
         */

        [DllImport("ScanPack.dll", CharSet = CharSet.Ansi)]
        public static extern UInt32 spk_set_work_2_world_xform(
                    UInt32 syncDomain,
                    ref Xform_3d_type xform);

       /**-------------------------------------------------------------------
         * Sets output transformation to identity. 
         * @param syncDomain - synchronization domain of target system
         * @param xform      - pointer to valid  work coords to world coords Xform.
         * @return - SPKEC_BAD_PARAM, SPKEC_NO_ERROR, or SPKEC_END_OF_TRAJ
         */           
        [DllImport("ScanPack.dll", CharSet = CharSet.Ansi)]
        public static extern UInt32 spk_get_work_2_world_xform(
            UInt32 syncDomain,
            ref Xform_3d_type xform);



        /**------------------------------------------------------------
         * GetSpecialMode
         * @param u - receives the special mode
         */
        [DllImport("LaserLib.dll")]
        public static extern UInt32 GetSpecialMode(ref UInt32 u);

        /// <summary>
        /// This is the setter paired with GetSpecialMode. The mode goes by value here and comes
        /// back through a reference in the getter.
        /// </summary>
        [DllImport("LaserLib.dll")]
        public static extern UInt32 SetSpecialMode(UInt32 u);

        /**------------------------------------------------ --------------------
         * spk_get_version_information() gets version information
         *
         * @params v_info - pointer to a single or array of VersionInfoBag
         * @params vi_array_length - length of passed in array (in bytes)
         * @params p_num_items - on return, this value will be set to the
         *                       number of version information structures returned.
         * @return 0 for success, else see spk_error_codes.h
         *
         * This function gets version information from the Komodo Communication
         * Manager.
         *
         * If all the components where installed at the same time, all released
         * components will return SPK_COMPLETION_SUCCESS and return the
         * same value.
         *
         *    COMPONENT  RETUNE VALUE
         *    XML          1.0.0.0
         *    Laser        1.0.0.0
         *
         * C++   :  spk_get_version_information( &v_info, sizeof v_info, &n_items );
         * Matlab:  spk_get_version_information( 32, 0, 0);
         * C#    :  spk_get_version_information(sync_domain, ref v_info, sizeof(v_info), ref n_items);
         * VB    :  spk_get_version_information(sync_domain, v_info, Len(v_info), n_items)
         *
         */
        [DllImport("ScanPack.dll", CharSet = CharSet.Ansi)]
        public static extern UInt32 spk_get_version_information(
                          UInt32 syncDomain,
                          ref VersionInfoBag v_info,
                          UInt32 vi_array_length,   // client size structure size in bytes
                          ref UInt32 p_num_items);

        /**-------------------------------------------------------------------
        *  spk_set_servo_parameters
        *  SetServoParameters sets the servo loop parameters for the specified
        *  servo loop.
        *  @param  syncDomain    - handle returned by SpkGetSyncDomain
        *  @param servoID 0 = X_axis, 1 = Y_axis, 2 = PT_axis
        *  @param pServoParams - pointer to the servo parameters
        */
        [DllImport("ScanPack.dll", CharSet = CharSet.Ansi)]
        public static extern UInt32 spk_set_servo_parameters(
                            UInt32 syncDomain,
                            UInt32 ServoID,
                            IntPtr pServoParams);

       /**-------------------------------------------------------------------
        *  spk_get_servo_parameters
        *  GetServoParameters gets the servo loop parameters for the specified
        *  servo loop.
        *  @param syncDomain
        *  @param ServoID 0 = X_axis, 1 = Y_axis, 2 = PT_axis
        *  @param pServoParams pointer to servo loop parameters structure
        * @return 0 means success, other values should be ignored
        */
        [DllImport("ScanPack.dll", CharSet = CharSet.Ansi)]
        public static extern UInt32 spk_get_servo_parameters(
                    UInt32 syncDomain,
                    UInt32 ServoID,
                    ref Servo_params_type pServoParams);

        /**-------------------------------------------------------------------
                  spk_open

                  Performs initialization of the library and is called prior to
                  calling other library functions. This is a blocking function that
                  will hang if the Komodo service cannot be contacted.
                  Akin to a constructor.
         */
        [DllImport("ScanPack.dll", CharSet = CharSet.Ansi)]
        public static extern UInt32 spk_open();

        /**-------------------------------------------------------------------
         *  spk_copy_file()
         *   copy an existing file. If high level exceptions are successful, the low level
         */
        [DllImport("ScanPack.dll", CharSet = CharSet.Ansi)]
        public static extern UInt32 spk_copy_file(
                        UInt32 syncDomain,
                        string filename,
                        string local_path,
                        string remote_path,
                        CopyDirection direction);


        /**-------------------------------------------------------------------
                 spk_get_sync_domain_info() gets a Sync Domain information
 
                  @param syncDomain sync domain handle
                  @param info       filled information returned to the caller
                  @return 0 means success, other values should be ignored
         */
        [DllImport("ScanPack.dll", CharSet = CharSet.Ansi)]
        public static extern UInt32 spk_get_sync_domain_info(
            UInt32 syncDomain,
            ref SyncDomainInformation info
            );


        /**-------------------------------------------------------------------
         * spk_get_scanner_info() gets a Sync Domain information
         *
         *  @param  name      pointer to name of sync domain
         *  @param  Info      filled information returned to the caller
         *  @return 0 meas success, else see spk_error_codes.h
         */
        [DllImport("ScanPack.dll", CharSet = CharSet.Ansi)]
        public static extern UInt32 spk_get_scanner_info(
            
            string name,
            ref SyncDomainInformation info
            );



        /**-------------------------------------------------------------------
                spk_check_sync_domain() checks to see whether the specified
                scanner is communicating with the komodo service.

                @param syncDomain
                @param status - current scanner ready status
                @return 0 means success, other values should be ignored
         */
        [DllImport("ScanPack.dll", CharSet = CharSet.Ansi)]
        public static extern uint spk_check_sync_domain(
            uint syncDomain,
            ref uint status
            );

        /**-------------------------------------------------------------------
            spk_check_scanner() checks to see whether the specified
                    scanner is communicating with the komodo service.

                    @param name - pointer to name of scanner to query
                    @param status - current scanner ready status
                    @return 0 means success, other values should be ignored
         */
        [DllImport("ScanPack.dll", CharSet = CharSet.Ansi)]
        public static extern UInt32 spk_check_scanner(
            string name,
            ref UInt32 status
            );

        /// <summary>
        /// No CharSet is given, so the C# default applies and name is marshalled as an ANSI string,
        /// the same as spk_check_scanner. status is written back through the reference.
        /// </summary>
        [DllImport("LaserLib.dll")]
        public static extern UInt32 CheckScanner(
            string name,
            ref UInt32 status
            );

        /**-------------------------------------------------------------------
               spk_close()
               performs final cleanup of the library and is called after all other
               library functions. This is a blocking function that  will hang if the
               Komodo service cannot be contacted. In complicated applications, some calls to
               spk_close() may hang. In this case, the process can be killed using the
               TaskManager tools in Windows. The impact on the Komodo service will be:
               1. the client process must be terminated -
               2. the socket must be closed by the Operating System
               3. apps that have been opened since the start up of the machine, must close
               spk_close is called.
         */
        [DllImport("ScanPack.dll", CharSet = CharSet.Ansi)]
        public static extern UInt32 spk_close();

        /**-------------------------------------------------------------------
                spk_get_sync_domain  - retrieves the sync domain handle
                that will be used to identify a specific hardware system.

                @param handle to apply to all subsequent ScanPack calls
                @param pName of the synchronization domain - matches IP address in Ethernet case.
                @return 0 on success or see spk_error_codes.h
         */
        [DllImport("ScanPack.dll", CharSet = CharSet.Ansi)]
        public static extern UInt32 spk_get_sync_domain(
            string pName,
            ref UInt32 pSyncDomain);

        /**-------------------------------------------------------------------
       *spk_get_sync_domain_descriptor()
       *  Returns a sync domain descriptor given a sync domain handle
       * @param sd Synchronization domain
       * @param pName - contract name 
       * @param pSyncDomain - pointer to synchronization domain
       */

        [DllImport("ScanPack.dll", CharSet = CharSet.Ansi)]
        public static extern UInt32 spk_get_sync_domain_descriptor(
            UInt32 syncDomain,
            string pName,
            ref UInt32 pSyncDomain);


        /**-------------------------------------------------------------------
         * Retrieves the sync domain handle that will be used to identify
         * a specific hardware system.
         * @param syncDomain - Synchronization domain
         * @param pSyncDomainDescriptor SyncDomainDescriptor
         * @return 0 on success or see spk_error_codes.h
         */
        [DllImport("ScanPack.dll", CharSet = CharSet.Ansi)]
        public static extern UInt32 spk_get_sync_domain_descriptor(
            UInt32 syncDomain,
            ref SyncDomainDescriptor pSyncDomainDescriptor);

        /**------------------------------------------------------------------
         * Returns a list of all system descriptors. Platform is the unique
         * identifier for the PC on which the Komodo service is running.
         * @param sdds List of  system descriptors
         * @param sdds_length Sync domain descriptors length (in bytes)
         * @param p_num_sdds 
         * @return 0 on success or see spk_error_codes.h
         */
        [DllImport("ScanPack.dll", CharSet = CharSet.Ansi)]
        public static extern UInt32 spk_get_sync_domains(
            ref SyncDomainDescriptorBag sdds,
            UInt32 sdds_length,
            ref UInt32 p_num_sdds);


        /** ------------------------------------------------------------------
          * Informs the scanning system that no other vectors will be
        * loaded so that the buffer is empty.  This function MUST be
        * called at the end of the list of vectors as otherwise the last
        * vectors in the buffer may not be delivered to the hardware.
        * @param HClient  - handle returned by SpkGetSyncDomain
        * @return 0 on success or see spk_error_codes.h
        */
        [DllImport("ScanPack.dll", CharSet = CharSet.Ansi)]
        public static extern UInt32 spk_finish_vectors(UInt32 syncDomain);

        /** -------------------------------------------------------------------
        * Interface for outputting vectors in 3D space to the laser scanning hardware head.
        * The output coordinate system is user defined by transforming points 
        * using the spk_set_work_2_world_matrix() function.
        * @param sdh  returned by SpkGetSyncDomain
        * @param vectors pointer to the vectors to be output
        * @param vectorCount size of the vectors array
        * @return 0 on success or see spk_error_codes.h
        */
        [DllImport("ScanPack.dll", CharSet = CharSet.Ansi)]
        public static extern UInt32 spk_output_vectors(
            UInt32 syncDomain,
            float[] vectors,
            int vectorCount);

        /** ---------------------------------------------------------------------
        Interface for outputting points in 3D space to the laser scanning hardware head.
        The output coordinate system is user defined by transforming points 
        using the spk_set_work_2_world_matrix() function.
        
        @param Sdh        the handle to use for this call
        @param points     the points to be output
        @param pointCount the count of the points
        
         */
        [DllImport("ScanPack.dll", CharSet = CharSet.Ansi)]
        public static extern UInt32 spk_output_points(
            UInt32 syncDomain,
            Point_3d_type[] points,
            int pointCount);

        /**--------------------------------------------------------------------
        This function discontinues scanning of the current list.  It must
        be followed by a call to spk_finish_vectors() for proper clean-up
        of the current output operation.  The scanning system is returned to
        the "parked" state, after this function is called.
        
        @param  syncDomain - Sync. Domain returned by spk_get_sync_domain()
        
         */
        [DllImport("ScanPack.dll", CharSet = CharSet.Ansi)]
        public static extern UInt32 spk_exit_output(
            UInt32 syncDomain);

        //  The vput_abort() function is designed to
        //  stop the Laser Scanning process in the event of a fatal error.
        //  While the function may be called at any time, the only place
        //  in which it will have a significant impact is while an output
        //  process is still running.  In any other situation, the  result
        //  is benign. The   function causes all pending and
        //  active scanning operations to be discarded.
        //  The function is typically called sometime between 
        //  calls to spk_output_vectors() (or another output function),
        //  and a call to spk_finish_vectors().  In this case, the call
        //  to spk_finish_vectors() will result in the return of a non-zero
        //  value to help identify that the output did not complete
        //  normally.  No points will be output, and the scanning
        //  system will return to its normal "parked" state.  Other
        //  possible uses of this function include the stoping a "hung"
        //  scanning system, and using it to idle the system until all
        //  previously sent output points have been output.
        /**-------------------------------------------------------------------
            * Aborts output & clears (flushes) all outstanding data in the pipeline
            * @param HClient - the handle to use for this call
            * @return 0 on success or see spk_error_codes.h
            */
        [DllImport("ScanPack.dll", CharSet = CharSet.Ansi)]
        public static extern UInt32 spk_abort_output(
            UInt32 syncDomain);


        /**-------------------------------------------------------------------
        * Check if the spk_park function has exited yet
        * @param syncDomain syncDomain
        * @return 0 on success or see spk_error_codes.h
        */
        [DllImport("ScanPack.dll", CharSet = CharSet.Ansi)]
        public static extern UInt32 spk_clear_exit(
            UInt32 syncDomain);

        /**-------------------------------------------------------------------
        * Retrieves the arguments with which the spk_park command exited.
        * Use this after a command stream exit has occured and before the call to spk_wait().
        * @param sd                - sync domain
        * @param rate              - pointer to a float which receives the rate
        * @param position          - pointer to three floats which receives the doubles
        * @return 0 on success or see spk_error_codes.h
        */
        [DllImport("ScanPack.dll", CharSet = CharSet.Ansi)]
        public static extern UInt32 spk_park(
            UInt32 syncDomain,
            float Rate,
            float[] points);
        /// <summary>
        /// This binds to the same native spk_park as the float[] overload; only the managed shape
        /// of the park position differs. Here the native side receives the address of a single
        /// Point_3d_type. With the array form it receives the address of the first float, so that
        /// array should hold at least three values.
        /// </summary>
        [DllImport("ScanPack.dll", CharSet = CharSet.Ansi)]
        public static extern UInt32 spk_park(
            UInt32 syncDomain,
            float Rate,
            ref Point_3d_type park_pt);

        /**-------------------------------------------------------------------
        * Provides a method of inserting a pause between the translated 
        * contents of different CommandList objects
        * @param syncDomain  - handle returned by
        *                       SpkGetSyncDomain
        * @param wait_time   -number of seconds to wait
        * @return 0 on success or see spk_error_codes.h
        */
        [DllImport("ScanPack.dll", CharSet = CharSet.Ansi)]
        public static extern UInt32 spk_wait(
            UInt32 syncDomain,
            float wait_time);


        /**-------------------------------------------------------------------
        * For advanced usage only
        * Resets the axes counts to zero
        * Works only if the trajectory generator is currently in idle mode
        * @param sd - sync domain
        * @return - 0 on success, valid SPKEC_XXXX value on failure
        */
        [DllImport("ScanPack.dll", CharSet = CharSet.Ansi)]
        public static extern UInt32 spk_reset_tracking(UInt32 syncDomain);

        /** <summary>
         *For advanced usage only
         *NOTES: -- this version also gets information related to the PC104 hardware
        * For advanced usage only
        * Check on the status of the current Sync Domain bridge
        * 
        * @param syncDomain Sync. Domain returned by SpkGetSyncDomain()
        * @param bridgeStatus pointer to a structure that will receive the translation task status information
        * @return 0 on success or see spk_error_codes.h
         *</summary>
         */
        [DllImport("ScanPack.dll", CharSet = CharSet.Ansi)]
        public static extern UInt32 spk_get_sync_domain_status(
            UInt32 syncDomain,
            ref Bridge_status_t bridgeStatus);

        /**-------------------------------------------------------------------
        *For advanced usage only
        * This is a blocking function that  will hang until the
        * Sync Domain service responds - caller may have to unblock this function by function
        * by restarting services controlling specific processes.
        *
        * The impact on the Sync Domain is:
        * 1. the client process must be terminated -
        * 2. the socket must be closed by the Operating System
        * apps that have been opened since the Sync Domain host has been started, must close
        * spk_close is called.
        * @param syncDomain Sync. Domain returned by SpkGetSyncDomain()
         */
        [DllImport("ScanPack.dll", CharSet = CharSet.Ansi)]
        public static extern UInt32 spk_reset_bridge(UInt32 syncDomain);

 
        /**-------------------------------------------------------------------
        * Returns a list of all system names. Platform is the unique
        * identifier for the PC on which the Komodo service is running.
        * @param sync_domains Pointer to the list of system names, caller
        * allocated include ./include/spk/spk_cmm.h
        * @param sync_domains_length  the max number of sync domain names the
        * caller is prepared to provide in the structure referenced by sync_domains
        * @param p_num_sync_domains  the actual number of sync domains in the
        * call descriptor pointer to the number of filled entries in sync_domains
        */
        [DllImport("ScanPack.dll", CharSet = CharSet.Ansi)]
        public static extern UInt32 spk_get_sync_domain_names(
            ref SyncDomainNamesBag sync_domains,//OUT param desriptions is over
            UInt32 sync_domains_length,
            ref UInt32 p_num_sync_domains);


        /**-------------------------------------------------------------------
        * OPTIONAL, close a Sync Domain handle without releasing the communication
        * connection.
        * @param Sdh - the Sync Domain handle to close
        */
        [DllImport("ScanPack.dll", CharSet = CharSet.Ansi)]
        public static extern UInt32 spk_close_sync_domain(UInt32 sdh);

        /**-------------------------------------------------------------------
        * OPTIONAL, Lock /unlock the sync domain
        * By calling Lock, the current handle will be guaranteed exclusive
        * access to the required laser Sync-Domain*/
        [DllImport("ScanPack.dll", CharSet = CharSet.Ansi)]
        public static extern UInt32 spk_lock_sync_domain(UInt32 sdh);

        /// <summary>
        /// Releases the lock taken by spk_lock_sync_domain on the same handle. Per the
        /// spk_get_lock_owner notes, another client contending for a lock that is never released
        /// will block.
        /// </summary>
        [DllImport("ScanPack.dll", CharSet = CharSet.Ansi)]
        public static extern UInt32 spk_unlock_sync_domain(UInt32 sdh);

        /**-------------------------------------------------------------------
        * Empty the message queues (recieved and sent) this function may be usefull for
        * user written recovery functions.
        */
        [DllImport("ScanPack.dll", CharSet = CharSet.Ansi)]
        public static extern UInt32 spk_flush(UInt32 sdh);



        /** -----------------------------------------------------------------------
 spk_scanner_file_list
 Gets a list of all files

 * @syncDomainparam   sd returned by spk_get_sync_domain()
 * @param files
 * @param files_length sizeof(array)
 * @param p_num_files number of entries in the array
 * @return return spk_get_scanner_file_list this return the table of files in sequence, as well as the size of
    *  the table.
    *
        Return 0
        Param p_num_files
        Param files out

 */
        [DllImport("ScanPack.dll", CharSet = CharSet.Ansi)]
        public static extern UInt32 spk_scanner_file_list(
            UInt32 sdh,
            ref ScannerFileBag files,
            UInt32 files_length,
            ref UInt32 p_num_files);


        /**------------------------------------------------------
        * Remove the named file from the scanners file directory
        * @param sync Domain & file name
        * 
        */
        [DllImport("ScanPack.dll", CharSet = CharSet.Ansi)]
        public static extern UInt32 spk_scanner_file_remove(
            UInt32 sdh,
            string file_name);

        /**&----------------------------------------------------
        * UInt32 spk_get_canvas_size(UInt32 sd,Linesegment_type *pSize)
        Get the max XYZ  limits canvas (encoder) limits.
        @param  sd - sync domain returned by spk_get_sync_domain.
        @param pOut - pointer to output.
        @return return 0 if success, othervise return the errorcode.
         */
        [DllImport("ScanPack.dll", CharSet = CharSet.Ansi)]
        public static extern UInt32 spk_get_canvas_size(
            UInt32 sdh,
            ref Linesegment_type pSize);


        /**&----------------------------------------------------
        * UInt32 spk_get_port_a(UInt32 sd,uint32_t Location, uint32_t *pvalue)
        Returns a input value from port A

        Return 0
        Param
        Out pvalue uint32 port A value
        @param  sd - sync domain returned by spk_get_sync_domain.
        @param pOut - pointer to output.
        @return return 0 if success, othervise return the errorcode.
         */
        [DllImport("ScanPack.dll", CharSet = CharSet.Ansi)]
        public static extern UInt32 spk_get_port_a(
            UInt32 sdh,
            UInt32 Location,
            ref UInt32 pvalue);
        /**&----------------------------------------------------
      * UInt32 spk_get_port_b(UInt32 sd,uint32_t Location, uint32_t *pvalue)
      Returns the output values for port B

      Return 0
      Param
      Out pvalue [in]port B value
      @param  sd - sync domain returned by spk_get_sync_domain.
      @param pOut - pointer to output.
      @return return 0 if success, othervise return the errorcode.
       */
        [DllImport("ScanPack.dll", CharSet = CharSet.Ansi)]
        public static extern UInt32 spk_get_port_b(UInt32 sdh,
            UInt32 Location,
            ref UInt32 pvalue);

        /**&----------------------------------------------------
         Returns the microcontroller general purpose input port (port C)
        @param  sd - sync domain returned by spk_get_sync_domain.
        @param pOut - pointer to output.
        @return return 0 if success, othervise return the errorcode.
         * @param syncDomain
         * @param pvalue
         */
        [DllImport("ScanPack.dll", CharSet = CharSet.Ansi)]
        public static extern UInt32 spk_get_port_c(UInt32 sdh, UInt32 Location, ref UInt32 pvalue);

        /**----------------------------------------------------
       Returns the microcontroller Event port (port F)
       @param  sd - sync domain returned by spk_get_sync_domain.
       @param pOut - pointer to output.
       @return return 0 if success, othervise return the errorcode.
        * @param syncDomain
        * @param pvalue
        */
        [DllImport("ScanPack.dll", CharSet = CharSet.Ansi)]
        public static extern UInt32 spk_get_port_f(UInt32 sdh, UInt32 Location, ref UInt32 pvalue);

        /**----------------------------------------------------
        UInt32 spk_set_port_c(UInt32 sd,uint32_t Location, uint32_t pvalue)
        Specifies the general purpose (port C) data bits
        @param  sd - sync domain returned by spk_get_sync_domain.
        @param pOut - pointer to output.
        @return return 0 if success, othervise return the errorcode.
        */
        [DllImport("ScanPack.dll", CharSet = CharSet.Ansi)]
        public static extern UInt32 spk_write_port_b(UInt32 sdh, UInt32 Location, UInt32 pvalue);

        /**-----------------------------------------------------
        UInt32 spk_set_port_c(UInt32 sd,uint32_t Mask)
        Sets the bits in the controller general purpose output as defined by the bits in the mask.
         @param  sd - sync domain returned by spk_get_sync_domain.
         @param pOut - pointer to output.
         @return return 0 if success, othervise return the errorcode.
         * @param syncDomain
         * @param Mask
         */

        [DllImport("ScanPack.dll", CharSet = CharSet.Ansi)]
        public static extern UInt32 spk_set_port_c(UInt32 sdh, UInt32 Mask);

        /**-----------------------------------------------------
        UInt32 spk_clear_port_c(UInt32 sd,uint32_t Mask)
        Clears the bits in the controller general purpose output at the bit locations defined
        by the value of the input parameter. 
        @param  sd - sync domain returned by spk_get_sync_domain.
        @param pOut - pointer to output.
        @return return 0 if success, othervise return the errorcode.
         * @param syncDomain
         * @param Mask
         */
        [DllImport("ScanPack.dll", CharSet = CharSet.Ansi)]
        public static extern UInt32 spk_clear_port_c(UInt32 sdh, UInt32 Mask);

        /**-----------------------------------------------------
        UInt32 spk_set_port_c(UInt32 sd,uint32_t Mask)
        Sets the bits in the controller general purpose output as defined by the bits in the mask.
         @param  sd - sync domain returned by spk_get_sync_domain.
         @param pOut - pointer to output.
         @return return 0 if success, othervise return the errorcode.
         * @param syncDomain
         * @param Mask
         */
        [DllImport("ScanPack.dll", CharSet = CharSet.Ansi)]
        public static extern UInt32 spk_set_port_f(UInt32 sdh, UInt32 Mask);

        /**-----------------------------------------------------
        UInt32 spk_clear_port_c(UInt32 sd,uint32_t Mask)
        Clears the bits in the controller general purpose output at the bit locations defined
        by the value of the input parameter. 
        @param  sd - sync domain returned by spk_get_sync_domain.
        @param pOut - pointer to output.
        @return return 0 if success, othervise return the errorcode.
         * @param syncDomain
         * @param Mask
         */
        [DllImport("ScanPack.dll", CharSet = CharSet.Ansi)]
        public static extern UInt32 spk_clear_port_f(UInt32 sdh, UInt32 Mask);

        /**
         * Non-blocking function allows the user to arm the system to wait for an external
        * event before beginning the output of other data.  There may be only a
        * single waited event at a time.  Subsequent events will reset the wait condition.
        * This function may not be called within a CommandList definition.
        * @param syncDomain - Sync. Domain returned by spk_get_sync_domain()
        * @param Event 0x01 = x positioning in view event
        *              0x02 = y positioning in view event
        *              0x04 = z positioning in view event
        *              0x08 = spk_exit_output() event
        * @return 0 on success or see spk_error_codes.h 
        */
        [DllImport("ScanPack.dll", CharSet = CharSet.Ansi)]
        public static extern UInt32 spk_set_wait_on_event(
            UInt32 sdh,
            UInt32 Event);

        /// <summary>
        /// Sets the object transform for this sync domain. The struct is passed by reference, so
        /// the native side reads it in place during the call.
        /// </summary>
        [DllImport("ScanPack.dll", CharSet = CharSet.Ansi)]
        public static extern UInt32 spk_set_object_xform(
            UInt32 sdh,
            ref Xform_3d_type pXform);

        /// <summary>
        /// Reads back the object transform into the caller's Xform_3d_type.
        /// </summary>
        [DllImport("ScanPack.dll", CharSet = CharSet.Ansi)]
        public static extern UInt32 spk_get_object_xform(
            UInt32 sdh,
            ref Xform_3d_type pXform);

        /**----------------------------------------------------
        * Get output board temperatures
        * @param sd - sync domain
        * @param Select
        * @param pValue
        * @return -1 = failed and this error code, else actual temperature in floating point val
         */
        [DllImport("ScanPack.dll", CharSet = CharSet.Ansi)]
        public static extern Int32 spk_get_temp(
            UInt32 sdh,
            UInt32 Select,
            ref float pValue);

        /** ----------------------------------------------------
        * Get photometer readings
        * @param sd - sync domain
        * @param Select  only 0 or 1
        * @param pValue
        * @return -1 = failed and this error code, else actual photometer voltage in floating point
         */
        [DllImport("ScanPack.dll", CharSet = CharSet.Ansi)]
        public static extern Int32 spk_get_photo(UInt32 sdh, UInt32 Select, ref float pValue);

        /**-----------------------------------------------------
        Access the module file name for the ScanCorLib.dll
        @param module_name - name of module (pass ScanPack.dll)
        @return pointer to full filename
         */
        [DllImport("Kernel32.dll", CharSet = CharSet.Unicode)]
        public static extern IntPtr GetModuleHandleW(string module_name);

        /// <summary>
        /// With CharSet.Unicode a char is two bytes and char[] is blittable, so the array is pinned
        /// and the path Windows writes lands directly in the caller's array. maxPath counts
        /// characters, not bytes, and must not exceed fileName.Length.
        /// </summary>
        [DllImport("Kernel32.dll", CharSet = CharSet.Unicode)]
        public static extern UInt32 GetModuleFileNameW(
             IntPtr handle,
        char[] fileName,
             UInt32 maxPath);

        /// <summary>
        /// The return value is the size in bytes of the version block for filePath, and 0 means the
        /// size could not be obtained. Use it to size the UInt32 array passed to
        /// GetFileVersionInfoW. The handle is an output and is conventionally set to zero.
        /// </summary>
        [DllImport("version.dll", CharSet = CharSet.Unicode)]
        public static extern UInt32 GetFileVersionInfoSizeW(string filePath, ref UInt32 handle);

        /// <summary>
        /// Size is in bytes, but the buffer is an array of UInt32. The array therefore needs at
        /// least Size / 4 elements, rounded up: 1000 bytes needs 250 elements and 1002 bytes needs
        /// 251. UInt32[] is blittable, so the array is pinned and the version block is written
        /// straight into it. Pass the size returned by GetFileVersionInfoSizeW.
        /// </summary>
        [DllImport("version.dll", CharSet = CharSet.Unicode)]
        public static extern UInt32 GetFileVersionInfoW(string filePath, UInt32 handle, UInt32 Size, UInt32[] VersionInfo);


        /**------------------------------------------------------------
         Rotates a point around the X axis.
        @param RotationX in radians
        @param pOut return location for 4x4 transform

        This function makes a 4X4 translation matrices for geometric transformations
        of 3 dimensional points.  The matrices are for row order vectors.  The
        returned matrices are suitable for use with the  Matrix API functions.

        @return returns a pointer to the transformation destination.
        */
        [DllImport("ScanPack.dll")]
        public static extern UInt32 spk_gen_rotate_xform_x(float     RotationX, ref Xform_3d_type pXform);


        /**-----------------------------------------------------
        Rotates a point around the Y axis.
        @param RotationY in radians
        @param pOut return location for 4x4 transform
        @return returns a pointer to the transformation destination.
        * 
         This function makes a 4X4 translation matrices for geometric transformations
            of 3 dimensional points.  The matrices are for row order vectors.  The
            returned matrices are suitable for use with the  Matrix API functions.


         */
        [DllImport("ScanPack.dll")]
        public static extern UInt32 spk_gen_rotate_xform_y(float RotationY, ref Xform_3d_type pXform);


        /**-----------------------------------------------------
        Rotates a point around the Z axis.
        @param RotationZ in radians
        @param pOut return location for 4x4 transform
        @return returns a pointer to the transformation destination.
         */
        [DllImport("ScanPack.dll")]
        public static extern UInt32 spk_gen_rotate_xform_z(float     RotationZ, ref Xform_3d_type pXform);


        /**-----------------------------------------------------
        Adjusts the length of a point vector.
        @param X scale factor
        @param Y scale factor
        @param Z scale factor
        @param pOut pointer to Transform
        @return returns a pointer to the transformation destination.
         */
        [DllImport("ScanPack.dll")]
        public static extern UInt32 spk_gen_scale_xform(
            float X,
            float Y,
            float Z,
            ref Xform_3d_type pXform);


        /**-----------------------------------------------------
        Translates the head of a point vector.
        @param TranslationX coordinate translation amount
        @param TranslationY coordinate translation amount
        @param TranslationZ coordinate translation amount
        @param pOut pointer to Transform
        @return  returns a pointer to the transformation destination.
         */
        [DllImport("ScanPack.dll")]
        public static extern UInt32 spk_gen_translate_xform(
            float TranslationX,
            float TranslationY,
            float TranslationZ,
            ref Xform_3d_type pXform);

        /**-----------------------------------------------------
        Multiply two 4x4 matrices.
        @param pXformA source
        @param pXformB source
        @param pXformC destination
        @return Returns a pointer to the multiplied matrices.
        */
        [DllImport("ScanPack.dll")]
        public static extern UInt32 spk_mult_xform(
            ref Xform_3d_type pXformA,
            ref Xform_3d_type pXformB,
            ref Xform_3d_type pXformC);


        /**-----------------------------------------------------
        Invert a transformation
        @param pXform  source
        @param pXform  destination
        @return Returns a pointer to the inverted 4x4 matrix.
        */
        [DllImport("ScanPack.dll")]
        public static extern UInt32 spk_inv_xform(
            ref Xform_3d_type pXform,
            ref Xform_3d_type pXformInv);

        /**-----------------------------------------------------
        * Adjusts the length of a point vector.
        * @param RotationZ
        * @param RotationY
        * @param RotationX
        * @param pXform
        * @return return a handle to a transformation that conforms to the ZYX convention
         */
        [DllImport("ScanPack.dll")]
        public static extern UInt32 spk_eul_2_xform_zyx(
            float RotationZ,
            float RotationY,
            float RotationX,
            ref Xform_3d_type pXform);

        /**-----------------------------------------------------
        Return Euler Angles from an affine transformation (ZYX Convention)
        @param RotationZ
        @param RotationY
        @param RotationX
        @param xform
        @return returns a pointer to the transformation destination.
         */
        [DllImport("ScanPack.dll")]
        public static extern UInt32 spk_xform_2_eul_zyx(
            ref float RotationZ,
            ref float RotationY,
            ref float RotationX,
            ref Xform_3d_type pXform);

        /**-----------------------------------------------------
        Creates an affine transformation from two sets of points. 
        @param MeasData  - starting pair, e-ending pair
        @param MeasPointCount
        @param points  target matrix values are overwritten by this function
        @param pXform - pointer to a free Transform that will be modified
        @return alwyas returns 0 
         */
        [DllImport("ScanPack.dll")]
        public static extern UInt32 spk_generate_affine_transform_3d(
            Linesegment_type[] MeasData,
            UInt32 MeasPointCount,
            ref Xform_3d_type pXform);

        /// <summary>
        /// Enable is a uint, so the false mentioned in the SoftwareReset notes is passed as 0.
        /// </summary>
        [DllImport("ScanPack.dll", CharSet = CharSet.Ansi)]
        public static extern uint spk_stream_enable(uint sdh, uint Enable);

        /// <summary>
        /// The time is written through a double reference. It comes from a different clock than
        /// spk_get_trajectory_time below, so the two are not interchangeable.
        /// </summary>
        [DllImport("ScanPack.dll", CharSet = CharSet.Ansi)]
        public static extern uint spk_get_robot_time(uint sdh, ref double pTime);

        /// <summary>
        /// Together with spk_get_trajectory_start_time, this gives the relative time within the
        /// current trajectory.
        /// </summary>
        [DllImport("ScanPack.dll", CharSet = CharSet.Ansi)]
        public static extern UInt32 spk_get_trajectory_time(UInt32 sdh, ref double pTime);


        /**-------------------------------------------------------
         spk_get_trajectory_start_time
         *Gets the relative start time (value of the
        relative trajectory time clock when the trajectory
        time reference aligns with the relative trajectory time
        basis).

         @param sdh
         @param pTime
         @return  uint32_t  0 for success else see spk_error_codes.h
         */
        [DllImport("ScanPack.dll", CharSet = CharSet.Ansi)]
        public static extern UInt32 spk_get_trajectory_start_time(UInt32 sdh, ref double pTime);

        /**-------------------------------------------------------
         * spk_jobdef_start
         * start - Indicates the start of a job definition script.  This 
            notification may be used to process the job's start of a Supervisor 
            Message store statememt.
         * @param sdh
         */
        [DllImport("ScanPack.dll", CharSet = CharSet.Ansi)]
        public static extern UInt32 spk_jobdef_start(UInt32 sdh);

        /// <summary>
        /// This is used between spk_jobdef_start and spk_jobdef_stop on the same handle.
        /// </summary>
        [DllImport("ScanPack.dll", CharSet = CharSet.Ansi)]
        public static extern UInt32 spk_jobdef_pause(UInt32 sdh);

        /// <summary>
        /// This ends the job definition opened by spk_jobdef_start.
        /// </summary>
        [DllImport("ScanPack.dll", CharSet = CharSet.Ansi)]
        public static extern UInt32 spk_jobdef_stop(UInt32 sdh);

        /// <summary>
        /// Reads the wobble settings into the caller's struct. spk_set_wobble_parameters takes the
        /// same type back.
        /// </summary>
        [DllImport("ScanPack.dll", CharSet = CharSet.Ansi)]
        public static extern UInt32 spk_get_wobble_parameters(
            UInt32 sdh,
            ref Wobble_params_type Params);

        /// <summary>
        /// Takes the same Wobble_params_type that spk_get_wobble_parameters fills.
        /// </summary>
        [DllImport("ScanPack.dll", CharSet = CharSet.Ansi)]
        public static extern UInt32 spk_set_wobble_parameters(
            UInt32 sdh,
            ref Wobble_params_type Params);

        /// <summary>
        /// Reads the raster settings into the caller's struct. spk_set_raster_parameters takes the
        /// same type back.
        /// </summary>
        [DllImport("ScanPack.dll", CharSet = CharSet.Ansi)]
        public static extern UInt32 spk_get_raster_parameters(
            UInt32 sdh,
            ref Raster_params_type Params);

        /// <summary>
        /// Takes the same Raster_params_type that spk_get_raster_parameters fills.
        /// </summary>
        [DllImport("ScanPack.dll", CharSet = CharSet.Ansi)]
        public static extern UInt32 spk_set_raster_parameters(
            UInt32 sdh,
            ref Raster_params_type Params);

        /**---------------------------------------------------------------------
         *Client waits for the Komodo Comm Manager's
        * contract/Function to notify of either success or failure event.
        * Destination  forward the event as indicated.
        *
        * If the lock is not released, the client will block and/or contend for
        * the chance to acquire the lock.
        *
        * @param handle handle to the current Sync Domain
        * @param MessageBag bag container for the message
        * @param max_length sizeof(MessageBag)
        */
        [DllImport("ScanPack.dll", CharSet = CharSet.Ansi)]
        public static extern UInt32 spk_get_lock_owner(
            UInt32 sdh,
            ref MessageBag bag,
            UInt32 max_length);

        /// <summary>
        /// Reads the current vector parameters into the caller's struct. The matching setter takes
        /// the same type, so a read, change, write sequence keeps the untouched fields as they
        /// were.
        /// </summary>
        [DllImport("ScanPack.dll", CharSet = CharSet.Ansi)]
        public static extern uint spk_get_vector_parameters(
            uint sdh,
            ref Vector_params_type VectorParams);

        /// <summary>
        /// Takes the same Vector_params_type that spk_get_vector_parameters fills.
        /// </summary>
        [DllImport("ScanPack.dll", CharSet = CharSet.Ansi)]
        public static extern uint spk_set_vector_parameters(
            uint sdh,
            ref Vector_params_type VectorParams);

        /// <summary>
        /// Reads the current point parameters into the caller's struct. The matching setter takes
        /// the same type.
        /// </summary>
        [DllImport("ScanPack.dll", CharSet = CharSet.Ansi)]
        public static extern uint spk_get_point_parameters(
            uint sdh,
            ref Point_params_type PointParams);
        /// <summary>
        /// Takes the same Point_params_type that spk_get_point_parameters fills.
        /// </summary>
        [DllImport("ScanPack.dll", CharSet = CharSet.Ansi)]
        public static extern uint spk_set_point_parameters(
            uint sdh,
            ref Point_params_type PointParams);
        /// <summary>
        /// Empties the vector laser table. New entries are then supplied one per call through
        /// spk_add_vector_laser_table_entry.
        /// </summary>
        [DllImport("ScanPack.dll", CharSet = CharSet.Ansi)]
        public static extern uint spk_clear_vector_laser_table(
            uint sdh);

        /// <summary>
        /// Each call passes a single entry by reference, so a table of n entries needs n calls.
        /// </summary>
        [DllImport("ScanPack.dll", CharSet = CharSet.Ansi)]
        public static extern uint spk_add_vector_laser_table_entry(
            uint sdh,
            ref Vector_laser_entry_type VectorLaserEntry);
        /// <summary>
        /// Empties the pulse table. Entries are then supplied one per call through
        /// spk_add_pulse_table_entry.
        /// </summary>
        [DllImport("ScanPack.dll", CharSet = CharSet.Ansi)]
        public static extern uint spk_clear_pulse_table(
            uint sdh);
        /// <summary>
        /// Each call passes one pulse table entry by reference.
        /// </summary>
        [DllImport("ScanPack.dll", CharSet = CharSet.Ansi)]
        public static extern uint spk_add_pulse_table_entry(
            uint sdh,
            ref Pulse_laser_entry_type PulseLaserEntry);
        /// <summary>
        /// Passes the laser settings used while the laser is off, as a single struct by reference.
        /// </summary>
        [DllImport("ScanPack.dll", CharSet = CharSet.Ansi)]
        public static extern uint spk_set_laser_off_parameters(
            uint sdh,
            ref Laser_setting_type LaserOffParams);

        /// <summary>
        /// The native side fills the caller's SystemParams struct through the reference.
        /// </summary>
        [DllImport("ScanPack.dll", CharSet = CharSet.Ansi)]
        public static extern uint spk_get_system_parameters(
            uint sdh,
            ref SystemParams dt);

        /// <summary>
        /// Unlike most counters here, the frame number is returned through a signed int.
        /// </summary>
        [DllImport("ScanPack.dll", CharSet = CharSet.Ansi)]
        public static extern uint spk_get_frame_number(
            uint sdh,
            ref int FrameNumber);

        /// <summary>
        /// Arrays are marshalled as a pointer to their first element with no length information.
        /// pointArraylength is the only bound the native side gets, so it should equal
        /// PointArray.Length.
        /// </summary>
        [DllImport("ScanPack.dll", CharSet = CharSet.Ansi)]
        public static extern uint spk_xform_point_field(
            ref Xform_3d_type pXform,
            uint PointCount,
            uint StartPoint,
            uint PointStride,
        float[] PointArray,
            int pointArraylength);

        /// <summary>
        /// Under CharSet.Ansi a char[] is not blittable. It is converted to one-byte characters and
        /// copied in only. No terminator is appended, so the array should end with '\0' if the
        /// native side expects a null-terminated name.
        /// </summary>
        [DllImport("ScanPack.dll", CharSet = CharSet.Ansi)]
        public static extern UInt32 spk_open_vector_dump_file(
            UInt32 sdh,
            Char[] FileName);

        /// <summary>
        /// In the string form, the marshaller converts the name to ANSI and appends the terminating
        /// null itself.
        /// </summary>
        [DllImport("ScanPack.dll", CharSet = CharSet.Ansi)]
        public static extern UInt32 spk_open_vector_dump_file(
            UInt32 sdh,
            string FileName);

        /// <summary>
        /// Closes the file opened by spk_open_vector_dump_file on the same handle.
        /// </summary>
        [DllImport("ScanPack.dll", CharSet = CharSet.Ansi)]
        public static extern UInt32 spk_close_vector_dump_file(
            UInt32 sdh);

        /// <summary>
        /// The file name is marshalled as a null-terminated ANSI string because of CharSet.Ansi.
        /// </summary>
        [DllImport("ScanPack.dll", CharSet = CharSet.Ansi)]
        public static extern UInt32 spk_open_point_dump_file(
            UInt32 sdh,
            string FileName);

        /// <summary>
        /// Closes the file opened by spk_open_point_dump_file on the same handle.
        /// </summary>
        [DllImport("ScanPack.dll", CharSet = CharSet.Ansi)]
        public static extern UInt32 spk_close_point_dump_file(
            UInt32 sdh);

        /**-------------------------------------------------------------------
     Used to specify head  configuration parameters
     @param  sd - sync domain returned by spk_get_sync_domain
     @param pHeadX - Pointer to structure of Head Configuration
     @return If function completes successfully, returns 0, otherwise it returns a nonzero error code.
     * param sd
     * @param head
     */

        [DllImport("LaserLib.dll")]
        public static extern UInt32 GetHeadConfig(UInt32 syncdomain, ref Head_Config_type head);

        #endregion

        /// <summary>
        /// This function obtains description with properties of Laser.
        /// </summary>
        public static UInt32 GetLaserDescription(UInt32 sdh, out LaserDescription lDescr)
        {
            // A freshly initialized struct is passed in. If GetLaserType fails, lSpec keeps its
            // default field values and those are what get copied below.
            Laser_specification_type lSpec = new Laser_specification_type();
            // The return code is not checked here. It is handed back unchanged, so the caller must
            // test it before trusting the returned description.
            UInt32 rc = GetLaserType(sdh, ref lSpec);
            LaserDescription descrLazer = new LaserDescription();

            descrLazer.Model = lSpec.Model;
            descrLazer.SN = lSpec.SN;
            // Frequency and power values are copied without any unit conversion. MaxFreq holds
            // whatever MaxFreqKHz held, and the same applies to the other limits.
            descrLazer.MaxFreq = lSpec.MaxFreqKHz;
            descrLazer.MinFreq = lSpec.MinFreqKHz;
            // A C# enum cast does not validate. Any numeric value reported by the laser passes
            // through, even if ControlType has no member for it.
            descrLazer.Control = (ControlType)lSpec.Control;
            descrLazer.MaxPower = lSpec.MaxPowerW;
            descrLazer.MinPower = lSpec.MinPowerW;

            // The out parameter is assigned on every path, including failure, as C# requires for
            // out. It cannot be used as a success signal.
            lDescr = descrLazer;

            // A zero return means the native call succeeded. Any other value is the native error
            // code unchanged.
            return rc;
        }

        /** -----------------------------------------------------------------------
         *  Converts an Array of floats  to array of Point_3d
         *  @param values - pointer to the array of floats
         *  @return the array of types Point_3d_type
         */
        public static Point_3d_type[] FloatArray2Point3d(float[] values)
        {
            // Integer division sets the point count, so six floats give two points and nine give
            // three. The input length is expected to be a multiple of three: each consecutive x,
            // y, z triple becomes one point. An empty array yields an empty result, and a null
            // array throws before any work is done.
            Point_3d_type[] pt = new Point_3d_type[values.Length / 3];
            // The loop header has no increment. Each pass consumes exactly three values through
            // the three post-increments below, so i is always a multiple of three at the top of
            // the body.
            for (int i = 0; i < values.Length;)
            {
                // The index is computed before i is advanced, so i = 6 maps to pt[2], which
                // receives values[6], values[7] and values[8].
                int index = i / 3;
                pt[index].x = values[i++];
                pt[index].y = values[i++];
                pt[index].z = values[i++];
            }
            return pt;
        }

        /** ------------------------------------------------------------------
         * Interface for outputting vectors in 3D space to the laser scanning hardware head.
         * The output coordinate system is user defined by transforming points 
         * using the spk_set_work_2_world_matrix() function.
         * @param data contains the start and stop points for vectors (12 float [6xXYZ])
         * @return Values_per_vector, 12=x1y1z1  x2y2z2 = x1 y1
         *
         */
        public static int VALUES_PER_VECTOR = LineSegment.NumPoints * Point_3D.Dimension;
        /// <summary>
        /// Each segment is flattened in order Start.X, Start.Y, Start.Z, End.X, End.Y, End.Z. The
        /// caller receives one contiguous float array suitable for spk_output_vectors. An empty
        /// array yields an empty result, and null throws.
        /// </summary>
        static public float[] MakeFloatArray(LineSegment[] LineSegments)
        {
            // The length is the same product as VALUES_PER_VECTOR, so each segment owns one block
            // of that size. With two points of three values, three segments give 18 floats.
            float[] Values = new float[LineSegments.Length * Point_3D.Dimension * LineSegment.NumPoints];
            for (int i = 0; i < LineSegments.Length; i++)
            {
                // The block offset uses VALUES_PER_VECTOR as the stride. With a stride of 6,
                // segment 2 starts at index 12 and fills indices 12 to 17.
                int j = i * VALUES_PER_VECTOR;

                // Only six values per segment are written. If the stride were ever larger than
                // six, the remaining slots in each block would stay at 0.0f.
                Values[j] = LineSegments[i].Start.X;
                Values[j + 1] = LineSegments[i].Start.Y;
                Values[j + 2] = LineSegments[i].Start.Z;
                Values[j + 3] = LineSegments[i].End.X;
                Values[j + 4] = LineSegments[i].End.Y;
                Values[j + 5] = LineSegments[i].End.Z;
            }
            return Values;
        }

        /** 
         * ScanPackDllFilePath returns the scanpack dll file path
         */
        public static String ScanPackDllFilePath()
        {
            // GetModuleHandleW only finds modules already loaded into this process, and
            // ScanPack.dll is loaded on the first P/Invoke call into it. If nothing has called
            // into ScanPack.dll yet, the handle is IntPtr.Zero. A zero handle makes
            // GetModuleFileNameW return the path of the running executable instead, so call at
            // least one ScanPack function before this method.
            IntPtr handle = GetModuleHandleW("ScanPack.dll");
            // This value is passed as the buffer size to GetModuleFileNameW and also sizes the
            // array. The two must stay equal, or Windows could write past the end of fileName.
            UInt32 maxPath = 260;   // maximum allowed path size in Win32
            char[] fileName = new char[maxPath];
            // The returned count excludes the terminating null, so it can be used directly as the
            // string length. On failure the call returns 0, and the result is a zero-length string
            // rather than an exception. If the path needs more than maxPath characters, Windows
            // truncates it and returns maxPath, so a result exactly 260 characters long may be cut
            // off.
            UInt32 pathLength = GetModuleFileNameW(handle, fileName, maxPath);
            // Only the first pathLength characters are taken. Whatever the rest of the
            // 260-character buffer holds is not part of the result.
            return new string(fileName, 0, (int)pathLength);
        }

    }  // class ScanPackLib
}  // namespace
