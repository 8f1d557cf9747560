namespace TORDABEX.Common.Entities.Notifications
{
	public enum AlarmState
	{
		// New state for an alarm received from one source system
		AlarmNew = 1,

		InProgress = 2,

		/// <summary>
		/// Values are spaced apart and not in order; compare states by name, not by size.
		/// </summary>
		Archived = 10,
		
		Discarded = 20,

		Historified = 99,
		
		// New state for an alarm received from one source system that has been silenced
		NewSilenced = 100
	}
}
