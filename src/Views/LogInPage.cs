using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MasterDetails.Models;
using MasterDetails.Manager;
namespace MasterDetails.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LogInPage : ContentPage
    {
        
        LogInUserManager logInUserManager;
        
        public LogInPage()
        {
            InitializeComponent();
            logInUserManager = new LogInUserManager();
            NavigationPage.SetHasNavigationBar(this, false);
        }

        void btnLogin(object sender, EventArgs e)
        {
            if (txtId.Text == "") { DisplayAlert("Warning", "Provide Login ID", "OK"); txtId.Focus(); }
            else if (txtPwd.Text == "") { DisplayAlert("Warning", "Provide Password", "OK"); txtPwd.Focus(); }
            else
            {
                LogInUser li = new LogInUser();
                li.LogInId = txtId.Text;
                li.LogInPassword = txtPwd.Text;
                Alert a = logInUserManager.LogIn(li);
                DisplayAlert(a.Type, a.Message, "OK");
                if (a.Type == "success")
                {
                    LogInUser u = logInUserManager.GetLogInUserByLoginId(li.LogInId);
                    UserLogged.UserId = u.UserId;
                    UserLogged.LogInId = u.LogInId;
                    UserLogged.UserName = u.UserName;
                    UserLogged.UserType = u.UserType;
                    UserLogged.Email = u.Email;
                    UserLogged.LoggedYN = "Y";
                    Application.Current.MainPage = new MainPage("Master")
                    {
                        Detail = new NavigationPage(new UserInfo())
                    };

                }
            }
        }
    }
}
