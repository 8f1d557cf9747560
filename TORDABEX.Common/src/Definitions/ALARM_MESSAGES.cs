/*
 * Alarm message codes numbered implicitly from 0, with VIDEO_MOTION_ALARM at 0 and
 * CAMERA_INPUT_RESTORE at 13.
 */
namespace TORDABEX.Common.Definitions
{
	/// <summary>
	/// Enumeration of alarm messages
	/// </summary>
	public enum ALARM_MESSAGES
	{
		VIDEO_MOTION_ALARM,
		VIDEO_MOTION_RESTORE,
		NVR_INPUT_ALARM,
		NVR_INPUT_RESTORE,
		NVR_HDD_FAILURE,
		NVR_HDD_RESTORE,
		VIDEO_LOSS,
		VIDEO_RESTORE,
		VIDEO_RELATED_VIDEO,
		GATEWAY_HEARTBEAT,
		NVR_CONNECTION_LOST,
		NVR_CONNECTION_RESTORED,
		CAMERA_INPUT_ALARM,
		CAMERA_INPUT_RESTORE,

		/// <summary>
		/// 14 directly follows CAMERA_INPUT_RESTORE, so a member added above would also get 14 and
		/// share it.
		/// </summary>
		CUSTOM = 14
	}
}
