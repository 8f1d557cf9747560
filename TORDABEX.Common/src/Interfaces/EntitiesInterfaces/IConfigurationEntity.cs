/*
 * Adds Code, Description and GeneralConfigurationId to IEntity; AlarmResult and ContactStatus
 * implement it.
 */
namespace TORDABEX.Common.Interfaces.EntitiesInterfaces
{
	public interface IConfigurationEntity : IEntity
	{
		string Code { get; set; }
		string Description { get; set; }
		int GeneralConfigurationId { get; set; }
	}
}
