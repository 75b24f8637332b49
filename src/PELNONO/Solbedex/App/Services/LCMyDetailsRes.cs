/*
 * List response: a status flag and message, then rows in objLCMyDetailsRes. Each row gives a
 * request's ID, number, date, employee, conveyance, misc and total amounts, RM and finance
 * statuses, approved amount and type.
 */
using System;
using System.Collections.Generic;

namespace PELNONO.Solbedex.App.Services
{
    public class LCMyListRes
    {
        public bool Status { get; set; }
        public string Message { get; set; }
        /// <summary>
        /// A string kept apart from the list, so it need not equal the list's Count.
        /// </summary>
        public string TotalNoOfRecord { get; set; }
        public List<LCMyDetailsRes> objLCMyDetailsRes { get; set; }
    }

    public class LCMyDetailsRes
    {
        public string ReqID { get; set; }
        public string ReqNo { get; set; }
        public string ReqDate { get; set; }
        public string EmpName { get; set; }
        public string ConveyanceAmt { get; set; }
        public string MiscAmt { get; set; }
        public string TotalAmt { get; set; }
        public string RMStatus { get; set; }
        public string FinanceStatus { get; set; }
        public string ApproveAmt { get; set; }
        public string Type { get; set; }
    }
}
