/*
 * Reads and writes GPS attendance rows in a SQL Server table and runs a daily stored procedure
 * over one employee's date. Every method follows the same path: it builds Query and Command on the
 * inherited Gateway members, binds parameters by name, opens the shared Connection, executes, and
 * closes it again. Each call overwrites Command, Query and Reader, so one instance should serve
 * one call at a time. Any failure is replaced by a plain Exception with a fixed message and no
 * inner exception, and a finally block makes sure the connection is not left open.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Globalization;
using MasterDetails.Models;

namespace MasterDetails.Gateway
{
    class GpsAttendanceGateway:Gateway
    {
        public int Save(GpsAttendance gpsAttendance)
        {
            try
            {
                // The column list includes DeviceInfo, which Edit's SET list leaves out, so
                // DeviceInfo can be written only when the row is first saved.
                Query = "INSERT INTO GPSAttendance (EmpID,PostDate,PostTime,Latitude,Longitude,GpsLocation,Details,IME,MobileNo,DeviceInfo) " 
                    + "VALUES(@empID,@postDate,@postTime,@latitude,@longitude,@gpsLocation,@details,@iME,@mobileNo,@deviceInfo)";
                Command = new SqlCommand(Query, Connection);
                // Binds every model field by name; SQL Server matches on the @ names, so the order
                // of these calls does not matter.
                Command.Parameters.AddWithValue("@postId", gpsAttendance.PostId);
                Command.Parameters.AddWithValue("@empID", gpsAttendance.EmpID);
                Command.Parameters.AddWithValue("@latitude", gpsAttendance.Latitude);
                Command.Parameters.AddWithValue("@longitude", gpsAttendance.Longitude);
                Command.Parameters.AddWithValue("@gpsLocation", gpsAttendance.GpsLocation);
                Command.Parameters.AddWithValue("@details", gpsAttendance.Details);
                Command.Parameters.AddWithValue("@iME", gpsAttendance.IME);
                Command.Parameters.AddWithValue("@mobileNo", gpsAttendance.MobileNo);
                Command.Parameters.AddWithValue("@deviceInfo", gpsAttendance.DeviceInfo);
                // Date and time are sent as invariant-culture strings rather than as DateTime
                // values. The date is day, three-letter English month, then four-digit year; the
                // time is 24-hour hh:mm:ss. The server must convert these text values to the
                // column types.
                Command.Parameters.AddWithValue("@postDate", gpsAttendance.PostDate.ToString("dd-MMM-yyyy", CultureInfo.InvariantCulture));
                Command.Parameters.AddWithValue("@postTime", gpsAttendance.PostTime.ToString("HH:mm:ss", CultureInfo.InvariantCulture));
                ConnectionOpen();
                // ExecuteNonQuery returns the number of inserted rows, so a normal insert gives 1.
                var rowaffected = Command.ExecuteNonQuery();
                ConnectionClose();
                return rowaffected;
            }
            catch (Exception)
            {

                // The original exception is dropped, so the caller sees only this message and not
                // the SQL error behind it.
                throw new Exception("Failed To Save GpsAttendance");
            }
            finally
            {
                // The connection is closed here on every path, including after the early close in
                // the try block.
                ConnectionClose();
            }
        }

        public int Edit(GpsAttendance gpsAttendance)
        {
            try
            {
                // Matches on PostId, so the result is 0 when no such post exists and 1 for a
                // single match.
                Query = "UPDATE GpsAttendance SET EmpID=@empID, PostDate=@postDate, PostTime=@postTime, Latitude=@latitude, Longitude=@longitude, GpsLocation=@gpsLocation, Details=@details, " +
                    "IME=@iME, MobileNo=@mobileNo WHERE PostId=@postId";

                Command = new SqlCommand(Query, Connection);
                Command.Parameters.AddWithValue("@postId", gpsAttendance.PostId);
                Command.Parameters.AddWithValue("@empID", gpsAttendance.EmpID);
                // Unlike Save, PostDate and PostTime are bound as DateTime values here, not
                // formatted as strings.
                Command.Parameters.AddWithValue("@postDate", gpsAttendance.PostDate);
                Command.Parameters.AddWithValue("@postTime", gpsAttendance.PostTime);
                Command.Parameters.AddWithValue("@latitude", gpsAttendance.Latitude);
                Command.Parameters.AddWithValue("@longitude", gpsAttendance.Longitude);
                Command.Parameters.AddWithValue("@gpsLocation", gpsAttendance.GpsLocation);
                Command.Parameters.AddWithValue("@details", gpsAttendance.Details);
                Command.Parameters.AddWithValue("@iME", gpsAttendance.IME);
                Command.Parameters.AddWithValue("@mobileNo", gpsAttendance.MobileNo);

                ConnectionOpen();
                var rowaffected = Command.ExecuteNonQuery();
                ConnectionClose();
                return rowaffected;
            }

            catch (Exception)
            {

                throw new Exception("Failed To Edit GpsAttendance");
            }

            finally
            {
                // Closes only when the connection is still open, that is, when the try block threw
                // after ConnectionOpen.
                if (Connection.State == System.Data.ConnectionState.Open)
                {
                    ConnectionClose();
                }
            }
        }

        public int Delete(int postId)
        {
            try
            {
                // Removes at most the rows with this PostId; the returned count is 0 when none
                // match.
                Query = "DELETE GpsAttendance WHERE PostId=@postId";
                Command = new SqlCommand(Query, Connection);
                Command.Parameters.AddWithValue("@postId", postId);

                ConnectionOpen();
                var rowaffected = Command.ExecuteNonQuery();
                ConnectionClose();
                return rowaffected;
            }

            catch (Exception)
            {

                throw new Exception("Failed To Delete GpsAttendance");
            }

            finally
            {
                if (Connection.State == System.Data.ConnectionState.Open)
                {
                    ConnectionClose();
                }
            }
        }

        public int ProcessGPS(string empID, DateTime attDt)
        {
            try
            {
                // Calls the stored procedure with three positional arguments: the date, an empty
                // string in the second position, and the employee id third.
                Query = "EXEC DailyProcGPS @attDt,'',@empID";
                Command = new SqlCommand(Query, Connection);
                Command.Parameters.AddWithValue("@attDt", attDt);
                Command.Parameters.AddWithValue("@empID", empID);
                ConnectionOpen();
                // The value returned is whatever row count the procedure reports to
                // ExecuteNonQuery.
                var rowaffected = Command.ExecuteNonQuery();
                ConnectionClose();
                return rowaffected;
            }

            catch (Exception)
            {

                throw new Exception("Failed To Delete GpsAttendance");
            }

            finally
            {
                if (Connection.State == System.Data.ConnectionState.Open)
                {
                    ConnectionClose();
                }
            }
        }

        public GpsAttendance GetGpsAttendanceById(int postId)
        {
            try
            {
                Query = "SELECT * FROM GpsAttendance WHERE PostId=@postId";
                Command = new SqlCommand(Query, Connection);
                Command.Parameters.AddWithValue("@postId", postId);
                ConnectionOpen();
                Reader = Command.ExecuteReader();
                // The item is created before reading, so a PostId with no row yields a
                // default-filled object instead of null. If several rows matched, the last one
                // read would win.
                GpsAttendance item = new GpsAttendance();
                while (Reader.Read())
                {
                    // PostId is read with a direct cast to decimal, and the two date columns with
                    // a cast to DateTime. A column of a different type, or a NULL, raises a cast
                    // error, which the catch turns into the fixed message. The text columns use
                    // ToString, so a NULL becomes an empty string.
                    item.PostId = (decimal)Reader["PostId"];
                    item.EmpID = Reader["EmpID"].ToString();
                    item.PostDate = (DateTime)Reader["PostDate"];
                    item.PostTime = (DateTime)Reader["PostTime"];
                    item.Latitude = Reader["Latitude"].ToString();
                    item.Longitude = Reader["Longitude"].ToString();
                    item.GpsLocation = Reader["GpsLocation"].ToString();
                    item.Details = Reader["Details"].ToString();
                    item.IME = Reader["IME"].ToString();
                    item.MobileNo = Reader["MobileNo"].ToString();
                }
                Reader.Close();
                ConnectionClose();
                return item;
            }
            catch (Exception)
            {

                throw new Exception("Failed To Get GpsAttendance");
            }

            finally
            {
                if (Connection.State == System.Data.ConnectionState.Open)
                {
                    ConnectionClose();
                }
            }
        }

        public List<GpsAttendance> GetAllGpsAttendance()
        {
            try
            {
                Query = "SELECT * FROM GpsAttendance";
                Command = new SqlCommand(Query, Connection);
                ConnectionOpen();
                Reader = Command.ExecuteReader();
                // An empty table returns an empty list, not null.
                var list = new List<GpsAttendance>();
                while (Reader.Read())
                {
                    // A new object is made for each row so that the list entries are distinct.
                    GpsAttendance item = new GpsAttendance();
                    item.PostId = (decimal)Reader["PostId"];
                    item.EmpID = Reader["EmpID"].ToString();
                    item.PostDate = (DateTime)Reader["PostDate"];
                    item.PostTime = (DateTime)Reader["PostTime"];
                    item.Latitude = Reader["Latitude"].ToString();
                    item.Longitude = Reader["Longitude"].ToString();
                    item.GpsLocation = Reader["GpsLocation"].ToString();
                    item.Details = Reader["Details"].ToString();
                    item.IME = Reader["IME"].ToString();
                    item.MobileNo = Reader["MobileNo"].ToString();
                    list.Add(item);
                }
                Reader.Close();
                ConnectionClose();
                return list;
            }
            catch (Exception)
            {

                throw new Exception("Failed To Get GpsAttendance List");
            }

            finally
            {
                if (Connection.State == System.Data.ConnectionState.Open)
                {
                    ConnectionClose();
                }
            }
        }
    }
}
