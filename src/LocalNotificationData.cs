using System;
using System.Collections.Generic;

/// <summary>
/// One local notification: fired at notifyTime (TimeManager.RealTime seconds) while active.
/// </summary>
[Serializable]
public class LocalNotificationData
{
	public LocalNotificationType type;
	public bool active;
	public string title;
	public string message;
	public int notifyTime;
}

[Serializable]
public class LocalNotificationSaveData
{
	public List<LocalNotificationData> notificationList = new List<LocalNotificationData>();
}

public enum LocalNotificationType
{
	GET_USER_BACK_1,
	GET_USER_BACK_2,
	GET_USER_BACK_3,
	GET_USER_BACK_4
}
