/*
 * Detail view of one request: a status flag and message, the employee's profile, amounts, RM
 * approval, cancellation and finance approval fields, and two line lists. Alongside the data it
 * carries boolean flags telling the screen which sections, amount fields and buttons to show.
 */
using System.Collections.Generic;

namespace PELNONO.Solbedex.App.Services
{
    public class LCViewRes
    {
        public bool Status { get; set; }
        public string Message { get; set; }
        public string EmpID { get; set; }
        public string EmpName { get; set; }
        public string EmpCode { get; set; }
        public string EmpDepartment { get; set; }
        public string EmpDesignation { get; set; }
        public string EmpLocation { get; set; }
        public string EmpDOJ { get; set; }
        public string ReqNo { get; set; }
        public string Amount { get; set; }
        public string ApprovalAmount { get; set; }
        public string GrandTotal { get; set; }
        public string MiscAmount { get; set; }
        public string LocalConvAmount { get; set; }
       
        /// <summary>
        /// RM approval fields: remarks, date, amount and status, each a string.
        /// </summary>
        public string RMRemarks { get; set; }
        public string RMApprovalDate { get; set; }
        public string RMApprovalAmount { get; set; }
        public string RMStatus { get; set; }

        /// <summary>
        /// Cancellation status and date; IsCancelDetailsVisable is a separate flag, not derived
        /// from these.
        /// </summary>
        public string CancelStatus { get; set; }
        public string CancelDate { get; set; }

        /// <summary>
        /// Finance approval fields, mirroring the RM group with status, date, remarks and amount.
        /// </summary>
        public string FinanceStatus { get; set; }
        public string FinanceApprovalDate { get; set; }
        public string FinanceRemarks { get; set; }
        public string FinanceApprovalAmount { get; set; }
        /// <summary>
        /// The visibility flags are plain auto-properties set by whoever builds the response; none
        /// is computed from the status strings here, and each defaults to false.
        /// </summary>
        public bool IsCancelDetailsVisable { get; set; }

        /// <summary>
        /// A status block and its amount have separate flags, so one can show without the other.
        /// </summary>
        public bool IsRMStatusVisable { get; set; }
        public bool IsRMStatusAmountVisable { get; set; }

        public bool IsFinanceStatusVisable { get; set; }
        public bool IsFinanceStatusAmountVisable { get; set; }

        /// <summary>
        /// Cancel and approve buttons are flagged independently.
        /// </summary>
        public bool IsCancelButtonVisable { get; set; }
        public bool IsApprovalButtonVisable { get; set; }

        public bool IsAmountVisable { get; set; }
        public bool IsEnterAmountVisable { get; set; }

        /// <summary>
        /// Line lists use the view-side row types below, not the submit-side request types.
        /// </summary>
        public List<LCViewListRes> LCViewListRes { get; set; }
        public List<LCMiscViewListRes> LCMiscViewListRes  { get; set; }
    }
    //Local Conv List
    public class LCViewListRes
    {
        public string DateOfTravel { get; set; }
        public string City { get; set; }
        public string From { get; set; }
        public string To { get; set; }
        public string Mode { get; set; }
        public string ArrangeBy { get; set; }
        public string KM { get; set; }
        public string Amount { get; set; }
        public string VehicleNo { get; set; }
        public string Purpose { get; set; }
        public string SupportDoc { get; set; }
        public string FilePath { get; set; }

    }
    //Misc List
    public class LCMiscViewListRes
    {
        public string Particular { get; set; }
        public string Amount { get; set; }
        public string SupportDoc { get; set; }
        public string FilePath { get; set; }
    }
}
