/*
 * Gives implementers a visibility flag that callers can both read and change.
 */
namespace BarBack.Common.Interface
{
    public interface IWithVisibility
    {
        bool IsVisible { get; set; }
    }
}
