using System;
using System.Collections.Generic;

public enum PlayerTypes {
    None,
    Player,
    Bot,
    loose_a, loose_p, thight_a, thight_p
}

public enum PokerAction {
    NONE,
    FLOP,
    FOLD,
    CHECK,
    CALL,
    BET,
    RAISE,
    ALLIN,
    SMALLBLIND,
    BIGBLIND,
    STRADDLE,
    WATCH
}

public enum HandValue {
    HIGH_CARD, PAIR, TWO_PAIR, THREE_OF_KIND, STRAIGHT, FLUSH, FULL_HOUSE, FOUR_OF_A_KIND, STRAIGHT_FLUSH, ROYAL_FLUSH
}

/// <summary>
/// Used to describe a player inside of a poker game
/// </summary>
[Serializable]
public class PokerPlayerInfo
{
    public int PlayerId;
    public long TotalChips;
    public string Name;
    public long Stack;
    public int SeatIndex;
    public PokerAction LastAction;
    public long LastBet;
    public long RoundBet;
    public long TotalBet;
    public PokerHandInfo LastHandResult;
    public int Level;
    public PlayerTypes PlayerType;
    public int LastRoundPlayed;
    public int RoundTimesRaised;
    public int TotalTimesRaised;
    public bool Folded;
    public bool AllIn;
    public bool BigStackBully;
    public bool LowOnChips;
    public float _onFire;
    public bool IsHuman;

    public HandValue HandValue;  //player equipped hand value
    public int Rank;  //rank player on table
    /// <summary>
    /// Clamps every assignment to the range 0 to 100, e.g. 130 stores 100 and -5 stores 0; writing
    /// _onFire directly skips the clamp.
    /// </summary>
    public float OnFire {
        get {
            return _onFire;
        }
        set {
            _onFire = value;
            if ( _onFire > 100 ) {
                _onFire = 100f;
            }
            else if ( _onFire < 0 ) {
                _onFire = 0;
            }
        }
    }

    /// <summary>
    /// The cards the player has
    /// </summary>
    public List<CardInfo> HandCards = new List<CardInfo>();

    /// <summary>
    /// The available actions of this player for the current stage of the game
    /// </summary>
    public List<PokerAction> AvailableActions = new List<PokerAction>();

    public PokerPlayerInfo(){ }
    /// <summary>
    /// Copies only identity and chip data; stack, bets and hand state keep their defaults.
    /// </summary>
    public PokerPlayerInfo(PlayerInfo playerInfo)
    {
        PlayerId = playerInfo.PlayerId;
        TotalChips = playerInfo.TotalChips;
        Name = playerInfo.Name;
        Level = playerInfo.Level;
        PlayerType = playerInfo.PlayerType;
        IsHuman = playerInfo.IsHuman;
    }

    /// <summary>
    /// Call to reset a players temporary values
    /// </summary>
    public void Reset() {
        TotalBet = 0;
        RoundBet = 0;
        LastBet = 0;
        LastAction = PokerAction.NONE;
        Folded = false;
        AllIn = false;
        // Clears the list in place, so any PokerHandInfo or other holder sharing this list sees it
        // emptied.
        HandCards.Clear();
        RoundTimesRaised = 0;
        TotalTimesRaised = 0;
    }

    public override string ToString()
    {
        return $"PlayerId:{PlayerId},Name:{Name},Stack:{Stack},IsHuman:{IsHuman}, LastAction:{LastAction}, LastBet:{LastBet}";
    }
}
