namespace TORDABEX.Common.Entities.Notifications
{
	/// <summary>
	/// Predefined event types for GatewayNotification class
	/// </summary>
	public enum GatewayEventType
	{
		/// <summary>
		/// Unknown is 1000, apart from the numbered types.
		/// </summary>
		GatewayEvent = 1,
		GatewayAlarm,
		GatewayConnectedEvent,
		GatewayDisconnectedEvent,
		Unknown = 1000
	}
}
