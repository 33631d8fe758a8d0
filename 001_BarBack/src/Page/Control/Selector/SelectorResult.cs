/*
 * Represents a selector's outcome, built only through the static members because the constructor
 * is private: a chosen ID, a clear request, or a close.
 */
namespace BarBack.Page.Control.Selector
{
    public class SelectorResult
    {
        public int ID { get; private set; }
        public bool WasClearSelected { get; private set; }
        public bool WasSelectedMade { get; private set; }

        private SelectorResult()
        {
            ID = -1;
            WasClearSelected = false;
            WasSelectedMade = false;
        }

        public static SelectorResult WithSelection(int id)
        {
            return new SelectorResult() { ID = id, WasSelectedMade = true };
        }

        /// <summary>
        /// CLEAR and CLOSE are single shared instances; CLOSE keeps ID at -1 with both flags false.
        /// </summary>
        public static SelectorResult CLEAR = new SelectorResult() { WasClearSelected = true };

        public static SelectorResult CLOSE = new SelectorResult() { WasClearSelected = false, WasSelectedMade = false };
    }
}
