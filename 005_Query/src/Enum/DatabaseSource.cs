/*
 * Lists the two database sources a record or update script belongs to.
 */
namespace BarBack.Infrastructure.Enum
{
	public enum DatabaseSource
	{
		Main,
		User,
	}
}
