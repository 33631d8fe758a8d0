/*
 * Kinds of description: none, size, strength or flavor, with None as the zero default.
 */
namespace BarBack.Laboratory.Description
{
    public enum DescriptionType
    {
        None,
        Size,
        Strength,
        Flavor
    }
}
