/*
 * Runs the OnbeEast order and balance services end to end against a ProviderServer shared through
 * ProviderFixture. Tests submit orders and inquiries through the host interfaces, then read the
 * server's side: FindAccount for the account a partner id opened, and LastRequest for the sections
 * of the last body received. ClientSecret and NextSubCode are set to shape later answers. Because
 * the server and its accounts are shared, each test uses a fresh partner id and restores any
 * setting it changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using Maritz.MMS.Entities.Order;
using Maritz.MMS.Entities.PointsBank;
using MarsFramework.Interfaces;
using OnbeEastServer;
using Xunit;

namespace OnbeEast.Tests
{
    /// <summary>
    /// The Provider collection gives every test here the same ProviderFixture. xUnit runs a
    /// collection's tests one after another, which LastRequest and the server settings depend on.
    /// </summary>
    [Collection("Provider")]
    public class ProviderTests
    {
        private readonly ProviderServer server;
        private readonly IOrderImpl orders = new OnbeEastOrderService();
        private readonly IPointsBankImpl pointsBank = new OnbeEastPointBankService();

        public ProviderTests(ProviderFixture fixture)
        {
            server = fixture.Server;
        }

        /// <summary>
        /// Every order goes through this helper. The phone number defaults to ten digits, so only
        /// the phone test passes one explicitly.
        /// </summary>
        private SubmitOrdersSearchResult Submit(Dictionary<string, string> customizations, string phoneNumber = "3145551234")
        {
            return orders.SubmitOrders(HostCalls.Data(HostCalls.Order(customizations, phoneNumber)));
        }

        /// <summary>
        /// "N" formats the Guid as 32 hex digits without hyphens. The first 12 give a partner id
        /// unlikely to meet an account left on the shared server by an earlier test.
        /// </summary>
        private static string NewPartner()
        {
            return "PAX-" + Guid.NewGuid().ToString("N").Substring(0, 12);
        }

        /// <summary>
        /// Each Single call throws unless the reply holds exactly one entry, one ship-to group and
        /// one order line, so reading the line also checks the reply's shape. A repeated customCode
        /// would make ToDictionary throw.
        /// </summary>
        private static Dictionary<string, string> OrderLine(SubmitOrdersSearchResult result)
        {
            return result.orderEntryResponses.Single().orderStatusInfo.orderStatusDetail.shipToGroupStatuses.Single()
                .orderLineStatuses.Single().orderItemCustomizations.ToDictionary(c => c.customCode, c => c.customValue);
        }

        /// <summary>
        /// Casts one section of the last request the server received to its fields by name. Only
        /// sections that hold an object can be read this way.
        /// </summary>
        private Dictionary<string, object> Received(string section)
        {
            return (Dictionary<string, object>)server.LastRequest[section];
        }

        #region Open a card, load it, tell its balance
        [Fact]
        public void NewCardOrderOpensAnAccountWithTheItemValue()
        {
            string partner = NewPartner();
            Dictionary<string, string> customizations = HostCalls.Customizations(true, partner, "12.34");

            SubmitOrdersSearchResult result = Submit(customizations);

            Assert.Equal(HostCalls.Code(ErrorFields.SUCCESS), result.status.StatusCode);
            Account account = server.FindAccount(partner);
            Assert.Equal(1234, account.Balance);
            Dictionary<string, string> line = OrderLine(result);
            Assert.Equal(partner, line["PrimaryId"]);
            // SecondaryId carries the provider's account number and AccessUrl the account's
            // VirtualExpressUrl. The order's transaction id is echoed back unchanged.
            Assert.Equal(account.AccountNumber, line["SecondaryId"]);
            Assert.Equal(account.VirtualExpressUrl, line["AccessUrl"]);
            Assert.Equal(customizations["MaritzTransactionId"], line["MaritzTransactionId"]);
        }

        [Fact]
        public void LoadOrderAddsFundsToTheExistingAccount()
        {
            string partner = NewPartner();
            Submit(HostCalls.Customizations(true, partner, "12.34"));

            SubmitOrdersSearchResult result = Submit(HostCalls.Customizations(false, partner, "5.00"));

            Assert.Equal(HostCalls.Code(ErrorFields.SUCCESS), result.status.StatusCode);
            // The 1234 cents from the new card plus the 500 from this load leave 1734.
            Assert.Equal(1734, server.FindAccount(partner).Balance);
            Dictionary<string, string> line = OrderLine(result);
            Assert.Equal(partner, line["PrimaryId"]);
            // Only the order that opens the account reports its number; a load line leaves
            // SecondaryId out.
            Assert.False(line.ContainsKey("SecondaryId"));
        }

        [Fact]
        public void PointBalanceAnswersTheAccountsBalance()
        {
            string partner = NewPartner();
            Submit(HostCalls.Customizations(true, partner, "12.34"));
            Submit(HostCalls.Customizations(false, partner, "5"));

            PointBalanceSearchResult result = pointsBank.PointBalance(HostCalls.Data(HostCalls.Participant("APP1", partner)));

            Assert.Equal(HostCalls.Code(ErrorFields.SUCCESS), result.status.StatusCode);
            // 1234 + 500 = 1734 cents is reported back in currency units as the string "17.34".
            Assert.Equal("17.34", result.participant.pointBalance.pointBalance);
        }
        #endregion

        #region The provider's refusals
        [Fact]
        public void LoadForUnknownPartnerFailsWithTheProvidersReasons()
        {
            SubmitOrdersSearchResult result = Submit(HostCalls.Customizations(false, NewPartner(), "5.00"));

            Assert.Equal(HostCalls.Code(ErrorFields.FAIL), result.status.StatusCode);
            // Limiting Split to three parts keeps any further '|' inside the last part. The
            // display message carries the provider's title, its detail and a reason, in that
            // order.
            string[] display = result.status.DisplayMessage.Split(new[] { '|' }, 3);
            Assert.Equal("Account not found", display[0]);
            Assert.StartsWith("No account exists for partnerUserId", display[1]);
            Assert.Contains("has no account", display[2]);
            Assert.Null(result.orderEntryResponses);
        }

        [Fact]
        public void BalanceForUnknownPartnerFailsWithTheProvidersReasons()
        {
            PointBalanceSearchResult result = pointsBank.PointBalance(HostCalls.Data(HostCalls.Participant("APP1", NewPartner())));

            Assert.Equal(HostCalls.Code(ErrorFields.FAIL), result.status.StatusCode);
            Assert.StartsWith("Account not found|No account exists for partnerUserId", result.status.DisplayMessage);
            Assert.Null(result.participant);
        }

        [Fact]
        public void ProcessingReplyIsAProcessFailure()
        {
            // The server answers the next request with the sub-code PROCESSING. The adapter
            // reports this as a process failure whose display message is the sub-code alone.
            server.NextSubCode = "PROCESSING";

            SubmitOrdersSearchResult result = Submit(HostCalls.Customizations(true, NewPartner(), "1.00"));

            Assert.Equal(HostCalls.Code(ErrorFields.PROCESS_FAILURE), result.status.StatusCode);
            Assert.Equal("PROCESSING", result.status.DisplayMessage);
            Assert.Null(result.orderEntryResponses);
        }

        [Fact]
        public void WrongClientSecretFails()
        {
            string partner = NewPartner();
            string secret = server.ClientSecret;
            // The secret is swapped for this one order only and restored in finally. A wrong
            // secret left on the shared server would turn every later test into an Unauthorized
            // refusal.
            server.ClientSecret = "another secret";
            SubmitOrdersSearchResult result;
            try
            {
                result = Submit(HostCalls.Customizations(true, partner, "1.00"));
            }
            finally
            {
                server.ClientSecret = secret;
            }

            Assert.Equal(HostCalls.Code(ErrorFields.FAIL), result.status.StatusCode);
            Assert.StartsWith("Unauthorized|", result.status.DisplayMessage);
            // The refused order must not have opened an account.
            Assert.Null(server.FindAccount(partner));
        }
        #endregion

        #region The call to the provider
        [Fact]
        public async Task CallOnbeEastSendsTheCallWithATokenAndReturnsTheReplyBody()
        {
            string partner = NewPartner();
            // The raw body uses the provider's own field names, with the load amount given
            // directly in cents.
            string json = "{\"programId\":\"P1\",\"promotionId\":\"PR1\",\"transactionId\":\"" + Guid.NewGuid() + "\",\"partnerUserId\":\"" + partner
                + "\",\"registration\":{\"firstName\":\"Pat\",\"lastName\":\"Jones\"},\"load\":{\"amount\":250}}";

            string created = await OnbeEastCommonMethods.CallOnbeEast(json, "CreateAccount");
            // For an inquiry the body is the app id and partner id joined by '|', not JSON. The
            // reply is the raw body, here holding the balance and registration sent above.
            string inquiry = await OnbeEastCommonMethods.CallOnbeEast("APP1|" + partner, "AccountInquiry");

            Assert.Contains("\"accountNumber\":\"" + server.FindAccount(partner).AccountNumber + "\"", created);
            Assert.Contains("\"balanceAvailable\":250", inquiry);
            Assert.Contains("\"firstName\":\"Pat\"", inquiry);
        }

        [Fact]
        public async Task CallOnbeEastLeavesNoConnectionOpen()
        {
            // Counts established TCP connections to the server's port before and after one call.
            // An equal count means the call closed its connection before returning.
            int before = OpenConnections();

            await OnbeEastCommonMethods.CallOnbeEast("APP1|" + NewPartner(), "AccountInquiry");

            Assert.Equal(before, OpenConnections());
        }

        private int OpenConnections()
        {
            int port = new Uri(server.BaseUrl).Port;
            return IPGlobalProperties.GetIPGlobalProperties().GetActiveTcpConnections()
                .Count(c => c.RemoteEndPoint.Port == port && c.State == TcpState.Established);
        }
        #endregion

        #region The rules that the requests rest on
        [Fact]
        public void ItemValueIsSentInCents()
        {
            string partner = NewPartner();
            Submit(HostCalls.Customizations(true, partner, "12.34"));
            // Convert.ToInt64 compares the parsed amount whatever numeric type it was read as.
            // 12.34 becomes 1234, and a whole "5" becomes 500.
            Assert.Equal(1234L, Convert.ToInt64(Received("load")["amount"]));

            Submit(HostCalls.Customizations(false, partner, "5"));
            Assert.Equal(500L, Convert.ToInt64(Received("load")["amount"]));

            // 0.29 times 100 in binary floating point falls just under 29. This case therefore
            // fails if cents are found by truncating a double product.
            Submit(HostCalls.Customizations(false, partner, "0.29"));
            Assert.Equal(29L, Convert.ToInt64(Received("load")["amount"]));
        }

        [Fact]
        public void PhoneNumberIsGroupedThreeThreeRest()
        {
            Submit(HostCalls.Customizations(true, NewPartner(), "1.00"), "3145551234");

            Assert.Equal("314-555-1234", Received("registration")["homePhone"]);
        }

        [Fact]
        public void PhysicalPrintTypeAsksForACardWithoutNotification()
        {
            Dictionary<string, string> physical = HostCalls.Customizations(true, NewPartner(), "1.00");
            physical.Add("PRINTTYPE", "PHYSICAL");
            Submit(physical);
            // Upper-case PHYSICAL adds a card section with FULL access and sets both notification
            // indicators to "0".
            Assert.Equal("FULL", Received("card")["cardAccessLevel"]);
            Assert.Equal("0", Received("load")["notificationIndicator"]);
            Assert.Equal("0", Received("registration")["notificationIndicator"]);

            Dictionary<string, string> other = HostCalls.Customizations(true, NewPartner(), "1.00");
            // Lower-case physical is treated like any other print type: no card section is sent
            // and both indicators are "1". The match on PHYSICAL is therefore case-sensitive.
            other.Add("PRINTTYPE", "physical");
            Submit(other);
            Assert.Null(server.LastRequest["card"]);
            Assert.Equal("1", Received("load")["notificationIndicator"]);
            Assert.Equal("1", Received("registration")["notificationIndicator"]);
        }
        #endregion
    }
}
