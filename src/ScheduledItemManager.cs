/*
 * Once the game has left the start scene and the intro animation is done, scans every remote
 * setting key that contains SCHEDULED_. It parses each item's start and end dates and raises
 * OnScheduledItemFound for the items whose window contains the current local time. Listeners
 * receive the type, the raw JSON and the end date, and each picks the types it handles.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ScheduledItem
{
    public string type;
    public string startTime;
    public string endTime;
    public object item; // UNUSED FOR NOW!
}

public class ScheduledItemManager : Singleton<ScheduledItemManager>
{
    public delegate void ScheduledItemFoundDelegate(string type, string jsonString, System.DateTime endTime);
    public static ScheduledItemFoundDelegate OnScheduledItemFound;
    
    /// <summary>
    /// These fields hold the dates of the item being scanned. IsItemActive reads these fields
    /// rather than its argument, so it must run right after both dates are parsed for the same
    /// item.
    /// </summary>
    string startDateScheduledItemString;
    System.DateTime startDateScheduledItem;

    string endDateScheduledItemString;
    System.DateTime endDateScheduledItem;



    void Start()
    {
        SceneManager.sceneLoaded += SceneManager_sceneLoaded;
    }

    private void SceneManager_sceneLoaded(Scene arg0, LoadSceneMode arg1) {
        // Scans only on the scene load that directly follows the start scene.
        if(SceneLoader.Instance.PreviousSceneName != SceneNames.START_SCENE) {
            return;
        }

        if(!ClusterAnimationManager.IsIntroAnimationDone) {
            return;
        }
        string[] keys = RemoteSettings.GetKeys();
        foreach(string key in keys) {
            if(key.Contains("SCHEDULED_")) { // Check if it is a Scheduled Item
                string json = RemoteSettings.GetString(key);
                if(!string.IsNullOrEmpty(json)) {
					ScheduledItem item  = JsonUtility.FromJson<ScheduledItem>(json);
                    
                    startDateScheduledItemString = item.startTime;
                    endDateScheduledItemString = item.endTime;

                    // Parsing uses the current culture's date formats.
                    if(System.DateTime.TryParse(startDateScheduledItemString, out startDateScheduledItem))
                    {
                        startDateScheduledItem = System.DateTime.Parse(startDateScheduledItemString);
                    }
					else
					{
						Debug.LogError("Could not parse startDateScheduledItem '" + startDateScheduledItemString + "'");
					}

                    if(System.DateTime.TryParse(endDateScheduledItemString, out endDateScheduledItem))
                    {
                        endDateScheduledItem = System.DateTime.Parse(endDateScheduledItemString);
                    }
					else
					{
						Debug.LogError("Could not parse endDateScheduledItem '" + endDateScheduledItemString + "'");
					}

                    if (OnScheduledItemFound != null && IsItemActive(item))
                        OnScheduledItemFound(item.type, json, endDateScheduledItem);
                }
            }
        }
    }

    bool IsItemActive(ScheduledItem scheduledItem)
    {
        // The start is inclusive and the end exclusive, and both are compared with local time.
        if (System.DateTime.Now >= startDateScheduledItem && System.DateTime.Now < endDateScheduledItem)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
}
