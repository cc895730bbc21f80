/*
 * Settable-property data holder for one tblLv row. Its DateTime fields cannot be null and default
 * to DateTime.MinValue.
 */
using System;

namespace MasterDetails.Models
{
    public class tblLv
    {
        /// <summary>
        /// ID is a decimal, while tblLvManager's Delete and GettblLvById take an int.
        /// </summary>
        public decimal ID { get; set; }
        public string EmpID { get; set; }
        public DateTime LvDt { get; set; }
        public DateTime ApFrmDt { get; set; }
        public DateTime ApToDt { get; set; }
        public decimal ApDay { get; set; }
        public string LType { get; set; }
        public string LRes { get; set; }
        public string IssBy { get; set; }
        public DateTime IssFrmDt { get; set; }
        public DateTime IssToDt { get; set; }
        public decimal Issday { get; set; }
        public string IssRem { get; set; }
        public DateTime InDt { get; set; }
    }
}
