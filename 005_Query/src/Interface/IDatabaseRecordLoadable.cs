/*
 * Lets an object fill itself from an already loaded database record.
 */
namespace BarBack.Infrastructure.Interface
{
	public interface IDatabaseRecordLoadable
	{
		// -------------------------------------------------------
		void LoadFromDatabaseRecord(IDatabaseRecord dbr);
	}
}
