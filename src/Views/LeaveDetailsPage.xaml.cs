/*
 * Loads the logged-in user's leave records and leave balance while the page is being built, with a
 * loading dialog shown during the work. The records are bound directly to one read-only, sortable
 * grid. The balance fields are reshaped into a three-row table for a second grid. Any exception in
 * either step is reported in an alert.
 */
using Acr.UserDialogs;
using MasterDetails.Manager;
using MasterDetails.Models;
using MasterDetails.ViewModels;
using System;
using System.Collections.Generic;
using System.Data;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MasterDetails.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LeaveDetailsPage : ContentPage
    {
        private tblLvManager lvManager;
        public LeaveDetailsPage()
        {
            InitializeComponent();
            
            UserDialogs.Instance.ShowLoading("Loading...");
            #region Leave Details
            try
            {
                lvManager = new tblLvManager();
                // Today's date is passed as both the start and the end date, and the last argument
                // is empty.
                lvManager.ProcLeaveBalance(UserLogged.LogInId, DateTime.Today, DateTime.Today, "");
                LeaveBalance leaveBalance = lvManager.GetLeaveBalanceById(UserLogged.LogInId);

                List<tblLv> details = lvManager.GetAllLeaveByEmpId(UserLogged.LogInId);

                grid.ItemsSource = details;
                grid.AllowSort = true;
                grid.IsColumnMenuEnabled = true;
                grid.ColumnsAutoWidth = true;
                // The theme name is set on a static manager, so it is not limited to this grid.
                DevExpress.Mobile.DataGrid.Theme.ThemeManager.ThemeName = "Light";
                grid.IsReadOnly = true;

                // Rows are Total, Enjoy and Balance, and each leave kind gets its own column. The
                // label column is headed by a single space so its header shows blank.
                DataTable dtBal = new DataTable();
                dtBal.Columns.Add(" ", typeof(string));
                dtBal.Columns.Add("CL",typeof(int));
                dtBal.Columns.Add("SL",typeof(int));

                // If leaveBalance is null, dereferencing it throws, and the catch below turns that
                // into an alert.
                dtBal.Rows.Add("Total", leaveBalance.CL, leaveBalance.SL);
                dtBal.Rows.Add("Enjoy", leaveBalance.CLE, leaveBalance.SLE);
                dtBal.Rows.Add("Balance", leaveBalance.CLB, leaveBalance.SLB);


                gridBal.ItemsSource = dtBal;
                gridBal.RowHeight = 25;
                gridBal.ColumnHeadersHeight = 25;
                gridBal.IsReadOnly = true;


            }
            catch(Exception ex)
            {
                // The alert is not awaited, so the loading dialog is hidden without waiting for
                // the user to dismiss it.
                DisplayAlert("Warning", ex.Message, "OK");
            }
            #endregion
            UserDialogs.Instance.HideLoading();
        }
    }
}
