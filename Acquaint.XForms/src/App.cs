/*
 * Starts on a navigation page whose root is the list page, bound to a new list view model.
 */
using Xamarin.Forms;

namespace Acquaint.XForms
{
    public class App : Application
    {
        public App()
        {
            MainPage = new NavigationPage(new AcquaintanceListPage { BindingContext = new AcquaintanceListViewModel() });
        }
    }
}
