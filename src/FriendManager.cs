using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A friend of the user, as the server's friend list gives it.
/// </summary>
[Serializable]
public class PlayerItem
{
	[Serializable]
	public class PlayerData
	{
		/// <summary>
		/// The spot id of the friend's last match.
		/// </summary>
		public string LastPlayedMatch;
	}

	[Serializable]
	public class ScriptData
	{
		public PlayerData playerData = new PlayerData();
	}

	public string displayName;
	/// <summary>
	/// The friend's picture as base64 PNG or JPG; empty without one.
	/// </summary>
	public string avatarString;
	public Sprite facebookAvatar;
	public ScriptData scriptData = new ScriptData();
}

/// <summary>
/// The user's friends.
/// </summary>
public class FriendManager : Singleton<FriendManager>
{
	private List<PlayerItem> _friends = new List<PlayerItem>();

	public List<PlayerItem> GetPlayerFriendsList
	{
		get { return _friends; }
	}
}
