// A stand-in of the host platform's points requests and results that the plug-in uses. Only the members
// that the plug-in walks, and that the example and the tests need to build a request.
using System.Collections.ObjectModel;
using Maritz.MMS.Entities.Core;

namespace Maritz.MMS.Entities.PointsBank
{
    #region Participant
    public class ParticipantIdentity
    {
        public string accountIdentifier { get; set; }
        public Collection<AccountParm> accountParms { get; set; }
    }

    public class AccountParm
    {
        public string parmName { get; set; }
        public string parmValue { get; set; }
    }

    public class Participant
    {
        public ParticipantPointBalance pointBalance { get; set; }
    }

    public class ParticipantPointBalance
    {
        public string pointBalance { get; set; }
    }
    #endregion

    #region Requests
    public class CancelPointsSearchOptions
    {
        public ParticipantIdentity participantIdentity { get; set; }
        public CancelDetails cancelDetails { get; set; }
    }

    public class CancelDetails
    {
        public CancelInformation cancelInformation { get; set; }
    }

    public class CancelInformation
    {
        public string originalTransactionReferenceCode { get; set; }
    }

    public class ReturnPointsSearchOptions
    {
        public ParticipantIdentity participantIdentity { get; set; }
        public ReturnDetails returnDetails { get; set; }
    }

    public class ReturnDetails
    {
        public ReturnInformation returnInformation { get; set; }
    }

    public class ReturnInformation
    {
        public string originalTransactionReferenceCode { get; set; }
    }

    public class RedeemPointsSearchOptions
    {
    }

    public class IssuePointsSearchOptions
    {
    }

    public class ReversePointsSearchOptions
    {
    }

    public class TransactionSearchOptions
    {
    }

    public class HoldPointsSearchOptions
    {
    }

    public class ServiceStatusCheckSearchOptions
    {
    }

    public class TransactionExtendedSearchOptions
    {
    }

    public class AccountBalancesByDescriptionSearchOptions
    {
    }
    #endregion

    #region Results
    public class PointBalanceSearchResult
    {
        public ServiceStatus status { get; set; }
        public Participant participant { get; set; }
    }

    public class AccountInfoSearchResult
    {
        public ServiceStatus status { get; set; }
    }

    public class DemographicsSearchResult
    {
        public ServiceStatus status { get; set; }
    }

    public class RedeemPointsSearchResult
    {
        public ServiceStatus status { get; set; }
    }

    public class CancelPointsSearchResult
    {
        public ServiceStatus status { get; set; }
    }

    public class ReturnPointsSearchResult
    {
        public ServiceStatus status { get; set; }
    }

    public class IssuePointsSearchResult
    {
    }

    public class ReversePointsSearchResult
    {
    }

    public class TransactionSearchResult
    {
    }

    public class HoldPointsSearchResult
    {
    }

    public class ServiceStausSearchResult
    {
    }

    public class AccountBalancesSearchResult
    {
    }

    public class TransactionExtendedSearchResult
    {
    }

    public class AccountBalancesByDescriptionSearchResult
    {
    }
    #endregion
}
