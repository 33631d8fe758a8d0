/*
 * Each purpose is a single bit (Drink 1, Filter 2, Collections 4), and combinations are bitwise
 * ORs of these.
 */
namespace BarBack.Laboratory.Description
{
    public enum DescriptionPurpose
    {
        Any,
        Drink = 1 << 0,
        Filter = 1 << 1,
        Collections = 1 << 2,   

        /// <summary>
        /// For example, DrinkAndFilter is 1 | 2 = 3, and All below is 7.
        /// </summary>
        DrinkAndFilter = (1 << 0) | (1 << 1),
        DrinkAndCollections = (1 << 0) | (1 << 2),
        FilterAndCollections = (1 << 1) | (1 << 2),

        All = (1 << 0) | (1 << 1) | (1 << 2),
    }
}
