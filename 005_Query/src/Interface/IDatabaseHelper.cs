/*
 * Platform hooks that open a SQLite connection by name and extension, and copy that database from
 * assets, as the Replace update path does.
 */
using SQLite;

namespace BarBack.Infrastructure.Interface
{
	// =================================================================================
	public interface IDatabaseHelper
	{
		// =================================================================================
		SQLiteConnection CreateConnection(string databaseName, string databaseExtension);
		void CopyFromAssets(string databaseName, string databaseExtension);
	}
}
