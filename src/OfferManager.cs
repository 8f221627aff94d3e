/*
 * Keeps the saved set of offers and the subset running now, and activates offers from several
 * triggers: scarcity checks on entering the world scene, the starter pack after two matches or a
 * cluster animation, scheduled offers, and the F8 key. A repeating one-second check expires
 * offers, and a matching purchase ends one early. Every activation or removal follows the same
 * steps: update the data, refresh the HUD alerts, save as JSON and raise an event. Offers restored
 * from the save are announced two seconds after loading.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public class OfferManager : MonoBehaviour {
    /// <summary>
    /// Raised at the end of ActivateOffer, after the popup, the alerts and the save.
    /// </summary>
    public static System.Action<OfferData> OnOfferActivated;
    /// <summary>
    /// Raised once for each saved active offer, from LoadDelay.
    /// </summary>
    public static System.Action<OfferData> OnFoundActivatedOffers;
    /// <summary>
    /// Raised with no argument after any removal, whether it came from expiry or from a purchase.
    /// </summary>
    public static System.Action OnActiveOfferExpired;

    /// <summary>
    /// offers holds every offer ever built and keeps its activation count between runs.
    /// activeOffers holds the offers running now, and ActivateOffer adds each one to both lists.
    /// </summary>
    OfferSaveData data;
    public OfferSaveData Data { get { return data; } }

    OfferConfig offerConfig;

    const float MAX_MONEY_SPEND_TO_ALLOW_OFFERS = 15f;
    const float TIME_INTERVAL_OFFERS_NON_PAYING_USER = 86400f; // 1 DAY IN SEC

    const int INCREASE_CHIPS_PERCENTAGE_OUT_OF_CHIPS = 100;
    const int INCREASE_CHIPS_PERCENTAGE_OUT_OF_CHIPS_NON_PAYERS = 100;

    const int INCREASE_CHIPS_PERCENTAGE_OUT_OF_TICKETS = 100;

    const int DURATION_OUT_OF_CHIPS = 3600; // 1 HOURE IN SEC
    const int DURATION_OUT_OF_TICKETS = 3600; // 1 HOURE IN SEC


    static OfferManager _instance;
    public static OfferManager Instance { get { return _instance; } }

    void Awake() {
        // The static instance is set before Load, so other scripts can reach it during the same
        // start-up.
        _instance = this;

        ShopManager.OnShopProductBought += OnShopProductBought;

        GameEvents.OnClusterAnimationCompleted += OnClusterAnimationCompleted;

        SceneManager.sceneLoaded += OnSceneLoaded;

        InputManager.OnKeyDownInput += OnInput;

        ScheduledOfferManager.OnScheduledOfferActivated += OnScheduledOfferActivated;

        offerConfig = new OfferConfig();
        Load();

        // Runs CheckExpireTimes at once and then every second.
        InvokeRepeating("CheckExpireTimes", 0f, 1f);
    }

    private void OnScheduledOfferActivated(OfferData offerData) {
        ActivateOffer(offerData);
        Save();
    }

    private void OnSceneLoaded(Scene scene, LoadSceneMode loadSceneMode) {
        // HUD alerts are refreshed on every scene except the start scene.
        if (scene.name != SceneNames.START_SCENE) {
            HandleAlerts();
        }

        // The scarcity checks run only when the world scene is entered from a scene other than the
        // start scene.
        if (scene.name == SceneNames.WORLD_SCENE && SceneLoader.Instance.PreviousSceneName != SceneNames.START_SCENE) {
            StartCoroutine(CheckForOutOfTicketsOffer());
            StartCoroutine(CheckForOutOfChipsOffer());

            // The count must equal two exactly, so the starter pack is tried on that one visit
            // only.
            if (Statistics.Instance.data.totalMatchesPlayed == 2)
            {
                StartCoroutine(ShowFirstStarterPack());
            }
        }
    }

    void OnInput(KeyCode key) {
        // F8 goes through the normal rules for both scarcity offers, so offers that are already
        // active or used up are still skipped.
        if (key == KeyCode.F8) {
            TryToActivateOffer(OfferType.OUT_OF_CHIPS);
            TryToActivateOffer(OfferType.OUT_OF_TICKETS);
        }
    }

    void CheckExpireTimes() {
        for (int i = 0; i < data.activeOffers.Count; i++) {
            // An offer stays active through the second equal to its expireTime and ends once
            // RealTime passes it.
            if (data.activeOffers[i].expireTime < TimeManager.Instance.RealTime) {
                DeactivateOffer(data.activeOffers[i]);
            }
        }
    }

    System.Collections.IEnumerator CheckForOutOfChipsOffer() {
        yield return new WaitForEndOfFrame();

        // IS THE OUT OF CHIPS OFFER ALREADY ACTIVE
        if (data.activeOffers.Any(offerData => offerData.type == OfferType.OUT_OF_CHIPS)) {
            yield break;
        }

        ClusterID clusterId = GameProgressInfo.Instance.ClusterID;
        int regionProgress = GameProgressInfo.Instance.RegionProgress;

        // Any non-negative region progress allows the chips check; the tickets check below needs
        // at least 10.
        if (regionProgress >= 0) {

            // LOOP THROUGH EVERY SPOT WE CAN REACH
            WorldCluster worldCluster = WorldManager.Instance.GetCluster(clusterId);
            List<Spot> spots = worldCluster.GetSpots(true);
            // The first reachable unlocked spot that takes chips only and costs more than the
            // player holds triggers the offer, and the loop then stops.
            for (int i = 0; i < spots.Count; i++) {
                Spot spotInWorld = spots[i];

                // IF THE SPOT IS UNLOCKED
                if (spotInWorld.state == SpotState.UNLOCKED) {

                    // AND REQUIRES CHIPS TO COMPETE 
                    if (spotInWorld.matchInfo.buyinTickets == 0 && spotInWorld.matchInfo.buyinChips > PlayerManager.Instance.UserChips) {

                        // THEN WE SHOW THE OUT OF CHIPS OFFER
                        TryToActivateOffer(OfferType.OUT_OF_CHIPS);
                        break;
                    }
                }
            }
        }
    }

    System.Collections.IEnumerator CheckForOutOfTicketsOffer() {
        yield return new WaitForEndOfFrame();

        // IF THE OFFER IS ALREADY ACTIVE THEN DO NOTHING
        if (data.activeOffers.Any(offerData => offerData.type == OfferType.OUT_OF_TICKETS)) {
            yield break;
        }

        // IF WE HAVE A NOTORIOUS CHALLENGE THEN THIS IS NOT A GOOD TIME TO GIVE THIS OFFER
        if (NotoriousList.Instance.IsChallengeAvailable()) {
            yield break;
        }

        ClusterID clusterId = GameProgressInfo.Instance.ClusterID;
        int regionProgress = GameProgressInfo.Instance.RegionProgress;

        if (regionProgress >= 10) {

            // LOOP THROUGH EVERY SPOT WE CAN REACH
            WorldCluster worldCluster = WorldManager.Instance.GetCluster(clusterId);
            List<Spot> spots = worldCluster.GetSpots(true);
            for (int i = 0; i < spots.Count; i++) {
                Spot spotInWorld = spots[i];

                // IF THE SPOT IS UNLOCKED
                if (spotInWorld.state == SpotState.UNLOCKED) {

                    // AND WE HAVEN'T SAILED THROUGH IT
                    if (spotInWorld.data.finishedAtPosition < 1) {

                        // AND NEED TICKETS THEN WE SHOW THE OUT OF TICKETS OFFER
                        if (spotInWorld.matchInfo.buyinTickets > PlayerManager.Instance.UserTickets) {
                            TryToActivateOffer(OfferType.OUT_OF_TICKETS);
                            break;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Each currency's HUD alert is on when at least one active offer's product is priced in that
    /// currency. Offers priced in other currencies change neither alert.
    /// </summary>
    void HandleAlerts() {
        if (HUD.Instance == null) {
            // WE ARE TESTING SOMETHING IN A SCENE WITHOUT A HUD
            return;
        }

        // THIS IS FOR HUD ALERTS
        List<OfferData> offerTickets = new List<OfferData>();
        List<OfferData> offerChips = new List<OfferData>();

        for (int i = 0; i < data.activeOffers.Count; i++) {
            if (data.activeOffers[i].product.currencyType == ShopProductCurrencyType.CHIPS)
                offerChips.Add(data.activeOffers[i]);
            else if (data.activeOffers[i].product.currencyType == ShopProductCurrencyType.TICKET)
                offerTickets.Add(data.activeOffers[i]);
        }

        if (offerTickets.Count == 0)
            HUD.Instance.SetAlertActive(ShopProductCurrencyType.TICKET, false);
        else
            HUD.Instance.SetAlertActive(ShopProductCurrencyType.TICKET, true);

        if (offerChips.Count == 0)
            HUD.Instance.SetAlertActive(ShopProductCurrencyType.CHIPS, false);
        else
            HUD.Instance.SetAlertActive(ShopProductCurrencyType.CHIPS, true);
    }

    void OnClusterAnimationCompleted() {
        TryToActivateOffer(OfferType.START_CLUSTER_PACK);
    }

    System.Collections.IEnumerator ShowFirstStarterPack() {
        yield return new WaitForEndOfFrame();

        TryToActivateOffer(OfferType.START_CLUSTER_PACK);
    }

    /// <summary>
    /// Builds ids such as REEF_OUT_OF_CHIPS for a cluster named reef, so each offer type has one id
    /// per cluster.
    /// </summary>
    string GetOfferIDString(OfferType offerType, ClusterID clusterID) {
        return clusterID.ToString().ToUpper() + "_" + offerType.ToString().ToUpper();
    }

    public void TryToActivateOffer(OfferType offerType) {
        // EXIT IF THE OFFER IS ALREADY ACTIVE
        ClusterID clusterId = WorldManager.Instance.GetActiveCluster();
        // Both the id check and the lookup use the currently active cluster, so the same offer
        // type can run in several clusters at once.
        if (data.activeOffers.Any(offerData => offerData.id == GetOfferIDString(offerType, clusterId))) {
            return;
        }

        // GET OFFER DATA
        OfferData tempOffer = GetOfferData(offerType, clusterId);

        bool isForNonPayingPlayers = false;
        // A player who has never bought anything gets the offer again, past maxActivations, once
        // more than a day has passed since its last activation. It also needs at least one
        // earlier activation.
        if (ShopManager.Instance.GetProductBoughtAmount() == 0 && (tempOffer.activations > 0 && TimeManager.Instance.RealTime - (tempOffer.expireTime - tempOffer.duration) > TIME_INTERVAL_OFFERS_NON_PAYING_USER)) {
            isForNonPayingPlayers = true;
            tempOffer.increasePercentage = INCREASE_CHIPS_PERCENTAGE_OUT_OF_CHIPS_NON_PAYERS;
        }
		
        // A maxActivations of 0 means no limit. An OUT_OF_CHIPS offer, limited to 1, activates
        // while its count is 0 and afterwards only through the non-paying rule.
        if (isForNonPayingPlayers || tempOffer.activations < tempOffer.maxActivations || tempOffer.maxActivations == 0) {
            ActivateOffer(tempOffer);
        }
        else
            return;
    }

    /// <summary>
    /// Restarts the offer's clock from now, so a re-activated offer gets a full new duration. It
    /// also asks the shop for the product the offer sells.
    /// </summary>
    public void ActivateOffer(OfferData tempOffer, bool showPopup = true) {
        Debug.Log("#### ActivateOffer increasePercentage = " + tempOffer.increasePercentage);
        
		tempOffer.activations++;
        tempOffer.expireTime = TimeManager.Instance.RealTime + tempOffer.duration;
        tempOffer.product = ShopManager.Instance.GetOffer(tempOffer);

        data.activeOffers.Add(tempOffer);
        // The check keeps an offer that is already stored from being added twice; an offer
        // returned by GetOfferData from offers is that same stored object.
        if (!data.offers.Contains(tempOffer))
            data.offers.Add(tempOffer);

        if (tempOffer.type == OfferType.OUT_OF_CHIPS)
            data.hasSeenOutOfChipsOffer = true;

        // Passing false leaves showing to the caller, as the remove-ads trigger does after the
        // next world scene load.
        if (showPopup)
            ShowOfferPopup(tempOffer);

        HandleAlerts();

        Save();

        if (OnOfferActivated != null)
            OnOfferActivated(tempOffer);
    }

    void ShowOfferPopup(OfferData offerData) {
        MenuManager.Instance.Show<OfferMenu>(offerData);
    }

    /// <summary>
    /// Shows only the first active offer with the given id; nothing happens when none matches.
    /// </summary>
    public void ShowOfferPopup(string id) {
        if (data == null || data.activeOffers == null)
            return;

        // ACTIVE OFFERS
        foreach (OfferData offerData in data.activeOffers) {
            if (offerData.id == id) {
                ShowOfferPopup(offerData);
                return;
            }
        }
    }

    public bool HasActiveOffer() {
        if (data == null || data.activeOffers == null)
            return false;

        if (data.activeOffers.Count > 0)
            return true;

        return false;
    }

    public bool HasActiveOfferWithType(OfferType offerType) {
        if (data == null || data.activeOffers == null)
            return false;

        if (data.activeOffers.Any(offerData => offerData.type == offerType))
            return true;

        return false;
    }

    /// <summary>
    /// Returns the stored instance when one exists, so activation counts carry over between
    /// activations. Otherwise it builds a fresh offer for the given cluster.
    /// </summary>
    OfferData GetOfferData(OfferType offerType, ClusterID clusterId) {
        // CHECK IF WE ALREADY HAVE IT
        for (int i = 0; i < data.offers.Count; i++) {
            if (GetOfferIDString(offerType, clusterId) == data.offers[i].id)
                return data.offers[i];
        }

        // CREATE IT
        OfferData tempOffer = null;

        switch (offerType) {
            case OfferType.START_CLUSTER_PACK:
                // Starter packs come from the config table for the cluster, with title and
                // subtitle looked up from their text keys.
                tempOffer = offerConfig.offerDict[offerType][clusterId];
                tempOffer.title = LanguageManager.GetText(tempOffer.titleKey);
                tempOffer.subTitle = LanguageManager.GetText(tempOffer.subTitleKey);
                break;
            case OfferType.OUT_OF_CHIPS:
                tempOffer = new OfferData() {
                    title = LanguageManager.GetText("SPECIAL_CHIPS_OFFER"),
                    subTitle = LanguageManager.GetText("SPECIAL_CHIPS_OFFER_SUBTITLE"),
                    increasePercentage = INCREASE_CHIPS_PERCENTAGE_OUT_OF_CHIPS,
                    type = OfferType.OUT_OF_CHIPS,
                    duration = DURATION_OUT_OF_CHIPS,
                    maxActivations = 1,
                };
                break;
            case OfferType.OUT_OF_TICKETS:
                tempOffer = new OfferData() {
                    title = LanguageManager.GetText("SPECIAL_TICKET_OFFER"),
                    subTitle = LanguageManager.GetText("SPECIAL_TICKET_OFFER_SUBTITLE"),
                    increasePercentage = INCREASE_CHIPS_PERCENTAGE_OUT_OF_TICKETS,
                    type = OfferType.OUT_OF_TICKETS,
                    duration = DURATION_OUT_OF_TICKETS,
                    maxActivations = 1,
                };
                break;
        }

        // Offer types with no case in the switch give null.
        if (tempOffer == null)
            return null;

        // The id and colors are set only on newly built offers; stored offers keep theirs.
        tempOffer.id = GetOfferIDString(offerType, clusterId);
        tempOffer.titleTextColor = Color.white;
        tempOffer.subtitleTextColor = new Color(0f, 0f, 0f, 0.5882353f);
        tempOffer.freeTextColor = new Color(0f, 0f, 0f, 0.5882353f);
        tempOffer.backGradientColor = ClusterManager.Instance.GetSeaColorOfClusterId(clusterId);
        tempOffer.backGradientColor.a = 0.5f; // HARDCODED VALUE BECAUSE IT'S NOT VISIBLE ENOUGH
        tempOffer.backgroundColor = ClusterManager.Instance.GetTableColorOfClusterId(clusterId);
        return tempOffer;
    }

    void DeactivateOffer(OfferData offer) {
        // Removes the offer from the running set only; it stays in offers together with its
        // activation count.
        data.activeOffers.Remove(offer);

        Save();

        HandleAlerts();

        if (OnActiveOfferExpired != null)
            OnActiveOfferExpired();
    }

    void OnShopProductBought(ShopProduct shopProduct) {
        for (int i = 0; i < data.activeOffers.Count; i++) {
            ShopProduct tempProduct = data.activeOffers[i].product;
            // A purchase ends an offer only when the id, the ticket count and the chip count all
            // match its product. Only the first match is removed.
            if (shopProduct.id == tempProduct.id && shopProduct.tickets == tempProduct.tickets && shopProduct.chips == tempProduct.chips) {
                DeactivateOffer(data.activeOffers[i]);
                break;
            }
        }
    }

    public bool HasSeenOutOfChipsOffer() {
        // True once an out-of-chips offer has ever been activated, or while one is active.
        if (data.hasSeenOutOfChipsOffer == true)
            return true;
        else if (data.activeOffers != null && data.activeOffers.Count > 0) {
            for (int i = 0; i < data.activeOffers.Count; i++) {
                if (data.activeOffers[i].type == OfferType.OUT_OF_CHIPS)
                    return true;
            }
        }

        return false;
    }

    void Save() {
        // Load reads back this same key.
        SaveAndLoadProxy.Instance.Save("OfferSaveData", JsonUtility.ToJson(data));
    }

    void Load() {
        string json = SaveAndLoadProxy.Instance.Load("OfferSaveData");
        // Missing or empty save data starts with empty lists, so the loops over activeOffers and
        // offers can run at once.
        if (string.IsNullOrEmpty(json)) {
            data = new OfferSaveData();
            data.activeOffers = new List<OfferData>();
            data.offers = new List<OfferData>();
            data.hasSeenOutOfChipsOffer = false;
        }
        else {
            // Only restored data is announced; a fresh start has no active offers to report.
            data = JsonUtility.FromJson<OfferSaveData>(json);

            // NOTIFY WHOEVER WANTS THIS INFORMATION (SHOPMENU)
            StartCoroutine(LoadDelay());
        }
    }

    System.Collections.IEnumerator LoadDelay() {
        // The two-second delay gives subscribers time to register before the existing active
        // offers are announced; the shop timer, built later with each scene, reads them itself.
        yield return new WaitForSeconds(2f);

        for (int i = 0; i < data.activeOffers.Count; i++) {
            if (OnFoundActivatedOffers != null)
                OnFoundActivatedOffers(data.activeOffers[i]);
        }
    }
}
