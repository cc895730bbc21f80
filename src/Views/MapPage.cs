/*
 * Loads the given url into the page's Browser view and hides the navigation bar.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MasterDetails.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MapPage : ContentPage
    {
        public MapPage(string url)
        {
            InitializeComponent();
            Browser.Source = url;
            NavigationPage.SetHasNavigationBar(this, false);
        }
    }
}
