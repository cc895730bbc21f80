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

            var v = attManager.GetJobCard(UserLogged.LogInId,fromDate,toDate);
            grid.ItemsSource = v;

            grid.ColumnsAutoWidth = true;
            ThemeManager.ThemeName = "Light";
            grid.IsReadOnly = true;

            if (v.Count > 0)
            {
                VwTempJobMin v1 = new VwTempJobMin();
                v1 = v[0];
                txtP.Text = v1.TtlP.ToString("0");
                txtA.Text = v1.A.ToString("0");
                txtLv.Text = v1.TtlLv.ToString("0");
                txtL.Text = v1.L.ToString("0");
                txtWHD.Text = v1.WHD.ToString("0");
                txtHD.Text = v1.HD.ToString("0");
            }

            txtStr.Text = "From : " + fromDate + " To : " + toDate;


        }

    }
}
