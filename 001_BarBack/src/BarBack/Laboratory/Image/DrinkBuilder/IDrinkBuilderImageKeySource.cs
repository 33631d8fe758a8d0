using BarBack.Common.Interface;

namespace BarBack.Laboratory.Image.DrinkBuilder
{
    /// <summary>
    /// Such as a drink or a glass to be rendered
    /// with the DrinkBuilderImageKey.
    /// </summary>
    public interface IDrinkBuilderImageKeySource
    {
        /// <summary>
        /// Read-only key; the source supplies it and rendering only consumes it.
        /// </summary>
        string DrinkBuilderImageKey { get; }
    }
}
