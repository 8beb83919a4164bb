/*
 * Checks the balance inquiry of OnbeEastPointBankService on requests it turns down before any
 * provider answer is needed. These are a participant lacking the app id or the card participant
 * number, and a request that is no participant at all.
 */
using Maritz.MMS.Entities.PointsBank;
using MarsFramework.Interfaces;
using Xunit;

namespace OnbeEast.Tests
{
    public class PointBankServiceTests
    {
        private readonly IPointsBankImpl pointsBank = new OnbeEastPointBankService();

        #region The checks before the inquiry
        [Fact]
        public void BalanceWithoutAppIdOrCardPaxNumberNamesTheMissingParm()
        {
            // HostCalls.Participant takes the app id first and the card participant number second.
            // Leaving either one null names that field in the first detailed message.
            PointBalanceSearchResult withoutAppId = pointsBank.PointBalance(HostCalls.Data(HostCalls.Participant(null, "PAX-1")));
            PointBalanceSearchResult withoutCardPax = pointsBank.PointBalance(HostCalls.Data(HostCalls.Participant("APP1", null)));

            Assert.Equal("RequiredFieldName APP ID is missing", withoutAppId.status.DetailedMessage[0]);
            Assert.Equal("RequiredFieldName CARDPAXNBR is missing", withoutCardPax.status.DetailedMessage[0]);
            Assert.Null(withoutCardPax.participant);
        }
        #endregion

        #region Exceptions never reach the host
        [Fact]
        public void RequestThatIsNoParticipantIsAProcessFailure()
        {
            // Cancel-points options in place of a participant end in PROCESS_FAILURE with no
            // participant in the result.
            PointBalanceSearchResult result = pointsBank.PointBalance(HostCalls.Data(new CancelPointsSearchOptions()));

            Assert.Equal(HostCalls.Code(ErrorFields.PROCESS_FAILURE), result.status.StatusCode);
            Assert.Null(result.participant);
        }
        #endregion
    }
}
