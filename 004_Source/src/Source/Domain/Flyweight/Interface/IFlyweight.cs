/*
 * Minimal flyweight contract: a store whose cache can be cleared.
 */
namespace BarBack.Domain.Flyweight.Interface
{
    public interface IFlyweight
    {
        void ClearCache();
    }
}
