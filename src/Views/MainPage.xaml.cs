/*
 * Hosts a master-detail shell whose detail pane opens on the login page. Each menu button handler
 * swaps in a new NavigationPage wrapping its target page, then closes the master menu.
 */
using Acr.UserDialogs;
using System;
using System.Data.SqlClient;
using System.Net.Http;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MasterDetails.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainPage : MasterDetailPage
    {
        public MainPage(string title = "Master")
        {
            InitializeComponent();

            Detail = new NavigationPage(new LogInPage());
            Title = title;

            // Keeps the master menu closed at startup, so the login page is shown first.
            IsPresented = false;
        }

        private void BtnLvDetailClick(object sender, EventArgs e)
        {
            // The loading overlay spans only the page swap, since show and hide both run within
            // this handler.
            UserDialogs.Instance.ShowLoading("Loading...");
            Detail = new NavigationPage(new LeaveDetailsPage());
            IsPresented = false;
            UserDialogs.Instance.HideLoading();
        }

        private void BtnLvAppClick(object sender, EventArgs e)
        {
            // A new page instance is built on every click, so state from an earlier visit is not
            // reused.
            Detail = new NavigationPage(new LeaveAppPage());
            IsPresented = false;
        }

        private void BtnJobCardClick(object sender, EventArgs e)
        {
            Detail = new NavigationPage(new JobCardPage());
            IsPresented = false;
        }

        private void BtnGpsAttClick(object sender, EventArgs e)
        {
            Detail = new NavigationPage(new GpsAttPage());
            IsPresented = false;
        }
    }
}
