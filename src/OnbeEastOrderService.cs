/*
 * Submits card orders to a remote card service and maps its replies back into the framework's
 * order result types. A submit request is validated, then turned into either a create-account
 * request or an add-funds request depending on the CREATE_NEW_CARD customization. The request is
 * sent as JSON through OnbeEastCommonMethods.CallOnbeEast, and the JSON reply becomes a
 * SubmitOrdersSearchResult. Statuses come from pipe-delimited ErrorFields constants read by
 * PopulateStatus and GetStatusCodeFromErrorMessage. Each outbound call gets a child event that is
 * recorded before the call and recorded again with its end time and outcome. The other order
 * operations answer with a not-implemented status, and every public framework entry point turns
 * exceptions into a process-failure status.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using System.Xml.XPath;
using Maritz.MMS.Entities.Core;
using Maritz.MMS.Entities.Order;
using MarsFramework;
using MarsFramework.Entities;
using MarsFramework.Helpers;
using MarsFramework.Interfaces;
using Maritz.MMS.Entities.Performance;
using Maritz.MMS.Entities.Performance.Interfaces;
using Newtonsoft.Json;
using System.Web.Script.Serialization;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Maritz.MMS.Entities.Participant;
using Maritz.MMS.Entities.Common;

namespace OnbeEast
{
    /// <summary>
    /// Implements the framework's order interfaces by reference across application domain
    /// boundaries (MarshalByRefObject). Log entries throughout are tagged with
    /// AppDomain.CurrentDomain.FriendlyName. The two event fields hold the state of the call in
    /// progress, so one submit's events stay in them until the next submit replaces them.
    /// </summary>
    public class OnbeEastOrderService : MarshalByRefObject, IOrderImpl, IImpl, IDisposable
    {
        /// <summary>
        /// Event handed in by the framework for the current SubmitOrders call. It is reset at the
        /// start of each public call and used as the parent of the provider event and for error
        /// logging.
        /// </summary>
        private IEvent marsEvent;
        /// <summary>
        /// Child event for the outbound call in progress, set by InitializeProviderEvent inside
        /// InvokeCreateOrders or InvokeAddFunds. The parameterless UpdateProviderEvent reads this
        /// field, so the field must be set before that method runs.
        /// </summary>
        private IEvent providerEvent;
        /// <summary>
        /// Set by Dispose(bool) the first time it runs; later calls find it true and do nothing.
        /// </summary>
        private bool disposed;
        /// <summary>
        /// Reads the service's JSON replies into CreateAccountResponse and OnbeError. Requests are
        /// written with Newtonsoft's JsonConvert instead, so reading and writing use different JSON
        /// libraries.
        /// </summary>
        private JavaScriptSerializer serializer = new JavaScriptSerializer();

        #region Validation Methods
        /// <summary>
        /// This method validates the email address
        /// </summary>
        /// <param name="Email">string</param>
        /// <returns>bool</returns>
        public static bool IsValidEmail(string Email)
        {
            // A null argument throws here, outside the try, instead of returning false. The parsed
            // address must later match this trimmed copy.
            string realEmail = Email.Trim();
            if (realEmail.EndsWith("."))
            {
                return false;
            }
            try
            {
                // The untrimmed input is parsed; any format error throws and the catch below turns
                // it into false.
                var addr = new System.Net.Mail.MailAddress(Email);
                return addr.Address == realEmail;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// This will map OnbeEast reposes to Mars status object
        /// </summary>
        /// <param name="responseErrorMessage"></param>
        /// <returns></returns>
        private Maritz.MMS.Entities.Core.ServiceStatus GetMarsStatusFromOnbeEastResponse(string responseErrorMessage)
        {
            // Turns a text from the remote service, or a marker built in this class, into a
            // failure status whose DisplayMessage carries the detail. Every path that returns
            // gives a FAIL or PROCESS_FAILURE status, never success.
            Maritz.MMS.Entities.Core.ServiceStatus marsStatus = null;

            try
            {
                // The Process*Response methods build the marker by putting "ONBEFAILPROCESSING" in
                // front of a reply subCode. That prefix is 18 characters, so Substring(18) gets
                // the subCode back. For example, "ONBEFAILPROCESSINGPROCESSING_FAILED" gives
                // DisplayMessage "PROCESSING_FAILED" under PROCESS_FAILURE.
                if (responseErrorMessage.Contains("ONBEFAILPROCESSING"))
                {
                    marsStatus = PopulateStatus(ErrorFields.PROCESS_FAILURE, null, true);
                    marsStatus.DisplayMessage = responseErrorMessage.Substring(18);
                }
                else
                {
                    // Any other text is read as a JSON error body. Title and reason come from the
                    // typed OnbeError. invalidParameters is read through a JObject so its nested
                    // structure can be written out as raw JSON text.
                    OnbeError er = serializer.Deserialize<OnbeError>(responseErrorMessage);
                    JObject json = JObject.Parse(responseErrorMessage);
                    marsStatus = PopulateStatus(ErrorFields.FAIL, null, true);
                    // The three parts are joined with "|". When invalidParameters is absent, the
                    // null-conditional gives null and the text ends as "title|reason|" with an
                    // empty last part.
                    marsStatus.DisplayMessage = er.title + "|" + er.reason + "|" + json.SelectToken("invalidParameters")?.ToString();
                }

            }
            catch (ArgumentException)
            {
                // JavaScriptSerializer throws ArgumentException on text that is not valid JSON. An
                // example is the literal "Error" passed when a WebException had no body. The raw
                // text then becomes the display message under FAIL.
                marsStatus = PopulateStatus(ErrorFields.FAIL, null, true);
                marsStatus.DisplayMessage = responseErrorMessage;
            }
            catch (Exception ex)
            {
                // Any other exception is rethrown after this status is built, so the status is
                // lost. Called from the try of InvokeCreateOrders or InvokeAddFunds, the exception
                // is caught there as SUBSYTEM_EXCEPTION. Called from their WebException handler,
                // it leaves those methods and reaches the public SubmitOrders, which reports
                // PROCESS_FAILURE.
                string excType = ex.GetType().ToString();
                marsStatus = PopulateStatus(ErrorFields.FAIL, null, true);
                marsStatus.DisplayMessage = responseErrorMessage + '|' + excType;
                throw;
            }

            return marsStatus;
        }
        #endregion

        #region MarsImplementor

        /// <summary>
        /// This method is called by Mars 
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public SubmitOrdersSearchResult SubmitOrders(MarsFramework.Entities.ImplementationDataObject data)
        {
            // Clears the event left by an earlier call. If data itself is null, the next
            // assignment throws and the error is logged against null rather than against a stale
            // event.
            marsEvent = null;
            SubmitOrdersSearchResult searchResult = null;

            try
            {
                marsEvent = data.iEvent;
                // The as cast gives null for any MethodData that is not SubmitOrdersSearchOptions,
                // and validation reports that as INVALID_REQUEST instead of throwing. A null
                // appData does throw, when its ProgramIdentifier is read, and ends in the catch
                // below.
                searchResult = SubmitOrders(data.MethodData as SubmitOrdersSearchOptions, data.appData, marsEvent);
            }
            catch (Exception ex)
            {
                // The inner call either returned a result or threw before the assignment. So
                // whenever control is here, searchResult is still null and a new result is made to
                // carry the failure.
                if (searchResult == null)
                {
                    searchResult = new SubmitOrdersSearchResult();
                }

                // Detail parameters that PopulateStatus substitutes into the PROCESS_FAILURE
                // message template. The ErrorCode entry is the numeric head of that same constant,
                // turned to text.
                Dictionary<string, string> detailedErrorParams = new Dictionary<string, string>
                    {
                        { "ExternalServiceCallName", "OnbeEast" },
                        { "ErrorCode", GetStatusCodeFromErrorMessage(ErrorFields.PROCESS_FAILURE).ToString() },
                        { "ErrorDescription", "ProcessingError" }
                    };

                searchResult.status = PopulateStatus(ErrorFields.PROCESS_FAILURE, detailedErrorParams, true);
                // The exception is logged and not rethrown, so the framework always gets a result
                // object back from this entry point, even on unexpected failures.
                EventServiceHelper.MakeLogEntry("ProcessingError", marsEvent, ex, AppDomain.CurrentDomain.FriendlyName, Maritz.MMS.Entities.Performance.Severity.Error);

                return searchResult;
            }

            return searchResult;
        }

        /// <summary>
        /// This will validate Onbe mandatory fields
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        private static Maritz.MMS.Entities.Core.ServiceStatus ValidateOnbeRequest(SubmitOrdersSearchOptions submitOrdersSearchOptions, string programIdentifier, out string createNewCard)
        {
            // The checks run in a fixed order and return at the first failure. For example, a
            // request missing both CREATE_NEW_CARD and PROGRAMID reports only CREATE_NEW_CARD. A
            // SUCCESS status comes back only after every check passes.
            Maritz.MMS.Entities.Core.ServiceStatus status = null;
            // The out value starts as "false" and keeps it on a null request or a structural
            // failure. After the structure checks pass, it holds the first item's CREATE_NEW_CARD
            // value, or null when that customization is absent. The caller reads it only after a
            // SUCCESS status.
            createNewCard = "false";
            try
            {
                // A null request gets INVALID_REQUEST, which stays distinct from ORDER_REQUIRED
                // for a request that exists but lacks its order data.
                if (submitOrdersSearchOptions == null)
                {
                    status = PopulateStatus(ErrorFields.INVALID_REQUEST, null, true);
                    return status;
                }


                // Only the first order entry and its first item are checked structurally. The
                // chain needs a non-empty order list, a non-empty item list, a non-empty
                // customization list on the first item, and a contact name. Any missing link gives
                // ORDER_REQUIRED. Later code here and in the builders indexes element zero of
                // these lists and relies on this check.
                if (submitOrdersSearchOptions?.orderEntryRequests == null ||
                    submitOrdersSearchOptions.orderEntryRequests.Count == 0 ||
                    submitOrdersSearchOptions.orderEntryRequests[0].inventoryOrderItems == null ||
                    submitOrdersSearchOptions.orderEntryRequests[0].inventoryOrderItems.Count == 0 ||
                    submitOrdersSearchOptions.orderEntryRequests[0].inventoryOrderItems[0].itemCustomizations == null ||
                    submitOrdersSearchOptions.orderEntryRequests[0].inventoryOrderItems[0].itemCustomizations.Count == 0 ||
                    submitOrdersSearchOptions.orderEntryRequests[0]?.shipToInfo?.shipToInfoShiptoKey?.recipientInformation
                    ?.contactInformation?.contactName == null)
                {
                    status = PopulateStatus(ErrorFields.ORDER_REQUIRED, null, true);
                    return status;
                }

                // Customization names are matched by upper-casing, so "create_new_card" also
                // counts; values are taken as stored. When a name repeats, the first match wins. A
                // missing name and an empty value both give MISSING_REQUIRED_FIELD.
                createNewCard = submitOrdersSearchOptions.orderEntryRequests[0].inventoryOrderItems[0].itemCustomizations.FirstOrDefault(p => p.parameterName.ToUpper().Equals("CREATE_NEW_CARD"))?.parameterValue;

                if (string.IsNullOrEmpty(createNewCard))
                {
                    status = PopulateStatus(ErrorFields.MISSING_REQUIRED_FIELD, new Dictionary<string, string>() { { "RequiredFieldName", "CREATE_NEW_CARD" } }, true);
                    return status;
                }

                // The country code is read only from the first item, which is the same item
                // BuildCreateAccountRequest takes the country from.
                if (string.IsNullOrEmpty(submitOrdersSearchOptions.orderEntryRequests[0].inventoryOrderItems[0].itemCustomizations.FirstOrDefault(p => p.parameterName.ToUpper().Equals("SHIPTOCOUNTRYCODE2CHAR"))?.parameterValue))
                {
                    status = PopulateStatus(ErrorFields.MISSING_REQUIRED_FIELD, new Dictionary<string, string>() { { "RequiredFieldName", "ShipToCountryCode2Char" } }, true);
                    return status;
                }

                // These checks run over every inventory item, even though the builders send only
                // the first. A later item missing PROMOID still fails the whole request.
                foreach (var item in submitOrdersSearchOptions.orderEntryRequests[0].inventoryOrderItems)
                {
                    var itemCust = item.itemCustomizations;

                    if (string.IsNullOrEmpty(itemCust.FirstOrDefault(p => p.parameterName.ToUpper().Equals("PROGRAMID"))?.parameterValue))
                    {
                        status = PopulateStatus(ErrorFields.MISSING_REQUIRED_FIELD, new Dictionary<string, string>() { { "RequiredFieldName", "PROGRAMID" } }, true);
                        return status;
                    }

                    if (string.IsNullOrEmpty(itemCust.FirstOrDefault(p => p.parameterName.ToUpper().Equals("PROMOID"))?.parameterValue))
                    {
                        status = PopulateStatus(ErrorFields.MISSING_REQUIRED_FIELD, new Dictionary<string, string>() { { "RequiredFieldName", "PROMOID" } }, true);
                        return status;
                    }

                    if (string.IsNullOrEmpty(itemCust.FirstOrDefault(p => p.parameterName.ToUpper().Equals("ACCESSLVLA"))?.parameterValue))
                    {
                        status = PopulateStatus(ErrorFields.MISSING_REQUIRED_FIELD, new Dictionary<string, string>() { { "RequiredFieldName", "ACCESSLVLA" } }, true);
                        return status;
                    }

                    if (string.IsNullOrEmpty(itemCust.FirstOrDefault(p => p.parameterName.ToUpper().Equals("MARITZTRANSACTIONID"))?.parameterValue))
                    {
                        status = PopulateStatus(ErrorFields.MISSING_REQUIRED_FIELD, new Dictionary<string, string>() { { "RequiredFieldName", "MaritzTransactionId" } }, true);
                        return status;
                    }

                    if (string.IsNullOrEmpty(itemCust.FirstOrDefault(p => p.parameterName.ToUpper().Equals("CARDPAXNBR"))?.parameterValue))
                    {
                        status = PopulateStatus(ErrorFields.MISSING_REQUIRED_FIELD, new Dictionary<string, string>() { { "RequiredFieldName", "CARDPAXNBR" } }, true);
                        return status;
                    }

                    // ITEMVALUE must be present and must parse as a double, because the builders
                    // turn it into a whole-number load amount. "12.50" passes; "abc" gives
                    // INVALID_NUMBER.
                    string itemValue = itemCust.FirstOrDefault(p => p.parameterName.ToUpper().Equals("ITEMVALUE"))?.parameterValue;
                    if (string.IsNullOrEmpty(itemValue))
                    {
                        status = PopulateStatus(ErrorFields.MISSING_REQUIRED_FIELD, new Dictionary<string, string>() { { "RequiredFieldName", "ITEMVALUE" } }, true);
                        return status;
                    }

                    if (!double.TryParse(itemValue, out double temp))
                    {
                        // This detail parameter uses the key "Invalid number" instead of
                        // "RequiredFieldName". PopulateStatus replaces it only where that exact
                        // text appears in the INVALID_NUMBER template.
                        status = PopulateStatus(ErrorFields.INVALID_NUMBER, new Dictionary<string, string>() { { "Invalid number", "ITEMVALUE" } }, true);
                        return status;
                    }

                    // EMAILRCPNT is required for every item, for add-funds orders as well as new
                    // cards.
                    if (string.IsNullOrEmpty(itemCust.FirstOrDefault(p => p.parameterName.ToUpper().Equals("EMAILRCPNT"))?.parameterValue))
                    {
                        status = PopulateStatus(ErrorFields.MISSING_REQUIRED_FIELD, new Dictionary<string, string>() { { "RequiredFieldName", "EMAILRCPNT" } }, true);
                        return status;
                    }
                }

                // The contact name is non-null here because the structural check required it; only
                // the first and last names must be non-empty.
                var name = submitOrdersSearchOptions.orderEntryRequests[0].shipToInfo.shipToInfoShiptoKey.recipientInformation.contactInformation.contactName;

                if (string.IsNullOrEmpty(name.firstName))
                {
                    status = PopulateStatus(ErrorFields.MISSING_REQUIRED_FIELD, new Dictionary<string, string>() { { "RequiredFieldName", "First Name" } }, true);
                    return status;
                }
                if (string.IsNullOrEmpty(name.lastName))
                {
                    status = PopulateStatus(ErrorFields.MISSING_REQUIRED_FIELD, new Dictionary<string, string>() { { "RequiredFieldName", "Last Name" } }, true);
                    return status;
                }
                // Only the first address is checked, and only the first is sent later. Address
                // lines two and three stay optional.
                var address = submitOrdersSearchOptions.orderEntryRequests[0].shipToInfo.shipToInfoShiptoKey.recipientInformation.contactInformation.addresses[0];
                if (string.IsNullOrEmpty(address.addressLine1))
                {
                    status = PopulateStatus(ErrorFields.MISSING_REQUIRED_FIELD, new Dictionary<string, string>() { { "RequiredFieldName", "AddressLine1" } }, true);
                    return status;
                }
                if (string.IsNullOrEmpty(address.city))
                {
                    status = PopulateStatus(ErrorFields.MISSING_REQUIRED_FIELD, new Dictionary<string, string>() { { "RequiredFieldName", "City" } }, true);
                    return status;
                }
                if (string.IsNullOrEmpty(address.stateProvince))
                {
                    status = PopulateStatus(ErrorFields.MISSING_REQUIRED_FIELD, new Dictionary<string, string>() { { "RequiredFieldName", "StateProvince" } }, true);
                    return status;
                }
                if (string.IsNullOrEmpty(address.postalCode))
                {
                    status = PopulateStatus(ErrorFields.MISSING_REQUIRED_FIELD, new Dictionary<string, string>() { { "RequiredFieldName", "PostalCode" } }, true);
                    return status;
                }

                // Only the first contact number is checked; BuildCreateAccountRequest reformats it
                // into a dashed phone number.
                if (string.IsNullOrEmpty(submitOrdersSearchOptions.orderEntryRequests[0].shipToInfo.shipToInfoShiptoKey.recipientInformation.contactInformation.contactNumbers[0].phoneNumber))
                {
                    status = PopulateStatus(ErrorFields.MISSING_REQUIRED_FIELD, new Dictionary<string, string>() { { "RequiredFieldName", "Phone number" } }, true);
                    return status;
                }

                // SUCCESS tells SubmitOrders to go on and build a request; the code of this
                // constant is what every success comparison in the class uses.
                status = PopulateStatus(ErrorFields.SUCCESS, null, true);

            }
            catch
            {
                // Rethrows unchanged, so the private SubmitOrders and then the public entry point
                // handle the failure.
                throw;
            }

            return status;
        }

        /// <summary>
        /// This builds Onbe Create Account request
        /// </summary>
        /// <param name="submitOrdersSearchOptions"></param>
        /// <param name="appData"></param>
        /// <returns></returns>
        private CreateAccountRequest BuildCreateAccountRequest(SubmitOrdersSearchOptions submitOrdersSearchOptions, ApplicationData appData)
        {
            // Fills a CreateAccountRequest from the first item's customizations and the ship-to
            // contact. It needs ValidateOnbeRequest to have passed, since it indexes the first
            // order entry, address and phone number without checks of its own.
            CreateAccountRequest request = null;
            try
            {
                request = new CreateAccountRequest();
                request.load = new Load();
                request.registration = new RegistrationCreateAccount();

                // The loop body ends in break, so only the first inventory item feeds the request.
                // Later items are validated but never sent.
                foreach (var item in submitOrdersSearchOptions.orderEntryRequests[0].inventoryOrderItems)
                {
                    var itemCust = item.itemCustomizations;
                    request.programId = itemCust.FirstOrDefault(p => p.parameterName.ToUpper().Equals("PROGRAMID"))?.parameterValue;
                    request.promotionId = itemCust.FirstOrDefault(p => p.parameterName.ToUpper().Equals("PROMOID"))?.parameterValue;
                    request.accessLevel = itemCust.FirstOrDefault(p => p.parameterName.ToUpper().Equals("ACCESSLVLA"))?.parameterValue;
                    request.transactionId = itemCust.FirstOrDefault(p => p.parameterName.ToUpper().Equals("MARITZTRANSACTIONID"))?.parameterValue;
                    // CARDPAXNBR becomes partnerUserId. ProcessCreateAccountResponse later returns
                    // the reply's partnerUserId as the PrimaryId customization.
                    request.partnerUserId = itemCust.FirstOrDefault(p => p.parameterName.ToUpper().Equals("CARDPAXNBR"))?.parameterValue;
                    request.registration.homeEmail = itemCust.FirstOrDefault(p => p.parameterName.ToUpper().Equals("EMAILRCPNT"))?.parameterValue;

                    var itemValue = itemCust.FirstOrDefault(p => p.parameterName.ToUpper().Equals("ITEMVALUE"))?.parameterValue;
                    // Builds the load amount in hundredths. A value with a dot goes through
                    // double: it is scaled by 100, rounded to six places to absorb tiny binary
                    // error, then truncated, so "12.5" gives 1250 and "12.345" gives 1234. A value
                    // without a dot is parsed as a long and multiplied, so "25" gives 2500.
                    request.load.amount = itemValue.Contains(".") ? long.Parse((Math.Truncate(Math.Round(Double.Parse(itemValue) * 100, 6)) / 100 * 100).ToString()) : long.Parse(itemValue) * 100;
                    // The load comment comes from the LoadComment app setting; when the setting is
                    // absent the comment is null.
                    request.load.comment = ConfigurationManager.AppSettings["LoadComment"];
                    var printtype = itemCust.FirstOrDefault(p => p.parameterName.ToUpper().Equals("PRINTTYPE"))?.parameterValue;
                    // PRINTTYPE is compared exactly and case-sensitively with "PHYSICAL". That
                    // value adds a card object carrying the access level and sets both
                    // notification indicators to "0". Any other value, or none at all, leaves the
                    // card null and sets both indicators to "1".
                    if (printtype == "PHYSICAL")
                    {
                        request.card = new Card();
                        request.card.cardAccessLevel = request.accessLevel;
                        request.load.notificationIndicator = "0";
                        request.registration.notificationIndicator = "0";
                    }
                    else
                    {
                        request.load.notificationIndicator = "1";
                        request.registration.notificationIndicator = "1";
                    }
                    break;

                }
                // Name and address fields are copied as stored from the first ship-to contact and
                // its first address; address lines two and three may be null.
                request.registration.firstName = submitOrdersSearchOptions.orderEntryRequests[0].shipToInfo.shipToInfoShiptoKey.recipientInformation.contactInformation.contactName.firstName;
                request.registration.lastName = submitOrdersSearchOptions.orderEntryRequests[0].shipToInfo.shipToInfoShiptoKey.recipientInformation.contactInformation.contactName.lastName;
                request.registration.address1 = submitOrdersSearchOptions.orderEntryRequests[0].shipToInfo.shipToInfoShiptoKey.recipientInformation.contactInformation.addresses[0].addressLine1;
                request.registration.address2 = submitOrdersSearchOptions.orderEntryRequests[0].shipToInfo.shipToInfoShiptoKey.recipientInformation.contactInformation.addresses[0].addressLine2;
                request.registration.address3 = submitOrdersSearchOptions.orderEntryRequests[0].shipToInfo.shipToInfoShiptoKey.recipientInformation.contactInformation.addresses[0].addressLine3;
                request.registration.city = submitOrdersSearchOptions.orderEntryRequests[0].shipToInfo.shipToInfoShiptoKey.recipientInformation.contactInformation.addresses[0].city;
                request.registration.state = submitOrdersSearchOptions.orderEntryRequests[0].shipToInfo.shipToInfoShiptoKey.recipientInformation.contactInformation.addresses[0].stateProvince;
                request.registration.postal = submitOrdersSearchOptions.orderEntryRequests[0].shipToInfo.shipToInfoShiptoKey.recipientInformation.contactInformation.addresses[0].postalCode;
                // The country comes from the first item's SHIPTOCOUNTRYCODE2CHAR, which validation
                // made sure is present.
                request.registration.country = submitOrdersSearchOptions.orderEntryRequests[0].inventoryOrderItems[0].itemCustomizations.FirstOrDefault(p => p.parameterName.ToUpper().Equals("SHIPTOCOUNTRYCODE2CHAR"))?.parameterValue;
                string phoneNumber = submitOrdersSearchOptions.orderEntryRequests[0].shipToInfo.shipToInfoShiptoKey.recipientInformation.contactInformation.contactNumbers[0].phoneNumber;
                // A phone number longer than six characters with no dash is split 3, 3 and the
                // rest, so "1234567890" becomes "123-456-7890". Shorter values, and any value
                // already containing a dash, pass through unchanged.
                request.registration.homePhone = (phoneNumber.Length > 6 && !phoneNumber.Contains("-")) ? phoneNumber.Substring(0, 3) + "-" + phoneNumber.Substring(3, 3) + "-" + phoneNumber.Substring(6, phoneNumber.Length - 6) : phoneNumber;
            }
            catch
            {
                throw;
            }

            return request;
        }

        /// <summary>
        /// This builds Onbe Add funds request
        /// </summary>
        /// <param name="submitOrdersSearchOptions"></param>
        /// <param name="appData"></param>
        /// <returns></returns>
        private AddFundsRequest BuildAddFundsRequest(SubmitOrdersSearchOptions submitOrdersSearchOptions, ApplicationData appData)
        {
            // Follows the same first-item rules as BuildCreateAccountRequest, but carries only
            // identifiers and a load. There is no registration, card, access level or email in
            // this request.
            AddFundsRequest request = null;
            try
            {
                request = new AddFundsRequest();
                request.load = new Load();

                // The break at the end of the body means only the first inventory item is used.
                foreach (var item in submitOrdersSearchOptions.orderEntryRequests[0].inventoryOrderItems)
                {
                    var itemCust = item.itemCustomizations;
                    request.programId = itemCust.FirstOrDefault(p => p.parameterName.ToUpper().Equals("PROGRAMID"))?.parameterValue;
                    request.promotionId = itemCust.FirstOrDefault(p => p.parameterName.ToUpper().Equals("PROMOID"))?.parameterValue;
                    request.transactionId = itemCust.FirstOrDefault(p => p.parameterName.ToUpper().Equals("MARITZTRANSACTIONID"))?.parameterValue;
                    request.partnerUserId = itemCust.FirstOrDefault(p => p.parameterName.ToUpper().Equals("CARDPAXNBR"))?.parameterValue;
                    var itemValue = itemCust.FirstOrDefault(p => p.parameterName.ToUpper().Equals("ITEMVALUE"))?.parameterValue;
                    // Same hundredths conversion as for account creation: "25" gives 2500 and
                    // "12.5" gives 1250.
                    request.load.amount = itemValue.Contains(".") ? long.Parse((Math.Truncate(Math.Round(Double.Parse(itemValue) * 100, 6)) / 100 * 100).ToString()) : long.Parse(itemValue) * 100;
                    request.load.comment = ConfigurationManager.AppSettings["LoadComment"];
                    var printtype = itemCust.FirstOrDefault(p => p.parameterName.ToUpper().Equals("PRINTTYPE"))?.parameterValue;
                    // "PHYSICAL", compared exactly, sets the load notification indicator to "0";
                    // anything else sets it to "1". No card object is added here.
                    if (printtype == "PHYSICAL")
                    {
                        request.load.notificationIndicator = "0";
                    }
                    else
                    {
                        request.load.notificationIndicator = "1";
                    }
                    break;

                }
            }
            catch
            {
                throw;
            }

            return request;
        }


        /// <summary>
        /// Processing Onbe response for Create Account request
        /// </summary>
        /// <param name="onbeRequest"></param>
        /// <param name="marsEvent"></param>
        /// <returns></returns>
        private SubmitOrdersSearchResult ProcessCreateAccountResponse(CreateAccountRequest onbeRequest, IEvent marsEvent)
        {
            // Sends the create-account request, then shapes the reply into the nested order-entry
            // result the framework expects.
            try
            {
                CreateAccountResponse onbResponse;
                SubmitOrdersSearchResult submitOrdersSearchResult = new SubmitOrdersSearchResult();
                ServiceStatus serviceCallStatus;
                // InvokeCreateOrders reports its outcome through the out status. That status is
                // checked before any field of the reply is read.
                onbResponse = InvokeCreateOrders(onbeRequest, marsEvent, out serviceCallStatus);

                // Any non-SUCCESS status is returned as it is, with no order entries. That covers
                // TIMEOUT, SUBSYTEM_EXCEPTION and errors mapped from the service's reply.
                if (serviceCallStatus.StatusCode != GetStatusCodeFromErrorMessage(ErrorFields.SUCCESS))
                {
                    submitOrdersSearchResult.status = serviceCallStatus;
                    return submitOrdersSearchResult;
                }

                Collection<OrderEntryResponse> orderEntryResponsesCollection = null;

                if (onbResponse != null)
                {
                    // Even after a successful call, a _meta.subCode of PROCESSING or
                    // PROCESSING_FAILED (in any case) is reported as a failure, through the marker
                    // path of GetMarsStatusFromOnbeEastResponse, with no order entries. The marker
                    // keeps the subCode's original casing.
                    if (onbResponse._meta.subCode.ToUpper() == "PROCESSING" || onbResponse._meta.subCode.ToUpper() == "PROCESSING_FAILED")
                    {
                        submitOrdersSearchResult.status = GetMarsStatusFromOnbeEastResponse("ONBEFAILPROCESSING" + onbResponse._meta.subCode);
                    }
                    else
                    {
                        // Builds one order entry with one ship-to group and one order line. Its
                        // customizations carry PrimaryId from partnerUserId, SecondaryId from
                        // accountNumber and AccessUrl from virtualExpressUrl. MaritzTransactionId
                        // is echoed from the request, not from the reply.
                        orderEntryResponsesCollection = new Collection<OrderEntryResponse>()
                        {
                            new OrderEntryResponse()
                            {
                                orderStatusInfo = new OrderStatusInfo()
                                {
                                    orderStatusDetail = new OrderEntryOrderStatusDetail()
                                    {
                                        shipToGroupStatuses = new Collection<ShipToGroupStatus>()
                                        {
                                            new ShipToGroupStatus()
                                            {
                                                orderLineStatuses = new Collection<OrderEntryOrderLineStatus>()
                                                {
                                                    new OrderEntryOrderLineStatus()
                                                    {
                                                        orderItemCustomizations = new Collection<OrderItemCustomization>()
                                                        {
                                                            new OrderItemCustomization(){ customCode = "PrimaryId", customValue = onbResponse.partnerUserId },
                                                            new OrderItemCustomization(){ customCode = "SecondaryId", customValue = onbResponse.accountNumber },
                                                            new OrderItemCustomization(){ customCode = "AccessUrl", customValue = onbResponse.virtualExpressUrl },
                                                            new OrderItemCustomization(){ customCode = "MaritzTransactionId", customValue = onbeRequest.transactionId }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        };

                        submitOrdersSearchResult.orderEntryResponses = orderEntryResponsesCollection;

                        // The SUCCESS status from the call goes out together with the order
                        // entries.
                        submitOrdersSearchResult.status = serviceCallStatus;
                    }
                }
                else
                {
                    submitOrdersSearchResult.status = serviceCallStatus;
                    return submitOrdersSearchResult;
                }

                return submitOrdersSearchResult;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Processing Onbe response for Add funds request
        /// </summary>
        /// <param name="onbeRequest"></param>
        /// <param name="marsEvent"></param>
        /// <returns></returns>
        private SubmitOrdersSearchResult ProcessAddFundsResponse(AddFundsRequest onbeRequest, IEvent marsEvent)
        {
            // Does the same job as ProcessCreateAccountResponse for add-funds. The reply is also
            // read into CreateAccountResponse, but InvokeAddFunds judges success on _meta being
            // present instead of on accountNumber.
            try
            {
                CreateAccountResponse onbResponse;
                SubmitOrdersSearchResult submitOrdersSearchResult = new SubmitOrdersSearchResult();
                ServiceStatus serviceCallStatus;
                // The out status from InvokeAddFunds decides, before anything else, whether the
                // reply is read at all.
                onbResponse = InvokeAddFunds(onbeRequest, marsEvent, out serviceCallStatus);

                if (serviceCallStatus.StatusCode != GetStatusCodeFromErrorMessage(ErrorFields.SUCCESS))
                {
                    submitOrdersSearchResult.status = serviceCallStatus;
                    return submitOrdersSearchResult;
                }

                Collection<OrderEntryResponse> orderEntryResponsesCollection = null;

                if (onbResponse != null)
                {
                    // The same subCode rule applies: PROCESSING or PROCESSING_FAILED in any case
                    // is reported as PROCESS_FAILURE, even though the call itself succeeded.
                    if (onbResponse._meta.subCode.ToUpper() == "PROCESSING" || onbResponse._meta.subCode.ToUpper() == "PROCESSING_FAILED")
                    {
                        submitOrdersSearchResult.status = GetMarsStatusFromOnbeEastResponse("ONBEFAILPROCESSING" + onbResponse._meta.subCode);
                    }
                    else
                    {
                        // Unlike the create-account result, this order line has no SecondaryId
                        // entry; it holds PrimaryId, AccessUrl and the request's transaction id.
                        orderEntryResponsesCollection = new Collection<OrderEntryResponse>()
                        {
                            new OrderEntryResponse()
                            {
                                orderStatusInfo = new OrderStatusInfo()
                                {
                                    orderStatusDetail = new OrderEntryOrderStatusDetail()
                                    {
                                        shipToGroupStatuses = new Collection<ShipToGroupStatus>()
                                        {
                                            new ShipToGroupStatus()
                                            {
                                                orderLineStatuses = new Collection<OrderEntryOrderLineStatus>()
                                                {
                                                    new OrderEntryOrderLineStatus()
                                                    {
                                                        orderItemCustomizations = new Collection<OrderItemCustomization>()
                                                        {
                                                            new OrderItemCustomization(){ customCode = "PrimaryId", customValue = onbResponse.partnerUserId },
                                                            new OrderItemCustomization(){ customCode = "AccessUrl", customValue = onbResponse.virtualExpressUrl },
                                                            new OrderItemCustomization(){ customCode = "MaritzTransactionId", customValue = onbeRequest.transactionId }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        };

                        submitOrdersSearchResult.orderEntryResponses = orderEntryResponsesCollection;

                        submitOrdersSearchResult.status = serviceCallStatus;
                    }
                }
                else
                {
                    submitOrdersSearchResult.status = serviceCallStatus;
                    return submitOrdersSearchResult;
                }

                return submitOrdersSearchResult;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Make service invocation to Onbe using Create Account request
        /// </summary>
        /// <param name="onbeRequest"></param>
        /// <param name="marsEvent"></param>
        /// <param name="serviceCallStatus"></param>
        /// <returns></returns>
        private CreateAccountResponse InvokeCreateOrders(CreateAccountRequest onbeRequest, IEvent marsEvent, out ServiceStatus serviceCallStatus)
        {
            // Returns the deserialized reply, or null when an exception ends the call. The out
            // status starts as an empty ServiceStatus, and every path below replaces it.
            CreateAccountResponse createAccountResponse = null;
            serviceCallStatus = new ServiceStatus();
            // The action text names both the operation passed to CallOnbeEast and the event
            // service code "OnbeEast.CreateAccount".
            string action = string.Empty;
            string jsonResponse = string.Empty;

            try
            {
                action = "CreateAccount";
                // The child event is created and recorded before the request is logged, so the
                // request and response log entries attach to it. This also sets the field that the
                // parameterless UpdateProviderEvent closes later.
                providerEvent = InitializeProviderEvent(marsEvent, action);

                // The request is serialized once for this log entry and again for the call, with
                // the same JsonConvert defaults, so the logged body is the same text as the one
                // sent.
                EventServiceHelper.MakeLogEntry("Request to OnbeEast for " + action, providerEvent, AppDomain.CurrentDomain.FriendlyName, JsonConvert.SerializeObject(onbeRequest), Maritz.MMS.Entities.Performance.Severity.Information);
                // Task.Run with GetAwaiter().GetResult() blocks this thread until the asynchronous
                // call finishes. It rethrows the call's own exception rather than an
                // AggregateException, which lets the WebException handler below match. The lambda
                // writes the captured local, so jsonResponse holds the body once GetResult
                // returns.
                Task.Run(async () => { jsonResponse = await OnbeEastCommonMethods.CallOnbeEast(JsonConvert.SerializeObject(onbeRequest), action); }).GetAwaiter().GetResult();
                EventServiceHelper.MakeLogEntry("Response from OnbeEast for " + action, providerEvent, AppDomain.CurrentDomain.FriendlyName, jsonResponse, Maritz.MMS.Entities.Performance.Severity.Information);
                // A body that is not valid JSON makes the deserializer throw here, and the general
                // handler below reports SUBSYTEM_EXCEPTION.
                createAccountResponse = serializer.Deserialize<CreateAccountResponse>(jsonResponse);

                // A reply with no accountNumber is treated as an error body and mapped by
                // GetMarsStatusFromOnbeEastResponse. The object is still returned, but the
                // non-SUCCESS status stops ProcessCreateAccountResponse before it reads it.
                if (createAccountResponse.accountNumber == null)
                {
                    serviceCallStatus = GetMarsStatusFromOnbeEastResponse(jsonResponse);
                    this.UpdateProviderEvent(Mode.Failure);
                }
                else
                {
                    serviceCallStatus = PopulateStatus(ErrorFields.SUCCESS, new Dictionary<string, string>(), true);
                    this.UpdateProviderEvent(Mode.Success);
                }
            }
            catch (WebException we)
            {
                // The event is closed as a failure first, and then the status is chosen.
                // WebExceptionStatus.Timeout maps to TIMEOUT; other statuses use the error body
                // when the server sent one.
                this.UpdateProviderEvent(Mode.Failure);
                if (we != null)
                {
                    if (we.Status == WebExceptionStatus.Timeout)
                    {
                        serviceCallStatus = PopulateStatus(ErrorFields.TIMEOUT, new Dictionary<string, string>(), true);
                        EventServiceHelper.MakeLogEntry("Error message from OnbeEast for " + action, providerEvent, AppDomain.CurrentDomain.FriendlyName, we.Message, Maritz.MMS.Entities.Performance.Severity.Error);
                    }
                    else
                    {
                        if (we.Response != null)
                        {
                            // Disposing the response releases its connection after the whole body
                            // has been read as text.
                            using (WebResponse response = we.Response)
                            {
                                using (Stream data = response.GetResponseStream())
                                using (var reader = new StreamReader(data))
                                {
                                    jsonResponse = reader.ReadToEnd();
                                }
                            }
                        }

                        // With no body, the literal "Error" is mapped. It is not JSON, so it comes
                        // back as FAIL with display message "Error", and the exception's own
                        // message is logged instead of an empty body.
                        if (string.IsNullOrEmpty(jsonResponse))
                        {
                            serviceCallStatus = GetMarsStatusFromOnbeEastResponse("Error");
                            EventServiceHelper.MakeLogEntry("Error message from OnbeEast for " + action, providerEvent, AppDomain.CurrentDomain.FriendlyName, we.Message, Maritz.MMS.Entities.Performance.Severity.Error);
                        }
                        else
                        {
                            // A non-empty body is mapped as a service error. An exception thrown
                            // by that mapping leaves this method, because it is raised inside a
                            // catch handler.
                            serviceCallStatus = GetMarsStatusFromOnbeEastResponse(jsonResponse);
                            EventServiceHelper.MakeLogEntry("Error message from OnbeEast for " + action, providerEvent, AppDomain.CurrentDomain.FriendlyName, jsonResponse, Maritz.MMS.Entities.Performance.Severity.Error);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Every other exception is reported as SUBSYTEM_EXCEPTION, including those from
                // deserialization or from the mapping inside the try. This handler uses the static
                // UpdateProviderEvent on the field and stores the returned event back, which ends
                // the same way as the parameterless overload.
                this.providerEvent = UpdateProviderEvent(this.providerEvent, Mode.Failure);
                serviceCallStatus = PopulateStatus(ErrorFields.SUBSYTEM_EXCEPTION, new Dictionary<string, string>(), true);
                EventServiceHelper.MakeLogEntry("ProcessingError", this.providerEvent, ex, AppDomain.CurrentDomain.FriendlyName, Maritz.MMS.Entities.Performance.Severity.Error);
            }

            return createAccountResponse;
        }

        /// <summary>
        /// Make service invocation to Onbe using Add funds request
        /// </summary>
        /// <param name="onbeRequest"></param>
        /// <param name="marsEvent"></param>
        /// <param name="serviceCallStatus"></param>
        /// <returns></returns>
        private CreateAccountResponse InvokeAddFunds(AddFundsRequest onbeRequest, IEvent marsEvent, out ServiceStatus serviceCallStatus)
        {
            // Follows the same flow as InvokeCreateOrders with the operation "AddFunds", so its
            // event is coded "OnbeEast.AddFunds". It returns null when an exception ends the call.
            CreateAccountResponse createAccountResponse = null;
            serviceCallStatus = new ServiceStatus();
            string action = string.Empty;
            string jsonResponse = string.Empty;

            try
            {
                action = "AddFunds";
                providerEvent = InitializeProviderEvent(marsEvent, action);

                EventServiceHelper.MakeLogEntry("Request to OnbeEast for " + action, providerEvent, AppDomain.CurrentDomain.FriendlyName, JsonConvert.SerializeObject(onbeRequest), Maritz.MMS.Entities.Performance.Severity.Information);
                Task.Run(async () => { jsonResponse = await OnbeEastCommonMethods.CallOnbeEast(JsonConvert.SerializeObject(onbeRequest), action); }).GetAwaiter().GetResult();
                EventServiceHelper.MakeLogEntry("Response from OnbeEast for " + action, providerEvent, AppDomain.CurrentDomain.FriendlyName, jsonResponse, Maritz.MMS.Entities.Performance.Severity.Information);
                // The add-funds reply is read into CreateAccountResponse as well;
                // ProcessAddFundsResponse uses its partnerUserId, virtualExpressUrl and _meta.
                createAccountResponse = serializer.Deserialize<CreateAccountResponse>(jsonResponse);

                // Success here means the reply has a _meta object. A body without one is mapped as
                // a service error and closes the event as a failure.
                if (createAccountResponse._meta == null)
                {
                    serviceCallStatus = GetMarsStatusFromOnbeEastResponse(jsonResponse);
                    this.UpdateProviderEvent(Mode.Failure);
                }
                else
                {
                    serviceCallStatus = PopulateStatus(ErrorFields.SUCCESS, new Dictionary<string, string>(), true);
                    this.UpdateProviderEvent(Mode.Success);
                }
            }
            catch (WebException we)
            {
                // Failure handling matches InvokeCreateOrders: a timeout gives TIMEOUT, otherwise
                // the error body is mapped, or "Error" is mapped when there is no body.
                this.UpdateProviderEvent(Mode.Failure);
                if (we != null)
                {
                    if (we.Status == WebExceptionStatus.Timeout)
                    {
                        serviceCallStatus = PopulateStatus(ErrorFields.TIMEOUT, new Dictionary<string, string>(), true);
                        EventServiceHelper.MakeLogEntry("Error message from OnbeEast for " + action, providerEvent, AppDomain.CurrentDomain.FriendlyName, we.Message, Maritz.MMS.Entities.Performance.Severity.Error);
                    }
                    else
                    {
                        if (we.Response != null)
                        {
                            using (WebResponse response = we.Response)
                            {
                                using (Stream data = response.GetResponseStream())
                                using (var reader = new StreamReader(data))
                                {
                                    jsonResponse = reader.ReadToEnd();
                                }
                            }
                        }

                        if (string.IsNullOrEmpty(jsonResponse))
                        {
                            serviceCallStatus = GetMarsStatusFromOnbeEastResponse("Error");
                            EventServiceHelper.MakeLogEntry("Error message from OnbeEast for " + action, providerEvent, AppDomain.CurrentDomain.FriendlyName, we.Message, Maritz.MMS.Entities.Performance.Severity.Error);
                        }
                        else
                        {
                            serviceCallStatus = GetMarsStatusFromOnbeEastResponse(jsonResponse);
                            EventServiceHelper.MakeLogEntry("Error message from OnbeEast for " + action, providerEvent, AppDomain.CurrentDomain.FriendlyName, jsonResponse, Maritz.MMS.Entities.Performance.Severity.Error);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any other exception closes the field's event as a failure, gives
                // SUBSYTEM_EXCEPTION, and is logged under the provider event.
                this.providerEvent = UpdateProviderEvent(this.providerEvent, Mode.Failure);
                serviceCallStatus = PopulateStatus(ErrorFields.SUBSYTEM_EXCEPTION, new Dictionary<string, string>(), true);
                EventServiceHelper.MakeLogEntry("ProcessingError", this.providerEvent, ex, AppDomain.CurrentDomain.FriendlyName, Maritz.MMS.Entities.Performance.Severity.Error);
            }

            return createAccountResponse;
        }

        #endregion

        #region MarsMethods

        /// <summary>
        /// Main method to submit orders to Onbe
        /// </summary>
        /// <param name="submitOrdersSearchOptions"></param>
        /// <param name="appData"></param>
        /// <param name="marsEvent"></param>
        /// <returns></returns>
        private SubmitOrdersSearchResult SubmitOrders(SubmitOrdersSearchOptions submitOrdersSearchOptions,
            ApplicationData appData, IEvent marsEvent)
        {
            // Starts with an empty result, which is replaced either by the validation failure or
            // by the result of the chosen remote call.
            SubmitOrdersSearchResult submitOrdersSearchResult = InitializeSubmitOrdersResponse();

            try
            {
                ServiceStatus status = null;
                string createNewCard;

                // Validation has to pass first, because both builders index the first order entry,
                // item, address and phone number without checking them.
                status = ValidateOnbeRequest(submitOrdersSearchOptions, appData.ProgramIdentifier, out createNewCard);
                if (status.StatusCode != GetStatusCodeFromErrorMessage(ErrorFields.SUCCESS))
                {
                    submitOrdersSearchResult.status = status;
                    return submitOrdersSearchResult;
                }

                // Only "TRUE", in any case, opens a new account. Every other non-empty value, such
                // as "false" or "yes", takes the add-funds path.
                if (createNewCard.ToUpper() == "TRUE")
                {
                    var createAccountRequest = BuildCreateAccountRequest(submitOrdersSearchOptions, appData);

                    submitOrdersSearchResult = ProcessCreateAccountResponse(createAccountRequest, marsEvent);
                }
                else
                {
                    var addFundsRequest = BuildAddFundsRequest(submitOrdersSearchOptions, appData);

                    submitOrdersSearchResult = ProcessAddFundsResponse(addFundsRequest, marsEvent);
                }

            }
            catch
            {
                // Rethrown so the public SubmitOrders can turn the exception into PROCESS_FAILURE
                // and log it.
                throw;
            }

            return submitOrdersSearchResult;
        }

        #region NotImplemented_OnbeMethods
        /// <summary>
        /// Not Today
        /// </summary>
        /// <param name="searchOptions"></param>
        /// <param name="appData"></param>
        /// <param name="iEvent"></param>
        /// <returns></returns>
        private static CancelOrdersSearchResult CancelOrders(CancelOrdersSearchOptions searchOptions,
                                                            ApplicationData appData, IEvent iEvent)
        {
            // Ignores its inputs and returns a NOT_IMPLEMENTED status, logging the result object
            // under the given event. The other placeholder operations below follow the same
            // pattern, each under its own log name.
            CancelOrdersSearchResult cancelOrdersResponse = null;

            try
            {
                cancelOrdersResponse = new CancelOrdersSearchResult()
                {
                    status = PopulateStatus(ErrorFields.NOT_IMPLEMENTED, null, true)
                };

                EventServiceHelper.MakeLogEntry("CancelOrdersResponse", iEvent, AppDomain.CurrentDomain.FriendlyName, cancelOrdersResponse, Maritz.MMS.Entities.Performance.Severity.Information);

            }
            catch
            {
                throw;
            }

            return cancelOrdersResponse;
        }

        /// <summary>
        /// Not Today
        /// </summary>
        /// <param name="searchOptions"></param>
        /// <param name="appData"></param>
        /// <param name="iEvent"></param>
        /// <returns></returns>
        private static OrderLinePricingSearchResult GetOrderLinePricing(OrderLinePricingSearchOptions searchOptions, ApplicationData appData, IEvent iEvent)
        {
            // Placeholder like CancelOrders; the result is logged as GetOrderLinePricingResponse.
            OrderLinePricingSearchResult orderLinePricingResponse = null;

            try
            {
                orderLinePricingResponse = new OrderLinePricingSearchResult()
                {
                    status = PopulateStatus(ErrorFields.NOT_IMPLEMENTED, null, true)
                };

                EventServiceHelper.MakeLogEntry("GetOrderLinePricingResponse", iEvent, AppDomain.CurrentDomain.FriendlyName, orderLinePricingResponse, Maritz.MMS.Entities.Performance.Severity.Information);

            }
            catch
            {
                throw;
            }

            return orderLinePricingResponse;
        }

        /// <summary>
        /// Not Today
        /// </summary>
        /// <param name="request"></param>
        /// <param name="appData"></param>
        /// <param name="iEvent"></param>
        /// <returns></returns>
        private static OrderStatusSearchResult GetOrderStatus(OrderStatusSearchOptions request,
                                                                ApplicationData appData, IEvent iEvent)
        {
            // Placeholder like CancelOrders; the result is logged as GetOrderStatusResponse.
            OrderStatusSearchResult searchResponse = null;

            try
            {
                searchResponse = new OrderStatusSearchResult()
                {
                    status = PopulateStatus(ErrorFields.NOT_IMPLEMENTED, null, true)
                };

                EventServiceHelper.MakeLogEntry("GetOrderStatusResponse", iEvent, AppDomain.CurrentDomain.FriendlyName, searchResponse, Maritz.MMS.Entities.Performance.Severity.Information);
            }
            catch
            {
                throw;
            }

            return searchResponse;
        }

        /// <summary>
        /// Not today
        /// </summary>
        /// <param name="request"></param>
        /// <param name="appData"></param>
        /// <param name="iEvent"></param>
        /// <returns></returns>
        private static OrderStatusExtendedSearchResult GetOrderStatusExtended(OrderStatusExtendedSearchOptions request,
                                                                                ApplicationData appData, IEvent iEvent)
        {
            // Placeholder like CancelOrders; the result is logged as
            // GetOrderStatusExtendedResponse.
            OrderStatusExtendedSearchResult searchResponse = null;

            try
            {
                searchResponse = new OrderStatusExtendedSearchResult()
                {
                    status = PopulateStatus(ErrorFields.NOT_IMPLEMENTED, null, true)
                };

                EventServiceHelper.MakeLogEntry("GetOrderStatusExtendedResponse", iEvent, AppDomain.CurrentDomain.FriendlyName, searchResponse, Maritz.MMS.Entities.Performance.Severity.Information);
            }
            catch
            {
                throw;
            }

            return searchResponse;
        }

        /// <summary>
        /// Not today
        /// </summary>
        /// <param name="searchOptions"></param>
        /// <param name="appData"></param>
        /// <param name="iEvent"></param>
        /// <returns></returns>
        private static NotifyOrderFulfillmentSearchResult NotifyOrderFulfillment(NotifyOrderFulfillmentSearchOptions searchOptions, ApplicationData appData, IEvent iEvent)
        {
            // Placeholder like CancelOrders; the result is logged as
            // NotifyOrderFulfillmentResponse.
            NotifyOrderFulfillmentSearchResult notifyOrderFulfillmentResponse = null;

            try
            {
                notifyOrderFulfillmentResponse = new NotifyOrderFulfillmentSearchResult()
                {
                    status = PopulateStatus(ErrorFields.NOT_IMPLEMENTED, null, true)
                };

                EventServiceHelper.MakeLogEntry("NotifyOrderFulfillmentResponse", iEvent, AppDomain.CurrentDomain.FriendlyName, notifyOrderFulfillmentResponse, Maritz.MMS.Entities.Performance.Severity.Information);
            }
            catch
            {
                throw;
            }

            return notifyOrderFulfillmentResponse;
        }

        /// <summary>
        /// Not today
        /// </summary>
        /// <param name="searchOptions"></param>
        /// <param name="appData"></param>
        /// <param name="iEvent"></param>
        /// <returns></returns>
        private static UpdateOrdersSearchResult UpdateOrders(UpdateOrdersSearchOptions searchOptions,
            ApplicationData appData, IEvent iEvent)
        {
            // Placeholder like CancelOrders; the result is logged as UpdateOrdersResponse.
            UpdateOrdersSearchResult updateOrdersResponse = null;

            try
            {
                updateOrdersResponse = new UpdateOrdersSearchResult()
                {
                    status = PopulateStatus(ErrorFields.NOT_IMPLEMENTED, null, true)
                };

                EventServiceHelper.MakeLogEntry("UpdateOrdersResponse", iEvent, AppDomain.CurrentDomain.FriendlyName, updateOrdersResponse, Maritz.MMS.Entities.Performance.Severity.Information);

            }
            catch
            {
                throw;
            }

            return updateOrdersResponse;
        }

        /// <summary>
        /// Not Today
        /// </summary>
        /// <param name="searchOptions"></param>
        /// <param name="appData"></param>
        /// <param name="iEvent"></param>
        /// <returns></returns>
        private static UpdatePendingFraudOrderSearchResult UpdatePendingFraudOrder(UpdatePendingFraudOrderSearchOptions searchOptions, ApplicationData appData, IEvent iEvent)
        {
            // Placeholder like CancelOrders; the result is logged as
            // UpdatePendingFraudOrderResponse.
            UpdatePendingFraudOrderSearchResult updatePendingFraudOrderResponse = null;

            try
            {
                updatePendingFraudOrderResponse = new UpdatePendingFraudOrderSearchResult()
                {
                    status = PopulateStatus(ErrorFields.NOT_IMPLEMENTED, null, true)
                };

                EventServiceHelper.MakeLogEntry("UpdatePendingFraudOrderResponse", iEvent, AppDomain.CurrentDomain.FriendlyName, updatePendingFraudOrderResponse, Maritz.MMS.Entities.Performance.Severity.Information);

            }
            catch
            {
                throw;
            }

            return updatePendingFraudOrderResponse;
        }
        #endregion

        #endregion

        #region IImplementor Methods

        /// <summary>
        /// Performs necessary actions on standalone MARS members to cancel orders. - Not today
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public CancelOrdersSearchResult CancelOrders(MarsFramework.Entities.ImplementationDataObject data)
        {
            // The as cast passes null for a MethodData of another type, and the placeholder
            // ignores it, so the normal answer is NOT_IMPLEMENTED whatever the input. A null data,
            // or a failure while logging or building the status, lands in the catch.
            CancelOrdersSearchResult searchResult = null;

            try
            {
                searchResult = CancelOrders(data.MethodData as CancelOrdersSearchOptions, data.appData, data.iEvent);
            }
            catch (Exception ex)
            {
                if (searchResult == null)
                {
                    searchResult = new CancelOrdersSearchResult();
                }

                // The same PROCESS_FAILURE detail parameters as the public SubmitOrders, so every
                // entry point reports an unexpected exception in one shape.
                Dictionary<string, string> detailedErrorParams = new Dictionary<string, string>
                    {
                        { "ExternalServiceCallName", "OnbeEast" },
                        { "ErrorCode", GetStatusCodeFromErrorMessage(ErrorFields.PROCESS_FAILURE).ToString() },
                        { "ErrorDescription", "ProcessingError" }
                    };

                searchResult.status = PopulateStatus(ErrorFields.PROCESS_FAILURE, detailedErrorParams, true);
                EventServiceHelper.MakeLogEntry("ProcessingError", data.iEvent, ex, AppDomain.CurrentDomain.FriendlyName, Maritz.MMS.Entities.Performance.Severity.Error);

                return searchResult;
            }

            return searchResult;
        }

        /// <summary>
        /// Gets access to orders - Not today
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public OrderLinePricingSearchResult GetOrderLinePricing(MarsFramework.Entities.ImplementationDataObject data)
        {
            // Same wrapper shape as CancelOrders: it delegates to the placeholder, and on any
            // exception returns PROCESS_FAILURE and logs under data.iEvent.
            OrderLinePricingSearchResult searchResult = null;

            try
            {
                searchResult = GetOrderLinePricing(data.MethodData as OrderLinePricingSearchOptions, data.appData, data.iEvent);
            }
            catch (Exception ex)
            {
                if (searchResult == null)
                {
                    searchResult = new OrderLinePricingSearchResult();
                }

                Dictionary<string, string> detailedErrorParams = new Dictionary<string, string>
                    {
                        { "ExternalServiceCallName", "OnbeEast" },
                        { "ErrorCode", GetStatusCodeFromErrorMessage(ErrorFields.PROCESS_FAILURE).ToString() },
                        { "ErrorDescription", "ProcessingError" }
                    };

                searchResult.status = PopulateStatus(ErrorFields.PROCESS_FAILURE, detailedErrorParams, true);
                EventServiceHelper.MakeLogEntry("ProcessingError", data.iEvent, ex, AppDomain.CurrentDomain.FriendlyName, Maritz.MMS.Entities.Performance.Severity.Error);

                return searchResult;
            }

            return searchResult;
        }

        /// <summary>
        /// Gets access to orders - Not today
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public OrderStatusSearchResult GetOrderStatus(MarsFramework.Entities.ImplementationDataObject data)
        {
            // Same wrapper shape as CancelOrders, around the GetOrderStatus placeholder.
            OrderStatusSearchResult searchResult = null;

            try
            {
                searchResult = GetOrderStatus(data.MethodData as OrderStatusSearchOptions, data.appData, data.iEvent);
            }
            catch (Exception ex)
            {
                if (searchResult == null)
                {
                    searchResult = new OrderStatusSearchResult();
                }

                Dictionary<string, string> detailedErrorParams = new Dictionary<string, string>
                    {
                        { "ExternalServiceCallName", "OnbeEast" },
                        { "ErrorCode", GetStatusCodeFromErrorMessage(ErrorFields.PROCESS_FAILURE).ToString() },
                        { "ErrorDescription", "ProcessingError" }
                    };

                searchResult.status = PopulateStatus(ErrorFields.PROCESS_FAILURE, detailedErrorParams, true);
                EventServiceHelper.MakeLogEntry("ProcessingError", data.iEvent, ex, AppDomain.CurrentDomain.FriendlyName, Maritz.MMS.Entities.Performance.Severity.Error);

                return searchResult;
            }

            return searchResult;
        }

        /// <summary>
        /// Gets access to orders - Not today
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public OrderStatusExtendedSearchResult GetOrderStatusExtended(MarsFramework.Entities.ImplementationDataObject data)
        {
            // Same wrapper shape as CancelOrders, around the GetOrderStatusExtended placeholder.
            OrderStatusExtendedSearchResult searchResult = null;

            try
            {
                searchResult = GetOrderStatusExtended(data.MethodData as OrderStatusExtendedSearchOptions, data.appData, data.iEvent);
            }
            catch (Exception ex)
            {
                if (searchResult == null)
                {
                    searchResult = new OrderStatusExtendedSearchResult();
                }

                Dictionary<string, string> detailedErrorParams = new Dictionary<string, string>
                    {
                        { "ExternalServiceCallName", "OnbeEast" },
                        { "ErrorCode", GetStatusCodeFromErrorMessage(ErrorFields.PROCESS_FAILURE).ToString() },
                        { "ErrorDescription", "ProcessingError" }
                    };

                searchResult.status = PopulateStatus(ErrorFields.PROCESS_FAILURE, detailedErrorParams, true);
                EventServiceHelper.MakeLogEntry("ProcessingError", data.iEvent, ex, AppDomain.CurrentDomain.FriendlyName, Maritz.MMS.Entities.Performance.Severity.Error);

                return searchResult;
            }

            return searchResult;
        }

        /// <summary>
        /// Notifies the provider that an automatically executed refund has been canceled  - Not today
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public NotifyOrderFulfillmentSearchResult NotifyOrderFulfillment(MarsFramework.Entities.ImplementationDataObject data)
        {
            // Same wrapper shape as CancelOrders, around the NotifyOrderFulfillment placeholder.
            NotifyOrderFulfillmentSearchResult searchResult = null;

            try
            {
                searchResult = NotifyOrderFulfillment(data.MethodData as NotifyOrderFulfillmentSearchOptions, data.appData, data.iEvent);
            }
            catch (Exception ex)
            {
                if (searchResult == null)
                {
                    searchResult = new NotifyOrderFulfillmentSearchResult();
                }

                Dictionary<string, string> detailedErrorParams = new Dictionary<string, string>
                    {
                        { "ExternalServiceCallName", "OnbeEast" },
                        { "ErrorCode", GetStatusCodeFromErrorMessage(ErrorFields.PROCESS_FAILURE).ToString() },
                        { "ErrorDescription", "ProcessingError" }
                    };

                searchResult.status = PopulateStatus(ErrorFields.PROCESS_FAILURE, detailedErrorParams, true);
                EventServiceHelper.MakeLogEntry("ProcessingError", data.iEvent, ex, AppDomain.CurrentDomain.FriendlyName, Maritz.MMS.Entities.Performance.Severity.Error);

                return searchResult;
            }

            return searchResult;
        }

        /// <summary>
        /// Performs necessary actions on a standalone MARS member to update orders - Not Today
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public UpdateOrdersSearchResult UpdateOrders(MarsFramework.Entities.ImplementationDataObject data)
        {
            // Same wrapper shape as CancelOrders, around the UpdateOrders placeholder.
            UpdateOrdersSearchResult searchResult = null;

            try
            {
                searchResult = UpdateOrders(data.MethodData as UpdateOrdersSearchOptions, data.appData, data.iEvent);
            }
            catch (Exception ex)
            {
                if (searchResult == null)
                {
                    searchResult = new UpdateOrdersSearchResult();
                }

                Dictionary<string, string> detailedErrorParams = new Dictionary<string, string>
                    {
                        { "ExternalServiceCallName", "OnbeEast" },
                        { "ErrorCode", GetStatusCodeFromErrorMessage(ErrorFields.PROCESS_FAILURE).ToString() },
                        { "ErrorDescription", "ProcessingError" }
                    };

                searchResult.status = PopulateStatus(ErrorFields.PROCESS_FAILURE, detailedErrorParams, true);
                EventServiceHelper.MakeLogEntry("ProcessingError", data.iEvent, ex, AppDomain.CurrentDomain.FriendlyName, Maritz.MMS.Entities.Performance.Severity.Error);

                return searchResult;
            }

            return searchResult;
        }

        /// <summary>
        /// Performs actions that cancel or release an order that was on fraud hold - Not Today
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public UpdatePendingFraudOrderSearchResult UpdatePendingFraudOrder(MarsFramework.Entities.ImplementationDataObject data)
        {
            // Same wrapper shape as CancelOrders, around the UpdatePendingFraudOrder placeholder.
            UpdatePendingFraudOrderSearchResult searchResult = null;

            try
            {
                searchResult = UpdatePendingFraudOrder(data.MethodData as UpdatePendingFraudOrderSearchOptions, data.appData, data.iEvent);
            }
            catch (Exception ex)
            {
                if (searchResult == null)
                {
                    searchResult = new UpdatePendingFraudOrderSearchResult();
                }

                Dictionary<string, string> detailedErrorParams = new Dictionary<string, string>
                    {
                        { "ExternalServiceCallName", "OnbeEast" },
                        { "ErrorCode", GetStatusCodeFromErrorMessage(ErrorFields.PROCESS_FAILURE).ToString() },
                        { "ErrorDescription", "ProcessingError" }
                    };

                searchResult.status = PopulateStatus(ErrorFields.PROCESS_FAILURE, detailedErrorParams, true);
                EventServiceHelper.MakeLogEntry("ProcessingError", data.iEvent, ex, AppDomain.CurrentDomain.FriendlyName, Maritz.MMS.Entities.Performance.Severity.Error);

                return searchResult;
            }

            return searchResult;
        }

        #endregion

        #region PrivateMethods
        /// <summary>
        /// Update Provider Event with mode
        /// </summary>
        /// <param name="mode"></param>
        private void UpdateProviderEvent(Mode mode)
        {
            try
            {
                // Closes the current provider event: it stamps the local end time and the outcome,
                // then passes the event to CreateEvent again, the same call used when it was
                // opened. The cast to MMSEvent gives null for any other IEvent type.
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
        /// Method used to initialize the submit order search result
        /// </summary>
        /// <returns></returns>
        private static SubmitOrdersSearchResult InitializeSubmitOrdersResponse()
        {
            SubmitOrdersSearchResult submitOrdersSearchResult = null;

            try
            {
                // Gives a fresh, empty result for the private SubmitOrders to fill or replace.
                submitOrdersSearchResult = new SubmitOrdersSearchResult();
            }
            catch
            {
                throw;
            }

            return submitOrdersSearchResult;
        }

        /// <summary>
        /// This method populates the status of the service call with the error fileds defined for Onbe-East service
        /// </summary>
        /// <param name="errorMessage">Error constant</param>
        /// <param name="paramters">Parameters to be replaced</param>
        /// <param name="populateDetailedMessage">If Yes populates Detailed Message of the serice</param>
        /// <returns>Mars ServiceStatus Object</returns>
        private static ServiceStatus PopulateStatus(string errorMessage, Dictionary<string, string> parameters, bool populateDetailedMessage)
        {
            // Builds a ServiceStatus from a constant of the form "code|detail|status". For
            // example, "500|{X} failed|Error" with the parameter X=Load gives StatusCode 500,
            // DetailedMessage ["Load failed"] and StatusMessage "Error".
            int errorCode = 0;
            ServiceStatus status;

            try
            {
                status = new ServiceStatus() { DetailedMessage = new Collection<string>() };
                string[] errorFields = errorMessage.Split('|');

                if (errorFields.Length != 0)
                {

                    // A head that is not numeric gives StatusCode 0 instead of throwing.
                    status.StatusCode = int.TryParse(errorFields[0], out errorCode) ? errorCode : 0;

                    if (populateDetailedMessage)
                    {
                        string message = errorFields[1];

                        if (parameters != null)
                        {
                            // Each key is replaced as plain text, and then every brace in the
                            // message is removed. With an empty dictionary the braces stay. With
                            // any entry present, all braces go, even around placeholders that were
                            // not matched: "{A} and {B}" with only A=1 becomes "1 and B".
                            foreach (KeyValuePair<string, string> pair in parameters)
                            {
                                message = message.Replace(pair.Key ?? "", pair.Value);
                                message = message.Replace("{", "");
                                message = message.Replace("}", "");
                            }
                        }

                        // DetailedMessage gets exactly one entry, or stays empty when
                        // populateDetailedMessage is false. Every call in this class passes true.
                        status.DetailedMessage.Add(message);
                    }

                    // The third field becomes the short status message.
                    status.StatusMessage = errorFields[2];
                }
            }
            catch
            {
                throw;
            }
            return status;
        }

        /// <summary>
        /// Returns status code from a delimited message stored in the constant.
        /// Error constants have the following format: Status code|Detailed Message|Status Message
        /// </summary>
        /// <param name="errorMessage">The error message constant</param>
        /// <returns>The status code</returns>
        private static long GetStatusCodeFromErrorMessage(string errorMessage)
        {
            // Returns 0 when the message is null or blank, or when its head is not numeric.
            // Callers compare a status's code with the code of SUCCESS read here, so a status
            // counts as success exactly when its code equals that number.
            long errorCode = 0;
            try
            {
                if (!string.IsNullOrWhiteSpace(errorMessage))
                {
                    string[] errorFields = errorMessage.Split('|');

                    if (errorFields.Length != 0)
                    {
                        long.TryParse(errorFields[0], out errorCode);
                    }
                }
            }
            catch
            {
                throw;
            }

            return errorCode;
        }

        /// <summary>
        /// Create and initialize an event
        /// </summary>
        /// <param name="serviceCode"></param>
        /// <param name="clientName"></param>
        /// <param name="parentEvent"></param>
        /// <returns></returns>
        private static IEvent InitializeEvent(string serviceCode, string clientName, IEvent parentEvent)
        {
            try
            {
                // The new event gets a fresh EventID and the parent's TransactionID, so the child
                // and parent group under one transaction. ServiceID is looked up from the service
                // code, and the start time is local. Mode starts as Success, and
                // UpdateProviderEvent overwrites it. A null parentEvent throws when its
                // TransactionID is read.
                return new MMSEvent()
                {
                    ParentEvent = parentEvent as MMSEvent,
                    EventID = Guid.NewGuid(),
                    TransactionID = parentEvent.TransactionID,
                    ServiceID = EventServiceHelper.GetServiceIdFromServiceCode(serviceCode),
                    ClientName = clientName,
                    StartDateTime = DateTime.Now,
                    Mode = Mode.Success
                };
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Initialize service call on Provider side
        /// </summary>
        /// <param name="parentEvent"></param>
        /// <param name="operationName"></param>
        /// <returns></returns>
        private IEvent InitializeProviderEvent(IEvent parentEvent, string operationName)
        {
            // This local hides the field of the same name; the callers store the returned event
            // into the field themselves.
            IEvent providerEvent = null;

            try
            {
                // The service code joins "OnbeEast" and the operation, for example
                // "OnbeEast.CreateAccount". The client name is inherited from the parent event.
                providerEvent = InitializeEvent("OnbeEast" + "." + operationName, parentEvent.ClientName, parentEvent);
                // The event is recorded at once, before the outbound call, and recorded again when
                // UpdateProviderEvent closes it.
                EventServiceHelper.CreateEvent(providerEvent as MMSEvent);
            }
            catch
            {
                throw;
            }

            return providerEvent;
        }

        /// <summary>
        /// Update Provider Event with mode
        /// </summary>
        /// <param name="iEvent"></param>
        /// <param name="mode"></param>
        /// <returns></returns>
        private static IEvent UpdateProviderEvent(IEvent iEvent, Mode mode)
        {
            try
            {
                // Works like the parameterless overload but on the given event, and returns it so
                // callers can assign it back to the field. A null event throws here.
                iEvent.EndDateTime = DateTime.Now;
                iEvent.Mode = mode;
                EventServiceHelper.CreateEvent(iEvent as MMSEvent);
            }
            catch
            {
                throw;
            }

            return iEvent;
        }

        /// <summary>
        /// Clear the Sensitive info (specified in config).
        /// Example:
        /// Before: <A><B><C>123</C></B></A>
        /// After: <A><B><C></C></B></A>
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        private static string MaskSensitiveInfo(string message)
        {
            // Blanks configured elements in an XML message. The SensitiveInfo setting holds
            // entries separated by ';', each with fields separated by '|': namespace URI, element
            // path, depth and mask type. Entries with fewer than four fields, or with a depth that
            // is not numeric, are skipped.
            string sensitiveNodes = string.Empty;
            string[] sensitiveArray = null;
            string[] sensitiveElements = null;
            string nameSpace = string.Empty;
            string nodeName = string.Empty;
            string maskType = string.Empty;
            // select nodes, example //a:b/a:c (a:b is parent node for a:c element)
            XElement root;

            // Null or blank input gives an empty string.
            if (string.IsNullOrWhiteSpace(message))
            {
                return string.Empty;
            }

            try
            {
                root = XElement.Parse(message);
            }
            catch (Exception)
            {
                // Text that does not parse as XML is returned untouched.
                return message; // If message is not xml, return
            }

            using (StringReader sr = new StringReader(message))
            {
                // The reader is used only for its NameTable, to build the namespace manager; the
                // XPath runs on the parsed XElement.
                XmlReader reader = XmlReader.Create(sr);
                if (ConfigurationManager.AppSettings["SensitiveInfo"] != null)
                {
                    sensitiveNodes = ConfigurationManager.AppSettings["SensitiveInfo"];
                }

                // Without the setting, control skips to the end and an empty string is returned,
                // not the message.
                if (!String.IsNullOrWhiteSpace(sensitiveNodes) && reader != null)
                {
                    XmlNamespaceManager xmlNameSpace = new XmlNamespaceManager(reader.NameTable);
                    sensitiveArray = sensitiveNodes.Split(';');
                    if (sensitiveArray != null && sensitiveArray.Length > 0)
                    {
                        int unitDepth = 0;
                        for (int i = 0; i < sensitiveArray.Length; i++)
                        {
                            sensitiveElements = sensitiveArray[i].Split('|');
                            if (sensitiveElements != null && sensitiveElements.Length > 3)
                            {
                                nameSpace = sensitiveElements[0];
                                nodeName = sensitiveElements[1];
                                string unitDepthStr = sensitiveElements[2];
                                maskType = sensitiveElements[3];

                                if (int.TryParse(unitDepthStr, out unitDepth))
                                {
                                    // Every path step is bound to the entry's namespace under the
                                    // prefix "a", so the path "B/C" becomes the XPath "//a:B/a:C".
                                    xmlNameSpace.AddNamespace("a", nameSpace);
                                    nodeName = nodeName.Replace("/", "/a:");
                                    var nodesFound = root.XPathSelectElements("//a:" + nodeName, xmlNameSpace);

                                    if (nodesFound != null)
                                    {
                                        // Depth counts the element together with its ancestors. In
                                        // <A><B><C/></B></A>, C has depth 3, so an entry for C
                                        // with depth 3 clears it and one with depth 2 does not.
                                        var clearElements =
                                            nodesFound.Where(
                                                xe => xe.AncestorsAndSelf().Count().Equals(unitDepth));

                                        foreach (var clearElement in clearElements)
                                        {
                                            // Only the mask type "CLEAR" does anything; entries
                                            // with other types match elements but leave them as
                                            // they are.
                                            if (clearElement != null && maskType == "CLEAR")
                                            {
                                                Clear(clearElement);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Returns the changed tree written out by XElement.ToString, which formats it
                    // with indentation.
                    return root.ToString();
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Helper method to clear the element.Value 
        /// </summary>
        /// <param name="node"></param>
        private static void Clear(XElement node)
        {
            if (node != null)
            {
                // Setting Value replaces all child content with empty text. Clearing a parent
                // therefore removes its child elements too, while its attributes stay.
                node.Value = string.Empty;
            }
        }
        // Serialize the Request Object
        private static string SerializeObject(object objToSerialize)
        {
            StringWriter sw = null;
            XmlSerializerNamespaces nameSpace = null;
            string requestLogFormatted = string.Empty;

            try
            {
                if (objToSerialize != null)
                {
                    // Serializes an object's runtime type to XML text; a null object gives an
                    // empty string.
                    XmlSerializer serializer = new XmlSerializer(objToSerialize.GetType());
                    nameSpace = new XmlSerializerNamespaces();
                    // Mapping the empty prefix to the empty namespace keeps the serializer from
                    // adding its default xsi and xsd declarations to the root.
                    nameSpace.Add("", ""); // Inorder to skip the default namespace 
                    sw = new StringWriter();
                    serializer.Serialize(sw, objToSerialize, nameSpace);
                    requestLogFormatted = sw.ToString();
                    // Cutting 41 characters assumes the declaration a StringWriter produces, <?xml
                    // version="1.0" encoding="utf-16"?>, followed by a two-character line break. A
                    // declaration of any other length would change what this cut removes.
                    requestLogFormatted = requestLogFormatted.Substring(41); // Eliminate XML declaration    
                }
            }
            catch
            {
                throw;
            }

            return requestLogFormatted;
        }
        #endregion

        #region IDisposable Members

        ~OnbeEastOrderService()
        {
            // The finalizer passes false; since Dispose(bool) only sets the flag, both routes end
            // the same way.
            Dispose(false);
        }

        public void Dispose()
        {
            // Disposes, then tells the garbage collector to skip the finalizer for this instance.
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposeManagedResources)
        {
            // Sets the flag on the first call only; nothing else is released here.
            if (!this.disposed)
            {
                this.disposed = true;
            }
        }
        #endregion
    }
}
