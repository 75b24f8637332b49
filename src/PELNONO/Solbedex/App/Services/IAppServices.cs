/*
 * Declares the WCF contract in which each operation maps one JSON request type to one JSON
 * response type, under a route equal to the method name except for the one overload that is
 * renamed with Name. Operations are grouped by name prefix (OD_, ConOD_, SL_, GP_, CompOff_,
 * Leave_ and ConLeave_, HRCorner_, HelpDesk_, MyPage_, GHB_, TR_, TaxtReq_, PJP_, StationeryReq_,
 * UserLogin_, LC_, Dir_). Within a group, the list and action operations mostly share one request
 * type and one response type, so changing such a type changes the JSON of several routes at once.
 * Each call carries its whole input in its body, and the contract needs no call order. The
 * directory and employee-master operations use the same types as the EmpDirectory methods, which
 * also take a tokenNo and compare it with the request's TokenNo.
 */
using System.ServiceModel;
using System.ServiceModel.Web;
using PELNONO.Solbedex.App.Services.BAL;
using PELNONO.Solbedex.AppServices;

namespace PELNONO.Solbedex.App.Services
{
    /// <summary>
    /// The service contract of AppServices: every operation is a JSON POST to
    /// AppServices.svc/{operation name}, with the request object as the whole body.
    /// </summary>
    [ServiceContract]
    public interface IAppServices
    {
        /// <summary>
        /// With BodyStyle Bare, the JSON body is deserialized straight into
        /// RegistrationBtnStatusReq and the returned object is the whole response body, with no
        /// wrapper element named after the operation; the same holds for every operation below.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "RegistrationBtnStatus", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        RegistrationBtnStatusRes RegistrationBtnStatus(RegistrationBtnStatusReq Req);
        /// <summary>
        /// Shares ContactDetailsReq with GetMenuVisability, so a member added to that type is
        /// received by both routes. The parameter name loginReq plays no part on the wire because
        /// the body is bare.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetContactDetails", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        ContactDetailsRes GetContactDetails(ContactDetailsReq loginReq);
        /// <summary>
        /// Returns LoginRes, the same type as ClientAuthenticate and LogoutAuth, so a change to
        /// LoginRes changes the JSON of all three responses.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "UpdateEmpProfile", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        LoginRes UpdateEmpProfile(UpdateEmpProfile loginReq);
        /// <summary>
        /// Returns ForgotPasswordRess, a separate type from the ForgotPasswordRes of
        /// ForgetPassword; the two names differ only by the trailing s, so edits to one do not
        /// reach the other.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "ChangePassword", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        ForgotPasswordRess ChangePassword(ChangePwdReq Req);
        /// <summary>
        /// LoginReq is used by this operation alone in the contract, while its LoginRes response is
        /// shared with UpdateEmpProfile and LogoutAuth.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "ClientAuthenticate", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        LoginRes ClientAuthenticate(LoginReq loginReq);
        /// <summary>
        /// Takes its own LogoutReq but answers with LoginRes, so a client reads logout and login
        /// replies with the same response shape.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "LogoutAuth", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        LoginRes LogoutAuth(LogoutReq Req);
        /// <summary>
        /// FCMRes is also the response of UserLogin_MarkNotification,
        /// UserLogin_ClearPushNotification, GetSalarySlip and GetFormB, so its members have to suit
        /// all five routes.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "SaveFCMDeviceID", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        FCMRes SaveFCMDeviceID(FCMReq loginReq);
        /// <summary>
        /// Takes the same ContactDetailsReq as GetContactDetails but returns MenuVisableRes, so one
        /// request object can be posted to both routes.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetMenuVisability", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        MenuVisableRes GetMenuVisability(ContactDetailsReq Req);
        /// <summary>
        /// InOutInput and InOutOutput do not follow the Req/Res naming of the other types, and no
        /// other operation here uses them.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "SavePunchInOutDetails", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        InOutOutput SavePunchInOutDetails(InOutInput Req);
        /// <summary>
        /// AttendanceReq and MyAttendanceResList appear only in this operation.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetMyAttendance", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        MyAttendanceResList GetMyAttendance(AttendanceReq Req);
        /// <summary>
        /// InOutReq is a different type from the InOutInput that SavePunchInOutDetails takes, so
        /// the status call and the punch call have separate request shapes.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetInOutStatus", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        InOutStatusRes GetInOutStatus(InOutReq Req);
        /// <summary>
        /// CalendarReq and CalendarResList are used by no other operation in the contract.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetAttendanceCalendar", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        CalendarResList GetAttendanceCalendar(CalendarReq Req);
        /// <summary>
        /// Takes LocationReq, the same request type as GetLocationList, but returns HolidayYearRes.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetHolidayYear", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        HolidayYearRes GetHolidayYear(LocationReq Req);
        /// <summary>
        /// Takes HolidayReq rather than the LocationReq of GetHolidayYear, so the holiday list
        /// reads its input from a different request shape than the year list.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetHolidayList", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        HolidayCalRes GetHolidayList(HolidayReq Req);
        /// <summary>
        /// Shares LocationReq with GetHolidayYear; only the route and the response type tell the
        /// two apart.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetLocationList", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        LocationRes GetLocationList(LocationReq Req);
        /// <summary>
        /// Returns ForgotPasswordRes, distinct from ChangePassword's ForgotPasswordRess, so the two
        /// password replies can change shape independently.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "ForgetPassword", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        ForgotPasswordRes ForgetPassword(ForgetPwdReq Req);
        /// <summary>
        /// PendingCountReq is also the request of UserLogin_GetPushNotificationList and
        /// UserLogin_ClearPushNotification.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetPendingCount", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        PendingCountRes GetPendingCount(PendingCountReq Req);
        /// <summary>
        /// First of the OD_ operations; ARBasicReq and ARBasicResList are used by this operation
        /// only.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "OD_GetBasicDetails", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        ARBasicResList OD_GetBasicDetails(ARBasicReq Req);
        /// <summary>
        /// AttendanceRegularizationRes is also returned by OD_CancelRequest, OD_CancellationApprove
        /// and OD_CancellationDisapprove, so submit and cancellation replies share one shape.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "OD_SubmitRequest", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        AttendanceRegularizationRes OD_SubmitRequest(RegularizationReq Req);
        /// <summary>
        /// ARGetListReq and ARGetDataListRes serve five list routes: OD_MyRequest,
        /// OD_ArchiveRequest, OD_PendingRequest, ConOD_ArchiveRequest and ConOD_PendingRequest.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "OD_MyRequest", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        ARGetDataListRes OD_MyRequest(ARGetListReq Req);
        /// <summary>
        /// Same request and response types as OD_MyRequest; only the route tells these list
        /// operations apart.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "OD_ArchiveRequest", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        ARGetDataListRes OD_ArchiveRequest(ARGetListReq Req);
        /// <summary>
        /// Same types as OD_MyRequest and OD_ArchiveRequest, so a client can post one ARGetListReq
        /// body to any of the three routes.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "OD_PendingRequest", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        ARGetDataListRes OD_PendingRequest(ARGetListReq Req);
        /// <summary>
        /// ViewRegularizationReq and ViewAttendanceRegularizationRes are shared with
        /// ConOD_ViewRequestDetails.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "OD_ViewRequestDetails", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        ViewAttendanceRegularizationRes OD_ViewRequestDetails(ViewRegularizationReq Req);
        /// <summary>
        /// RegularizationActionReq and RegularizationActionRes are shared by five action routes:
        /// approve, disapprove and cancelled here, plus ConOD_ApproveRequest and
        /// ConOD_DisapproveRequest.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "OD_ApproveRequest", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        RegularizationActionRes OD_ApproveRequest(RegularizationActionReq Req);
        /// <summary>
        /// Differs from OD_ApproveRequest only by route; both take a RegularizationActionReq and
        /// return RegularizationActionRes.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "OD_DisapproveRequest", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        RegularizationActionRes OD_DisapproveRequest(RegularizationActionReq Req);
        /// <summary>
        /// Takes RegularizationActionReq, not the ARRegCancelledReq that OD_CancelRequest takes, so
        /// the two cancel-related routes expect different bodies.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "OD_CancelledRequest", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        RegularizationActionRes OD_CancelledRequest(RegularizationActionReq Req);
        /// <summary>
        /// ARRegCancelReq and ARRegCancelRes are shared with OD_CancellationPendingList.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "OD_CancellationReqList", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        ARRegCancelRes OD_CancellationReqList(ARRegCancelReq Req);
        /// <summary>
        /// ARRegCancelledReq is the request of OD_CancelRequest, OD_CancellationApprove and
        /// OD_CancellationDisapprove, and all three answer with AttendanceRegularizationRes.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "OD_CancelRequest", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        AttendanceRegularizationRes OD_CancelRequest(ARRegCancelledReq Req);
        /// <summary>
        /// Same request and response types as OD_CancellationReqList.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "OD_CancellationPendingList", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        ARRegCancelRes OD_CancellationPendingList(ARRegCancelReq Req);
        /// <summary>
        /// Takes ARRegCancelledReq like OD_CancelRequest and answers with the
        /// AttendanceRegularizationRes that OD_SubmitRequest also returns.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "OD_CancellationApprove", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        AttendanceRegularizationRes OD_CancellationApprove(ARRegCancelledReq Req);
        /// <summary>
        /// Same types as OD_CancellationApprove; the route alone separates approval from
        /// disapproval of a cancellation.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "OD_CancellationDisapprove", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        AttendanceRegularizationRes OD_CancellationDisapprove(ARRegCancelledReq Req);
        /// <summary>
        /// ARRegCalHourReq and ARRegCalHourRes appear only here.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "OD_HourCalculation", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        ARRegCalHourRes OD_HourCalculation(ARRegCalHourReq Req);
        /// <summary>
        /// The ConOD_ operations reuse the OD_ types, so a change to ARGetListReq or
        /// ARGetDataListRes affects both groups.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "ConOD_ArchiveRequest", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        ARGetDataListRes ConOD_ArchiveRequest(ARGetListReq Req);
        /// <summary>
        /// Same types as OD_PendingRequest.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "ConOD_PendingRequest", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        ARGetDataListRes ConOD_PendingRequest(ARGetListReq Req);
        /// <summary>
        /// Same types as OD_ViewRequestDetails.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "ConOD_ViewRequestDetails", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        ViewAttendanceRegularizationRes ConOD_ViewRequestDetails(ViewRegularizationReq Req);
        /// <summary>
        /// Takes RegularizationActionReq like OD_ApproveRequest. In this contract the ConOD_ group
        /// has approve and disapprove routes but no cancel route.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "ConOD_ApproveRequest", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        RegularizationActionRes ConOD_ApproveRequest(RegularizationActionReq Req);
        /// <summary>
        /// Same types as ConOD_ApproveRequest.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "ConOD_DisapproveRequest", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        RegularizationActionRes ConOD_DisapproveRequest(RegularizationActionReq Req);
        /// <summary>
        /// First of the SL_ operations; SLBasicReq and SLBasicResList are used only here.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "SL_GetBasicDetails", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SLBasicResList SL_GetBasicDetails(SLBasicReq Req);
        /// <summary>
        /// This method name is overloaded by the declaration taking SLOnTimeSelectionReq below.
        /// This one keeps the default operation name, which equals the method name and its route.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "SL_GetDataOnShiftFromTimeChange", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SLAttendanceToTimeRes SL_GetDataOnShiftFromTimeChange(SLFromTimeSelectionReq Req);
        /// <summary>
        /// SLOnDateSelectionReq and SLOnDateSelectionRes appear only in this operation.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "SL_GetDataOnDateChange", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SLOnDateSelectionRes SL_GetDataOnDateChange(SLOnDateSelectionReq Req);
        /// <summary>
        /// Name gives this overload the operation name SL_GetDataOnShiftFromTimeChange_OnTime. WCF
        /// requires the operation names of one contract to be unique, so without it the two methods
        /// of the same name would clash when the service opens. The route uses the same suffixed
        /// name.
        /// </summary>
        [OperationContract(Name = "SL_GetDataOnShiftFromTimeChange_OnTime")]
        [WebInvoke(Method = "POST", UriTemplate = "SL_GetDataOnShiftFromTimeChange_OnTime", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SLOnTimeSelectionRes SL_GetDataOnShiftFromTimeChange(SLOnTimeSelectionReq Req);
        /// <summary>
        /// SLRequestSubmitReq and SLRequestSubmitRes are used by this route only.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "SL_SubmitRequest", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SLRequestSubmitRes SL_SubmitRequest(SLRequestSubmitReq Req);
        /// <summary>
        /// SLGetListReq and SLGetDataListRes serve SL_MyRequest, SL_ArchiveRequest and
        /// SL_PendingRequest.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "SL_MyRequest", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SLGetDataListRes SL_MyRequest(SLGetListReq Req);
        /// <summary>
        /// Same types as SL_MyRequest; only the route differs.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "SL_ArchiveRequest", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SLGetDataListRes SL_ArchiveRequest(SLGetListReq Req);
        /// <summary>
        /// Same types as SL_MyRequest and SL_ArchiveRequest.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "SL_PendingRequest", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SLGetDataListRes SL_PendingRequest(SLGetListReq Req);
        /// <summary>
        /// ViewShortLeaveReq and ViewShortLeaveRes are used by this route only.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "SL_ViewRequestDetails", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        ViewShortLeaveRes SL_ViewRequestDetails(ViewShortLeaveReq Req);
        /// <summary>
        /// ShortLeaveActionReq and ShortLeaveActionRes are shared by SL_ApproveRequest,
        /// SL_DisapproveRequest and SL_CancelledRequest.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "SL_ApproveRequest", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        ShortLeaveActionRes SL_ApproveRequest(ShortLeaveActionReq Req);
        /// <summary>
        /// Same types as SL_ApproveRequest; the route alone selects the action.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "SL_DisapproveRequest", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        ShortLeaveActionRes SL_DisapproveRequest(ShortLeaveActionReq Req);
        /// <summary>
        /// Same types as the SL_ approve and disapprove routes.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "SL_CancelledRequest", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        ShortLeaveActionRes SL_CancelledRequest(ShortLeaveActionReq Req);
        /// <summary>
        /// First of the GP_ operations; GPBasicReq and GPBasicResList appear only here.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GP_GetBasicDetails", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        GPBasicResList GP_GetBasicDetails(GPBasicReq Req);
        /// <summary>
        /// GPSubmitReq and GPSubmitRes are used by this route only.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GP_SubmitRequest", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        GPSubmitRes GP_SubmitRequest(GPSubmitReq Req);
        /// <summary>
        /// GPGetListReq and GPGetDataListRes are shared with GP_PendingArchiveRequest.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GP_MyRequest", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        GPGetDataListRes GP_MyRequest(GPGetListReq Req);
        /// <summary>
        /// A single route and a single GPGetListReq cover both pending and archive lists, unlike
        /// the OD_ and SL_ groups, which have a route for each.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GP_PendingArchiveRequest", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        GPGetDataListRes GP_PendingArchiveRequest(GPGetListReq Req);
        /// <summary>
        /// ViewGatePassReq and ViewGatePassRes are used by this route only.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GP_ViewRequestDetails", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        ViewGatePassRes GP_ViewRequestDetails(ViewGatePassReq Req);
        /// <summary>
        /// GatePassActionReq and GatePassActionRes are shared by approve, disapprove, cancelled and
        /// GP_SaveReturnTime.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GP_ApproveRequest", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        GatePassActionRes GP_ApproveRequest(GatePassActionReq Req);
        /// <summary>
        /// Same types as GP_ApproveRequest.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GP_DisapproveRequest", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        GatePassActionRes GP_DisapproveRequest(GatePassActionReq Req);
        /// <summary>
        /// Same types as GP_ApproveRequest and GP_DisapproveRequest.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GP_CancelledRequest", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        GatePassActionRes GP_CancelledRequest(GatePassActionReq Req);
        /// <summary>
        /// Takes the same GatePassActionReq as the approval actions, so any return-time input has
        /// to be carried by that shared type.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GP_SaveReturnTime", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        GatePassActionRes GP_SaveReturnTime(GatePassActionReq Req);
        /// <summary>
        /// CompOffBasicReq and CompOffBasicRes appear only here.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "CompOff_CheckValidation", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        CompOffBasicRes CompOff_CheckValidation(CompOffBasicReq Req);
        /// <summary>
        /// The response type is spelled CompoffSubmitRes, with a lower-case o in off, while the
        /// request is CompOffSubmitReq; searches for one spelling miss the other.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "CompOff_SubmitRequest", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        CompoffSubmitRes CompOff_SubmitRequest(CompOffSubmitReq Req);
        /// <summary>
        /// CompOffGetDataListReq and CompoffGetDataListRes serve CompOff_MyRequest,
        /// CompOff_ArchiveRequest and CompOff_PendingRequest.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "CompOff_MyRequest", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        CompoffGetDataListRes CompOff_MyRequest(CompOffGetDataListReq Req);
        /// <summary>
        /// Same types as CompOff_MyRequest.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "CompOff_ArchiveRequest", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        CompoffGetDataListRes CompOff_ArchiveRequest(CompOffGetDataListReq Req);
        /// <summary>
        /// Same types as CompOff_MyRequest and CompOff_ArchiveRequest.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "CompOff_PendingRequest", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        CompoffGetDataListRes CompOff_PendingRequest(CompOffGetDataListReq Req);
        /// <summary>
        /// The route ends in ViewRequest, not the ViewRequestDetails used by the OD_, SL_ and GP_
        /// groups.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "CompOff_ViewRequest", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        ViewCompOffRes CompOff_ViewRequest(ViewCompOffReq Req);
        /// <summary>
        /// CompOffActionReq and CompOffActionRes are shared by CompOff_Approve, CompOff_Disapprove
        /// and CompOff_Cancel.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "CompOff_Approve", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        CompOffActionRes CompOff_Approve(CompOffActionReq Req);
        /// <summary>
        /// Same types as CompOff_Approve.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "CompOff_Disapprove", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        CompOffActionRes CompOff_Disapprove(CompOffActionReq Req);
        /// <summary>
        /// Same types as CompOff_Approve and CompOff_Disapprove.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "CompOff_Cancel", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        CompOffActionRes CompOff_Cancel(CompOffActionReq Req);
        /// <summary>
        /// CalDaysReq and CalDaysRes are used by this route only.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "Leave_CalculateDays", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        CalDaysRes Leave_CalculateDays(CalDaysReq Req);
        /// <summary>
        /// Has no group prefix although it sits among the Leave_ operations; its types appear
        /// nowhere else.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetFinancialCalendarYear", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        GetFinancialCalendarYearRes GetFinancialCalendarYear(GetFinancialCalendarYearReq Req);
        /// <summary>
        /// Takes LeaveBasicReq, a different request from the LeaveYearReq of
        /// Leave_LeaveGetBalanceOnYear.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "Leave_GetBalance", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        LeaveBalanceTypeResList Leave_GetBalance(LeaveBasicReq Req);
        /// <summary>
        /// LeaveTypeReq and LeaveTypeRes appear only here.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "Leave_GetDataOnLeaveTypeChange", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        LeaveTypeRes Leave_GetDataOnLeaveTypeChange(LeaveTypeReq Req);
        /// <summary>
        /// Method and route start with a lower-case l, unlike the Leave_ routes around them.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "leaveSubmitRequest", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        LeaveSubmitRes leaveSubmitRequest(LeaveSubmitReq Req);
        /// <summary>
        /// The route name has no group prefix; leaveviewReq and leaveviewRes are the same types
        /// that ConViewRequestDetails uses.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "ViewRequestDetails", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        leaveviewRes ViewRequestDetails(leaveviewReq Req);
        /// <summary>
        /// One route here serves both approve and disapprove, unlike the separate routes of the OD_
        /// and SL_ groups. LeaveApprovelReq and LeaveApprovelRes are shared with
        /// ConLeaveApproveDisApprove, and the response type also with Leave_Cancel.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "LeaveApproveDisApprove", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        LeaveApprovelRes LeaveApproveDisApprove(LeaveApprovelReq Req);
        /// <summary>
        /// LeaveListReq and LeaveListRes serve six routes: pending, archive, history, user cancel
        /// details, ConLeave_PendingList and ConLeave_ArchiveList.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "Leave_PendingList", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        LeaveListRes Leave_PendingList(LeaveListReq Req);
        /// <summary>
        /// Same types as Leave_PendingList.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "Leave_ArchiveList", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        LeaveListRes Leave_ArchiveList(LeaveListReq Req);
        /// <summary>
        /// Same types as Leave_PendingList.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "Leave_HistoryList", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        LeaveListRes Leave_HistoryList(LeaveListReq Req);
        /// <summary>
        /// Takes its own LeaveCancelReq but answers with the LeaveApprovelRes of the approve
        /// routes.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "Leave_Cancel", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        LeaveApprovelRes Leave_Cancel(LeaveCancelReq Req);
        /// <summary>
        /// Returns the same LeaveListRes as the pending, archive and history lists, with a
        /// LeaveListReq body.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "Leave_LeaveUserCancelDetails", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        LeaveListRes Leave_LeaveUserCancelDetails(LeaveListReq Req);
        /// <summary>
        /// LeaveYearReq and LeaveYearResList appear only here; the plain balance route,
        /// Leave_GetBalance, takes LeaveBasicReq instead.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "Leave_LeaveGetBalanceOnYear", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        LeaveYearResList Leave_LeaveGetBalanceOnYear(LeaveYearReq Req);
        /// <summary>
        /// Same types as ViewRequestDetails.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "ConViewRequestDetails", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        leaveviewRes ConViewRequestDetails(leaveviewReq Req);
        /// <summary>
        /// Same types as LeaveApproveDisApprove.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "ConLeaveApproveDisApprove", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        LeaveApprovelRes ConLeaveApproveDisApprove(LeaveApprovelReq Req);
        /// <summary>
        /// Same types as Leave_PendingList.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "ConLeave_PendingList", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        LeaveListRes ConLeave_PendingList(LeaveListReq Req);
        /// <summary>
        /// Same types as Leave_ArchiveList.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "ConLeave_ArchiveList", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        LeaveListRes ConLeave_ArchiveList(LeaveListReq Req);
        /// <summary>
        /// MyTeamReq and MyTeamRes are used by this route only.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "MyTeam_GetMemberDetails", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        MyTeamRes MyTeam_GetMemberDetails(MyTeamReq Req);
        /// <summary>
        /// EmpBirthdayReq and EmpBirthdayRes are shared with HRCorner_NewJoineeList and
        /// AniversaryList.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "HRCorner_BirthdayList", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        EmpBirthdayRes HRCorner_BirthdayList(EmpBirthdayReq Req);
        /// <summary>
        /// Same types as HRCorner_BirthdayList.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "HRCorner_NewJoineeList", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        EmpBirthdayRes HRCorner_NewJoineeList(EmpBirthdayReq Req);
        /// <summary>
        /// Both suggestion routes take SuggestionReq and return SuggestionRes, so only the route
        /// differs between them.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "Suggestion_SendWithIdentity", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SuggestionRes Suggestion_SendWithIdentity(SuggestionReq Req);
        /// <summary>
        /// Same types as Suggestion_SendWithIdentity.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "Suggestion_SendByAnonymous", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SuggestionRes Suggestion_SendByAnonymous(SuggestionReq Req);
        /// <summary>
        /// GalleryCategoryRes is returned by both gallery routes, although this one takes
        /// GalleryCategoryReq and the other takes GalleryReq.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "Gallery_PhotoCategoryList", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        GalleryCategoryRes Gallery_PhotoCategoryList(GalleryCategoryReq Req);
        /// <summary>
        /// Returns the same GalleryCategoryRes as Gallery_PhotoCategoryList.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "Gallery_GalleryList", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        GalleryCategoryRes Gallery_GalleryList(GalleryReq Req);
        /// <summary>
        /// HelpDeskReq and HelpDeskDepartmentRes appear only here.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "HelpDesk_DepartmentList", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        HelpDeskDepartmentRes HelpDesk_DepartmentList(HelpDeskReq Req);
        /// <summary>
        /// HelpDeskCategoryRes is also returned by HelpDesk_AdminCategoryList, which takes
        /// HelpDeskCheckAdminReq instead.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "HelpDesk_CategoryList", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        HelpDeskCategoryRes HelpDesk_CategoryList(HelpDeskCategoryReq Req);
        /// <summary>
        /// HelpDeskSubCategoryReq and HelpDeskSubCategoryRes are used by this route only.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "HelpDesk_SubCategoryList", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        HelpDeskSubCategoryRes HelpDesk_SubCategoryList(HelpDeskSubCategoryReq Req);
        /// <summary>
        /// HelpDeskValidateTicketRes is the response of four routes: this one,
        /// HelpDesk_SubmitRequest, HelpDesk_ReassignSubmitRequest and HelpDesk_SubmitStatus.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "HelpDesk_ValidateTicketRefNo", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        HelpDeskValidateTicketRes HelpDesk_ValidateTicketRefNo(HelpDeskValidateTicketReq Req);
        /// <summary>
        /// Takes HelpDeskSubmitReq but returns the same HelpDeskValidateTicketRes as the validation
        /// route.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "HelpDesk_SubmitRequest", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        HelpDeskValidateTicketRes HelpDesk_SubmitRequest(HelpDeskSubmitReq Req);
        /// <summary>
        /// HelpDeskDetailsReq and HelpDeskDetailsRes appear only here.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "HelpDesk_GetDetails", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        HelpDeskDetailsRes HelpDesk_GetDetails(HelpDeskDetailsReq Req);
        /// <summary>
        /// HelpDeskViewReq is shared with HelpDesk_AdminViewDetails, which returns
        /// HelpDeskAdminViewRes instead.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "HelpDesk_ViewDetails", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        HelpDeskViewRes HelpDesk_ViewDetails(HelpDeskViewReq Req);
        /// <summary>
        /// HelpDeskViewRefTicketReq and HelpDeskViewRefTicketRes are used by this route only.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "HelpDesk_ViewRefTicketDetails", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        HelpDeskViewRefTicketRes HelpDesk_ViewRefTicketDetails(HelpDeskViewRefTicketReq Req);
        /// <summary>
        /// HelpDeskCheckAdminReq is the request of this route, HelpDesk_SubmittedByUsersList and
        /// HelpDesk_AdminCategoryList; HelpDeskCheckAdminRes is the response of this route,
        /// HelpDesk_Solved and HelpDesk_Hold.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "HelpDesk_IsHelpDeskAdmin", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        HelpDeskCheckAdminRes HelpDesk_IsHelpDeskAdmin(HelpDeskCheckAdminReq Req);
        /// <summary>
        /// Takes HelpDeskCheckAdminReq and returns SubmittedByRes.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "HelpDesk_SubmittedByUsersList", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SubmittedByRes HelpDesk_SubmittedByUsersList(HelpDeskCheckAdminReq Req);
        /// <summary>
        /// HelpDeskAdminListReq and HelpDeskAdminListRes appear only here.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "HelpDesk_AdminRequestList", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        HelpDeskAdminListRes HelpDesk_AdminRequestList(HelpDeskAdminListReq Req);
        /// <summary>
        /// Takes the same HelpDeskViewReq as HelpDesk_ViewDetails but returns HelpDeskAdminViewRes.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "HelpDesk_AdminViewDetails", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        HelpDeskAdminViewRes HelpDesk_AdminViewDetails(HelpDeskViewReq Req);
        /// <summary>
        /// HelpDeskActionReq is shared with HelpDesk_Hold, and both answer with
        /// HelpDeskCheckAdminRes.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "HelpDesk_Solved", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        HelpDeskCheckAdminRes HelpDesk_Solved(HelpDeskActionReq Req);
        /// <summary>
        /// Same types as HelpDesk_Solved; only the route differs.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "HelpDesk_Hold", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        HelpDeskCheckAdminRes HelpDesk_Hold(HelpDeskActionReq Req);
        /// <summary>
        /// Takes HelpDeskReassignSubmitReq and returns the shared HelpDeskValidateTicketRes.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "HelpDesk_ReassignSubmitRequest", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        HelpDeskValidateTicketRes HelpDesk_ReassignSubmitRequest(HelpDeskReassignSubmitReq Req);
        /// <summary>
        /// Returns the same HelpDeskCategoryRes as HelpDesk_CategoryList, from a
        /// HelpDeskCheckAdminReq body.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "HelpDesk_AdminCategoryList", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        HelpDeskCategoryRes HelpDesk_AdminCategoryList(HelpDeskCheckAdminReq Req);
        /// <summary>
        /// Takes HelpDeskSubmitStatusReq and returns the shared HelpDeskValidateTicketRes.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "HelpDesk_SubmitStatus", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        HelpDeskValidateTicketRes HelpDesk_SubmitStatus(HelpDeskSubmitStatusReq Req);
        /// <summary>
        /// OpinionPollReq and OpinionPollRes appear only here.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "MyPage_GetOpinionPoll", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        OpinionPollRes MyPage_GetOpinionPoll(OpinionPollReq Req);
        /// <summary>
        /// SurveyListReq and SurveyRes are used by this route only.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "MyPage_GetSurveyList", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SurveyRes MyPage_GetSurveyList(SurveyListReq Req);
        /// <summary>
        /// DailyNotesRes is returned by MyPage_DailyNotesSubmit, MyPage_DailyNotesDelete and
        /// MyPage_UpdateProfilePic.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "MyPage_DailyNotesSubmit", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        DailyNotesRes MyPage_DailyNotesSubmit(DailyNotesSaveReq Req);
        /// <summary>
        /// DailyNotesReq and DailyNotesListRes appear only here.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "MyPage_GetNotesList", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        DailyNotesListRes MyPage_GetNotesList(DailyNotesReq Req);
        /// <summary>
        /// Takes DailyNotesDeleteReq and returns the shared DailyNotesRes.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "MyPage_DailyNotesDelete", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        DailyNotesRes MyPage_DailyNotesDelete(DailyNotesDeleteReq Req);
        /// <summary>
        /// Takes UpdateProfilePicReq but answers with DailyNotesRes, so a change to that type also
        /// changes this reply.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "MyPage_UpdateProfilePic", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        DailyNotesRes MyPage_UpdateProfilePic(UpdateProfilePicReq Req);
        /// <summary>
        /// MyOfficesReq and MyOfficesRes are used by this route only.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "MyPage_GetMyOfficesList", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        MyOfficesRes MyPage_GetMyOfficesList(MyOfficesReq Req);
        /// <summary>
        /// GHLocationReq and GHLocationRes appear only here.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GHB_GetLocation", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        GHLocationRes GHB_GetLocation(GHLocationReq Req);
        /// <summary>
        /// GHSubmitReq and GHSubmitRes are used by this route only.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GHB_Submit", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        GHSubmitRes GHB_Submit(GHSubmitReq Req);
        /// <summary>
        /// TravelRequisitionCityReq and TravelRequisitionCityResList appear only here.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "TR_GetCityMaster", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        TravelRequisitionCityResList TR_GetCityMaster(TravelRequisitionCityReq Req);
        /// <summary>
        /// TravelRequisitionClassReq and TravelRequisitionClassResList are used by this route only.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "TR_GetClassMaster", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        TravelRequisitionClassResList TR_GetClassMaster(TravelRequisitionClassReq Req);
        /// <summary>
        /// TRClassEligibityRes is returned by five TR_ routes: this one, both add routes and both
        /// delete routes.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "TR_GetClassEligibity", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        TRClassEligibityRes TR_GetClassEligibity(TRClassEligibityReq Req);
        /// <summary>
        /// TRAddMainDetailsReq and TRAddMainDetailsRes are shared with TR_SubmitRequest.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "TR_SaveMainDetails", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        TRAddMainDetailsRes TR_SaveMainDetails(TRAddMainDetailsReq Req);
        /// <summary>
        /// Takes TRAddReq and returns the shared TRClassEligibityRes.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "TR_AddTravelRequisition", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        TRClassEligibityRes TR_AddTravelRequisition(TRAddReq Req);
        /// <summary>
        /// Takes TRAddAccommodationReq and returns the shared TRClassEligibityRes.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "TR_AddAccommodationDetails", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        TRClassEligibityRes TR_AddAccommodationDetails(TRAddAccommodationReq Req);
        /// <summary>
        /// TRDetailsReq and TRDetailsRes appear only here.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "TR_GetTravelRequisitionList", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        TRDetailsRes TR_GetTravelRequisitionList(TRDetailsReq Req);
        /// <summary>
        /// TRDeleteReq is shared with TR_DeleteAccommodationRequest, and both answer with
        /// TRClassEligibityRes.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "TR_DeleteTravelRequisitionRequest", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        TRClassEligibityRes TR_DeleteTravelRequisitionRequest(TRDeleteReq Req);
        /// <summary>
        /// TRAccommodationReq and TRAccommodationRes are used by this route only.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "TR_GetAccommodationList", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        TRAccommodationRes TR_GetAccommodationList(TRAccommodationReq Req);
        /// <summary>
        /// Same types as TR_DeleteTravelRequisitionRequest; only the route selects what is deleted.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "TR_DeleteAccommodationRequest", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        TRClassEligibityRes TR_DeleteAccommodationRequest(TRDeleteReq Req);
        /// <summary>
        /// Same types as TR_SaveMainDetails; only the route separates saving from submitting.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "TR_SubmitRequest", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        TRAddMainDetailsRes TR_SubmitRequest(TRAddMainDetailsReq Req);
        /// <summary>
        /// TRListReq and TRRequestRes serve TR_MyRequest, TR_ArchiveRequest and TR_PendingRequest.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "TR_MyRequest", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        TRRequestRes TR_MyRequest(TRListReq Req);
        /// <summary>
        /// Same types as TR_MyRequest.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "TR_ArchiveRequest", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        TRRequestRes TR_ArchiveRequest(TRListReq Req);
        /// <summary>
        /// Same types as TR_MyRequest and TR_ArchiveRequest.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "TR_PendingRequest", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        TRRequestRes TR_PendingRequest(TRListReq Req);
        /// <summary>
        /// The route prefix is spelled TaxtReq_ while the types are named TaxiRequisition, so
        /// clients must post to the route exactly as it is written in the UriTemplate.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "TaxtReq_CheckEmployeeEligibility", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        TaxiRequisitionBasicRes TaxtReq_CheckEmployeeEligibility(TaxiRequisitionBasicReq Req);
        /// <summary>
        /// TaxiRequisitionSubmitReq and TaxiRequisitionSubmitRes appear only here.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "TaxtReq_Submit", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        TaxiRequisitionSubmitRes TaxtReq_Submit(TaxiRequisitionSubmitReq Req);
        /// <summary>
        /// Takes PjpBasicReq and returns PjpLocationRes; neither type is used elsewhere.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "PJP_CheckEligibility", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        PjpLocationRes PJP_CheckEligibility(PjpBasicReq Req);
        /// <summary>
        /// PjpAddReq and PjpAddRes are used by this route only.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "PJP_AddPjp", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        PjpAddRes PJP_AddPjp(PjpAddReq Req);
        /// <summary>
        /// PjpDeleteRes is shared with PJP_ClearPjpDetails, although the requests differ
        /// (PjpDeleteReq here, PjpClearReq there).
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "PJP_DeletePjpDetails", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        PjpDeleteRes PJP_DeletePjpDetails(PjpDeleteReq Req);
        /// <summary>
        /// Returns the same PjpDeleteRes as PJP_DeletePjpDetails.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "PJP_ClearPjpDetails", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        PjpDeleteRes PJP_ClearPjpDetails(PjpClearReq Req);
        /// <summary>
        /// PjpSubmitReq and PjpSubmitRes appear only here.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "PJP_SubmitPjpDetails", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        PjpSubmitRes PJP_SubmitPjpDetails(PjpSubmitReq Req);
        /// <summary>
        /// PjpListReq and PJPGetDataListRes serve PJP_MyRequest, PJP_ArchiveRequest and
        /// PJP_PendingRequest.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "PJP_MyRequest", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        PJPGetDataListRes PJP_MyRequest(PjpListReq Req);
        /// <summary>
        /// Same types as PJP_MyRequest.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "PJP_ArchiveRequest", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        PJPGetDataListRes PJP_ArchiveRequest(PjpListReq Req);
        /// <summary>
        /// Same types as PJP_MyRequest and PJP_ArchiveRequest.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "PJP_PendingRequest", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        PJPGetDataListRes PJP_PendingRequest(PjpListReq Req);
        /// <summary>
        /// PjpViewReq and PjpViewRes are used by this route only.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "PJP_ViewRequestDetails", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        PjpViewRes PJP_ViewRequestDetails(PjpViewReq Req);
        /// <summary>
        /// PjpApprovalReq and PjpApprovalRes are shared by PJP_CancelRequest, PJP_ApproveRequest
        /// and PJP_DisapproveRequest.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "PJP_CancelRequest", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        PjpApprovalRes PJP_CancelRequest(PjpApprovalReq Req);
        /// <summary>
        /// Same types as PJP_CancelRequest.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "PJP_ApproveRequest", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        PjpApprovalRes PJP_ApproveRequest(PjpApprovalReq Req);
        /// <summary>
        /// Same types as PJP_ApproveRequest; the route alone selects the action.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "PJP_DisapproveRequest", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        PjpApprovalRes PJP_DisapproveRequest(PjpApprovalReq Req);
        /// <summary>
        /// StationeryBasicReq and StationeryBasicRes appear only here.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "StationeryReq_CheckEligibility", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        StationeryBasicRes StationeryReq_CheckEligibility(StationeryBasicReq Req);
        /// <summary>
        /// StationeryItemReq and StationeryItemRes are used by this route only.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "StationeryReq_GetItemList", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        StationeryItemRes StationeryReq_GetItemList(StationeryItemReq Req);
        /// <summary>
        /// StationeryUnitReq and StationeryUnitRes appear only here.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "StationeryReq_GetUnitList", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        StationeryUnitRes StationeryReq_GetUnitList(StationeryUnitReq Req);
        /// <summary>
        /// StationeryAddRes is also returned by StationeryReq_DeleteList.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "StationeryReq_Add", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        StationeryAddRes StationeryReq_Add(StationeryAddReq Req);
        /// <summary>
        /// StationeryDetailsReq and StationeryDetailsRes are used by this route only.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "StationeryReq_StationeryList", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        StationeryDetailsRes StationeryReq_StationeryList(StationeryDetailsReq Req);
        /// <summary>
        /// Takes StationeryDeleteReq and returns the same StationeryAddRes as StationeryReq_Add.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "StationeryReq_DeleteList", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        StationeryAddRes StationeryReq_DeleteList(StationeryDeleteReq Req);
        /// <summary>
        /// StationerySubmitReq and StationerySubmitRes appear only here.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "StationeryReq_Submit", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        StationerySubmitRes StationeryReq_Submit(StationerySubmitReq Req);
        /// <summary>
        /// StationeryListReq and StationeryRes serve StationeryReq_MyRequest,
        /// StationeryReq_ArchiveRequest and StationeryReq_PendingRequest.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "StationeryReq_MyRequest", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        StationeryRes StationeryReq_MyRequest(StationeryListReq Req);
        /// <summary>
        /// Same types as StationeryReq_MyRequest.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "StationeryReq_ArchiveRequest", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        StationeryRes StationeryReq_ArchiveRequest(StationeryListReq Req);
        /// <summary>
        /// Same types as StationeryReq_MyRequest and StationeryReq_ArchiveRequest.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "StationeryReq_PendingRequest", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        StationeryRes StationeryReq_PendingRequest(StationeryListReq Req);
        /// <summary>
        /// StationeryViewReq and StationeryViewRes are used by this route only.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "StationeryReq_ViewRequest", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        StationeryViewRes StationeryReq_ViewRequest(StationeryViewReq Req);
        /// <summary>
        /// DashboardReq and DashboardRes appear only here.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "Dashboard_GetPendingData", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        DashboardRes Dashboard_GetPendingData(DashboardReq Req);
        /// <summary>
        /// Takes the same PendingCountReq as GetPendingCount and UserLogin_ClearPushNotification,
        /// and returns PushNotificationRes.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "UserLogin_GetPushNotificationList", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        PushNotificationRes UserLogin_GetPushNotificationList(PendingCountReq Req);
        /// <summary>
        /// Takes PushNotificatioMarkReq, spelled as shown, and returns the shared FCMRes.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "UserLogin_MarkNotification", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        FCMRes UserLogin_MarkNotification(PushNotificatioMarkReq Req);
        /// <summary>
        /// Takes PendingCountReq and returns FCMRes, the same pair of types used elsewhere for the
        /// count and the mark routes.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "UserLogin_ClearPushNotification", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        FCMRes UserLogin_ClearPushNotification(PendingCountReq Req);
        /// <summary>
        /// LCCityReq and LCCityResList appear only here.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "LC_GetCityMaster", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        LCCityResList LC_GetCityMaster(LCCityReq Req);
        /// <summary>
        /// LCCheckPolicyReq is shared with LC_GetPreviousData, which returns LCLocalConvList
        /// instead.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "LC_CheckPolicy", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        LCCheckPolicyRes LC_CheckPolicy(LCCheckPolicyReq Req);
        /// <summary>
        /// Takes the same LCCheckPolicyReq as LC_CheckPolicy.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "LC_GetPreviousData", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        LCLocalConvList LC_GetPreviousData(LCCheckPolicyReq Req);
        /// <summary>
        /// LCSaveRes is returned by five LC_ routes: this one, submit, approve, disapproved and
        /// cancel.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "LC_CheckOnSaveLocalConv", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        LCSaveRes LC_CheckOnSaveLocalConv(LCSaveReq Req);
        /// <summary>
        /// Takes LCSubmitReq and returns the shared LCSaveRes.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "LC_SubmitLocalConveyance", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        LCSaveRes LC_SubmitLocalConveyance(LCSubmitReq Req);
        /// <summary>
        /// LCMyDetailsReq and LCMyListRes serve LC_MyDetails, LC_ArchiveDetails and
        /// LC_PendingDetails.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "LC_MyDetails", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        LCMyListRes LC_MyDetails(LCMyDetailsReq Req);
        /// <summary>
        /// Same types as LC_MyDetails.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "LC_ArchiveDetails", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        LCMyListRes LC_ArchiveDetails(LCMyDetailsReq Req);
        /// <summary>
        /// Same types as LC_MyDetails and LC_ArchiveDetails.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "LC_PendingDetails", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        LCMyListRes LC_PendingDetails(LCMyDetailsReq Req);
        /// <summary>
        /// LCViewReq and LCViewRes are used by this route only.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "LC_ViewDetails", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        LCViewRes LC_ViewDetails(LCViewReq Req);
        /// <summary>
        /// LCActionReq is shared by LC_Approve, LC_Disapproved and LC_Cancel, and all three answer
        /// with LCSaveRes.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "LC_Approve", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        LCSaveRes LC_Approve(LCActionReq Req);
        /// <summary>
        /// The route ends in Disapproved, unlike the Disapprove routes of the other groups; it uses
        /// the same types as LC_Approve.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "LC_Disapproved", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        LCSaveRes LC_Disapproved(LCActionReq Req);
        /// <summary>
        /// Same types as LC_Approve and LC_Disapproved.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "LC_Cancel", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        LCSaveRes LC_Cancel(LCActionReq Req);
        /// <summary>
        /// Same request and response types as EmpDirectory.GetDirectoryMasterList, which also takes
        /// a tokenNo and answers "Invalid Token Number." when it differs from Req.TokenNo.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "Dir_DirectoryMaster", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        DirMasterRes Dir_DirectoryMaster(DirMasterReq Req);
        /// <summary>
        /// EmpDirReq is shared with SAPDir_EmployeeList; EmpDirectory builds the same seven filter
        /// parameters from it for both, in GetDirectoryParams.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "Dir_EmployeeList", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        EmpDirRes Dir_EmployeeList(EmpDirReq Req);
        /// <summary>
        /// Same request as Dir_EmployeeList but returns SAPEmpDirRes, the type
        /// EmpDirectory.SAPEmpDirectoryList fills from SAPEmpDirectory_Select.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "SAPDir_EmployeeList", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SAPEmpDirRes SAPDir_EmployeeList(EmpDirReq Req);
        /// <summary>
        /// SalarySlipReq is shared with GetFormB, and both answer with FCMRes.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetSalarySlip", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        FCMRes GetSalarySlip(SalarySlipReq Req);
        /// <summary>
        /// Same types as GetSalarySlip; only the route differs.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetFormB", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        FCMRes GetFormB(SalarySlipReq Req);
        /// <summary>
        /// CircularsReq and CircularsRes appear only here.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "CircularsList", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        CircularsRes CircularsList(CircularsReq Req);
        /// <summary>
        /// EmpBirthWishReq and EmpBirthWishRes are used by this route only.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "EmpWishesDetails", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        EmpBirthWishRes EmpWishesDetails(EmpBirthWishReq Req);
        /// <summary>
        /// Uses the same EmpBirthdayReq and EmpBirthdayRes as the HRCorner_ birthday and new-joinee
        /// lists, but without their prefix.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "AniversaryList", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        EmpBirthdayRes AniversaryList(EmpBirthdayReq Req);
        /// <summary>
        /// EmpDirectory.EmpMasterAddUpdate turns every public property of EmpMastersReq except
        /// TokenNo into a stored procedure parameter, so a member added to this request type
        /// changes both the accepted JSON and the parameters sent to EmpMaster_AddUpdate.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "EmpMasterAddUpdate", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        EmpMasterRes EmpMasterAddUpdate(EmpMastersReq Req);
    }
}
