/*
 * Stores and reads leave records through ADO.NET on the connection supplied by the Gateway base
 * class. New applications are inserted into tblLvApp, and ApproveLeave copies chosen applications
 * into tblLv and marks them approved. Edit, Delete and two of the getters then work on tblLv,
 * while other reads come from tblLvTtl and the VwLvApp view. Every method writes the inherited
 * Query and Command (and Reader when reading), opens the connection, runs its statement or
 * statements, and closes it. Any failure is replaced by a new Exception with a fixed message that
 * carries no inner exception.
 */
using MasterDetails.Models;
using MasterDetails.ViewModels;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;
namespace MasterDetails.Gateway
{
    /// <summary>
    /// Holds no state of its own; because Query, Command and Reader are inherited instance members,
    /// each call replaces whatever the previous call on the same instance left in them.
    /// </summary>
    public class tblLvGateway : Gateway
    {
        /// <summary>
        /// Inserts one application row into tblLvApp, not tblLv, and returns the affected row
        /// count, 1 on success.
        /// </summary>
        public int Save(tblLv tblLv)
        {
            try
            {
                // The INSERT names no columns, so the thirteen values must follow the physical
                // column order of tblLvApp; adding or reordering a column there changes what this
                // statement writes or makes it fail.
                Query = "INSERT INTO tblLvApp VALUES(@empID,@lvDt,@apFrmDt,@apToDt," +
                    "@apDay,@lType,@lRes,@issBy,@issFrmDt,@issToDt,@issday," +
                    "@issRem,@inDt)";
                Command = new SqlCommand(Query, Connection);
                Command.Parameters.AddWithValue("@empID", tblLv.EmpID);
                Command.Parameters.AddWithValue("@lvDt", tblLv.LvDt);
                Command.Parameters.AddWithValue("@apFrmDt", tblLv.ApFrmDt);
                Command.Parameters.AddWithValue("@apToDt", tblLv.ApToDt);
                Command.Parameters.AddWithValue("@apDay", tblLv.ApDay);
                Command.Parameters.AddWithValue("@lType", tblLv.LType);
                Command.Parameters.AddWithValue("@lRes", tblLv.LRes);
                Command.Parameters.AddWithValue("@issBy", tblLv.IssBy);
                Command.Parameters.AddWithValue("@issFrmDt", tblLv.IssFrmDt);
                Command.Parameters.AddWithValue("@issToDt", tblLv.IssToDt);
                Command.Parameters.AddWithValue("@issday", tblLv.Issday);
                Command.Parameters.AddWithValue("@issRem", tblLv.IssRem);
                Command.Parameters.AddWithValue("@inDt", tblLv.InDt);

                // The connection is opened only after every parameter is bound, so a failure while
                // building the command never leaves it open.
                ConnectionOpen();
                int rows = Command.ExecuteNonQuery();
                ConnectionClose();
                return rows;
            }
            catch (Exception)
            {
                // The original exception, including any SQL error text, is dropped here; callers
                // only see this message, and the same pattern repeats in every method below.
                throw new Exception("Failed To Save tblLv");
            }
            finally
            {
                ConnectionClose();
            }
        }
        /// <summary>
        /// Runs stored procedure ProcLvTtl for one employee, a date range and a free-text
        /// description; the work it does is defined in the database, and the returned value is
        /// whatever row count ADO.NET reports for the EXEC.
        /// </summary>
        public int ProcLeaveBalance(string empID, DateTime fromDate, DateTime toDate, string description)
        {
            try
            {
                Query = "EXEC ProcLvTtl @empID,@fromDate,@toDate,@description";
                Command = new SqlCommand(Query, Connection);
                Command.Parameters.AddWithValue("@empID", empID);
                // Both dates are sent as text in the dd-MMM-yyyy pattern; the invariant culture
                // keeps month abbreviations in English whatever the thread culture is, and the
                // procedure must accept dates in that text form.
                Command.Parameters.AddWithValue("@fromDate", fromDate.ToString("dd-MMM-yyyy", CultureInfo.InvariantCulture));
                Command.Parameters.AddWithValue("@toDate", toDate.ToString("dd-MMM-yyyy", CultureInfo.InvariantCulture));
                Command.Parameters.AddWithValue("@description", description);

                ConnectionOpen();
                int rows = Command.ExecuteNonQuery();
                ConnectionClose();
                return rows;
            }
            catch (Exception)
            {
                throw new Exception("Failed To Proces");
            }
            finally
            {
                ConnectionClose();
            }
        }

        /// <summary>
        /// Overwrites every column of the tblLv row whose ID matches and returns the row count,
        /// which is 0 when no row has that ID, so callers can tell a missing record apart from a
        /// successful edit.
        /// </summary>
        public int Edit(tblLv tblLv)
        {
            try
            {
                Query = "UPDATE tblLv SET EmpID=@empID, LvDt=@lvDt, ApFrmDt=@apFrmDt, ApToDt=@apToDt, ApDay=@apDay, LType=@lType, "+
                    "LRes=@lRes, IssBy=@issBy, IssFrmDt=@issFrmDt, IssToDt=@issToDt, Issday=@issday, IssRem=@issRem, InDt=@inDt WHERE ID=@iD";
                Command = new SqlCommand(Query, Connection);
                // SqlClient matches named parameters by name, so binding @iD first has no effect
                // on the statement, unlike the column order in Save.
                Command.Parameters.AddWithValue("@iD", tblLv.ID);
                Command.Parameters.AddWithValue("@empID", tblLv.EmpID);
                Command.Parameters.AddWithValue("@lvDt", tblLv.LvDt);
                Command.Parameters.AddWithValue("@apFrmDt", tblLv.ApFrmDt);
                Command.Parameters.AddWithValue("@apToDt", tblLv.ApToDt);
                Command.Parameters.AddWithValue("@apDay", tblLv.ApDay);
                Command.Parameters.AddWithValue("@lType", tblLv.LType);
                Command.Parameters.AddWithValue("@lRes", tblLv.LRes);
                Command.Parameters.AddWithValue("@issBy", tblLv.IssBy);
                Command.Parameters.AddWithValue("@issFrmDt", tblLv.IssFrmDt);
                Command.Parameters.AddWithValue("@issToDt", tblLv.IssToDt);
                Command.Parameters.AddWithValue("@issday", tblLv.Issday);
                Command.Parameters.AddWithValue("@issRem", tblLv.IssRem);
                Command.Parameters.AddWithValue("@inDt", tblLv.InDt);

                ConnectionOpen();
                int rows = Command.ExecuteNonQuery();
                ConnectionClose();
                return rows;
            }
            catch (Exception)
            {
                throw new Exception("Failed To Edit tblLv");
            }
            finally
            {
                // Closing only when the state is Open avoids calling the helper again on a
                // connection the try block already closed.
                if (Connection.State == System.Data.ConnectionState.Open)
                {
                    ConnectionClose();
                }
            }
        }

        /// <summary>
        /// Removes the tblLv row with that ID and returns the rows deleted, 0 when none matched;
        /// tblLvApp is not touched, so the originating application keeps its 'Approved' remark.
        /// </summary>
        public int Delete(int iD)
        {
            try
            {
                Query = "DELETE tblLv WHERE ID=@iD";
                Command = new SqlCommand(Query, Connection);
                Command.Parameters.AddWithValue("@iD", iD);

                ConnectionOpen();
                int rows = Command.ExecuteNonQuery();
                ConnectionClose();
                return rows;
            }
            catch (Exception)
            {
                throw new Exception("Failed To Delete tblLv");
            }
            finally
            {
                if (Connection.State == System.Data.ConnectionState.Open)
                {
                    ConnectionClose();
                }
            }
        }

        /// <summary>
        /// Returns the tblLv row with that ID, or a new tblLv with default property values when
        /// nothing matches; if several rows matched, the loop would leave the last row's values.
        /// </summary>
        public tblLv GettblLvById(int iD)
        {
            try
            {
                Query = "SELECT * FROM tblLv WHERE ID=@iD";
                Command = new SqlCommand(Query, Connection);
                Command.Parameters.AddWithValue("@iD", iD);
                ConnectionOpen();
                Reader = Command.ExecuteReader();
                tblLv tblLv = new tblLv();
                while (Reader.Read())
                {
                    // Direct casts require the column to be non-NULL and of the mapped CLR type
                    // (ID and day counts read as decimal, dates as DateTime); a NULL raises
                    // InvalidCastException, which surfaces as "Failed To Get tblLv".
                    tblLv.ID = (decimal)Reader["ID"];
                    // ToString on a NULL text column returns an empty string instead of throwing,
                    // so text properties never fail on NULL.
                    tblLv.EmpID = Reader["EmpID"].ToString();
                    tblLv.LvDt = (DateTime)Reader["LvDt"];
                    tblLv.ApFrmDt = (DateTime)Reader["ApFrmDt"];
                    tblLv.ApToDt = (DateTime)Reader["ApToDt"];
                    tblLv.ApDay = (decimal)Reader["ApDay"];
                    tblLv.LType = Reader["LType"].ToString();
                    tblLv.LRes = Reader["LRes"].ToString();
                    tblLv.IssBy = Reader["IssBy"].ToString();
                    tblLv.IssFrmDt = (DateTime)Reader["IssFrmDt"];
                    tblLv.IssToDt = (DateTime)Reader["IssToDt"];
                    tblLv.Issday = (decimal)Reader["Issday"];
                    tblLv.IssRem = Reader["IssRem"].ToString();
                    tblLv.InDt = (DateTime)Reader["InDt"];
                }
                Reader.Close();
                ConnectionClose();
                return tblLv;
            }
            catch (Exception)
            {
                throw new Exception("Failed To Get tblLv");
            }
            finally
            {
                if (Connection.State == System.Data.ConnectionState.Open)
                {
                    ConnectionClose();
                }
            }
        }

        /// <summary>
        /// Lists one employee's tblLv rows for the current calendar year, latest start date first.
        /// </summary>
        public List<tblLv> GetAllLeaveByEmpId(string empId)
        {
            try
            {
                // A row qualifies if either its start or its end year equals the current year, so
                // a leave spanning the year boundary appears in both years' lists.
                Query = "SELECT * FROM tblLv "+
                    "WHERE EmpID=@empID AND (YEAR(ApFrmDt)=@lvYear OR YEAR(ApToDt)=@lvYear) ORDER BY ApFrmDt DESC";
                Command = new SqlCommand(Query, Connection);
                Command.Parameters.AddWithValue("@empID", empId);
                // The year is bound as four-digit text; SQL Server converts it to int when
                // comparing with YEAR(), and the value is taken from the application's clock at
                // call time.
                Command.Parameters.AddWithValue("@lvYear", DateTime.Today.ToString("yyyy", CultureInfo.InvariantCulture));
                ConnectionOpen();
                Reader = Command.ExecuteReader();
                // An employee with no matching rows gets an empty list, never null.
                List<tblLv> tblLvs = new List<tblLv>();
                while (Reader.Read())
                {
                    tblLv tblLv = new tblLv();
                    tblLv.ID = (decimal)Reader["ID"];
                    tblLv.EmpID = Reader["EmpID"].ToString();
                    tblLv.LvDt = (DateTime)Reader["LvDt"];
                    tblLv.ApFrmDt = (DateTime)Reader["ApFrmDt"];
                    tblLv.ApToDt = (DateTime)Reader["ApToDt"];
                    tblLv.ApDay = (decimal)Reader["ApDay"];
                    tblLv.LType = Reader["LType"].ToString();
                    tblLv.LRes = Reader["LRes"].ToString();
                    tblLv.IssBy = Reader["IssBy"].ToString();
                    tblLv.IssFrmDt = (DateTime)Reader["IssFrmDt"];
                    tblLv.IssToDt = (DateTime)Reader["IssToDt"];
                    tblLv.Issday = (decimal)Reader["Issday"];
                    tblLv.IssRem = Reader["IssRem"].ToString();
                    tblLv.InDt = (DateTime)Reader["InDt"];
                    tblLvs.Add(tblLv);
                }
                Reader.Close();
                ConnectionClose();
                return tblLvs;
            }
            catch (Exception)
            {
                throw new Exception("Failed To Get tblLv List");
            }
            finally
            {
                if (Connection.State == System.Data.ConnectionState.Open)
                {
                    ConnectionClose();
                }
            }
        }
        /// <summary>
        /// Reads the tblLvTtl row for one employee into a LeaveBalance; with no row the returned
        /// object holds default values, and a NULL in any numeric column makes its decimal cast
        /// fail, so the method throws.
        /// </summary>
        public LeaveBalance GetLeaveBalanceById(string empID)
        {
            try
            {
                Query = "SELECT * FROM tblLvTtl WHERE EmpID=@empID";
                Command = new SqlCommand(Query, Connection);
                Command.Parameters.AddWithValue("@empID", empID);
                // Opens and closes Connection directly instead of through the helpers, and the
                // finally block still closes it if an exception leaves it open.
                Connection.Open();
                Reader = Command.ExecuteReader();
                LeaveBalance leaveBalance = new LeaveBalance();
                while (Reader.Read())
                {
                    leaveBalance.EmpID = Reader["EmpID"].ToString();
                    leaveBalance.CL = (decimal)Reader["CL"];
                    leaveBalance.SL = (decimal)Reader["SL"];
                    leaveBalance.EL = (decimal)Reader["EL"];
                    leaveBalance.ML = (decimal)Reader["ML"];
                    leaveBalance.LWP = (decimal)Reader["LWP"];
                    leaveBalance.OL = (decimal)Reader["OL"];
                    leaveBalance.CLE = (decimal)Reader["CLE"];
                    leaveBalance.SLE = (decimal)Reader["SLE"];
                    leaveBalance.ELE = (decimal)Reader["ELE"];
                    leaveBalance.MLE = (decimal)Reader["MLE"];
                    leaveBalance.LWPE = (decimal)Reader["LWPE"];
                    leaveBalance.OLE = (decimal)Reader["OLE"];
                    leaveBalance.CLB = (decimal)Reader["CLB"];
                    leaveBalance.SLB = (decimal)Reader["SLB"];
                    leaveBalance.ELB = (decimal)Reader["ELB"];
                    leaveBalance.MLB = (decimal)Reader["MLB"];
                    leaveBalance.LWPB = (decimal)Reader["LWPB"];
                    leaveBalance.OLB = (decimal)Reader["OLB"];
                }
                Reader.Close();
                Connection.Close();
                return leaveBalance;
            }
            catch (Exception)
            {
                throw new Exception("Failed To Get tblLvTtl");
            }
            finally
            {
                if (Connection.State == System.Data.ConnectionState.Open)
                {
                    Connection.Close();
                }
            }
        }
        /// <summary>
        /// Reads the VwLvApp view, which pairs each leave row with employee details, sorted by
        /// Dept, then Sect, then SN.
        /// </summary>
        public List<VwLv> GetAllLeaveApp(string condition="")
        {
            try
            {
                // condition is placed verbatim between FROM and ORDER BY, so it must be empty or a
                // complete clause beginning with WHERE; the default empty string returns every row
                // of the view.
                Query = "SELECT * FROM VwLvApp "+condition+" ORDER BY Dept,Sect,SN";
                Command = new SqlCommand(Query, Connection);
                Connection.Open();
                Reader = Command.ExecuteReader();
                List<VwLv> vwLvs = new List<VwLv>();
                while (Reader.Read())
                {
                    VwLv vwLv = new VwLv();
                    vwLv.ID = (decimal)Reader["ID"];
                    vwLv.EmpID = Reader["EmpID"].ToString();
                    vwLv.LvDt = (DateTime)Reader["LvDt"];
                    vwLv.ApFrmDt = (DateTime)Reader["ApFrmDt"];
                    vwLv.ApToDt = (DateTime)Reader["ApToDt"];
                    vwLv.ApDay = (decimal)Reader["ApDay"];
                    vwLv.LType = Reader["LType"].ToString();
                    vwLv.LRes = Reader["LRes"].ToString();
                    vwLv.IssBy = Reader["IssBy"].ToString();
                    vwLv.IssFrmDt = (DateTime)Reader["IssFrmDt"];
                    vwLv.IssToDt = (DateTime)Reader["IssToDt"];
                    vwLv.Issday = (decimal)Reader["Issday"];
                    vwLv.IssRem = Reader["IssRem"].ToString();
                    vwLv.InDt = (DateTime)Reader["InDt"];
                    vwLv.EmpName = Reader["EmpName"].ToString();
                    vwLv.Desig = Reader["Desig"].ToString();
                    vwLv.CompName = Reader["CompName"].ToString();
                    vwLv.Dept = Reader["Dept"].ToString();
                    vwLv.Sect = Reader["Sect"].ToString();
                    vwLv.Flr = Reader["Flr"].ToString();
                    vwLv.SalSect = Reader["SalSect"].ToString();
                    vwLv.Line = Reader["Line"].ToString();
                    vwLv.SftName = Reader["SftName"].ToString();
                    vwLv.Sex = Reader["Sex"].ToString();
                    vwLv.Rlg = Reader["Rlg"].ToString();
                    vwLv.MobNo = Reader["MobNo"].ToString();
                    vwLv.EmgCont = Reader["EmgCont"].ToString();
                    vwLv.Mail = Reader["Mail"].ToString();
                    vwLv.BNa = Reader["BNa"].ToString();
                    vwLv.PreAdd = Reader["PreAdd"].ToString();
                    vwLv.ParAdd = Reader["ParAdd"].ToString();
                    vwLv.ParAddB = Reader["ParAddB"].ToString();
                    vwLv.PreAddB = Reader["PreAddB"].ToString();
                    vwLv.MSts = Reader["MSts"].ToString();
                    // JoinDt, JDB and DOB, like the leave dates above, are cast directly and must
                    // be non-NULL, otherwise the whole list load fails.
                    vwLv.JoinDt = (DateTime)Reader["JoinDt"];
                    vwLv.RlsYN = Reader["RlsYN"].ToString();
                    // RlsDt may be NULL; the as-cast then gives null and ?? substitutes
                    // DateTime.MinValue, so callers must read MinValue as no release date.
                    vwLv.RlsDt = Reader["RlsDt"] as DateTime? ?? default(DateTime);
                    vwLv.Salary = (decimal)Reader["Salary"];
                    vwLv.Basic = (decimal)Reader["Basic"];
                    vwLv.OTYN = Reader["OTYN"].ToString();
                    vwLv.ConfYN = Reader["ConfYN"].ToString();
                    // ConfDt gets the same NULL handling, so an unset confirmation date comes back
                    // as DateTime.MinValue.
                    vwLv.ConfDt = Reader["ConfDt"] as DateTime? ?? default(DateTime);
                    vwLv.TransYN = Reader["TransYN"].ToString();
                    vwLv.PaySrc = Reader["PaySrc"].ToString();
                    vwLv.Act = Reader["Act"].ToString();
                    vwLv.CardID = Reader["CardID"].ToString();
                    vwLv.Grade = Reader["Grade"].ToString();
                    vwLv.SN = (decimal)Reader["SN"];
                    vwLv.EmpType = Reader["EmpType"].ToString();
                    vwLv.AppType = Reader["AppType"].ToString();
                    vwLv.SalB = (decimal)Reader["SalB"];
                    vwLv.JDB = (DateTime)Reader["JDB"];
                    vwLv.DesigB = Reader["DesigB"].ToString();
                    vwLv.BShow = Reader["BShow"].ToString();
                    vwLv.BGMEAID = Reader["BGMEAID"].ToString();
                    vwLv.DOB = (DateTime)Reader["DOB"];
                    vwLv.Blood = Reader["Blood"].ToString();
                    vwLv.NID = Reader["NID"].ToString();
                    vwLv.LunYN = Reader["LunYN"].ToString();
                    vwLv.PFYN = Reader["PFYN"].ToString();
                    vwLv.TaxYN = Reader["TaxYN"].ToString();
                    vwLv.BAccNo = Reader["BAccNo"].ToString();
                    vwLv.BankNa = Reader["BankNa"].ToString();
                    vwLvs.Add(vwLv);
                }
                Reader.Close();
                Connection.Close();
                return vwLvs;
            }
            catch (Exception)
            {
                throw new Exception("Failed To Get VwLv List");
            }
            finally
            {
                if (Connection.State == System.Data.ConnectionState.Open)
                {
                    Connection.Close();
                }
            }
        }
        // Approve leave
        public int ApproveLeave(string selected)
        {
            try
            {
                // selected is a comma-separated ID list; null becomes empty and blank entries are
                // dropped. For "'12', '15'" the split gives "'12'" and " '15'", idList becomes
                // "@id0,@id1", and the loop below binds "12" and "15" after trimming spaces and
                // single quotes. With no IDs the IN list is empty, the statement fails and the
                // method throws.
                string[] ids = (selected ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                string idList = string.Join(",", ids.Select((id, i) => "@id" + i));

                // ApDay appears twice in the select list, so the eleventh inserted value is the
                // applied day count, not the application's Issday; the INSERT names no tblLv
                // columns, so this select must match tblLv's column order.
                Query = "INSERT INTO tblLv SELECT EmpID,LvDt,ApFrmDt,ApToDt,ApDay,LType,LRes,IssBy,IssFrmDt,IssToDt,ApDay,IssRem,InDt " +
                        "FROM tblLvApp WHERE ID IN ("+idList+")";
                Command = new SqlCommand(Query, Connection);
                for (int i = 0; i < ids.Length; i++)
                {
                    Command.Parameters.AddWithValue("@id" + i, ids[i].Trim(' ', '\''));
                }

                ConnectionOpen();
                int rows = Command.ExecuteNonQuery();
                ConnectionClose();

                // The copy and this update run as separate commands; the value returned is this
                // update's row count, one per application ID found in tblLvApp.
                Query = "UPDATE tblLvApp Set IssRem='Approved' WHERE ID IN ("+ idList + ")";
                // A fresh SqlCommand is needed because the parameter names are reused; the same
                // trimmed values are rebound so both statements act on the same IDs.
                Command = new SqlCommand(Query, Connection);
                for (int i = 0; i < ids.Length; i++)
                {
                    Command.Parameters.AddWithValue("@id" + i, ids[i].Trim(' ', '\''));
                }

                ConnectionOpen();
                rows = Command.ExecuteNonQuery();
                ConnectionClose();


                return rows;
            }
            catch (Exception)
            {
                throw new Exception("Failed To Save tblLv");
            }
            finally
            {
                ConnectionClose();
            }
        }
        // New Application Count On LvApp Table
        public int GetNewAppCount()
        {
            try
            {
                // Counts applications whose IssRem does not contain 'Approve'; rows with a NULL
                // IssRem fail the NOT LIKE test and are not counted, and with no rows COUNT
                // returns 0.
                Query = "SELECT ISNULL(COUNT(ID),0) AS Total FROM tblLvApp WHERE IssRem NOT LIKE '%Approve%'";
                Command = new SqlCommand(Query, Connection);
                ConnectionOpen();
                Reader = Command.ExecuteReader();
                int total = 0;
                while (Reader.Read())
                {
                    // The query yields a single row with an int column, so the loop runs once and
                    // the cast to int matches the column type.
                    total = (int)Reader["Total"];
                }
                ReaderClose();
                ConnectionClose();
                return total;
            }
            catch (Exception)
            {
                throw new Exception("Failed To Count New Application");
            }
            finally
            {
                ConnectionClose();
            }
        }
        
    }

}
