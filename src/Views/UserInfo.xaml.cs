/*
 * Shows the logged-in user's employee details on a page. The record is looked up once in the
 * constructor by the stored login ID, and five fields are written into labels with captions.
 */
using MasterDetails.Models;
using MasterDetails.Manager;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MasterDetails.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UserInfo : ContentPage
    {
        public UserInfo()
        {
            InitializeComponent();
            tblEmpManager empManager = new tblEmpManager();
            // UserLogged.LogInId is read during construction, so the login ID must already be
            // stored before the page is created.
            tblEmp employee = empManager.GettblEmpById(UserLogged.LogInId);
            txtId.Text = "ID : " + employee.EmpID;
            txtName.Text = "Name : " + employee.EmpName;
            txtDesig.Text = "Designation : " + employee.Desig;
            txtSect.Text = "Section : " + employee.Sect;
            // The dd-MMM-yyyy pattern writes a two-digit day, an abbreviated month name and a
            // four-digit year.
            txtJoinDt.Text = "Join Date : " + employee.JoinDt.ToString("dd-MMM-yyyy");
        }
    }
}
