/*
 * Lets the user pick a from and to date, both starting at today, then either warns about a
 * reversed range or replaces the app's root page with a master-detail page whose detail lists job
 * cards for that range.
 */
using System;
using System.Globalization;
using MasterDetails.Manager;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MasterDetails.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class JobCardPage : ContentPage
    {
        private TblAttManager attManager;
        public JobCardPage()
        {
            InitializeComponent();
            DtpFrmDt.Format = "dd-MMM-yyyy";
            DtpToDt.Format = "dd-MMM-yyyy";
            DtpFrmDt.Date = DateTime.Now;
            DtpToDt.Date = DateTime.Now;
        }
        void BtnJobCardClicked(object sender, EventArgs e)
        {
            // Equal dates pass, so a single-day range is allowed.
            if (DtpToDt.Date < DtpFrmDt.Date)
            {
                DisplayAlert("Warning", "To Date Backdate than From Date", "OK");
                DtpToDt.Focus();                
            }
            else 
            {
                // Invariant culture keeps English month abbreviations whatever the device culture.
                string frmDt = DtpFrmDt.Date.ToString("dd-MMM-yyyy", CultureInfo.InvariantCulture);
                string toDt = DtpToDt.Date.ToString("dd-MMM-yyyy", CultureInfo.InvariantCulture);

                var mainPage = new MainPage("Master") { Detail = new NavigationPage(new JobCardViewPage(frmDt, toDt)) };
                // Replacing the root page drops the current navigation stack.
                App.Current.MainPage = mainPage;
            }

        }
    }
}
