/*
 * Converts GpsAttendanceGateway row counts into Alert results for save, edit, delete and
 * ProcessGPS, and forwards reads unchanged. Every write is wrapped in try/catch, so a failing
 * gateway yields a danger Alert rather than an exception. The two read methods let exceptions
 * reach the caller.
 */
using System;
using System.Collections.Generic;
using MasterDetails.Gateway;
using MasterDetails.Models;

namespace MasterDetails.Manager
{
    public class GpsAttendanceManager
    {
        /// <summary>
        /// Built in the constructor. All methods go through this one gateway.
        /// </summary>
        GpsAttendanceGateway gpsAttendanceGateway;
        public GpsAttendanceManager()
        {
            gpsAttendanceGateway = new GpsAttendanceGateway();
        }
        public Alert Save(GpsAttendance gpsAttendance)
        {
            try
            {
                int result = gpsAttendanceGateway.Save(gpsAttendance);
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
        public Alert Edit(GpsAttendance gpsAttendance)
        {
            try
            {
                int result = gpsAttendanceGateway.Edit(gpsAttendance);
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
        /// Takes an int key named postId and passes it straight to the gateway's Delete.
        /// </summary>
        public Alert Delete(int postId)
        {
            try
            {
                int result = gpsAttendanceGateway.Delete(postId);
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
        /// Hands empID and attDt to the gateway. The positive-count test decides success the same
        /// way as in the other writes.
        /// </summary>
        public Alert ProcessGPS(string empID,DateTime attDt)
        {
            try
            {
                int result = gpsAttendanceGateway.ProcessGPS(empID,attDt);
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
        /// No catch here, so gateway errors propagate to the caller.
        /// </summary>
        public List<GpsAttendance> GetAllGpsAttendance()
        {
            return gpsAttendanceGateway.GetAllGpsAttendance();
        }

        public GpsAttendance GetGpsAttendanceById(int postId)
        {
            return gpsAttendanceGateway.GetGpsAttendanceById(postId);
        }
    }
}
