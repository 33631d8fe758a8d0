/*
 * Exposes a read-only integer Order for implementers that can be ordered.
 */
namespace BarBack.Common.Interface
{
    public interface IObjectWithOrder
    {
        int Order { get; }
    }
}
