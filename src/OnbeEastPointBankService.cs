/*
 * Serves point-balance requests for a participant. It checks two account parameters, calls an
 * external card service through an asynchronous helper, and turns the returned available balance,
 * divided by 100, into a two-decimal string. Control runs from the public PointBalance wrapper,
 * which turns any exception into a PROCESS_FAILURE status, through validation and
 * ProcessPointBalanceResponse into InvokeOnbeEastPointBalance, which makes the call and maps
 * responses, timeouts and error bodies to a ServiceStatus. Status values come from pipe-delimited
 * ErrorFields strings that PopulateStatus splits into a code, a detailed message and a status
 * message. The instance keeps the caller's event and a child provider event in fields, so each
 * request overwrites what the previous one stored. Of the public operations, only the balance
 * inquiry contacts the external service.
 */
using MarsFramework;
using MarsFramework.Entities;
using MarsFramework.Helpers;
using MarsFramework.Interfaces;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Web.Script.Serialization;
using Maritz.MMS.Entities.Core;
using Maritz.MMS.Entities.PointsBank;
using Maritz.MMS.Entities.Performance;
using Maritz.MMS.Entities.Performance.Interfaces;
using System.Configuration;



namespace OnbeEast
{
    /// <summary>
    /// Derives from MarshalByRefObject so that a host in another AppDomain can call it through a
    /// proxy; the AppDomain's FriendlyName is attached to every log entry.
    /// </summary>
    public class OnbeEastPointBankService : MarshalByRefObject, IPointsBankImpl, IDisposable
    {
        /// <summary>
        /// One JavaScriptSerializer serves both success payloads and error bodies; it throws
        /// ArgumentException on text that is not JSON, and GetMarsStatusFromOnbeEastResponse relies
        /// on that to tell plain text from JSON.
        /// </summary>
        private JavaScriptSerializer serializer = new JavaScriptSerializer();
        /// <summary>
        /// Holds the caller's event, set at the start of each balance request; it becomes the
        /// provider event's parent and supplies its client name. The public wrappers log exceptions
        /// against it, so a failure before it is set logs against the previous request's event, or
        /// null.
        /// </summary>
        private IEvent marsEvent = null;
        /// <summary>
        /// Child event for one external call: InitializeProviderEvent creates and publishes it, and
        /// UpdateProviderEvent closes and republishes it.
        /// </summary>
        private IEvent providerEvent = null;
        private bool disposed = false;



        //Method to convert Response JSON string message into Mars defined error format
        private Maritz.MMS.Entities.Core.ServiceStatus GetMarsStatusFromOnbeEastResponse(string responseErrorMessage)
        {
            // Always returns a status built from ErrorFields.FAIL; only DisplayMessage depends on
            // the body. JSON with a non-null reason becomes title|reason|invalidParameters, with
            // the last part empty when that token is absent. Other JSON is read as an
            // account-inquiry payload and becomes _meta.subCode|_meta.operationStatus.
            Maritz.MMS.Entities.Core.ServiceStatus serviceStatus = null;
            try
            {

                // Deserializing here first means non-JSON text fails with ArgumentException before
                // JObject.Parse runs. A null argument also lands in that catch, because
                // ArgumentNullException derives from ArgumentException.
                OnbeError onbeErrorMessage = serializer.Deserialize<OnbeError>(responseErrorMessage);
                JObject parsedJson = JObject.Parse(responseErrorMessage);


                serviceStatus = PopulateStatus(ErrorFields.FAIL, null, true);

                if (onbeErrorMessage.reason != null)
                {
                    serviceStatus.DisplayMessage = onbeErrorMessage.title + "|" + onbeErrorMessage.reason + "|" +
                                           (parsedJson.SelectToken("invalidParameters"))?.ToString();
                }
                else
                {
                    // A JSON body with neither reason nor _meta throws NullReferenceException on
                    // the next line, and the general catch below rethrows it.
                    AccountInquiryResponse accountInquiryMessage = serializer.Deserialize<AccountInquiryResponse>(responseErrorMessage);
                    serviceStatus.DisplayMessage = accountInquiryMessage._meta.subCode + "|" +
                                           (parsedJson.SelectToken("_meta.operationStatus"))?.ToString();
                }

            }
            catch (ArgumentException)
            {

                // Plain text, such as a WebException message, ends up here and is copied verbatim
                // into DisplayMessage under the FAIL code.
                serviceStatus = PopulateStatus(ErrorFields.FAIL, null, true);
                serviceStatus.DisplayMessage = responseErrorMessage;
            }
            catch (Exception ex)
            {
                // Any other failure is rethrown, so the caller decides the status. Inside
                // InvokeOnbeEastPointBalance's try block, its general catch maps the rethrow to
                // SUBSYTEM_EXCEPTION. From inside its WebException catch, the rethrow escapes to
                // the public PointBalance wrapper and becomes PROCESS_FAILURE.
                string errorObjectType = ex.GetType().ToString();
                serviceStatus = PopulateStatus(ErrorFields.FAIL, null, true);
                serviceStatus.DisplayMessage = responseErrorMessage + "|" + errorObjectType;
                throw;
            }
            return serviceStatus;
        }



        //Method to convert Mars Error message to respective Status code
        private long GetStatusCodeFromErrorMessage(string errorMessage)
        {
            // Returns the leading pipe-delimited number, or 0 for null, blank or non-numeric
            // input; for example "15|Detail|Message" gives 15 and "x|y" gives 0. Used to compare a
            // ServiceStatus code against an ErrorFields constant and to fill the ErrorCode
            // placeholder.
            long statusCode = 0;
            try
            {
                if (!string.IsNullOrWhiteSpace(errorMessage))
                {
                    string[] splitArray = errorMessage.Split('|');
                    if (splitArray.Length > 0)
                    {
                        long.TryParse(splitArray[0], out statusCode);
                    }
                }
            }
            catch
            {
                throw;
            }
            return statusCode;
        }

        /// <summary>
        /// Entry point for balance requests. Any exception below becomes a PROCESS_FAILURE result
        /// instead of reaching the caller. This includes the NullReferenceException raised when
        /// MethodData is not a ParticipantIdentity, because the as-cast then yields null.
        /// </summary>
        public PointBalanceSearchResult PointBalance(ImplementationDataObject data)
        {
            PointBalanceSearchResult serviceResponse = null;
            try
            {
                serviceResponse = PointBalance(data.MethodData as ParticipantIdentity, data.appData, data.iEvent);
            }
            catch (Exception ex)
            {

                //If we receive an error other than the ones defined above we send the below defined "PROCESS_FAILURE" error message
                serviceResponse = new PointBalanceSearchResult();
                // PopulateStatus substitutes these keys into the PROCESS_FAILURE detail text and
                // strips braces after each replacement; ErrorCode carries the numeric prefix of
                // that same constant.
                Dictionary<string, string> parameterList = new Dictionary<string, string>();
                parameterList.Add("ExternalServiceCallName", "OnbeEast");
                parameterList.Add("ErrorCode", GetStatusCodeFromErrorMessage(ErrorFields.PROCESS_FAILURE).ToString());
                parameterList.Add("ErrorDescription", "ProcessingError");
                serviceResponse.status = PopulateStatus(ErrorFields.PROCESS_FAILURE, parameterList, true);
                EventServiceHelper.MakeLogEntry("ProcessingError", marsEvent, ex, AppDomain.CurrentDomain.FriendlyName, Severity.Low);
                return serviceResponse;
            }
            return serviceResponse;
        }

        /// <summary>
        /// Stores the caller's event in marsEvent before anything else, because
        /// InitializeProviderEvent reads it for the child event's parent and client name.
        /// </summary>
        private PointBalanceSearchResult PointBalance(ParticipantIdentity participantIdentity, ApplicationData appData, IEvent iEvent)
        {
            PointBalanceSearchResult pointBalanceSearchResult = null;
            try
            {
                bool isValid = true;

                //Assign Mars event to class level event variable
                marsEvent = iEvent;


                // Validate the request before we pass it back to OnbeEast
                pointBalanceSearchResult = ValidatePointBalanceRequest(participantIdentity, out isValid);

                // When validation fails, its result is returned as is; that status carries only a
                // DetailedMessage and StatusMessage "Error", and the first detail line is logged.
                if (isValid)
                {
                    //Once the request data passes basic validation we process the request by connecting to OnbeEast endpoints
                    pointBalanceSearchResult = ProcessPointBalanceResponse(participantIdentity, appData);
                }
                else
                {
                    EventServiceHelper.MakeLogEntry("Validation Failed", marsEvent, AppDomain.CurrentDomain.FriendlyName, pointBalanceSearchResult.status.DetailedMessage[0], Severity.Medium);
                }
            }

            catch
            {
                throw;
            }

            return pointBalanceSearchResult;
        }

        /// <summary>
        /// Checks APP ID first and then CARDPAXNBR, stopping at the first one missing, so a request
        /// missing both reports only APP ID. On success the returned result has no status, and the
        /// caller replaces it.
        /// </summary>
        private PointBalanceSearchResult ValidatePointBalanceRequest(ParticipantIdentity request, out bool isValid)
        {
            isValid = true;
            PointBalanceSearchResult pointBalanceSearchResult = new PointBalanceSearchResult();

            //Parameter validations to check missing fields
            try
            {
                // Names are compared after ToUpper, so "app id" matches. The first matching entry
                // wins when a name repeats, and a whitespace-only value passes because only null
                // or empty is rejected. A null accountParms or parmName throws, which the public
                // wrapper turns into PROCESS_FAILURE.
                if (string.IsNullOrEmpty((request.accountParms.FirstOrDefault(p => p.parmName.ToUpper().Equals("APP ID")))?.parmValue))
                {
                    isValid = false;
                    // StatusCode keeps its default here, because this status is not built from an
                    // ErrorFields string.
                    pointBalanceSearchResult.status = new ServiceStatus();
                    pointBalanceSearchResult.status.DetailedMessage = new System.Collections.ObjectModel.Collection<string>();
                    pointBalanceSearchResult.status.DetailedMessage.Add("RequiredFieldName APP ID is missing");
                    pointBalanceSearchResult.status.StatusMessage = "Error";
                    return pointBalanceSearchResult;
                }

                if (string.IsNullOrEmpty((request.accountParms.FirstOrDefault(p => p.parmName.ToUpper().Equals("CARDPAXNBR")))?.parmValue))
                {
                    isValid = false;
                    pointBalanceSearchResult.status = new ServiceStatus();
                    pointBalanceSearchResult.status.DetailedMessage = new System.Collections.ObjectModel.Collection<string>();
                    pointBalanceSearchResult.status.DetailedMessage.Add("RequiredFieldName CARDPAXNBR is missing");
                    pointBalanceSearchResult.status.StatusMessage = "Error";
                    return pointBalanceSearchResult;
                }

            }
            catch
            {
                throw;
            }

            return pointBalanceSearchResult;
        }

        /// <summary>
        /// Performs the account inquiry and returns the deserialized payload, or null when the call
        /// or parsing fails. The outcome is reported through serviceCallStatus, which is SUCCESS
        /// only when a balance object came back.
        /// </summary>
        private AccountInquiryResponse InvokeOnbeEastPointBalance(ParticipantIdentity participantIdentity, out ServiceStatus serviceCallStatus)
        {
            AccountInquiryResponse onbeEastServiceResponse = null;
            serviceCallStatus = new ServiceStatus();
            string jsonResponse = string.Empty;
            string action = string.Empty;

            try
            {
                action = "AccountInquiry";
                // Creates and publishes the provider event before the request so that the request
                // log entry has a target; each exit path below republishes it through
                // UpdateProviderEvent.
                InitializeProviderEvent(marsEvent, action);
                // Used only for the log line. It joins four app settings as endpoint?a&b&c and
                // appends the two header values separated by |||; the actual call below receives
                // the values in a different form.
                var awsInputEndpoint = ConfigurationManager.AppSettings["AccountInquiryEndPoint"] + "?" + ConfigurationManager.AppSettings["AccountInquiryRegistrationDetail"] + "&" + ConfigurationManager.AppSettings["AccountInquiryBalanceDetail"] + "&" + ConfigurationManager.AppSettings["AccountInquiryJournalDetail"];
                var awsInputEndpointRequest = awsInputEndpoint + "|||" + "Header applicationId" + ": " + (participantIdentity.accountParms.FirstOrDefault(p => p.parmName.ToUpper().Equals("APP ID"))).parmValue + "|||" + "Header partnerUserId" + ": " + (participantIdentity.accountParms.FirstOrDefault(p => p.parmName.ToUpper().Equals("CARDPAXNBR"))).parmValue;
                EventServiceHelper.MakeLogEntry("Request to OnbeEast for " + action, providerEvent, AppDomain.CurrentDomain.FriendlyName, awsInputEndpointRequest, Severity.Medium);
                var accountInquiryTask = Task.Run(async () =>
           {
                // Sends APP ID and CARDPAXNBR as one pipe-joined string, plus the action name.
                // Validation already guaranteed both entries exist, so parmValue is never read
                // from a null entry here. The lambda writes jsonResponse through a closure, and
                // that value is read only after the task completes.
                jsonResponse = await OnbeEastCommonMethods.CallOnbeEast((participantIdentity.accountParms.FirstOrDefault(p => p.parmName.ToUpper().Equals("APP ID"))).parmValue + "|" + (participantIdentity.accountParms.FirstOrDefault(p => p.parmName.ToUpper().Equals("CARDPAXNBR"))).parmValue, action);
           });
                // Blocks until the call finishes. GetAwaiter().GetResult() rethrows the original
                // exception rather than an AggregateException, so a WebException from the call
                // reaches the WebException catch below.
                accountInquiryTask.GetAwaiter().GetResult();
                EventServiceHelper.MakeLogEntry("Response from OnbeEast for " + action, providerEvent, AppDomain.CurrentDomain.FriendlyName, jsonResponse, Severity.Medium);
                onbeEastServiceResponse = serializer.Deserialize<AccountInquiryResponse>(jsonResponse);

                // A payload without a balance is treated as an error body and mapped through
                // GetMarsStatusFromOnbeEastResponse, giving FAIL with the response's codes in
                // DisplayMessage.
                if (onbeEastServiceResponse.balance == null)
                {
                    serviceCallStatus = GetMarsStatusFromOnbeEastResponse(jsonResponse);
                }
                else
                {
                    serviceCallStatus = PopulateStatus(ErrorFields.SUCCESS, new Dictionary<string, string>(), true);
                }
                UpdateProviderEvent(Mode.Enabled);
            }
            catch (WebException webException)
            {
                // The event is closed before the error is mapped, so its end time is recorded even
                // if the mapping below throws and escapes this method.
                UpdateProviderEvent(Mode.Enabled);
                if (webException != null && webException.Status == WebExceptionStatus.Timeout)
                {
                    // Timeouts map straight to TIMEOUT, and no response body is read.
                    serviceCallStatus = PopulateStatus(ErrorFields.TIMEOUT, new Dictionary<string, string>(), true);
                    EventServiceHelper.MakeLogEntry("Error message from OnbeEast for " + action, providerEvent, AppDomain.CurrentDomain.FriendlyName, webException.Message, Severity.Low);
                }
                else
                {
                    // For errors other than a timeout, Response can be null, for example on a name
                    // resolution or connection failure. Then there is no body to read.
                    if (webException.Response != null)
                    {
                        using (var errorResponse = webException.Response)
                        {
                            using (Stream errorResponseStream = errorResponse.GetResponseStream())
                            {
                                using (StreamReader errorReader = new StreamReader(errorResponseStream))
                                {
                                    // jsonResponse is still empty at this point, because the
                                    // exception came from the call itself; the error body replaces
                                    // it.
                                    jsonResponse = errorReader.ReadToEnd();

                                }
                            }
                        }
                    }
                    // Without a body, the exception message is mapped instead. Being plain text,
                    // it normally takes the mapper's ArgumentException path and appears verbatim
                    // in DisplayMessage.
                    if (string.IsNullOrEmpty(jsonResponse))
                    {
                        serviceCallStatus = GetMarsStatusFromOnbeEastResponse(webException.Message);
                        EventServiceHelper.MakeLogEntry("Error message from OnbeEast for " + action, providerEvent, AppDomain.CurrentDomain.FriendlyName, webException.Message, Severity.Low);
                    }
                    else
                    {
                        serviceCallStatus = GetMarsStatusFromOnbeEastResponse(jsonResponse);
                        EventServiceHelper.MakeLogEntry("Error message from OnbeEast for " + action, providerEvent, AppDomain.CurrentDomain.FriendlyName, jsonResponse, Severity.Low);
                    }

                }

            }
            catch (Exception ex)
            {
                UpdateProviderEvent(Mode.Enabled);
                // Anything else becomes SUBSYTEM_EXCEPTION. This covers JSON that does not fit
                // AccountInquiryResponse and exceptions the mapper rethrows from inside the try
                // block. The returned payload may then be null or an object without a balance.
                serviceCallStatus = PopulateStatus(ErrorFields.SUBSYTEM_EXCEPTION, new Dictionary<string, string>(), true);
                EventServiceHelper.MakeLogEntry("ProcessingError", providerEvent, ex, AppDomain.CurrentDomain.FriendlyName, Severity.Low);
            }

            return onbeEastServiceResponse;
        }


        /// <summary>
        /// Turns the inquiry outcome into the portal result. A participant is created only when the
        /// status code equals the numeric prefix of ErrorFields.SUCCESS and a balance exists;
        /// otherwise the call's status passes through and participant stays unset.
        /// </summary>
        private PointBalanceSearchResult ProcessPointBalanceResponse(ParticipantIdentity participantIdentity, ApplicationData appData)
        {
            ServiceStatus serviceStatus = null;
            PointBalanceSearchResult pointBalanceResponse = new PointBalanceSearchResult();

            try
            {
                AccountInquiryResponse onbeEastResponse = InvokeOnbeEastPointBalance(participantIdentity, out serviceStatus);

                if (serviceStatus.StatusCode == GetStatusCodeFromErrorMessage(ErrorFields.SUCCESS))
                {
                    if (onbeEastResponse.balance != null)
                    {
                        pointBalanceResponse.participant = new Participant();
                        pointBalanceResponse.participant.pointBalance = new ParticipantPointBalance();
                        // The balance is divided by 100, rounded to two places and formatted with
                        // two decimals: 12345 gives "123.45", 5 gives "0.05" and 0 gives "0.00".
                        // For whole-number input the rounding never changes the value.
                        pointBalanceResponse.participant.pointBalance.pointBalance = string.Format("{0:0.00}", Math.Round(onbeEastResponse.balance.balanceAvailable / 100.00, 2));
                        
                        // A fresh SUCCESS status is built rather than reusing the call's status
                        // object; both come from the same ErrorFields string.
                        pointBalanceResponse.status = PopulateStatus(ErrorFields.SUCCESS, new Dictionary<string, string>(), true);

                    }
                    else
                    {
                        pointBalanceResponse.status = serviceStatus;
                    }

                }
                else
                {
                    pointBalanceResponse.status = serviceStatus;
                }
                return pointBalanceResponse;
            }
            catch
            {
                throw;
            }

            
        }

        /// <summary>
        /// Names the child event by the service code, a dot and the operation name, for example the
        /// code followed by ".AccountInquiry", and publishes it once at the start. It reads
        /// ClientName from marsEvent, so marsEvent must already be set.
        /// </summary>
        private void InitializeProviderEvent(IEvent parentEvent, string operationName)
        {
            try
            {
                string serviceCode = "OnbeEast";
                providerEvent = InitializeEvent(serviceCode + "." + operationName, this.marsEvent.ClientName, parentEvent);
                EventServiceHelper.CreateEvent(providerEvent as MMSEvent);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Instantiates an event using given parameters
        /// </summary>
        /// <param name="serviceCode">The service code to identify the Service</param>
        /// <param name="clientName">The client name of the event</param>
        /// <param name="parentEvent"> The parent event to which the created event is child of</param>
        /// <returns></returns>
        private IEvent InitializeEvent(string serviceCode, string clientName, IEvent parentEvent)
        {
            // parentEvent must not be null, because its TransactionID is copied so the child
            // shares the parent's transaction. The as-cast leaves ParentEvent null when the parent
            // is not an MMSEvent. Each child gets a new Guid, a local-time start and
            // EnabledWithDetail mode.
            IEvent initializedEvent = null;
            try
            {
                initializedEvent = new MMSEvent();
                initializedEvent.ParentEvent = parentEvent as MMSEvent;
                initializedEvent.EventID = Guid.NewGuid();
                initializedEvent.TransactionID = parentEvent.TransactionID;
                // The service ID is looked up from the full dotted string, not just the service
                // code.
                initializedEvent.ServiceID = EventServiceHelper.GetServiceIdFromServiceCode(serviceCode);
                initializedEvent.ClientName = clientName;
                initializedEvent.StartDateTime = DateTime.Now;
                initializedEvent.Mode = Mode.EnabledWithDetail;
            }
            catch
            {
                throw;
            }
            return initializedEvent;
        }

        /// <summary>
        /// Updates the end time and mode of provider event and publiches it
        /// </summary>
        private void UpdateProviderEvent(Mode mode)
        {
            // Publishes providerEvent a second time with an end time and the given mode. It acts
            // on whatever event the field holds, so it must follow InitializeProviderEvent within
            // the same request.
            try
            {
                providerEvent.EndDateTime = DateTime.Now;
                providerEvent.Mode = mode;

                EventServiceHelper.CreateEvent(providerEvent as MMSEvent);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// This method populates the status message to be sent to portal
        /// </summary>
        /// <param name="errorMessage">Actual error message</param>
        /// <param name="parameters">The name value pairs that need to be replaced in status message, for example Age, Name</param>
        /// <param name="populateDetailedMessage">If detailed message need to be populated</param>
        /// <returns></returns>
        private ServiceStatus PopulateStatus(string errorMessage, Dictionary<string, string> parameters, bool populateDetailedMessage)
        {
            // errorMessage must hold at least three pipe-separated parts. Part 0 is parsed as the
            // status code, or 0 if it is not numeric; part 1 becomes the detailed message when
            // requested; part 2 becomes StatusMessage. Fewer parts throw IndexOutOfRangeException
            // to the caller.
            ServiceStatus status = null;
            int statusCode = 0;
            try
            {
                status = new ServiceStatus();
                status.DetailedMessage = new System.Collections.ObjectModel.Collection<string>();
                string[] splitArray = errorMessage.Split('|');
                if (splitArray.Length > 0)
                {
                    status.StatusCode = int.TryParse(splitArray[0], out statusCode) ? statusCode : 0;
                    if (populateDetailedMessage)
                    {
                        string tempMessage = splitArray[1];
                        if (parameters != null)
                        {
                            // Each key is replaced by its value and then all braces are stripped,
                            // so "Call {Name} failed" with Name=X gives "Call X failed". Keys
                            // match as plain substrings anywhere in the text. A null or empty
                            // dictionary leaves the text untouched, braces included.
                            foreach (KeyValuePair<string, string> parameter in parameters)
                            {
                                tempMessage = tempMessage.Replace(parameter.Key, parameter.Value);
                                tempMessage = tempMessage.Replace("{", "");
                                tempMessage = tempMessage.Replace("}", "");
                            }
                        }
                        status.DetailedMessage.Add(tempMessage); // as an override for the detailed message
                    }
                    status.StatusMessage = splitArray[2];
                }
            }
            catch
            {
                throw;
            }
            return status;
        }

        #region IDisposable Members
        /// <summary>
        /// Runs only when Dispose was never called, because Dispose suppresses finalization. It
        /// passes false, following the standard pattern of not touching managed objects from a
        /// finalizer.
        /// </summary>
        ~OnbeEastPointBankService()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose implementation of IDisposable.
        /// </summary>
        /// <param name="disposeManagedResources"></param>
        protected virtual void Dispose(bool disposeManagedResources)
        {
            // Only records that disposal happened; later calls find the flag already set and do
            // nothing.
            if (disposed == false)
            {
                disposed = true;
            }
        }
        #endregion


        #region Common Methods

        /// <summary>
        /// Uses the same wrapper as PointBalance: an exception becomes a PROCESS_FAILURE result
        /// logged against marsEvent. Without an exception, the method returns whatever the private
        /// overload returns.
        /// </summary>
        public AccountInfoSearchResult AccountInfo(ImplementationDataObject data)
        {
            AccountInfoSearchResult serviceResponse = null;
            try
            {
                serviceResponse = AccountInfo(data.MethodData as ParticipantIdentity, data.appData, data.iEvent);
            }
            catch (Exception ex)
            {
                if (serviceResponse == null)
                    serviceResponse = new AccountInfoSearchResult();
                Dictionary<string, string> parameterList = new Dictionary<string, string>();
                parameterList.Add("ExternalServiceCallName", "OnbeEast");
                parameterList.Add("ErrorCode", GetStatusCodeFromErrorMessage(ErrorFields.PROCESS_FAILURE).ToString());
                parameterList.Add("ErrorDescription", "ProcessingError");
                serviceResponse.status = PopulateStatus(ErrorFields.PROCESS_FAILURE, parameterList, true);
                EventServiceHelper.MakeLogEntry("ProcessingError", marsEvent, ex, AppDomain.CurrentDomain.FriendlyName, Severity.Low);
                return serviceResponse;
            }
            return serviceResponse;
        }

        private AccountInfoSearchResult AccountInfo(ParticipantIdentity participantIdentity, ApplicationData appData, IEvent iEvent)
        {
            return null;
        }


        public DemographicsSearchResult Demographics(ImplementationDataObject data)
        {
            DemographicsSearchResult serviceResponse = null;
            try
            {
                // MethodData is cast to ParticipantIdentity; any exception from the overload is
                // converted exactly as in PointBalance.
                serviceResponse = Demographics(data.MethodData as ParticipantIdentity, data.appData, data.iEvent);
            }
            catch (Exception ex)
            {

                //If we receive an error other than the ones defined above we send the below defined "PROCESS_FAILURE" error message
                serviceResponse = new DemographicsSearchResult();
                Dictionary<string, string> parameterList = new Dictionary<string, string>();
                parameterList.Add("ExternalServiceCallName", "OnbeEast");
                parameterList.Add("ErrorCode", GetStatusCodeFromErrorMessage(ErrorFields.PROCESS_FAILURE).ToString());
                parameterList.Add("ErrorDescription", "ProcessingError");
                serviceResponse.status = PopulateStatus(ErrorFields.PROCESS_FAILURE, parameterList, true);
                EventServiceHelper.MakeLogEntry("ProcessingError", marsEvent, ex, AppDomain.CurrentDomain.FriendlyName, Severity.Low);
                return serviceResponse;
            }
            return serviceResponse;
        }

        private DemographicsSearchResult Demographics(ParticipantIdentity participantIdentity, ApplicationData appData, IEvent iEvent)
        {
            return null;
        }

        /// <summary>
        /// RedeemPoints method
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public RedeemPointsSearchResult RedeemPoints(ImplementationDataObject data)
        {
            RedeemPointsSearchResult serviceResponse = null;
            try
            {
                // MethodData must be a RedeemPointsSearchOptions; otherwise the overload receives
                // null, and any exception becomes PROCESS_FAILURE.
                serviceResponse = RedeemPoints(data.MethodData as RedeemPointsSearchOptions, data.appData, data.iEvent);
            }
            catch (Exception ex)
            {

                //If we receive an error other than the ones defined above we send the below defined "PROCESS_FAILURE" error message
                serviceResponse = new RedeemPointsSearchResult();
                Dictionary<string, string> parameterList = new Dictionary<string, string>();
                parameterList.Add("ExternalServiceCallName", "OnbeEast");
                parameterList.Add("ErrorCode", GetStatusCodeFromErrorMessage(ErrorFields.PROCESS_FAILURE).ToString());
                parameterList.Add("ErrorDescription", "ProcessingError");
                serviceResponse.status = PopulateStatus(ErrorFields.PROCESS_FAILURE, parameterList, true);
                EventServiceHelper.MakeLogEntry("ProcessingError", marsEvent, ex, AppDomain.CurrentDomain.FriendlyName, Severity.Low);
                return serviceResponse;
            }
            return serviceResponse;
        }

        /// <summary>
        /// Common part of the RedeemPoints method
        /// </summary>
        /// <param name="searchOptions"></param>
        /// <param name="appData"></param>
        /// <param name="iEvent"></param>
        /// <returns></returns>
        public RedeemPointsSearchResult RedeemPoints(RedeemPointsSearchOptions searchOptions, ApplicationData appData, IEvent iEvent)
        {
            return null;
        }


        /// <summary>
        /// CancelPoints method
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public CancelPointsSearchResult CancelPoints(ImplementationDataObject data)
        {
            CancelPointsSearchResult serviceResponse = null;
            try
            {
                // MethodData must be a CancelPointsSearchOptions; otherwise the overload receives
                // null, and any exception becomes PROCESS_FAILURE.
                serviceResponse = CancelPoints(data.MethodData as CancelPointsSearchOptions, data.appData, data.iEvent);
            }
            catch (Exception ex)
            {

                //If we receive an error other than the ones defined above we send the below defined "PROCESS_FAILURE" error message
                serviceResponse = new CancelPointsSearchResult();
                Dictionary<string, string> parameterList = new Dictionary<string, string>();
                parameterList.Add("ExternalServiceCallName", "OnbeEast");
                parameterList.Add("ErrorCode", GetStatusCodeFromErrorMessage(ErrorFields.PROCESS_FAILURE).ToString());
                parameterList.Add("ErrorDescription", "ProcessingError");
                serviceResponse.status = PopulateStatus(ErrorFields.PROCESS_FAILURE, parameterList, true);
                EventServiceHelper.MakeLogEntry("ProcessingError", marsEvent, ex, AppDomain.CurrentDomain.FriendlyName, Severity.Low);
                return serviceResponse;
            }
            return serviceResponse;
        }

        /// <summary>
        /// Common part of the CancelPoints method
        /// </summary>
        /// <param name="searchOptions"></param>
        /// <param name="appData"></param>
        /// <param name="iEvent"></param>
        /// <returns></returns>
        public CancelPointsSearchResult CancelPoints(CancelPointsSearchOptions searchOptions, ApplicationData appData, IEvent iEvent)
        {
            CancelPointsSearchResult response = null;

            try
            {
                response = new CancelPointsSearchResult();
            }

            catch
            {
                throw;
            }

            return response;
        }

        /// <summary>
        /// ReturnPoints method
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public ReturnPointsSearchResult ReturnPoints(ImplementationDataObject data)
        {
            ReturnPointsSearchResult serviceResponse = null;
            try
            {
                // MethodData must be a ReturnPointsSearchOptions; otherwise the overload receives
                // null, and any exception becomes PROCESS_FAILURE.
                serviceResponse = ReturnPoints(data.MethodData as ReturnPointsSearchOptions, data.appData, data.iEvent);
            }
            catch (Exception ex)
            {

                //If we receive an error other than the ones defined above we send the below defined "PROCESS_FAILURE" error message
                serviceResponse = new ReturnPointsSearchResult();
                Dictionary<string, string> parameterList = new Dictionary<string, string>();
                parameterList.Add("ExternalServiceCallName", "OnbeEast");
                parameterList.Add("ErrorCode", GetStatusCodeFromErrorMessage(ErrorFields.PROCESS_FAILURE).ToString());
                parameterList.Add("ErrorDescription", "ProcessingError");
                serviceResponse.status = PopulateStatus(ErrorFields.PROCESS_FAILURE, parameterList, true);
                EventServiceHelper.MakeLogEntry("ProcessingError", marsEvent, ex, AppDomain.CurrentDomain.FriendlyName, Severity.Low);
                return serviceResponse;
            }
            return serviceResponse;
        }

        /// <summary>
        /// Common part of the ReturnPoints method
        /// </summary>
        /// <param name="searchOptions"></param>
        /// <param name="appData"></param>
        /// <param name="iEvent"></param>
        /// <returns></returns>
        public ReturnPointsSearchResult ReturnPoints(ReturnPointsSearchOptions searchOptions, ApplicationData appData, IEvent iEvent)
        {
            ReturnPointsSearchResult response = null;

            try
            {
                response = new ReturnPointsSearchResult();
            }

            catch
            {
                throw;
            }

            return response;
        }




        #endregion
        #region Mapper Methods
        /// <summary>
        /// Maps a return request onto a cancel request
        /// </summary>
        /// <param name="searchOptions"></param>
        /// <returns></returns>
        private CancelPointsSearchOptions TransformReturnRequestIntoCancelRequest(ReturnPointsSearchOptions searchOptions)
        {
            // Copies only the account identifier and the original transaction reference code into
            // a new cancel request. A null anywhere along participantIdentity or
            // returnDetails.returnInformation throws NullReferenceException, which is rethrown.
            CancelPointsSearchOptions response = new CancelPointsSearchOptions();
            try
            {
                //Mapping for participant identity
                response.participantIdentity = new ParticipantIdentity();
                response.participantIdentity.accountIdentifier = searchOptions.participantIdentity.accountIdentifier;

                response.cancelDetails = new CancelDetails();
                response.cancelDetails.cancelInformation = new CancelInformation();
                response.cancelDetails.cancelInformation.originalTransactionReferenceCode = searchOptions.returnDetails.returnInformation.originalTransactionReferenceCode;
            }
            catch
            {
                throw;
            }
            return response;
        }

        private ReturnPointsSearchResult TransformCancelResponseIntoReturnResponse(CancelPointsSearchResult cancelPointsSearchResult)
        {
            ReturnPointsSearchResult responseObj = new ReturnPointsSearchResult();
            // The result shares the cancel result's ServiceStatus instance rather than a copy, so
            // a later change through either object shows in both; nothing else is carried over.
            responseObj.status = cancelPointsSearchResult.status;
            return responseObj;
        }

        #endregion

        private AccountInfoSearchResult InitializeAccountInfoResponse()
        {
            AccountInfoSearchResult responseObj = null;

            try
            {
                responseObj = new AccountInfoSearchResult();
            }
            catch
            {
                throw;
            }

            return responseObj;
        }

        private CancelPointsSearchResult InitializeCancelPointsResponse()
        {
            CancelPointsSearchResult responseObj = null;
            try
            {
                responseObj = new CancelPointsSearchResult();
            }
            catch
            {
                throw;
            }
            return responseObj;
        }

        public IssuePointsSearchResult IssuePoints(ImplementationDataObject data)
        {
            return null;
        }

        private PointBalanceSearchResult InitializePointBalanceResponse()
        {
            PointBalanceSearchResult responseObj = null;

            try
            {
                responseObj = new PointBalanceSearchResult();
            }
            catch
            {
                throw;
            }

            return responseObj;
        }

        private ServiceStatus ValidateRedeemPointsRequest()
        {
            ServiceStatus validationResult = null;

            try
            {
                // Built with null parameters, so the SUCCESS detail text keeps its braces and any
                // placeholders.
                validationResult = PopulateStatus(ErrorFields.SUCCESS, null, true);
            }
            catch
            {
                throw;
            }

            return validationResult;
        }

        private RedeemPointsSearchResult InitializeRedeemPointsResponse()
        {
            RedeemPointsSearchResult responseObj = null;

            try
            {
                responseObj = new RedeemPointsSearchResult();
            }
            catch
            {
                throw;
            }

            return responseObj;
        }


        private ServiceStatus ValidateReturnPointsRequest()
        {
            ServiceStatus validationResult = null;

            try
            {
                // Like ValidateRedeemPointsRequest, this builds a SUCCESS status with null
                // parameters, so the detail text is left unsubstituted.
                validationResult = PopulateStatus(ErrorFields.SUCCESS, null, true);
            }
            catch
            {
                throw;
            }

            return validationResult;
        }

        private ReturnPointsSearchResult InitializeReturnPointsResponse()
        {
            ReturnPointsSearchResult responseObj = null;

            try
            {
                responseObj = new ReturnPointsSearchResult();
            }
            catch
            {
                throw;
            }

            return responseObj;
        }

        public ReversePointsSearchResult ReversePoints(ImplementationDataObject data)
        {
            return null;
        }

        public TransactionSearchResult TransactionHistory(ImplementationDataObject data)
        {
            return null;
        }

        public HoldPointsSearchResult HoldPoints(ImplementationDataObject data)
        {
            return null;
        }

        public ServiceStausSearchResult ServiceStatusCheck(ImplementationDataObject data)
        {
            return null;
        }

        public AccountBalancesSearchResult AccountBalances(ImplementationDataObject data)
        {
            return null;
        }

        public TransactionExtendedSearchResult TransactionHistoryExtended(ImplementationDataObject data)
        {
            return null;
        }

        public AccountBalancesByDescriptionSearchResult AccountBalancesByDescription(ImplementationDataObject data)
        {
            return null;
        }


        public ReversePointsSearchResult ReversePoints(ReversePointsSearchOptions searchOptions, ApplicationData appData, IEvent iEvent)
        {
            return null;
        }

        public IssuePointsSearchResult IssuePoints(IssuePointsSearchOptions searchOptions, ApplicationData appData, IEvent iEvent)
        {
            return null;
        }

        public TransactionSearchResult TransactionHistory(TransactionSearchOptions searchOptions, ApplicationData appData, IEvent iEvent)
        {
            return null;
        }

        public HoldPointsSearchResult HoldPoints(HoldPointsSearchOptions searchOptions, ApplicationData appData, IEvent iEvent)
        {
            return null;
        }

        public ServiceStausSearchResult ServiceStatusCheck(ServiceStatusCheckSearchOptions searchOptions, ApplicationData appData, IEvent iEvent)
        {
            return null;
        }

        public AccountBalancesSearchResult AccountBalances(ParticipantIdentity participantIdentity, ApplicationData appData, IEvent iEvent)
        {
            return null;
        }

        public TransactionExtendedSearchResult TransactionHistoryExtended(TransactionExtendedSearchOptions searchOptions, ApplicationData appData, IEvent iEvent)
        {
            return null;
        }

        public AccountBalancesByDescriptionSearchResult AccountBalancesByDescription(AccountBalancesByDescriptionSearchOptions searchOptions, ApplicationData appData, IEvent iEvent)
        {
            return null;
        }

    }
}
