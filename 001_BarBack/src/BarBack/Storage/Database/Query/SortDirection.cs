/*
 * Ascending or descending query order, named like the SQL keywords ASC and DESC.
 */
namespace BarBack.Storage.Database.Query
{
    enum SortDirection
    {
        ASC,
        DESC
    }
}
