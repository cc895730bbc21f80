/*
 * Builds an attendance job card for one employee over a date range by running a fixed sequence of
 * database commands on the inherited Connection. It empties tblTempStr, seeds it with the
 * requested EmpID only if that ID exists in tblEmp, and runs ProcTempJob with the date range, a
 * report caption and the literal 'IND'. It then reads VwTempJobMin rows for that employee and
 * range into VwTempJobMin view models. Query, Command, Connection and Reader are shared base-class
 * state that each step overwrites, so the steps must run one after another and calls on one
 * instance must not overlap.
 */
using MasterDetails.ViewModels;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace MasterDetails.Gateway
{
    /// <summary>
    /// Attendance-report gateway; takes Query, Command, Connection, Reader and the
    /// ConnectionOpen/ConnectionClose helpers from Gateway.
    /// </summary>
    public class TblAttGateway : Gateway
    {
        /// <summary>
        /// Returns one VwTempJobMin per view row for empId with AttDt from fromDate to toDate; an
        /// unknown empId gives an empty list. The dates stay strings here and SQL Server converts
        /// them, so they must be in a format the server accepts.
        /// </summary>
        public List<VwTempJobMin> GetJobCard(string empId, string fromDate, string toDate)
        {
            try
            {
                // Emptying tblTempStr first means that after the insert below it holds only this
                // call's employee, whatever earlier calls left there.
                Query = "Truncate table tblTempStr";
                Command = new SqlCommand(Query, Connection);
                ConnectionOpen();
                Command.ExecuteNonQuery();
                ConnectionClose();

                // INSERT...SELECT copies the ID from tblEmp rather than inserting empId directly,
                // so an ID absent from tblEmp adds no row.
                Query = "insert into tblTempStr(EmpID) Select EmpID from tblEmp Where EmpID=@empId";
                Command = new SqlCommand(Query, Connection);
                Command.Parameters.AddWithValue("@empId", empId);
                ConnectionOpen();
                Command.ExecuteNonQuery();
                ConnectionClose();

                // Runs only after tblTempStr is seeded; the fourth argument is always the fixed
                // text 'IND'.
                Query = "Exec ProcTempJob @fromDate,@toDate,@rptStr,'IND'";
                Command = new SqlCommand(Query, Connection);
                Command.Parameters.AddWithValue("@fromDate", fromDate);
                Command.Parameters.AddWithValue("@toDate", toDate);
                // The caption embeds the raw date strings: fromDate "X" and toDate "Y" give "Job
                // Card Report From : X To : Y".
                Command.Parameters.AddWithValue("@rptStr", "Job Card Report From : " + fromDate + " To : " + toDate);
                ConnectionOpen();
                Command.ExecuteNonQuery();
                ConnectionClose();

                // The view is filtered again by employee and dates, so rows for other employees or
                // days never reach the list; BETWEEN includes both end dates.
                Query = "SELECT * FROM VwTempJobMin WHERE EmpID=@empId AND AttDt BETWEEN @fromDate AND @toDate";
                Command = new SqlCommand(Query, Connection);
                Command.Parameters.AddWithValue("@empId", empId);
                Command.Parameters.AddWithValue("@fromDate", fromDate);
                Command.Parameters.AddWithValue("@toDate", toDate);

                // Opened directly rather than through ConnectionOpen and kept open while the
                // reader is consumed; the finally block closes it if a read fails.
                Connection.Open();
                Reader = Command.ExecuteReader();

                // Each column is read by name and cast by unboxing, so a column's SQL type must
                // map to exactly the CLR type cast to, decimal to decimal and datetime to
                // DateTime.
                List<VwTempJobMin> jobs = new List<VwTempJobMin>();
                while (Reader.Read())
                {
                    VwTempJobMin job = new VwTempJobMin();
                    job.EmpID = Reader["EmpID"].ToString();
                    job.Dept = Reader["Dept"].ToString();
                    job.Sect = Reader["Sect"].ToString();
                    job.Desig = Reader["Desig"].ToString();
                    // A direct cast throws InvalidCastException on a NULL (DBNull) value and the
                    // catch below turns it into the generic failure, so every directly cast column
                    // must be non-null in every row.
                    job.AttDt = (DateTime)Reader["AttDt"];
                    job.TimeIn = (DateTime)Reader["TimeIn"];
                    job.TimeOut = (DateTime)Reader["TimeOut"];
                    job.Late = (DateTime)Reader["Late"];
                    job.SftName = Reader["SftName"].ToString();
                    job.SftType = Reader["SftType"].ToString();
                    job.DutyHr = (DateTime)Reader["DutyHr"];
                    job.WHr = (decimal)Reader["WHr"];
                    job.LHr = (decimal)Reader["LHr"];
                    job.OT = (DateTime)Reader["OT"];
                    job.OTHr = (decimal)Reader["OTHr"];
                    job.STS = Reader["STS"].ToString();
                    job.Remark = Reader["Remark"].ToString();
                    job.CompName = Reader["CompName"].ToString();
                    job.Line = Reader["Line"].ToString();
                    job.SalSect = Reader["SalSect"].ToString();
                    job.GS = (decimal)Reader["GS"];
                    job.Grade = Reader["Grade"].ToString();
                    job.EmpName = Reader["EmpName"].ToString();
                    job.DesigEmp = Reader["DesigEmp"].ToString();
                    job.CompNameEmp = Reader["CompNameEmp"].ToString();
                    job.DeptEmp = Reader["DeptEmp"].ToString();
                    job.SectEmp = Reader["SectEmp"].ToString();
                    job.LineEmp = Reader["LineEmp"].ToString();
                    job.SalSectEmp = Reader["SalSectEmp"].ToString();
                    job.SftNameEmp = Reader["SftNameEmp"].ToString();
                    job.JoinDt = (DateTime)Reader["JoinDt"];
                    job.RlsYN = Reader["RlsYN"].ToString();
                    // Only RlsDt tolerates NULL: the as-cast yields null for DBNull, and the
                    // coalesce stores DateTime.MinValue instead.
                    job.RlsDt = Reader["RlsDt"] as DateTime? ?? default(DateTime);
                    job.Salary = (decimal)Reader["Salary"];
                    job.OTYN = Reader["OTYN"].ToString();
                    job.PaySrc = Reader["PaySrc"].ToString();
                    job.Act = Reader["Act"].ToString();
                    job.CardIDEmp = Reader["CardIDEmp"].ToString();
                    job.GradeEmp = Reader["GradeEmp"].ToString();
                    job.SNEmp = (decimal)Reader["SNEmp"];
                    job.EmpType = Reader["EmpType"].ToString();
                    job.FrmDt = (DateTime)Reader["FrmDt"];
                    job.ToDt = (DateTime)Reader["ToDt"];
                    job.SN = (decimal)Reader["SN"];
                    job.JobStr = Reader["JobStr"].ToString();
                    job.TempComp = Reader["TempComp"].ToString();
                    job.TempCompAdd = Reader["TempCompAdd"].ToString();
                    job.TempDept = Reader["TempDept"].ToString();
                    job.TempSect = Reader["TempSect"].ToString();
                    job.TempSalSect = Reader["TempSalSect"].ToString();
                    job.TempDesig = Reader["TempDesig"].ToString();
                    job.TempGrade = Reader["TempGrade"].ToString();
                    job.TempLine = Reader["TempLine"].ToString();
                    job.TempSftName = Reader["TempSftName"].ToString();
                    job.ActYN = Reader["ActYN"].ToString();
                    job.TempGS = (decimal)Reader["TempGS"];
                    job.MD = (decimal)Reader["MD"];
                    job.WHD = (decimal)Reader["WHD"];
                    job.HD = (decimal)Reader["HD"];
                    job.WD = (decimal)Reader["WD"];
                    job.P = (decimal)Reader["P"];
                    job.A = (decimal)Reader["A"];
                    job.ANJ = (decimal)Reader["ANJ"];
                    job.ARls = (decimal)Reader["ARls"];
                    job.ATtl = (decimal)Reader["ATtl"];
                    job.L = (decimal)Reader["L"];
                    job.WHDPL = (decimal)Reader["WHDPL"];
                    job.HDPL = (decimal)Reader["HDPL"];
                    job.TtlP = (decimal)Reader["TtlP"];
                    job.GTtlP = (decimal)Reader["GTtlP"];
                    job.TtlLHr = (decimal)Reader["TtlLHr"];
                    job.TtlLHrStr = Reader["TtlLHrStr"].ToString();
                    job.TtlWHr = (decimal)Reader["TtlWHr"];
                    job.TtlWHrStr = Reader["TtlWHrStr"].ToString();
                    job.CL = (decimal)Reader["CL"];
                    job.SL = (decimal)Reader["SL"];
                    job.EL = (decimal)Reader["EL"];
                    job.ML = (decimal)Reader["ML"];
                    job.LWP = (decimal)Reader["LWP"];
                    job.OL = (decimal)Reader["OL"];
                    job.TtlLv = (decimal)Reader["TtlLv"];
                    job.TempOT = (decimal)Reader["TempOT"];
                    job.TempOTStr = Reader["TempOTStr"].ToString();
                    job.TempTtlOTStr = Reader["TempTtlOTStr"].ToString();
                    job.Rem = Reader["Rem"].ToString();
                    job.TempTtlOT = (decimal)Reader["TempTtlOT"];
                    job.LunHr = (DateTime)Reader["LunHr"];
                    jobs.Add(job);
                }
                // Closed explicitly on success; on failure the finally block takes care of the
                // connection.
                Reader.Close();
                Connection.Close();
                return jobs;
            }
            catch (Exception)
            {
                // A failure in any of the four steps ends here; callers see only this message, and
                // the original exception is not attached as InnerException.
                throw new Exception("Failed To Get VwTempJobMin List");
            }
            finally
            {
                // Checking State works wherever a failure happened: the success path has already
                // closed the connection, while a failure mid-read leaves it open.
                if (Connection.State == ConnectionState.Open)
                {
                    Connection.Close();
                }
            }
        }
    }
}
