using BarBack.Common.Interface;
using BarBack.Core.Model.Interface;
using BarBack.Domain.Flyweight.Interface;

namespace BarBack.Domain.Context.Interface
{
    public interface IContext<T> : IWithID
        where T : IModel
    {
        T Model { get; }

        IFlyweight GetModelFlyweight();
    }
}
