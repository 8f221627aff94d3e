using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

[System.Serializable]
public class PrivacyData
{
    /// <summary>
    /// All EU members except GB-format "UK"; Greece appears as "EL", not the ISO "GR".
    /// </summary>
    public string countryCode;
    public bool fromEU;
    public bool consentGiven;
}

public class PrivacyManager : Singleton<PrivacyManager>
{
    public delegate void EmptyDelegate();
    public static EmptyDelegate OnPolicyAccepted;
    public static EmptyDelegate OnPolicyDeclined;

    PrivacyData _data;

    //Save Keys
    const string SAVE_KEY_PENDING_CONSENT = "PrivacyPendingConsent";
    const string SAVE_KEY_CONSENT_GIVEN = "PrivacyConsentGiven";

    /// <summary>
    /// Stays false until the backend returns the privacyInit variant; while false, no notice is
    /// shown and the backend is allowed.
    /// </summary>
    bool _consentNoticeAllowed = false; // By default is set to false, no consent notice will be shown during runtime until the A/B test 'privacyInit' fix is received from the backend

    List<string> _countryCodes = new List<string> {"BE", "EL", "LT", "PT", "BG", "ES", "LU", "RO", "CZ", "FR", "HU", "SI", "DK", "HR", "MT", "SK", "DE", "IT", "NL", "FI", "EE", "CY", "AT", "SE", "IE", "LV", "PL", "UK"};
    

    void Start()
    {
        // The add flag is ignored; handlers are always subscribed and never removed.
        AddListeners(true);
        
        // Report that the A/B test 'privacyInit' has initialised from client side (A server data will be send back to client side as a certificate who the current user belongs to)
        Singleton<APIManager>.Instance.ReportAPIAction("abTest", new object[] {"privacyInit"});
    }

    void AddListeners(bool add)
    {
        APIManager.OnAPIActionComplete += OnAPIActionComplete;
        APIManager.OnAPIActionFail += OnAPIActionFail;
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    // If a pending consent was found in the saved data and if the current scene is starting screen then we can proceed to immediately show the consent message
    void OnSceneLoaded(Scene scene, LoadSceneMode arg1)
    {
        // Shows the prompt only once the start screen has been left and a prompt is still pending
        // from an earlier run.
        if (SceneLoader.Instance.PreviousSceneName == SceneNames.START_SCENE && Singleton<SaveAndLoadProxy>.Instance.HasKey(SAVE_KEY_PENDING_CONSENT))
        {
            ShowConsentMessage();
        }
    }

    public bool BackendAllowed(UserAccountDetails uad)
    {
        if (uad == null)
        {
            return false;
        }

        // The backend may only be called when no consent is pending and the user does not have to be asked for consent first
        if (!Singleton<SaveAndLoadProxy>.Instance.HasKey(SAVE_KEY_PENDING_CONSENT))
        {
            // The backend is blocked while a prompt is pending, or while an EU user without
            // consent can still be asked.
            if (!UserShouldGiveConsent(uad) || !ConsentNoticeAllowed)
            {
                return true;
            }
        }

        return false;
    }

    void OnAPIActionFail(string actionName, IAPIProxy apiProxy, string message, object[] args)
    {
        // If we could not get a response from the action 'abTest' then do not proceed to show the consent message
        if (actionName == "abTest")
        {
            ConsentNoticeAllowed = false;
        }
    }
    
    void OnAPIActionComplete(string actionName, IAPIProxy apiProxy, string message, object[] args)
    {
        if (actionName == "abTest")
        {
            // If the received message via the action 'abTest' is the A/B test 'privacyInit'
            if (message == "privacyInit")
            {
                // Assumes args[0] is a dictionary; any other type throws on the cast.
                Dictionary<string, object> data = (Dictionary<string, object>)args[0]; // Cast the data to a dictionary so we can then get its variant
                if (data != null && data.ContainsKey("itemAmount"))
                {
                    // The backend sends 1 or 0, so any non-zero value enables the notice.
                    ConsentNoticeAllowed = System.Convert.ToBoolean(data["itemAmount"]); // Based on the A/B variant determine if we should proceed to show the consent message (the backend uses a 1 or 0 for its value)
                    return;
                }

                // A fallback in case a response was received from the action 'abTest' but the data is either empty or has no itemAmount
                ConsentNoticeAllowed = false;
            }
        }
    }

    /// <summary>
    /// returns a bool to check if consentNotice is allowed at the time the abTest is loaded
    /// the notice can once be shown per session to the player
    /// </summary>
    public bool ConsentNoticeAllowed
    {
        get
        {
            return _consentNoticeAllowed;
        }
        private set
        {
            _consentNoticeAllowed = value;
        }
    }

    public void UserAccepts()
    {
        GameEvents.ButtonClicked("consent_accept");
        // The pending key is cleared before listeners run, so they never see a pending consent.
        Singleton<SaveAndLoadProxy>.Instance.Delete(SAVE_KEY_PENDING_CONSENT);
        ConsentGiven = true;
        if (OnPolicyAccepted != null)
            OnPolicyAccepted();
    }

    void UserDeclines()
    {
        GameEvents.ButtonClicked("consent_decline");
        Singleton<SaveAndLoadProxy>.Instance.Delete(SAVE_KEY_PENDING_CONSENT);
        ConsentGiven = false;
        if (OnPolicyDeclined != null)
            OnPolicyDeclined();
    }

    /// <summary>
    /// Checks if the client needs to show the policy to the player
    /// </summary>
    /// <param name="uad"> the server user account details</param>
    public void CheckSaveDataIfConsentIsNeeded(UserAccountDetails uad)
    {
        // Users who need no prompt are treated as accepted right away.
        if (UserShouldGiveConsent(uad) && ConsentNoticeAllowed)
        {
            ShowConsentMessage();
        }
        else
        {
            if (OnPolicyAccepted != null)
                OnPolicyAccepted();
        }
    }

    void ShowConsentMessage()
    {
        // The pending flag is saved before showing, so if the app closes mid-prompt the prompt
        // reappears on the next scene load.
        Singleton<SaveAndLoadProxy>.Instance.SaveInt(SAVE_KEY_PENDING_CONSENT, 1);

        Singleton<PersonalMessageManager>.Instance.ForceShowMessage(new PersonalMessageParams(PersonalMessageType.Buddy, "CONSENT_MESSAGE", null,
             "ACCEPT", () =>
            {
                MenuManager.Instance.Hide("PersonalMessageMenu");
                UserAccepts();
            }
            , string.Empty, null, string.Empty, ShowPrivacyPolicy, UserDeclines));
    }

    void ShowPrivacyPolicy()
    {
        GameEvents.ButtonClicked("consent_showPrivacy");
        Application.OpenURL(GameConfig.PRIVACY_POLICY_URL);
    }

    /// <summary>
    /// returns stored vallue from save data.
    /// </summary>
    public bool ConsentGiven
    {
        get
        {
            // A missing key is expected to read as 0, meaning no consent.
            return System.Convert.ToBoolean(Singleton<SaveAndLoadProxy>.Instance.LoadInt(SAVE_KEY_CONSENT_GIVEN));
        }
        private set
        {
            Singleton<SaveAndLoadProxy>.Instance.SaveInt(SAVE_KEY_CONSENT_GIVEN, System.Convert.ToInt32(value));
        }
    }
    
    /// <summary>
    /// check if the player belongs to one of the EU countries
    /// </summary>
    /// <param name="uad"> the server user account details</param>
    /// <returns> true if player belongs to a EU country</returns>
    bool UserShouldGiveConsent(UserAccountDetails uad)
    {
        // A null uad throws here; the BackendAllowed caller checks for null first.
        if (!_countryCodes.Contains(uad.countryCode) || ConsentGiven) // If the user belongs to an EU country but the user already provided their consent then they should not be anymore asked to give their consent
            return false;
        return true;
    }
}
