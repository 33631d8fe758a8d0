/*
 * Exposes a primary Name and one alternate name, both read-only strings.
 */
namespace BarBack.Common.Interface
{
    public interface IWithName
    {
        string Name { get; }
        string AltName { get; }
    }
}
