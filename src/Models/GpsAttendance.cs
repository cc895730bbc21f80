/*
 * Holds one location post from an employee: who posted it and when, the coordinates as strings,
 * location text and details, plus the IME value, mobile number and device info.
 */
using System;

namespace MasterDetails.Models
{
   public class GpsAttendance
    {
        public decimal PostId { get; set; }
        public string EmpID { get; set; }
        /// <summary>
        /// The date and the time are kept in two separate DateTime properties.
        /// </summary>
        public DateTime PostDate { get; set; }
        public DateTime PostTime { get; set; }
        public string Latitude { get; set; }
        public string Longitude { get; set; }
        public string GpsLocation { get; set; }
        public string Details { get; set; }

        public string IME { get; set; }
        public string MobileNo { get; set; }
        public string DeviceInfo { get; set; }
    }
}
