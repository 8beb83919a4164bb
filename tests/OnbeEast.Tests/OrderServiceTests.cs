/*
 * Checks how the OnbeEast order service answers calls it must refuse, using no provider fixture.
 * It covers orders missing a field or carrying a bad value, requests of the wrong kind, an
 * exception inside SubmitOrders, the operations it does not offer, and the e-mail check. Each test
 * builds a host call through HostCalls and passes it to one IOrderImpl method. It then compares
 * the status code with HostCalls.Code of the expected ErrorFields value.
 */
using System.Collections.Generic;
using Maritz.MMS.Entities.Order;
using MarsFramework.Entities;
using MarsFramework.Interfaces;
using Xunit;

namespace OnbeEast.Tests
{
    public class OrderServiceTests
    {
        /// <summary>
        /// Held through the interface the host calls. xUnit builds a new class instance for every
        /// test, so each test gets its own service.
        /// </summary>
        private readonly IOrderImpl orders = new OnbeEastOrderService();

        #region Orders that lack what the provider needs
        [Fact]
        public void OrderWithoutRecipientEmailIsMissingThatField()
        {
            Dictionary<string, string> customizations = HostCalls.Customizations(true, "PAX-NOMAIL", "10.00");
            // The full set of customizations is built first and only the recipient e-mail is taken
            // out. The missing field is then the sole reason the order can fail.
            customizations.Remove("EMAILRCPNT");

            SubmitOrdersSearchResult result = orders.SubmitOrders(HostCalls.Data(HostCalls.Order(customizations)));

            Assert.Equal(HostCalls.Code(ErrorFields.MISSING_REQUIRED_FIELD), result.status.StatusCode);
            Assert.Contains("EMAILRCPNT", result.status.DetailedMessage[0]);
            Assert.Null(result.orderEntryResponses);
        }

        [Fact]
        public void ItemValueThatIsNoNumberIsInvalid()
        {
            // Only the item value is bad here. The other customizations stay as HostCalls fills
            // them, so INVALID_NUMBER can only come from ITEMVALUE.
            SubmitOrdersSearchResult result = orders.SubmitOrders(HostCalls.Data(HostCalls.Order(HostCalls.Customizations(true, "PAX-ABC", "abc"))));

            Assert.Equal(HostCalls.Code(ErrorFields.INVALID_NUMBER), result.status.StatusCode);
            Assert.Contains("ITEMVALUE", result.status.DetailedMessage[0]);
        }

        [Fact]
        public void RequestThatIsNoOrderIsInvalid()
        {
            // SubmitOrders is handed cancel options instead of submit options. That wrong kind of
            // request gets INVALID_REQUEST here, whereas PointBalance answers a wrong kind with
            // PROCESS_FAILURE.
            SubmitOrdersSearchResult result = orders.SubmitOrders(HostCalls.Data(new CancelOrdersSearchOptions()));

            Assert.Equal(HostCalls.Code(ErrorFields.INVALID_REQUEST), result.status.StatusCode);
        }

        [Fact]
        public void OrderWithoutEntriesRequiresAnOrder()
        {
            // Submit options of the right kind but with no order entries get ORDER_REQUIRED, a
            // status separate from INVALID_REQUEST.
            SubmitOrdersSearchResult result = orders.SubmitOrders(HostCalls.Data(new SubmitOrdersSearchOptions()));

            Assert.Equal(HostCalls.Code(ErrorFields.ORDER_REQUIRED), result.status.StatusCode);
        }
        #endregion

        #region Exceptions never reach the host
        [Fact]
        public void ExceptionInsideSubmitOrdersIsAProcessFailure()
        {
            SubmitOrdersSearchOptions order = HostCalls.Order(HostCalls.Customizations(true, "PAX-NOAPP", "1.00"));
            ImplementationDataObject data = HostCalls.Data(order);
            // appData is cleared after the call is built, leaving SubmitOrders without its
            // application data. Whatever goes wrong inside must come back as a PROCESS_FAILURE
            // status, not as an exception to the host.
            data.appData = null;

            SubmitOrdersSearchResult result = orders.SubmitOrders(data);

            Assert.Equal(HostCalls.Code(ErrorFields.PROCESS_FAILURE), result.status.StatusCode);
            Assert.Equal("OnbeEast failed with error code 1002: ProcessingError", result.status.DetailedMessage[0]);
        }
        #endregion

        #region Unsupported order operations
        [Fact]
        public void UnsupportedOperationsAreNotImplemented()
        {
            // Each order operation below other than SubmitOrders must answer NOT_IMPLEMENTED when
            // given an empty options object of its own type.
            int notImplemented = HostCalls.Code(ErrorFields.NOT_IMPLEMENTED);

            Assert.Equal(notImplemented, orders.CancelOrders(HostCalls.Data(new CancelOrdersSearchOptions())).status.StatusCode);
            Assert.Equal(notImplemented, orders.GetOrderLinePricing(HostCalls.Data(new OrderLinePricingSearchOptions())).status.StatusCode);
            Assert.Equal(notImplemented, orders.GetOrderStatus(HostCalls.Data(new OrderStatusSearchOptions())).status.StatusCode);
            Assert.Equal(notImplemented, orders.GetOrderStatusExtended(HostCalls.Data(new OrderStatusExtendedSearchOptions())).status.StatusCode);
            Assert.Equal(notImplemented, orders.NotifyOrderFulfillment(HostCalls.Data(new NotifyOrderFulfillmentSearchOptions())).status.StatusCode);
            Assert.Equal(notImplemented, orders.UpdateOrders(HostCalls.Data(new UpdateOrdersSearchOptions())).status.StatusCode);
            Assert.Equal(notImplemented, orders.UpdatePendingFraudOrder(HostCalls.Data(new UpdatePendingFraudOrderSearchOptions())).status.StatusCode);
        }
        #endregion

        #region E-mail addresses
        [Fact]
        public void EmailCheckAcceptsPlainAddressesOnly()
        {
            Assert.True(OnbeEastOrderService.IsValidEmail("pat.jones@example.com"));
            // A trailing dot after the domain is rejected, and so is text with spaces and no @.
            Assert.False(OnbeEastOrderService.IsValidEmail("pat.jones@example.com."));
            Assert.False(OnbeEastOrderService.IsValidEmail("not an address"));
        }
        #endregion
    }
}
