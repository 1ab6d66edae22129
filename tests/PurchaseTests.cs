/*
 * Drives the game through scripted commands to the Lobby's subscribe pop-up and checks each way a
 * parent can try to subscribe. The store path fails while unpaid. A paid store purchase sends its
 * receipt, which the stub server refuses. The grown-up gate on a French run leads to a portal
 * instead of the store. InLobby must run before Buy, because Buy clicks buttons inside the pop-up
 * that InLobby asserts is showing. Each run is disposed by its using declaration and ends with
 * AssertClean.
 */
using UnityEngine;
using Xunit;

namespace Tests
{
    public class PurchaseTests
    {
        /// <summary>Started with the saved log-in of the unpaid parent, on the Lobby with its subscribe pop-up.</summary>
        static GameRun InLobby(System.Action<Lang_ScriptableObject> language = null)
        {
            // SavedLogIn writes the remembered log-in before Start, so start-up goes on to the
            // Lobby instead of stopping at LogIn; the language callback is handed to Start
            // unchanged.
            var run = StartTests.SavedLogIn(new GameRun()).Start(10, language);
            run.Do("click SwitchChildButton");
            run.Do("wait 6");
            // Fails here, at the pop-up's close button, rather than on a later click into a
            // missing pop-up.
            Assert.Contains("Subscribe_PopUp/popUp/Close_SubscribePopUp [Button]", Player.Show());
            return run;
        }

        /// <summary>The pop-up's learn-more, its buy button, then (where it opens) the store panel's buy button.</summary>
        static void Buy(GameRun run, bool store = true)
        {
            // The order matters: the learn-more panel is opened and waited on before its own buy
            // button is clicked.
            foreach (string c in new[] { "click LernMore_Open", "wait 2", "click SubscribeLernMore_PopUp_Buy" })
                run.Do(c);
            // Callers pass false where no store panel opens, as the grown-up gate test does before
            // asserting goToSotre is absent.
            if (store) run.Do("click BuySubscription");
        }

        [Fact]
        public void TheStoreOffersTheSubscriptionAndBuyingItFailsUnpaid()
        {
            using var run = InLobby();
            // Store start-up must have passed, so the later failure comes from the purchase
            // itself.
            Assert.Contains("OnInitialized: PASS", Player.Log);

            Buy(run);
            run.Do("wait 30");

            Assert.Contains("OnPurchaseFailed: FAIL. Product: 'kids.subscription.monthly', PurchaseFailureReason: PurchasingUnavailable", Player.Log);
            // Unpaid, nothing reaches the server: the account has no receipt and the next line
            // finds no SendReceipt log line.
            Assert.Empty(StubServer.Get(run.Server).FindAccount("parent@example.com").receipts);
            Assert.DoesNotContain(Player.Log, l => l.StartsWith("[SendReceipt]"));
            // The store panel stays on screen after the failed purchase.
            Assert.Contains("Subscribe_PopUp/goToSotre/BuySubscription [Button]", Player.Show());
            run.AssertClean();
        }

        [Fact]
        public void APaidPurchaseSendsItsReceiptAndTheRefusedReceiptUnlocksNothing()
        {
            using var run = InLobby();
            // Set before Buy so that the store reports this purchase as paid with this receipt.
            Player.SetStorePaid("subscription", "receipt-1");

            Buy(run);

            var receipts = StubServer.Get(run.Server).FindAccount("parent@example.com").receipts;
            // Right after Buy, the server holds the receipt exactly once and the game logs the
            // refusal.
            Assert.Equal(new[] { "receipt-1" }, receipts);
            Assert.Contains("[SendReceipt] not success", Player.Log);

            // The receipt polling sends it once more, then stops.
            run.Do("wait 60");
            // The assert allows exactly two sends, so a third resend fails this test.
            Assert.Equal(new[] { "receipt-1", "receipt-1" }, receipts);
            Assert.DoesNotContain("[SendReceipt] success", Player.Log);
            // A refused receipt must show neither the success pop-up nor the failure pop-up.
            Assert.False(AlertsSingleton._instance.subscriptionSucceded_PopUp.activeSelf || AlertsSingleton._instance.subscriptionFailed_PopUp.activeSelf);
            run.AssertClean();
        }

        [Fact]
        public void TheLogInChoiceIsLoggedAsAnOnboardingEvent()
        {
            // Without a saved log-in, start-up stops at the log-in choice.
            using var run = new GameRun().Start(5);
            run.Do("click ShowLogIn");

            Assert.Contains("[analytics] GameAnalytics.NewDesignEvent opening_have_account", Player.Log);
            run.AssertClean();
        }

        [Fact]
        public void GrownUpGateLeadsToTheWindowsSubscribeAndTheFrenchPortal()
        {
            using var run = InLobby(Host.Boot.Languages("french"));

            Buy(run, false);
            Assert.DoesNotContain("goToSotre", Player.Show());
            // Each character of the gate's answer is clicked as its digit button under OnUp.
            foreach (char digit in LobbyTests.Answer()) run.Do("click OnUp/" + digit);
            string screen = run.Do("show");
            Assert.DoesNotContain("subPassword_PopUp", screen);
            Assert.Contains("windowsStartSubscribe/OnPreesShowWindowsStartSubscribe [Button]", screen);
            Assert.DoesNotContain("Close_SubscribePopUp", screen);

            run.Do("click OnPreesShowWindowsStartSubscribe");
            // Exactly one URL is opened, and it must be the French portal.
            Assert.Equal(new[] { "https://me.portal-fr.example/" }, Player.OpenedUrls);
            screen = run.Do("show");
            Assert.Contains("windowsEndSubscribe/OnPreesShowWindowsEndSubscribe [Button]", screen);
            Assert.DoesNotContain("windowsStartSubscribe", screen);
            Assert.DoesNotContain("Abonnez-vous", screen);

            // Back from the browser, the Lobby reloads and, still unpaid, offers the subscription again.
            run.Do("click OnPreesShowWindowsEndSubscribe");
            run.Do("wait 3");
            screen = run.Do("show");
            Assert.DoesNotContain("windowsEndSubscribe", screen);
            // The title's French text proves the reloaded Lobby kept the language.
            Assert.Contains("french_title/title [Text] \"Abonnez-vous\"", screen);
            run.AssertClean();
        }
    }
}
