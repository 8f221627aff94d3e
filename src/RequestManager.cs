/*
 * Throttles backend requests by name. Each completed APIManager action saves the current real time
 * under its action name, and SendRequest refuses a request until its interval has passed since
 * that time. Saved times for the listed requests are deleted at Start, so times from a previous
 * run don't hold back the first request of this one. Remote settings can turn all sending off and
 * replace every interval with one value chosen by build version. Completion and failure results
 * are passed on through static delegates.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class GameSparksInfo
{
    public List<GameSparksItem> versions = new List<GameSparksItem>();
}

[System.Serializable]
public class GameSparksItem
{
    /// <summary>
    /// Compared with "default" and with the running build version in GetDataFromVersion.
    /// </summary>
    public string version;
    public bool gameSparksEnabled;
    /// <summary>
    /// Seconds; GetDataFromVersion copies it into every entry of the interval table.
    /// </summary>
    public int intervalPerRequest;
}

public class RequestManager : Singleton<RequestManager> {

    public delegate void RequestCompletedDelegate(string requestName, string message, params object[] args);
    public static RequestCompletedDelegate OnRequestCompleted;

    public delegate void RequestFailedDelegate(string requestName, string message, params object[] args);
    public static RequestFailedDelegate OnRequestFailed;

    /// <summary>
    /// Seconds between requests for each name; SendRequest refuses any name missing from this
    /// table, and remote settings overwrite every value.
    /// </summary>
    Dictionary<string, int> timeIntervalPerRequest = new Dictionary<string, int>() {
        {"backendAuthenticate", 1},
        {"backendAccountDetails", 1},
        {"backendDeletePlayer", 1},
        {"backendGetSocialFriendlist", 300},
        {"backendSaveProfile", 300},
        {"backendRetrieveLeaderboard", 300},
        {"backendCreateFriendRequest", 1},
        {"backendGetFriendRequests", 300},
        {"backendCompleteFriendRequest", 1},
        {"backendGetFriendCode", 1},
        {"backendAddFriendByCode", 1},
        {"backendWithdrawFriendRequest", 1},
        {"backendGetDeclinedFriendRequests",1},
    };

    const string GAMESPARKS_SETTINGS = "GAMESPARKS_SETTINGS";

    /// <summary>
    /// Both are replaced only when a remote settings update holds a "default" or matching
    /// build-version entry.
    /// </summary>
    private bool gameSparksEnabled = true;
    private int intervalPerRequest = 300;

    List<string> requestStringList = new List<string>();

    void Start () {
        AddListeners(add: true);
        ClearRequestTimes();
    }

    void AddListeners(bool add)
    {
        if (add)
        {
            APIManager.OnAPIActionComplete += OnAPIActionComplete;
            APIManager.OnAPIActionFail += OnAPIActionFail;
            RemoteSettings.Updated += RemoteSettingsUpdated;
        }
        else
        {
            APIManager.OnAPIActionComplete -= OnAPIActionComplete;
            APIManager.OnAPIActionFail -= OnAPIActionFail;
            RemoteSettings.Updated -= RemoteSettingsUpdated;
        }
    }

    void RemoteSettingsUpdated ()
    {
        string requestManagerDataString = RemoteSettings.GetString(GAMESPARKS_SETTINGS);
        // An empty or missing setting leaves the current enabled flag and intervals unchanged.
        if (!string.IsNullOrEmpty(requestManagerDataString))
        {
            var requestManagerData = JsonUtility.FromJson<GameSparksInfo>(requestManagerDataString);
            GetDataFromVersion(requestManagerData);
        }
    }

    void OnAPIActionFail (string actionName, IAPIProxy apiProxy, string message, params object[] args)
    {
        Debug.LogError("ERROR: RequestManager.OnActionFailed actionName=" + actionName + " ,message=" + message);
        if (OnRequestFailed != null) {
            OnRequestFailed(actionName, message, args);
        }
    }

    void OnAPIActionComplete (string actionName, IAPIProxy apiProxy, string message, params object[] args)
    {
        // Every completed action stores its time under its own name, including actions not listed
        // in the interval table.
        Singleton<SaveAndLoadProxy>.Instance.SaveInt(actionName, Singleton<TimeManager>.Instance.RealTime);

        if (OnRequestCompleted != null) {
            OnRequestCompleted(actionName, message, args);
        }
    }

    /// <summary>
    /// Deletes only keys for the listed request names.
    /// </summary>
    void ClearRequestTimes() {
        foreach (KeyValuePair<string, int> entry in timeIntervalPerRequest) {
            Singleton<SaveAndLoadProxy>.Instance.Delete(entry.Key);
        }
    }
        
    public void SendRequest(string requestName, bool forced = false, params object[] args)
    {      
        // While disabled, requests are dropped silently, with no failure delegate raised.
        if (! gameSparksEnabled)
        {return;}

        // check if there is a connection
        if (!Singleton<SocialManager>.Instance.HasAuthentication ()) {
            return;
        }
        
        // check if the request name is in the list
        if (! timeIntervalPerRequest.ContainsKey(requestName)) {
            Debug.LogError ("Error: RequestManager has no interval defined for " + requestName);
            return;
        }

        if (! forced) 
        {
            // check if enough time has passed since the last request
            if (Singleton<SaveAndLoadProxy>.Instance.LoadInt(requestName) + timeIntervalPerRequest[requestName] > Singleton<TimeManager>.Instance.RealTime) {
                if(! GameManager.Instance.releaseBuild)
                {
                    Debug.Log ("RequestManager has blocked the request " + requestName + ", because the time interval did not expired yet");
                }
                return;
            }
        }

        Singleton<APIManager>.Instance.ReportAPIAction(requestName, args);
    }

    /// <summary>
    /// This method and the next two skip the authentication and interval checks and stop only when
    /// sending is disabled.
    /// </summary>
    public void SendAuthenticationRequest(string requestName, params object[] args)
    {      
        if (! gameSparksEnabled)
        {return;}

        Singleton<APIManager>.Instance.ReportAPIAction(requestName, args);
    }

    public void SendAccountDetailsRequest(string requestName, params object[] args)
    {      
        if (! gameSparksEnabled)
        {return;}

        Singleton<APIManager>.Instance.ReportAPIAction(requestName, args);
    }

    public void SendDeletePlayerRequest(string requestName, params object[] args)
    {      
        if (! gameSparksEnabled)
        {return;}

        Singleton<APIManager>.Instance.ReportAPIAction(requestName, args);
    }

    void GetDataFromVersion(GameSparksInfo gameSparksInfo)
    {
        // Entries are applied in list order, so the last entry that is "default" or the build
        // version wins; a build entry listed before a default entry is overwritten by it.
        for (int i = 0; i < gameSparksInfo.versions.Count; i++)
        {
            if(gameSparksInfo.versions[i].version == "default")
            {
                gameSparksEnabled = gameSparksInfo.versions[i].gameSparksEnabled;
                intervalPerRequest = gameSparksInfo.versions[i].intervalPerRequest;
            }

            if(gameSparksInfo.versions[i].version == GameManager.Instance.BuildVersion)
            {
                gameSparksEnabled = gameSparksInfo.versions[i].gameSparksEnabled;
                intervalPerRequest = gameSparksInfo.versions[i].intervalPerRequest;
            }
        }

        foreach (KeyValuePair<string, int> entry in timeIntervalPerRequest) 
        {
            requestStringList.Add(entry.Key);
        }

        for (int i = 0; i < requestStringList.Count; i++)
        {
            // Every request, including those with a 1-second interval, gets the single chosen
            // interval.
            timeIntervalPerRequest[requestStringList[i]] = intervalPerRequest;
        }
    }
}
