/*
 * Puts one record with Ap and Iss date ranges, day counts, type and remarks together with the
 * employee's personal, job, pay and bank fields in a single flat object. The type has only
 * properties, so whatever fills it must set every field it needs. Any field left unset keeps its
 * default.
 */
using System;

namespace MasterDetails.ViewModels
{
    public class VwLv
    {
        //Lv
        public decimal ID { get; set; }
        public string EmpID { get; set; }
        /// <summary>
        /// All dates are non-nullable DateTime, so a date that is never set reads as
        /// DateTime.MinValue, not null.
        /// </summary>
        public DateTime LvDt { get; set; }
        public DateTime ApFrmDt { get; set; }
        public DateTime ApToDt { get; set; }

        /// <summary>
        /// ApDay and Issday are decimals and can hold fractional day counts; nothing here checks
        /// them against their date ranges.
        /// </summary>
        public decimal ApDay { get; set; }
        public string LType { get; set; }
        public string LRes { get; set; }
        public string IssBy { get; set; }
        public DateTime IssFrmDt { get; set; }
        public DateTime IssToDt { get; set; }
        public decimal Issday { get; set; }
        public string IssRem { get; set; }
        public DateTime InDt { get; set; }
       
        //EMP
        public string EmpName { get; set; }
        public string Desig { get; set; }
        public string CompName { get; set; }
        public string Dept { get; set; }
        public string Sect { get; set; }
        public string Flr { get; set; }
        public string SalSect { get; set; }
        public string Line { get; set; }
        public string SftName { get; set; }
        public string Sex { get; set; }
        public string Rlg { get; set; }
        public string MobNo { get; set; }
        public string EmgCont { get; set; }
        public string Mail { get; set; }
        public string BNa { get; set; }
        public string PreAdd { get; set; }
        public string ParAdd { get; set; }
        /// <summary>
        /// ParAddB and PreAddB mirror ParAdd and PreAdd, but are declared in the opposite order.
        /// </summary>
        public string ParAddB { get; set; }
        public string PreAddB { get; set; }
        public string MSts { get; set; }
        public DateTime JoinDt { get; set; }
        /// <summary>
        /// Flags such as RlsYN, OTYN, ConfYN and TransYN are strings rather than bool, so this type
        /// does not limit their values.
        /// </summary>
        public string RlsYN { get; set; }
        /// <summary>
        /// RlsDt and ConfDt have no empty state, so when the matching flag is unset they still hold
        /// a value, DateTime.MinValue by default.
        /// </summary>
        public DateTime RlsDt { get; set; }
        public decimal Salary { get; set; }
        public decimal Basic { get; set; }
        public string OTYN { get; set; }
        public string ConfYN { get; set; }
        public DateTime ConfDt { get; set; }
        public string TransYN { get; set; }
        public string PaySrc { get; set; }
        public string Act { get; set; }
        public string CardID { get; set; }
        public string Grade { get; set; }
        public decimal SN { get; set; }
        public string EmpType { get; set; }
        public string AppType { get; set; }
        /// <summary>
        /// SalB, JDB and DesigB repeat Salary, JoinDt and Desig under B-suffixed names with the
        /// same types, and are kept separately.
        /// </summary>
        public decimal SalB { get; set; }
        public DateTime JDB { get; set; }
        public string DesigB { get; set; }
        public string BShow { get; set; }
        public string BGMEAID { get; set; }
        public DateTime DOB { get; set; }
        public string Blood { get; set; }
        public string NID { get; set; }
        public string LunYN { get; set; }
        public string PFYN { get; set; }
        public string TaxYN { get; set; }
        public string BAccNo { get; set; }
        public string BankNa { get; set; }
    }
}
