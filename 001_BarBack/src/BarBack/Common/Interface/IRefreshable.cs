/*
 * Declares one parameterless Refresh call that returns nothing.
 */
namespace BarBack.Common.Interface
{
    public interface IRefreshable
    {
        void Refresh();
    }
}
