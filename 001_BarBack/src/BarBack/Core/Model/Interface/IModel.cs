/*
 * Every model has an ID and names, and can return its flyweight.
 */
using BarBack.Core.Flyweight.Interface;
using BarBack.Common.Interface;

namespace BarBack.Core.Model.Interface
{
    public interface IModel : IWithID, IWithName
    {
        IFlyweight GetFlyweight();
    }
}
