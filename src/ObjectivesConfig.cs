/*
 * Defines the fixed catalogue of objective definitions as an in-code static list. Each entry pairs
 * an objective type with its group, a description key, a target amount, a chips reward and a
 * duration, and starts with currentAmount 0. Twelve types appear twice, and in every such pair the
 * larger target pays more and lasts at least as long. Ids are strings that skip numbers, so they
 * identify entries rather than list positions. ObjectiveProgressChecker raises 1 per event except
 * for WIN_CHIPS, which receives chip prizes; that is why those targets are 8000 and 20000 while
 * the others are single or double digits.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plain container whose only member is the static list; it holds no per-instance state.
/// </summary>
public class ObjectivesConfig {
    /// <summary>
    /// ObjectiveData is a reference type, since it is assigned null elsewhere, so code that takes
    /// an entry from this shared list and changes currentAmount changes the catalogue itself unless
    /// it copies the entry first. Description keys mostly equal the type name, but the
    /// big-stack-bully and on-fire entries use shorter keys, so a key must not be derived from the
    /// type name.
    /// </summary>
    public static List<ObjectiveData> objectDataList = new List<ObjectiveData>
    {
        // WIN_TROPHIES 
        new ObjectiveData { id = "1",  countType = ObjectiveCountType.INCREMENTAL,  objectiveType = ObjectiveType.WIN_TROPHIES,  objectiveGroup = ObjectiveGroup.WIN_TROPHIES,  objectiveDesciptionKey = "WIN_TROPHIES",  targetAmount = 3,   currentAmount = 0,  rewardType = ShopProductCurrencyType.CHIPS,      rewardAmount = 1000,      duration = 3600 },
        new ObjectiveData { id = "3",  countType = ObjectiveCountType.INCREMENTAL,  objectiveType = ObjectiveType.WIN_GOLDEN_TROPHIES,   objectiveGroup = ObjectiveGroup.WIN_TROPHIES,  objectiveDesciptionKey = "WIN_GOLDEN_TROPHIES",   targetAmount = 3,   currentAmount = 0,  rewardType = ShopProductCurrencyType.CHIPS,      rewardAmount = 2000,      duration = 14400 },

        // POKERACTION_AllIN
        new ObjectiveData { id = "5",  countType = ObjectiveCountType.INCREMENTAL,  objectiveType = ObjectiveType.POKERACTION_ALLIN,  objectiveGroup = ObjectiveGroup.POKERACTION,  objectiveDesciptionKey = "POKERACTION_ALLIN",  targetAmount = 30,  currentAmount = 0,  rewardType = ShopProductCurrencyType.CHIPS,      rewardAmount = 1000 ,     duration = 3600 },
        new ObjectiveData { id = "6",  countType = ObjectiveCountType.INCREMENTAL,  objectiveType = ObjectiveType.POKERACTION_ALLIN,  objectiveGroup = ObjectiveGroup.POKERACTION,  objectiveDesciptionKey = "POKERACTION_ALLIN",  targetAmount = 60,  currentAmount = 0,  rewardType = ShopProductCurrencyType.CHIPS,      rewardAmount = 3000 ,     duration = 7200 },

        // POKERACTION_BUST
        new ObjectiveData { id = "7",  countType = ObjectiveCountType.INCREMENTAL,  objectiveType = ObjectiveType.POKERACTION_BUST,  objectiveGroup = ObjectiveGroup.POKERACTION,  objectiveDesciptionKey = "POKERACTION_BUST",  targetAmount = 20,  currentAmount = 0,  rewardType = ShopProductCurrencyType.CHIPS,      rewardAmount = 1000 ,     duration = 3600 },
        new ObjectiveData { id = "8",  countType = ObjectiveCountType.INCREMENTAL,  objectiveType = ObjectiveType.POKERACTION_BUST,  objectiveGroup = ObjectiveGroup.POKERACTION,  objectiveDesciptionKey = "POKERACTION_BUST",  targetAmount = 80,  currentAmount = 0,  rewardType = ShopProductCurrencyType.CHIPS,      rewardAmount = 3000 ,     duration = 86400 },

        // BUY_STATUS_SYMBOL 
        new ObjectiveData { id = "9",  countType = ObjectiveCountType.INCREMENTAL,  objectiveType = ObjectiveType.BUY_STATUS_SYMBOL,  objectiveGroup = ObjectiveGroup.STATUS_SYMBOL,  objectiveDesciptionKey = "BUY_STATUS_SYMBOL",  targetAmount = 3,   currentAmount = 0,  rewardType = ShopProductCurrencyType.CHIPS,      rewardAmount = 1000 ,     duration = 3600 },
        new ObjectiveData { id = "10", countType = ObjectiveCountType.INCREMENTAL,  objectiveType = ObjectiveType.BUY_STATUS_SYMBOL,  objectiveGroup = ObjectiveGroup.STATUS_SYMBOL,  objectiveDesciptionKey = "BUY_STATUS_SYMBOL",  targetAmount = 4,   currentAmount = 0,  rewardType = ShopProductCurrencyType.CHIPS,      rewardAmount = 3000 ,     duration = 7200 },

        // HAND_THREE_OF_KIND
        new ObjectiveData { id = "11", countType = ObjectiveCountType.INCREMENTAL,  objectiveType = ObjectiveType.HAND_THREE_OF_KIND,  objectiveGroup = ObjectiveGroup.WIN_HAND,  objectiveDesciptionKey = "HAND_THREE_OF_KIND",  targetAmount = 4,   currentAmount = 0,  rewardType = ShopProductCurrencyType.CHIPS,      rewardAmount = 500 ,      duration = 3600 },
        new ObjectiveData { id = "12", countType = ObjectiveCountType.INCREMENTAL,  objectiveType = ObjectiveType.HAND_THREE_OF_KIND,  objectiveGroup = ObjectiveGroup.WIN_HAND,  objectiveDesciptionKey = "HAND_THREE_OF_KIND",  targetAmount = 10,  currentAmount = 0,  rewardType = ShopProductCurrencyType.CHIPS,      rewardAmount = 1000 ,     duration = 86400 },

        // HAND_STRAIGHT
        new ObjectiveData { id = "13", countType = ObjectiveCountType.INCREMENTAL,  objectiveType = ObjectiveType.HAND_STRAIGHT,  objectiveGroup = ObjectiveGroup.WIN_HAND,  objectiveDesciptionKey = "HAND_STRAIGHT",  targetAmount = 4,   currentAmount = 0,  rewardType = ShopProductCurrencyType.CHIPS,      rewardAmount = 500 ,      duration = 3600 },
        new ObjectiveData { id = "14", countType = ObjectiveCountType.INCREMENTAL,  objectiveType = ObjectiveType.HAND_STRAIGHT,  objectiveGroup = ObjectiveGroup.WIN_HAND,  objectiveDesciptionKey = "HAND_STRAIGHT",  targetAmount = 10,  currentAmount = 0,  rewardType = ShopProductCurrencyType.CHIPS,      rewardAmount = 1000 ,     duration = 86400 },

        // HAND_FLUSH
        new ObjectiveData { id = "15", countType = ObjectiveCountType.INCREMENTAL,  objectiveType = ObjectiveType.HAND_FLUSH,  objectiveGroup = ObjectiveGroup.WIN_HAND,  objectiveDesciptionKey = "HAND_FLUSH",  targetAmount = 2,   currentAmount = 0,  rewardType = ShopProductCurrencyType.CHIPS,      rewardAmount = 1000 ,     duration = 3600 },
        new ObjectiveData { id = "16", countType = ObjectiveCountType.INCREMENTAL,  objectiveType = ObjectiveType.HAND_FLUSH,  objectiveGroup = ObjectiveGroup.WIN_HAND,  objectiveDesciptionKey = "HAND_FLUSH",  targetAmount = 7,   currentAmount = 0,  rewardType = ShopProductCurrencyType.CHIPS,      rewardAmount = 2000 ,     duration = 86400 },

        // HAND_FULL_HOUSE
        new ObjectiveData { id = "17", countType = ObjectiveCountType.INCREMENTAL,  objectiveType = ObjectiveType.HAND_FULL_HOUSE,  objectiveGroup = ObjectiveGroup.WIN_HAND,  objectiveDesciptionKey = "HAND_FULL_HOUSE",  targetAmount = 2,   currentAmount = 0,  rewardType = ShopProductCurrencyType.CHIPS,      rewardAmount = 1000 ,     duration = 3600 },
        new ObjectiveData { id = "18", countType = ObjectiveCountType.INCREMENTAL,  objectiveType = ObjectiveType.HAND_FULL_HOUSE,  objectiveGroup = ObjectiveGroup.WIN_HAND,  objectiveDesciptionKey = "HAND_FULL_HOUSE",  targetAmount = 5,   currentAmount = 0,  rewardType = ShopProductCurrencyType.CHIPS,      rewardAmount = 2000 ,     duration = 86400 },

        // HAND_FOUR_OF_A_KIND
        new ObjectiveData { id = "19", countType = ObjectiveCountType.INCREMENTAL,  objectiveType = ObjectiveType.HAND_FOUR_OF_A_KIND,  objectiveGroup = ObjectiveGroup.WIN_HAND,  objectiveDesciptionKey = "HAND_FOUR_OF_A_KIND",  targetAmount = 2,   currentAmount = 0,  rewardType = ShopProductCurrencyType.CHIPS,      rewardAmount = 1000 ,     duration = 7200 },
        new ObjectiveData { id = "20", countType = ObjectiveCountType.INCREMENTAL,  objectiveType = ObjectiveType.HAND_FOUR_OF_A_KIND,  objectiveGroup = ObjectiveGroup.WIN_HAND,  objectiveDesciptionKey = "HAND_FOUR_OF_A_KIND",  targetAmount = 5,   currentAmount = 0,  rewardType = ShopProductCurrencyType.CHIPS,      rewardAmount = 2000 ,     duration = 86400 },

        // DEFEAT_THREE_OF_KIND
        new ObjectiveData { id = "25", countType = ObjectiveCountType.INCREMENTAL,  objectiveType = ObjectiveType.DEFEAT_THREE_OF_KIND,  objectiveGroup = ObjectiveGroup.DEFEAT_HAND,  objectiveDesciptionKey = "DEFEAT_THREE_OF_KIND",  targetAmount = 2,   currentAmount = 0,  rewardType = ShopProductCurrencyType.CHIPS,      rewardAmount = 500 ,      duration = 3600 },
        new ObjectiveData { id = "26", countType = ObjectiveCountType.INCREMENTAL,  objectiveType = ObjectiveType.DEFEAT_THREE_OF_KIND,  objectiveGroup = ObjectiveGroup.DEFEAT_HAND,  objectiveDesciptionKey = "DEFEAT_THREE_OF_KIND",  targetAmount = 5,   currentAmount = 0,  rewardType = ShopProductCurrencyType.CHIPS,      rewardAmount = 1000 ,     duration = 43200 },

        // DEFEAT_STRAIGHT
        new ObjectiveData { id = "27", countType = ObjectiveCountType.INCREMENTAL,  objectiveType = ObjectiveType.DEFEAT_STRAIGHT,  objectiveGroup = ObjectiveGroup.DEFEAT_HAND,  objectiveDesciptionKey = "DEFEAT_STRAIGHT",  targetAmount = 1,   currentAmount = 0,  rewardType = ShopProductCurrencyType.CHIPS,      rewardAmount = 1000 ,     duration = 3600 },
        new ObjectiveData { id = "28", countType = ObjectiveCountType.INCREMENTAL,  objectiveType = ObjectiveType.DEFEAT_STRAIGHT,  objectiveGroup = ObjectiveGroup.DEFEAT_HAND,  objectiveDesciptionKey = "DEFEAT_STRAIGHT",  targetAmount = 6,   currentAmount = 0,  rewardType = ShopProductCurrencyType.CHIPS,      rewardAmount = 2000 ,     duration = 86400 },

        // DEFEAT_FLUSH
        new ObjectiveData { id = "29", countType = ObjectiveCountType.INCREMENTAL,  objectiveType = ObjectiveType.DEFEAT_FLUSH,  objectiveGroup = ObjectiveGroup.DEFEAT_HAND,  objectiveDesciptionKey = "DEFEAT_FLUSH",  targetAmount = 2,   currentAmount = 0,  rewardType = ShopProductCurrencyType.CHIPS,      rewardAmount = 1000 ,     duration = 7200 },
        new ObjectiveData { id = "30", countType = ObjectiveCountType.INCREMENTAL,  objectiveType = ObjectiveType.DEFEAT_FLUSH,  objectiveGroup = ObjectiveGroup.DEFEAT_HAND,  objectiveDesciptionKey = "DEFEAT_FLUSH",  targetAmount = 5,   currentAmount = 0,  rewardType = ShopProductCurrencyType.CHIPS,      rewardAmount = 2000 ,     duration = 86400 },

        // POKER_STATE_BIG_STACK_BULLY
        new ObjectiveData { id = "31", countType = ObjectiveCountType.INCREMENTAL,  objectiveType = ObjectiveType.POKER_STATE_BIG_STACK_BULLY,  objectiveGroup = ObjectiveGroup.POKER_STATE,  objectiveDesciptionKey = "BIG_STACK_BULLY",  targetAmount = 8,   currentAmount = 0,  rewardType = ShopProductCurrencyType.CHIPS,      rewardAmount = 3000 ,     duration = 7200 },

        // POKER_STATE_ONFIRE
        new ObjectiveData { id = "33", countType = ObjectiveCountType.INCREMENTAL,  objectiveType = ObjectiveType.POKER_STATE_ONFIRE,  objectiveGroup = ObjectiveGroup.POKER_STATE,  objectiveDesciptionKey = "ONFIRE",  targetAmount = 6,   currentAmount = 0,  rewardType = ShopProductCurrencyType.CHIPS,      rewardAmount = 2000 ,     duration = 3600 },

        // WORLD TOP PLAYERS - NOTORIOUS SPOTS
        new ObjectiveData { id = "35", countType = ObjectiveCountType.INCREMENTAL,  objectiveType = ObjectiveType.DEFEAT_WORLDTOP_PLAYERS,  objectiveGroup = ObjectiveGroup.WORLDTOP_PLAYERS,  objectiveDesciptionKey = "DEFEAT_WORLDTOP_PLAYERS",  targetAmount = 2,   currentAmount = 0,  rewardType = ShopProductCurrencyType.CHIPS,      rewardAmount = 5000 ,     duration = 43200 },

        // WIN_CHIPS
        new ObjectiveData { id = "37", countType = ObjectiveCountType.INCREMENTAL,  objectiveType = ObjectiveType.WIN_CHIPS,  objectiveGroup = ObjectiveGroup.WIN_CHIPS,  objectiveDesciptionKey = "WIN_CHIPS",  targetAmount = 8000,    currentAmount = 0,  rewardType = ShopProductCurrencyType.CHIPS,      rewardAmount = 1000 ,     duration = 7200 },
        new ObjectiveData { id = "38", countType = ObjectiveCountType.INCREMENTAL,  objectiveType = ObjectiveType.WIN_CHIPS,  objectiveGroup = ObjectiveGroup.WIN_CHIPS,  objectiveDesciptionKey = "WIN_CHIPS",  targetAmount = 20000,   currentAmount = 0,  rewardType = ShopProductCurrencyType.CHIPS,      rewardAmount = 3000 ,     duration = 86400 },

    };
}
