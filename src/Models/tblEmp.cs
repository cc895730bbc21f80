/*
 * Plain data holder with settable properties and no behavior, grouped into blocks by blank lines.
 * Most fields are strings. The DateTime and decimal fields are value types, so an unset date holds
 * DateTime.MinValue and an unset amount holds 0 rather than null.
 */
using System;

namespace MasterDetails.Models
{
    public class tblEmp
    {
        /// <summary>
        /// EmpID is a string, matching the string empID parameters that tblEmpManager passes to its
        /// gateway.
        /// </summary>
        public string EmpID { get; set; }
        public string EmpName { get; set; }
        public string Desig { get; set; }
        public string CompName { get; set; }
        public string Dept { get; set; }
        public string Sect { get; set; }
        public string Flr { get; set; }
        public string Line { get; set; }
        public string SalSect { get; set; }
        public string SftName { get; set; }


        public string Sex { get; set; }
        /// <summary>
        /// Non-nullable, so an object built without setting this still carries DateTime.MinValue.
        /// </summary>
        public DateTime DOB { get; set; }
        public string Rlg { get; set; }
        public string Blood { get; set; }
        public string MobNo { get; set; }
        public string EmgCont { get; set; }
        public string Mail { get; set; }


        public string BNa { get; set; }
        public string FNa { get; set; }
        public string MNa { get; set; }
        public string SNa { get; set; }
        public string FNaB { get; set; }
        public string MNaB { get; set; }
        public string SNaB { get; set; }
        public string ParAdd { get; set; }
        public string PreAdd { get; set; }
        public string ParAddB { get; set; }
        public string PreAddB { get; set; }
        public string MSts { get; set; }
        public string NID { get; set; }
        public string BCNo { get; set; }
        public string PPNo { get; set; }
        public string DLNo { get; set; }
        public string BodySign { get; set; }


        public DateTime JoinDt { get; set; }
        public string RlsYN { get; set; }
        /// <summary>
        /// Like the other DateTime members this cannot be null, so an object built without setting
        /// it holds DateTime.MinValue.
        /// </summary>
        public DateTime RlsDt { get; set; }
        public decimal Salary { get; set; }
        public decimal Basic { get; set; }
        public string OTYN { get; set; }
        public string LunYN { get; set; }
        public string ConfYN { get; set; }
        public DateTime ConfDt { get; set; }
        public string TransYN { get; set; }
        public string PaySrc { get; set; }
        public string Act { get; set; }
        public string CardID { get; set; }
        /// <summary>
        /// String and string are the same type, so Grade behaves like the other text fields.
        /// </summary>
        public String Grade { get; set; }
        /// <summary>
        /// SN is a decimal, unlike the string identifiers around it.
        /// </summary>
        public decimal SN { get; set; }
        public string EmpType { get; set; }
        public string AppType { get; set; }
        public string HEdu { get; set; }
        public string PFYN { get; set; }
        public string TaxYN { get; set; }
        public decimal SalB { get; set; }
        public DateTime JDB { get; set; }
        public string DesigB { get; set; }
        public string BShow { get; set; }
        public string BankNa { get; set; }
        public string BAccNo { get; set; }
        public string BGMEAID { get; set; }
    }
}
