/*
 * Serializable description of a table player. It holds public identity and play-style fields,
 * while reputation, chips and tickets sit in private serialized fields behind virtual properties
 * that subclasses can redirect elsewhere. Clone and ToString both read those values through the
 * properties.
 */
using System;
using UnityEngine;

[Serializable]
public class PlayerInfo
{
    public bool IsHuman;
    public int PlayerId;
    public string Name;
    public PlayerTypes PlayerType;
    public int Level;
	public int matchesPlayed;
	public bool selectable;
	public Sprite avatar;
	[SerializeField]
	private float _reputation;
	[SerializeField]
	private long _totalChips;
	[SerializeField]
	private int _totalTickets;
	
	public override string ToString()
	{
		return string.Format("PlayerId:{0},Name:{1},Reputation:{2},TotalChips:{3}", PlayerId, Name, Reputation, TotalChips);
	}

    /// <summary>
    /// Reads through the virtual properties, so for a subclass the copy takes the overridden values
    /// but stores them in a plain PlayerInfo's own fields. The avatar Sprite reference is shared,
    /// not duplicated.
    /// </summary>
    public PlayerInfo Clone()
    {
	    PlayerInfo clone = new PlayerInfo();
		clone.IsHuman = IsHuman;
		clone.PlayerId = PlayerId;
		clone.Name = Name;
		clone.PlayerType = PlayerType;
		clone.Level = Level;
		clone.matchesPlayed = matchesPlayed;
		clone.selectable = selectable;
		clone.avatar = avatar;
		clone.Reputation = Reputation;
		clone.TotalChips = TotalChips;
		clone.TotalTickets = TotalTickets;
	    return clone;
    }

    public virtual float Reputation
	{
		get { return _reputation; }
		set
		{
			_reputation = value;
		}
	}
	
	public virtual long TotalChips {
		get
		{
			return _totalChips;
		}
		set
		{
			_totalChips = value;		
		}		
	}
	
	public virtual int TotalTickets {
		get { return _totalTickets; }		
		set
		{
			_totalTickets = value;
		}		
	}
}
