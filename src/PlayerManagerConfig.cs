/*
 * Inspector-configured list of bot names, avatars and selectable flags. GetPlayerList turns each
 * entry into a PlayerInfo with the next consecutive id after the user's and a randomly chosen play
 * style.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class PlayerManagerConfig : MonoBehaviour
{
	public List<BotNameAvatar> bots;

		
    private System.Random _random = new System.Random();
	
    PlayerTypes[] _playerTypes = new[]
    {
        PlayerTypes.loose_a,
        PlayerTypes.loose_p,
        PlayerTypes.thight_a,
        PlayerTypes.thight_p
    };

    /// <summary>
    /// Fisher–Yates shuffle in place: each position swaps with a random index at or after it. For
    /// example, with n=4 and i=1, r falls between 1 and 3.
    /// </summary>
    void Shuffle<T>(T[] array)
    {
        int n = array.Length;
        
        for (int i = 0; i < n; i++)
        {
            int r = i + (int)(_random.NextDouble() * (n - i));
            T t = array[r];
            array[r] = array[i];
            array[i] = t;
        }
    }

    
    public List<PlayerInfo> GetPlayerList(int userPlayerId)
    {
        var playerInfoList = new List<PlayerInfo>();
        // For example, user id 0 with three bots gives ids 1, 2 and 3, in inspector order.
        int playerId = userPlayerId;
		
		for (int i = 0; i < bots.Count; i++)
		{
			playerId++;
			playerInfoList.Add(new PlayerInfo
			{
				PlayerId = playerId,
				Name = bots[i].name,
				PlayerType = GetRandomPlayerType(),
				avatar = bots[i].avatar,
				selectable = bots[i].selectable
			});
		}

		return playerInfoList;
    }

    PlayerTypes GetRandomPlayerType()
    {
        // Picks one of the four styles with equal chance; the maximum is excluded.
        int result = Random.Range(0, _playerTypes.Length);
        return _playerTypes[result];
    }

}
