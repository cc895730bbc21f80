/*
 * Manages LogInUser records through one LogInUserGateway: creating users, checking a login,
 * changing or resetting passwords, editing, deleting and reading. Most writes turn the gateway's
 * row count into an Alert and catch exceptions as a danger Alert. SaveUser and LogIn have no try
 * block, so their gateway exceptions propagate. Both save paths replace whatever password the
 * caller set with a fixed initial value before storing the user.
 */
using System;
using System.Collections.Generic;
using MasterDetails.Gateway;
using MasterDetails.Models;

namespace MasterDetails.Manager
{
    public class LogInUserManager
    {
        LogInUserGateway logInUserGateway;
        public LogInUserManager()
        {
            logInUserGateway = new LogInUserGateway();
        }

        public Alert SaveUser(LogInUser logInUser)
        {
            // Overwrites the caller's password, so every user created this way starts with the
            // same password.
            logInUser.LogInPassword = "123";
            int result = logInUserGateway.SaveUser(logInUser);
            if (result > 0)
            {
                return new Alert("success", "Saved");
            }
            else
                return new Alert("warning", "Not Saved");
        }

        public Alert LogIn(LogInUser logInUser)
        {

            // The ID check runs first, so an unknown ID is reported as User Not Found before any
            // password comparison happens.
            if (!logInUserGateway.LogInIdCheck(logInUser.LogInId))
            {
                return new Alert("warning", "User Not Found");
            }
            else if (!logInUserGateway.PasswordCheck(logInUser))
            {
                return new Alert("warning", "Wrong Password");
            }
            else
                return new Alert("success", "Log In Success");
        }

        /// <summary>
        /// Passes the whole LogInUser to the gateway and returns what it gives back, with no Alert
        /// and no catch.
        /// </summary>
        public LogInUser UserInformation(LogInUser logInUser)
        {
            return logInUserGateway.UserInformation(logInUser);
        }
        
        public Alert Save(LogInUser logInUser)
        {
            try
            {

                // Uses the same fixed initial password as SaveUser. Unlike SaveUser, this path
                // also clears Email and catches gateway exceptions.
                logInUser.LogInPassword = "123";
                logInUser.Email = "";
                int result = logInUserGateway.Save(logInUser);

                if (result > 0)
                {

                    return new Alert("success", "Saved");

                }

                return new Alert("warning", "Not Saved");

            }
            catch (Exception ex)
            {
                return new Alert("danger", "Save Failed");
            }
        }

        public Alert ChangePassword(LogInUser logInUser)
        {
            try
            {
                // The old password is verified first. When that check fails, the gateway's
                // ChangePassword is never called.
                if (!logInUserGateway.PasswordCheckForChange(logInUser))
                {
                    return new Alert("warning", "Old Password Is Wrong");
                }
                int result = logInUserGateway.ChangePassword(logInUser);

                if (result > 0)
                {
                    return new Alert("success", "Password Changed");
                }

                return new Alert("warning", "Password Not Changed");

            }
            catch (Exception ex)
            {
                return new Alert("danger", "Password Changed Failed");
            }
        }
        public Alert ResetPassword(int id)
        {
            try
            {
                // Only the id is sent. The new password value is decided by the gateway.
                int result = logInUserGateway.ResetPassword(id);

                if (result > 0)
                {
                    return new Alert("success", "Password Reseted");
                }

                return new Alert("warning", "Password Not Reseted");

            }
            catch (Exception ex)
            {
                return new Alert("danger", "Password Reset Failed");
            }
        }
        


        public Alert Edit(LogInUser logInUser)
        {
            try
            {
                // Email is cleared on every edit, so any Email the caller set is not what reaches
                // the gateway.
                logInUser.Email = "";
                int result = logInUserGateway.Edit(logInUser);

                if (result > 0)
                {

                    return new Alert("success", "Updated");

                }

                return new Alert("warning", "Not Updated");

            }
            catch (Exception ex)
            {
                return new Alert("danger", "Update Failed");
            }
        }

        public Alert Delete(int userId)
        {
            try
            {
                int result = logInUserGateway.Delete(userId);

                if (result > 0)
                {

                    return new Alert("success", "Deleted");

                }

                return new Alert("warning", "Not Deleted");

            }
            catch (Exception ex)
            {
                return new Alert("danger", "Delete Failed");
            }
        }

        
        public List<LogInUser> GetAllLogInUser()
        {
            return logInUserGateway.GetAllLogInUser();
        }

        public LogInUser GetLogInUserById(int userId)
        {
            return logInUserGateway.GetLogInUserById(userId);
        }

        /// <summary>
        /// Looks up by the logInId string rather than by the numeric userId that GetLogInUserById
        /// uses.
        /// </summary>
        public LogInUser GetLogInUserByLoginId(string logInId)
        {
            return logInUserGateway.GetLogInUserByLoginId(logInId);
        }

        
    }
}
