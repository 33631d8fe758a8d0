namespace BarBack.Resource.Dimension
{
    /// <summary>
    /// DimensionHDPI: no HDPI set was made, so HDPI screens take the XHDPI dimensions
    /// </summary>
    public class DimensionHDPI : DimensionXHDPI
    {
    }
}
