/*
 * ONVIF notification topics with explicit numbers from 1. Unknown is 1, so 0 has no name.
 */
namespace TORDABEX.Common.Definitions.Enums
{
	public enum OnvifNotificationTopic
	{
		Unknown = 1,

		// Alarm
		DigitalInput = 2,
		MotionAlarm = 3,
		IntrusionStarted = 4,
		IntrusionEnded = 5,
		GlobalSceneChange = 6,
		ImageTooBlurry = 7,
		ImageTooDark = 8,
		ImageTooBright = 9,
		ObjectsInside = 10, // ObjectEvent

		BandwidthChange = 11,
		NetworkError = 12,
		Test = 13
	}
}
