/*
 * Platform hooks that open a SQLite connection and copy a database from assets by name and
 * extension.
 */
namespace BarBack.Platform
{
    public interface IPlatformDatabaseHelper
    {
        SQLite.SQLiteConnection CreateConnection(string databaseName, string databaseExtension);

        void CopyFromAssets(string databaseName, string databaseExtension);
    }
}
