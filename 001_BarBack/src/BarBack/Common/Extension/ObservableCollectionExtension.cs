using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using BarBack.Common.Interface;

namespace BarBack.Common.Extension
{
    public enum NameSearchType
    {
        NameOnly
    }

    /// <summary>
    /// How a collection is searched by name
    /// </summary>
    public class ObsCollSearchParams
    {
        public NameSearchType SearchType { get; set; } = NameSearchType.NameOnly;
        public bool CaseInsensitive { get; set; }
    }

    public static class ObservableCollectionExtension
    {
        /// <summary>
        /// Fills the collection with the items of the source whose name holds the text, in the source's order
        /// </summary>
        public static void FilterByName<T>(this ObservableCollection<T> target, List<T> source, string text, ObsCollSearchParams searchParams)
            where T : IWithName
        {
            StringComparison comparison = searchParams.CaseInsensitive ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
            List<T> matches = source.Where(x => (x.Name ?? string.Empty).IndexOf(text ?? string.Empty, comparison) >= 0).ToList();

            target.Clear();
            foreach (T item in matches)
            {
                target.Add(item);
            }
        }
    }
}
