/*
 * Contract for a context that wraps a model of type T and names the flyweight that stores such
 * models.
 */
using BarBack.Common.Interface;
using BarBack.Core.Model.Interface;
using BarBack.Core.Flyweight.Interface;

namespace BarBack.Core.Context.Interface
{
    public interface IContext<T> : IWithID
        where T : IModel
    {
        T Model { get; }

        IFlyweight GetModelFlyweight();
    }
}
