/*
 * Access rights Read, Create, Update and Delete numbered from 1; 0 has no name.
 */
namespace TORDABEX.Common.Entities.Users
{
	public enum AccessType
	{
		Read = 1,
		Create,
		Update,
		Delete
    }
}
