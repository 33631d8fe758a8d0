/*
 * Receives the view model of a pack once it has been acquired.
 */
namespace BarBack.Page.Store
{
    public interface IDrinkPackStoreFront
    {
        void OnPackAcquired(PackViewModel viewModel);
    }
}
