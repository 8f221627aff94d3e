using System.Collections.Generic;

/// <summary>
/// Holds back the game's in-game notifications while any lock is held (SceneLoader locks during a
/// scene change). A lock is a name; removing a name that holds no lock does nothing.
/// </summary>
public class NotificationManager : Singleton<NotificationManager>
{
	private readonly HashSet<string> _locks = new HashSet<string>();

	public bool IsLocked
	{
		get { return _locks.Count > 0; }
	}

	public void AddLock(string lockName)
	{
		_locks.Add(lockName);
	}

	public void RemoveLock(string lockName)
	{
		_locks.Remove(lockName);
	}
}
