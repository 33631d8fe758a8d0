namespace BarBack.Laboratory.Image
{
    /// <summary>
    /// Start, Center, End are 0, 1, 2; the default is Start.
    /// </summary>
    public enum BitmapAlignment
    {
        /// <summary>
        /// Start 
        /// </summary>
        Start,
        /// <summary>
        /// Center
        /// </summary>
        Center,
        /// <summary>
        /// End
        /// </summary>
        End
    }
}
