/*
 * A record that also names the column holding its context key.
 */
using BarBack.Common.Interface;

namespace BarBack.Infrastructure.Interface
{
	public interface IDatabaseRecordWithContextKey : IDatabaseRecord, IWithID
	{
		string DatabaseTableContextKeyColumnName { get; }
	}
}
