#region Using Directives

using System;
using System.Runtime.InteropServices;
using System.ComponentModel;
#endregion

namespace ScanPackHelper
{
	/// <summary>
	/// Return values of the native routines, compared with their uint results.
	/// </summary>
	public static class RetVals
	{
		public const uint RetVal_ok = (uint)SPK_RC.SPK_OPERATION_OK;
	}

	public enum CopyDirection
	{
      TO_LASER = 0,
      FROM_LASER = 1,
	};
	
	#region TYPEDEFS
	/// <summary>
	/// Native routine return type used by many interface routines.
	/// </summary>
	public enum SPK_RC
		{
			/// <summary>Value of SPK_OPERATION_OK.</summary>
			SPK_OPERATION_OK = 0,
			/// <summary>Value of SPK_OPERATION_FAILED.</summary>
			SPK_OPERATION_FAILED = 1,
			/// <summary>Value of SPK_BUSY.</summary>
			SPK_BUSY = 2,
			/// <summary>Value of SPK_UNKNOWN_EXCEPTION_CAUGHT.</summary>
			SPK_UNKNOWN_EXCEPTION_CAUGHT = 3,
			/// <summary>Value of SPK_OBSOLETE_FUNCTION.</summary>
			SPK_OBSOLETE_FUNCTION = 4,
			/// <summary>Value of SPK_CANT_WAIT.</summary>
			SPK_CANT_WAIT = 5,
			/// <summary>Value of SPK_DEVICE_OPEN_ERROR.</summary>
			SPK_DEVICE_OPEN_ERROR = 6,
			/// <summary>Value of SPK_DEVICE_CLOSE_ERROR.</summary>
			SPK_DEVICE_CLOSE_ERROR = 7,
			/// <summary>Value of SPK_DEVICE_LOCK_ERROR.</summary>
			SPK_DEVICE_LOCK_ERROR = 8,
			/// <summary>Value of SPK_DEVICE_UNLOCK_ERROR.</summary>
			SPK_DEVICE_UNLOCK_ERROR = 9,
			/// <summary>Value of SPK_TRAJECTORY_IS_EMPTY.</summary>
			SPK_TRAJECTORY_IS_EMPTY = 10,
			/// <summary>Value of SPK_TRAJECTORY_TIME_ERROR.</summary>
			SPK_TRAJECTORY_TIME_ERROR = 11,
			/// <summary>Value of SPK_INVALID_COMMAND.</summary>
			SPK_INVALID_COMMAND = 100,
			/// <summary>Value of SPK_TIMEOUT.</summary>
			SPK_TIMEOUT = 102,
			/// <summary>Value of SPK_NOT_INITIALIZED.</summary>
			SPK_NOT_INITIALIZED = 103,
			/// <summary>Value of SPK_CREATE_EVENT_FAILED.</summary>
			SPK_CREATE_EVENT_FAILED = 111,
			/// <summary>Value of SPK_REGISTER_EVENT_FAILED.</summary>
			SPK_REGISTER_EVENT_FAILED = 112,
			/// <summary>Value of SPK_NOT_CONCURRENT.</summary>
			SPK_NOT_CONCURRENT = 113,
			/// <summary>Value of SPK_FAILED_INSTRUCTION_FRAME.</summary>
			SPK_FAILED_INSTRUCTION_FRAME = 114,
			/// <summary>Value of SPK_SYNC_DOMAIN_UNAVAILABLE.</summary>
			SPK_SYNC_DOMAIN_UNAVAILABLE = 115,
			/// <summary>Value of SPK_USBIO_THREAD_NOT_RUNNING.</summary>
			SPK_USBIO_THREAD_NOT_RUNNING = 116,
			/// <summary>Value of SPK_BAD_MICROVECTOR_CMD_CODE.</summary>
			SPK_BAD_MICROVECTOR_CMD_CODE = 117,
			/// <summary>Value of SPK_BAD_GPO_CODE.</summary>
			SPK_BAD_GPO_CODE = 118,
			/// <summary>Value of SPK_USB_MESSAGE_PENDING.</summary>
			SPK_USB_MESSAGE_PENDING = 119,
			/// <summary>Value of SPK_NO_HC3_CARD_AT_ADDRESS.</summary>
			SPK_NO_HC3_CARD_AT_ADDRESS = 200,
			/// <summary>Value of SPK_ONLY_ONE_INSTANCE.</summary>
			SPK_ONLY_ONE_INSTANCE = 201,
			/// <summary>Value of SPK_HC_ACCESS_ERROR.</summary>
			SPK_HC_ACCESS_ERROR = 202,
			/// <summary>Value of SPK_NO_DEVICES.</summary>
			SPK_NO_DEVICES = 203,
			/// <summary>Value of SPK_GCX_FILE_NOT_FOUND.</summary>
			SPK_GCX_FILE_NOT_FOUND = 300,
			/// <summary>Value of SPK_DATA_OVERFLOW.</summary>
			SPK_DATA_OVERFLOW = 301,
			/// <summary>Value of SPK_WRONG_GCX_FILE_FORMAT.</summary>
			SPK_WRONG_GCX_FILE_FORMAT = 302,
			/// <summary>Value of SPK_MEMORY_ERROR.</summary>
			SPK_MEMORY_ERROR = 303,
			/// <summary>Value of SPK_FILE_MAPPING_ERROR.</summary>
			SPK_FILE_MAPPING_ERROR = 304,
			/// <summary>Value of SPK_HC_QUEUE_ERROR.</summary>
			SPK_HC_QUEUE_ERROR = 309,
			/// <summary>Value of SPK_CORR_FILE_NOT_FOUND.</summary>
			SPK_CORR_FILE_NOT_FOUND = 311,
			/// <summary>Value of SPK_WRONG_CORR_FILE_FORMAT.</summary>
			SPK_WRONG_CORR_FILE_FORMAT = 312,
			/// <summary>Value of SPK_LASER_PARAMETER_BOUNDS.</summary>
			SPK_LASER_PARAMETER_BOUNDS = 313,
			/// <summary>Value of SPK_DATA_PRECISION_TOO_LOW.</summary>
			SPK_DATA_PRECISION_TOO_LOW = 314,
			/// <summary>Value of SPK_POWER_FILE_NOT_FOUND.</summary>
			SPK_POWER_FILE_NOT_FOUND = 315,
			/// <summary>Value of SPK_WRONG_POWER_FILE_FORMAT.</summary>
			SPK_WRONG_POWER_FILE_FORMAT = 316,
			/// <summary>Value of SPK_WRONG_POWER_FILE_CHECKSUM.</summary>
			SPK_WRONG_POWER_FILE_CHECKSUM = 317,
			/// <summary>Value of SPK_DPL_POWER_OUT_OF_RANGE.</summary>
			SPK_DPL_POWER_OUT_OF_RANGE = 318,
			/// <summary>Value of SPK_WRONG_INCLUDE_DATA_FORMAT.</summary>
			SPK_WRONG_INCLUDE_DATA_FORMAT = 319,
			/// <summary>Value of SPK_BAD_INCLUDE_DATA.</summary>
			SPK_BAD_INCLUDE_DATA = 320,
			/// <summary>Value of SPK_BAD_DATA_POINTER.</summary>
			SPK_BAD_DATA_POINTER = 321,
			/// <summary>Value of SPK_EVENT_RESET_FAILED.</summary>
			SPK_EVENT_RESET_FAILED = 322,
			/// <summary>Value of SPK_SYSTEM_ERROR.</summary>
			SPK_SYSTEM_ERROR = 323,
			/// <summary>Value of SPK_COORDINATE_OUT_OF_RANGE.</summary>
			SPK_COORDINATE_OUT_OF_RANGE = 330,
			/// <summary>Value of SPK_VERSION_UNAVAILABLE.</summary>
			SPK_VERSION_UNAVAILABLE = 331,
			/// <summary>Value of SPK_OUTPUT_QUEUE_ERROR.</summary>
			SPK_OUTPUT_QUEUE_ERROR = 504,
			/// <summary>Value of SPK_OUTPUT_FIFO_ERROR.</summary>
			SPK_OUTPUT_FIFO_ERROR = 505,
			/// <summary>Value of SPK_OUTPUT_FIFOSTART_ERROR.</summary>
			SPK_OUTPUT_FIFOSTART_ERROR = 506,
			/// <summary>Value of SPK_OUTPUT_SOFTWARE_ABORT_ERROR.</summary>
			SPK_OUTPUT_SOFTWARE_ABORT_ERROR = 507,
			/// <summary>Value of SPK_OUTPUT_UPCALL_ERROR.</summary>
			SPK_OUTPUT_UPCALL_ERROR = 508,
			/// <summary>Value of SPK_OUTPUT_UNEXPECTED_F2_ERROR.</summary>
			SPK_OUTPUT_UNEXPECTED_F2_ERROR = 509,
			/// <summary>Value of SPK_OUTPUT_UPCALL_FIFO_EMPTY.</summary>
			SPK_OUTPUT_UPCALL_FIFO_EMPTY = 510,
			/// <summary>Value of SPK_OUTPUT_UPCALL_FIFO_FULL.</summary>
			SPK_OUTPUT_UPCALL_FIFO_FULL = 511,
			/// <summary>Value of SPK_OUTPUT_UPCALL_FIFO_FUNC1.</summary>
			SPK_OUTPUT_UPCALL_FIFO_FUNC1 = 512,
			/// <summary>Value of SPK_OUTPUT_UPCALL_FIFO_HALTED.</summary>
			SPK_OUTPUT_UPCALL_FIFO_HALTED = 513,
			/// <summary>Value of SPK_OUTPUT_UPCALL_FIFO_MARK_ABORT.</summary>
			SPK_OUTPUT_UPCALL_FIFO_MARK_ABORT = 514,
			/// <summary>Value of SPK_OUTPUT_UPCALL_UNEXPECTED_INT_REQ_STATUS.</summary>
			SPK_OUTPUT_UPCALL_UNEXPECTED_INT_REQ_STATUS = 515,
			/// <summary>Value of SPK_NO_DEVICES_FOUND.</summary>
			SPK_NO_DEVICES_FOUND = 516,
			/// <summary>Value of SPK_HARDWARE_NOT_CAPABLE.</summary>
			SPK_HARDWARE_NOT_CAPABLE = 517,
			/// <summary>Value of SPK_WAIT_FOR_DO_MARK.</summary>
			SPK_WAIT_FOR_DO_MARK = 700,
			/// <summary>Value of SPK_INTERNAL_ERROR.</summary>
			SPK_INTERNAL_ERROR = 800,
			/// <summary>Value of SPK_HARDWARE_STOP.</summary>
			SPK_HARDWARE_STOP = 900,
			/// <summary>Value of SPK_NO_PCI_USB_DEVICE.</summary>
			SPK_NO_PCI_USB_DEVICE = 1001,
			/// <summary>Value of SPK_FAILED_CREATE_USB_EVENT.</summary>
			SPK_FAILED_CREATE_USB_EVENT = 1002,
			/// <summary>Value of SPK_USB_DRIVER_IS_OPEN.</summary>
			SPK_USB_DRIVER_IS_OPEN = 1003,
			/// <summary>Value of SPK_DEVICE_IS_ALREADY_OPEN.</summary>
			SPK_DEVICE_IS_ALREADY_OPEN = 1004,
			/// <summary>Value of SPK_CLOSE_DEVICE_FAILED.</summary>
			SPK_CLOSE_DEVICE_FAILED = 1005,
			/// <summary>Value of SPK_WRONG_DEVICE_INDEX.</summary>
			SPK_WRONG_DEVICE_INDEX = 1006,
			/// <summary>Value of SPK_DEVICE_STRING_READ.</summary>
			SPK_DEVICE_STRING_READ = 1010,
			/// <summary>Value of SPK_DEVICE_READ_DATA_ERROR.</summary>
			SPK_DEVICE_READ_DATA_ERROR = 1011,
			/// <summary>Value of SPK_DEVICE_WRITE_DATA_ERROR.</summary>
			SPK_DEVICE_WRITE_DATA_ERROR = 1012,
			/// <summary>Value of SPK_DEVICE_READ_CONTROL.</summary>
			SPK_DEVICE_READ_CONTROL = 1013,
			/// <summary>Value of SPK_DEVICE_WRITE_CONTROL.</summary>
			SPK_DEVICE_WRITE_CONTROL = 1014,
			/// <summary>Value of SPK_NO_SIMULATOR.</summary>
			SPK_NO_SIMULATOR = 1015,
			/// <summary>Value of SPK_NOT_IMPLEMENTED.</summary>
			SPK_NOT_IMPLEMENTED = 1016,
			/// <summary>Value of SPK_MESSAGE_TOO_LARGE.</summary>
			SPK_MESSAGE_TOO_LARGE = 1017,
			/// <summary>Value of SPK_MESSAGE_RESPONSE_ERROR.</summary>
			SPK_MESSAGE_RESPONSE_ERROR = 1018,
			/// <summary>Value of SPK_MESSAGE_HANDLING_ERROR.</summary>
			SPK_MESSAGE_HANDLING_ERROR = 1019,
			/// <summary>Value of SPK_MESSAGE_ERROR_AFTER_RETRY.</summary>
			SPK_MESSAGE_ERROR_AFTER_RETRY = 1020,
			/// <summary>Value of SPK_READ_ERROR.</summary>
			SPK_READ_ERROR = 1021,
			/// <summary>Value of SPK_SIMULATION_ONLY.</summary>
			SPK_SIMULATION_ONLY = 1022,
			/// <summary>Value of SPK_reserved_1023.</summary>
			SPK_reserved_1023 = 1023,
			/// <summary>Value of SPK_MESSAGE_READ_RETURNS_ERROR.</summary>
			SPK_MESSAGE_READ_RETURNS_ERROR = 1024,
			/// <summary>Value of SPK_COULD_NOT_OPEN_SIM_PIPE.</summary>
			SPK_COULD_NOT_OPEN_SIM_PIPE = 1025,
			/// <summary>Value of SPK_TOO_MANY_PROBES_FOR_BUS.</summary>
			SPK_TOO_MANY_PROBES_FOR_BUS = 1026,
			/// <summary>Value of SPK_TOO_MANY_PROBES_FOR_DEVICE.</summary>
			SPK_TOO_MANY_PROBES_FOR_DEVICE = 1027,
			/// <summary>Value of SPK_MESSAGE_READ_NOT_ACCEPTED.</summary>
			SPK_MESSAGE_READ_NOT_ACCEPTED = 1028,
			/// <summary>Value of SPK_PROBE_DATA_FRAMING_ERROR.</summary>
			SPK_PROBE_DATA_FRAMING_ERROR = 1029,
			/// <summary>Value of SPK_NULL_READ_POINTER.</summary>
			SPK_NULL_READ_POINTER = 1030,
			/// <summary>Value of SPK_BUFFER_PROVIDED_TOO_SMALL.</summary>
			SPK_BUFFER_PROVIDED_TOO_SMALL = 1031,
			/// <summary>Value of SPK_SYNC_DOMAIN_DISCONNECTING.</summary>
			SPK_SYNC_DOMAIN_DISCONNECTING = 1032,
			/// <summary>Value of SPK_SYNC_DOMAIN_NOT_AVAILABLE.</summary>
			SPK_SYNC_DOMAIN_NOT_AVAILABLE = 1033,
			/// <summary>Value of SPK_DUMP_FILE_FAILED_TO_OPEN.</summary>
			SPK_DUMP_FILE_FAILED_TO_OPEN = 1034,
			/// <summary>Value of SPK_POINT_ARRAY_OVERFLOW.</summary>
			SPK_POINT_ARRAY_OVERFLOW = 1035,
			/// <summary>Value of SPK_PROBE_DATA_OVERRUN.</summary>
			SPK_PROBE_DATA_OVERRUN = 1036,
			/// <summary>Value of SPK_WINSOCK_NOT_RUNNING.</summary>
			SPK_WINSOCK_NOT_RUNNING = 1101,
			/// <summary>Value of SPK_ENET_DEVICE_NOT_OPEN.</summary>
			SPK_ENET_DEVICE_NOT_OPEN = 1102,
			/// <summary>Value of SPK_KEY_OPEN_ERROR.</summary>
			SPK_KEY_OPEN_ERROR = 1103,
			/// <summary>Value of SPK_KEY_WRITE_ERROR.</summary>
			SPK_KEY_WRITE_ERROR = 1104,
			/// <summary>Value of SPK_KEY_CLOSE_ERROR.</summary>
			SPK_KEY_CLOSE_ERROR = 1105,
			/// <summary>Value of SPK_KEY_REMOVE_ERROR.</summary>
			SPK_KEY_REMOVE_ERROR = 1106,
			/// <summary>Value of SPK_IPADDRESS_OPEN_ERROR.</summary>
			SPK_IPADDRESS_OPEN_ERROR = 1107,
			/// <summary>Value of SPK_IPADDRESS_WRITE_ERROR.</summary>
			SPK_IPADDRESS_WRITE_ERROR = 1108,
			/// <summary>Value of SPK_IPADDRESS_CLOSE_ERROR.</summary>
			SPK_IPADDRESS_CLOSE_ERROR = 1109,
			/// <summary>Value of SPK_IPADDRESS_REMOVE_ERROR.</summary>
			SPK_IPADDRESS_REMOVE_ERROR = 1110,
			/// <summary>Value of SPK_HOSTNAME_OPEN_ERROR.</summary>
			SPK_HOSTNAME_OPEN_ERROR = 1111,
			/// <summary>Value of SPK_HOSTNAME_WRITE_ERROR.</summary>
			SPK_HOSTNAME_WRITE_ERROR = 1112,
			/// <summary>Value of SPK_HOSTNAME_CLOSE_ERROR.</summary>
			SPK_HOSTNAME_CLOSE_ERROR = 1113,
			/// <summary>Value of SPK_HOSTNAME_REMOVE_ERROR.</summary>
			SPK_HOSTNAME_REMOVE_ERROR = 1114,
			/// <summary>Value of SPK_DEVICE_NOT_FOUND.</summary>
			SPK_DEVICE_NOT_FOUND = 1115,
			/// <summary>Value of SPK_SIGNATURE_OPEN_ERROR.</summary>
			SPK_SIGNATURE_OPEN_ERROR = 1116,
			/// <summary>Value of SPK_SIGNATURE_WRITE_ERROR.</summary>
			SPK_SIGNATURE_WRITE_ERROR = 1117,
			/// <summary>Value of SPK_SIGNATURE_CLOSE_ERROR.</summary>
			SPK_SIGNATURE_CLOSE_ERROR = 1118,
			/// <summary>Value of SPK_SIGNATURE_REMOVE_ERROR.</summary>
			SPK_SIGNATURE_REMOVE_ERROR = 1119,
			/// <summary>Value of SPK_SSH2_INIT_ERROR.</summary>
			SPK_SSH2_INIT_ERROR = 1150,
			/// <summary>Value of SPK_SSH2_CHANNEL_FREE_ERROR.</summary>
			SPK_SSH2_CHANNEL_FREE_ERROR = 1151,
			/// <summary>Value of SPK_SSH2_CHANNEL_READ_ERROR.</summary>
			SPK_SSH2_CHANNEL_READ_ERROR = 1152,
			/// <summary>Value of SPK_SSH2_CHANNEL_WRITE_ERROR.</summary>
			SPK_SSH2_CHANNEL_WRITE_ERROR = 1153,
			/// <summary>Value of SPK_SSH2_SCP_RECV_ERROR.</summary>
			SPK_SSH2_SCP_RECV_ERROR = 1154,
			/// <summary>Value of SPK_SSH2_SCP_SEND_ERROR.</summary>
			SPK_SSH2_SCP_SEND_ERROR = 1155,
			/// <summary>Value of SPK_SSH2_SESSION_INIT_ERROR.</summary>
			SPK_SSH2_SESSION_INIT_ERROR = 1156,
			/// <summary>Value of SPK_SSH2_SESSION_HANDSHAKE_ERROR.</summary>
			SPK_SSH2_SESSION_HANDSHAKE_ERROR = 1157,
			/// <summary>Value of SPK_SSH2_USERAUTH_PUBLICKEY_FROMFILE_ERROR.</summary>
			SPK_SSH2_USERAUTH_PUBLICKEY_FROMFILE_ERROR = 1158,
			/// <summary>Value of SPK_SSH2_SFTP_INIT_ERROR.</summary>
			SPK_SSH2_SFTP_INIT_ERROR = 1159,
			/// <summary>Value of SPK_SSH2_SFTP_OPENDIR_ERROR.</summary>
			SPK_SSH2_SFTP_OPENDIR_ERROR = 1160,
			/// <summary>Value of SPK_SSH2_SFTP_UNLINK_ERROR.</summary>
			SPK_SSH2_SFTP_UNLINK_ERROR = 1161,
			/// <summary>Value of SPK_WSASTARTUP_ERROR.</summary>
			SPK_WSASTARTUP_ERROR = 1200,
			/// <summary>Value of SPK_SOCKET_ERROR.</summary>
			SPK_SOCKET_ERROR = 1201,
			/// <summary>Value of SPK_CONNECT_ERROR.</summary>
			SPK_CONNECT_ERROR = 1202,
			/// <summary>Value of SPK_FOPEN_ERROR.</summary>
			SPK_FOPEN_ERROR = 1250,
			/// <summary>Value of SPK_FWRITE_ERROR.</summary>
			SPK_FWRITE_ERROR = 1251,
			/// <summary>Value of SPK_FCLOSE_ERROR.</summary>
			SPK_FCLOSE_ERROR = 1252,
			/// <summary>Value of SPK_VECT_TABLE_ERROR.</summary>
			SPK_VECT_TABLE_ERROR = 2000,
			/// <summary>Value of SPK_TARGET_ERROR.</summary>
			SPK_TARGET_ERROR = 2001,
			/// <summary>Value of SPK_NOTPARKED_ERROR.</summary>
			SPK_NOTPARKED_ERROR = 2002,
			/// <summary>Value of SPK_CANT_SET_OR_CLEAR_PORT_B.</summary>
			SPK_CANT_SET_OR_CLEAR_PORT_B = 2003,
			/// <summary>Value of SPK_TOO_MANY_PULSES_REQUESTED.</summary>
			SPK_TOO_MANY_PULSES_REQUESTED = 2004,
			/// <summary>Value of SPK_NO_FRAME_FOR_INSTRUCTION.</summary>
			SPK_NO_FRAME_FOR_INSTRUCTION = 2005,
			/// <summary>Value of SPK_IS_STATIONARY_PARK_FAILED.</summary>
			SPK_IS_STATIONARY_PARK_FAILED = 2006,
			/// <summary>Value of SPK_INVALID_SET_WAIT_SELECT.</summary>
			SPK_INVALID_SET_WAIT_SELECT = 2007,
			/// <summary>Value of SPK_NO_STATUS_AVAILABLE.</summary>
			SPK_NO_STATUS_AVAILABLE = 2008,
			/// <summary>Value of SPK_CAL_E_BAD_PARAMETER.</summary>
			SPK_CAL_E_BAD_PARAMETER = 2009,
			/// <summary>Value of SPK_CAL_RANK_DEFICIENT_DATASET.</summary>
			SPK_CAL_RANK_DEFICIENT_DATASET = 2010,
			/// <summary>Value of SPK_CAL_UNINITIALIZED.</summary>
			SPK_CAL_UNINITIALIZED = 2011,
			/// <summary>Value of SPK_CAL_ANOMALIES_DETECTED.</summary>
			SPK_CAL_ANOMALIES_DETECTED = 2012,
			/// <summary>Value of SPK_CAL_UNSPECIFIED_FAILURE.</summary>
			SPK_CAL_UNSPECIFIED_FAILURE = 2013,
			/// <summary>Value of SPK_TOO_MANY_PROBES_ON_DOMAIN.</summary>
			SPK_TOO_MANY_PROBES_ON_DOMAIN = 2014,
			/// <summary>Value of SPK_PROBE_NOT_FOUND.</summary>
			SPK_PROBE_NOT_FOUND = 2015,
			/// <summary>Value of SPK_GSB_LOCATION_NOT_FOUND.</summary>
			SPK_GSB_LOCATION_NOT_FOUND = 2016,
			/// <summary>Value of SPK_BAD_CORRECTIONS_IN_CAL_FILE.</summary>
			SPK_BAD_CORRECTIONS_IN_CAL_FILE = 2017,
			/// <summary>Value of SPK_BAD_SCALE_IN_CAL_FILE.</summary>
			SPK_BAD_SCALE_IN_CAL_FILE = 2018,
			/// <summary>Value of SPK_XML_PARSE_ERROR_IN_CAL_FILE.</summary>
			SPK_XML_PARSE_ERROR_IN_CAL_FILE = 2019,
			/// <summary>Value of SPK_XML_FORMAT_ERROR.</summary>
			SPK_XML_FORMAT_ERROR = 2020,
			/// <summary>Value of SPK_XML_READ_ERROR.</summary>
			SPK_XML_READ_ERROR = 2021,
			/// <summary>Value of SPK_FILE_READ_ERROR.</summary>
			SPK_FILE_READ_ERROR = 2022,
			/// <summary>Value of SPK_CAL_FILE_READ_ERROR.</summary>
			SPK_CAL_FILE_READ_ERROR = 2023,
			/// <summary>Value of SPK_ROTARY_CONFIG_ERROR.</summary>
			SPK_ROTARY_CONFIG_ERROR = 2024,
			/// <summary>Value of SPK_STAGE_CONFIG_ERROR.</summary>
			SPK_STAGE_CONFIG_ERROR = 2025,
			/// <summary>Value of SPK_MARKER_FILE_READ_ERROR.</summary>
			SPK_MARKER_FILE_READ_ERROR = 2030,
			/// <summary>Value of SPK_LASER_FILE_READ_ERROR.</summary>
			SPK_LASER_FILE_READ_ERROR = 2031,
			/// <summary>Value of SPK_STAGE_COMMAND_ERROR.</summary>
			SPK_STAGE_COMMAND_ERROR = 2040,
			/// <summary>Value of SPK_STAGE_STATUS_ERROR.</summary>
			SPK_STAGE_STATUS_ERROR = 2041,
			/// <summary>Value of SPK_E2A_XFORM_CLIPPED.</summary>
			SPK_E2A_XFORM_CLIPPED = 2048,
			/// <summary>Value of SPK_A2E_XFORM_CLIPPED.</summary>
			SPK_A2E_XFORM_CLIPPED = 2049,
			/// <summary>Value of SPK_SCANNER_DOES_NOT_SUPPORT_JOBDEF_MESSAGES.</summary>
			SPK_SCANNER_DOES_NOT_SUPPORT_JOBDEF_MESSAGES = 2050,
			/// <summary>Value of SPK_PULSE_ENERGY_TOO_HIGH.</summary>
			SPK_PULSE_ENERGY_TOO_HIGH = 2101,
			/// <summary>Value of SPK_PULSE_ENERGY_TOO_LOW.</summary>
			SPK_PULSE_ENERGY_TOO_LOW = 2102,
			/// <summary>Value of SPK_PULSE_PITCH_INVALID.</summary>
			SPK_PULSE_PITCH_INVALID = 2103,
			/// <summary>Value of SPK_INVALID_LASER_SETTING.</summary>
			SPK_INVALID_LASER_SETTING = 2104,
			/// <summary>Value of SPK_INVALID_LASER_POWER.</summary>
			SPK_INVALID_LASER_POWER = 2105,
			/// <summary>Value of SPK_INVALID_LASER_FREQ.</summary>
			SPK_INVALID_LASER_FREQ = 2106,
			/// <summary>Value of SPK_INVALID_LASER_PULSE.</summary>
			SPK_INVALID_LASER_PULSE = 2107,
			/// <summary>Value of SPK_INVALID_KEYHOLE_TIME.</summary>
			SPK_INVALID_KEYHOLE_TIME = 2108,
			/// <summary>Value of SPK_INVALID_WOBBLE_FREQ.</summary>
			SPK_INVALID_WOBBLE_FREQ = 2109,
			/// <summary>Value of SPK_INVALID_WOBBLE_AMPL.</summary>
			SPK_INVALID_WOBBLE_AMPL = 2110,
			/// <summary>Value of SPK_INVALID_WOBBLE_TYPE.</summary>
			SPK_INVALID_WOBBLE_TYPE = 2111,
			/// <summary>Value of SPK_INVALID_WOBBLE_TIME.</summary>
			SPK_INVALID_WOBBLE_TIME = 2112,
			/// <summary>Value of SPK_INVALID_POSITION.</summary>
			SPK_INVALID_POSITION = 2200,
			/// <summary>Value of SPK_INVALID_VELOCITY.</summary>
			SPK_INVALID_VELOCITY = 2201,
			/// <summary>Value of SPK_INVALID_ACCEL.</summary>
			SPK_INVALID_ACCEL = 2202,
			/// <summary>Value of SPK_INVALID_RADIUS.</summary>
			SPK_INVALID_RADIUS = 2203,
			/// <summary>Value of SPK_INVALID_WIDTH.</summary>
			SPK_INVALID_WIDTH = 2204,
			/// <summary>Value of SPK_INVALID_TIME.</summary>
			SPK_INVALID_TIME = 2205,
			/// <summary>Value of SPK_FIELD_SIZE_REDUCED.</summary>
			SPK_FIELD_SIZE_REDUCED = 2206,
			/// <summary>Value of SPK_STAGE_TIMEOUT.</summary>
			SPK_STAGE_TIMEOUT = 2300,
			/// <summary>Value of SPK_ROBOT_TIMEOUT.</summary>
			SPK_ROBOT_TIMEOUT = 2301,
			/// <summary>Value of SPK_ROBOT_MISSING_TRAJ.</summary>
			SPK_ROBOT_MISSING_TRAJ = 2302,
			/// <summary>Value of SPK_INVALID_INVIEW.</summary>
			SPK_INVALID_INVIEW = 2303,
			/// <summary>Value of SPK_SCANNER_NOT_REGISTERED.</summary>
			SPK_SCANNER_NOT_REGISTERED = 3000,
			/// <summary>Value of SPK_SCANNER_NOT_INITIALIZED.</summary>
			SPK_SCANNER_NOT_INITIALIZED = 3001,
			/// <summary>Value of SPK_SCANNER_NOT_CALIBRATED.</summary>
			SPK_SCANNER_NOT_CALIBRATED = 3002,
			/// <summary>Value of SPK_SCANNER_NOT_CONFIGURED.</summary>
			SPK_SCANNER_NOT_CONFIGURED = 3003,
			/// <summary>Value of SPK_SCANNER_ORPHAN_RECORD.</summary>
			SPK_SCANNER_ORPHAN_RECORD = 3010,
			/// <summary>Value of SPK_ASSERTION_FAILURE.</summary>
			SPK_ASSERTION_FAILURE = 10000,
			/// <summary>Value of SPK_BREAKPOINT_EXCEPTION.</summary>
			SPK_BREAKPOINT_EXCEPTION = 10001,
		};
	
	
		public enum CONNECTION_STATUS
		{
		  /// <summary>
		  /// 	<para>Value of AVAILABLE.</para>
		  /// </summary>
		  AVAILABLE = 1,
		  /// <summary>
		  /// 	<para>Value of BUSY.</para>
		  /// </summary>
		  BUSY = 2,
		};  
	
	
		public enum Laser
		{
			/// <title>Value of Guide.</title>
			Guide = 0,
			/// <title>Value of Focus.</title>
			[System.ComponentModel.Browsable(false)]
			Focus = 1,
			/// <title>Value of Laser.</title>
			Laser = 2,
		};
	
	
	public enum UserUnits
	{
	  METERS = 0,
	  INCHES = 1,
	  MILLIMETERS = 2,
	  MICRONS = 3,
	};
	
	[StructLayout(LayoutKind.Sequential)]
	public struct Point_3d_type
	{
	  public float x;
	  public float y;
	  public float z;
	};
	
	[StructLayout(LayoutKind.Sequential)]
	public struct Linesegment_type
	{
	  public Point_3d_type Start;
	  public Point_3d_type End;
	};
	
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack=1)]
	public struct Xform_3d_type
	{
	  public float Xx;
	  public float Yx;
	  public float Zx;
	  public float Dx;
	  public float Xy;
	  public float Yy;
	  public float Zy;
	  public float Dy;
	  public float Xz;
	  public float Yz;
	  public float Zz;
	  public float Dz;
	};
	
	[StructLayout(LayoutKind.Sequential)]
	public struct SystemParams
	{
	  public float timePeriod;
	  public float ResvA;
	  public float ResvB;
	  public float ResvC;
	  public float ResvD;
	};
	
	[StructLayout(LayoutKind.Sequential)]
	public struct Vector_params_type
	{
	  public int Mode;
	  public float EndVelocity;
	  public float MidVelocity;
	  public float Accel;
	  public float MaxRadialError;
	  public float VertexSettleTc;
	  public float LinkRate;
	  public float LinkSettleTc;
	  public float MaxAccelRatio;
	  public int  Acknowledge;
	  public int  AckEvent;
	  public float LaserOnAdjust;
	  public float LaserOffAdjust;
	  public float ResvA;
	  public float ResvB;
	  public float ResvC;
	  public float ResvD;
	};
	
	[StructLayout(LayoutKind.Sequential)]
	public struct Point_params_type
	{
	  public int Mode;
	  public float LinkRate;
	  public float LinkError;
	  public float LinkSettleTc;
	  public int Acknowledge;
	  public int AckEvent;
	  public float Velocity;
	  public int BiasMode;
	  public float BiasValue;
	  public float LaserOnAdj;
	  public float ResvA;
	  public float ResvB;
	  public float ResvC;
	  public float ResvD;
	};
	
	[StructLayout(LayoutKind.Sequential)]
	public struct Wobble_params_type
	{
	  public int Type;
	  public float Frequency;
	  public float Amplitude;
	  public float TimeDelay;
	  public float LaserAdj;
	  public float LaserOffsetAdj;
	  public float LaserForwardAdj;
	  public float LaserEdgeAdj;
	  public float ResvA;
	  public float ResvB;
	  public float ResvC;
	  public float ResvD;
	};
	
	[StructLayout(LayoutKind.Sequential)]
	public struct Pulse_laser_entry_type
	{
	  public float Dwell;
	  public float Width;
	  public float Power;
	  public int Count;
	  public float PowerAlt;
	  public float ResvA;
	  public float ResvB;
	  public float ResvC;
	  public float ResvD;
	};
	
	[StructLayout(LayoutKind.Sequential)]
	public struct Vector_laser_entry_type
	{
	  public float Velocity;
	  public float PWMFrequency;
	  public float PWMWidth;
	  public float Power;
	  public float PowerAlt;
	  public float ResvA;
	  public float ResvB;
	  public float ResvC;
	  public float ResvD;
	};
	
	[StructLayout(LayoutKind.Sequential)]
	public struct Laser_setting_type
	{
	  public float PWMFrequency;
	  public float PWMWidth;
	  public float Power;
	  public float ResvA;
	  public float ResvB;
	  public float ResvC;
	  public float ResvD;
	};
	
	[StructLayout(LayoutKind.Sequential)]
	public struct Model_Params_type
	{
	  public int Dimensions;
	  public int PolyOrder;
	  public int PolyOrderZ;
	  public int PolyLength;
	  private IntPtr Reserved; // don't use this
	};
	
	public enum ModelType
	{
	  UNKNOWN,
	  YLP_1_100_20
	};

	[StructLayout(LayoutKind.Sequential)]
	public struct Correct_3d_control_type
	{
	  public int Xenable;                           // newer versions are non zero for enabled
	  public int Yenable;                           // newer versions are non zero for enabled
	  public int Zenable;                           // newer versions are non zero for enabled
	  public float MeasErrorX;                      // outliers detected with error larger
	  public float MeasErrorY;                      // outliers detected with error larger
	  public float MeasErrorZ;                      // outliers detected with error larger
	  public int MaxPolyOrderXY;                    // >= 1, <= 9
	  public int MaxPolyOrderZ;                     // >= 1, <= 9
	  public int ObsoleteA;
	  public int XOutSize;
	  public int YOutSize;
    public int ZOutSize;
    public float XOutStart;
	  public float YOutStart;
    public float ZOutStart;
    public float XOutEnd;
    public float YOutEnd;
    public float ZOutEnd;
    public float  ResvA;
	  public float  ResvB;
	  public float  ResvC;
	  public float  ResvD;
	};

	[StructLayout(LayoutKind.Sequential)]
	public struct Correct_3d_outlier
	{
	  public int pointNum;				//Index of the measurement
	  public double stdeps;				//Std deviation outlier
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct Correct_3d_report_type
	{
	  public int PolyOrderXY;                       //!< polynomial order used for the X and Y axes
	  public int PolyOrderZ;
	  public double modelFitX;
	  public double modelFitY;
	  public double modelFitZ;
	  public int Dimension;
	  public int Anomalies;                         //!< new data was appended anomalies
	  public float ResvA;
	  public float ResvB;
	  [MarshalAs(UnmanagedType.ByValArray, SizeConst=6)]
	  public Correct_3d_outlier[] outliers;
	};
	
	/// <summary>
	/// Enumerations for scanner configuration information block data
	/// </summary>
	public enum DimensionTypes
    {
	  NO_DIM = 0,
	  X_DIM  = 0x00000001,
	  Y_DIM  = 0x00000002,
	  Z_DIM  = 0x00000004
	};
	
	public enum GuideTypes
	{
		NO_GUIDE       = 0,
	  GUIDE_PRESENT  = 1
	};
	
	public enum FocusTypes
	{
	  NO_FOCUS             = 0,
	  FIXED_FOCUS          = 1,
	  THREE_D_FOCUS        = 2
	};
	
	[StructLayout(LayoutKind.Sequential)]
	public struct Head_Config_type
	{
	  public uint Dimensions;
	  public uint GuideType;
	  public uint FocusType;
	  public uint Stages;
	  public uint Sensor;
    public uint  ResvA;
    public uint   ResvB;
    public uint   ResvC;
    public uint   ResvD;
	};
	
	[StructLayout(LayoutKind.Sequential)]
	public struct Rotary_Config_type
	{
	  public uint Enable;
	  public float Radius;
	  public float Width;
	  public float CountsPerRev;
	  public float Inclination;
	  public float AxisHeight;
	  public int Flags;
    public float  ResvA;
    public float  ResvB;
    public float  ResvC;
    public float  ResvD;
	};
	
	public enum STAGE_CMD                    //ServoCmd_Type
	{
	  OFF        = 0,                        //Turn servo off
	  SETPOS     = 1,                        //Set current position to be "home"
	  HOME       = 2,                        //Go to "home" position
	  JOG        = 3,                        //Stroke the stage in the current +/- direction
	  MOVE       = 4,                        //Move to an absolute position ("endpoint" + offset)
	  ATRACK     = 5,                        //Track the analog position of the axis
	  PTRACK     = 6,                        //Track the digital position of the axis
	  ERR        = 7                         //Last command was not understood
	};
	
	[StructLayout(LayoutKind.Sequential)]
	public struct Stage_status_type
	{
	  public uint CmdStatus;
	  public uint Initialized;
	  public uint HomeSensor;
	  public int Count;
	  public int PosError;
	  public uint ResvA;
	  public uint ResvB;
	  public uint ResvC;
	  public uint ResvD;
	};
	
	#endregion //TYPEDEFS

	
	#region TYPEDEFS
	/// <summary>
	/// Enumeration on the available mark functions (mark, power or duty)
	/// </summary>
	public enum ControlType
	{
		/// <summary>
		/// Value of POWER.
		/// </summary>
		POWER           = 0,
		/// <summary>
		/// Value of ENERGYPOWER-Obsolete.
		/// </summary>
		ENERGYPOWER     = 1,
		/// <summary>
		/// Value of ENERGY.
		/// </summary>
		ENERGY          = 2,
	}
	#endregion //TYPEDEFS
	
}
