/*
 * Gathers one employee's figures into a single flat row: attendance times and hours, employee
 * details, a shift date range, a set of Temp-prefixed fields, Min day counts, leave counts and
 * overtime totals. The type only holds values. Every total and its string form has to be filled in
 * by the code that builds it.
 */
using System;

namespace MasterDetails.ViewModels
{
    public class VwTempJobMin
    {
        //Att
        public string EmpID { get; set; }
        public string Dept { get; set; }
        public string Sect { get; set; }
        public string Desig { get; set; }
        public DateTime AttDt { get; set; }
        public DateTime TimeIn { get; set; }
        public DateTime TimeOut { get; set; }
        public DateTime Late { get; set; }
        public string SftName { get; set; }
        public string SftType { get; set; }
        public DateTime DutyHr { get; set; }
        public decimal WHr { get; set; }
        public decimal LHr { get; set; }
        /// <summary>
        /// OT is a DateTime and OTHr a decimal, and the type does not keep the two in step.
        /// </summary>
        public DateTime OT { get; set; }
        public decimal OTHr { get; set; }
        public string STS { get; set; }
        public string Remark { get; set; }

        //Emp
        public string CompName { get; set; }
        public string Line { get; set; }
        public string SalSect { get; set; }
        public decimal GS { get; set; }
        public string Grade { get; set; }

        public string EmpName { get; set; }
        /// <summary>
        /// Fields ending in Emp repeat names used in the attendance group, such as Desig, Dept and
        /// SftName, so both copies can sit side by side; nothing here keeps them equal.
        /// </summary>
        public string DesigEmp { get; set; }
        public string CompNameEmp { get; set; }
        public string DeptEmp { get; set; }
        public string SectEmp { get; set; }
        public string LineEmp { get; set; }
        public string SalSectEmp { get; set; }
        public string SftNameEmp { get; set; }

        public DateTime JoinDt { get; set; }
        public string RlsYN { get; set; }
        public DateTime RlsDt { get; set; }
        public decimal Salary { get; set; }
        public string OTYN { get; set; }
        public string PaySrc { get; set; }
        public string Act { get; set; }
        public string CardIDEmp { get; set; }
        public string GradeEmp { get; set; }
        /// <summary>
        /// SN is also declared under Shift, and C# allows only one member per name, so this copy is
        /// named SNEmp.
        /// </summary>
        public decimal SNEmp { get; set; }
        public string EmpType { get; set; }

        //Shift
        public DateTime FrmDt { get; set; }
        /// <summary>
        /// FrmDt and ToDt are non-nullable, so an open-ended range cannot be shown as null.
        /// </summary>
        public DateTime ToDt { get; set; }
        public decimal SN { get; set; }
        
        //Temp
        public string JobStr { get; set; }
        public string TempComp { get; set; }
        public string TempCompAdd { get; set; }
        public string TempDept { get; set; }
        public string TempSect { get; set; }
        public string TempSalSect { get; set; }
        public string TempDesig { get; set; }
        public string TempGrade { get; set; }
        public string TempLine { get; set; }
        public string TempSftName { get; set; }
        public string ActYN { get; set; }
        /// <summary>
        /// TempGS sits beside GS, and neither is derived from the other.
        /// </summary>
        public decimal TempGS { get; set; }

        //Min
        public decimal MD { get; set; }
        public decimal WHD { get; set; }
        public decimal HD { get; set; }
        public decimal WD { get; set; }
        public decimal P { get; set; }
        public decimal A { get; set; }
        public decimal ANJ { get; set; }
        public decimal ARls { get; set; }
        public decimal ATtl { get; set; }
        public decimal L { get; set; }
        public decimal WHDPL { get; set; }
        public decimal HDPL { get; set; }
        public decimal TtlP { get; set; }
        public decimal GTtlP { get; set; }
        
        public decimal TtlLHr { get; set; }
        /// <summary>
        /// Each total comes as a decimal plus a separate string, and the string is not built from
        /// the decimal, so both must be set.
        /// </summary>
        public string TtlLHrStr { get; set; }
        public decimal TtlWHr { get; set; }
        public string TtlWHrStr { get; set; }

        //lv
        public decimal CL { get; set; }
        public decimal SL { get; set; }
        public decimal EL { get; set; }
        public decimal ML { get; set; }
        public decimal LWP { get; set; }
        public decimal OL { get; set; }
        /// <summary>
        /// TtlLv is stored on its own and is not summed from the six leave fields above.
        /// </summary>
        public decimal TtlLv { get; set; }
        public decimal TempOT { get; set; }
        /// <summary>
        /// TempOTStr and TempTtlOTStr, like TtlLHrStr, must be filled in apart from their decimal
        /// values.
        /// </summary>
        public string TempOTStr { get; set; }

        public string TempTtlOTStr { get; set; }
        public string Rem { get; set; }

        public decimal TempTtlOT { get; set; }

        /// <summary>
        /// LunHr is a DateTime, whereas the other hour totals here are decimals.
        /// </summary>
        public DateTime LunHr { get; set; }
    }
}
