/*
 * Comparison operators a query clause can render: equals, not equals, in, not in.
 */
namespace BarBack.Infrastructure.Enum
{
	public enum QueryClauseType
	{
		Equals,
		NotEquals,
		In,
		NotIn,
	}
}
