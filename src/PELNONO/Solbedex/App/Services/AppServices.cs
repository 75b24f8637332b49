/*
 * Exposes a flat set of operations, grouped by module (login, attendance, regularization, leave,
 * help desk, travel, expenses and more). Each operation creates a business object from the BAL
 * namespace, passes it the caller's request plus a token string, and returns that object's result
 * unchanged. The token is read from application settings and is the only state shared across
 * methods. Nothing here validates, transforms, caches or catches anything, so nulls, failures and
 * exceptions from the business layer reach the caller as they are. Methods are independent, and
 * this class imposes no call order between them.
 */
using PELNONO.Solbedex.AppServices;
using PELNONO.Solbedex.App.Services.BAL;

namespace PELNONO.Solbedex.App.Services
{
    /// <summary>
    /// The token field is the only state kept on the instance. Every method builds its own business
    /// object, makes one call on it and drops it. Calls on the same instance therefore cannot
    /// affect each other through this class.
    /// </summary>
    public class AppServices : IAppServices
    {
        /// <summary>
        /// Read from the TokenNo appSettings key once, when the instance is constructed, not on
        /// each call. A missing key makes the AppSettings indexer return null, and that null is
        /// then handed unchecked to every business call below. No method in this class assigns the
        /// field after construction.
        /// </summary>
        string tokenNo = System.Configuration.ConfigurationManager.AppSettings["TokenNo"];

        #region Login Module
        /// <summary>
        /// The registration button status is decided entirely inside
        /// UserLogin.RegistrationBtnStatus. This method returns that result as is and adds no
        /// defaults of its own.
        /// </summary>
        public RegistrationBtnStatusRes RegistrationBtnStatus(RegistrationBtnStatusReq Req)
        {
            // A new UserLogin is created for this single call and discarded afterwards. The same
            // per-call construction is used throughout the class, so no business object here is
            // shared between requests.
            BAL.UserLogin b = new BAL.UserLogin();
            return b.RegistrationBtnStatus(Req, tokenNo);
        }
        /// <summary>
        /// Contact details are fetched with ContactDetailsReq. GetMenuVisability below takes the
        /// same request type.
        /// </summary>
        public ContactDetailsRes GetContactDetails(ContactDetailsReq loginReq)
        {
            BAL.UserLogin b = new BAL.UserLogin();
            return b.GetContactDetails(loginReq, tokenNo);
        }
        /// <summary>
        /// Profile updates return LoginRes, the same response type as ClientAuthenticate and
        /// LogoutAuth. Changes to LoginRes affect all three.
        /// </summary>
        public LoginRes UpdateEmpProfile(UpdateEmpProfile loginReq)
        {
            BAL.UserLogin b = new BAL.UserLogin();
            return b.UpdateEmpProfile(loginReq, tokenNo);
        }
        /// <summary>
        /// ChangePassword returns ForgotPasswordRess. ForgetPassword further down returns
        /// ForgotPasswordRes, a separate type, so the two password flows do not share a response
        /// shape.
        /// </summary>
        public ForgotPasswordRess ChangePassword(ChangePwdReq Req)
        {
            BAL.UserLogin b = new BAL.UserLogin();
            return b.ChangePassword(Req, tokenNo);
        }
        /// <summary>
        /// The public name differs from the business method: authentication runs in
        /// UserLogin.LoginAuth. Search for that name when tracing login behaviour.
        /// </summary>
        public LoginRes ClientAuthenticate(LoginReq loginReq)
        {
            BAL.UserLogin b = new BAL.UserLogin();
            return b.LoginAuth(loginReq, tokenNo);
        }

        /// <summary>
        /// Logout is forwarded to UserLogin.LogoutAuth. Its result comes back in the LoginRes shape
        /// used by login.
        /// </summary>
        public LoginRes LogoutAuth(LogoutReq Req)
        {
            BAL.UserLogin b = new BAL.UserLogin();
            return b.LogoutAuth(Req, tokenNo);
        }
        /// <summary>
        /// The device identifier is saved through UserLogin. FCMRes is also returned by
        /// notification marking and clearing and by the salary slip and Form B calls, so a change
        /// to that type reaches all of them.
        /// </summary>
        public FCMRes SaveFCMDeviceID(FCMReq loginReq)
        {
            BAL.UserLogin b = new BAL.UserLogin();
            return b.SaveFCMDeviceID(loginReq,tokenNo);
        }
        /// <summary>
        /// Menu visibility takes the same ContactDetailsReq as GetContactDetails. One request
        /// object therefore fits both calls.
        /// </summary>
        public MenuVisableRes GetMenuVisability(ContactDetailsReq Req)
        {
            BAL.UserLogin b = new BAL.UserLogin();
            return b.GetMenuVisability(Req, tokenNo);
        }

        #endregion Login Module

        #region Attendance Module       
        /// <summary>
        /// Attendance punch methods take the token first and the request second, the reverse of
        /// most calls in this class. Keep that argument order when editing this call.
        /// </summary>
        public InOutOutput SavePunchInOutDetails(InOutInput Req)
        {
            BAL.Attendance b = new BAL.Attendance();
            return b.SavePunchInOutDetails(tokenNo, Req);
        }
        /// <summary>
        /// Unlike the punch calls around it, GetMyAttendance passes the request before the token.
        /// </summary>
        public MyAttendanceResList GetMyAttendance(AttendanceReq Req)
        {
            BAL.Attendance b = new BAL.Attendance();
            return b.GetMyAttendance(Req, tokenNo);
        }
        /// <summary>
        /// The public name GetInOutStatus maps to Attendance.GetStatusOfPunchInOut. This call again
        /// puts the token first.
        /// </summary>
        public InOutStatusRes GetInOutStatus(InOutReq Req)
        {
            BAL.Attendance b = new BAL.Attendance();
            return b.GetStatusOfPunchInOut(tokenNo, Req);
        }
        /// <summary>
        /// Calendar data comes from a separate AttendanceCalendar class through its MyAttendance
        /// method, not from the Attendance class used above.
        /// </summary>
        public CalendarResList GetAttendanceCalendar(CalendarReq Req)
        {
            BAL.AttendanceCalendar b = new BAL.AttendanceCalendar();
            return b.MyAttendance(Req, tokenNo);
        }
        #endregion

        #region Holiday Module
        /// <summary>
        /// Holiday years are served by UserLogin rather than a holiday-specific class. The input is
        /// LocationReq, the same type that GetLocationList accepts.
        /// </summary>
        public HolidayYearRes GetHolidayYear(LocationReq Req)
        {
            BAL.UserLogin b = new BAL.UserLogin();
            return b.GetHolidayYear(Req, tokenNo);
        }
        /// <summary>
        /// The holiday list also goes through UserLogin but takes its own HolidayReq.
        /// </summary>
        public HolidayCalRes GetHolidayList(HolidayReq Req)
        {
            BAL.UserLogin b = new BAL.UserLogin();
            return b.GetHolidayList(Req, tokenNo);
        }
        #endregion Holiday Module

        #region Forget Password Module
        /// <summary>
        /// Although it sits under the forget password region, the location list shares LocationReq
        /// with GetHolidayYear and goes to the same UserLogin class.
        /// </summary>
        public LocationRes GetLocationList(LocationReq Req)
        {
            BAL.UserLogin b = new BAL.UserLogin();
            return b.GetLocationList(Req, tokenNo);
        }
        /// <summary>
        /// Password recovery is forwarded to UserLogin.ForgetPassword. Its result type is
        /// ForgotPasswordRes, distinct from the one returned by ChangePassword.
        /// </summary>
        public ForgotPasswordRes ForgetPassword(ForgetPwdReq Req)
        {
            BAL.UserLogin b = new BAL.UserLogin();
            return b.ForgetPassword(Req, tokenNo);
        }
        #endregion Forget Password Module

        #region Dashboard Module
        /// <summary>
        /// PendingCountReq is also the input for the push notification list and clear operations
        /// near the end of the class.
        /// </summary>
        public PendingCountRes GetPendingCount(PendingCountReq Req)
        {
            BAL.UserLogin b = new BAL.UserLogin();
            return b.GetPendingCount(Req, tokenNo);
        }
        #endregion

        #region Attendance Regularization
        
        /// <summary>
        /// The OD_ methods forward to AttendanceRegularization, each to the same method name
        /// without the prefix. This layer adds nothing but the token.
        /// </summary>
        public ARBasicResList OD_GetBasicDetails(ARBasicReq Req)
        {
            AttendanceRegularization b = new AttendanceRegularization();
            return b.GetBasicDetails(Req, tokenNo);
        }
        /// <summary>
        /// Submitting returns AttendanceRegularizationRes, the same type returned by cancel,
        /// cancellation approve and cancellation disapprove below.
        /// </summary>
        public AttendanceRegularizationRes OD_SubmitRequest(RegularizationReq Req)
        {
            AttendanceRegularization b = new AttendanceRegularization();
            return b.SubmitRequest(Req, tokenNo);
        }
        /// <summary>
        /// My, archive and pending lists share ARGetListReq and ARGetDataListRes. Which list comes
        /// back is decided by which method is called.
        /// </summary>
        public ARGetDataListRes OD_MyRequest(ARGetListReq Req)
        {
            AttendanceRegularization b = new AttendanceRegularization();
            return b.MyRequest(Req, tokenNo);
        }
        public ARGetDataListRes OD_ArchiveRequest(ARGetListReq Req)
        {
            AttendanceRegularization b = new AttendanceRegularization();
            return b.ArchiveRequest(Req, tokenNo);
        }
        public ARGetDataListRes OD_PendingRequest(ARGetListReq Req)
        {
            AttendanceRegularization b = new AttendanceRegularization();
            return b.PendingRequest(Req, tokenNo);
        }
        /// <summary>
        /// Request details are viewed with ViewRegularizationReq. The ConOD_ variant below uses the
        /// same request and response types.
        /// </summary>
        public ViewAttendanceRegularizationRes OD_ViewRequestDetails(ViewRegularizationReq Req)
        {
            AttendanceRegularization b = new AttendanceRegularization();
            return b.ViewRequestDetails(Req, tokenNo);
        }
        /// <summary>
        /// Approve, disapprove and cancelled take the same RegularizationActionReq. The action is
        /// chosen by the method called here, not by the request type.
        /// </summary>
        public RegularizationActionRes OD_ApproveRequest(RegularizationActionReq Req)
        {
            AttendanceRegularization b = new AttendanceRegularization();
            return b.ApproveRequest(Req, tokenNo);
        }
        public RegularizationActionRes OD_DisapproveRequest(RegularizationActionReq Req)
        {
            AttendanceRegularization b = new AttendanceRegularization();
            return b.DisapproveRequest(Req, tokenNo);
        }
        /// <summary>
        /// The similar names lead to different business methods. OD_CancelledRequest takes
        /// RegularizationActionReq and reaches CancelledRequest. OD_CancelRequest further down
        /// takes ARRegCancelledReq and reaches CancelRequest.
        /// </summary>
        public RegularizationActionRes OD_CancelledRequest(RegularizationActionReq Req)
        {
            AttendanceRegularization b = new AttendanceRegularization();
            return b.CancelledRequest(Req, tokenNo);
        }
        /// <summary>
        /// The cancellation request list and the cancellation pending list share ARRegCancelReq and
        /// ARRegCancelRes. They differ only in the business method invoked.
        /// </summary>
        public ARRegCancelRes OD_CancellationReqList(ARRegCancelReq Req)
        {
            AttendanceRegularization b = new AttendanceRegularization();
            return b.CancellationReqList(Req, tokenNo);
        }
        /// <summary>
        /// OD_CancelRequest shares its ARRegCancelledReq input with the cancellation approve and
        /// disapprove calls that follow.
        /// </summary>
        public AttendanceRegularizationRes OD_CancelRequest(ARRegCancelledReq Req)
        {
            AttendanceRegularization b = new AttendanceRegularization();
            return b.CancelRequest(Req, tokenNo);
        }
        public ARRegCancelRes OD_CancellationPendingList(ARRegCancelReq Req)
        {
            AttendanceRegularization b = new AttendanceRegularization();
            return b.CancellationPendingList(Req, tokenNo);
        }
        /// <summary>
        /// Approving and disapproving a cancellation go to separate business methods but take and
        /// return the same types.
        /// </summary>
        public AttendanceRegularizationRes OD_CancellationApprove(ARRegCancelledReq Req)
        {
            AttendanceRegularization b = new AttendanceRegularization();
            return b.CancellationApprove(Req, tokenNo);
        }
        public AttendanceRegularizationRes OD_CancellationDisapprove(ARRegCancelledReq Req)
        {
            AttendanceRegularization b = new AttendanceRegularization();
            return b.CancellationDisapprove(Req, tokenNo);
        }
        /// <summary>
        /// Hour calculation is forwarded to AttendanceRegularization.HourCalculation. No arithmetic
        /// is done in this class.
        /// </summary>
        public ARRegCalHourRes OD_HourCalculation(ARRegCalHourReq Req)
        {
            AttendanceRegularization b = new AttendanceRegularization();
            return b.HourCalculation(Req, tokenNo);
        }
        /// <summary>
        /// Five ConOD_ methods exist: archive, pending, view, approve and disapprove. They reuse
        /// the regularization request and response types but go to ConAttendanceRegularization and
        /// its Con-prefixed methods.
        /// </summary>
        public ARGetDataListRes ConOD_ArchiveRequest(ARGetListReq Req)
        {
            ConAttendanceRegularization b = new ConAttendanceRegularization();
            return b.ConArchiveRequest(Req, tokenNo);
        }
        public ARGetDataListRes ConOD_PendingRequest(ARGetListReq Req)
        {
            ConAttendanceRegularization b = new ConAttendanceRegularization();
            return b.ConPendingRequest(Req, tokenNo);
        }
        public ViewAttendanceRegularizationRes ConOD_ViewRequestDetails(ViewRegularizationReq Req)
        {
            ConAttendanceRegularization b = new ConAttendanceRegularization();
            return b.ConViewRequestDetails(Req, tokenNo);
        }
        public RegularizationActionRes ConOD_ApproveRequest(RegularizationActionReq Req)
        {
            ConAttendanceRegularization b = new ConAttendanceRegularization();
            return b.ConApproveRequest(Req, tokenNo);
        }
        public RegularizationActionRes ConOD_DisapproveRequest(RegularizationActionReq Req)
        {
            ConAttendanceRegularization b = new ConAttendanceRegularization();
            return b.ConDisapproveRequest(Req, tokenNo);
        }
        #endregion
        #region ShortLeave
        /// <summary>
        /// Short leave basic details come from ShortLeave.GetBasicDetails as SLBasicResList.
        /// </summary>
        public SLBasicResList SL_GetBasicDetails(SLBasicReq Req)
        {
            BAL.ShortLeave b = new BAL.ShortLeave();
            return b.GetBasicDetails(Req, tokenNo);
        }

        /// <summary>
        /// SL_GetDataOnShiftFromTimeChange is overloaded. This version takes SLFromTimeSelectionReq
        /// and calls GetDataOnShiftFromTimeChange. The overload two methods down takes
        /// SLOnTimeSelectionReq and calls GetDataOnTimeChange. The compiler chooses by request
        /// type, so changing either parameter type can change which business method runs.
        /// </summary>
        public SLAttendanceToTimeRes SL_GetDataOnShiftFromTimeChange(SLFromTimeSelectionReq Req)
        {
            BAL.ShortLeave b = new BAL.ShortLeave();
            return b.GetDataOnShiftFromTimeChange(Req, tokenNo);
        }
        /// <summary>
        /// The date change handler takes SLOnDateSelectionReq and returns SLOnDateSelectionRes from
        /// ShortLeave.GetDataOnDateChange.
        /// </summary>
        public SLOnDateSelectionRes SL_GetDataOnDateChange(SLOnDateSelectionReq Req)
        {
            BAL.ShortLeave b = new BAL.ShortLeave();
            return b.GetDataOnDateChange(Req, tokenNo);
        }
        /// <summary>
        /// This overload has the same public name as the one above but forwards to
        /// GetDataOnTimeChange and returns SLOnTimeSelectionRes.
        /// </summary>
        public SLOnTimeSelectionRes SL_GetDataOnShiftFromTimeChange(SLOnTimeSelectionReq Req)
        {
            BAL.ShortLeave b = new BAL.ShortLeave();
            return b.GetDataOnTimeChange(Req, tokenNo);
        }
        /// <summary>
        /// Submission returns SLRequestSubmitRes from ShortLeave.SubmitRequest.
        /// </summary>
        public SLRequestSubmitRes SL_SubmitRequest(SLRequestSubmitReq Req)
        {
            BAL.ShortLeave b = new BAL.ShortLeave();
            return b.SubmitRequest(Req, tokenNo);
        }
        /// <summary>
        /// My, archive and pending short leave lists share SLGetListReq and SLGetDataListRes. The
        /// list kind is chosen only by the method called.
        /// </summary>
        public SLGetDataListRes SL_MyRequest(SLGetListReq Req)
        {
            BAL.ShortLeave b = new BAL.ShortLeave();
            return b.MyRequest(Req, tokenNo);
        }
        public SLGetDataListRes SL_ArchiveRequest(SLGetListReq Req)
        {
            BAL.ShortLeave b = new BAL.ShortLeave();
            return b.ArchiveRequest(Req, tokenNo);
        }
        public SLGetDataListRes SL_PendingRequest(SLGetListReq Req)
        {
            BAL.ShortLeave b = new BAL.ShortLeave();
            return b.PendingRequest(Req, tokenNo);
        }
        public ViewShortLeaveRes SL_ViewRequestDetails(ViewShortLeaveReq Req)
        {
            BAL.ShortLeave b = new BAL.ShortLeave();
            return b.ViewRequestDetails(Req, tokenNo);
        }
        /// <summary>
        /// Approve, disapprove and cancelled share ShortLeaveActionReq and ShortLeaveActionRes.
        /// Editing that request type affects all three.
        /// </summary>
        public ShortLeaveActionRes SL_ApproveRequest(ShortLeaveActionReq Req)
        {
            BAL.ShortLeave b = new BAL.ShortLeave();
            return b.ApproveRequest(Req, tokenNo);
        }
        public ShortLeaveActionRes SL_DisapproveRequest(ShortLeaveActionReq Req)
        {
            BAL.ShortLeave b = new BAL.ShortLeave();
            return b.DisapproveRequest(Req, tokenNo);
        }
        public ShortLeaveActionRes SL_CancelledRequest(ShortLeaveActionReq Req)
        {
            BAL.ShortLeave b = new BAL.ShortLeave();
            return b.CancelledRequest(Req, tokenNo);
        }
        #endregion
        #region GatePass Module
        /// <summary>
        /// Gate pass basic details come from GatePass.GetBasicDetails as GPBasicResList.
        /// </summary>
        public GPBasicResList GP_GetBasicDetails(GPBasicReq Req)
        {
            BAL.GatePass b = new BAL.GatePass();
            return b.GetBasicDetails(Req, tokenNo);
        }
        public GPSubmitRes GP_SubmitRequest(GPSubmitReq Req)
        {
            BAL.GatePass b = new BAL.GatePass();
            return b.SubmitRequest(Req, tokenNo);
        }
        public GPGetDataListRes GP_MyRequest(GPGetListReq Req)
        {
            BAL.GatePass b = new BAL.GatePass();
            return b.MyRequest(Req, tokenNo);
        }
      
        /// <summary>
        /// Gate pass has one combined pending-and-archive list call, where other modules have
        /// separate pending and archive methods. Which records come back is left to
        /// GatePass.PendingArchiveRequest.
        /// </summary>
        public GPGetDataListRes GP_PendingArchiveRequest(GPGetListReq Req)
        {
            BAL.GatePass b = new BAL.GatePass();
            return b.PendingArchiveRequest(Req, tokenNo);
        }
        public ViewGatePassRes GP_ViewRequestDetails(ViewGatePassReq Req)
        {
            BAL.GatePass b = new BAL.GatePass();
            return b.ViewRequestDetails(Req, tokenNo);
        }
        public GatePassActionRes GP_ApproveRequest(GatePassActionReq Req)
        {
            BAL.GatePass b = new BAL.GatePass();
            return b.ApproveRequest(Req, tokenNo);
        }
        public GatePassActionRes GP_DisapproveRequest(GatePassActionReq Req)
        {
            BAL.GatePass b = new BAL.GatePass();
            return b.DisapproveRequest(Req, tokenNo);
        }
        public GatePassActionRes GP_CancelledRequest(GatePassActionReq Req)
        {
            BAL.GatePass b = new BAL.GatePass();
            return b.CancelledRequest(Req, tokenNo);
        }
        /// <summary>
        /// Saving the return time uses GatePassActionReq and GatePassActionRes, the same types as
        /// approve, disapprove and cancel. A change to that request type affects all four.
        /// </summary>
        public GatePassActionRes GP_SaveReturnTime(GatePassActionReq Req)
        {
            BAL.GatePass b = new BAL.GatePass();
            return b.SaveReturnTime(Req, tokenNo);
        }
        #endregion

        #region CompOff Requisition

        /// <summary>
        /// This class does not require CompOff_CheckValidation before CompOff_SubmitRequest. Any
        /// ordering between them is up to the caller or the business layer.
        /// </summary>
        public CompOffBasicRes CompOff_CheckValidation(CompOffBasicReq Req)
        {
            BAL.CompOff_Requisition b = new BAL.CompOff_Requisition();
            return b.CheckValidation(Req, tokenNo);
        }
        public CompoffSubmitRes CompOff_SubmitRequest(CompOffSubmitReq Req)
        {
            BAL.CompOff_Requisition b = new BAL.CompOff_Requisition();
            return b.SubmitRequest(Req, tokenNo);
        }
        /// <summary>
        /// My, archive and pending comp-off lists share CompOffGetDataListReq and
        /// CompoffGetDataListRes.
        /// </summary>
        public CompoffGetDataListRes CompOff_MyRequest(CompOffGetDataListReq Req)
        {
            BAL.CompOff_Requisition b = new BAL.CompOff_Requisition();
            return b.MyRequest(Req, tokenNo);
        }
        public CompoffGetDataListRes CompOff_ArchiveRequest(CompOffGetDataListReq Req)
        {
            BAL.CompOff_Requisition b = new BAL.CompOff_Requisition();
            return b.ArchiveRequest(Req, tokenNo);
        }
        public CompoffGetDataListRes CompOff_PendingRequest(CompOffGetDataListReq Req)
        {
            BAL.CompOff_Requisition b = new BAL.CompOff_Requisition();
            return b.PendingRequest(Req, tokenNo);
        }
        public ViewCompOffRes CompOff_ViewRequest(ViewCompOffReq Req)
        {
            BAL.CompOff_Requisition b = new BAL.CompOff_Requisition();
            return b.ViewRequest(Req, tokenNo);
        }
        /// <summary>
        /// Approve, disapprove and cancel share CompOffActionReq. They differ only in the
        /// CompOff_Requisition method reached.
        /// </summary>
        public CompOffActionRes CompOff_Approve(CompOffActionReq Req)
        {
            BAL.CompOff_Requisition b = new BAL.CompOff_Requisition();
            return b.Approve(Req, tokenNo);
        }
        public CompOffActionRes CompOff_Disapprove(CompOffActionReq Req)
        {
            BAL.CompOff_Requisition b = new BAL.CompOff_Requisition();
            return b.Disapprove(Req, tokenNo);
        }
        public CompOffActionRes CompOff_Cancel(CompOffActionReq Req)
        {
            BAL.CompOff_Requisition b = new BAL.CompOff_Requisition();
            return b.Cancel(Req, tokenNo);
        }
        #endregion
        
        #region Leave

        /// <summary>
        /// Day counts are computed in Leave.CalculateDays. This method only forwards the request
        /// and token.
        /// </summary>
        public CalDaysRes Leave_CalculateDays(CalDaysReq Req)
        {
            BAL.Leave b = new BAL.Leave();
            return b.CalculateDays(Req, tokenNo);
        }
        /// <summary>
        /// This method has no Leave_ prefix but still goes through BAL.Leave.
        /// </summary>
        public GetFinancialCalendarYearRes GetFinancialCalendarYear(GetFinancialCalendarYearReq Req)
        {
            BAL.Leave b = new BAL.Leave();
            return b.GetFinancialCalendarYear(Req, tokenNo);
        }
        /// <summary>
        /// The public name Leave_GetBalance maps to Leave.LeaveBalance, which returns
        /// LeaveBalanceTypeResList.
        /// </summary>
        public LeaveBalanceTypeResList Leave_GetBalance(LeaveBasicReq Req)
        {
            BAL.Leave b = new BAL.Leave();
            return b.LeaveBalance(Req, tokenNo);
        }

        /// <summary>
        /// Data for a newly chosen leave type comes from Leave.GetDataOnLeaveTypeChange as
        /// LeaveTypeRes.
        /// </summary>
        public LeaveTypeRes Leave_GetDataOnLeaveTypeChange(LeaveTypeReq Req)
        {
            BAL.Leave b = new BAL.Leave();
            return b.GetDataOnLeaveTypeChange(Req, tokenNo);
        }
        /// <summary>
        /// Leave submission forwards to Leave.leaveSubmitRequest and returns LeaveSubmitRes.
        /// </summary>
        public LeaveSubmitRes leaveSubmitRequest(LeaveSubmitReq Req)
        {
            BAL.Leave b = new BAL.Leave();
            return b.leaveSubmitRequest(Req, tokenNo);
        }
        /// <summary>
        /// This method has no module prefix and uses leaveviewReq and leaveviewRes.
        /// ConViewRequestDetails below takes and returns the same types but goes to ConLeave.
        /// </summary>
        public leaveviewRes ViewRequestDetails(leaveviewReq Req)
        {
            BAL.Leave b = new BAL.Leave();
            return b.ViewRequestDetails(Req, tokenNo);
        }
              
        /// <summary>
        /// One method covers both approval and disapproval, while other modules have separate
        /// calls. Only the request and token are passed on, so nothing in this method decides
        /// between approving and disapproving.
        /// </summary>
        public LeaveApprovelRes LeaveApproveDisApprove(LeaveApprovelReq Req)
        {
            BAL.Leave b = new BAL.Leave();
            return b.LeaveApproveDisApprove(Req, tokenNo);
        }
        /// <summary>
        /// Pending, archive, history and cancel lists share LeaveListReq and LeaveListRes. They map
        /// to LeavePendingDetails, LeaveUserArchiveDetails, LeaveUserHistoryDetails and
        /// LeaveUserCancelDetails.
        /// </summary>
        public LeaveListRes Leave_PendingList(LeaveListReq Req)
        {
            BAL.Leave b = new BAL.Leave();
            return b.LeavePendingDetails(Req, tokenNo);
        }

        public LeaveListRes Leave_ArchiveList(LeaveListReq Req)
        {
            BAL.Leave b = new BAL.Leave();
            return b.LeaveUserArchiveDetails(Req, tokenNo);
        }
        public LeaveListRes Leave_HistoryList(LeaveListReq Req)
        {
            BAL.Leave b = new BAL.Leave();
            return b.LeaveUserHistoryDetails(Req, tokenNo);
        }
        /// <summary>
        /// Cancelling takes LeaveCancelReq but returns LeaveApprovelRes, the same type as
        /// LeaveApproveDisApprove.
        /// </summary>
        public LeaveApprovelRes Leave_Cancel(LeaveCancelReq Req)
        {
            BAL.Leave b = new BAL.Leave();
            return b.LeaveCancel(Req, tokenNo);
        }
        public LeaveListRes Leave_LeaveUserCancelDetails(LeaveListReq Req)
        {
            BAL.Leave b = new BAL.Leave();
            return b.LeaveUserCancelDetails(Req, tokenNo);
        }
        /// <summary>
        /// The yearly balance comes from Leave.LeaveGetBalanceOnYear as LeaveYearResList.
        /// </summary>
        public LeaveYearResList Leave_LeaveGetBalanceOnYear(LeaveYearReq Req)
        {
            BAL.Leave b = new BAL.Leave();
            return b.LeaveGetBalanceOnYear(Req, tokenNo);
        }
        #endregion
        #region Condonation
        /// <summary>
        /// The condonation methods mirror the leave view, approval, pending and archive calls with
        /// the same request and response types, but go to ConLeave and its Con-prefixed methods.
        /// </summary>
        public leaveviewRes ConViewRequestDetails(leaveviewReq Req)
        {
            BAL.ConLeave b = new BAL.ConLeave();
            return b.ConViewRequestDetails(Req, tokenNo);
        }

        public LeaveApprovelRes ConLeaveApproveDisApprove(LeaveApprovelReq Req)
        {
            BAL.ConLeave b = new BAL.ConLeave();
            return b.ConLeaveApproveDisApprove(Req, tokenNo);
        }
        public LeaveListRes ConLeave_PendingList(LeaveListReq Req)
        {
            BAL.ConLeave b = new BAL.ConLeave();
            return b.ConLeavePendingDetails(Req, tokenNo);
        }

        public LeaveListRes ConLeave_ArchiveList(LeaveListReq Req)
        {
            BAL.ConLeave b = new BAL.ConLeave();
            return b.ConLeaveUserArchiveDetails(Req, tokenNo);
        }
        #endregion
        #region MyTeam
        /// <summary>
        /// The team member list comes from MyTeam.MyTeamList. The public name and the business name
        /// differ.
        /// </summary>
        public MyTeamRes MyTeam_GetMemberDetails(MyTeamReq Req)
        {
            BAL.MyTeam b = new BAL.MyTeam();
            return b.MyTeamList(Req, tokenNo);
        }
        #endregion

        #region HRCorner
        /// <summary>
        /// Birthday and new joinee lists share EmpBirthdayReq and EmpBirthdayRes through HR_Corner.
        /// AniversaryList near the end of the class uses the same types.
        /// </summary>
        public EmpBirthdayRes HRCorner_BirthdayList(EmpBirthdayReq Req)
        {
            BAL.HR_Corner b = new BAL.HR_Corner();
            return b.BirthdayList(Req, tokenNo);
        }
        public EmpBirthdayRes HRCorner_NewJoineeList(EmpBirthdayReq Req)
        {
            BAL.HR_Corner b = new BAL.HR_Corner();
            return b.NewJoineeList(Req, tokenNo);
        }
        #endregion

        #region Suggestion
        /// <summary>
        /// The identified and anonymous suggestion calls pass the same SuggestionReq object.
        /// Nothing is removed from the request in this class before the anonymous call.
        /// </summary>
        public SuggestionRes Suggestion_SendWithIdentity(SuggestionReq Req)
        {
            BAL.HR_Corner b = new BAL.HR_Corner();
            return b.Suggestion_SendWithIdentity(Req, tokenNo);
        }
        public SuggestionRes Suggestion_SendByAnonymous(SuggestionReq Req)
        {
            BAL.HR_Corner b = new BAL.HR_Corner();
            return b.Suggestion_SendByAnonymous(Req, tokenNo);
        }
        #endregion

        #region Gallery
        /// <summary>
        /// Gallery calls go through HR_Corner. Both return GalleryCategoryRes, though the gallery
        /// list takes GalleryReq instead of GalleryCategoryReq.
        /// </summary>
        public GalleryCategoryRes Gallery_PhotoCategoryList(GalleryCategoryReq Req)
        {
            BAL.HR_Corner b = new BAL.HR_Corner();
            return b.GalleryCategoryList(Req, tokenNo);
        }
        public GalleryCategoryRes Gallery_GalleryList(GalleryReq Req)
        {
            BAL.HR_Corner b = new BAL.HR_Corner();
            return b.GalleryList(Req, tokenNo);
        }
        #endregion

        #region HelpDesk
        /// <summary>
        /// The help desk methods keep their public names on BAL.HelpDesk. Each passes the request
        /// and token straight through.
        /// </summary>
        public HelpDeskDepartmentRes HelpDesk_DepartmentList(HelpDeskReq Req)
        {
            BAL.HelpDesk b = new BAL.HelpDesk();
            return b.HelpDesk_DepartmentList(Req, tokenNo);
        }
        public HelpDeskCategoryRes HelpDesk_CategoryList(HelpDeskCategoryReq Req)
        {
            BAL.HelpDesk b = new BAL.HelpDesk();
            return b.HelpDesk_CategoryList(Req, tokenNo);
        }
        public HelpDeskSubCategoryRes HelpDesk_SubCategoryList(HelpDeskSubCategoryReq Req)
        {
            BAL.HelpDesk b = new BAL.HelpDesk();
            return b.HelpDesk_SubCategoryList(Req, tokenNo);
        }
        /// <summary>
        /// Ticket reference validation, submit, reassign submit and submit status all return
        /// HelpDeskValidateTicketRes.
        /// </summary>
        public HelpDeskValidateTicketRes HelpDesk_ValidateTicketRefNo(HelpDeskValidateTicketReq Req)
        {
            BAL.HelpDesk b = new BAL.HelpDesk();
            return b.HelpDesk_ValidateTicketRefNo(Req, tokenNo);
        }
        public HelpDeskValidateTicketRes HelpDesk_SubmitRequest(HelpDeskSubmitReq Req)
        {
            BAL.HelpDesk b = new BAL.HelpDesk();
            return b.HelpDesk_SubmitRequest(Req, tokenNo);
        }
        public HelpDeskDetailsRes HelpDesk_GetDetails(HelpDeskDetailsReq Req)
        {
            BAL.HelpDesk b = new BAL.HelpDesk();
            return b.HelpDesk_GetDetails(Req, tokenNo);
        }
        public HelpDeskViewRes HelpDesk_ViewDetails(HelpDeskViewReq Req)
        {
            BAL.HelpDesk b = new BAL.HelpDesk();
            return b.HelpDesk_ViewDetails(Req, tokenNo);
        }
        public HelpDeskViewRefTicketRes HelpDesk_ViewRefTicketDetails(HelpDeskViewRefTicketReq Req)
        {
            BAL.HelpDesk b = new BAL.HelpDesk();
            return b.HelpDesk_ViewRefTicketDetails(Req, tokenNo);
        }
        
        /// <summary>
        /// The admin check, submitted-by users list and admin category list share
        /// HelpDeskCheckAdminReq. An admin check result is not required by this class before the
        /// other admin calls.
        /// </summary>
        public HelpDeskCheckAdminRes HelpDesk_IsHelpDeskAdmin(HelpDeskCheckAdminReq Req)
        {
            BAL.HelpDesk b = new BAL.HelpDesk();
            return b.HelpDesk_IsHelpDeskAdmin(Req, tokenNo);
        }
        public SubmittedByRes HelpDesk_SubmittedByUsersList(HelpDeskCheckAdminReq Req)
        {
            BAL.HelpDesk b = new BAL.HelpDesk();
            return b.HelpDesk_SubmittedByUsersList(Req, tokenNo);
        }
        public HelpDeskAdminListRes HelpDesk_AdminRequestList(HelpDeskAdminListReq Req)
        {
            BAL.HelpDesk b = new BAL.HelpDesk();
            return b.HelpDesk_AdminRequestList(Req, tokenNo);
        }
        
        /// <summary>
        /// Admin view takes the same HelpDeskViewReq as HelpDesk_ViewDetails but returns the
        /// separate HelpDeskAdminViewRes.
        /// </summary>
        public HelpDeskAdminViewRes HelpDesk_AdminViewDetails(HelpDeskViewReq Req)
        {
            BAL.HelpDesk b = new BAL.HelpDesk();
            return b.HelpDesk_AdminViewDetails(Req, tokenNo);
        }
        
        /// <summary>
        /// Solved and hold share HelpDeskActionReq and return HelpDeskCheckAdminRes. The status
        /// applied depends on which method is called.
        /// </summary>
        public HelpDeskCheckAdminRes HelpDesk_Solved(HelpDeskActionReq Req)
        {
            BAL.HelpDesk b = new BAL.HelpDesk();
            return b.HelpDesk_Solved(Req, tokenNo);
        }
        public HelpDeskCheckAdminRes HelpDesk_Hold(HelpDeskActionReq Req)
        {
            BAL.HelpDesk b = new BAL.HelpDesk();
            return b.HelpDesk_Hold(Req, tokenNo);
        }
        public HelpDeskValidateTicketRes HelpDesk_ReassignSubmitRequest(HelpDeskReassignSubmitReq Req)
        {
            BAL.HelpDesk b = new BAL.HelpDesk();
            return b.HelpDesk_ReassignSubmitRequest(Req, tokenNo);
        }
        public HelpDeskCategoryRes HelpDesk_AdminCategoryList(HelpDeskCheckAdminReq Req)
        {
            BAL.HelpDesk b = new BAL.HelpDesk();
            return b.HelpDesk_AdminCategoryList(Req, tokenNo);
        }
        public HelpDeskValidateTicketRes HelpDesk_SubmitStatus(HelpDeskSubmitStatusReq Req)
        {
            BAL.HelpDesk b = new BAL.HelpDesk();
            return b.HelpDesk_SubmitStatus(Req, tokenNo);
        }
        #endregion
        #region MyPage
        /// <summary>
        /// The opinion poll and survey list come from BAL.MyPage with their own request and
        /// response types.
        /// </summary>
        public OpinionPollRes MyPage_GetOpinionPoll(OpinionPollReq Req)
        {
            BAL.MyPage b = new BAL.MyPage();
            return b.GetOpinionPoll(Req, tokenNo);
        }
        public SurveyRes MyPage_GetSurveyList(SurveyListReq Req)
        {
            BAL.MyPage b = new BAL.MyPage();
            return b.GetSurveyList(Req, tokenNo);
        }
        /// <summary>
        /// Saving a note, deleting a note and updating the profile picture all return
        /// DailyNotesRes.
        /// </summary>
        public DailyNotesRes MyPage_DailyNotesSubmit(DailyNotesSaveReq Req)
        {
            BAL.MyPage b = new BAL.MyPage();
            return b.DailyNotes_Submit(Req, tokenNo);
        }
        /// <summary>
        /// The notes list is read with DailyNotesReq and returned as DailyNotesListRes.
        /// </summary>
        public DailyNotesListRes MyPage_GetNotesList(DailyNotesReq Req)
        {
            BAL.MyPage b = new BAL.MyPage();
            return b.GetNotesList(Req, tokenNo);
        }
        public DailyNotesRes MyPage_DailyNotesDelete(DailyNotesDeleteReq Req)
        {
            BAL.MyPage b = new BAL.MyPage();
            return b.DailyNotes_Delete(Req, tokenNo);
        }
        public DailyNotesRes MyPage_UpdateProfilePic(UpdateProfilePicReq Req)
        {
            BAL.MyPage b = new BAL.MyPage();
            return b.UpdateProfilePic(Req, tokenNo);
        }
        /// <summary>
        /// The offices list comes from MyPage.GetMyOfficesList as MyOfficesRes.
        /// </summary>
        public MyOfficesRes MyPage_GetMyOfficesList(MyOfficesReq Req)
        {
            BAL.MyPage b = new BAL.MyPage();
            return b.GetMyOfficesList(Req, tokenNo);
        }
        #endregion
        #region Guest House Booking
        /// <summary>
        /// Guest house booking has two steps here: fetching locations and submitting. Both forward
        /// to same-named GuestHouseBooking methods.
        /// </summary>
        public GHLocationRes GHB_GetLocation(GHLocationReq Req)
        {
            BAL.GuestHouseBooking b = new BAL.GuestHouseBooking();
            return b.GHB_GetLocation(Req, tokenNo);
        }
        public GHSubmitRes GHB_Submit(GHSubmitReq Req)
        {
            BAL.GuestHouseBooking b = new BAL.GuestHouseBooking();
            return b.GHB_Submit(Req, tokenNo);
        }
        #endregion
        #region TravelRequisition
        /// <summary>
        /// The city and class masters for travel requisition come from TravelRequisition with their
        /// own list response types.
        /// </summary>
        public TravelRequisitionCityResList TR_GetCityMaster(TravelRequisitionCityReq Req)
        {
            BAL.TravelRequisition b = new BAL.TravelRequisition();
            return b.GetCityMaster(Req, tokenNo);
        }
        
        
        public TravelRequisitionClassResList TR_GetClassMaster(TravelRequisitionClassReq Req)
        {
            BAL.TravelRequisition b = new BAL.TravelRequisition();
            return b.GetClassMaster(Req, tokenNo);
        }
        /// <summary>
        /// Class eligibility returns TRClassEligibityRes. That type is also returned by the add and
        /// delete travel and accommodation calls below.
        /// </summary>
        public TRClassEligibityRes TR_GetClassEligibity(TRClassEligibityReq Req)
        {
            BAL.TravelRequisition b = new BAL.TravelRequisition();
            return b.GetClassEligibity(Req, tokenNo);
        }
        /// <summary>
        /// Saving main details and TR_SubmitRequest take and return the same types. Only the
        /// business method invoked differs.
        /// </summary>
        public TRAddMainDetailsRes TR_SaveMainDetails(TRAddMainDetailsReq Req)
        {
            BAL.TravelRequisition b = new BAL.TravelRequisition();
            return b.SaveMainDetails(Req, tokenNo);
        }
        

        /// <summary>
        /// Adding travel and adding accommodation return TRClassEligibityRes rather than a type of
        /// their own.
        /// </summary>
        public TRClassEligibityRes TR_AddTravelRequisition(TRAddReq Req)
        {
            BAL.TravelRequisition b = new BAL.TravelRequisition();
            return b.AddTravelRequisition(Req, tokenNo);
        }
        public TRClassEligibityRes TR_AddAccommodationDetails(TRAddAccommodationReq Req)
        {
            BAL.TravelRequisition b = new BAL.TravelRequisition();
            return b.AddAccommodationDetails(Req, tokenNo);
        }        
        public TRDetailsRes TR_GetTravelRequisitionList(TRDetailsReq Req)
        {
            BAL.TravelRequisition b = new BAL.TravelRequisition();
            return b.GetTravelRequisitionList(Req, tokenNo);
        }
        /// <summary>
        /// Deleting a travel entry and deleting an accommodation entry share TRDeleteReq. They are
        /// routed to different TravelRequisition methods.
        /// </summary>
        public TRClassEligibityRes TR_DeleteTravelRequisitionRequest(TRDeleteReq Req)
        {
            BAL.TravelRequisition b = new BAL.TravelRequisition();
            return b.DeleteTravelRequisitionRequest(Req, tokenNo);
        }
        /// <summary>
        /// The accommodation list is read with TRAccommodationReq and returned as
        /// TRAccommodationRes.
        /// </summary>
        public TRAccommodationRes TR_GetAccommodationList(TRAccommodationReq Req)
        {
            BAL.TravelRequisition b = new BAL.TravelRequisition();
            return b.GetAccommodationList(Req, tokenNo);
        }
        public TRClassEligibityRes TR_DeleteAccommodationRequest(TRDeleteReq Req)
        {
            BAL.TravelRequisition b = new BAL.TravelRequisition();
            return b.DeleteAccommodationRequest(Req, tokenNo);
        }
        public TRAddMainDetailsRes TR_SubmitRequest(TRAddMainDetailsReq Req)
        {
            BAL.TravelRequisition b = new BAL.TravelRequisition();
            return b.SubmitRequest(Req, tokenNo);
        }
        /// <summary>
        /// My, archive and pending travel lists share TRListReq and TRRequestRes.
        /// </summary>
        public TRRequestRes TR_MyRequest(TRListReq Req)
        {
            BAL.TravelRequisition b = new BAL.TravelRequisition();
            return b.MyRequest(Req, tokenNo);
        }
        public TRRequestRes TR_ArchiveRequest(TRListReq Req)
        {
            BAL.TravelRequisition b = new BAL.TravelRequisition();
            return b.ArchiveRequest(Req, tokenNo);
        }
        public TRRequestRes TR_PendingRequest(TRListReq Req)
        {
            BAL.TravelRequisition b = new BAL.TravelRequisition();
            return b.PendingRequest(Req, tokenNo);
        }
        #endregion TravelRequisition

        #region TaxiRequisition
        /// <summary>
        /// Taxi methods use the TaxtReq_ prefix. They forward to
        /// TaxiRequisition.CheckEmployeeEligibility and Submit.
        /// </summary>
        public TaxiRequisitionBasicRes TaxtReq_CheckEmployeeEligibility(TaxiRequisitionBasicReq Req)
        {
            BAL.TaxiRequisition b = new BAL.TaxiRequisition();
            return b.CheckEmployeeEligibility(Req, tokenNo);
        }
        public TaxiRequisitionSubmitRes TaxtReq_Submit(TaxiRequisitionSubmitReq Req)
        {
            BAL.TaxiRequisition b = new BAL.TaxiRequisition();
            return b.Submit(Req, tokenNo);
        }
        #endregion TaxiRequisition

        #region PJP
        /// <summary>
        /// The PJP eligibility check returns PjpLocationRes, not a dedicated eligibility type.
        /// </summary>
        public PjpLocationRes PJP_CheckEligibility(PjpBasicReq Req)
        {           
            BAL.PJP b = new BAL.PJP();
            return b.CheckEligibility(Req, tokenNo);
        }
        public PjpAddRes PJP_AddPjp(PjpAddReq Req)
        {            
            BAL.PJP b = new BAL.PJP();
            return b.AddPjp(Req, tokenNo);
        }
        /// <summary>
        /// Delete and clear both return PjpDeleteRes but take different request types, PjpDeleteReq
        /// and PjpClearReq.
        /// </summary>
        public PjpDeleteRes PJP_DeletePjpDetails(PjpDeleteReq Req)
        {
            BAL.PJP b = new BAL.PJP();
            return b.DeletePjpDetails(Req, tokenNo);
        }
        public PjpDeleteRes PJP_ClearPjpDetails(PjpClearReq Req)
        {
            BAL.PJP b = new BAL.PJP();
            return b.ClearPjpDetails(Req, tokenNo);
        }
        public PjpSubmitRes PJP_SubmitPjpDetails(PjpSubmitReq Req)
        {
            BAL.PJP b = new BAL.PJP();
            return b.SubmitPjpDetails(Req, tokenNo);
        }
        /// <summary>
        /// My, archive and pending PJP lists share PjpListReq and PJPGetDataListRes.
        /// </summary>
        public PJPGetDataListRes PJP_MyRequest(PjpListReq Req)
        {
            BAL.PJP b = new BAL.PJP();
            return b.MyRequest(Req, tokenNo);
        }
        public PJPGetDataListRes PJP_ArchiveRequest(PjpListReq Req)
        {
            BAL.PJP b = new BAL.PJP();
            return b.ArchiveRequest(Req, tokenNo);
        }
        public PJPGetDataListRes PJP_PendingRequest(PjpListReq Req)
        {
            BAL.PJP b = new BAL.PJP();
            return b.PendingRequest(Req, tokenNo);
        }
        public PjpViewRes PJP_ViewRequestDetails(PjpViewReq Req)
        {
            BAL.PJP b = new BAL.PJP();
            return b.ViewRequestDetails(Req, tokenNo);
        }
        /// <summary>
        /// Cancel, approve and disapprove share PjpApprovalReq and PjpApprovalRes. The action is
        /// selected by the method called.
        /// </summary>
        public PjpApprovalRes PJP_CancelRequest(PjpApprovalReq Req)
        {
            BAL.PJP b = new BAL.PJP();
            return b.CancelRequest(Req, tokenNo);
        }
        public PjpApprovalRes PJP_ApproveRequest(PjpApprovalReq Req)
        {
            BAL.PJP b = new BAL.PJP();
            return b.ApproveRequest(Req, tokenNo);
        }
        public PjpApprovalRes PJP_DisapproveRequest(PjpApprovalReq Req)
        {
            BAL.PJP b = new BAL.PJP();
            return b.DisapproveRequest(Req, tokenNo);
        }
        #endregion PJP

        #region StationeryRequisition
        /// <summary>
        /// Stationery eligibility, item list and unit list each use their own request type against
        /// StationeryRequisition.
        /// </summary>
        public StationeryBasicRes StationeryReq_CheckEligibility(StationeryBasicReq Req)
        {
            BAL.StationeryRequisition b = new BAL.StationeryRequisition();
            return b.CheckEligibility(Req, tokenNo);
        }
        public StationeryItemRes StationeryReq_GetItemList(StationeryItemReq Req)
        {
            BAL.StationeryRequisition b = new BAL.StationeryRequisition();
            return b.GetItemList(Req, tokenNo);
        }
        public StationeryUnitRes StationeryReq_GetUnitList(StationeryUnitReq Req)
        {
            BAL.StationeryRequisition b = new BAL.StationeryRequisition();
            return b.GetUnitList(Req, tokenNo);
        }
        /// <summary>
        /// Add and delete-list both return StationeryAddRes. The delete call maps to
        /// DeleteStationeryList.
        /// </summary>
        public StationeryAddRes StationeryReq_Add(StationeryAddReq Req)
        {
            BAL.StationeryRequisition b = new BAL.StationeryRequisition();
            return b.Add(Req, tokenNo);
        }
        public StationeryDetailsRes StationeryReq_StationeryList(StationeryDetailsReq Req)
        {
            BAL.StationeryRequisition b = new BAL.StationeryRequisition();
            return b.StationeryList(Req, tokenNo);
        }
        public StationeryAddRes StationeryReq_DeleteList(StationeryDeleteReq Req)
        {
            BAL.StationeryRequisition b = new BAL.StationeryRequisition();
            return b.DeleteStationeryList(Req, tokenNo);
        }
        public StationerySubmitRes StationeryReq_Submit(StationerySubmitReq Req)
        {
            BAL.StationeryRequisition b = new BAL.StationeryRequisition();
            return b.Submit(Req, tokenNo);
        }
        /// <summary>
        /// My, archive and pending stationery lists share StationeryListReq and StationeryRes.
        /// </summary>
        public StationeryRes StationeryReq_MyRequest(StationeryListReq Req)
        {
            BAL.StationeryRequisition b = new BAL.StationeryRequisition();
            return b.MyRequest(Req, tokenNo);
        }
        public StationeryRes StationeryReq_ArchiveRequest(StationeryListReq Req)
        {
            BAL.StationeryRequisition b = new BAL.StationeryRequisition();
            return b.ArchiveRequest(Req, tokenNo);
        }
        public StationeryRes StationeryReq_PendingRequest(StationeryListReq Req)
        {
            BAL.StationeryRequisition b = new BAL.StationeryRequisition();
            return b.PendingRequest(Req, tokenNo);
        }
        public StationeryViewRes StationeryReq_ViewRequest(StationeryViewReq Req)
        {
            BAL.StationeryRequisition b = new BAL.StationeryRequisition();
            return b.ViewRequest(Req, tokenNo);
        }
        #endregion StationeryRequisition

        /// <summary>
        /// This method sits outside any region. It maps to Dashboard.GetDashboardData.
        /// </summary>
        public DashboardRes Dashboard_GetPendingData(DashboardReq Req)
        {
            BAL.Dashboard b = new BAL.Dashboard();
            return b.GetDashboardData(Req, tokenNo);
        }

        /// <summary>
        /// The push notification list is served by UserLogin and takes PendingCountReq, the same
        /// input as GetPendingCount.
        /// </summary>
        public PushNotificationRes UserLogin_GetPushNotificationList(PendingCountReq Req)
        {
            BAL.UserLogin b = new BAL.UserLogin();
            return b.GetPushNotificationList(Req, tokenNo);
        }

        /// <summary>
        /// Marking a notification uses PushNotificatioMarkReq and returns FCMRes.
        /// </summary>
        public FCMRes UserLogin_MarkNotification(PushNotificatioMarkReq Req)
        {
            BAL.UserLogin b = new BAL.UserLogin();
            return b.MarkNotification(Req, tokenNo);
        }
        /// <summary>
        /// Clearing notifications uses PendingCountReq again, so the list, clear and pending count
        /// calls share one request type.
        /// </summary>
        public FCMRes UserLogin_ClearPushNotification(PendingCountReq Req)
        {
            BAL.UserLogin b = new BAL.UserLogin();
            return b.ClearPushNotification(Req, tokenNo);
        }

        #region LocalConveyanceExpenses
        /// <summary>
        /// The city master for local conveyance comes from LocalConveyanceExpenses.GetCityMaster.
        /// </summary>
        public LCCityResList LC_GetCityMaster(LCCityReq Req)
        {
            BAL.LocalConveyanceExpenses b = new BAL.LocalConveyanceExpenses();
            return b.GetCityMaster(Req, tokenNo);
        }
        public LCCheckPolicyRes LC_CheckPolicy(LCCheckPolicyReq Req)
        {
            BAL.LocalConveyanceExpenses b = new BAL.LocalConveyanceExpenses();
            return b.CheckPolicy(Req, tokenNo);
        }
        /// <summary>
        /// The previous-data lookup takes LCCheckPolicyReq, the same request type as
        /// LC_CheckPolicy.
        /// </summary>
        public LCLocalConvList LC_GetPreviousData(LCCheckPolicyReq Req)
        {
            BAL.LocalConveyanceExpenses b = new BAL.LocalConveyanceExpenses();
            return b.GetPreviousData(Req, tokenNo);
        }
        /// <summary>
        /// The save-time check and the final submit both return LCSaveRes but take different
        /// requests, LCSaveReq and LCSubmitReq.
        /// </summary>
        public LCSaveRes LC_CheckOnSaveLocalConv(LCSaveReq Req)
        {
            BAL.LocalConveyanceExpenses b = new BAL.LocalConveyanceExpenses();
            return b.CheckOnSaveLocalConv(Req, tokenNo);
        }
        public LCSaveRes LC_SubmitLocalConveyance(LCSubmitReq Req)
        {
            BAL.LocalConveyanceExpenses b = new BAL.LocalConveyanceExpenses();
            return b.SubmitLocalConveyance(Req, tokenNo);
        }
        /// <summary>
        /// My, archive and pending lists share LCMyDetailsReq and LCMyListRes. They map to
        /// LCMyDetails, LCArchiveDetails and LCPendingDetails.
        /// </summary>
        public LCMyListRes LC_MyDetails(LCMyDetailsReq Req)
        {
            BAL.LocalConveyanceExpenses b = new BAL.LocalConveyanceExpenses();
            return b.LCMyDetails(Req, tokenNo);
        }
        public LCMyListRes LC_ArchiveDetails(LCMyDetailsReq Req)
        {
            BAL.LocalConveyanceExpenses b = new BAL.LocalConveyanceExpenses();
            return b.LCArchiveDetails(Req, tokenNo);
        }
        public LCMyListRes LC_PendingDetails(LCMyDetailsReq Req)
        {
            BAL.LocalConveyanceExpenses b = new BAL.LocalConveyanceExpenses();
            return b.LCPendingDetails(Req, tokenNo);
        }
        public LCViewRes LC_ViewDetails(LCViewReq Req)
        {
            BAL.LocalConveyanceExpenses b = new BAL.LocalConveyanceExpenses();
            return b.LCViewDetails(Req, tokenNo);
        }
        /// <summary>
        /// Approve, disapprove and cancel share LCActionReq. They map to LCApproved, LCDisapproved
        /// and LCCancel.
        /// </summary>
        public LCSaveRes LC_Approve(LCActionReq Req)
        {
            BAL.LocalConveyanceExpenses b = new BAL.LocalConveyanceExpenses();
            return b.LCApproved(Req, tokenNo);
        }
        public LCSaveRes LC_Disapproved(LCActionReq Req)
        {
            BAL.LocalConveyanceExpenses b = new BAL.LocalConveyanceExpenses();
            return b.LCDisapproved(Req, tokenNo);
        }
        public LCSaveRes LC_Cancel(LCActionReq Req)
        {
            BAL.LocalConveyanceExpenses b = new BAL.LocalConveyanceExpenses();
            return b.LCCancel(Req, tokenNo);
        }
        #endregion LocalConveyanceExpenses
        #region EmployeeDirectory
        /// <summary>
        /// The directory master list comes from EmpDirectory.GetDirectoryMasterList.
        /// </summary>
        public DirMasterRes Dir_DirectoryMaster(DirMasterReq Req)
        {
            BAL.EmpDirectory b = new BAL.EmpDirectory();
            return b.GetDirectoryMasterList(Req, tokenNo);
        }
        public EmpDirRes Dir_EmployeeList(EmpDirReq Req)
        {
            BAL.EmpDirectory b = new BAL.EmpDirectory();
            return b.EmpDirectoryList(Req, tokenNo);
        }
        /// <summary>
        /// The SAP directory list takes the same EmpDirReq as Dir_EmployeeList but returns
        /// SAPEmpDirRes.
        /// </summary>
        public SAPEmpDirRes SAPDir_EmployeeList(EmpDirReq Req)
        {
            BAL.EmpDirectory b = new BAL.EmpDirectory();
            return b.SAPEmpDirectoryList(Req, tokenNo);
        }
        #endregion EmployeeDirectory

        /// <summary>
        /// Salary slip and Form B share SalarySlipReq and return FCMRes. They go to different
        /// UserLogin methods.
        /// </summary>
        public FCMRes GetSalarySlip(SalarySlipReq Req)
        {
            BAL.UserLogin b = new BAL.UserLogin();
            return b.GetSalarySlip(Req, tokenNo);
        }
        public FCMRes GetFormB(SalarySlipReq Req)
        {
            BAL.UserLogin b = new BAL.UserLogin();
            return b.GetFormB(Req, tokenNo);
        }
        /// <summary>
        /// Circulars are listed through UserLogin.CircularsList.
        /// </summary>
        public CircularsRes CircularsList(CircularsReq Req)
        {
            BAL.UserLogin b = new BAL.UserLogin();
            return b.CircularsList(Req, tokenNo);
        }
        /// <summary>
        /// Employee wishes details come from UserLogin.EmpWishesDetails as EmpBirthWishRes.
        /// </summary>
        public EmpBirthWishRes EmpWishesDetails(EmpBirthWishReq Req)
        {
            BAL.UserLogin b = new BAL.UserLogin();
            return b.EmpWishesDetails(Req, tokenNo);
        }

        /// <summary>
        /// The anniversary list sits outside the HRCorner region but goes to HR_Corner with the
        /// same types as the birthday list.
        /// </summary>
        public EmpBirthdayRes AniversaryList(EmpBirthdayReq Req)
        {
            BAL.HR_Corner b = new BAL.HR_Corner();
            return b.AniversaryList(Req, tokenNo);
        }

        /// <summary>
        /// One call covers both adding and updating an employee master record through EmpDirectory.
        /// </summary>
        public EmpMasterRes EmpMasterAddUpdate(EmpMastersReq Req)
        {
            BAL.EmpDirectory b = new BAL.EmpDirectory();
            return b.EmpMasterAddUpdate(Req, tokenNo);
        }
    }
}
