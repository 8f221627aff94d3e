/*
 * Scene-persistent singleton holding the human user's info and the bot roster. Awake keeps only
 * the first instance, initialises the user and builds bots from PlayerManagerConfig with ids after
 * the user's. Avatar lookups search the user, the buddy, notorious players (id 1000 plus list
 * position) and bots, falling back to a random bot avatar. GetAllPlayersForMatch assembles the
 * players for a spot. The User* setters write through to UserInfo, then raise OnUserInfoChanged
 * and a GameEvents notification.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Random = UnityEngine.Random;

[RequireComponent(typeof (PlayerManagerConfig))]
public class PlayerManager : MonoBehaviour
{
	public delegate void UserInfoChangedDelegate(UserInfo userInfo);
	/// <summary>
	/// Static, so subscribers survive scene loads. Init, Reset and every User* setter raise it with
	/// the same UserInfo object.
	/// </summary>
	public static UserInfoChangedDelegate OnUserInfoChanged;
	
	public static string FACEBOOK_AVATAR_NAME = "facebookAvatar";

	private PlayerManagerConfig _playerConfig;
	public UserInfo _userInfo;
	public List<PlayerInfo> _playerInfoList;
	public Sprite FacebookAvatar;

	private bool _userIsUpdated;

	private static PlayerManager _instance;

	public static PlayerManager Instance
	{
		get { return _instance; }
	}
	
	// Use this for initialization
	void Awake()
	{
		// Any later copy destroys its own GameObject, so only the first instance holds the
		// sceneLoaded listener.
		if (_instance == null)
		{
			// Must be set before Init, because Init's avatar loop goes through Instance.
			_instance = this;
			Init();
			HandleListeners(true);
			DontDestroyOnLoad(gameObject);
		}
		else
		{
			Destroy(gameObject);
		}
	}

	private void Init()
	{
		_userInfo.Init();

		_playerConfig = GetComponent<PlayerManagerConfig>();
		// Bots get ids counting up from the user's id plus one.
		_playerInfoList = _playerConfig.GetPlayerList(_userInfo.PlayerId);
		if(OnUserInfoChanged != null)
			OnUserInfoChanged(_userInfo);

		
		string avName = UserInfo.AvatarName;
		
		// A Facebook avatar name is not searched among the bots. When no bot sprite matches, the
		// user's avatar stays as serialized.
		if (avName != FACEBOOK_AVATAR_NAME)
		{
			foreach (PlayerInfo playerInfo in Instance.PlayerInfoList)
			{
				if (playerInfo.avatar.name == avName)
				{
					UserAvatar = playerInfo.avatar;
					break;
				}
			}
		}
	}

	public void SetDefaultAvatar()
	{
		foreach (PlayerInfo playerInfo in Instance.PlayerInfoList)
		{
			// Setting through UserAvatar also saves the name and raises both notifications. When
			// no sprite has this name, nothing changes.
			if (playerInfo.avatar.name == "avatar_player")
			{
				UserAvatar = playerInfo.avatar;
				break;
			}
		}
	}

	void OnDestroy()
	{
		HandleListeners(false);
	}

	private void HandleListeners(bool add)
	{
		if(add)
		{
			SceneManager.sceneLoaded += OnSceneLoaded;
		}
		else
		{
			SceneManager.sceneLoaded -= OnSceneLoaded;
		}
	}

	private void OnSceneLoaded(Scene arg0, LoadSceneMode arg1)
	{
		// A missing flag reads as -1, so the check runs only after the intro flag has been stored
		// as 1.
		if (SaveAndLoadProxy.Instance.LoadInt("IntroAnimationDone", -1) == 1)
			CheckForShowAvatarInfo();
	}

	private void CheckForShowAvatarInfo()
	{
		// The version is stored only when the dialog is actually shown. Until then, the check
		// repeats on every scene load, and the dialog appears at most once per application
		// version.
		if(SaveAndLoadProxy.Instance.HasKey("APPLICATION_VERSION") &&
		   Application.version == SaveAndLoadProxy.Instance.Load("APPLICATION_VERSION"))
			return;

		if (SceneManager.GetActiveScene().name == SceneNames.WORLD_SCENE && UserInfo.AvatarName == "avatar_player")
		{
			MenuManager.Instance.Show<DecisionMenu>(DecisionMenuType.NEW_AVATARS_INFO);
			SaveAndLoadProxy.Instance.Save("APPLICATION_VERSION", Application.version);
		}
	}

	// Update is called once per frame
	void Update()
	{

	}

	public bool IsUser(int id)
	{
		return id == UserInfo.PlayerId;
	}

	private UserInfo GetUserInfo()
	{
		return _userInfo;
	}

	public List<PlayerInfo> PlayerInfoList
	{
		get { return _playerInfoList; }
		set { _playerInfoList = value; }
	}

	public Sprite GetRandomAvatar()
	{
		// Integer Random.Range excludes the maximum, so the index runs from 0 to Count-1.
		return _playerInfoList[Random.Range(0, _playerInfoList.Count)].avatar;
	}

	/// <summary>
	/// Search order is the user, the buddy, notorious players, then bots, with a random bot avatar
	/// as the fallback. For example, notorious list position 3 is matched by id 1003.
	/// </summary>
	public Sprite GetAvatar(int playerId)
	{		
		if(playerId == _userInfo.PlayerId)
			return _userInfo.avatar;

		if (BuddyManager.Instance != null && playerId == BuddyManager.Instance.buddy.notoriousListPosition + 1000)
			return BuddyManager.Instance.buddy.avatar;
		
		List<NotoriousPlayer> notorious = NotoriousList.Instance.GetList();
		for (int i = 0; i < notorious.Count; i++)
		{
			if(notorious[i].notoriousListPosition + 1000 == playerId)
				return notorious[i].avatar;
		}
		
		for(int i = 0; i < _playerInfoList.Count; i++)
		{
			if(_playerInfoList[i].PlayerId == playerId)
				return _playerInfoList[i].avatar;
		}
		return _playerInfoList[Random.Range(0, _playerInfoList.Count)].avatar;
	}
	
	/// <summary>
	/// Matches by display name; the user is not checked, and a miss returns a random bot avatar.
	/// </summary>
	public Sprite GetAvatarByName(string playerName)
	{
		if(BuddyManager.Instance != null && playerName == BuddyManager.Instance.buddy.playerName)
			return BuddyManager.Instance.buddy.avatar;
		
		List<NotoriousPlayer> notorious = NotoriousList.Instance.GetList();
		for (int i = 0; i < notorious.Count; i++)
		{
			if(notorious[i].playerName == playerName)
				return notorious[i].avatar;
		}

		for(int i = 0; i < _playerInfoList.Count; i++)
		{
			if(_playerInfoList[i].Name == playerName)
				return _playerInfoList[i].avatar;
		}

		return _playerInfoList[Random.Range(0, _playerInfoList.Count)].avatar;
	}
	
	public Sprite GetAvatarByAvatarName(string avatarName)
	{
		foreach (PlayerInfo playerInfo in Instance.PlayerInfoList)
		{
			if (playerInfo.avatar.name == avatarName)
			{
				return playerInfo.avatar;
			}
		}
		

		return _playerInfoList[Random.Range(0, _playerInfoList.Count)].avatar;
	}
	
	public List<PokerPlayerInfo> GetAllPlayersForMatch(Spot spot)
	{
		List<PokerPlayerInfo> pokerPlayerInfos = new List<PokerPlayerInfo>();

		PokerPlayerInfo userPlayer = new PokerPlayerInfo(UserInfo);
		pokerPlayerInfos.Add(userPlayer);

		if (spot.spotType == SpotType.NotoriousSpot)
		{
			// A notorious spot seats only the user and that one player, with no shuffle, so the
			// user stays first.
			AddNotoriousPlayer(NotoriousList.Instance.GetPlayer(spot.spotId), pokerPlayerInfos);
		}
		else if (spot.spotType == SpotType.DailyChallengeSpot)
		{
			List<PlayerInfo> playerList = new List<PlayerInfo>(_playerInfoList);
			playerList.Shuffle();
			// Takes the first two bots of a shuffled copy and skips any wearing the user's avatar,
			// so fewer than two can be added. All are level 20.
			for (int i = 0; i < 2; i++)
			{
				if (playerList[i].avatar != Instance.UserAvatar)
				{
					PokerPlayerInfo playerInfo = new PokerPlayerInfo(playerList[i]);
					playerInfo.Level = 20;
					pokerPlayerInfos.Add(playerInfo);
				}
			}
			pokerPlayerInfos.Shuffle();
		}
		else
		{
			TryAddingNotoriousPlayers(pokerPlayerInfos);

			List<PlayerItem> playerFriendsList = FriendManager.Instance.GetPlayerFriendsList;
			List<PlayerItem> madeFriendsOnThisSpot = new List<PlayerItem>();

			for (int i = 0; i < playerFriendsList.Count; i++)
			{
				if (spot.spotId == playerFriendsList[i].scriptData.playerData.LastPlayedMatch)
				{
					madeFriendsOnThisSpot.Add(playerFriendsList[i]);
				}
			}

			// For example, 6 seats with the user and one notorious player already added leaves 4
			// bot seats.
			int numberOfPlayers = spot.matchInfo.players - pokerPlayerInfos.Count;
			var clonedPlayerList = new List<PlayerInfo>();
			// Clones are used so that friend names and avatars written below leave the shared
			// roster unchanged.
			foreach (var playerInfo in _playerInfoList)
			{
				clonedPlayerList.Add(playerInfo.Clone());
			}
			clonedPlayerList.Shuffle();
			for (int i = 0; i < numberOfPlayers; i++)
			{
				// A bot wearing the user's avatar is skipped, and numberOfPlayers grows so the
				// loop looks one bot further.
				if (clonedPlayerList[i].avatar != Instance.UserAvatar)
				{
					if (madeFriendsOnThisSpot.Count > 0)
					{
						// Friends whose last match was this spot take over bot seats, one per
						// seat, starting from the end of their list.
						clonedPlayerList[i].avatar = madeFriendsOnThisSpot[madeFriendsOnThisSpot.Count - 1].facebookAvatar;
						clonedPlayerList[i].Name = madeFriendsOnThisSpot[madeFriendsOnThisSpot.Count - 1].displayName;
						madeFriendsOnThisSpot.RemoveAt(madeFriendsOnThisSpot.Count - 1);
					}
					
					PokerPlayerInfo playerInfo = new PokerPlayerInfo(clonedPlayerList[i]);
					// The maximum is excluded, so cluster 2 gives a level from 14 to 39.
					playerInfo.Level = Random.Range(10 + (int) spot.clusterId * 2, 20 + 10 * (int) spot.clusterId);
					pokerPlayerInfos.Add(playerInfo);
				}
				else
				{
					numberOfPlayers++;
				}
			}

			pokerPlayerInfos.Shuffle();
		}

		return pokerPlayerInfos;
	}

	private void TryAddingNotoriousPlayers(List<PokerPlayerInfo> playerList)
	{
		// Spot cluster ids start at 1 and the percentage arrays at 0. This reads MatchManager's
		// current spot, not the spot passed to GetAllPlayersForMatch.
		int clusterId = (int) Singleton<MatchManager>.Instance.CurrentSpot.clusterId - 1;

		if (Singleton<MatchManager>.Instance.CurrentSpot.spotId != "MIAMI" &&
		    Singleton<MatchManager>.Instance.CurrentSpot.spotId != "DALLAS")
		{
			// The roll is 0 to 99 and succeeds when it is at most the percentage, so 10 gives an
			// 11 in 100 chance; 0 is excluded by the check. MIAMI and DALLAS skip this loop, but
			// the buddy is still rolled.
			for (int i = 0; i < 10; i++) // test for all 10 notorious players if they should play
			{
				NotoriousPlayer notorious = NotoriousList.Instance.GetPlayer(i);
				int percentageForCluster = notorious.percentagePerCluster[clusterId];

				if (notorious.percentagePerCluster[clusterId] > 0)
				{
					int percentage = UnityEngine.Random.Range(0, 100);
					if (percentage <= percentageForCluster)
					{
						AddNotoriousPlayer(notorious, playerList);
					}
				}
			}
		}

		if (BuddyManager.Instance == null)
			return;

		NotoriousPlayer buddy = BuddyManager.Instance.buddy;
		int buddyPercentage = buddy.percentagePerCluster[clusterId];

		if (buddy.percentagePerCluster[clusterId] > 0)
		{
			int percentage = UnityEngine.Random.Range(0, 100);
			if (percentage <= buddyPercentage)
			{
				AddNotoriousPlayer(buddy, playerList);
			}
		}
	}

	public long UserChips
	{
		get { return _userInfo.TotalChips; }

		set
		{
			long prevChips = _userInfo.TotalChips;
			_userInfo.TotalChips = value;
			// The negative value is saved first, then overwritten with 0, so listeners and
			// GameEvents see the clamped value.
			if (_userInfo.TotalChips < 0)
			{
				Debug.LogError("PlayerManager; Setting chips to negative value! _userInfo.TotalChips:" + _userInfo.TotalChips);
				_userInfo.TotalChips = 0;
			}

			if (OnUserInfoChanged != null)
				OnUserInfoChanged(_userInfo);

			GameEvents.UserChipsChanged(prevChips, _userInfo.TotalChips);
		}
	}
	
	public int UserTickets
	{
		get { return _userInfo.TotalTickets; }		
		set
		{
			int prevTickets = _userInfo.TotalTickets;
			_userInfo.TotalTickets = value;
			
			if(OnUserInfoChanged != null)
				OnUserInfoChanged(_userInfo);
			
			GameEvents.UserTicketsChanged(prevTickets, _userInfo.TotalTickets);
		}
	}

	public float UserReputation
	{
		get { return _userInfo.Reputation; }
		set
		{
			float prevRep = _userInfo.Reputation;
			_userInfo.Reputation = value;

			if (OnUserInfoChanged != null)
				OnUserInfoChanged(_userInfo);

			GameEvents.UserReputationChanged(prevRep, _userInfo.Reputation);
		}
	}

	public Sprite UserAvatar
	{
		get { return UserInfo.avatar; }
		set
		{
			UserInfo.avatar = value;

			if (OnUserInfoChanged != null)
				OnUserInfoChanged(_userInfo);
			
			// The name is saved after OnUserInfoChanged runs, so listeners reading AvatarName at
			// that moment still see the old name.
			UserInfo.AvatarName = value.name;
			
			GameEvents.UserAvatarChanged(value);
		}
	}

	public UserInfo UserInfo
	{
		get { return _userInfo; }
	}

	private void AddNotoriousPlayer(NotoriousPlayer player, List<PokerPlayerInfo> playerList)
	{
		PokerPlayerInfo notoriousPlayer = new PokerPlayerInfo();
		// Uses the same 1000-plus-position id that GetAvatar decodes. No avatar is set here; it is
		// looked up by id later.
		notoriousPlayer.PlayerId = 1000 + player.notoriousListPosition;
		notoriousPlayer.Name = player.playerName;
		notoriousPlayer.Level = player.level;
		notoriousPlayer.PlayerType = player.PlayerType;
		playerList.Add(notoriousPlayer);
	}
	
	public List<BlackjackPlayerInfo> GetBlackjackPlayers()
	{
		List<BlackjackPlayerInfo> playerList = new List<BlackjackPlayerInfo>();
		playerList.Add(new BlackjackPlayerInfo(_userInfo));
		return playerList;
	}

	/// <summary>
	/// Restores the start values in storage, then notifies listeners.
	/// </summary>
	public void Reset()
	{
		_userInfo.Reset();

		if (OnUserInfoChanged != null)
			OnUserInfoChanged(_userInfo);
	}
	
	public void Save()
	{
	}
}

[Serializable]
public class BotNameAvatar
{
	public string name;
	public Sprite avatar;
	public bool selectable;
}
