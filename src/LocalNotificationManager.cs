/*
 * Keeps one persisted record per notification type and turns schedule, unschedule and clear
 * requests into named APIManager actions. Init must run first, since every lookup reads the loaded
 * data. Scheduling marks a record active, stores its text and time, reports
 * "lnScheduleNotification" and saves. When the "lnClearAllNotification" action completes, every
 * record still active is scheduled again. After sign-in, a completed "pushMessageInit" action
 * passes its first argument on as a token with "registerPushToken".
 */
using System;
using UnityEngine;

public class LocalNotificationManager : Singleton<LocalNotificationManager>
{
	private const string SAVE_KEY = "PushNotificationSaveData";

	private LocalNotificationSaveData _data;

	private bool listenForToken;

	public void Init()
	{
		Load();
	}

	private void Start()
	{
		// Subscribed in Start, so these completions and sign-in events are only seen once the
		// component has started.
		APIManager.OnAPIActionComplete += OnAPIActionComplete;
		SocialManager.OnGSAuthenticated += OnGSAuthenticated;
	}

	public void GetNotificationToken()
	{
		UnityEngine.Debug.Log("PushNotificationManager; OnGSAuthenticated");
		Singleton<APIManager>.Instance.ReportAPIAction("pushMessageInit");
	}

	public void OnGSAuthenticated()
	{
		GetNotificationToken();
	}

	private void Update()
	{
	}

	private void OnAPIActionComplete(string actionName, IAPIProxy apiProxy, string message, object[] args)
	{
		switch (actionName)
		{
		case "lnClearAllNotification":
			ResendAllActiveNotifications();
			break;
		case "lnClearNotification":
			break;
		case "pushMessageInit":
			// The first argument of the completed action is cast to string and sent with the "FCM"
			// label, so the init action must supply a string there.
			Singleton<APIManager>.Instance.ReportAPIAction("registerPushToken", (string)args[0], "FCM");
			break;
		}
	}

	public void UnScheduleNotification(LocalNotificationType type)
	{
		// Lookup relies on TryToAddNewNotificationTypes having created a record for every enum
		// value during Load.
		LocalNotificationData pushNotificationData = GetPushNotificationData(type);
		pushNotificationData.active = false;
		ClearNotification(pushNotificationData);
		Save();
	}

	public void ScheduleLocalNotification(LocalNotificationType type, string title, string message, int notifyTime)
	{
		LocalNotificationData pushNotificationData = GetPushNotificationData(type);
		// An active record is first cleared through UnScheduleNotification, so an earlier request
		// for the same type is withdrawn before the new one is sent.
		if (pushNotificationData.active)
		{
			UnScheduleNotification(type);
		}
		pushNotificationData.active = true;
		pushNotificationData.title = title;
		pushNotificationData.message = message;
		pushNotificationData.notifyTime = notifyTime;
		ScheduleLocalNoticication(pushNotificationData);
		Save();
	}

	public bool IsNotificationActive(LocalNotificationType type)
	{
		return GetPushNotificationData(type).active;
	}

	private void ResendAllActiveNotifications()
	{
		// Walks the saved records in list order and resends only the ones flagged active; inactive
		// ones stay unscheduled.
		for (int i = 0; i < _data.notificationList.Count; i++)
		{
			if (_data.notificationList[i].active)
			{
				ScheduleLocalNoticication(_data.notificationList[i]);
			}
		}
	}

	private void ClearNotification(LocalNotificationData localNotificationData)
	{
		Singleton<APIManager>.Instance.ReportAPIAction("lnClearNotification", localNotificationData);
	}

	private void ClearAllLocalNotifications()
	{
		Singleton<APIManager>.Instance.ReportAPIAction("lnClearAllNotification", _data.notificationList);
	}

	private void ScheduleLocalNoticication(LocalNotificationData localNotificationData)
	{
		Singleton<APIManager>.Instance.ReportAPIAction("lnScheduleNotification", localNotificationData);
	}

	private LocalNotificationData GetPushNotificationData(LocalNotificationType type)
	{
		// Returns the first record whose type matches, or null when none does.
		return _data.notificationList.Find((LocalNotificationData p) => p.type == type);
	}

	private void Load()
	{
		string text = Singleton<SaveAndLoadProxy>.Instance.Load(SAVE_KEY);
		// A string of two characters or fewer, such as "{}", counts as no saved data, so a fresh
		// object is built and saved at once.
		if (string.IsNullOrEmpty(text) || text.Length <= 2)
		{
			_data = new LocalNotificationSaveData();
			TryToAddNewNotificationTypes();
			Save();
			return;
		}
		_data = JsonUtility.FromJson<LocalNotificationSaveData>(text);
		// If parsing yields null, a fresh object is used, and the missing types are still filled
		// in and saved below.
		if (_data == null)
		{
			_data = new LocalNotificationSaveData();
		}
		TryToAddNewNotificationTypes();
		Save();
	}

	private void TryToAddNewNotificationTypes()
	{
		// Each enum value gets a record if none exists yet, so types added to the enum later show
		// up without losing existing records.
		LocalNotificationType[] array = (LocalNotificationType[])Enum.GetValues(typeof(LocalNotificationType));
		for (int i = 0; i < array.Length; i++)
		{
			if (_data.notificationList.Find((LocalNotificationData x) => x.type == array[i]) == null)
			{
				LocalNotificationData localNotificationData = new LocalNotificationData();
				localNotificationData.type = array[i];
				// New records start inactive: nothing is scheduled for them until a schedule call.
				localNotificationData.active = false;
				_data.notificationList.Add(localNotificationData);
			}
		}
	}

	private void Save()
	{
		string json = JsonUtility.ToJson(_data);
		Singleton<SaveAndLoadProxy>.Instance.Save(SAVE_KEY, json);
	}
}
