// A short example program that does the host platform's part: it builds the ImplementationDataObject as
// the host would and calls the plug-in through IOrderImpl and IPointsBankImpl.
using System;
using System.Collections.ObjectModel;
using System.IO;
using Maritz.MMS.Entities.Core;
using Maritz.MMS.Entities.Order;
using Maritz.MMS.Entities.Performance;
using Maritz.MMS.Entities.PointsBank;
using MarsFramework;
using MarsFramework.Entities;
using MarsFramework.Interfaces;
using Newtonsoft.Json;

namespace OnbeEast.Example
{
    public static class Program
    {
        /// <summary>
        /// Picks the mode from the arguments: exactly two arguments starting with "order" submit an
        /// order, exactly three starting with "balance" ask for a balance, and anything else prints
        /// the usage text and returns 1. Both modes return 0 whatever StatusCode the plug-in
        /// reports, so the exit code tells only whether the arguments were understood.
        /// </summary>
        public static int Main(string[] args)
        {
            if (args.Length == 2 && args[0] == "order")
            {
                IOrderImpl orders = new OnbeEastOrderService();
                // The JSON file is deserialized straight into SubmitOrdersSearchOptions, so its
                // keys follow that class's property names, such as orderEntryRequests and
                // inventoryOrderItems.
                SubmitOrdersSearchResult result = orders.SubmitOrders(Data(JsonConvert.DeserializeObject<SubmitOrdersSearchOptions>(File.ReadAllText(args[1]))));
                PrintStatus(result.status);
                // A null response collection is treated as empty, so a result that carries only a
                // status prints just that status.
                foreach (OrderEntryResponse response in result.orderEntryResponses ?? new Collection<OrderEntryResponse>())
                {
                    // Prints every customization on every order line of every ship-to group as
                    // "code: value", in the order the plug-in returned them.
                    foreach (ShipToGroupStatus group in response.orderStatusInfo.orderStatusDetail.shipToGroupStatuses)
                    {
                        foreach (OrderEntryOrderLineStatus line in group.orderLineStatuses)
                        {
                            foreach (OrderItemCustomization customization in line.orderItemCustomizations)
                            {
                                Console.WriteLine(customization.customCode + ": " + customization.customValue);
                            }
                        }
                    }
                }
                return 0;
            }

            if (args.Length == 3 && args[0] == "balance")
            {
                // The plug-in gets the card from two account parameters, named APP ID and
                // CARDPAXNBR, taken from the second and third arguments. accountIdentifier is left
                // unset.
                ParticipantIdentity participant = new ParticipantIdentity
                {
                    accountParms = new Collection<AccountParm>
                    {
                        new AccountParm { parmName = "APP ID", parmValue = args[1] },
                        new AccountParm { parmName = "CARDPAXNBR", parmValue = args[2] }
                    }
                };
                IPointsBankImpl pointsBank = new OnbeEastPointBankService();
                PointBalanceSearchResult result = pointsBank.PointBalance(Data(participant));
                PrintStatus(result.status);
                // When no participant comes back, only the status lines are printed.
                if (result.participant != null)
                {
                    Console.WriteLine("pointBalance: " + result.participant.pointBalance.pointBalance);
                }
                return 0;
            }

            Console.WriteLine("usage: OnbeEast.Example.exe order FILE.json");
            Console.WriteLine("       OnbeEast.Example.exe balance APPID CARDPAXNBR");
            return 1;
        }

        /// <summary>
        /// What the host hands to the plug-in with every call.
        /// </summary>
        private static ImplementationDataObject Data(object methodData)
        {
            // Each call gets a new Guid as TransactionID, so no two calls from this program share
            // one. ProgramIdentifier and ClientName are fixed labels.
            return new ImplementationDataObject
            {
                MethodData = methodData,
                appData = new ApplicationData { ProgramIdentifier = "EXAMPLE" },
                iEvent = new MMSEvent { TransactionID = Guid.NewGuid(), ClientName = "OnbeEast.Example" }
            };
        }

        /// <summary>
        /// Writes the four status fields, one per line, with one line for each detailed message.
        /// DetailedMessage must not be null, or the loop throws.
        /// </summary>
        private static void PrintStatus(ServiceStatus status)
        {
            Console.WriteLine("StatusCode: " + status.StatusCode);
            Console.WriteLine("StatusMessage: " + status.StatusMessage);
            foreach (string message in status.DetailedMessage)
            {
                Console.WriteLine("DetailedMessage: " + message);
            }
            Console.WriteLine("DisplayMessage: " + status.DisplayMessage);
        }
    }
}
