/*
 * Exposes one read-only string Tag, with no constraint here on its format.
 */
namespace BarBack.Common.Interface
{
    public interface IWithTag
    {
        string Tag { get; }
    }
}
