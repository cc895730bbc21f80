/*
 * Forwards a job card request for one empId and a date range given as strings to TblAttGateway,
 * and returns the VwTempJobMin rows it produces without catching errors.
 */
using System.Collections.Generic;
using MasterDetails.Gateway;
using MasterDetails.ViewModels;

namespace MasterDetails.Manager
{
    public class TblAttManager
    {
        TblAttGateway tblAttGateway;
        public TblAttManager()
        {
            tblAttGateway = new TblAttGateway();
        }

        public List<VwTempJobMin>GetJobCard(string empId, string fromDate, string toDate)
        {
            return tblAttGateway.GetJobCard(empId, fromDate, toDate);
        }
    }
}
