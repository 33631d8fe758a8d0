/*
 * Comparisons a query clause can make: equality, inequality, set membership or its negation.
 */
namespace BarBack.Storage.Database.Query
{
    enum QueryClauseType
    {
        Equals,
        NotEquals,
        In,
        NotIn
    }
}
