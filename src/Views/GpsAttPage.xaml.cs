/*
 * Lets the user record a GPS-based attendance entry from this page. The GPS button clears the
 * fields, reads the position with a 10-second limit, fills coordinates, a shifted time, an address
 * and device details, and then enables Map and Post. Post checks that details were entered, builds
 * a GpsAttendance from the field texts and the stored time, saves it and processes it. Post
 * depends on a completed GPS read, through the text fields and gpsDateTime.
 */
using MasterDetails.Manager;
using MasterDetails.Models;
using Plugin.DeviceInfo;
using Plugin.Geolocator;
using System;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MasterDetails.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GpsAttPage : ContentPage
    {
        /// <summary>
        /// Shifted GPS time, set by the GPS handler and read by Post for both PostDate and
        /// PostTime.
        /// </summary>
        DateTime gpsDateTime;
        public GpsAttPage()
        {
            InitializeComponent();
            // Both buttons stay off until a location read succeeds on a real device.
            BtnPost.IsEnabled = false;
            BtnMap.IsEnabled = false;
        }

        async void BtnMapClicked(object sender, EventArgs e)
        {
            // The coordinates were written with invariant culture, so they use a decimal point and
            // cannot collide with the comma between latitude and longitude.
            var url = "http://www.google.com/maps/place/" + txtLatitude.Text + "," + txtLongitude.Text;
            var detailPage = new MainPage("Back");
            detailPage.Detail = new NavigationPage(new MapPage(url));
            await Navigation.PushAsync(detailPage);
        }
        async void BtnGpsClicked(object sender, EventArgs e)
        {

            try
            {
                //Label Blank
                BtnPost.IsEnabled = false;
                // Clearing first means a failed read leaves both buttons off and no stale values
                // on screen.
                BtnMap.IsEnabled = false;
                txtLatitude.Text = "";
                txtLongitude.Text = "";
                txtAddress.Text = "";
                txtDeviceID.Text = "";
                txtDeviceInfo.Text = "";
                txtSimulator.Text = "";
                txtDateTime.Text = "";
                // Location
                var locator = CrossGeolocator.Current;
                var position = await locator.GetPositionAsync(TimeSpan.FromSeconds(10));

                txtLatitude.Text = position.Latitude.ToString(CultureInfo.InvariantCulture);
                txtLongitude.Text = position.Longitude.ToString(CultureInfo.InvariantCulture);
                gpsDateTime = position.Timestamp.UtcDateTime;
                // Shifts the UTC timestamp forward six hours, so 20:00 UTC becomes 02:00 on the
                // next day.
                gpsDateTime = gpsDateTime.AddHours(6);
                txtDateTime.Text = gpsDateTime.ToString("d-MMM-yy h:mm tt");

                var address = await locator.GetAddressesForPositionAsync(position, "YOUR_MAP_SERVICE_KEY");
                Plugin.Geolocator.Abstractions.Address place = address.FirstOrDefault();
                // A non-null street number is added in parentheses; with no address result the
                // address field stays empty.
                if (place?.SubThoroughfare != null)
                {
                    txtAddress.Text = place.Thoroughfare + ", " + place.SubLocality + ", " + place.Locality + ", " + place.CountryCode + ". (" + place.SubThoroughfare + ")";
                }
                else if (place != null)
                {
                    txtAddress.Text = place.Thoroughfare + ", " + place.SubLocality + ", " + place.Locality + ", " + place.CountryCode;
                }

                // Device Info
                string simulator = "No";
                string deviceInfo = CrossDeviceInfo.Current.Manufacturer + " " + CrossDeviceInfo.Current.Model;
                txtDeviceInfo.Text = deviceInfo;
                txtDeviceID.Text = CrossDeviceInfo.Current.Id;
                BtnPost.IsEnabled = true;
                BtnMap.IsEnabled = true;
                //Simulator
                if (!CrossDeviceInfo.Current.IsDevice)
                {
                    simulator = "Yes";
                    await DisplayAlert("Warning", "Post Attendance isn't possibe In Simulator", "OK");
                    // Turns off the buttons that were enabled just above, so a simulator cannot
                    // post.
                    BtnPost.IsEnabled = false;
                    BtnMap.IsEnabled = false;
                }
                txtSimulator.Text = simulator;
            }
            catch (Exception ex)
            {
                // A timeout, geocoding error or device-info error ends up here, with the buttons
                // still disabled.
                await DisplayAlert("Warning", ex.Message, "OK");

            }

        }

        async void BtnPostClicked(object sender, EventArgs e)
        {
            // Rejects both null and empty details; whitespace alone passes.
            if (txtDetails.Text == "" || txtDetails.Text == null)
            {
                await DisplayAlert("Warning", "Provide Details", "OK");
                txtDetails.Focus();
                return;
            }
            GpsAttendanceManager gpsManager = new GpsAttendanceManager();
            GpsAttendance gpsAtt = new GpsAttendance();
            gpsAtt.EmpID = UserLogged.LogInId;
            gpsAtt.Latitude = txtLatitude.Text;
            gpsAtt.Longitude = txtLongitude.Text;
            gpsAtt.GpsLocation = txtAddress.Text;
            gpsAtt.Details = txtDetails.Text;
            gpsAtt.IME = txtDeviceID.Text;
            gpsAtt.MobileNo = "";
            gpsAtt.DeviceInfo = txtDeviceInfo.Text;
            // Takes the date from the shifted time, so a 20:00 UTC reading is posted under the
            // next day.
            gpsAtt.PostDate = gpsDateTime.Date;
            gpsAtt.PostTime = gpsDateTime;
            Alert alert = gpsManager.Save(gpsAtt);
            // Runs after Save for the same employee and date; the Save result is shown only after
            // this returns.
            gpsManager.ProcessGPS(gpsAtt.EmpID, gpsAtt.PostDate);
            await DisplayAlert(alert.Type, alert.Message, "OK");
        }
    }
}
