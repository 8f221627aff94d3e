using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sends the game's actions to its server (the "ln..." and "pushMessageInit" ones to the phone) and
/// answers each one frame later through OnAPIActionComplete or OnAPIActionFail, in the order sent.
/// The server knows the player by SystemInfo.deviceUniqueIdentifier.
/// </summary>
public class APIManager : Singleton<APIManager>, IAPIProxy
{
	public delegate void APIActionDelegate(string actionName, IAPIProxy apiProxy, string message, params object[] args);
	public static APIActionDelegate OnAPIActionComplete;
	public static APIActionDelegate OnAPIActionFail;

	public void ReportAPIAction(string actionName, params object[] args)
	{
		StartCoroutine(Answer(actionName, args ?? new object[0]));
	}

	private IEnumerator Answer(string actionName, object[] args)
	{
		yield return null;

		bool completed = true;
		string message = null;
		object[] reply = new object[0];
		switch (actionName)
		{
		case "pushMessageInit":
			reply = new object[] { Notifications.Phone.PushToken };
			break;
		case "lnScheduleNotification":
			LocalNotificationData data = (LocalNotificationData)args[0];
			Notifications.Phone.Schedule(data.type.ToString(), data.title, data.message, data.notifyTime);
			break;
		case "lnClearNotification":
			Notifications.Phone.Clear(((LocalNotificationData)args[0]).type.ToString());
			break;
		case "lnClearAllNotification":
			Notifications.Phone.ClearAll();
			break;
		default:
			completed = GameServer.Server.Call(SystemInfo.deviceUniqueIdentifier, actionName, args, out message, out reply);
			break;
		}

		if (!completed)
		{
			if (OnAPIActionFail != null)
				OnAPIActionFail(actionName, this, message, reply);
			yield break;
		}
		if (OnAPIActionComplete != null)
			OnAPIActionComplete(actionName, this, message, reply);

		// Answers that the referral flow takes by call rather than by listening.
		if (actionName == "referFriendCheckInviteUsedAlready")
		{
			if ((bool)reply[0])
				Singleton<ReferralManager>.Instance.InstallCodeAlreadyUsed();
			else
				Singleton<ReferralManager>.Instance.InstallCodeNotUsedBefore((string)args[0]);
		}
		else if (actionName == "initDB" && ((List<string>)reply[0]).Count > 0)
		{
			Singleton<ReferralManager>.Instance.OnReferralCodeUsed((List<string>)reply[0]);
		}
	}
}
