namespace BarBack.Common.Interface
{
    /// <summary>
    /// Sometimes the UID should be an int, sometimes a string.
    /// </summary>
    public interface IWithVariableUID
    {
        /// <summary>
        /// Typed object, so int UIDs are boxed; compare with Equals, not ==.
        /// </summary>
        object UID { get; }
    }
}
