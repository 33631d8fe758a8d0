/*
 * A record that carries a tag value and names the table column holding it.
 */
using BarBack.Common.Interface;

namespace BarBack.Infrastructure.Interface
{
	public interface IDatabaseRecordWithTag : IDatabaseRecord, IWithID
	{
		// -------------------------------------------------------
		string DatabaseTableTagColumnName { get; }
		string Tag { get; }
	}
}
