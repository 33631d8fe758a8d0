/*
 * Paint choices are none, filter or gradient, with None as the zero default.
 */
namespace BarBack.Laboratory.Image
{
    public enum PaintType
    {
        None,
        Filter,
        Gradient
    }

}
