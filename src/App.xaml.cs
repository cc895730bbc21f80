/*
 * Starts the Xamarin.Forms app by loading its XAML, then setting a MainPage built with "Master" as
 * the root screen; the lifecycle hooks are empty.
 */
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MasterDetails.Views;
using MasterDetails;
using MasterDetails.Classes;

namespace MasterDetails
{
    public partial class App : Application
    {
        public App()
        {
            InitializeComponent();

            // MainPage is set in the constructor, so this page is the first screen shown at
            // launch.
            MainPage =  new MasterDetails.Views.MainPage("Master");


        }

        protected override void OnStart()
        {
        }

        protected override void OnSleep()
        {
        }

        protected override void OnResume()
        {
        }
    }
}
