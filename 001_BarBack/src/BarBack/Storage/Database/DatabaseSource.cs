/*
 * Names the database a record lives in: the main one or the user one.
 */
namespace BarBack.Storage.Database
{
    public enum DatabaseSource
    {
        Main,
        User
    }
}
