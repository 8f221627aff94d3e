/*
 * Listens for gameplay, map, purchase and scene-load events and turns them into progress signals
 * for whichever objective the ObjectivesManager singleton reports as active. Each handler looks up
 * the active objective through TryToGetObjectiveInProgress, compares its type with what the event
 * means, and raises OnUpdateProgress with an amount: 1 per event, or a chips prize for WIN_CHIPS.
 * Subscribers do the actual counting. Most in-match handlers ignore Daily Challenge spots, and
 * some also ignore events while a save-data flag is set. Streak objectives are reset through
 * OnResetProgress on the first scene load after a tournament that ended without a trophy.
 */
using System;
using SOLRIFEN.Spots.Dtos;
using Pokerist;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ObjectiveProgressChecker
{
    /// <summary>
    /// Carries the amount to add to the active objective's progress. Every raise is null-checked,
    /// so with no subscriber an event counts for nothing.
    /// </summary>
    public Action<int> OnUpdateProgress;
    /// <summary>
    /// Raised only from OnSceneLoaded, and only for the two in-a-row trophy objective types.
    /// </summary>
    public Action OnResetProgress;

    private ObjectivesManager _objectivesManager;
    /// <summary>
    /// Shared scratch slot that every handler overwrites through the out parameter, so it holds
    /// null after a failed lookup. Read it only right after a successful
    /// TryToGetObjectiveInProgress in the same handler.
    /// </summary>
    private ObjectiveData _objectiveInProgress;
    /// <summary>
    /// Set by OnSaveDataFound and cleared by ContinueEvent. While it is true, the all-in, bust,
    /// on-fire and big-stack-bully handlers return early; hand won/defeated, purchase and trophy
    /// handlers do not check it.
    /// </summary>
    private bool _saveDataExists = false;
    /// <summary>
    /// Written by OnTournamentFinished and consumed then cleared by OnSceneLoaded, so a tournament
    /// result affects only the next scene load.
    /// </summary>
    private bool _finishedMatchWithoutTrophy;

    /// <summary>
    /// The manager is cached before subscribing, so every handler can use it as soon as events
    /// start arriving from the constructor's registration.
    /// </summary>
    public ObjectiveProgressChecker()
    {
        _objectivesManager = Singleton<ObjectivesManager>.Instance;
        HandleListeners(true);
    }

    /// <summary>
    /// The add and remove branches must list the same handlers. A handler left out of the removal
    /// branch stays attached to its static event.
    /// </summary>
    private void HandleListeners(bool add)
    {
        if (add)
        {
            GameEvents.OnSaveDataFound += OnSaveDataFound;
            PokerEventHandler.ContinueEvent += ContinueEvent;
            MapEvents.OnClickedTrophy += OnClickedTrophy;
            GameEvents.OnUserAllin += OnUserAllin;
            GameEvents.OnUserBustedPlayer += OnUserBustedPlayer;
            GameEvents.OnStatusSymbolBought += OnStatusSymbolBought;
            GameEvents.OnUserHandWon += OnUserHandWon;
            GameEvents.OnTournamentFinished += OnTournamentFinished;
            SceneManager.sceneLoaded += OnSceneLoaded;
            GameEvents.OnPlayerIsBigStackBully += OnPlayerIsBigStackBully;
            GameEvents.OnPlayerIsOnFire += OnPlayerIsOnFire;
            GameEvents.OnUserHandDefeated += OnUserHandDefeated;
        }
        else
        {
            GameEvents.OnSaveDataFound -= OnSaveDataFound;
            PokerEventHandler.ContinueEvent -= ContinueEvent;
            MapEvents.OnClickedTrophy -= OnClickedTrophy;
            GameEvents.OnUserAllin -= OnUserAllin;
            GameEvents.OnUserBustedPlayer -= OnUserBustedPlayer;
            GameEvents.OnStatusSymbolBought -= OnStatusSymbolBought;
            GameEvents.OnUserHandWon -= OnUserHandWon;
            GameEvents.OnTournamentFinished -= OnTournamentFinished;
            SceneManager.sceneLoaded -= OnSceneLoaded;
            GameEvents.OnPlayerIsBigStackBully -= OnPlayerIsBigStackBully;
            GameEvents.OnPlayerIsOnFire -= OnPlayerIsOnFire;
            GameEvents.OnUserHandDefeated -= OnUserHandDefeated;
        }
    }

    /// <summary>
    /// Only flush, straight and three of a kind map to DEFEAT_* objectives; any other hand value
    /// falls through the switch and counts nothing.
    /// </summary>
    private void OnUserHandDefeated(HandValue obj)
    {
        if (Singleton<MatchManager>.Instance.CurrentSpot.spotType == SpotType.DailyChallengeSpot) return;

        switch (obj)
        {
            case HandValue.FLUSH:
                CheckHandDefeatedObjective(ObjectiveType.DEFEAT_FLUSH);
                return;
            case HandValue.STRAIGHT:
                CheckHandDefeatedObjective(ObjectiveType.DEFEAT_STRAIGHT);
                return;
            case HandValue.THREE_OF_KIND:
                CheckHandDefeatedObjective(ObjectiveType.DEFEAT_THREE_OF_KIND);
                return;
        }
    }

    /// <summary>
    /// Adds exactly 1, and only when the active objective's type equals the requested type.
    /// </summary>
    private void CheckHandDefeatedObjective(ObjectiveType objectiveType)
    {
        if (TryToGetObjectiveInProgress(out _objectiveInProgress))
        {
            if (_objectiveInProgress.objectiveType == objectiveType)
            {
                if (OnUpdateProgress != null)
                {
                    OnUpdateProgress.Invoke(1);
                }
            }
        }
    }

    private void OnSaveDataFound()
    {
        _saveDataExists = true;
    }

    private void ContinueEvent()
    {
        _saveDataExists = false;
    }

    private void OnPlayerIsOnFire()
    {
        if (Singleton<MatchManager>.Instance.CurrentSpot.spotType == SpotType.DailyChallengeSpot) return;
        if (_saveDataExists) return;

        if (TryToGetObjectiveInProgress(out _objectiveInProgress))
        {
            if (_objectiveInProgress.objectiveType == ObjectiveType.POKER_STATE_ONFIRE)
            {
                if (OnUpdateProgress != null)
                {
                    OnUpdateProgress.Invoke(1);
                }
            }
        }
    }

    private void OnPlayerIsBigStackBully()
    {
        if (Singleton<MatchManager>.Instance.CurrentSpot.spotType == SpotType.DailyChallengeSpot) return;
        if (_saveDataExists) return;

        if (TryToGetObjectiveInProgress(out _objectiveInProgress))
        {
            if (_objectiveInProgress.objectiveType == ObjectiveType.POKER_STATE_BIG_STACK_BULLY)
            {
                if (OnUpdateProgress != null)
                {
                    OnUpdateProgress.Invoke(1);
                }
            }
        }
    }

    /// <summary>
    /// Runs on every scene load but acts only when the last tournament was flagged as trophy-less.
    /// Only the streak types reset; plain WIN_TROPHIES and WIN_GOLDEN_TROPHIES keep their progress.
    /// </summary>
    private void OnSceneLoaded(Scene arg0, LoadSceneMode arg1)
    {
        if (_finishedMatchWithoutTrophy)
        {
            if (TryToGetObjectiveInProgress(out _objectiveInProgress))
            {
                switch (_objectiveInProgress.objectiveType)
                {
                    case ObjectiveType.WIN_TROPHIES_IN_ROW:
                    case ObjectiveType.WIN_GOLDEN_TROPHIES_IN_ROW:
                        if (OnResetProgress != null)
                        {
                            OnResetProgress.Invoke();
                        }
                        ;
                        break;
                    default:
                        break;
                }
            }
        }

        // Cleared even when no reset happened, so a single trophy-less tournament cannot reset a
        // streak on later loads.
        _finishedMatchWithoutTrophy = false;
    }

    /// <summary>
    /// placement is the finishing position; the second integer parameter is not read.
    /// </summary>
    private void OnTournamentFinished(MatchInfo matchInfo, int arg2, int placement)
    {
        Spot spot = Singleton<MatchManager>.Instance.CurrentSpot;

        // Assumes no trophy, then clears the flag only for a reward match that beats the spot's
        // stored finish. For example, stored position 3 and placement 2 counts as a trophy, while
        // placement 3 against stored 3 keeps the flag and resets a streak on the next load. A
        // stored position of 0 means the spot has no recorded finish, so any winning placement
        // counts.
        _finishedMatchWithoutTrophy = true;
        bool isRewardMatch = Singleton<MatchManager>.Instance.CheckMatchWon(spot, placement);
        if (isRewardMatch)
        {
            if (placement < spot.data.finishedAtPosition || spot.data.finishedAtPosition == 0)
                _finishedMatchWithoutTrophy = false;
        }
    }

    /// <summary>
    /// Only five winning hand values map to HAND_* objectives; other values count nothing.
    /// </summary>
    private void OnUserHandWon(HandValue handValue)
    {
        if (Singleton<MatchManager>.Instance.CurrentSpot.spotType == SpotType.DailyChallengeSpot) return;

        switch (handValue)
        {
            case HandValue.FOUR_OF_A_KIND:
                CheckHandWonObjecive(ObjectiveType.HAND_FOUR_OF_A_KIND);
                break;
            case HandValue.FULL_HOUSE:
                CheckHandWonObjecive(ObjectiveType.HAND_FULL_HOUSE);
                break;
            case HandValue.FLUSH:
                CheckHandWonObjecive(ObjectiveType.HAND_FLUSH);
                break;
            case HandValue.STRAIGHT:
                CheckHandWonObjecive(ObjectiveType.HAND_STRAIGHT);
                break;
            case HandValue.THREE_OF_KIND:
                CheckHandWonObjecive(ObjectiveType.HAND_THREE_OF_KIND);
                break;
        }
    }

    /// <summary>
    /// Same rule as CheckHandDefeatedObjective: 1 per matching event.
    /// </summary>
    private void CheckHandWonObjecive(ObjectiveType objectiveType)
    {
        if (TryToGetObjectiveInProgress(out _objectiveInProgress))
        {
            if (_objectiveInProgress.objectiveType == objectiveType)
            {
                if (OnUpdateProgress != null)
                {
                    OnUpdateProgress.Invoke(1);
                }
            }
        }
    }

    /// <summary>
    /// Counts every purchase, including during Daily Challenge spots and while the save-data flag
    /// is set; the symbol info itself is not inspected.
    /// </summary>
    private void OnStatusSymbolBought(StatusSymbolInfo statusSymbolInfo)
    {
        if (TryToGetObjectiveInProgress(out _objectiveInProgress))
        {
            if (_objectiveInProgress.objectiveType == ObjectiveType.BUY_STATUS_SYMBOL)
            {
                if (OnUpdateProgress != null)
                {
                    OnUpdateProgress.Invoke(1);
                }
            }
        }
    }

    private void OnUserBustedPlayer()
    {
        if (Singleton<MatchManager>.Instance.CurrentSpot.spotType == SpotType.DailyChallengeSpot) return;
        if (_saveDataExists) return;

        if (TryToGetObjectiveInProgress(out _objectiveInProgress))
        {
            if (_objectiveInProgress.objectiveType == ObjectiveType.POKERACTION_BUST)
            {
                if (OnUpdateProgress != null)
                {
                    OnUpdateProgress.Invoke(1);
                }
            }
        }
    }

    private void OnUserAllin()
    {
        if (Singleton<MatchManager>.Instance.CurrentSpot.spotType == SpotType.DailyChallengeSpot) return;
        if (_saveDataExists) return;

        if (TryToGetObjectiveInProgress(out _objectiveInProgress))
        {
            if (_objectiveInProgress.objectiveType == ObjectiveType.POKERACTION_ALLIN)
            {
                if (OnUpdateProgress != null)
                {
                    OnUpdateProgress.Invoke(1);
                }
            }
        }
    }

    /// <summary>
    /// Runs up to three lookups, but only one objective is active, so at most one of the WIN_CHIPS,
    /// notorious or regular-trophy branches can raise progress per click.
    /// </summary>
    private void OnClickedTrophy(Spot spot)
    {
        if (TryToGetObjectiveInProgress(out _objectiveInProgress))
        {
            if (_objectiveInProgress.objectiveType == ObjectiveType.WIN_CHIPS)
            {
                if (OnUpdateProgress != null)
                {
                    // The prize is computed from the spot and its stored finish position, then
                    // cast to int for the event. Progress grows by chips won, not by 1.
                    long chipsProgress = Singleton<MatchManager>.Instance.GetChipsPrize(spot, spot.data.finishedAtPosition);
                    OnUpdateProgress.Invoke((int)chipsProgress);
                }
            } 
        }

        // Notorious spots count only toward DEFEAT_WORLDTOP_PLAYERS; every other spot type goes to
        // the regular trophy objectives.
        if (spot.spotType == SpotType.NotoriousSpot)
        {
            if (TryToGetObjectiveInProgress(out _objectiveInProgress))
            {
                switch (_objectiveInProgress.objectiveType)
                {
                    case ObjectiveType.DEFEAT_WORLDTOP_PLAYERS:
                        {
                            if (OnUpdateProgress != null)
                            {
                                OnUpdateProgress.Invoke(1);
                            }
                        }
                        break;
                    default:
                        break;
                }
            }
        }
        else
        {
            if (TryToGetObjectiveInProgress(out _objectiveInProgress))
            {
                switch (_objectiveInProgress.objectiveType)
                {
                    case ObjectiveType.WIN_TROPHIES:
                    // Any trophy click on a non-notorious spot adds 1 to both the plain and the
                    // streak trophy objective, whatever the finish position.
                    case ObjectiveType.WIN_TROPHIES_IN_ROW:
                        {
                            if (OnUpdateProgress != null)
                            {
                                OnUpdateProgress.Invoke(1);
                            }
                        }
                        ;
                        break;
                    case ObjectiveType.WIN_GOLDEN_TROPHIES:
                    case ObjectiveType.WIN_GOLDEN_TROPHIES_IN_ROW:
                        {
                            // Golden objectives count only a stored first place. A stored position
                            // of 2 adds nothing here, though it would count for WIN_TROPHIES.
                            if (spot.data.finishedAtPosition == 1)
                            {
                                if (OnUpdateProgress != null)
                                {
                                    OnUpdateProgress.Invoke(1);
                                }
                            }
                        }
                        ;
                        break;
                    default:
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Yields the manager's active objective only while its state is IN_PROGRESS; otherwise the out
    /// value is null and the result is false. Callers must test the result before reading the
    /// objective.
    /// </summary>
    private bool TryToGetObjectiveInProgress(out ObjectiveData objectiveInProgress)
    {
        if (_objectivesManager.GetObjectivesState() == ObjectivesManagerState.IN_PROGRESS)
        {
            objectiveInProgress = _objectivesManager.GetActiveObjective();
            return true;
        }

        objectiveInProgress = null;
        return false;
    }

    void Update()
    {

    }

    /// <summary>
    /// Detaches every handler that the constructor registered.
    /// </summary>
    private void OnDisable()
    {
        HandleListeners(false);
    }
}
