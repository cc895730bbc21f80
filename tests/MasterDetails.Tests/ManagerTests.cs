/*
 * Drives the manager classes directly against a freshly seeded database for each test. Each
 * write's result is checked by its Type and Message, and rows are read back to confirm the change.
 * A test runs a whole life cycle for one manager, and later assertions depend on earlier ones, so
 * the order of calls inside a test matters. Expected ids and counts follow from the sample data:
 * two categories, four category items, two login users, three employees and one pending leave
 * application. The base class disables parallel runs and gives each test its own server, so no
 * test sees another's rows.
 */
using System;
using System.Linq;
using MasterDetails.Manager;
using MasterDetails.Models;
using Xunit;

namespace MasterDetails.Tests
{
    public class ManagerTests : WithDatabase
    {
        [Fact]
        public void Categories_are_saved_edited_read_and_deleted()
        {
            var cats = new CatManager();
            Assert.Equal("Saved", cats.Save(new Cat { CatName = "Shift" }).Message);
            Cat saved = cats.GetAllCat().Single(c => c.CatName == "Shift");
            // ID 3 follows the two seeded categories.
            Assert.Equal(3, saved.ID);
            Assert.Equal("Updated", cats.Edit(new Cat { ID = saved.ID, CatName = "Shifts" }).Message);
            Assert.Equal("Shifts", cats.GetCatById(saved.ID).CatName);
            // The expected order is both name order and ID order, so this holds under either sort.
            Assert.Equal(new[] { "Department", "Leave Type", "Shifts" }, cats.GetAllCat().Select(c => c.CatName));
            Assert.Equal("Deleted", cats.Delete(saved.ID).Message);
            // Back to the two seeded categories.
            Assert.Equal(2, cats.GetAllCat().Count);
        }

        [Fact]
        public void Category_items_are_saved_edited_read_by_category_and_deleted()
        {
            var items = new CatItemManager();
            Assert.Equal("Saved", items.Save(new CatItem { Cat = "Leave Type", Item = "EL" }).Message);
            CatItem saved = items.GetAllCatItem().Single(i => i.Item == "EL");
            Assert.Equal("Updated", items.Edit(new CatItem { ID = saved.ID, Cat = "Leave Type", Item = "ML" }).Message);
            Assert.Equal("ML", items.GetCatItemById(saved.ID).Item);
            // The filter is given in lower case yet matches "Leave Type", so the category lookup
            // ignores case. The edited item comes after the two seeded leave types.
            Assert.Equal(new[] { "CL", "SL", "ML" }, items.GetAllCatItemByCat("leave type").Select(i => i.Item));
            Assert.Equal("Deleted", items.Delete(saved.ID).Message);
            // Only the four seeded items remain.
            Assert.Equal(4, items.GetAllCatItem().Count);
        }

        [Fact]
        public void Login_users_are_saved_edited_read_changed_reset_and_deleted()
        {
            var users = new LogInUserManager();
            Assert.Equal("Saved", users.Save(new LogInUser { LogInId = "hr.admin", UserName = "HR Admin", UserType = "Admin" }).Message);
            LogInUser saved = users.GetLogInUserByLoginId("hr.admin");
            // Save was given no password, yet the new user gets the default "123" and user ID 3,
            // after the two seeded users.
            Assert.Equal(("123", 3), (saved.LogInPassword, saved.UserId));
            saved.UserName = "HR Manager";
            Assert.Equal("Updated", users.Edit(saved).Message);
            Assert.Equal("HR Manager", users.GetLogInUserById(saved.UserId).UserName);
            Assert.Equal(3, users.GetAllLogInUser().Count);

            // The old password must match before the new one is stored. The next line proves the
            // new password by fetching user details with it.
            Assert.Equal("Password Changed", users.ChangePassword(new LogInUser { UserId = saved.UserId, LogInId = "hr.admin", OldPassword = "123", LogInPassword = "Secret1" }).Message);
            Assert.Equal("HR Manager", users.UserInformation(new LogInUser { LogInId = "hr.admin", LogInPassword = "Secret1" }).UserName);
            // A reset puts the default password back, which the next read confirms.
            Assert.Equal("Password Reseted", users.ResetPassword(saved.UserId).Message);
            Assert.Equal("123", users.GetLogInUserById(saved.UserId).LogInPassword);
            Assert.Equal("Deleted", users.Delete(saved.UserId).Message);
            // A lookup of a missing login ID returns an object whose fields are null, not null
            // itself, so callers test LogInId.
            Assert.Null(users.GetLogInUserByLoginId("hr.admin").LogInId);

            var employees = new tblEmpManager();
            // An empty argument throws. A valid argument is passed already wrapped in single
            // quotes, as the next call shows.
            Assert.ThrowsAny<Exception>(() => employees.EmpToUser(""));
            Assert.Equal("Saved", employees.EmpToUser("'1003'").Message);
            LogInUser made = users.GetLogInUserByLoginId("1003");
            // The new login takes its name and email from the employee row, gets type "User" and
            // the default password.
            Assert.Equal(("Karim Hossain", "123", "User", "karim@example.com"), (made.UserName, made.LogInPassword, made.UserType, made.Email));

            // SaveUser also assigns the default password, since logging in with "123" succeeds
            // right after.
            Assert.Equal("Saved", users.SaveUser(new LogInUser { LogInId = "clerk", UserName = "Clerk", UserType = "User" }).Message);
            Assert.Equal("Log In Success", users.LogIn(new LogInUser { LogInId = "clerk", LogInPassword = "123" }).Message);
        }

        [Fact]
        public void Employees_are_read_by_id_and_by_condition()
        {
            var employees = new tblEmpManager();
            tblEmp nasima = employees.GettblEmpById("1002");
            Assert.Equal(("Nasima Akter", "Sewing", new DateTime(2021, 1, 15), 12500m), (nasima.EmpName, nasima.Sect, nasima.JoinDt, nasima.Salary));
            // Fields with no value read back as default(DateTime) and an empty string rather than
            // null.
            Assert.Equal((default(DateTime), ""), (nasima.RlsDt, nasima.BNa));
            // The expected order is not EmpID order, so the list's own sort is part of what is
            // checked.
            Assert.Equal(new[] { "1003", "1001", "1002" }, employees.GetAlltblEmp().Select(e => e.EmpID));
            // The argument is a whole WHERE clause added to the query. Only one seeded employee is
            // in Production.
            Assert.Equal("1002", employees.GetAlltblEmp("WHERE Dept='Production'").Single().EmpID);
        }

        [Fact]
        public void Approving_moves_applications_into_leaves_and_lowers_the_new_count()
        {
            var leaves = new tblLvManager();
            // The one seeded application not yet approved.
            Assert.Equal(1, leaves.GetNewAppCount());
            // Unapproved rows are those whose IssRem does not contain "Approve".
            var pending = leaves.GetAllLeaveApp("WHERE IssRem NOT LIKE '%Approve%'").Single();
            Assert.Equal(("1002", "Nasima Akter", "SL", 2m), (pending.EmpID, pending.EmpName, pending.LType, pending.ApDay));

            // Like EmpToUser, ApproveLeave takes quoted IDs.
            Assert.Equal("Approved", leaves.ApproveLeave("'" + pending.ID + "'").Message);
            Assert.Equal(0, leaves.GetNewAppCount());
            // The approved application becomes leave record 4. Its reason is copied, and its
            // applied days and from-date become the issued ones.
            tblLv approved = leaves.GettblLvById(4);
            Assert.Equal(("1002", "Medical check-up", 2m, pending.ApFrmDt), (approved.EmpID, approved.LRes, approved.Issday, approved.IssFrmDt));
            // The application row stays, with IssRem set to "Approved", which is why the new count
            // dropped to 0.
            Assert.Equal("Approved", leaves.GetAllLeaveApp("WHERE ID=" + pending.ID).Single().IssRem);
        }

        [Fact]
        public void Leave_records_are_edited_deleted_and_counted_in_the_balance()
        {
            var leaves = new tblLvManager();
            tblLv sick = leaves.GetAllLeaveByEmpId("1001").Single(l => l.LType == "SL");
            // The seeded sick leave is dated 2 February of the current year.
            Assert.Equal(new DateTime(DateTime.Today.Year, 2, 2), sick.IssFrmDt);
            sick.Issday = 3;
            sick.LRes = "Fever and rest";
            Assert.Equal("Updated", leaves.Edit(sick).Message);
            Assert.Equal("Fever and rest", leaves.GettblLvById((int)sick.ID).LRes);

            // The balance is read from processed data, so ProcLeaveBalance must run before
            // GetLeaveBalanceById reflects the edit.
            leaves.ProcLeaveBalance("1001", DateTime.Today, DateTime.Today, "");
            var balance = leaves.GetLeaveBalanceById("1001");
            // Worked numbers: 10 casual days less 1 enjoyed leaves 9, and 14 sick days less the
            // edited 3 leaves 11.
            Assert.Equal((10m, 1m, 9m, 14m, 3m, 11m), (balance.CL, balance.CLE, balance.CLB, balance.SL, balance.SLE, balance.SLB));

            Assert.Equal("Deleted", leaves.Delete((int)sick.ID).Message);
            leaves.ProcLeaveBalance("1001", DateTime.Today, DateTime.Today, "");
            // With the sick leave deleted and the balance reprocessed, nothing is enjoyed, so SLB
            // returns to the full 14.
            Assert.Equal(14m, leaves.GetLeaveBalanceById("1001").SLB);
            Assert.Single(leaves.GetAllLeaveByEmpId("1001"));
        }

        [Fact]
        public void Gps_records_are_saved_edited_processed_into_attendance_and_deleted()
        {
            var gps = new GpsAttendanceManager();
            DateTime day = DateTime.Today.AddDays(-20);
            foreach (string time in new[] { "09:12", "17:40" })
                Assert.Equal("Saved", gps.Save(new GpsAttendance { EmpID = "1002", PostDate = day, PostTime = day.Add(TimeSpan.Parse(time)), Latitude = "23.8", Longitude = "90.4", GpsLocation = "Mirpur", Details = "Visit", IME = "x", MobileNo = "", DeviceInfo = "phone" }).Message);
            GpsAttendance first = gps.GetAllGpsAttendance().First();
            // PostTime keeps only the time of day: it reads back on 1 Jan 1900, not on the post
            // date.
            Assert.Equal((day, new DateTime(1900, 1, 1, 9, 12, 0)), (first.PostDate, first.PostTime));

            first.Details = "Buyer visit";
            Assert.Equal("Updated", gps.Edit(first).Message);
            Assert.Equal("Buyer visit", gps.GetGpsAttendanceById((int)first.PostId).Details);

            Assert.Equal("success", gps.ProcessGPS("1002", day).Type);
            var card = new TblAttManager().GetJobCard("1002", day.ToString("dd-MMM-yyyy"), day.ToString("dd-MMM-yyyy")).Single();
            // The earliest post becomes the in time and the latest the out time. The 00:12 late
            // matches the 12 minutes past 09:00 of the first post, giving status L, remark GPS and
            // a late count of 1.
            Assert.Equal(("09:12", "17:40", "00:12", "L", "GPS", 1m), (card.TimeIn.ToString("HH:mm"), card.TimeOut.ToString("HH:mm"), card.Late.ToString("HH:mm"), card.STS, card.Remark, card.L));

            Assert.Equal("Deleted", gps.Delete((int)first.PostId).Message);
            // Deleting one of the two posts leaves one.
            Assert.Single(gps.GetAllGpsAttendance());
        }

        [Fact]
        public void Identities_grow_past_deleted_rows_and_missing_rows_are_not_changed()
        {
            var cats = new CatManager();
            cats.Save(new Cat { CatName = "A" });
            // Deleting ID 3 and saving again gives ID 4, so identity values are not reused.
            Assert.Equal("Deleted", cats.Delete(3).Message);
            cats.Save(new Cat { CatName = "B" });
            Assert.Equal("B", cats.GetCatById(4).CatName);
            // Editing a row that no longer exists returns a warning, not an error.
            Assert.Equal(("warning", "Not Updated"), (cats.Edit(new Cat { ID = 3, CatName = "C" }).Type, cats.Edit(new Cat { ID = 3, CatName = "C" }).Message));
            // A second delete of the same ID reports "Not Deleted".
            Assert.Equal("Not Deleted", cats.Delete(3).Message);
        }

        [Fact]
        public void Passwords_compare_with_case_and_login_ids_without_and_a_wrong_old_password_is_refused()
        {
            var users = new LogInUserManager();
            // The seeded password differs only in letter case, so this attempt fails: passwords
            // are compared with case.
            Assert.Equal("Wrong Password", users.LogIn(new LogInUser { LogInId = "1001", LogInPassword = "rahim@123" }).Message);
            users.Save(new LogInUser { LogInId = "hr.admin", UserName = "HR Admin", UserType = "Admin" });
            // The login ID in upper case still finds the user.
            Assert.Equal("Log In Success", users.LogIn(new LogInUser { LogInId = "HR.ADMIN", LogInPassword = "123" }).Message);
            Assert.Equal("User Not Found", users.LogIn(new LogInUser { LogInId = "9999", LogInPassword = "123" }).Message);

            // The old password is also compared with case. After the refusal the original password
            // still works, as the next login shows.
            Assert.Equal("Old Password Is Wrong", users.ChangePassword(new LogInUser { UserId = 1, LogInId = "1001", OldPassword = "RAHIM@123", LogInPassword = "x" }).Message);
            Assert.Equal("Log In Success", users.LogIn(new LogInUser { LogInId = "1001", LogInPassword = "Rahim@123" }).Message);
        }

        [Fact]
        public void A_failing_statement_gives_the_danger_alert_or_the_gateway_exception_and_the_next_call_works()
        {
            var leaves = new tblLvManager();
            var application = new tblLv { EmpID = "1001", LvDt = DateTime.Today, ApFrmDt = DateTime.Today, ApToDt = DateTime.Today, ApDay = 1, LRes = "x", IssBy = "", IssFrmDt = DateTime.Today, IssToDt = DateTime.Today, Issday = 1, IssRem = "", InDt = DateTime.Now };
            // Without LType the statement fails. Save returns a danger result instead of throwing,
            // and it does so on both calls.
            Assert.Equal(("danger", "Save Failed"), (leaves.Save(application).Type, leaves.Save(application).Message));
            application.LType = "CL";
            // The same object saves once LType is set, which makes two pending applications with
            // the seeded one.
            Assert.Equal("Saved", leaves.Save(application).Message);
            Assert.Equal(2, leaves.GetNewAppCount());

            var employees = new tblEmpManager();
            // Read methods instead throw a plain Exception with a fixed message. The following
            // call shows the next query still works.
            Assert.Equal("Failed To Get tblEmp List", Assert.Throws<Exception>(() => employees.GetAlltblEmp("WHERE NoSuchColumn = 1")).Message);
            Assert.Equal(3, employees.GetAlltblEmp().Count);
        }
    }
}
