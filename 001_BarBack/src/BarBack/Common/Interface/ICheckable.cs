/*
 * Gives an object a checked flag that callers can both read and set.
 */
namespace BarBack.Common.Interface
{
    public interface ICheckable
    {
        bool IsChecked { get; set; }
    }
}
