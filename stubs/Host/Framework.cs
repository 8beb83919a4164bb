// A stand-in of the host platform's framework types that the plug-in uses: the host loads the plug-in
// and calls it through these interfaces. Only the members that the plug-in and its example call.
using Maritz.MMS.Entities.Order;
using Maritz.MMS.Entities.PointsBank;
using Maritz.MMS.Entities.Performance.Interfaces;

namespace MarsFramework
{
    /// <summary>
    /// The calling application's data that the host hands on with every call.
    /// </summary>
    public class ApplicationData
    {
        public string ProgramIdentifier { get; set; }
    }
}

namespace MarsFramework.Entities
{
    /// <summary>
    /// What the host hands to every plug-in method: the request, the application data and the event.
    /// </summary>
    public class ImplementationDataObject
    {
        public object MethodData { get; set; }
        public ApplicationData appData { get; set; }
        public IEvent iEvent { get; set; }
    }
}

namespace MarsFramework.Interfaces
{
    using MarsFramework.Entities;

    /// <summary>
    /// Marks a class that the host can load as a plug-in.
    /// </summary>
    public interface IImpl
    {
    }

    /// <summary>
    /// The order operations that the host calls on an order plug-in.
    /// </summary>
    public interface IOrderImpl
    {
        SubmitOrdersSearchResult SubmitOrders(ImplementationDataObject data);
        CancelOrdersSearchResult CancelOrders(ImplementationDataObject data);
        OrderLinePricingSearchResult GetOrderLinePricing(ImplementationDataObject data);
        OrderStatusSearchResult GetOrderStatus(ImplementationDataObject data);
        OrderStatusExtendedSearchResult GetOrderStatusExtended(ImplementationDataObject data);
        NotifyOrderFulfillmentSearchResult NotifyOrderFulfillment(ImplementationDataObject data);
        UpdateOrdersSearchResult UpdateOrders(ImplementationDataObject data);
        UpdatePendingFraudOrderSearchResult UpdatePendingFraudOrder(ImplementationDataObject data);
    }

    /// <summary>
    /// The points operations that the host calls on a points bank plug-in.
    /// </summary>
    public interface IPointsBankImpl
    {
        PointBalanceSearchResult PointBalance(ImplementationDataObject data);
        AccountInfoSearchResult AccountInfo(ImplementationDataObject data);
        DemographicsSearchResult Demographics(ImplementationDataObject data);
        RedeemPointsSearchResult RedeemPoints(ImplementationDataObject data);
        CancelPointsSearchResult CancelPoints(ImplementationDataObject data);
        ReturnPointsSearchResult ReturnPoints(ImplementationDataObject data);
        IssuePointsSearchResult IssuePoints(ImplementationDataObject data);
        ReversePointsSearchResult ReversePoints(ImplementationDataObject data);
        TransactionSearchResult TransactionHistory(ImplementationDataObject data);
        HoldPointsSearchResult HoldPoints(ImplementationDataObject data);
        ServiceStausSearchResult ServiceStatusCheck(ImplementationDataObject data);
        AccountBalancesSearchResult AccountBalances(ImplementationDataObject data);
        TransactionExtendedSearchResult TransactionHistoryExtended(ImplementationDataObject data);
        AccountBalancesByDescriptionSearchResult AccountBalancesByDescription(ImplementationDataObject data);
    }
}
