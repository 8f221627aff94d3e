using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A tip the buddy gave; messageKey is its text's language key.
/// </summary>
[Serializable]
public class BuddyTip
{
	public int id;
	public string messageKey;
	public bool shownInMenu;
}

[Serializable]
public class BuddyTipsSaveData
{
	public List<BuddyTip> tips = new List<BuddyTip>();
}

/// <summary>
/// The user's buddy: a player who may join the user's tables, and who gives the next of the tips
/// TIP_1 to TIP_11 after each match played. The tips given are saved.
/// </summary>
public class BuddyManager : Singleton<BuddyManager>
{
	private const string SAVE_KEY = "BuddyTips";
	private const int TIP_COUNT = 11;

	public NotoriousPlayer buddy;

	private BuddyTipsSaveData _saveData;

	void Awake()
	{
		buddy = new NotoriousPlayer
		{
			playerName = "Buddy",
			level = 15,
			PlayerType = PlayerTypes.loose_p,
			notoriousListPosition = 10,
			percentagePerCluster = new[] { 30, 25, 20, 15, 10, 5 },
			avatar = Resources.Load<Sprite>("Avatars/buddy")
		};
		_saveData = JsonUtility.FromJson<BuddyTipsSaveData>(SaveAndLoadProxy.Instance.Load(SAVE_KEY)) ?? new BuddyTipsSaveData();
		MatchManager.OnMatchPlayed += OnMatchPlayed;
	}

	void OnDestroy()
	{
		MatchManager.OnMatchPlayed -= OnMatchPlayed;
	}

	private void OnMatchPlayed(object sender, MatchResultEventArgs e)
	{
		int id = _saveData.tips.Count + 1;
		if (id > TIP_COUNT)
			return;

		_saveData.tips.Add(new BuddyTip { id = id, messageKey = "TIP_" + id });
		Save();
	}

	/// <summary>
	/// The tips given so far, oldest first, as they stand; from now on they count as shown in the
	/// menu.
	/// </summary>
	public List<BuddyTip> GetShownTips()
	{
		List<BuddyTip> tips = _saveData.tips.ConvertAll(t => new BuddyTip { id = t.id, messageKey = t.messageKey, shownInMenu = t.shownInMenu });
		_saveData.tips.ForEach(t => t.shownInMenu = true);
		Save();
		return tips;
	}

	private void Save()
	{
		SaveAndLoadProxy.Instance.Save(SAVE_KEY, JsonUtility.ToJson(_saveData));
	}
}
