/*
 * Ascending or descending order for the single sort column of a select.
 */
namespace BarBack.Infrastructure.Enum
{
	public enum SortDirection
	{
		ASC,
		DESC,
	}
}
