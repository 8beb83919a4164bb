/*
 * Declares plain data classes with only auto-properties and no logic, grouped into request and
 * reply shapes for adding funds, creating an account and querying an account, plus shared pieces.
 * Requests nest a Load carrying the amount, and account creation also nests Card, Link and
 * registration details. The add-funds, create-account and inquiry replies each carry a Meta block
 * with a result code, a description and per-operation status. Nothing here checks required fields,
 * ranges or call order, so every property stays null, zero or false until a caller sets it.
 */
using System.Collections.Generic;

namespace OnbeEast
{
    /// <summary>
    /// Holds a single error string and no other member.
    /// </summary>
    public class CreateTokenError
    {
        public string error { get; set; }
    }

    #region AddFunds Request and Response Class
    /// <summary>
    /// Names the program, promotion, transaction, partner user and target account; the Load
    /// supplies the amount and notification settings.
    /// </summary>
    public class AddFundsRequest
    {
        public string programId { get; set; }
        public string promotionId { get; set; }
        public string transactionId { get; set; }
        public string partnerUserId { get; set; }
        public string accountNumber { get; set; }
        public Load load { get; set; }
    }

    /// <summary>
    /// Besides the claim code and URL, the reply carries a notification status as free text and the
    /// shared Meta result.
    /// </summary>
    public class AddFundsResponse
    {
        public string claimCode { get; set; }
        public string virtualExpressUrl { get; set; }
        public string notificationStatus { get; set; }
        public Meta _meta { get; set; }
    }
    #endregion

    #region CreateAccount Request and Response Class
    /// <summary>
    /// Shares the program, promotion, transaction and partner user fields with AddFundsRequest;
    /// accountPersonalized is false unless set, and card, link, load and registration stay null
    /// unless assigned.
    /// </summary>
    public class CreateAccountRequest
    {
        public string programId { get; set; }
        public string promotionId { get; set; }
        public string transactionId { get; set; }
        public string accessLevel { get; set; }
        public bool accountPersonalized { get; set; }
        public string partnerUserId { get; set; }
        public Card card { get; set; }
        public Link link { get; set; }
        public Load load { get; set; }
        public RegistrationCreateAccount registration { get; set; }
    }
    /// <summary>
    /// Used only by account creation; the inquiry reply uses a separate, empty registration class
    /// instead.
    /// </summary>
    public class RegistrationCreateAccount
    {
        public string firstName { get; set; }
        public string lastName { get; set; }
        public string address1 { get; set; }
        public string address2 { get; set; }
        public string address3 { get; set; }
        public string city { get; set; }
        public string state { get; set; }
        public string postal { get; set; }
        public string country { get; set; }
        public string homePhone { get; set; }
        public string homeEmail { get; set; }
        public string notificationIndicator { get; set; }
    }

    public class Card
    {
        public string cardAccessLevel { get; set; }
    }

    public class Link
    {
        public string cardPackageId { get; set; }
        public string block { get; set; }
    }

    /// <summary>
    /// Returns the created account and card identifiers, with expiry and sequence number kept as
    /// strings.
    /// </summary>
    public class CreateAccountResponse
    {
        public string accountNumber { get; set; }
        public string cardExpiryDate { get; set; }
        public string cardNumber { get; set; }
        public string panSeqNumber { get; set; }
        public string partnerUserId { get; set; }
        public string virtualExpressUrl { get; set; }
        public string notificationStatus { get; set; }
        public Meta _meta { get; set; }
    }
    #endregion

    #region AccountInquiry Request and Response Class
    /// <summary>
    /// journalDetail and maxItems are numbers, not flags, so both are zero unless set; the dates
    /// are plain strings with no format enforced here.
    /// </summary>
    public class AccountInquiryRequest
    {
        public bool registrationDetail { get; set; }
        public bool balanceDetail { get; set; }
        public long journalDetail { get; set; }
        public string startDate { get; set; }
        public string endDate { get; set; }
        public long maxItems { get; set; }
    }

    /// <summary>
    /// Both lists stay null unless assigned, so a reader must check for null before iterating.
    /// </summary>
    public class AccountInquiryResponse
    {
        public RegistrationAccountInquiry registration { get; set; }
        public Balance balance { get; set; }
        public CardDetail cardDetail { get; set; }
        public List<TransactionDetail> transactionDetail { get; set; }
        public List<CommentHistory> commentHistory { get; set; }
        public Meta _meta { get; set; }
    }

    /// <summary>
    /// The registration section of an inquiry reply; nothing reads its members.
    /// </summary>
    public class RegistrationAccountInquiry
    {
    }

    /// <summary>
    /// All three balances are whole numbers in the same long type as Load.amount; the balance date
    /// is a string.
    /// </summary>
    public class Balance
    {
        public long balanceAvailable { get; set; }
        public long balanceLedger { get; set; }
        public long balancePending { get; set; }
        public string balanceDate { get; set; }
    }

    public class CardDetail
    {
        public string cardNumber { get; set; }
        public string partnerUserId { get; set; }
        public string programId { get; set; }
        public string createdDate { get; set; }
        public string lastPlasticDate { get; set; }
        public string shipDate { get; set; }
        public string expiration { get; set; }
        public string accountStatus { get; set; }
    }

    /// <summary>
    /// Amount and fee are long integers; paymentDetails is a list of label and value string pairs.
    /// </summary>
    public class TransactionDetail
    {
        public string transactionDate { get; set; }
        public string transactionDetails { get; set; }
        public string transactionType { get; set; }
        public long transactionAmount { get; set; }
        public long transactionFee { get; set; }
        public List<PaymentDetails> paymentDetails { get; set; }
    }

    public class PaymentDetails
    {
        public string label { get; set; }
        public string value { get; set; }
    }
    
    public class CommentHistory
    {
    }

    #endregion

    #region Common Classes
    /// <summary>
    /// The amount is a long integer, and claimable defaults to false when not set.
    /// </summary>
    public class Load
    {
        public long amount { get; set; }
        public string comment { get; set; }
        public string notificationIndicator { get; set; }
        public bool claimable { get; set; }
        public string templateId { get; set; }
    }

    /// <summary>
    /// code is numeric while subCode is a string; existingTransaction is a flag that defaults to
    /// false.
    /// </summary>
    public class Meta
    {
        public long code { get; set; }
        public string description { get; set; }
        public string subCode { get; set; }
        public bool existingTransaction { get; set; }
        public OperationStatus operationStatus { get; set; }
    }

    /// <summary>
    /// Holds one free-text status per operation; no set of allowed values is defined here.
    /// </summary>
    public class OperationStatus
    {
        public string registeruser { get; set; }
        public string addfunds { get; set; }
        public string issuecard { get; set; }
    }
    /// <summary>
    /// The provider's error body.
    /// </summary>
    public class OnbeError
    {
        public string title { get; set; }
        public string reason { get; set; }
    }

    /// <summary>
    /// No other class in this file refers to this name and reason pair.
    /// </summary>
    public class InvalidParameters
    {
        public string name { get; set; }
        public string reason { get; set; }
    }
    #endregion


}
