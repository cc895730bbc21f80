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
            tblEmpManager tm = new tblEmpManager();
            tblEmp te = new tblEmp();
            te = tm.GettblEmpById(UserLogged.LogInId);
            txtId.Text = "ID : " + te.EmpID;
            txtName.Text = "Name : " + te.EmpName;
            txtDesig.Text = "Designation : " + te.Desig;
            txtSect.Text = "Section : " + te.Sect;
            txtJoinDt.Text = "Join Date : " + te.JoinDt.ToString("dd-MMM-yyyy");
        }
    }
}
