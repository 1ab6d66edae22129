using UnityEngine;
using Xunit;

namespace Tests
{
    public class PurchaseTests
    {
        static GameRun LoggedIn()
        {
            var run = new GameRun().Start(5);
            foreach (string c in new[] { "click ShowLogIn", "type loginUsername_Field parent@example.com", "type loginPass_Field secret1", "click LogIn", "wait 3" })
                run.Do(c);
            Assert.Equal("Lobby", run.Scene);
            return run;
        }

        [Fact]
        public void TheStoreOffersTheSubscriptionAndBuyingItFailsUnpaid()
        {
            using var run = LoggedIn();
            Assert.Contains("OnInitialized: PASS", Player.Log);

            IAPHolder._instance.BuySubscription();
            run.Do("wait 30");

            Assert.Contains("OnPurchaseFailed: FAIL. Product: 'kids.subscription.monthly', PurchaseFailureReason: PurchasingUnavailable", Player.Log);
            Assert.Empty(StubServer.Get(run.Server).FindAccount("parent@example.com").receipts);
            Assert.DoesNotContain(Player.Log, l => l.StartsWith("[SendReceipt]"));
            run.AssertClean();
        }

        [Fact]
        public void APaidPurchaseSendsItsReceiptAndTheRefusedReceiptUnlocksNothing()
        {
            using var run = LoggedIn();
            Player.SetStorePaid("subscription", "receipt-1");

            IAPHolder._instance.BuySubscription();
            run.Do("wait 2");

            var receipts = StubServer.Get(run.Server).FindAccount("parent@example.com").receipts;
            Assert.Equal(new[] { "receipt-1" }, receipts);
            Assert.Contains("[SendReceipt] not success", Player.Log);

            // The receipt polling sends it once more, then stops.
            run.Do("wait 60");
            Assert.Equal(new[] { "receipt-1", "receipt-1" }, receipts);
            Assert.DoesNotContain("[SendReceipt] success", Player.Log);
            Assert.False(AlertsSingleton._instance.subscriptionSucceded_PopUp.activeSelf || AlertsSingleton._instance.subscriptionFailed_PopUp.activeSelf);
            run.AssertClean();
        }

        [Fact]
        public void SteamIsNotRunningAndItsInventoryIsEmpty()
        {
            using var run = new GameRun().Start(6);

            Assert.Contains("Error: Steamworks not initialized!", Player.Log);
            Assert.Contains("item count: 0", Player.Log);
            run.AssertClean();
        }

        [Fact]
        public void AnalyticsStartsAndTheOnboardingEventsAreLogged()
        {
            using var run = new GameRun().Start(5);
            run.Do("click ShowLogIn");

            Assert.Contains("[analytics] GameAnalytics.NewProgressionEvent Start init app", Player.Log);
            Assert.Contains("[analytics] UnityServices.InitializeAsync com.unity.services.core.environment-name=dev", Player.Log);
            Assert.Contains("[analytics] AnalyticsService.CheckForRequiredConsents", Player.Log);
            Assert.Contains("[analytics] GameAnalytics.NewDesignEvent opening_have_account", Player.Log);
            run.AssertClean();
        }
    }
}
