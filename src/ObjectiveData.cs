using System;

/// <summary>
/// One objective: reach targetAmount of objectiveType within duration seconds from startTime for the reward.
/// Kept in ObjectivesSaveData, so field names are part of the save.
/// </summary>
[Serializable]
public class ObjectiveData
{
    public string id;
    public ObjectiveCountType countType;
    public ObjectiveType objectiveType;
    public ObjectiveGroup objectiveGroup;
    public string objectiveDesciptionKey;
    public int targetAmount;
    public int currentAmount;
    public ShopProductCurrencyType rewardType;
    public int rewardAmount;
    public int duration;
    /// <summary>TimeManager.RealTime when the objective was started.</summary>
    public int startTime;
}

public enum ObjectiveType
{
    WIN_TROPHIES,
    WIN_GOLDEN_TROPHIES,
    WIN_TROPHIES_IN_ROW,
    WIN_GOLDEN_TROPHIES_IN_ROW,
    POKERACTION_ALLIN,
    POKERACTION_BUST,
    BUY_STATUS_SYMBOL,
    HAND_THREE_OF_KIND,
    HAND_STRAIGHT,
    HAND_FLUSH,
    HAND_FULL_HOUSE,
    HAND_FOUR_OF_A_KIND,
    DEFEAT_THREE_OF_KIND,
    DEFEAT_STRAIGHT,
    DEFEAT_FLUSH,
    POKER_STATE_BIG_STACK_BULLY,
    POKER_STATE_ONFIRE,
    DEFEAT_WORLDTOP_PLAYERS,
    WIN_CHIPS
}

public enum ObjectiveGroup
{
    WIN_TROPHIES,
    POKERACTION,
    STATUS_SYMBOL,
    WIN_HAND,
    DEFEAT_HAND,
    POKER_STATE,
    WORLDTOP_PLAYERS,
    WIN_CHIPS
}

public enum ObjectiveCountType
{
    INCREMENTAL
}
