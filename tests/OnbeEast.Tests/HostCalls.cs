/*
 * Builds the host-side objects that the tests hand to the plug-in. An order starts as a dictionary
 * of item customizations, which a test may change before it is wrapped into a single-item order. A
 * balance request is a participant with optional account parameters. Either request is then
 * wrapped by Data, as the host would wrap it. Code turns an error constant's text into the numeric
 * status code that results can be compared with.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Maritz.MMS.Entities.Common;
using Maritz.MMS.Entities.Order;
using Maritz.MMS.Entities.Participant;
using Maritz.MMS.Entities.Performance;
using Maritz.MMS.Entities.PointsBank;
using MarsFramework;
using MarsFramework.Entities;

namespace OnbeEast.Tests
{
    /// <summary>
    /// Builds the requests that the host platform hands to the plug-in.
    /// </summary>
    internal static class HostCalls
    {
        /// <summary>
        /// This has the same shape as the example program's wrapper, labelled TESTS instead, with a
        /// new Guid as TransactionID on every call.
        /// </summary>
        public static ImplementationDataObject Data(object methodData)
        {
            return new ImplementationDataObject
            {
                MethodData = methodData,
                appData = new ApplicationData { ProgramIdentifier = "TESTS" },
                iEvent = new MMSEvent { TransactionID = Guid.NewGuid(), ClientName = "OnbeEast.Tests" }
            };
        }

        /// <summary>
        /// Every item customization that validation asks for, for a new card or a load.
        /// </summary>
        public static Dictionary<string, string> Customizations(bool createNewCard, string cardPaxNumber, string itemValue)
        {
            // MaritzTransactionId is a new Guid in "N" format, 32 hex digits with no dashes, on
            // every call, so two orders built by separate calls never share one. CREATE_NEW_CARD
            // is the text TRUE or FALSE. cardPaxNumber and itemValue go in exactly as given, even
            // when null.
            return new Dictionary<string, string>
            {
                { "CREATE_NEW_CARD", createNewCard ? "TRUE" : "FALSE" },
                { "ShipToCountryCode2Char", "US" },
                { "PROGRAMID", "PROGRAM1" },
                { "PROMOID", "PROMO1" },
                { "ACCESSLVLA", "FULL" },
                { "MaritzTransactionId", Guid.NewGuid().ToString("N") },
                { "CARDPAXNBR", cardPaxNumber },
                { "ITEMVALUE", itemValue },
                { "EMAILRCPNT", "pat.jones@example.com" }
            };
        }

        /// <summary>
        /// The order always holds one request with one item, and each dictionary entry becomes one
        /// ItemCustomization. The recipient is always the same name and address; only the phone
        /// number varies, and it defaults to the ten-digit value shown.
        /// </summary>
        public static SubmitOrdersSearchOptions Order(Dictionary<string, string> customizations, string phoneNumber = "3145551234")
        {
            ContactInformation contact = new ContactInformation
            {
                contactName = new ContactName { firstName = "Pat", lastName = "Jones" },
                addresses = new Collection<Address> { new Address { addressLine1 = "1 Main St", city = "St Louis", stateProvince = "MO", postalCode = "63101" } },
                contactNumbers = new Collection<ContactNumber> { new ContactNumber { phoneNumber = phoneNumber } }
            };
            return new SubmitOrdersSearchOptions
            {
                orderEntryRequests = new Collection<OrderEntryRequest>
                {
                    new OrderEntryRequest
                    {
                        inventoryOrderItems = new Collection<InventoryOrderItem>
                        {
                            new InventoryOrderItem
                            {
                                itemCustomizations = new Collection<ItemCustomization>(customizations.Select(c => new ItemCustomization { parameterName = c.Key, parameterValue = c.Value }).ToList())
                            }
                        },
                        shipToInfo = new ShipToInfo { shipToInfoShiptoKey = new ShipToInfoShiptoKey { recipientInformation = new RecipientInformation { contactInformation = contact } } }
                    }
                }
            };
        }

        /// <summary>
        /// A null appId or cardPaxNumber leaves that parameter out instead of adding it with a null
        /// value, so a test can build a participant missing either one or both. accountParms itself
        /// is never null.
        /// </summary>
        public static ParticipantIdentity Participant(string appId, string cardPaxNumber)
        {
            ParticipantIdentity participant = new ParticipantIdentity { accountParms = new Collection<AccountParm>() };
            if (appId != null)
            {
                participant.accountParms.Add(new AccountParm { parmName = "APP ID", parmValue = appId });
            }
            if (cardPaxNumber != null)
            {
                participant.accountParms.Add(new AccountParm { parmName = "CARDPAXNBR", parmValue = cardPaxNumber });
            }
            return participant;
        }

        /// <summary>
        /// The status code of an ErrorFields constant.
        /// </summary>
        public static int Code(string errorField)
        {
            // Takes the text before the first '|' as the code, so a constant of the form
            // "400|text" gives 400. int.Parse throws FormatException when that part is not a whole
            // number.
            return int.Parse(errorField.Split('|')[0]);
        }
    }
}
