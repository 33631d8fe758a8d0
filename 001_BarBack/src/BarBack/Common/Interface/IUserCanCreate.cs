/*
 * Reports whether the user can create something and how many components are still missing.
 */
namespace BarBack.Common.Interface
{
    public interface IUserCanCreate
    {
        bool UserCanCreate { get; }

        int MissingComponentsToCreate { get; }
    }
}
