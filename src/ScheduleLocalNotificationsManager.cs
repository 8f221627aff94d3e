/*
 * Schedules four comeback notifications when the app pauses and cancels them all when it resumes,
 * through LocalNotificationManager. Each one gets a title and message from SetTitle and SetMessage
 * and a time of TimeManager RealTime plus its own offset. Message keys are drawn at random without
 * repeats from a list that is rebuilt on resume.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScheduleLocalNotificationsManager : Singleton<ScheduleLocalNotificationsManager>
{
	/// <summary>
	/// Once set by SetMessage, nothing in this class clears it, so the challenge message is used
	/// for at most one notification during the object's lifetime.
	/// </summary>
	private bool m_NotoriousMessageActivated;

	private List<string> m_LocalNotificationMessages = new List<string> { "GET_USER_BACK_NOTIFICATION_1", "GET_USER_BACK_NOTIFICATION_2", "GET_USER_BACK_NOTIFICATION_3", "GET_USER_BACK_NOTIFICATION_4" };

	/// <summary>
	/// Offsets added to RealTime, by index, for the first through fourth notification; they grow,
	/// so the notifications come later and later.
	/// </summary>
	private List<int> m_LocalNotificationTimers = new List<int> { 86400, 259200, 604800, 1209600 };

	private List<LocalNotificationData> localNotificationData = new List<LocalNotificationData>();

	private void Awake()
	{
	}

	private void OnApplicationPause(bool pause)
	{
		if (pause)
		{
			// Order matters: each call takes one message key from the list, and the four calls use
			// up all four keys when no challenge message is picked.
			ScheduleFirstLocalNotification();
			ScheduleSecondLocalNotification();
			ScheduleThirdLocalNotification();
			ScheduleFourthLocalNotification();
			return;
		}
		UnScheduleFirstLocalNotification();
		UnScheduleSecondLocalNotification();
		UnScheduleThirdLocalNotification();
		UnScheduleFourthLocalNotification();
		// The list is rebuilt because SetMessage removes each key it uses, so the next pause
		// starts again with all four.
		m_LocalNotificationMessages = new List<string>();
		m_LocalNotificationMessages.Add("GET_USER_BACK_NOTIFICATION_1");
		m_LocalNotificationMessages.Add("GET_USER_BACK_NOTIFICATION_2");
		m_LocalNotificationMessages.Add("GET_USER_BACK_NOTIFICATION_3");
		m_LocalNotificationMessages.Add("GET_USER_BACK_NOTIFICATION_4");
	}

	private void ScheduleFirstLocalNotification()
	{
		string title = SetTitle();
		string message = SetMessage();
		int notifyTime = Singleton<TimeManager>.Instance.RealTime + m_LocalNotificationTimers[0];
		Singleton<LocalNotificationManager>.Instance.ScheduleLocalNotification(LocalNotificationType.GET_USER_BACK_1, title, message, notifyTime);
	}

	private void ScheduleSecondLocalNotification()
	{
		string title = SetTitle();
		string message = SetMessage();
		int notifyTime = Singleton<TimeManager>.Instance.RealTime + m_LocalNotificationTimers[1];
		Singleton<LocalNotificationManager>.Instance.ScheduleLocalNotification(LocalNotificationType.GET_USER_BACK_2, title, message, notifyTime);
	}

	private void ScheduleThirdLocalNotification()
	{
		string title = SetTitle();
		string message = SetMessage();
		int notifyTime = Singleton<TimeManager>.Instance.RealTime + m_LocalNotificationTimers[2];
		Singleton<LocalNotificationManager>.Instance.ScheduleLocalNotification(LocalNotificationType.GET_USER_BACK_3, title, message, notifyTime);
	}

	private void ScheduleFourthLocalNotification()
	{
		string title = SetTitle();
		string message = SetMessage();
		int notifyTime = Singleton<TimeManager>.Instance.RealTime + m_LocalNotificationTimers[3];
		Singleton<LocalNotificationManager>.Instance.ScheduleLocalNotification(LocalNotificationType.GET_USER_BACK_4, title, message, notifyTime);
	}

	private void UnScheduleFirstLocalNotification()
	{
		Singleton<LocalNotificationManager>.Instance.UnScheduleNotification(LocalNotificationType.GET_USER_BACK_1);
	}

	private void UnScheduleSecondLocalNotification()
	{
		Singleton<LocalNotificationManager>.Instance.UnScheduleNotification(LocalNotificationType.GET_USER_BACK_2);
	}

	private void UnScheduleThirdLocalNotification()
	{
		Singleton<LocalNotificationManager>.Instance.UnScheduleNotification(LocalNotificationType.GET_USER_BACK_3);
	}

	private void UnScheduleFourthLocalNotification()
	{
		Singleton<LocalNotificationManager>.Instance.UnScheduleNotification(LocalNotificationType.GET_USER_BACK_4);
	}

	private string SetTitle()
	{
		// Title is computed before the message, so on the call where a challenge is picked the
		// flag is still false and the title is the name of the player above the user; later calls
		// get the "POKER_WORLD" text.
		if (WorldManager.Instance != null)
		{
			if (!m_NotoriousMessageActivated && NotoriousList.Instance.IsChallengeAvailable())
			{
				NotoriousPlayer playerAboveUser = NotoriousList.Instance.GetPlayerAboveUser();
				return playerAboveUser.playerName;
			}
			return LanguageManager.GetText("POKER_WORLD");
		}
		return LanguageManager.GetText("POKER_WORLD");
	}

	private string SetMessage()
	{
		// When a challenge is available, the first call returns the challenge message and sets the
		// flag; no key is removed from the list on that call.
		if (WorldManager.Instance != null && !m_NotoriousMessageActivated && NotoriousList.Instance.IsChallengeAvailable())
		{
			NotoriousPlayer playerAboveUser = NotoriousList.Instance.GetPlayerAboveUser();
			m_NotoriousMessageActivated = true;
			return NotoriousList.Instance.GetMessage(NotoriousList.NotoriousMessageType.CHALLENGE, playerAboveUser);
		}
		// Picks a random index, then removes that key so later calls in the same pause can't
		// repeat it; e.g. with four keys, index 2 leaves three for the next call.
		int index = Random.Range(0, m_LocalNotificationMessages.Count);
		string result = m_LocalNotificationMessages[index];
		m_LocalNotificationMessages.RemoveAt(index);
		return LanguageManager.GetText(result);
	}
}
