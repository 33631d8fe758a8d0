/*
 * A record that links two others and names its source and target columns.
 */
using BarBack.Common.Interface;

namespace BarBack.Infrastructure.Interface
{
	public interface IDatabaseRecordRelation : IDatabaseRecord, IWithID
	{
		string DatabaseTableSourceColumnName { get; }
		string DatabaseTableTargetColumnName { get; }
	}
}
