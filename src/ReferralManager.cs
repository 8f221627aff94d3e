/*
 * Runs both sides of a refer-a-friend flow. It keeps codes, the link and rewarded invitees in
 * SaveAndLoadProxy, and it reacts to APIManager results by action name. For an inviter,
 * SendReferral chains get-code, create-link and save-inviter actions, each started from the
 * completion handler of the one before, and ends in a native share. For an invitee, a stored
 * install code is redeemed once a match has been won, and inviter rewards are paid for invitees
 * not yet in the processed list. Popups wait until the active scene is not the start scene and the
 * intro animation is done, and scene loads retry them; Init must run first, since it loads state
 * and subscribes every handler.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ReferralManager : Singleton<ReferralManager> {
	public static System.Action OnInviteSend;

	/// <summary>
	/// Raised with "newUser", "existingUser" or "alreadyUsed", depending on how a received install
	/// code was classified.
	/// </summary>
	public static System.Action<string> OnReceivedInviteCode;

	public static System.Action OnRequirementShown;

	public static System.Action OnInviteeReceivedReward;

	/// <summary>
	/// Raised with the number of invitees just rewarded, after they have been saved as processed.
	/// </summary>
	public static System.Action<int> OnInviterReceivedReward;

	private const string SAVE_KEY_REFERRALCODE = "ReferralCode";
	private const string SAVE_KEY_INSTALLED_REFERRALCODE = "installedReferralCode";
	private const string SAVE_KEY_REFERRALLINK = "ReferralLink";
	private const string SAVE_KEY_REFERRALIDENTIFIER = "referralIdentifier";
	private const string SAVE_KEY_PROCESSEDINVITEES = "processedInvitees";
	private const string SAVE_KEY_RECEIVEDINVITERREWARDCOUNT = "receivedInviterRewardCount";
	public const string API_KEY = "YOUR_API_KEY";
	private const string FRIEND_REFERRAL = "FRIEND_REFERRAL";

	private string _referralCode;
	private string _referralLink;
	private string _referralIdentifier;
	private string _installedReferralCode;
	private bool _receivedInstallCodeForExistingUser = false;
	private bool _receivedInstallCodeAlreadyUsed = false;
	/// <summary>
	/// Invitees already rewarded; loaded from JSON in Init and replaced with an empty instance when
	/// loading yields null.
	/// </summary>
	private SavedProcessedInvitees _processedInvitees;
	private bool _allowFriendReferral;

	private bool _isFeatureAvailable;
	/// <summary>
	/// Invitees from the latest OnReferralCodeUsed list that are not processed yet; they stay here
	/// until the reward popup's button runs SaveNewInvitees.
	/// </summary>
	private List<string> _newInvitees = new List<string>();

	/// <summary>
	/// Chips per invite, indexed by active cluster minus one; a reward for several invitees is this
	/// value times their count.
	/// </summary>
	private int[] _chipsAmountPerCluster = { 1000, 6000, 20000, 50000, 100000, 150000 };

	public int[] ChipsAmountPerCluster {
		get { return _chipsAmountPerCluster; }
	}

	public int GetRewardAmount () {
		// Clusters count from 1, so cluster 1 reads index 0 (1000 chips) and cluster 3 reads index
		// 2 (20000 chips).
		int currentCluster = (int)WorldManager.Instance.GetActiveCluster() - 1;
		return _chipsAmountPerCluster[currentCluster];
	}

	public void Init () 
	{
        // The device identifier is taken only when none is saved yet; the setter persists it, so
        // later runs reuse the stored value.
        if (!Singleton<SaveAndLoadProxy>.Instance.HasKey(SAVE_KEY_REFERRALIDENTIFIER))
        {
            ReferralIdentifier = SystemInfo.deviceUniqueIdentifier;
        }
        else
        {
            _referralIdentifier = Singleton<SaveAndLoadProxy>.Instance.Load(SAVE_KEY_REFERRALIDENTIFIER);
        }

        _referralCode = Singleton<SaveAndLoadProxy>.Instance.Load(SAVE_KEY_REFERRALCODE);
		_referralLink = Singleton<SaveAndLoadProxy>.Instance.Load(SAVE_KEY_REFERRALLINK);
		_installedReferralCode = Singleton<SaveAndLoadProxy>.Instance.Load(SAVE_KEY_INSTALLED_REFERRALCODE);
		_processedInvitees = JsonUtility.FromJson<SavedProcessedInvitees>(Singleton<SaveAndLoadProxy>.Instance.Load(SAVE_KEY_PROCESSEDINVITEES));
		if(_processedInvitees == null) 
        { 
			_processedInvitees = new SavedProcessedInvitees();
		}

        // Every later step of the flow is driven by these handlers: API results, intro end, scene
        // loads, matches and game activation.
        APIManager.OnAPIActionComplete += OnAPIActionComplete;
		APIManager.OnAPIActionFail += OnAPIActionFail;
		MapEvents.OnIntroCompleted += OnIntroAnimationFinished;
		SceneManager.sceneLoaded += OnSceneLoaded;
		MatchManager.OnMatchPlayed += OnMatchPlayed;
		GameEvents.OnGameActivated += OnGameActivated;

		bool hasReferralCode = false;
		if (!string.IsNullOrEmpty (_referralCode)) {
			hasReferralCode = true;
		}
		// Tells the server whether this device already holds an inviter code.
		Singleton<APIManager>.Instance.ReportAPIAction ("initDB", hasReferralCode);
	}

	public bool IsFeatureAvailable 
    {
		get { return _isFeatureAvailable; }
		set { _isFeatureAvailable = value; }
	}

	private void OnSceneLoaded (Scene arg0, LoadSceneMode arg1) {
		CheckExceptionForInstallCode ();
		TryToGiveInviterReward ();

		// Read on every scene load, so AllowFriendReferral follows remote changes; it is false
		// unless the setting is true.
		if (RemoteSettings.GetBool (FRIEND_REFERRAL)) {
			_allowFriendReferral = RemoteSettings.GetBool (FRIEND_REFERRAL);
		} 
        else
        {
			_allowFriendReferral = false;
		}
	}

	public bool AllowFriendReferral
    {
		get { return _allowFriendReferral; }
	}

	private void OnGameActivated (int obj) {
		// Both game activation and a finished match re-check whether the invitee's requirement is
		// met.
		StartCoroutine (CheckRequirementFulfilled ());
	}

	private void OnMatchPlayed (object sender, MatchResultEventArgs e) {
		StartCoroutine (CheckRequirementFulfilled ());
	}

	private void OnAPIActionFail (string actionName, IAPIProxy arg2, string message, params object[] arg4) {
		switch (actionName) {
			// A failed code fetch still moves on to link creation, as a successful one does; only
			// a link-creation failure stops the inviter chain.
			case "referFriendGetReferralCode":
				Singleton<APIManager>.Instance.ReportAPIAction ("referFriendCreateReferralLink");
				break;
			case "referFriendCreateReferralLink":
				SendReferralFailed (message);
				break;
			case "referFriendSaveInviterToDB":
				SaveInviterToDBFailed (message);
				break;
			case "referFriendSaveInviteeToDB":
				SaveInviteeFailed (message);
				break;
		}
	}

	private void OnAPIActionComplete (string actionName, IAPIProxy arg2, string message, params object[] arg4) {
		switch (actionName) {
			case "referFriendGetReferralCode":
				// The code arrives as the first extra argument and is persisted before the link is
				// requested.
				ReferralCode = (string)arg4[0];
				Singleton<APIManager>.Instance.ReportAPIAction ("referFriendCreateReferralLink");
				break;
			case "referFriendCreateReferralLink":
				// Here message carries the link and the first extra argument carries the code;
				// SendReferralCompleted stores both.
				SendReferralCompleted (message, (string)arg4[0]);
				break;
			case "referFriendSaveInviterToDB":
				SaveInviterToDBCompleted ();
				break;
			case "referFriendSaveInviteeToDB":
				SaveInviteeCompleted ();
				break;
		}
	}
		
	public string ReferralCode
    {
		get { return _referralCode; }
		private set
        {
			_referralCode = value;
			Singleton<SaveAndLoadProxy>.Instance.Save (SAVE_KEY_REFERRALCODE, value);
		}
	}

	public string InstalledReferralCode
    {
		get { return _installedReferralCode; }
		// Cleared in SaveInviteeCompleted once the invitee reward is saved, which stops
		// CheckRequirementFulfilled from sending it again.
		private set
        {
			_installedReferralCode = value;
			Singleton<SaveAndLoadProxy>.Instance.Save (SAVE_KEY_INSTALLED_REFERRALCODE, value);
		}
	}
	
	public string ReferralLink
    {
		get { return _referralLink; }
		private set
        {
			_referralLink = value;
			Singleton<SaveAndLoadProxy>.Instance.Save (SAVE_KEY_REFERRALLINK, value);
		}
	}

	public string ReferralIdentifier
    {
		get { return _referralIdentifier; }
		private set
        {
			_referralIdentifier = value;
			Singleton<SaveAndLoadProxy>.Instance.Save (SAVE_KEY_REFERRALIDENTIFIER, value);
		}
	}

	public void SaveProcessedInvitees () 
	{ 
		string processedInviteesString = JsonUtility.ToJson (_processedInvitees);
		Singleton<SaveAndLoadProxy>.Instance.Save (SAVE_KEY_PROCESSEDINVITEES, processedInviteesString);
		// The processed list is saved locally first, then the server is asked to store it.
		Singleton<APIManager>.Instance.ReportAPIAction ("referFriendSaveProcessedInviteesToDB");
	}
		
	public int ReceivedInviterRewardCount
    {
		// Running total of invitees this player has been rewarded for; SaveNewInvitees adds to it.
		get { return Singleton<SaveAndLoadProxy>.Instance.LoadInt (SAVE_KEY_RECEIVEDINVITERREWARDCOUNT); }
		set { Singleton<SaveAndLoadProxy>.Instance.SaveInt (SAVE_KEY_RECEIVEDINVITERREWARDCOUNT, value); }
	}

	public void SendReferral () {
		// The first callback runs when there is no connection and shows a message; the second
		// starts the inviter chain by requesting a code.
		Singleton<InternetConnection>.Instance.CheckConnection (() => {
			MenuManager.Instance.Show<MessageMenu> (LanguageManager.GetText ("NO_INTERNET_CONNECTION").ToUpper (), LanguageManager.GetText ("NO_INTERNET_CONNECTION_MESSAGE"));
		}, () => {
			Singleton<APIManager>.Instance.ReportAPIAction ("referFriendGetReferralCode");
		});
	}

	private void SaveInviterToDBFailed (string message) {
		Debug.LogError ("SaveInviterToDBFailed!!! Why=> "  + message);
	}

	private void SaveInviterToDBCompleted () 
	{ 
		if (OnInviteSend != null) 
			OnInviteSend ();

		// Shares the link that SendReferralCompleted stored before reporting the save-inviter
		// action.
		NativeShare.Share (LanguageManager.GetText ("RF_SHARE_TITLE"), LanguageManager.GetText ("RF_SHARE_MESSAGE"), ReferralLink);
	}

	private void SendReferralCompleted (string link, string code) {
		ReferralLink = link;
		ReferralCode = code;
		Singleton<APIManager>.Instance.ReportAPIAction ("referFriendSaveInviterToDB", ReferralCode);
	}

	private void SendReferralFailed (string reason) {
		Debug.LogError ("SendReferralFailed!!!!" + reason);
	}

	public void InstalledWithReferralCode (string referralCode) {
        // This action has no case in OnAPIActionComplete or OnAPIActionFail.
        Singleton<APIManager>.Instance.ReportAPIAction("referFriendCheckInviteUsedAlready", referralCode);
	}

	private void CheckExceptionForInstallCode () {
		// Outside gameplay or before the intro ends, the flags stay set, and the next scene load
		// or intro finish retries. The existing-user message comes first. Each flag is cleared
		// before its popup so it shows once, and if both are set the second popup waits for a
		// later call.
		if(SceneManager.GetActiveScene().name != SceneNames.START_SCENE && ClusterAnimationManager.IsIntroAnimationDone) 
        { 
			if (_receivedInstallCodeForExistingUser) 
            {
                _receivedInstallCodeForExistingUser = false;
				ShowPopup (LanguageManager.GetText ("REFER_A_FRIEND"), LanguageManager.GetText ("RF_EXCEPTION_SUBTITLE"), LanguageManager.GetText ("RF_EXCEPTION_EXISTING_USER"));
			} 
            else if (_receivedInstallCodeAlreadyUsed) 
            {
                _receivedInstallCodeAlreadyUsed = false;
				ShowPopup (LanguageManager.GetText ("REFER_A_FRIEND"), LanguageManager.GetText ("RF_EXCEPTION_SUBTITLE"), LanguageManager.GetText ("RF_EXCEPTION_USED_INVITE_ALREADY"));
			}
		}
	}

	public void InstallCodeNotUsedBefore (string installCode)
    {
        // Before the intro is done the player counts as new and the code is stored for redemption;
        // after it, the code is not stored and only an explanation popup is queued.
        if (!ClusterAnimationManager.IsIntroAnimationDone) {
			if (OnReceivedInviteCode != null) {
				OnReceivedInviteCode ("newUser");
			}
			InstalledReferralCode = installCode;
		} 
        else 
        {
			if (OnReceivedInviteCode != null) {
				OnReceivedInviteCode ("existingUser");
			}
			_receivedInstallCodeForExistingUser = true;
			CheckExceptionForInstallCode ();
		}
	}

	public void InstallCodeAlreadyUsed () 
	{ 
		if (OnReceivedInviteCode != null)
			OnReceivedInviteCode ("alreadyUsed");

		_receivedInstallCodeAlreadyUsed = true;
		CheckExceptionForInstallCode ();
	}

	private IEnumerator CheckRequirementFulfilled () 
	{
		// With no stored install code there is nothing to redeem.
		if (string.IsNullOrEmpty (InstalledReferralCode)) 
        {
			yield break;
		}

		// Statistics are read only after the current frame has ended.
		yield return new WaitForEndOfFrame ();

		// Redemption needs at least one won match; with totalMatchesWon at 0 nothing is sent, and
		// the check repeats on the next match or activation.
		if (Singleton<Statistics>.Instance.data.totalMatchesWon > 0) 
        {
			Singleton<InternetConnection>.Instance.CheckConnection (() => {
				MenuManager.Instance.Show<MessageMenu> (LanguageManager.GetText ("NO_INTERNET_CONNECTION").ToUpper (), LanguageManager.GetText ("RF_INVITE_ADD_NO_INTERNET"));
			}, () => {
				Singleton<APIManager>.Instance.ReportAPIAction ("referFriendSaveInviteeToDB", InstalledReferralCode);
			});
		}
	}

	public void OnIntroAnimationFinished () {
		if (!string.IsNullOrEmpty (InstalledReferralCode)) {
			if (OnRequirementShown != null) 
            {
				OnRequirementShown ();
			}

			// The requirement text shows the current cluster's reward, and the button opens the
			// MIAMI spot.
			ShowPopup (LanguageManager.GetText ("REFER_A_FRIEND"), LanguageManager.GetText ("RF_FRIEND_INVITED_YOU"), LanguageManager.GetText ("RF_REQUIREMENT").Replace ("{chipsAmount}", UITools.ShortFormatNumber (GetRewardAmount(), true)), () => {
				Spot spotMiami = WorldManager.Instance.GetSpot ("MIAMI");
				spotMiami.ClickedSpot ();
			});
		} 
        else 
        {
			CheckExceptionForInstallCode ();
		}
	}

	private void SaveInviteeFailed (string exceptionMesssage) {
	}

	public void SaveInviteeCompleted () 
	{
		InstalledReferralCode = null;

		if (OnInviteeReceivedReward != null) {
			OnInviteeReceivedReward ();
		}

		int chipsRewardAmount = GetRewardAmount();
		ShowPopup (LanguageManager.GetText ("REFER_A_FRIEND"), LanguageManager.GetText ("CONGRATULATIONS"), LanguageManager.GetText ("RF_INVITEE_REWARD_MESSAGE").Replace ("{chipsAmount}", UITools.ShortFormatNumber (chipsRewardAmount, true)), null, chipsRewardAmount);
	}

	public void OnReferralCodeUsed (List<string> givenInviteeList) 
	{
		// Rebuilt from scratch on each call: given ["a","b","c"] with "a" already processed, the
		// pending list becomes ["b","c"].
		_newInvitees = new List<string> ();
		foreach (string invitee in givenInviteeList) 
		{
			if (!_processedInvitees.list.Contains (invitee)) 
			{
				_newInvitees.Add (invitee);
			}
		}

		TryToGiveInviterReward ();
	}

	private void TryToGiveInviterReward () {
		// Example: 2 new invitees in cluster 2 give 2 × 6000 = 12000 chips and the
		// multiple-invitee text with {friendAmount} set to 2. The popup appears on each qualifying
		// call until its button runs SaveNewInvitees.
		if (SceneManager.GetActiveScene().name != SceneNames.START_SCENE && ClusterAnimationManager.IsIntroAnimationDone && _newInvitees.Count > 0) 
        {
            string rewardPopupText = string.Empty;
            int chipsRewardAmount = _newInvitees.Count * GetRewardAmount();
            if (_newInvitees.Count == 1) {
                rewardPopupText = LanguageManager.GetText("RF_INVITER_REWARD_MESSAGE_FOR_SINGLE_INVITEE").Replace("{chipsAmount}", UITools.ShortFormatNumber(chipsRewardAmount, true));
            }
            else {
                rewardPopupText = LanguageManager.GetText("RF_INVITER_REWARD_MESSAGE_FOR_MULTIPLE_INVITEES").Replace("{friendAmount}", _newInvitees.Count.ToString()).Replace("{chipsAmount}", UITools.ShortFormatNumber(chipsRewardAmount, true));
            }
			ShowPopup (LanguageManager.GetText ("REFER_A_FRIEND"), LanguageManager.GetText ("CONGRATULATIONS"), rewardPopupText, SaveNewInvitees, chipsRewardAmount);
		}
	}

	/// <summary>
	/// _newInvitees is cleared here, so the next scene load does not reward the same invitees again.
	/// </summary>
	private void SaveNewInvitees () {
		// Invitees become processed before the count and the event read _newInvitees.Count, and
		// the list is cleared last, so both see the right number.
		_processedInvitees.list.AddRange (_newInvitees);
		SaveProcessedInvitees ();
		ReceivedInviterRewardCount += _newInvitees.Count;

		if (OnInviterReceivedReward != null) 
        {
			OnInviterReceivedReward (_newInvitees.Count);
		}
		_newInvitees.Clear ();
	}

	/// <summary>
	/// No call in this class sets exception, so ReferFriendMenu always receives false here.
	/// </summary>
	private void ShowPopup (string titleText, string subTitleText, string messageText, System.Action buttonAction = null, int chipsReward = 0, bool exception = false) {
		MenuManager.Instance.Show <ReferFriendMenu> (titleText, subTitleText, messageText, buttonAction, chipsReward, exception);
	}
}
