/*
 * A single integer Id shared by configuration and remote entities.
 */
namespace TORDABEX.Common.Interfaces.EntitiesInterfaces
{
	public interface IEntity
	{
		int Id { get; set; }
	}
}
