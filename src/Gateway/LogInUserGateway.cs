/*
 * Manages login accounts in a LogInUser table on SQL Server, covering inserts, edits, deletes,
 * password changes and resets, and lookups by UserId or LogInId. Every method sets the inherited
 * Query, Command and Reader, opens Connection directly, and closes it after reading or executing.
 * The boolean checks rely only on whether the query returns any row, and the password comparisons
 * force a case-sensitive collation. Some methods wrap work in try/finally or turn errors into
 * fixed-message exceptions, while others let SQL exceptions pass through as they are.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using MasterDetails.Models;

namespace MasterDetails.Gateway
{
    public class LogInUserGateway:Gateway
    {
        public int SaveUser(LogInUser logInUser)
        {
            // Names four columns explicitly, so Email is not set by this insert, unlike Save
            // below.
            Query = "INSERT INTO LogInUser(LogInId,LogInPassword,UserName,UserType) VALUES(@LogInId,@LogInPassword,@UserName,@UserType)";
            Command = new SqlCommand(Query, Connection);
            Command.Parameters.AddWithValue("@LogInId", logInUser.LogInId);
            Command.Parameters.AddWithValue("@LogInPassword", logInUser.LogInPassword);
            Command.Parameters.AddWithValue("@UserName", logInUser.UserName);
            Command.Parameters.AddWithValue("@UserType", logInUser.UserType);

            try
            {
                // With no catch here, an exception from Open or ExecuteNonQuery reaches the caller
                // unchanged after finally closes the connection.
                Connection.Open();
                int RowAffected = Command.ExecuteNonQuery();
                Connection.Close();
                return RowAffected;
            }
            finally
            {
                Connection.Close();
            }
        }

        /// <summary>
        /// Returns true when at least one row has this LogInId, whatever its password.
        /// </summary>
        public bool LogInIdCheck(string logInId)
        {
            Query = "SELECT * FROM LogInUser WHERE LogInId=@LogInId";
            Command = new SqlCommand(Query, Connection);
            Command.Parameters.AddWithValue("@LogInId", logInId);
            Connection.Open();
            // This method has no try/finally, so an exception here skips the Close calls below.
            Reader = Command.ExecuteReader();
            // HasRows is read before Reader.Close, because it tells whether the query matched
            // anything without reading the rows.
            bool HasRows=Reader.HasRows;
            Reader.Close();
            Connection.Close();
            return HasRows;
        }

        public bool IsExistLogInId(string logInId, int userId)
        {
            // Leaves out the row for userId, so an edited user keeping their own LogInId is not
            // reported as a duplicate; only another user holding it counts.
            Query = "SELECT * FROM LogInUser WHERE LogInId=@LogInId AND UserId<>@userId";
            Command = new SqlCommand(Query, Connection);
            Command.Parameters.AddWithValue("@LogInId", logInId);
            Command.Parameters.AddWithValue("@userId", userId);
            Connection.Open();
            Reader = Command.ExecuteReader();
            bool HasRows = Reader.HasRows;
            Reader.Close();
            Connection.Close();
            return HasRows;
        }

        public bool PasswordCheck(LogInUser logInUser)
        {
            // The COLLATE clause with Latin1_General_CS_AS makes the password comparison case- and
            // accent-sensitive, even if the column's default collation is not. The LogInId
            // comparison keeps the column's own collation.
            Query = "SELECT * FROM LogInUser WHERE LogInId=@LogInId AND LogInPassword=@LogInPassword COLLATE Latin1_General_CS_AS";
            Command = new SqlCommand(Query, Connection);
            Command.Parameters.AddWithValue("@LogInId", logInUser.LogInId);
            Command.Parameters.AddWithValue("@LogInPassword", logInUser.LogInPassword);
            Connection.Open();
            Reader = Command.ExecuteReader();
            bool HasRows = Reader.HasRows;
            Reader.Close();
            Connection.Close();
            return HasRows;
        }

        public bool PasswordCheckForChange(LogInUser logInUser)
        {
            // Same check as PasswordCheck but against OldPassword, so a caller can confirm the
            // current password before ChangePassword stores the new one.
            Query = "SELECT * FROM LogInUser WHERE LogInId=@LogInId AND LogInPassword=@oldPassword COLLATE Latin1_General_CS_AS";
            Command = new SqlCommand(Query, Connection);
            Command.Parameters.AddWithValue("@LogInId", logInUser.LogInId);
            Command.Parameters.AddWithValue("@oldPassword", logInUser.OldPassword);
            Connection.Open();
            Reader = Command.ExecuteReader();
            bool HasRows = Reader.HasRows;
            Reader.Close();
            Connection.Close();
            return HasRows;
        }

        public LogInUser UserInformation(LogInUser logInUser)
        {
            Query = "SELECT * FROM LogInUser WHERE LogInId=@LogInId AND LogInPassword=@LogInPassword COLLATE Latin1_General_CS_AS";
            Command = new SqlCommand(Query, Connection);
            Command.Parameters.AddWithValue("@LogInId", logInUser.LogInId);
            Command.Parameters.AddWithValue("@LogInPassword", logInUser.LogInPassword);
            Connection.Open();
            Reader = Command.ExecuteReader();
            // Returns a default LogInUser when the credentials match no row, so callers must check
            // PasswordCheck first or test the returned fields.
            LogInUser item = new LogInUser();
            while (Reader.Read())
            {
                // UserId is parsed through ToString and Convert.ToInt32 here, while the other
                // readers cast it directly to int.
                item.UserId = Convert.ToInt32(Reader["UserId"].ToString());
                item.LogInId = Reader["LogInId"].ToString();
                item.UserName = Reader["UserName"].ToString();
                // The password is not copied into the result, so the returned object carries no
                // LogInPassword.
                item.UserType = Reader["UserType"].ToString();
                item.Email = Reader["Email"].ToString();

            }

            Reader.Close();
            Connection.Close();

            return item;
        }

        public int Save(LogInUser logInUser)
        {
            // Has no column list, so the five values must line up with the table's insertable
            // columns in their declared order.
            Query = "INSERT INTO LogInUser VALUES(@logInId,@logInPassword,@userName,@userType,@email)";
            Command = new SqlCommand(Query, Connection);
            Command.Parameters.AddWithValue("@logInId", logInUser.LogInId);
            Command.Parameters.AddWithValue("@logInPassword", logInUser.LogInPassword);
            Command.Parameters.AddWithValue("@userName", logInUser.UserName);
            Command.Parameters.AddWithValue("@userType", logInUser.UserType);
            Command.Parameters.AddWithValue("@email", logInUser.Email);
            try
            {
                Connection.Open();
                var rowAffected = Command.ExecuteNonQuery();
                Connection.Close();
                return rowAffected;
            }
            finally
            {
                Connection.Close();
            }
        }

        public int Edit(LogInUser logInUser)
        {
            // Updates identity and profile fields by UserId but leaves LogInPassword unchanged;
            // ChangePassword and ResetPassword handle that column.
            Query = "UPDATE LogInUser SET LogInId=@logInId,UserName=@userName, UserType=@userType, Email=@email WHERE UserId=@userId";
            Command = new SqlCommand(Query, Connection);
            Command.Parameters.AddWithValue("@userId", logInUser.UserId);
            Command.Parameters.AddWithValue("@logInId", logInUser.LogInId);
            Command.Parameters.AddWithValue("@userName", logInUser.UserName);
            Command.Parameters.AddWithValue("@userType", logInUser.UserType);
            Command.Parameters.AddWithValue("@email", logInUser.Email);
            // Without a try/finally, a failed update leaves the connection as ExecuteNonQuery left
            // it and passes the SqlException to the caller.
            Connection.Open();
            var rowAffected = Command.ExecuteNonQuery();
            Connection.Close();
            return rowAffected;
        }

        public int Delete(int userId)
        {
            // Returns 0 when no user has this UserId.
            Query = "DELETE LogInUser WHERE UserId=@userId";
            Command = new SqlCommand(Query, Connection);
            Command.Parameters.AddWithValue("@userId", userId);
            Connection.Open();
            var rowAffected = Command.ExecuteNonQuery();
            Connection.Close();
            return rowAffected;
        }

        public int ChangePassword(LogInUser logInUser)
        {
            // Stores the LogInPassword from the model as given; any check of the old password has
            // to happen before this call.
            Query = "UPDATE LogInUser SET LogInPassword=@logInPassword WHERE UserId=@userId";
            Command = new SqlCommand(Query, Connection);
            Command.Parameters.AddWithValue("@userId", logInUser.UserId);
            Command.Parameters.AddWithValue("@logInPassword", logInUser.LogInPassword);
            Connection.Open();
            var rowAffected = Command.ExecuteNonQuery();
            Connection.Close();
            return rowAffected;
        }

        public int ResetPassword(int id)
        {
            // Overwrites the password for UserId @id with the fixed literal bound below, whatever
            // the old value was.
            Query = "UPDATE LogInUser SET LogInPassword=@logInPassword WHERE UserId=@id";
            Command = new SqlCommand(Query, Connection);
            Command.Parameters.AddWithValue("@id", id);
            Command.Parameters.AddWithValue("@logInPassword", "123");
            Connection.Open();
            var rowAffected = Command.ExecuteNonQuery();
            Connection.Close();
            return rowAffected;
        }

        public List<LogInUser> GetAllLogInUser()
        {
            try
            {
                Query = "SELECT * FROM LogInUser";
                Command = new SqlCommand(Query, Connection);
                Connection.Open();
                Reader = Command.ExecuteReader();
                // An empty table gives an empty list rather than null.
                List<LogInUser> list = new List<LogInUser>();
                while (Reader.Read())
                {
                    LogInUser item = new LogInUser();
                    // A direct int cast, so UserId must come back as a SQL int; any other type
                    // throws and is reported as the fixed list failure message.
                    item.UserId = (int)Reader["UserId"];
                    item.LogInId = Reader["LogInId"].ToString();
                    // Unlike UserInformation, these readers copy LogInPassword into the model.
                    item.LogInPassword = Reader["LogInPassword"].ToString();
                    item.UserName = Reader["UserName"].ToString();
                    item.UserType = Reader["UserType"].ToString();
                    item.Email = Reader["Email"].ToString();
                    list.Add(item);
                }
                
                    Reader.Close();
                Connection.Close();
                return list;
            }
            catch(Exception)
            {
                throw new Exception("Failed To Get LogInUser List");
            }
            
            finally
            {
                if(Connection.State==System.Data.ConnectionState.Open)
                {
                    Connection.Close();
                }
            }
        }

        public LogInUser GetLogInUserById(int userId)
        {
            try
            {
                Query = "SELECT * FROM LogInUser WHERE UserId=@userId";
                Command = new SqlCommand(Query, Connection);
                Command.Parameters.AddWithValue("@userId", userId);
                Connection.Open();
                Reader = Command.ExecuteReader();
                // A missing UserId returns a default-filled LogInUser rather than null, with
                // UserId left at 0.
                LogInUser item = new LogInUser();
                while (Reader.Read())
                {
                    item.UserId = (int)Reader["UserId"];
                    item.LogInId = Reader["LogInId"].ToString();
                    item.LogInPassword = Reader["LogInPassword"].ToString();
                    item.UserName = Reader["UserName"].ToString();
                    item.UserType = Reader["UserType"].ToString();
                    item.Email = Reader["Email"].ToString();
                }
               
                Reader.Close();
                Connection.Close();
                return item;
            }
            catch (Exception)
            {
                throw new Exception("Failed To Get LogInUser");
            }

            finally
            {
                if (Connection.State == System.Data.ConnectionState.Open)
                {
                    Connection.Close();
                }
            }
        }

        public LogInUser GetLogInUserByLoginId(string logInID)
        {
            try
            {
                // LogInId is not enforced as unique here; if several rows match, the loop keeps
                // the last one read.
                Query = "SELECT * FROM LogInUser WHERE LogInId=@logInID";
                Command = new SqlCommand(Query, Connection);
                Command.Parameters.AddWithValue("@logInID", logInID);
                Connection.Open();
                Reader = Command.ExecuteReader();
                LogInUser item = new LogInUser();
                while (Reader.Read())
                {
                    item.UserId = (int)Reader["UserId"];
                    item.LogInId = Reader["LogInId"].ToString();
                    item.LogInPassword = Reader["LogInPassword"].ToString();
                    item.UserName = Reader["UserName"].ToString();
                    item.UserType = Reader["UserType"].ToString();
                    item.Email = Reader["Email"].ToString();
                }

                Reader.Close();
                Connection.Close();
                return item;
            }
            catch (Exception)
            {
                throw new Exception("Failed To Get LogInUser");
            }

            finally
            {
                // Closes only if the try block threw after Open, since the success path has
                // already closed the connection.
                if (Connection.State == System.Data.ConnectionState.Open)
                {
                    Connection.Close();
                }
            }
        }
    }
}
