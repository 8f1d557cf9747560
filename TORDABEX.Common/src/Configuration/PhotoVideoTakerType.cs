namespace TORDABEX.Common.Configuration
{
	/// <summary>
	/// Hardcoded take pictures sources
	/// </summary>
	public enum PhotoVideoTakerType
	{
		/// <summary>
		/// None is 0, so an unset value means no picture source.
		/// </summary>
		None = 0,
		Milestone = 1,
		FileSystem = 2,
		DataBase = 3,
		FTP = 4,
		WebService = 5
	}
}
