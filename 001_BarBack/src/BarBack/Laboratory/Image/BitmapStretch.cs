/*
 * Stretch modes, where AspectFit and AspectFill are aliases equal to Uniform (2) and UniformToFill
 * (3).
 */
namespace BarBack.Laboratory.Image
{
    public enum BitmapStretch
    {
        None = 0,
        Fill = 1,

        Uniform = 2,
        AspectFit = 2, //alias

        UniformToFill = 3,
        AspectFill = 3 //alias
    }
}
