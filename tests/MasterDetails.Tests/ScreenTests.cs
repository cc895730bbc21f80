/*
 * Runs the whole app through the Phone class by sending text commands (type, tap, date, pick),
 * then checks the rendered screen text and the alerts the phone records. Each test starts at the
 * login page with its own seeded database, and most first log in as employee 1001 through the
 * LogIn helper. Do sends the commands in order, fails the test if the app crashed, and returns the
 * current screen, so assertions read the screen after the last command. Alerts are read as "Type:
 * Message" strings.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using MasterDetails.Classes;
using MasterDetails.Manager;
using MasterDetails.Models;
using Xunit;

namespace MasterDetails.Tests
{
    // The app from its start, on the phone stand-in, as a user taps and types.
    public class ScreenTests : WithDatabase
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets a fresh phone whose log goes
        /// to TextWriter.Null.
        /// </summary>
        readonly Phone.Phone phone;

        public ScreenTests()
        {
            phone = new Phone.Phone(TextWriter.Null);
        }

        public override void Dispose()
        {
            phone.Dispose();
            // Clears the position and simulator overrides that some tests set, so they cannot
            // carry into a later test.
            Environment.SetEnvironmentVariable("PHONE_SIMULATOR", null);
            Environment.SetEnvironmentVariable("PHONE_GPS", null);
            base.Dispose();
        }

        string Do(params string[] commands)
        {
            foreach (string command in commands)
                phone.Do(command);
            // Checked once after all commands, so a crash in any of them fails here.
            Assert.Null(phone.Crash);
            return phone.Screen();
        }

        /// <summary>
        /// Enumerable.Last throws if no alert has been shown yet.
        /// </summary>
        string LastAlert => phone.Alerts.Last();

        void LogIn() => Do("type txtId 1001", "type txtPwd Rahim@123", "tap Login");

        /// <summary>
        /// Formats with the current culture, the same form the date commands take.
        /// </summary>
        static string Day(int fromToday) => DateTime.Today.AddDays(fromToday).ToString("dd-MMM-yyyy");

        [Fact]
        public void The_start_shows_the_menu_and_the_login_page_which_asks_for_the_login_id()
        {
            string screen = Do();
            Assert.StartsWith("==== Login ====", screen);
            // The menu is present before anyone has logged in.
            Assert.Contains("Menu: (Leave Details) (Leave Application) (Job Card) (GPS Attendance)", screen);
            Do("tap Login");
            Assert.Equal("Warning: Provide Login ID", LastAlert);
        }

        [Fact]
        public void Logging_in_checks_each_field_and_the_password_then_shows_the_profile()
        {
            Do("type txtId 1001", "tap Login");
            Assert.Equal("Warning: Provide Password", LastAlert);
            Do("type txtId 9999", "type txtPwd Rahim@123", "tap Login");
            // From here the alert prefix is lowercase, unlike the empty-field checks above.
            Assert.Equal("warning: User Not Found", LastAlert);
            Do("type txtId 1001", "type txtPwd rahim@123", "tap Login");
            Assert.Equal("warning: Wrong Password", LastAlert);
            // Typing alone does not leave the login page; only the tap does.
            Assert.StartsWith("==== Login ====", Do("type txtPwd Rahim@123"));

            Assert.StartsWith("==== Profile ====", Do("tap Login"));
            Assert.Equal("success: Log In Success", LastAlert);
            // UserLogged keeps the logged-in user in static state after a successful login.
            Assert.Equal(("1001", "Rahim Uddin", "Y"), (UserLogged.LogInId, UserLogged.UserName, UserLogged.LoggedYN));
        }

        [Fact]
        public void The_profile_shows_the_logged_employee()
        {
            string screen = Do("type txtId 1002", "type txtPwd Nasima@123", "tap Login").Replace("\r", "");
            Assert.Contains("ID : 1002\nName : Nasima Akter\nDesignation : Senior Operator\nSection : Sewing\nJoin Date : 15-Jan-2021", screen);
        }

        [Fact]
        public void Leave_details_show_the_balance_and_this_years_leaves()
        {
            LogIn();
            string screen = Do("tap Leave Details").Replace("\r", "");
            // Worked numbers: the CL balance 9 is 10 less 1 enjoyed, and the SL balance 12 is 14
            // less 2.
            Assert.Contains(" | CL | SL\nTotal | 10 | 14\nEnjoy | 1 | 2\nBalance | 9 | 12", screen);
            Assert.Contains("From | To | Day | Type | Reason\n02-Feb-" + DateTime.Today.ToString("yy"), screen);
            Assert.Contains("| 1 | CL | Family programme", screen);

            // Pointing the static connection string at another address makes the next read fail.
            // The page shows this as a warning, and Do confirms there was no crash.
            DbSetting.ConnectionString = "Data Source=127.0.0.1,1;Connect Timeout=1;User ID=hr;Password=hr;";
            Do("tap Leave Details");
            Assert.Equal("Warning: Failed To Get tblLvTtl", LastAlert);
        }

        [Fact]
        public void A_leave_application_counts_its_days_is_checked_and_saved()
        {
            LogIn();
            string screen = Do("tap Leave Application");
            Assert.Contains("Balance | 9 | 12", screen);
            // Days are counted inclusively: tomorrow through three days ahead is 3.
            Assert.Contains("Days :  3", Do("date DtpFrmDt " + Day(1), "date DtpToDt " + Day(3)));

            // Checks run in order: dates, then reason, then leave type, each stopping the save.
            Do("date DtpToDt " + Day(0), "tap Apply");
            Assert.Equal("Warning: To Date Backdate than From Date", LastAlert);
            Do("date DtpToDt " + Day(3), "tap Apply");
            Assert.Equal("Warning: Provide Reason", LastAlert);
            Do("type txtReason Doctor visit", "tap Apply");
            Assert.Equal("Warning: Select Leave Type", LastAlert);
            Do("pick pickType SL", "tap Apply");
            Assert.Equal("success: Saved", LastAlert);

            var saved = new tblLvManager().GetAllLeaveApp("WHERE EmpID='1001' AND LRes='Doctor visit'").Single();
            // The saved application keeps the picked type, the counted days and the from date.
            Assert.Equal(("SL", 3m, DateTime.Today.AddDays(1)), (saved.LType, saved.ApDay, saved.ApFrmDt));
        }

        [Fact]
        public void The_job_card_refuses_a_backdated_to_and_shows_the_summary_and_a_row_a_day()
        {
            LogIn();
            // A to date one day before the from date is refused.
            Do("tap Job Card", "date DtpFrmDt " + Day(-7), "date DtpToDt " + Day(-8), "tap Job Card");
            Assert.Equal("Warning: To Date Backdate than From Date", LastAlert);

            string screen = Do("date DtpToDt " + Day(0), "tap Job Card").Replace("\r", "");
            Assert.Contains("From : " + Day(-7) + " To : " + Day(0), screen);
            // The summary counts come from the seeded attendance in this range.
            Assert.Contains("Present :  3  Late :  1\nAbsent :  1  WHD :  1\nLeave :  1  HD :  1", screen);
            Assert.Contains("Date | In | Out | Late | Sts | Rem", screen);
            Assert.Contains(DateTime.Today.AddDays(-2).ToString("dd-MMM-yy") + " | 09:20 | 17:30 | 00:20 | L | ", screen);
            // Counts the lines that start with a dd-MMM-yy date; seven day rows are expected.
            Assert.Equal(7, Regex.Matches(screen, @"^\d\d-\w{3}-\d\d \| ", RegexOptions.Multiline).Count);
        }

        [Fact]
        public void Get_position_shows_the_place_and_the_device_and_enables_post_and_map_on_a_device_only()
        {
            LogIn();
            string screen = Do("tap GPS Attendance", "tap Get Position");
            Assert.Contains("Latitude :  23.7808", screen);
            Assert.Contains("Longitude :  90.4165", screen);
            // The date shown is UTC plus six hours.
            Assert.Contains("Date Time :  " + DateTime.UtcNow.AddHours(6).ToString("d-MMM-yy"), screen);
            Assert.Contains("Address :  Gulshan Avenue, Gulshan 1, Dhaka, BD. (House 12)", screen);
            Assert.Contains("Device ID :  " + Plugin.DeviceInfo.CrossDeviceInfo.Current.Id, screen);
            Assert.Contains("Simulator :  No", screen);
            Assert.Contains("(Post Attendance)\n", screen.Replace("\r", ""));

            // PHONE_GPS sets another position, for which no address is shown, yet posting stays
            // enabled.
            Environment.SetEnvironmentVariable("PHONE_GPS", "21.5,89.8");
            screen = Do("tap Get Position").Replace("\r", "");
            Assert.Contains("Address :  \n", screen);
            Assert.Contains("(Post Attendance)\n", screen);

            // With the simulator flag the page warns, and both map and posting are disabled.
            Environment.SetEnvironmentVariable("PHONE_SIMULATOR", "1");
            screen = Do("tap Get Position");
            Assert.Equal("Warning: Post Attendance isn't possibe In Simulator", LastAlert);
            Assert.Contains("Simulator :  Yes", screen);
            Assert.Contains("(View Map) disabled", screen);
            Assert.Contains("(Post Attendance) disabled", screen);
        }

        [Fact]
        public void Posting_attendance_needs_details_then_saves_and_processes_the_day_for_the_job_card()
        {
            CultureInfo.CurrentCulture = new CultureInfo("fr-FR");     // a phone set to French: its month names are not SQL Server's
            LogIn();
            Do("tap GPS Attendance", "tap Get Position", "tap Post Attendance");
            Assert.Equal("Warning: Provide Details", LastAlert);
            Do("type txtDetails Visiting buyer", "tap Post Attendance");
            Assert.Equal("success: Saved", LastAlert);
            GpsAttendance post = new GpsAttendanceManager().GetAllGpsAttendance().Single();
            Assert.Equal(("1001", "Visiting buyer", "23.7808"), (post.EmpID, post.Details, post.Latitude));

            // Formatted with the invariant culture because the current culture is French in this
            // test.
            string day = post.PostDate.ToString("dd-MMM-yyyy", CultureInfo.InvariantCulture);
            string screen = Do("tap Job Card", "date DtpFrmDt " + day, "date DtpToDt " + day, "tap Job Card");
            // One post gives the same time for in and out.
            Assert.Contains(post.PostDate.ToString("dd-MMM-yy") + " | " + post.PostTime.ToString("HH:mm") + " | " + post.PostTime.ToString("HH:mm") + " | ", screen);
            Assert.Contains(" | GPS", screen);
        }

        [Fact]
        public void View_map_opens_the_map_page_on_the_positions_url()
        {
            LogIn();
            string screen = Do("tap GPS Attendance", "tap Get Position", "tap View Map");
            Assert.Contains("==== View Map ====", screen);
            // The map address is built from the latitude and longitude shown on the GPS page.
            Assert.Contains("[web http://www.google.com/maps/place/23.7808,90.4165]", screen);
        }
    }
}
