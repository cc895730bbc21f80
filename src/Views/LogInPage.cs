/*
 * Collects a login ID and password, rejects an empty string in either field with a warning, and
 * passes them to LogInUserManager.LogIn, whose Alert is shown to the user. When the alert type is
 * "success", the user's record is fetched by login ID and copied into the static UserLogged
 * fields. The app's main page is then replaced with a MainPage whose detail shows UserInfo.
 */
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
                LogInUser logInUser = new LogInUser();
                logInUser.LogInId = txtId.Text;
                logInUser.LogInPassword = txtPwd.Text;
                Alert alert = logInUserManager.LogIn(logInUser);
                // The alert is shown for every outcome, success included, before the type is
                // checked.
                DisplayAlert(alert.Type, alert.Message, "OK");
                if (alert.Type == "success")
                {
                    LogInUser user = logInUserManager.GetLogInUserByLoginId(logInUser.LogInId);
                    UserLogged.UserId = user.UserId;
                    UserLogged.LogInId = user.LogInId;
                    UserLogged.UserName = user.UserName;
                    UserLogged.UserType = user.UserType;
                    UserLogged.Email = user.Email;
                    UserLogged.LoggedYN = "Y";
                    // Replacing the application's root page removes this login page, so back
                    // navigation cannot return to it.
                    Application.Current.MainPage = new MainPage("Master")
                    {
                        Detail = new NavigationPage(new UserInfo())
                    };

                }
            }
        }
    }
}
