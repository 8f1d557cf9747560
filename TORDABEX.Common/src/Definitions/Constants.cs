/*
 * Shared string constants: short event codes (mostly alarm/restore pairs), a point label, the
 * Windows service name, date-time format patterns and a file name.
 */
namespace TORDABEX.Common.Definitions
{
    public class Constants
    {
        public const string S_VIDEO_MOTION_ALARM = "VMAL";
        public const string S_VIDEO_MOTION_RESTORE = "VMRE";
        public const string S_NVR_INPUT_ALARM = "VPAL";
        public const string S_NVR_INPUT_RESTORE = "VPRE";
        public const string S_NVR_HDD_FAILURE = "VHDF";
        public const string S_NVR_HDD_RESTORE = "VHDR";
        public const string S_VIDEO_LOSS = "VLOS";
        public const string S_VIDEO_RESTORE = "VRES";
        public const string S_VIDEO_RELATED_VIDEO = "VPRV";
        public const string S_GATEWAY_HEARTBEAT = "VGHB";
        public const string S_NVR_CONNECTION_LOST = "VPCL";
        public const string S_NVR_CONNECTION_RESTORED = "VPCR";
        public const string S_CAMERA_INPUT_ALARM = "VCAL";
        public const string S_CAMERA_INPUT_RESTORE = "VCRE";
        /// <summary>
        /// This code and the two below are two characters long, while the codes above are four.
        /// </summary>
        public const string S_DEFAULT_UNKNOWN_ALARM = "YO";
        public const string S_SIA_BURGLARY_ALARM = "BA";
        public const string S_SIA_BURGLARY_RESTORE = "BR";

        public const string MANITOU_POINTID = "CLIP DE VIDEO";
        public const string WINDOWS_SERVICE_NAME = "TORDABEX.CRA.GatewayService";
		/// <summary>
		/// Day-first pattern with a 24-hour clock. In .NET custom formats, '/' and ':' stand for
		/// the culture's date and time separators, so the output depends on the culture that is
		/// passed. The _WITH_MS variant appends milliseconds after a dot.
		/// </summary>
		public const string DATETIME_FORMAT = "dd/MM/yyyy HH:mm:ss";
		public const string DATETIME_FORMAT_WITH_MS = "dd/MM/yyyy HH:mm:ss.fff";

        public const string TORDABEX_NVR_SERIAL_NUMBERS_FILENAME = "nvrsn.bin";
	}
}
