// A stand-in of the host platform's shared entities that the plug-in uses: the status of a call, the
// event that the host traces a call with, and the recipient of an order. Only the members that are called.
using System;
using System.Collections.ObjectModel;
using Maritz.MMS.Entities.Common;
using Maritz.MMS.Entities.Performance.Interfaces;

namespace Maritz.MMS.Entities.Core
{
    /// <summary>
    /// The outcome of a call, as the plug-in reports it to the host.
    /// </summary>
    public class ServiceStatus
    {
        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
        public Collection<string> DetailedMessage { get; set; }
        public string DisplayMessage { get; set; }
    }
}

namespace Maritz.MMS.Entities.Performance
{
    public enum Severity
    {
        Low,
        Medium,
        Information,
        Error
    }

    public enum Mode
    {
        Success,
        Failure,
        Enabled,
        EnabledWithDetail
    }

    /// <summary>
    /// An event that the host traces a call and the calls it makes with.
    /// </summary>
    public class MMSEvent : IEvent
    {
        public MMSEvent ParentEvent { get; set; }
        public Guid EventID { get; set; }
        public Guid TransactionID { get; set; }
        public int ServiceID { get; set; }
        public string ClientName { get; set; }
        public DateTime StartDateTime { get; set; }
        public DateTime EndDateTime { get; set; }
        public Mode Mode { get; set; }
    }
}

namespace Maritz.MMS.Entities.Performance.Interfaces
{
    using Maritz.MMS.Entities.Performance;

    public interface IEvent
    {
        MMSEvent ParentEvent { get; set; }
        Guid EventID { get; set; }
        Guid TransactionID { get; set; }
        int ServiceID { get; set; }
        string ClientName { get; set; }
        DateTime StartDateTime { get; set; }
        DateTime EndDateTime { get; set; }
        Mode Mode { get; set; }
    }
}

namespace Maritz.MMS.Entities.Participant
{
    public class RecipientInformation
    {
        public ContactInformation contactInformation { get; set; }
    }

    public class ContactInformation
    {
        public ContactName contactName { get; set; }
        public Collection<Address> addresses { get; set; }
        public Collection<ContactNumber> contactNumbers { get; set; }
    }

    public class ContactName
    {
        public string firstName { get; set; }
        public string lastName { get; set; }
    }
}

namespace Maritz.MMS.Entities.Common
{
    public class Address
    {
        public string addressLine1 { get; set; }
        public string addressLine2 { get; set; }
        public string addressLine3 { get; set; }
        public string city { get; set; }
        public string stateProvince { get; set; }
        public string postalCode { get; set; }
    }

    public class ContactNumber
    {
        public string phoneNumber { get; set; }
    }
}
