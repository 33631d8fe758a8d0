/*
 * Lets a flyweight drop its cached data through a single ClearCache call.
 */
using BarBack.Core.Model.Interface;

namespace BarBack.Core.Flyweight.Interface
{
    public interface IFlyweight
    {
        void ClearCache();
    }
}
