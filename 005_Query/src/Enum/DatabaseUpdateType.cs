/*
 * Chooses how a database is updated: replace its file, or run scripts.
 */
namespace BarBack.Infrastructure.Enum
{
	public enum DatabaseUpdateType
	{
		Replace,
		Script,
	}
}
