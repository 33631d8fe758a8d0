namespace BarBack.Laboratory.Image.DrinkBuilder
{
    /// <summary>
    /// A layer the drink builder draws: its place and size on the picture
    /// </summary>
    public interface IDrinkBuilderDrawable
    {
        int Top { get; set; }
        int Left { get; set; }
        int Width { get; set; }
        int Height { get; set; }
    }
}
