// Stands in for the phone's local notifications and its push token (the OS scheduler and the push service behind APIManager's "ln..." and "pushMessageInit" actions): it keeps what is scheduled, lists it and clears it.
using System;
using System.Collections.Generic;

namespace Notifications
{
	public static class Phone
	{
		/// <summary>A scheduled notification as the phone holds it.</summary>
		public class Scheduled
		{
			public string id;
			public string title;
			public string message;
			public int fireTime;
		}

		static readonly List<Scheduled> s_Scheduled = new List<Scheduled>();
		static string s_PushToken;

		static Phone()
		{
			UnityEngine.EngineLoop.AddResetHandler(() => { s_Scheduled.Clear(); s_PushToken = null; });
		}

		/// <summary>What is scheduled now, in the order it was scheduled.</summary>
		public static IReadOnlyList<Scheduled> List => s_Scheduled;

		/// <summary>Schedules a notification; one with the same id is replaced.</summary>
		public static void Schedule(string id, string title, string message, int fireTime)
		{
			Clear(id);
			s_Scheduled.Add(new Scheduled { id = id, title = title, message = message, fireTime = fireTime });
		}

		public static void Clear(string id)
		{
			s_Scheduled.RemoveAll(n => n.id == id);
		}

		public static void ClearAll()
		{
			s_Scheduled.Clear();
		}

		/// <summary>This phone's push token, made on first use and kept.</summary>
		public static string PushToken
		{
			get { return s_PushToken ?? (s_PushToken = Guid.NewGuid().ToString("N")); }
		}
	}
}
