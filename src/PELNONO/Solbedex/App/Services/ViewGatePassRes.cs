/*
 * Detail view of a gate pass request: status and message, requester details, reason and time
 * window, then two approval stages, cancellation and return-in time. Each section comes with
 * boolean visibility flags; all are independent auto-properties defaulting to false, and none is
 * computed from the status strings.
 */
namespace PELNONO.Solbedex.App.Services
{
    public class ViewGatePassRes
    {
        public bool Status { get; set; }
        public string Message { get; set; }
        public string UserID { get; set; }
        public string ReqNo { get; set; }
        public string ReqDate { get; set; }
        public string UserName { get; set; }
        public string Designation { get; set; }
        public string Reason { get; set; }
        public string FromTime { get; set; }
        public string ToTime { get; set; }
        /// <summary>
        /// Each approver carries status, date and remarks behind its own visibility flag.
        /// </summary>
        public bool IsFirstApprovalVisable { get; set; }
        public string Approver1_Status { get; set; }
        public string Approver1_Date { get; set; }
        public string Approver1_Remarks { get; set; }
        public bool IsSecondApprovalVisable { get; set; }
        public string Approver2_Status { get; set; }
        public string Approver2_Date { get; set; }
        public string Approver2_Remarks { get; set; }
        public bool IsCancelViewVisable { get; set; }
        public bool IsCancelButtonVisable { get; set; }
        public string CancelStatus { get; set; }
        public string CancelDate { get; set; }
        /// <summary>
        /// ReturnInTime has two flags, one for a view and one for input, set separately.
        /// </summary>
        public string ReturnInTime { get; set; }
        public bool IsReturnViewVisable { get; set; }
        public bool IsReturnInputVisable { get; set; }
        public bool IsApprovalSectionVisable { get; set; }
    }
}
