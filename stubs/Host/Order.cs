// A stand-in of the host platform's order requests and results that the plug-in uses. Only the members
// that the plug-in walks, and that the example and the tests need to build a request.
using System.Collections.ObjectModel;
using Maritz.MMS.Entities.Core;
using Maritz.MMS.Entities.Participant;

namespace Maritz.MMS.Entities.Order
{
    #region SubmitOrders
    public class SubmitOrdersSearchOptions
    {
        public Collection<OrderEntryRequest> orderEntryRequests { get; set; }
    }

    public class OrderEntryRequest
    {
        public Collection<InventoryOrderItem> inventoryOrderItems { get; set; }
        public ShipToInfo shipToInfo { get; set; }
    }

    public class InventoryOrderItem
    {
        public Collection<ItemCustomization> itemCustomizations { get; set; }
    }

    public class ItemCustomization
    {
        public string parameterName { get; set; }
        public string parameterValue { get; set; }
    }

    public class ShipToInfo
    {
        public ShipToInfoShiptoKey shipToInfoShiptoKey { get; set; }
    }

    public class ShipToInfoShiptoKey
    {
        public RecipientInformation recipientInformation { get; set; }
    }

    public class SubmitOrdersSearchResult
    {
        public ServiceStatus status { get; set; }
        public Collection<OrderEntryResponse> orderEntryResponses { get; set; }
    }

    public class OrderEntryResponse
    {
        public OrderStatusInfo orderStatusInfo { get; set; }
    }

    public class OrderStatusInfo
    {
        public OrderEntryOrderStatusDetail orderStatusDetail { get; set; }
    }

    public class OrderEntryOrderStatusDetail
    {
        public Collection<ShipToGroupStatus> shipToGroupStatuses { get; set; }
    }

    public class ShipToGroupStatus
    {
        public Collection<OrderEntryOrderLineStatus> orderLineStatuses { get; set; }
    }

    public class OrderEntryOrderLineStatus
    {
        public Collection<OrderItemCustomization> orderItemCustomizations { get; set; }
    }

    public class OrderItemCustomization
    {
        public string customCode { get; set; }
        public string customValue { get; set; }
    }
    #endregion

    #region Other order operations
    public class CancelOrdersSearchOptions
    {
    }

    public class CancelOrdersSearchResult
    {
        public ServiceStatus status { get; set; }
    }

    public class OrderLinePricingSearchOptions
    {
    }

    public class OrderLinePricingSearchResult
    {
        public ServiceStatus status { get; set; }
    }

    public class OrderStatusSearchOptions
    {
    }

    public class OrderStatusSearchResult
    {
        public ServiceStatus status { get; set; }
    }

    public class OrderStatusExtendedSearchOptions
    {
    }

    public class OrderStatusExtendedSearchResult
    {
        public ServiceStatus status { get; set; }
    }

    public class NotifyOrderFulfillmentSearchOptions
    {
    }

    public class NotifyOrderFulfillmentSearchResult
    {
        public ServiceStatus status { get; set; }
    }

    public class UpdateOrdersSearchOptions
    {
    }

    public class UpdateOrdersSearchResult
    {
        public ServiceStatus status { get; set; }
    }

    public class UpdatePendingFraudOrderSearchOptions
    {
    }

    public class UpdatePendingFraudOrderSearchResult
    {
        public ServiceStatus status { get; set; }
    }
    #endregion
}
