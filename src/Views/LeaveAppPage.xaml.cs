/*
 * Lets the logged-in user apply for leave. The constructor creates the leave manager, refreshes
 * the user's leave balance, and shows it in a read-only grid. Changing either date writes the
 * inclusive day count into lblDays. The apply handler validates the form, builds a leave record
 * from it, saves it through the same manager and shows the returned alert.
 */
using MasterDetails.Manager;
using MasterDetails.Models;
using System;
using System.Data;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DevExpress.Mobile.DataGrid.Theme;

namespace MasterDetails.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LeaveAppPage : ContentPage
    {
        tblLvManager lvManager;
        public LeaveAppPage()
        {
            InitializeComponent();
            DtpFrmDt.Format = "dd-MMM-yyyy";
            DtpToDt.Format = "dd-MMM-yyyy";
            DtpFrmDt.Date = DateTime.Now;
            DtpToDt.Date = DateTime.Now;
            try
            {
                lvManager = new tblLvManager();
                // The balance procedure runs first, with today as both range ends, and the balance
                // is read after it.
                lvManager.ProcLeaveBalance(UserLogged.LogInId, DateTime.Today, DateTime.Today, "");
                ViewModels.LeaveBalance leaveBalance = lvManager.GetLeaveBalanceById(UserLogged.LogInId);
                ThemeManager.ThemeName = "Light";
                DataTable dt = new DataTable();
                // The first column, named with a single space, holds the row labels; CL and SL
                // hold the numbers.
                dt.Columns.Add(" ", typeof(string));
                dt.Columns.Add("CL", typeof(int));
                dt.Columns.Add("SL", typeof(int));
                dt.Rows.Add(new object[] { "Total", leaveBalance.CL, leaveBalance.SL });
                dt.Rows.Add(new object[] { "Enjoy", leaveBalance.CLE, leaveBalance.SLE });
                dt.Rows.Add(new object[] { "Balance", leaveBalance.CLB, leaveBalance.SLB });
                gridBal.ItemsSource = dt;
                gridBal.RowHeight = 25;
                gridBal.ColumnHeadersHeight = 25;
                gridBal.IsReadOnly = true;
            }
            catch (Exception ex)
            {
                // Any failure while loading the balance or building the grid ends up here and only
                // shows its message.
                DisplayAlert("Warning", ex.Message, "OK");
            }
        }

        void BtnApply(System.Object sender, System.EventArgs e)
        {
            // The checks run in order (date range, reason, leave type). The first one that fails
            // shows a warning, focuses its control and saves nothing.
            if (DtpToDt.Date < DtpFrmDt.Date)
            {
                DisplayAlert("Warning", "To Date Backdate than From Date", "OK");
                DtpToDt.Focus();
            }
            else if (txtReason.Text == "")
            {
                DisplayAlert("Warning", "Provide Reason", "OK");
                txtReason.Focus();
            }
            else if (pickType.SelectedIndex == -1)
            {
                DisplayAlert("Warning", "Select Leave Type", "OK");
                pickType.Focus();
            }
            else
            {
                string leaveType = pickType.Items[pickType.SelectedIndex];
                tblLv model = new tblLv();
                model.EmpID = UserLogged.LogInId;
                model.LvDt = DtpFrmDt.Date;
                model.ApFrmDt = DtpFrmDt.Date;
                model.ApToDt = DtpToDt.Date;
                // The day count is parsed back from the text that DateSelected wrote to lblDays.
                model.ApDay = Convert.ToInt32(lblDays.Text);
                model.LType = leaveType;
                model.LRes = txtReason.Text;
                // The issued fields repeat the applied range and day count, and the issuer and
                // remarks are left empty.
                model.IssBy = "";
                model.IssFrmDt = DtpFrmDt.Date;
                model.IssToDt = DtpToDt.Date;
                model.Issday = Convert.ToInt32(lblDays.Text);
                model.IssRem = "";
                model.InDt = DateTime.Now;
                Alert alert = lvManager.Save(model);
                DisplayAlert(alert.Type, alert.Message, "OK");
            }
        }
        void DateSelected(System.Object sender, System.EventArgs e)
        {
            TimeSpan span = DtpToDt.Date - DtpFrmDt.Date;
            // Adding one makes the count inclusive. For example, from the 1st to the 3rd gives a
            // span of 2, so 3 days, and the same date gives 1.
            lblDays.Text = (span.TotalDays + 1).ToString();
        }
    }
}
