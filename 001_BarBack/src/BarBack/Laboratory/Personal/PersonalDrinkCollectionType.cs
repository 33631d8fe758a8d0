/*
 * Ways to group personal drinks, where None comes last with value 7, not 0.
 */
namespace BarBack.Laboratory.Personal
{
    public enum PersonalDrinkCollectionType
    {
        Description,
        DrinkType,
        DrinkPack,
        Color,
        Ingredient,
        InStock,
        RecentlyAdded,
        None,
    }

}
