/*
 * Passes tblEmp reads to tblEmpGateway and turns the EmpToUser row count into an Alert, with no
 * exception handling anywhere.
 */
using System.Collections.Generic;
using MasterDetails.Gateway;
using MasterDetails.Models;

namespace MasterDetails.Manager
{
    public class tblEmpManager
    {
        tblEmpGateway tblEmpGateway;
        public tblEmpManager()
        {
            tblEmpGateway = new tblEmpGateway();
        }

        public Alert EmpToUser(string selected)
        {
            // selected is handed over as one string. A positive count gives success, and anything
            // else gives warning, while exceptions reach the caller.
            int result = tblEmpGateway.EmpToUser(selected);

            if (result > 0)
            {
                return new Alert("success", "Saved");
            }
            else
                return new Alert("warning", "Not Saved");
        }

        public tblEmp GettblEmpById(string empID)
        {
            return tblEmpGateway.GettblEmpById(empID);
        }
        /// <summary>
        /// condition is forwarded unchanged, and the gateway decides how to use it.
        /// </summary>
        public List<tblEmp> GetAlltblEmp(string condition = "")
        {
            return tblEmpGateway.GetAlltblEmp(condition);
        }

        
    }
}
