/*
 * Gives implementers a read-only integer ID, which several model and database record interfaces
 * build on.
 */
namespace BarBack.Common.Interface
{
    public interface IWithID
    {
        int ID { get; }
    }
}
