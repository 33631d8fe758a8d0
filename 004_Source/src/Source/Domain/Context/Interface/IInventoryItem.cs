using BarBack.Common.Interface;

namespace BarBack.Domain.Context.Interface
{
    public interface IInventoryItem : IUserCanOwn
    {
        string Tag { get; }

        string Name { get; }

        string AltName { get; }
    }
}
