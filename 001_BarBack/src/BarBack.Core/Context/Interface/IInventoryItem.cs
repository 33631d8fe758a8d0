/*
 * Read-only tag and names for something that a user can own.
 */
using BarBack.Common.Interface;

namespace BarBack.Core.Context.Interface
{
    public interface IInventoryItem : IUserCanOwn
    {
        string Tag { get; }

        string Name { get; }

        string AltName { get; }
    }
}
