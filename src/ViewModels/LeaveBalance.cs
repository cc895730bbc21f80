/*
 * Holds one employee's leave figures for six leave kinds, CL, SL, EL, ML, OL and LWP, each in
 * three decimal sets: the bare names, an E-suffixed set and a B-suffixed set.
 */
namespace MasterDetails.ViewModels
{
    public class LeaveBalance
    {
        //CL
        public string EmpID { get; set; }
        public decimal CL { get; set; }
        public decimal SL { get; set; }
        public decimal EL { get; set; }
        public decimal ML { get; set; }
        public decimal OL { get; set; }
        public decimal LWP { get; set; }

        /// <summary>
        /// The same six kinds again with an E suffix, in the same order.
        /// </summary>
        public decimal CLE { get; set; }
        public decimal SLE { get; set; }
        public decimal ELE { get; set; }
        public decimal MLE { get; set; }
        public decimal OLE { get; set; }
        public decimal LWPE { get; set; }

        /// <summary>
        /// The same six kinds with a B suffix; nothing in this type derives one set from another.
        /// </summary>
        public decimal CLB { get; set; }
        public decimal SLB { get; set; }
        public decimal ELB { get; set; }
        public decimal MLB { get; set; }
        public decimal OLB { get; set; }
        public decimal LWPB { get; set; }
    }
}
