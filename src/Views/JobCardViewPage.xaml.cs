/*
 * Loads the logged-in user's job card rows for a date range once, when the page is built, into a
 * read-only grid. It then copies the totals from the first row into the summary text boxes.
 */
using MasterDetails.Manager;
using MasterDetails.Models;
using MasterDetails.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DevExpress.Mobile.DataGrid.Theme;

namespace MasterDetails.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class JobCardViewPage : ContentPage
    {
        TblAttManager attManager;


        public JobCardViewPage(string fromDate = "", string toDate = "")
        {


            InitializeComponent();

            attManager = new TblAttManager();

            var jobs = attManager.GetJobCard(UserLogged.LogInId,fromDate,toDate);
            grid.ItemsSource = jobs;

            grid.ColumnsAutoWidth = true;
            ThemeManager.ThemeName = "Light";
            grid.IsReadOnly = true;

            // With no rows, the summary boxes keep their XAML values, and indexing jobs[0] is
            // avoided.
            if (jobs.Count > 0)
            {
                VwTempJobMin job = jobs[0];
                // The "0" format drops decimals, so 3.6 shows as "4".
                txtP.Text = job.TtlP.ToString("0");
                txtA.Text = job.A.ToString("0");
                txtLv.Text = job.TtlLv.ToString("0");
                txtL.Text = job.L.ToString("0");
                txtWHD.Text = job.WHD.ToString("0");
                txtHD.Text = job.HD.ToString("0");
            }

            // With the default empty dates this reads "From :  To : ".
            txtStr.Text = "From : " + fromDate + " To : " + toDate;


        }

    }
}
