/*
 * Wraps tblLvGateway for tblLv records. Save, edit, delete and ApproveLeave turn a row count into
 * a success or warning Alert and any exception into a danger Alert. ProcLeaveBalance reports
 * success whenever the gateway call returns without throwing, because it checks no count. The read
 * methods and GetNewAppCount forward gateway results and let exceptions propagate.
 */
using System;
using System.Collections.Generic;
using MasterDetails.Gateway;
using MasterDetails.Models;
using MasterDetails.ViewModels;

namespace MasterDetails.Manager
{
    public class tblLvManager
    {
        tblLvGateway tblLvGateway;
        public tblLvManager()
        {
            tblLvGateway = new tblLvGateway();
        }
        public Alert Save(tblLv tblLv)
        {
            try
            {
                int result = tblLvGateway.Save(tblLv);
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
        public Alert Edit(tblLv tblLv)
        {
            try
            {
                int result = tblLvGateway.Edit(tblLv);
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

        /// <summary>
        /// Takes an int while tblLv.ID is a decimal, so callers convert the key.
        /// </summary>
        public Alert Delete(int iD)
        {
            try
            {
                int result = tblLvGateway.Delete(iD);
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

        /// <summary>
        /// Filters by the empId string and returns whatever list the gateway builds.
        /// </summary>
        public List<tblLv> GetAllLeaveByEmpId(string empId)
        {
            return tblLvGateway.GetAllLeaveByEmpId(empId);
        }

        public tblLv GettblLvById(int iD)
        {
            return tblLvGateway.GettblLvById(iD);
        }

        public Alert ProcLeaveBalance(string empID, DateTime fromDate, DateTime toDate, string description)
        {   
            try
            {
                // Any value the gateway returns is discarded. Only an exception changes the
                // outcome.
                tblLvGateway.ProcLeaveBalance(empID, fromDate, toDate, description);
                return new Alert("success", "Processed");
            }
            catch (Exception ex)
            {
                return new Alert("danger", "Delete Failed");
            }
        }

        public LeaveBalance GetLeaveBalanceById(string empID)
        {
            return tblLvGateway.GetLeaveBalanceById(empID);
        }

        /// <summary>
        /// condition is passed through to the gateway. The result uses the VwLv view model rather
        /// than tblLv.
        /// </summary>
        public List<VwLv> GetAllLeaveApp(string condition = "")
        {
            return tblLvGateway.GetAllLeaveApp(condition);
        }

        public Alert ApproveLeave(string selected)
        {
            try
            {
                // selected is one string handed to the gateway. Any positive count is reported as
                // Approved.
                int result = tblLvGateway.ApproveLeave(selected);
                if (result > 0)
                {
                    return new Alert("success", "Approved");
                }
                return new Alert("warning", "Not Approved");

            }
            catch (Exception ex)
            {
                return new Alert("danger", "Approve Failed");
            }
        }

        /// <summary>
        /// Returns the gateway's count directly, with no Alert and no catch.
        /// </summary>
        public int GetNewAppCount()
        {
            return tblLvGateway.GetNewAppCount();
        }
    }
}
