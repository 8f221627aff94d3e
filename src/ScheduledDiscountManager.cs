/*
 * Handles scheduled items of type discount. It turns the item's end date into a TimeManager time,
 * reads the discount details from the SCHEDULED_DISCOUNT remote setting and notifies listeners. At
 * most once per 12-hour cooldown it also downloads a banner image for the selected language and
 * opens the discount menu. The cooldown end is saved, and Init must load it before the first item
 * arrives, because the handler reads it.
 */
using UnityEngine;
using System.Collections;

public class DiscountItem
{
    public string id;
    public string imageUrl;
    public int percentage;
}

public class DiscountData
{
    /// <summary>
    /// The RealTime, in seconds, before which the banner is not shown again.
    /// </summary>
    public int cooldownEndTime;
}

public class ScheduledDiscountManager : Singleton<ScheduledDiscountManager>
{
    public static ScheduledDiscountActivatedDelegate OnScheduledDiscountActivated;

    const string SCHEDULED_DISCOUNT = "SCHEDULED_DISCOUNT";
    string discountID;
    string scheduledType = "discount";
    static Sprite discountSprite;
    string discountUrl;
    int discountPercentage;
    string language;
    /// <summary>
    /// The absolute end of the discount in RealTime seconds, not a duration.
    /// </summary>
    int discountActiveTimer;

    DiscountData _discountData;

    const int COOLDOWN_DURATION = 43200; // 12 HOURS
    const string SAVE_KEY_DISCOUNT = "DiscountData";

    public void Init()
    {
        Load();
    }
    void Start()
    {
        ScheduledItemManager.OnScheduledItemFound += OnScheduledItemFound;
    }
    void OnScheduledItemFound(string type, string jsonString, System.DateTime endTime)
    {
        if (type == scheduledType)
        {
            System.TimeSpan tempTime = endTime - System.DateTime.Now;
            int tempTimeSec = (int)tempTime.TotalSeconds;

            // The wall-clock gap is added to RealTime: a discount ending two hours from now, found
            // at RealTime 1000, stores 8200.
            discountActiveTimer = TimeManager.Instance.RealTime + tempTimeSec;

            language = string.Empty + LanguageManager.SelectedLanguage;
            // The passed JSON is replaced; the discount body comes from its own remote key.
            jsonString = RemoteSettings.GetString(SCHEDULED_DISCOUNT);

            DiscountItem item = JsonUtility.FromJson<DiscountItem>(jsonString);

            discountID = item.id;
            // With an imageUrl ending in a slash and the language English, this requests
            // english.png under that address.
            discountUrl = item.imageUrl + language.ToLower() + ".png";
            discountPercentage = item.percentage;

            // Listeners are told about every discount found, even while the banner is cooling
            // down.
            if (OnScheduledDiscountActivated != null)
                OnScheduledDiscountActivated(item);

            // A new DiscountData has a cooldown end of 0, so the first discount found shows the
            // banner.
            if (TimeManager.Instance.RealTime > _discountData.cooldownEndTime)
            {
                StartCoroutine(ShowImage(discountPercentage));
                StartCooldown();
            }
        }
    }
    public int GetDiscountPercentage
    {
        get
        {
            return discountPercentage;
        }
    }
    /// <summary>
    /// Returns remaining seconds, which go negative after the end: with 8200 stored and RealTime
    /// 1600 it returns 6600.
    /// </summary>
    public int GetDiscountActiveTimer
    {
        get
        {
            return discountActiveTimer - TimeManager.Instance.RealTime;
        }
    }

    IEnumerator ShowImage(int discountPercentage)
    {
        WWW www = new WWW(discountUrl);
        yield return www;

        // On a download error the menu still opens, just without an image.
        if (string.IsNullOrEmpty(www.error))
        {
            discountSprite = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), new Vector2(0, 0));
            MenuManager.Instance.Show<ScheduledDiscountMenu>(discountPercentage, discountSprite);
        }
        else
        {
            Debug.LogError("Could not load discount image " + discountUrl);
            MenuManager.Instance.Show<ScheduledDiscountMenu>(discountPercentage);
        }
        www.Dispose();
    }

    private void StartCooldown() {
        _discountData.cooldownEndTime = TimeManager.Instance.RealTime + COOLDOWN_DURATION;
        Save();
    }

    private void Load() {
        string json = SaveAndLoadProxy.Instance.Load(SAVE_KEY_DISCOUNT);
        if (string.IsNullOrEmpty(json)) {
            CreateNewDiscountData();
        } else {
            _discountData = JsonUtility.FromJson<DiscountData>(json);
            if (_discountData == null) {
                CreateNewDiscountData();
            }
        }
    }
    private void CreateNewDiscountData() {
        _discountData = new DiscountData();
    }
    private void Save() {
        string json = JsonUtility.ToJson(_discountData);
        SaveAndLoadProxy.Instance.Save(SAVE_KEY_DISCOUNT, json);
    }

    public delegate void ScheduledDiscountActivatedDelegate(DiscountItem discountItem);
}
