/*
 * Plays the shop and offer flows end to end on top of GameTest. Settings writes the remote
 * settings JSON, Launch starts the game, EngineLoop.Run advances frames by seconds, and
 * Store.PayNextPurchase decides whether the next purchase of a product goes through. Restart quits
 * and starts again on the same saved data, so anything asserted after it must have been kept. Two
 * clocks are in play: AdvanceClock moves the game's TimeManager forward, while the windows of
 * scheduled items are fixed from DateTime.Now when their JSON is built. Remote images come from
 * ImageServer, a local HTTP listener that generates PNGs of known widths.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using AppStore;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// The shop, offers, remove-ads and the shop button, scheduled items, inventory, rewards and the
/// coupon button. The app store answers unpaid unless the test pays.
/// </summary>
public class ShopTests : GameTest
{
	/// <summary>
	/// The remote settings are read at start. A test that writes them after Launch must Restart
	/// before they take effect, as the shop-timer test does.
	/// </summary>
	const string REMOTE = "GAME_REMOTE_SETTINGS";

	// ---- helpers ----

	/// <summary>Quits and starts again on the same saved data: launched from the start screen, or bare.</summary>
	void Restart(float seconds = 20f, bool launch = true)
	{
		// The quit goes out first, while the old scene's objects still exist to receive it. Reset
		// clears them only afterwards, and a new Launch runs last.
		EngineLoop.SendApplicationQuit();
		EngineLoop.Reset();
		DropStaleHandlers(false);
		if (launch)
			Launch(seconds);
	}

	/// <summary>The clock moves on, as if the player came back that much later.</summary>
	static void AdvanceClock(int seconds)
	{
		// The private field _elapsed is looked up by name. If it were missing, GetField would
		// return null and SetValue would throw. Only the game's clock moves, not DateTime.Now, and
		// the tests show scheduled windows and offer durations being judged against this clock.
		FieldInfo elapsed = typeof(TimeManager).GetField("_elapsed", BindingFlags.Instance | BindingFlags.NonPublic);
		elapsed.SetValue(TimeManager.Instance, (float)elapsed.GetValue(TimeManager.Instance) + seconds);
	}

	/// <summary>
	/// Inactive menus are included, so a menu can be checked while hidden and its fields read
	/// before it opens.
	/// </summary>
	static T Menu<T>() where T : BaseMenu => MenuManager.Instance.GetComponentInChildren<T>(true);

	/// <summary>
	/// The search includes inactive Text and matches the object name. First throws
	/// InvalidOperationException when no label has that name.
	/// </summary>
	static Text Label(Component root, string name) => root.GetComponentsInChildren<Text>(true).First(t => t.name == name);

	static string Txt(Component root, string name) => Label(root, name).text;

	/// <summary>
	/// The ids come in activeOffers order, so comparing them with an array also checks the order in
	/// which the offers were activated.
	/// </summary>
	static string[] ActiveOffers() => OfferManager.Instance.Data.activeOffers.Select(o => o.id).ToArray();

	/// <summary>
	/// The offer is a SCHEDULED_OFFER that can be activated once and runs for duration seconds.
	/// Increase 100 doubles the chips, as for DOUBLE in the purchase test; 50 gives HALF.
	/// </summary>
	static OfferData Offer(string id, int duration, int increase = 100) => new OfferData {
		id = id, type = OfferType.SCHEDULED_OFFER, title = id, subTitle = id, duration = duration, maxActivations = 1, increasePercentage = increase,
	};

	/// <summary>
	/// Without paid, nothing is queued, so the store answers unpaid and the purchase gives nothing.
	/// </summary>
	static void Buy(ShopProduct product, bool paid = true)
	{
		if (paid)
			Store.PayNextPurchase(product.id);
		ShopManager.Instance.PurchaseProduct(product);
	}

	/// <summary>Taps a spot and waits for the table (its ad starts).</summary>
	static void EnterMatch(string spot = "MIAMI")
	{
		GameObject.Find(spot).GetComponent<Spot>().ClickedSpot();
		// The loop polls up to 20 times at half a second, so at most ten seconds, for the poker
		// scene. A timeout does not fail here; only the later assertions do.
		for (int i = 0; i < 20 && SceneManager.GetActiveScene().name != SceneNames.POKER_SCENE; i++)
			EngineLoop.Run(0.5f);
	}

	/// <summary>Ends the match (the game's E key leaves it last, F wins it) and waits in the world.</summary>
	static void LeaveMatch(KeyCode key = KeyCode.E)
	{
		// The loop waits up to 30 s for the world scene, then runs 3 s more so that the screens
		// shown after a match are up.
		Input.PressKey(key);
		for (int i = 0; i < 30 && SceneManager.GetActiveScene().name != SceneNames.WORLD_SCENE; i++)
			EngineLoop.Run(1f);
		EngineLoop.Run(3f);
	}

	static string RewardText(OfferMenu menu, string reward) =>
		Txt(menu.offerPanel.GetComponentsInChildren<OfferReward>(true).First(r => r.name == reward), "Text");

	/// <summary>A scheduled item of RemoteSettings, open from..to hours from now (local time).</summary>
	static string Scheduled(string type, int from, double to, string rest) =>
		$"{{\"type\":\"{type}\",\"startTime\":\"{DateTime.Now.AddHours(from):s}\",\"endTime\":\"{DateTime.Now.AddHours(to):s}\",{rest}}}";

	/// <summary>
	/// ScheduledOffer("offer", -1, 1, "spring") is open from an hour ago to an hour ahead. It lasts
	/// 600 s once active (the 00:09 timers below), has the title "spring sale" in #FFCC00, and is
	/// for paying segments 0 to 9. product is appended as raw JSON after the languages array, so it
	/// must start with a comma.
	/// </summary>
	static string ScheduledOffer(string type, int from, int to, string id, string product = "", int minSegment = 0, int maxSegment = 9) =>
		Scheduled(type, from, to, $"\"id\":\"{id}\",\"duration\":600,\"increasePercentage\":100,\"minPayingSegment\":{minSegment},\"maxPayingSegment\":{maxSegment}," +
			$"\"titleTextColor\":\"#FFCC00\",\"languages\":[{{\"language\":\"english\",\"title\":\"{id} sale\",\"subtitle\":\"only now\"}}]{product}");

	/// <summary>
	/// These extra fields make a scheduled offer give three superSpinToken. The leading comma
	/// follows the languages array.
	/// </summary>
	const string SPINS = ",\"productType\":\"SPIN_TOKEN\",\"productId\":\"superSpinToken\",\"productAmount\":3";

	// ---- one test a job ----

	[Fact]
	public void ShopListsProductsSwitchesTabsAndSellsOnlyWhenPaid()
	{
		Launch();
		// The end of the map's first animation brings the cluster pack.
		Assert.Equal(new[] { "CLUSTER_1_START_CLUSTER_PACK" }, ActiveOffers());
		List<string> log = new List<string>();
		// Debug output is captured only while the shop opens and is restored before the assertions
		// read the log.
		Debug.Output = log.Add;
		MenuManager.Instance.Show<ShopMenu>(ShopMenu.ShopTab.CHIPS, "hudChip");
		EngineLoop.Run(1f);
		Debug.Output = Console.WriteLine;
		ShopMenu shop = Menu<ShopMenu>();

		Assert.Contains("GameEvents: ShownShop hudChip", log);
		Assert.False(shop.removeAdsText.gameObject.activeSelf);
		// -153 is the chip list's position without the remove-ads text. With the text shown it
		// moves 100 down, to -253, as in the remove-ads test.
		Assert.Equal(-153f, shop.chipsRectTransform.anchoredPosition.y);
		Assert.False(shop.holderTicketsProducts.gameObject.activeSelf);
		ShopProductUI[] chips = shop.holderChipsProducts.GetComponentsInChildren<ShopProductUI>();
		// Packs are listed from the largest to the smallest, and only the largest carries the
		// best-value tag.
		Assert.Equal(new[] { "1M", "700K", "260K", "120K", "55K", "10K" }, chips.Select(p => p.amountText.text));
		Assert.Equal(new[] { true, false, false, false, false, false }, chips.Select(p => p.bestValueTag.activeSelf));
		Assert.Equal("$99.99", chips[0].priceText.text);
		// The offer sits where the product of its price is: before the cheapest pack.
		OfferPanel panel = shop.holderChipsProducts.GetComponentInChildren<OfferPanel>();
		Assert.Equal(chips[5].transform.GetSiblingIndex() - 1, panel.transform.GetSiblingIndex());

		shop.OnTabTicketsClicked();
		Assert.True(shop.holderTicketsProducts.gameObject.activeSelf);
		Assert.False(shop.holderChipsProducts.gameObject.activeSelf);
		Assert.Equal("750", shop.holderTicketsProducts.GetComponentInChildren<ShopProductUI>().amountText.text);
		shop.OnTabChipsClicked();

		long start = PlayerManager.Instance.UserChips;
		// The cheapest pack is chips_1. Unpaid, it leaves the chips alone; paid, it adds its
		// 10000.
		chips[5].OnClickBuy();
		Assert.Equal(start, PlayerManager.Instance.UserChips);
		Store.PayNextPurchase("chips_1");
		chips[5].OnClickBuy();
		Assert.Equal(start + 10000, PlayerManager.Instance.UserChips);
		EngineLoop.Run(3f);
		// This uses the overloaded == of UnityEngine.Object, under which a destroyed panel equals
		// null. After the plain pack is bought, the offer panel is still there.
		Assert.True(panel != null);

		Store.PayNextPurchase("chips_1");
		// The cluster pack doubles chips_1, so 10000 + 20000 gives start + 30000. Buying it
		// retires the offer, and its panel is destroyed within three seconds.
		panel.OnClickPurchase();
		Assert.Equal(start + 30000, PlayerManager.Instance.UserChips);
		Assert.Empty(ActiveOffers());
		EngineLoop.Run(3f);
		Assert.True(panel == null);

		// The spin button moves from the shop to the spin shop menu.
		shop.OnClickSpinButton();
		Assert.True(Menu<SpinShopMenu>().gameObject.activeSelf);
	}

	[Fact]
	public void RunningOutOfChipsBringsAnOfferUntilItIsBought()
	{
		PlayerPrefs.SetInt("IntroAnimationDone", 1);
		Launch();
		// With 600 chips the match runs the player out, and leaving last with E then brings the
		// out-of-chips offer.
		PlayerManager.Instance.UserChips = 600;
		EnterMatch();
		EngineLoop.Run(8f);
		LeaveMatch();

		OfferMenu menu = Menu<OfferMenu>();
		Assert.True(menu.gameObject.activeSelf);
		Assert.Equal(new[] { "CLUSTER_1_OUT_OF_CHIPS" }, ActiveOffers());
		Assert.Equal("SPECIAL CHIPS OFFER", Txt(menu, "titleText"));
		Assert.Equal("2x Value", Txt(menu, "discountProcentageText"));
		Assert.Equal("$0.99", Txt(menu, "priceText"));
		// A timer starting at 00:59: means the offer lasts an hour. Paid as chips_1 at $0.99, it
		// gives 20000 chips.
		Assert.StartsWith("00:59:", Txt(menu, "timerText"));
		Assert.Equal("20K CHIPS", RewardText(menu, "ChipReward"));
		Assert.True(HUD.Instance.chipsAlert.activeSelf);

		long chips = PlayerManager.Instance.UserChips;
		menu.OnClickBuy();
		Assert.Equal(chips, PlayerManager.Instance.UserChips);
		// After the unpaid try, the paid one adds 20000, retires the offer and turns off the HUD's
		// chip alert at once. The menu closes within three seconds.
		Store.PayNextPurchase("chips_1");
		menu.OnClickBuy();
		Assert.Equal(chips + 20000, PlayerManager.Instance.UserChips);
		Assert.Empty(ActiveOffers());
		Assert.False(HUD.Instance.chipsAlert.activeSelf);
		EngineLoop.Run(3f);
		Assert.False(menu.gameObject.activeSelf);
	}

	[Theory]
	[InlineData(3)]
	[InlineData(1)]
	[InlineData(0)] // as when the setting leaves the interval out
	public void AdsBringTheRemoveAdsOfferAndTheShopButtonTellsOfIt(int interval)
	{
		PlayerPrefs.SetInt("IntroAnimationDone", 1);
		// SHOP_INCREASE_PERCENTAGE 20 turns the 10K pack into 12K and fills the shop bubble's
		// message. REMOVE_ADS brings the remove-ads offer with the given ad interval. The same
		// outcome is expected for intervals 3, 1 and 0.
		Settings(REMOTE, "{\"SHOP_INCREASE_PERCENTAGE\":20,\"REMOVE_ADS\":{\"minShopProductIndex\":2,\"increasePercentage\":50,\"intervalShowAds\":" + interval + "}}");
		Launch();
		ShopButtonMessage bubble = Object.FindObjectOfType<ShopButton>().shopButtonMessage;
		Assert.True(bubble.gameObject.activeSelf);
		Assert.Equal("All chip packs now give 20% more!", Txt(bubble, "Message"));
		bubble.shopChipButton.onClick.Invoke();
		Assert.False(bubble.gameObject.activeSelf);
		ShopMenu shop = Menu<ShopMenu>();
		Assert.True(shop.gameObject.activeSelf);
		Assert.Equal("12K", shop.holderChipsProducts.GetComponentsInChildren<ShopProductUI>().Last().amountText.text);
		shop.Hide();

		// The table's shop button: its bubble waits for the next deal after the ad.
		UnityEngine.Random.InitState(9);
		// Random is seeded before the match so that the deals, and with them the ad and the
		// bubble, come the same way on every run. Up to 120 s are run until the table's bubble
		// shows.
		EnterMatch();
		ShopButtonMessage pokerBubble = Object.FindObjectOfType<ShopButton>().shopButtonMessage;
		for (int i = 0; i < 120 && !pokerBubble.gameObject.activeSelf; i++)
			EngineLoop.Run(1f);
		// By then exactly one interstitial has run and it has activated REMOVE_ADS. In the match
		// only the bubble tells of it, and the offer menu waits for the world map.
		Assert.Equal(1, AdManager.Instance.InterstitialShownCount);
		Assert.Equal(new[] { "REMOVE_ADS" }, ActiveOffers());
		Assert.False(Menu<OfferMenu>().gameObject.activeSelf);
		Assert.True(pokerBubble.gameObject.activeSelf);
		Assert.Equal("Remove ads", Txt(pokerBubble, "Title"));
		LeaveMatch();

		OfferMenu menu = Menu<OfferMenu>();
		Assert.True(menu.gameObject.activeSelf);
		Assert.Equal("REMOVE ADS", Txt(menu, "titleText"));
		Assert.Equal("$9.99", Txt(menu, "priceText"));
		MenuManager.Instance.Show<ShopMenu>(ShopMenu.ShopTab.CHIPS, "hudChip");
		shop = Menu<ShopMenu>();
		// With remove ads active, the shop shows its text and moves the chip list 100 down.
		Assert.True(shop.removeAdsText.gameObject.activeSelf);
		Assert.Equal(-253f, shop.chipsRectTransform.anchoredPosition.y);
		shop.Hide();
		// Any paid purchase turns the ads off.
		menu.OnClickBuy();
		// menu.OnClickBuy is unpaid, so the ads stay on. The paid ticket purchase then switches
		// them off, and the next match shows no new interstitial, so the count stays at 1.
		Assert.True(AdManager.Instance.AreAdsActivated);
		Buy(ShopManager.Instance.GetProductList(1, ShopProductCurrencyType.TICKET)[0]);
		Assert.False(AdManager.Instance.AreAdsActivated);
		EnterMatch();
		EngineLoop.Run(8f);
		Assert.Equal(1, AdManager.Instance.InterstitialShownCount);
	}

	[Fact]
	public void ScheduledOfferAndDiscountShowInTheirWindowWithTheShopTimer()
	{
		PlayerPrefs.SetInt("IntroAnimationDone", 1);
		// Both items are open now. The offer runs until an hour ahead, and the discount, giving
		// 30% more chips, until two hours ahead.
		Settings(REMOTE, "{\"SCHEDULED_SPRING\":" + ScheduledOffer("offer", -1, 1, "spring") + ",\"SCHEDULED_DISCOUNT\":" +
			Scheduled("discount", -1, 2, "\"id\":\"d1\",\"imageUrl\":\"http://localhost:1/discount_\",\"percentage\":30") + "}");
		Launch();

		OfferMenu offer = Menu<OfferMenu>();
		Assert.True(offer.gameObject.activeSelf);
		Assert.Equal("SPRING SALE", Txt(offer, "titleText"));
		// #FFCC00 from the JSON becomes Color(1, 0.8, 0, 1), since 0xCC / 255 = 0.8.
		Assert.Equal(new Color(1f, 0.8f, 0f, 1f), Label(offer, "titleText").color);
		ScheduledDiscountMenu discount = Menu<ScheduledDiscountMenu>();
		Assert.True(discount.gameObject.activeSelf);
		Assert.Equal("30%", Txt(discount, "Percentage"));
		ItemActiveChecker timer = Object.FindObjectOfType<ItemActiveChecker>();
		Assert.True(timer.IsActive);
		// The shop badge counts down the ten-minute offer, so just after it starts it reads
		// 00:09:xx.
		Assert.StartsWith("00:09:", Txt(timer, "TimerText"));
		// The discount's 30% more in the shop until it ends.
		MenuManager.Instance.Show<ShopMenu>(ShopMenu.ShopTab.CHIPS, "hud");
		// 10K plus 30% gives 13K.
		Assert.Equal("13K", Menu<ShopMenu>().holderChipsProducts.GetComponentsInChildren<ShopProductUI>().Last().amountText.text);

		// The badge shows the offer after a restart and after a match.
		Restart();
		// After a restart the badge still counts the same offer, and after a match it is still
		// under ten minutes.
		Assert.StartsWith("00:09:", Txt(Object.FindObjectOfType<ItemActiveChecker>(), "TimerText"));
		EnterMatch();
		LeaveMatch();
		Assert.StartsWith("00:0", Txt(Object.FindObjectOfType<ItemActiveChecker>(), "TimerText"));
		// 7200 game seconds pass the discount's two-hour end, so the packs are back to 10K.
		AdvanceClock(7200);
		MenuManager.Instance.Show<ShopMenu>(ShopMenu.ShopTab.CHIPS, "hud");
		Assert.Equal("10K", Menu<ShopMenu>().holderChipsProducts.GetComponentsInChildren<ShopProductUI>().Last().amountText.text);
	}

	[Fact]
	public void ShopTimerShowsAShorterOfferListedAfterALongerOne()
	{
		Launch();
		// The cluster pack (an hour) is listed first, the scheduled offer (ten minutes) after it,
		// and the discount ends between them.
		Settings(REMOTE, "{\"SCHEDULED_SPRING\":" + ScheduledOffer("offer", -1, 1, "spring") + ",\"SCHEDULED_DISCOUNT\":" +
			Scheduled("discount", -1, 0.5, "\"id\":\"d1\",\"imageUrl\":\"http://localhost:1/discount_\",\"percentage\":30") + "}");
		// The settings were written after Launch, so only this restart reads them.
		Restart();
		// The badge shows the soonest end. First it shows the ten-minute offer (00:09). 600 s
		// later that offer is gone and the half-hour discount has about 19 minutes left (00:19).
		// 1200 s more end the discount, leaving the cluster pack, started with an hour at the
		// first Launch, with about 29 minutes (00:29).
		Assert.StartsWith("00:09:", Txt(Object.FindObjectOfType<ItemActiveChecker>(), "TimerText"));
		AdvanceClock(600);
		EngineLoop.Run(1f);
		Assert.StartsWith("00:19:", Txt(Object.FindObjectOfType<ItemActiveChecker>(), "TimerText"));
		AdvanceClock(1200);
		EngineLoop.Run(1f);
		Assert.StartsWith("00:29:", Txt(Object.FindObjectOfType<ItemActiveChecker>(), "TimerText"));
	}

	[Fact]
	public void BoughtSpinTokensGoToTheInventoryAndStay()
	{
		PlayerPrefs.SetInt("IntroAnimationDone", 1);
		Settings(REMOTE, "{\"SCHEDULED_SPINS\":" + ScheduledOffer("spin_offer", -1, 1, "spins", SPINS) + "}");
		Launch();
		OfferMenu menu = Menu<OfferMenu>();
		Assert.True(menu.gameObject.activeSelf);
		Assert.Equal("3 SPINS FOR THE PRICE OF 1", RewardText(menu, "SpinReward"));

		// The active offer's product id is paid, so the purchase goes through and puts three
		// superSpinToken into the inventory. After a restart they are still there and the bought
		// offer is not active again.
		Store.PayNextPurchase(OfferManager.Instance.Data.activeOffers[0].product.id);
		menu.OnClickBuy();
		Assert.Equal(3, Inventory.Instance.GetItem("superSpinToken").amount);
		Restart();
		Assert.Equal(3, Inventory.Instance.GetItem("superSpinToken").amount);
		Assert.Empty(ActiveOffers());
	}

	[Fact]
	public void AMatchPrizeShowsOnTheMap()
	{
		Launch();
		EnterMatch();
		Input.PressKey(KeyCode.F);
		UIRewards rewards = null;
		// F wins the match. The rewards screen is looked up again on each frame, and rewards?.
		// keeps the loop going while none exists. The loop stops after 3000 frames or once the
		// chip prize has text.
		for (int i = 0; i < 3000 && string.IsNullOrEmpty(rewards?.chipReward.value.text); i++)
		{
			EngineLoop.Frame();
			rewards = Object.FindObjectOfType<UIRewards>();
		}
		// The prize counts up over the reward's duration.
		Assert.InRange(long.Parse(rewards.chipReward.value.text), 1, 100);
		EngineLoop.Run(3f);
		Assert.Equal("1,500", rewards.chipReward.value.text);
		// The chip prize shows a FicheStack image, and no ticket prize is shown.
		Assert.NotNull(rewards.chipReward.images.GetComponentInChildren<FicheStack>());
		Assert.False(rewards.ticketReward.gameObject.activeSelf);
	}

	[Fact]
	public void RedeemButtonOpensTheCouponMenu()
	{
		Launch();
		MenuManager.Instance.Show<SettingsMenu>();
		// The redeem button inside the settings opens the coupon menu with its own title.
		Menu<SettingsMenu>().GetComponentInChildren<RedeemButton>().GetComponent<Button>().onClick.Invoke();
		CouponMenu coupon = Menu<CouponMenu>();
		Assert.True(coupon.gameObject.activeSelf);
		Assert.Equal("Redeem code", coupon.titleText.text);
	}

	// ---- rules ----

	[Fact]
	public void OfferComesOnceUnlessTheNonPayerWaitedADay()
	{
		PlayerPrefs.SetInt("IntroAnimationDone", 1);
		Launch();
		OfferManager offers = OfferManager.Instance;
		// Asking twice while the offer is active keeps one entry with activations 1.
		offers.TryToActivateOffer(OfferType.OUT_OF_CHIPS);
		offers.TryToActivateOffer(OfferType.OUT_OF_CHIPS);
		Assert.Equal(1, Assert.Single(offers.Data.activeOffers).activations);

		// 3700 s is past the offer's one-hour duration. Two seconds of frames let it expire, and
		// asking again right away brings nothing.
		AdvanceClock(3700);
		EngineLoop.Run(2f);
		Assert.Empty(ActiveOffers());
		offers.TryToActivateOffer(OfferType.OUT_OF_CHIPS);
		Assert.Empty(ActiveOffers());

		// A player who never paid gets it once more a day after it came.
		AdvanceClock(86400);
		// 86400 s after it came, a non-payer gets the same entry back with activations 2.
		offers.TryToActivateOffer(OfferType.OUT_OF_CHIPS);
		Assert.Equal(2, Assert.Single(offers.Data.activeOffers).activations);

		// One who paid does not.
		Buy(ShopManager.Instance.GetProductList(1, ShopProductCurrencyType.TICKET)[0]);
		// The paid ticket purchase made the player a payer. After 90000 s the second activation
		// has expired, and asking again does not bring it back.
		AdvanceClock(90000);
		EngineLoop.Run(2f);
		Assert.Empty(ActiveOffers());
		offers.TryToActivateOffer(OfferType.OUT_OF_CHIPS);
		Assert.Empty(ActiveOffers());
	}

	[Fact]
	public void OfferExpiresOnItsTimeAndStaysSaved()
	{
		// This is a bare OfferManager without Launch, holding two offers: SHORT for 3 s and LONG
		// for an hour. At 2 s both are active. By 5 s SHORT has expired and OnActiveOfferExpired
		// has been raised once.
		OfferManager manager = new GameObject("OfferManager").AddComponent<OfferManager>();
		int expired = 0;
		OfferManager.OnActiveOfferExpired += () => expired++;
		manager.ActivateOffer(Offer("SHORT", 3), false);
		manager.ActivateOffer(Offer("LONG", 3600), false);

		EngineLoop.Run(2f);
		Assert.Equal(new[] { "SHORT", "LONG" }, ActiveOffers());
		EngineLoop.Run(3f);
		Assert.Equal(new[] { "LONG" }, ActiveOffers());
		Assert.Equal(1, expired);

		// The next start announces the running offer after 2 s.
		Restart(launch: false);
		List<string> found = new List<string>();
		OfferManager.OnFoundActivatedOffers += o => found.Add(o.id);
		manager = new GameObject("OfferManager").AddComponent<OfferManager>();
		// Both offers are still stored after the restart, the expired one included. Only the
		// running one is announced, and nothing is announced before two seconds.
		Assert.Equal(2, manager.Data.offers.Count);
		EngineLoop.Run(1f);
		Assert.Empty(found);
		EngineLoop.Run(1.5f);
		Assert.Equal(new[] { "LONG" }, found);
	}

	[Fact]
	public void PaidPurchaseGivesAndRetiresOnlyTheOfferItMatches()
	{
		PlayerPrefs.SetInt("IntroAnimationDone", 1);
		Launch();
		// Both test offers are built on the first chips product of the list, so DOUBLE's product
		// has the same id as the plain pack.
		OfferManager.Instance.ActivateOffer(Offer("DOUBLE", 3600), false);
		OfferManager.Instance.ActivateOffer(Offer("HALF", 3600, 50), false);
		ShopProduct doubled = OfferManager.Instance.Data.activeOffers[0].product;
		ShopProduct plain = ShopManager.Instance.GetProductList(1, ShopProductCurrencyType.CHIPS)[0];
		ShopProduct tickets = ShopManager.Instance.GetProductList(1, ShopProductCurrencyType.TICKET)[0];
		Assert.Equal(plain.id, doubled.id);
		long chips = PlayerManager.Instance.UserChips;
		int bought = 0;
		ShopManager.OnShopProductBought += p => bought++;

		// Unpaid, the purchase gives no chips, raises no OnShopProductBought, adds no bought count
		// and leaves both offers.
		Buy(doubled, paid: false);
		Assert.Equal(chips, PlayerManager.Instance.UserChips);
		Assert.Equal(0, bought + ShopManager.Instance.GetProductBoughtAmount());
		Assert.Equal(2, ActiveOffers().Length);

		// Same store product, other chips: no offer is retired.
		Buy(plain);
		Buy(tickets);
		Assert.Equal(chips + plain.chips, PlayerManager.Instance.UserChips);
		Assert.Equal(tickets.tickets, PlayerManager.Instance.UserTickets);
		Assert.Equal(2, ActiveOffers().Length);

		// DOUBLE gives 2 × plain.chips on top of the plain pack bought before, so the total is
		// chips + 3 × plain.chips. Only DOUBLE is retired, although HALF has the same store
		// product. bought counts the plain pack, the tickets and DOUBLE.
		Buy(doubled);
		Assert.Equal(chips + 3 * plain.chips, PlayerManager.Instance.UserChips);
		Assert.Equal(new[] { "HALF" }, ActiveOffers());
		Assert.Equal(3, bought);
		Assert.Equal(3, ShopManager.Instance.GetProductBoughtAmount());
	}

	[Fact]
	public void ScheduledOffersComeInTheirWindowOncePerIdAndForTheirPayers()
	{
		PlayerPrefs.SetInt("IntroAnimationDone", 1);
		// A is open now for everyone, and B opens in an hour. C's window ended an hour ago, so its
		// discount menu stays closed. D is open now but only for paying segments 1 to 5.
		Settings(REMOTE, "{\"SCHEDULED_A\":" + ScheduledOffer("offer", -1, 1, "spring") +
			",\"SCHEDULED_B\":" + ScheduledOffer("spin_offer", 1, 2, "later", SPINS) +
			",\"SCHEDULED_C\":" + Scheduled("discount", -2, -1, "\"id\":\"d1\",\"imageUrl\":\"\",\"percentage\":30") +
			",\"SCHEDULED_D\":" + ScheduledOffer("spin_offer", -1, 1, "vip", SPINS, 1, 5) + "}");
		Launch();
		Assert.Equal(new[] { "spring" }, ActiveOffers());
		Assert.False(Menu<ScheduledDiscountMenu>().gameObject.activeSelf);

		// Bought, so no longer active, and now a payer.
		Buy(OfferManager.Instance.Data.activeOffers[0].product);
		// After the restart, spring, which was bought, is not offered again. B is still ahead, and
		// the player, now a payer, gets vip.
		Restart();
		Assert.Equal(new[] { "vip" }, ActiveOffers());
	}

	/// <summary>A local web server of images until stopped: each answer a PNG of the width that its path gives and height 30.</summary>
	static HttpListener ImageServer(Func<string, int> width, out int port)
	{
		// Port 0 lets the operating system choose a free port, which is read and released before
		// HttpListener takes it.
		TcpListener probe = TcpListener.Create(0);
		probe.Start();
		port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		HttpListener server = new HttpListener();
		server.Prefixes.Add($"http://localhost:{port}/");
		server.Start();
		// Each request is answered on a worker task until Stop. GetContext then throws
		// HttpListenerException, and the task returns.
		System.Threading.Tasks.Task.Run(() => {
			while (server.IsListening)
			{
				HttpListenerContext context;
				try { context = server.GetContext(); } catch (HttpListenerException) { return; }
				// The width comes from the request path and the height is 30.
				byte[] png = new Texture2D(width(context.Request.Url.AbsolutePath), 30).EncodeToPNG();
				context.Response.OutputStream.Write(png, 0, png.Length);
				context.Response.Close();
			}
		});
		return server;
	}

	/// <summary>Two scheduled offers (chips and spins) with their own images: each panel in the shop shows its own.</summary>
	[Fact]
	public void ScheduledOffersShowTheirOwnImages()
	{
		// a.png is 40 wide and b.png 20. The widths are sorted, so the panels' order does not
		// matter, and -1 marks a panel whose remote image stayed hidden.
		HttpListener server = ImageServer(path => path == "/a.png" ? 40 : 20, out int port);
		PlayerPrefs.SetInt("IntroAnimationDone", 1);
		Settings(REMOTE, "{\"SCHEDULED_A\":" + ScheduledOffer("offer", -1, 1, "spring", $",\"imageUrl\":\"http://localhost:{port}/a.png\"") +
			",\"SCHEDULED_B\":" + ScheduledOffer("spin_offer", -1, 1, "spins", SPINS + $",\"imageUrl\":\"http://localhost:{port}/b.png\"") + "}");
		Launch();
		Assert.Equal(new[] { "spring", "spins" }, ActiveOffers());
		MenuManager.Instance.Show<ShopMenu>(ShopMenu.ShopTab.CHIPS, "hud");
		EngineLoop.Run(1f);
		// The server is stopped once the shop has had a second to load the images.
		server.Stop();
		var widths = Menu<ShopMenu>().holderChipsProducts.GetComponentsInChildren<OfferPanel>()
			.Select(p => p.GetComponentsInChildren<Image>(true).First(i => i.name == "remoteImage")).Select(i => i.gameObject.activeSelf ? i.sprite.texture.width : -1);
		Assert.Equal(new[] { 20, 40 }, widths.OrderBy(w => w));
	}

	[Fact]
	public void DiscountBannerWaitsTwelveHoursBetweenShowings()
	{
		// Every image is 40 × 30, and the discount is open from an hour ago to a day ahead.
		HttpListener server = ImageServer(path => 40, out int port);
		PlayerPrefs.SetInt("IntroAnimationDone", 1);
		Settings(REMOTE, "{\"SCHEDULED_DISCOUNT\":" + Scheduled("discount", -1, 24, $"\"id\":\"d1\",\"imageUrl\":\"http://localhost:{port}/discount_\",\"percentage\":30") + "}");
		Launch();
		server.Stop();
		ScheduledDiscountMenu menu = Menu<ScheduledDiscountMenu>();
		Assert.True(menu.gameObject.activeSelf);
		Image image = menu.GetComponentsInChildren<Image>(true).First(i => i.name == "DiscountImage");
		Assert.True(image.gameObject.activeSelf);
		// The image takes the downloaded texture's size as its sizeDelta.
		Assert.Equal(new Vector2(40, 30), image.rectTransform.sizeDelta);
		menu.OnClickExit();

		// After exiting, the next start does not show the banner again, though the badge shows the
		// discount still running.
		Restart();
		Assert.False(Menu<ScheduledDiscountMenu>().gameObject.activeSelf);
		Assert.True(Object.FindObjectOfType<ItemActiveChecker>().IsActive);

		// A very short launch, then 12 h and one minute of game time, and 20 s of frames. Past the
		// twelve-hour wait, the banner is shown again.
		Restart(0.02f);
		AdvanceClock(12 * 3600 + 60);
		EngineLoop.Run(20f);
		menu = Menu<ScheduledDiscountMenu>();
		Assert.True(menu.gameObject.activeSelf);
		Assert.Equal("30%", Txt(menu, "Percentage"));
	}

	[Theory]
	[InlineData(0, 0f, 0, 0)]   // nothing shows, one row in the middle
	[InlineData(1, 0f, 1, 0)]   // one ticket, left of the middle
	[InlineData(4, 0f, 4, 0)]   // one row in the middle
	[InlineData(8, 10f, 5, 3)]  // back row full, the rest in front
	[InlineData(20, 10f, 5, 5)] // both rows full, no more shown
	public void TicketRowsLayOutTheAmount(int amount, float backY, int backShown, int frontShown)
	{
		// ShopTickets is built by hand with two rows wired into its fields. The back row has 15
		// slots and the front row 5, each showing at most five.
		ShopTickets tickets = new GameObject("Tickets").AddComponent<ShopTickets>();
		List<Image> back = TicketRow(tickets, "m_BackRow", 15);
		List<Image> front = TicketRow(tickets, "m_FrontRow", 5);

		// For 8 tickets, five fill the back row and three go to the front, and with the front row
		// in use the back row rises to y 10. 20 fills both rows with five each. Shown tickets are
		// white; the rest have alpha 0.
		tickets.SetTickets(amount, ShopTicketAlignment.Center);

		Assert.Equal(backY, back[0].transform.parent.localPosition.y);
		Assert.Equal(-30f, front[0].transform.parent.localPosition.y);
		Assert.Equal(backShown, back.Count(i => i.color == Color.white));
		Assert.Equal(frontShown, front.Count(i => i.color == Color.white));
		Assert.All(back.Concat(front), i => Assert.True(i.color == Color.white || i.color.a == 0f));
		// Slots are placed 20 apart along x, starting at 0.
		Assert.Equal(new[] { 0f, 20f, 40f }, back.Take(3).Select(i => i.transform.localPosition.x));

		// ResetTickets hides every slot.
		tickets.ResetTickets();
		Assert.DoesNotContain(back.Concat(front), i => i.color.a > 0f);
	}

	static List<Image> TicketRow(ShopTickets tickets, string field, int slots)
	{
		Transform parent = Scenes.Go(field, tickets.transform).transform;
		List<Image> images = Enumerable.Range(0, slots).Select(i => Scenes.Add<Image>("Ticket" + i, parent)).ToList();
		ShopTicketsRow row = new ShopTicketsRow();
		// The rows are wired through Scenes.Set with field names, so these strings must match the
		// fields of ShopTicketsRow and ShopTickets.
		Scenes.Set(row, "m_Tickets", images);
		Scenes.Set(row, "m_MaxTicketsInRow", 5);
		Scenes.Set(tickets, field, row);
		return images;
	}

	[Fact]
	public void InventoryMergesStacksRemovesEmptyOnesAndKeepsThem()
	{
		Inventory inventory = Inventory.Instance;
		// Inventory.Instance is taken before any Launch, and one frame lets it start before items
		// are added.
		EngineLoop.Frame();
		inventory.AddItem(InventoryItemNames.SPINTOKEN_SUPER, InventoryType.SPIN_TOKEN, 2);
		// The string "SPIN_TOKEN" and InventoryType.SPIN_TOKEN name the same type, so 2 + 3 merge
		// into one stack of 5. Mega makes a second stack.
		inventory.AddItem(InventoryItemNames.SPINTOKEN_SUPER, "SPIN_TOKEN", 3);
		inventory.AddItem(InventoryItemNames.SPINTOKEN_MEGA, InventoryType.SPIN_TOKEN, 1);
		Assert.Equal(2, inventory.InventoryData.items.Count);
		Assert.Equal(5, inventory.GetItem(InventoryItemNames.SPINTOKEN_SUPER).amount);

		// Removing 4 of 5 leaves 1. RemoveItem with no amount removes the whole stack, and GetItem
		// then gives null. Removing the ultra token, which was never added, changes nothing the
		// test can see.
		inventory.RemoveItem(InventoryItemNames.SPINTOKEN_SUPER, 4);
		Assert.Equal(1, inventory.GetItem(InventoryItemNames.SPINTOKEN_SUPER).amount);
		inventory.RemoveItem(InventoryItemNames.SPINTOKEN_SUPER);
		Assert.Null(inventory.GetItem(InventoryItemNames.SPINTOKEN_SUPER));
		inventory.RemoveItem(InventoryItemNames.SPINTOKEN_ULTRA);

		Restart(launch: false);
		inventory = Inventory.Instance;
		EngineLoop.Frame();
		// Only the mega stack, with its one token, is kept across the restart.
		InventoryItem mega = Assert.Single(inventory.InventoryData.items);
		Assert.Equal(InventoryItemNames.SPINTOKEN_MEGA, mega.id);
		Assert.Equal(1, mega.amount);
	}
}
