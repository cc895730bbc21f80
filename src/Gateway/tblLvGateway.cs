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
    public class tblLvGateway : Gateway
    {
        public int Save(tblLv tblLv)
        {
            try
            {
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

                ConnectionOpen();
                int rows = Command.ExecuteNonQuery();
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
        public int ProcLeaveBalance(string empID, DateTime fromDate, DateTime toDate, string description)
        {
            try
            {
                Query = "EXEC ProcLvTtl @empID,@fromDate,@toDate,@description";
                Command = new SqlCommand(Query, Connection);
                Command.Parameters.AddWithValue("@empID", empID);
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

        public int Edit(tblLv tblLv)
        {
            try
            {
                Query = "UPDATE tblLv SET EmpID=@empID, LvDt=@lvDt, ApFrmDt=@apFrmDt, ApToDt=@apToDt, ApDay=@apDay, LType=@lType, "+
                    "LRes=@lRes, IssBy=@issBy, IssFrmDt=@issFrmDt, IssToDt=@issToDt, Issday=@issday, IssRem=@issRem, InDt=@inDt WHERE ID=@iD";
                Command = new SqlCommand(Query, Connection);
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
                if (Connection.State == System.Data.ConnectionState.Open)
                {
                    ConnectionClose();
                }
            }
        }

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

        public List<tblLv> GetAllLeaveByEmpId(string empId)
        {
            try
            {
                Query = "SELECT * FROM tblLv "+
                    "WHERE EmpID=@empID AND (YEAR(ApFrmDt)=@lvYear OR YEAR(ApToDt)=@lvYear) ORDER BY ApFrmDt DESC";
                Command = new SqlCommand(Query, Connection);
                Command.Parameters.AddWithValue("@empID", empId);
                Command.Parameters.AddWithValue("@lvYear", DateTime.Today.ToString("yyyy", CultureInfo.InvariantCulture));
                ConnectionOpen();
                Reader = Command.ExecuteReader();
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
        public LeaveBalance GetLeaveBalanceById(string empID)
        {
            try
            {
                Query = "SELECT * FROM tblLvTtl WHERE EmpID=@empID";
                Command = new SqlCommand(Query, Connection);
                Command.Parameters.AddWithValue("@empID", empID);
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
        public List<VwLv> GetAllLeaveApp(string condition="")
        {
            try
            {
                Query = "SELECT * FROM VwLvApp "+condition+" ORDER BY Dept,Sect,SN";
                Command = new SqlCommand(Query, Connection);
                Connection.Open();
                Reader = Command.ExecuteReader();
                List<VwLv> VwLvs = new List<VwLv>();
                while (Reader.Read())
                {
                    VwLv VwLv = new VwLv();
                    VwLv.ID = (decimal)Reader["ID"];
                    VwLv.EmpID = Reader["EmpID"].ToString();
                    VwLv.LvDt = (DateTime)Reader["LvDt"];
                    VwLv.ApFrmDt = (DateTime)Reader["ApFrmDt"];
                    VwLv.ApToDt = (DateTime)Reader["ApToDt"];
                    VwLv.ApDay = (decimal)Reader["ApDay"];
                    VwLv.LType = Reader["LType"].ToString();
                    VwLv.LRes = Reader["LRes"].ToString();
                    VwLv.IssBy = Reader["IssBy"].ToString();
                    VwLv.IssFrmDt = (DateTime)Reader["IssFrmDt"];
                    VwLv.IssToDt = (DateTime)Reader["IssToDt"];
                    VwLv.Issday = (decimal)Reader["Issday"];
                    VwLv.IssRem = Reader["IssRem"].ToString();
                    VwLv.InDt = (DateTime)Reader["InDt"];
                    VwLv.EmpName = Reader["EmpName"].ToString();
                    VwLv.Desig = Reader["Desig"].ToString();
                    VwLv.CompName = Reader["CompName"].ToString();
                    VwLv.Dept = Reader["Dept"].ToString();
                    VwLv.Sect = Reader["Sect"].ToString();
                    VwLv.Flr = Reader["Flr"].ToString();
                    VwLv.SalSect = Reader["SalSect"].ToString();
                    VwLv.Line = Reader["Line"].ToString();
                    VwLv.SftName = Reader["SftName"].ToString();
                    VwLv.Sex = Reader["Sex"].ToString();
                    VwLv.Rlg = Reader["Rlg"].ToString();
                    VwLv.MobNo = Reader["MobNo"].ToString();
                    VwLv.EmgCont = Reader["EmgCont"].ToString();
                    VwLv.Mail = Reader["Mail"].ToString();
                    VwLv.BNa = Reader["BNa"].ToString();
                    VwLv.PreAdd = Reader["PreAdd"].ToString();
                    VwLv.ParAdd = Reader["ParAdd"].ToString();
                    VwLv.ParAddB = Reader["ParAddB"].ToString();
                    VwLv.PreAddB = Reader["PreAddB"].ToString();
                    VwLv.MSts = Reader["MSts"].ToString();
                    VwLv.JoinDt = (DateTime)Reader["JoinDt"];
                    VwLv.RlsYN = Reader["RlsYN"].ToString();
                    VwLv.RlsDt = Reader["RlsDt"] as DateTime? ?? default(DateTime);
                    VwLv.Salary = (decimal)Reader["Salary"];
                    VwLv.Basic = (decimal)Reader["Basic"];
                    VwLv.OTYN = Reader["OTYN"].ToString();
                    VwLv.ConfYN = Reader["ConfYN"].ToString();
                    VwLv.ConfDt = Reader["ConfDt"] as DateTime? ?? default(DateTime);
                    VwLv.TransYN = Reader["TransYN"].ToString();
                    VwLv.PaySrc = Reader["PaySrc"].ToString();
                    VwLv.Act = Reader["Act"].ToString();
                    VwLv.CardID = Reader["CardID"].ToString();
                    VwLv.Grade = Reader["Grade"].ToString();
                    VwLv.SN = (decimal)Reader["SN"];
                    VwLv.EmpType = Reader["EmpType"].ToString();
                    VwLv.AppType = Reader["AppType"].ToString();
                    VwLv.SalB = (decimal)Reader["SalB"];
                    VwLv.JDB = (DateTime)Reader["JDB"];
                    VwLv.DesigB = Reader["DesigB"].ToString();
                    VwLv.BShow = Reader["BShow"].ToString();
                    VwLv.BGMEAID = Reader["BGMEAID"].ToString();
                    VwLv.DOB = (DateTime)Reader["DOB"];
                    VwLv.Blood = Reader["Blood"].ToString();
                    VwLv.NID = Reader["NID"].ToString();
                    VwLv.LunYN = Reader["LunYN"].ToString();
                    VwLv.PFYN = Reader["PFYN"].ToString();
                    VwLv.TaxYN = Reader["TaxYN"].ToString();
                    VwLv.BAccNo = Reader["BAccNo"].ToString();
                    VwLv.BankNa = Reader["BankNa"].ToString();
                    VwLvs.Add(VwLv);
                }
                Reader.Close();
                Connection.Close();
                return VwLvs;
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
                string[] ids = (selected ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                string idList = string.Join(",", ids.Select((id, i) => "@id" + i));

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

                Query = "UPDATE tblLvApp Set IssRem='Approved' WHERE ID IN ("+ idList + ")";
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
                Query = "SELECT ISNULL(COUNT(ID),0) AS Total FROM tblLvApp WHERE IssRem NOT LIKE '%Approve%'";
                Command = new SqlCommand(Query, Connection);
                ConnectionOpen();
                Reader = Command.ExecuteReader();
                int total = 0;
                while (Reader.Read())
                {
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
