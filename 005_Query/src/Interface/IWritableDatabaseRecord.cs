/*
 * A writable record: whether it already exists, plus the columns and values to update.
 */
using System.Collections.Generic;

using BarBack.Common.Interface;

namespace BarBack.Infrastructure.Interface
{
	public interface IWritableDatabaseRecord : IDatabaseRecord, IWithID
	{
		bool ExistsInDataBase { get; }
		List<string> QueryUpdateColumns { get; }
		Dictionary<string, object> QueryUpdateValues { get; }	
	}
}
