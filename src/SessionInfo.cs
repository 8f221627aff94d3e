/*
 * Counts sessions and time and keeps both in saved JSON under one key. Init loads the data and
 * subscribes to game activation and time ticks. Each tick adds one to the current and the total
 * session time and saves. Coming back after more than 1800 units inactive starts a new session,
 * resets the current time and notifies listeners.
 */
using System;
using UnityEngine;

public class SessionInfo : Singleton<SessionInfo>
{
	[Serializable]
	public class SessionData
	{
		public int sessionCount;

		public int sessionTime;

		public int sessionTimeTotal;
	}

	public delegate void SessionCountChanged(int sessionCount, int previousSessionTime);

	public static SessionCountChanged OnSessionCountChanged;

	private SessionData _sessionData;

	private const string SAVE_KEY = "SessionSaveData";

	public int SessionCount
	{
		get
		{
			return _sessionData.sessionCount;
		}
	}

	public int SessionTime
	{
		get
		{
			return _sessionData.sessionTime;
		}
	}

	public int SessionTimeTotal
	{
		get
		{
			return _sessionData.sessionTimeTotal;
		}
	}

	public void Init()
	{
		Load();
		GameEvents.OnGameActivated += OnGameActivated;
		TimeManager.OnTimeValueUpdated += OnTimeValueUpdated;
	}

	private void OnGameActivated(int durationInactive)
	{
		// Strictly greater: 1801 starts a new session, 1800 does not.
		if (durationInactive > 1800)
		{
			IncreaseSessionCount();
		}
	}

	private void OnTimeValueUpdated()
	{
		_sessionData.sessionTime++;
		_sessionData.sessionTimeTotal++;
		// Saves on every tick, so the stored counters trail the in-memory ones by at most the tick
		// in progress.
		Save();
	}

	private void IncreaseSessionCount()
	{
		// The old session time is kept before the reset so listeners get the length of the session
		// that just ended.
		int sessionTime = _sessionData.sessionTime;
		_sessionData.sessionCount++;
		_sessionData.sessionTime = 0;
		Save();
		if (OnSessionCountChanged != null)
		{
			OnSessionCountChanged(_sessionData.sessionCount, sessionTime);
		}
	}

	private void Load()
	{
		string text = Singleton<SaveAndLoadProxy>.Instance.Load(SAVE_KEY);
		if (string.IsNullOrEmpty(text))
		{
			_sessionData = new SessionData();
			Save();
		}
		else
		{
			// A non-empty stored string is parsed as is; only an empty or missing one creates and
			// saves defaults.
			_sessionData = JsonUtility.FromJson<SessionData>(text);
		}
	}

	private void Save()
	{
		Singleton<SaveAndLoadProxy>.Instance.Save(SAVE_KEY, JsonUtility.ToJson(_sessionData));
	}
}
