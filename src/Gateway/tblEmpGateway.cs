/*
 * Reads employee master rows from tblEmp into tblEmp model objects and copies selected employees
 * into LogInUser. Both read methods map the same set of columns by name: one returns a single
 * employee for an ID, and the other returns a list for an optional caller-supplied clause, sorted
 * by Dept, Sect and SN. EmpToUser turns a comma-separated ID string into one SQL parameter per ID
 * and inserts one LogInUser row per matching employee. All three methods reuse the Query, Command,
 * Connection and Reader members inherited from Gateway, so calls on one instance must not overlap.
 */
using MasterDetails.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace MasterDetails.Gateway
{
    /// <summary>
    /// Employee gateway over tblEmp, sharing Query, Command, Connection and Reader from Gateway.
    /// </summary>
    public class tblEmpGateway : Gateway
    {
        /// <summary>
        /// Returns a tblEmp for empID. If no row matches, the result is a new tblEmp with default
        /// property values rather than null; if several rows match, the loop overwrites the same
        /// object and the last row read wins.
        /// </summary>
        public tblEmp GettblEmpById(string empID)
        {
            try
            {
                Query = "SELECT * FROM tblEmp WHERE EmpID=@empID";
                Command = new SqlCommand(Query, Connection);
                Command.Parameters.AddWithValue("@empID", empID);

                Connection.Open();
                Reader = Command.ExecuteReader();

                // Created before the loop so that a lookup with no rows still returns an object.
                tblEmp employee = new tblEmp();
                while (Reader.Read())
                {
                    employee.EmpID = Reader["EmpID"].ToString();
                    employee.EmpName = Reader["EmpName"].ToString();
                    employee.Desig = Reader["Desig"].ToString();
                    employee.CompName = Reader["CompName"].ToString();
                    employee.Dept = Reader["Dept"].ToString();
                    employee.Sect = Reader["Sect"].ToString();
                    employee.Flr = Reader["Flr"].ToString();
                    employee.Line = Reader["Line"].ToString();
                    employee.SalSect = Reader["SalSect"].ToString();
                    employee.SftName = Reader["SftName"].ToString();
                    employee.Sex = Reader["Sex"].ToString();
                    // DOB, JoinDt and JDB are cast directly and throw on NULL, which the catch
                    // turns into the generic failure; RlsDt and ConfDt instead fall back to
                    // DateTime.MinValue.
                    employee.DOB = (DateTime)Reader["DOB"];
                    employee.Rlg = Reader["Rlg"].ToString();
                    employee.Blood = Reader["Blood"].ToString();
                    employee.MobNo = Reader["MobNo"].ToString();
                    employee.EmgCont = Reader["EmgCont"].ToString();
                    employee.Mail = Reader["Mail"].ToString();
                    employee.BNa = Reader["BNa"].ToString();
                    employee.FNa = Reader["FNa"].ToString();
                    employee.MNa = Reader["MNa"].ToString();
                    employee.SNa = Reader["SNa"].ToString();
                    employee.FNaB = Reader["FNaB"].ToString();
                    employee.MNaB = Reader["MNaB"].ToString();
                    employee.SNaB = Reader["SNaB"].ToString();
                    employee.ParAdd = Reader["ParAdd"].ToString();
                    employee.PreAdd = Reader["PreAdd"].ToString();
                    employee.ParAddB = Reader["ParAddB"].ToString();
                    employee.PreAddB = Reader["PreAddB"].ToString();
                    employee.MSts = Reader["MSts"].ToString();
                    employee.NID = Reader["NID"].ToString();
                    employee.BCNo = Reader["BCNo"].ToString();
                    employee.PPNo = Reader["PPNo"].ToString();
                    employee.DLNo = Reader["DLNo"].ToString();
                    employee.BodySign = Reader["BodySign"].ToString();
                    employee.JoinDt = (DateTime)Reader["JoinDt"];
                    employee.RlsYN = Reader["RlsYN"].ToString();
                    employee.RlsDt = Reader["RlsDt"] as DateTime? ?? default(DateTime);
                    // Numeric columns are unboxed to decimal, so they must be SQL decimal, numeric
                    // or money types; an int column would throw InvalidCastException.
                    employee.Salary = (decimal)Reader["Salary"];
                    employee.Basic = (decimal)Reader["Basic"];
                    employee.OTYN = Reader["OTYN"].ToString();
                    employee.LunYN = Reader["LunYN"].ToString();
                    employee.ConfYN = Reader["ConfYN"].ToString();
                    employee.ConfDt = Reader["ConfDt"] as DateTime? ?? default(DateTime);
                    employee.TransYN = Reader["TransYN"].ToString();
                    employee.PaySrc = Reader["PaySrc"].ToString();
                    employee.Act = Reader["Act"].ToString();
                    employee.CardID = Reader["CardID"].ToString();
                    employee.Grade = Reader["Grade"].ToString();
                    employee.SN = (decimal)Reader["SN"];
                    employee.EmpType = Reader["EmpType"].ToString();
                    employee.AppType = Reader["AppType"].ToString();
                    employee.HEdu = Reader["HEdu"].ToString();
                    employee.PFYN = Reader["PFYN"].ToString();
                    employee.TaxYN = Reader["TaxYN"].ToString();
                    employee.SalB = (decimal)Reader["SalB"];
                    employee.JDB = (DateTime)Reader["JDB"];
                    employee.DesigB = Reader["DesigB"].ToString();
                    employee.BShow = Reader["BShow"].ToString();
                    employee.BankNa = Reader["BankNa"].ToString();
                    employee.BAccNo = Reader["BAccNo"].ToString();
                    employee.BGMEAID = Reader["BGMEAID"].ToString();
                }
                Reader.Close();
                Connection.Close();
                return employee;
            }
            catch (Exception)
            {
                // Callers receive only this message; the original exception is not kept as
                // InnerException.
                throw new Exception("Failed To Get tblEmp");
            }
            finally
            {
                // Covers failures between Open and the normal Close, which would otherwise leave
                // the connection open.
                if (Connection.State == ConnectionState.Open)
                {
                    Connection.Close();
                }
            }
        }
        /// <summary>
        /// With the default empty condition, every tblEmp row is returned; a condition matching
        /// nothing gives an empty list, not an exception.
        /// </summary>
        public List<tblEmp> GetAlltblEmp(string condition="")
        {
            try
            {
                // condition is inserted as raw SQL text between the table name and ORDER BY, so it
                // must be a complete clause with its own keyword: "WHERE Sect='S1'" gives SELECT *
                // FROM tblEmp WHERE Sect='S1' ORDER BY Dept,Sect,SN.
                Query = "SELECT * FROM tblEmp "+condition+" ORDER BY Dept,Sect,SN";
                Command = new SqlCommand(Query, Connection);

                Connection.Open();
                Reader = Command.ExecuteReader();

                // Each row becomes a new tblEmp, mapped the same way as in GettblEmpById, so a
                // column change has to be made in both methods.
                List<tblEmp> employee =new List<tblEmp>();
                while (Reader.Read())
                {
                    tblEmp emp = new tblEmp();
                    emp.EmpID = Reader["EmpID"].ToString();
                    emp.EmpName = Reader["EmpName"].ToString();
                    emp.Desig = Reader["Desig"].ToString();
                    emp.CompName = Reader["CompName"].ToString();
                    emp.Dept = Reader["Dept"].ToString();
                    emp.Sect = Reader["Sect"].ToString();
                    emp.Flr = Reader["Flr"].ToString();
                    emp.Line = Reader["Line"].ToString();
                    emp.SalSect = Reader["SalSect"].ToString();
                    emp.SftName = Reader["SftName"].ToString();
                    emp.Sex = Reader["Sex"].ToString();
                    emp.DOB = (DateTime)Reader["DOB"];
                    emp.Rlg = Reader["Rlg"].ToString();
                    emp.Blood = Reader["Blood"].ToString();
                    emp.MobNo = Reader["MobNo"].ToString();
                    emp.EmgCont = Reader["EmgCont"].ToString();
                    emp.Mail = Reader["Mail"].ToString();
                    emp.BNa = Reader["BNa"].ToString();
                    emp.FNa = Reader["FNa"].ToString();
                    emp.MNa = Reader["MNa"].ToString();
                    emp.SNa = Reader["SNa"].ToString();
                    emp.FNaB = Reader["FNaB"].ToString();
                    emp.MNaB = Reader["MNaB"].ToString();
                    emp.SNaB = Reader["SNaB"].ToString();
                    emp.ParAdd = Reader["ParAdd"].ToString();
                    emp.PreAdd = Reader["PreAdd"].ToString();
                    emp.ParAddB = Reader["ParAddB"].ToString();
                    emp.PreAddB = Reader["PreAddB"].ToString();
                    emp.MSts = Reader["MSts"].ToString();
                    emp.NID = Reader["NID"].ToString();
                    emp.BCNo = Reader["BCNo"].ToString();
                    emp.PPNo = Reader["PPNo"].ToString();
                    emp.DLNo = Reader["DLNo"].ToString();
                    emp.BodySign = Reader["BodySign"].ToString();
                    emp.JoinDt = (DateTime)Reader["JoinDt"];
                    emp.RlsYN = Reader["RlsYN"].ToString();
                    // As in the single lookup, a NULL RlsDt or ConfDt becomes DateTime.MinValue,
                    // while the other date and decimal columns must be non-null.
                    emp.RlsDt = Reader["RlsDt"] as DateTime? ?? default(DateTime);
                    emp.Salary = (decimal)Reader["Salary"];
                    emp.Basic = (decimal)Reader["Basic"];
                    emp.OTYN = Reader["OTYN"].ToString();
                    emp.LunYN = Reader["LunYN"].ToString();
                    emp.ConfYN = Reader["ConfYN"].ToString();
                    emp.ConfDt = Reader["ConfDt"] as DateTime? ?? default(DateTime);
                    emp.TransYN = Reader["TransYN"].ToString();
                    emp.PaySrc = Reader["PaySrc"].ToString();
                    emp.Act = Reader["Act"].ToString();
                    emp.CardID = Reader["CardID"].ToString();
                    emp.Grade = Reader["Grade"].ToString();
                    emp.SN = (decimal)Reader["SN"];
                    emp.EmpType = Reader["EmpType"].ToString();
                    emp.AppType = Reader["AppType"].ToString();
                    emp.HEdu = Reader["HEdu"].ToString();
                    emp.PFYN = Reader["PFYN"].ToString();
                    emp.TaxYN = Reader["TaxYN"].ToString();
                    emp.SalB = (decimal)Reader["SalB"];
                    emp.JDB = (DateTime)Reader["JDB"];
                    emp.DesigB = Reader["DesigB"].ToString();
                    emp.BShow = Reader["BShow"].ToString();
                    emp.BankNa = Reader["BankNa"].ToString();
                    emp.BAccNo = Reader["BAccNo"].ToString();
                    emp.BGMEAID = Reader["BGMEAID"].ToString();
                    // List order follows the ORDER BY: grouped by Dept, then Sect, then ascending
                    // SN.
                    employee.Add(emp);
                }
                Reader.Close();
                Connection.Close();
                return employee;
            }
            catch (Exception)
            {
                // Only exceptions reach here, from opening, querying or casting; the original
                // error is not attached.
                throw new Exception("Failed To Get tblEmp List");
            }
            finally
            {
                if (Connection.State == ConnectionState.Open)
                {
                    Connection.Close();
                }
            }
        }

        /// <summary>
        /// Returns the number of LogInUser rows inserted, one per distinct matching employee, so
        /// IDs absent from tblEmp and repeated IDs add nothing. Unlike the read methods it has no
        /// catch, so database errors reach the caller unchanged.
        /// </summary>
        public int EmpToUser(string selected)
        {
            // Null is treated as an empty string, and RemoveEmptyEntries drops blanks from doubled
            // or trailing commas: "'E1',,'E2'," yields two entries.
            string[] ids = (selected ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            List<string> paramNames = new List<string>();
            // One placeholder per ID (@id0, @id1, ...) lets each value travel as its own
            // parameter; at least one ID is needed for the IN list to have members.
            for (int k = 0; k < ids.Length; k++)
            {
                paramNames.Add("@id" + k);
            }
            // The SELECT fills LogInUser by position: EmpID, the literal '123', EmpName, the
            // literal 'User', then Mail, so LogInUser's column count and order must match these
            // five values.
            Query = "INSERT INTO LogInUser SELECT EmpID,'123',EmpName,'User',Mail from tblEmp WHERE EmpID IN (" + string.Join(",", paramNames) + ")";
            Command = new SqlCommand(Query, Connection);
            for (int k = 0; k < ids.Length; k++)
            {
                // Whitespace is trimmed before quotes, so " 'E2' " becomes 'E2' and then E2;
                // placeholder k and ID k stay paired by index.
                Command.Parameters.AddWithValue(paramNames[k], ids[k].Trim().Trim('\''));
            }

            try
            {
                Connection.Open();
                // For "'E1','E2'" with both IDs present in tblEmp, this is 2.
                int rows = Command.ExecuteNonQuery();
                Connection.Close();
                return rows;
            }
            finally
            {
                // Runs on success and on failure; on the success path the connection is already
                // closed, and closing a closed SqlConnection has no further effect.
                Connection.Close();
            }
        }
    }
}
