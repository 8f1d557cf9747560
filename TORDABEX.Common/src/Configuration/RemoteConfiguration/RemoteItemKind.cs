/*
 * Kinds of remote item, numbered from Gateway = 1 onward, so 0 has no name. Blank lines group the
 * gateway and server structure, the video and client items, and the alarm-panel items.
 */
namespace TORDABEX.Common.Configuration.RemoteConfiguration
{
	public enum RemoteItemKind
	{
		/// <summary>
		/// Later members count up from 1 in order, so inserting one shifts the number of every
		/// member after it.
		/// </summary>
		Gateway = 1,
		Server,
		Folder,

		Camera,
		SmartWallMonitor,
		VideoWall,
		VideoWallPreset,
		VideoWallMonitor,
		PlaybackController,
		WorkSpace,
		TimeProfile,
		Bookmark,
		Metadata,
		Hardware,
		Layout,
		LayoutGroup,
		GisMapLocation,
		SmartWallPreset,
		SmartWall,
		Role,
		Alert,
		Speaker,
		Microphone,
		InputEvent,
		TriggerEvent,
		Output,
		Preset,
		TransactSource,
		Matrix,
		View,
		ViewItemInstance,
		Window,
		Screen,
		User,

		AlarmPanel,
		Panel_PartitionGroup,
		Panel_Zone,
		Panel_Output
    }
}
