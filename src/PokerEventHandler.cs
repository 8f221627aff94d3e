/*
 * Static event hub for a poker room: each public static Action field is a delegate that other code
 * subscribes to, and each wrapper method raises its matching delegate with exactly the arguments
 * it receives, doing nothing when no handler is attached. The room-side wrappers announce the
 * game's flow, from starting the room and seating players through blinds, card deals, decision
 * waits, betting actions, pot division, round end, busting and game end. The later group carries
 * save requests and player input such as continue, hold, a betting decision or skipping a round.
 * No state is kept beyond the delegate fields themselves.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PokerEventHandler
{
    /// <summary>
    /// These fields are public and assignable, so a handler attached with = instead of += replaces
    /// every earlier subscriber. Attached handlers run synchronously, in attachment order, on the
    /// thread that calls the wrapper.
    /// </summary>
    public static Action<PokerGameData, PokerMemory, bool> PokerRoomStartEvent;
    public static Action<List<PokerPlayerInfo>> PokerRoomAddPlayersEvent;
    public static Action<List<PokerPlayerInfo>> PokerRoomAddPlayersToTableEvent;
    public static Action<PokerGameData> PokerRoomNewRoundEvent;
    public static Action<PokerPlayerInfo, PokerPlayerInfo, PokerPlayerInfo> PokerRoomPostBlindsEvent;
    public static Action<PokerPlayerInfo, List<CardInfo>, int> PokerRoomDealPlayerCards;
    public static Action<PokerGameData, List<CardInfo>, PokerPlayerInfo> PokerRoomDealTableCards;
    public static Action<PokerPlayerInfo, float, PokerGameData, bool> PokerRoomWaitingForDecisionEvent;
    public static Action<PokerPlayerInfo, long, bool> PokerRoomPlayerBettingActionEvent;
    public static Action<List<PokerPotInfo>> PokerRoomDivideChipsEvent;
    public static Action<PokerGameData> PokerRoomEndRoundEvent;
    public static Action<List<PokerPlayerInfo>, bool> PokerRoomEndGameEvent;
    public static Action<PokerPlayerInfo> PokerRoomPlayerBustedEvent;
    public static Action<PokerGameData, PokerMemory> SaveGameEvent;
    /// <summary>
    /// This delegate has no wrapper method in this class.
    /// </summary>
    public static Action PokerSpeedUpdated;
   
    public static Action ContinueEvent;
    public static Action HoldEvent;
    /// <summary>
    /// Carries a player id, the chosen action and a chip amount.
    /// </summary>
    public static Action<int, PokerAction, long> PokerDecisionEvent;
    public static Action SkipRoundEvent;
    public static void StartRoom(PokerGameData _gameInfo, PokerMemory _pokerMemory, bool _startedFromSaveData)
    {
        // Each wrapper uses this null check so that raising an event with no subscribers is simply
        // skipped instead of throwing. An exception thrown by one handler propagates to the caller
        // and stops the handlers attached after it.
        if (PokerRoomStartEvent != null)
        {
            PokerRoomStartEvent(_gameInfo, _pokerMemory, _startedFromSaveData);
        }
    }

    public static void AddPlayers(List<PokerPlayerInfo> _players)
    {
        if (PokerRoomAddPlayersEvent != null)
        {
            PokerRoomAddPlayersEvent(_players);
        }
    }

    public static void AddPlayersToTable(List<PokerPlayerInfo> _newPlayers)
    {
        if (PokerRoomAddPlayersToTableEvent != null)
        {
            PokerRoomAddPlayersToTableEvent(_newPlayers);
        }
    }

    public static void NewRound(PokerGameData _gameInfo)
    {
        if (PokerRoomNewRoundEvent != null)
        {
            PokerRoomNewRoundEvent(_gameInfo);
        }
    }

    public static void PostBlinds(PokerPlayerInfo _playerInfoDB, PokerPlayerInfo _playerInfoSB, PokerPlayerInfo _playerInfoBB)
    { 
        if (PokerRoomPostBlindsEvent != null)
        {
            PokerRoomPostBlindsEvent(_playerInfoDB, _playerInfoSB, _playerInfoBB);
        }

    }

    public static void DealPlayerCards(PokerPlayerInfo _playerInfo, List<CardInfo> _cards, int playerCount)
    {
        if (PokerRoomDealPlayerCards != null)
        {
            PokerRoomDealPlayerCards(_playerInfo, _cards, playerCount);
        }
    }

    public static void DealTableCards(PokerGameData _gameData, List<CardInfo> _cards, PokerPlayerInfo _user)
    {
        if (PokerRoomDealTableCards != null)
        {
            PokerRoomDealTableCards(_gameData, _cards, _user);
        }
    }

    /// <summary>
    /// The decision time and skip flag are forwarded unchanged; this class applies no timing of its
    /// own.
    /// </summary>
    public static void WaitingForDecision(PokerPlayerInfo _playerInfo, float _decisionTime, PokerGameData _gameData, bool _skip)
    {
        if (PokerRoomWaitingForDecisionEvent != null)
        {
            PokerRoomWaitingForDecisionEvent(_playerInfo, _decisionTime, _gameData, _skip);
        }
    }
    
    public static void PlayerBettingAction(PokerPlayerInfo _playerinfo, long _currentTotalChipsInPot, bool _skip)
    {
        if (PokerRoomPlayerBettingActionEvent != null)
        {
            PokerRoomPlayerBettingActionEvent(_playerinfo, _currentTotalChipsInPot, _skip);
        }
    }

    public static void DivideChips(List<PokerPotInfo> _winners)
    {
        if (PokerRoomDivideChipsEvent != null)
        {
            PokerRoomDivideChipsEvent(_winners);
        }
    }

    public static void EndRound(PokerGameData _gameData)
    {
        if (PokerRoomEndRoundEvent != null)
        {
            PokerRoomEndRoundEvent(_gameData);
        }  
    }

    public static void EndGame(List<PokerPlayerInfo> _rankings, bool _leftTable)
    {
        if (PokerRoomEndGameEvent != null)
        {
            PokerRoomEndGameEvent(_rankings, _leftTable);
        }
    }

    public static void PlayerBusted(PokerPlayerInfo _playerInfo)
    {
        if (PokerRoomPlayerBustedEvent != null)
        {
            PokerRoomPlayerBustedEvent(_playerInfo);
        }
    }

    //-------QUICK ACTION EVENTS--------
    public static void SaveGame(PokerGameData _pokerGameData, PokerMemory _pokerMemory)
    {
        if (SaveGameEvent != null)
        {
            SaveGameEvent(_pokerGameData, _pokerMemory);
        }
    }

    public static void Continue()
    {
        if (ContinueEvent != null)
        {
            ContinueEvent();
        }
    }
    public static void Hold()
    {
        if (HoldEvent != null)
        {
            HoldEvent();
        }
    }
    /// <summary>
    /// _chips defaults to 0, so callers that pass only the id and action send a zero amount.
    /// </summary>
    public static void PokerDecision(int _playerId, PokerAction _action, long _chips = 0)
    {
        if (PokerDecisionEvent != null)
        {
            PokerDecisionEvent(_playerId, _action, _chips);
        }
    }

    public static void SkipRound()
    {
        if (SkipRoundEvent != null)
        {
            SkipRoundEvent();
        }
    }

}
