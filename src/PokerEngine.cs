/*
 * Runs a hold'em style poker table as a coroutine state machine. Each phase handler does its work,
 * raises a PokerEventHandler notification and schedules the next phase through changeState, which
 * saves the game before running any phase other than StopEngine. All shared state lives in
 * mGameData: seats, both tables' players, blinds, pots and table cards. Betting decisions arrive
 * on PokerDecisionEvent and go to handleBettingAction, which moves chips and re-enters Betting;
 * Update runs a decision timer that folds the current player when it expires. After each round,
 * busted players are removed, off-table players are simulated and merged in, and the game ends
 * with a rank list when the human busts or too few players remain.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using System.Linq;

/// <summary>
/// Must be started with one of the StartPoker overloads, which subscribe the event handlers and
/// kick off changeState; StopPoker or OnDestroy remove those subscriptions.
/// </summary>
public class PokerEngine : MonoBehaviour {

	/// <summary>
	/// Replaced wholesale by either StartPoker overload; every phase reads and writes through this
	/// object.
	/// </summary>
	[SerializeField] private PokerGameData mGameData 		= new PokerGameData();
	/// <summary>
	/// Deck source for hole and table cards; on the save-restore path it is swapped for the saved
	/// CardData so dealing continues from the stored deck.
	/// </summary>
	private PokerCardData mCardData = new PokerCardData();
	/// <summary>
	/// Evaluator used for hand values of the human and for picking pot winners at showdown.
	/// </summary>
	private PokerHandData mHandData = new PokerHandData();
	/// <summary>
	/// Busted players are appended in the order they bust (here and in divideOtherPlayerChips);
	/// handleEndGame then adds the survivors and sorts the whole list to assign ranks.
	/// </summary>
	private List<PokerPlayerInfo> mPlayerRankList 			= new List<PokerPlayerInfo>();
	/// <summary>
	/// Per-player action history, updated on every betting action and saved together with
	/// mGameData.
	/// </summary>
	private PokerMemory mPokerMemory = new PokerMemory();

	/// <summary>
	/// Divides every scheduled phase delay and the decision time shown to listeners, so a speed of
	/// 2 halves them.
	/// </summary>
	public float mSpeed = 1f;
	/// <summary>
	/// Mirrors the state last entered; handleBettingAction checks it so that blinds posted during
	/// the Blinds phase do not start a Betting transition.
	/// </summary>
	private PokerState mPState;
	private bool mStopped = false;
	/// <summary>
	/// Armed when a player is asked to decide and disarmed by any betting action; while armed,
	/// Update advances mDecisionTimer.
	/// </summary>
	private bool mActivateDecisionTimer = false;

	private bool mHumanPlayerBusted = false;
	private bool mStartedFromSaveData = false;
	/// <summary>
	/// Consumed by the next changeState, which stores its target in mContinueState instead of
	/// running it.
	/// </summary>
	private bool mForceHold = false;
	private PokerState mContinueState;

	/// <summary>
	/// Seconds accumulated by handleBettingUpdate toward mGameData.decisionTimer.
	/// </summary>
	private float mDecisionTimer = 0;
	private float mWaitTime = 0;
	/// <summary>
	/// Copied into mActivateDecisionTimer each time a decision is requested; false would leave
	/// players without a timeout.
	/// </summary>
	private bool mDecisionTimerToggle = true;

	private bool mSinglePlayerMode = true;

	private bool mDebugLogToggle = false;

	/// <summary>
	/// Once set by ForceEndPokerGame, every changeState exits at its first check.
	/// </summary>
	private bool mForcedEndGame = false;
	/// <summary>
	/// 1-based finishing place that forceEndGame gives the human player.
	/// </summary>
	private int mForcedEndPosition = 1;
	/// <summary>
	/// Set by SkipRoundEvent, cleared at each new round, and passed along to decision and betting
	/// listeners.
	/// </summary>
	private bool _skipRound = false;
	private List<PokerPlayerInfo> mTestPlayers = new List<PokerPlayerInfo>();

	// START POKER METHODS
	public void StartPoker(PokerGameData _gameInfo, List<PokerPlayerInfo> _players) {
		// Fresh start: the supplied players become TotalPlayers, and the seating is worked out
		// later in handleAddPlayers.
		DebugLog("PokerEngine StartPoker " + _players.Count);
		// reset clears the lists of the previous mGameData before it is replaced below.
		reset ();

		mGameData 			    = _gameInfo;
		mGameData.TotalPlayers  = _players;
		mGameData.RoundState    = RoundState.PreFlop;
		mGameData.CardData		= mCardData;

		// Each of these four subscriptions is removed again in StopPoker and in OnDestroy.
		PokerEventHandler.ContinueEvent 		+= handleContinue;
		PokerEventHandler.HoldEvent 			+= handleHold;
		PokerEventHandler.PokerDecisionEvent   += handleBettingAction;
		PokerEventHandler.SkipRoundEvent += handleSkipRound;

		// Phase delays are scaled by the saved speed from here on.
		mSpeed = GameManager.Instance.LoadSettings().pokerSpeed;

		// With no delay, the machine enters StartEngine, which opens the room and then seats the
		// players.
		StartCoroutine(changeState(PokerState.StartEngine));
	}

	/// <summary>
	/// Resumes a saved game: the stored state is re-entered, so the saved phase runs again from its
	/// beginning.
	/// </summary>
	public void StartPoker(PokerGameData _savedData, PokerMemory _pokerMemory) {
		reset ();

		mGameData = _savedData;
		// Reusing the saved CardData keeps the deck and its remaining cards consistent with the
		// table cards already dealt.
		mCardData = mGameData.CardData;
		mPokerMemory = _pokerMemory;
		PokerEventHandler.ContinueEvent 		+= handleContinue;
		PokerEventHandler.HoldEvent 			+= handleHold;
		PokerEventHandler.PokerDecisionEvent += handleBettingAction;
		PokerEventHandler.SkipRoundEvent += handleSkipRound;

		mSpeed = GameManager.Instance.LoadSettings().pokerSpeed;
		// Newcomers from a table merge were reported when the game was saved, so the list starts
		// empty.
		mGameData.AddedPlayers = new List<PokerPlayerInfo> ();

		DebugLog ("StartPoker Save; mGameData.pokerState:" + mGameData.pokerState);

		// A saved state of NONE matches no case in changeState's switch, so in that case the
		// machine records the state and does not advance.
		if (mGameData.pokerState != PokerState.NONE) {
			mStartedFromSaveData	= true;
			PokerEventHandler.StartRoom(mGameData, mPokerMemory, mStartedFromSaveData);
			// handleHold, subscribed above, sets mForceHold when HoldEvent fires; the changeState
			// below then parks the saved state in mContinueState until a Continue event calls
			// handleContinue.
			PokerEventHandler.Hold ();
		}
		StartCoroutine(changeState(mGameData.pokerState, 1f));
	}

	/// <summary>
	/// Unsubscribes first so no further decisions arrive, then enters StopEngine, which only sets
	/// mStopped.
	/// </summary>
	public void StopPoker() {
		PokerEventHandler.ContinueEvent 		-= handleContinue;
		PokerEventHandler.HoldEvent 			-= handleHold;
		PokerEventHandler.PokerDecisionEvent   -= handleBettingAction;
		PokerEventHandler.SkipRoundEvent -= handleSkipRound;

		StartCoroutine(changeState(PokerState.StopEngine));
	}

	public PokerGameData PokerGameData {
		get { return mGameData; }
	}

	public PokerMemory PokerMemory {
		get { return mPokerMemory; }
	}

	/// <summary>
	/// Passed to the deck when shuffling, and read by forceEndGame to tell cash games from others.
	/// </summary>
	private PokerType PokerType {
		get { return mGameData.pokerType; }
	}

	private void handleHold() {
		mForceHold = true;
	}

	/// <summary>
	/// Resumes the transition that a hold intercepted in changeState.
	/// </summary>
	private void handleContinue() {
		StartCoroutine(changeState(mContinueState));
	}

	private void handleSkipRound() {
		_skipRound = true;
	}

	// CHANGING STATE
	IEnumerator changeState(PokerState _changeTo, float _seconds = 0) {
		// Every phase change goes through here. It drops the transition during a forced end,
		// diverts it into mContinueState when a hold is pending, waits, exits if the engine was
		// stopped meanwhile, then records the state, saves, and dispatches the phase handler.
		DebugLog ("~~~~~~~~~~~~~~~~ A changeState changeTo= " + _changeTo);

		if (mForcedEndGame) {
			yield break;
		}

		DebugLog ("~~~~~~~~~~~~~~~~ B changeState changeTo= " + _changeTo);

		// A hold catches only the next transition; the flag is cleared so the resumed transition
		// runs normally.
		if (mForceHold) {
			mContinueState = _changeTo;
			mForceHold = false;
			yield break;
		}

		DebugLog ("~~~~~~~~~~~~~~~~ C changeState changeTo= " + _changeTo);
		// mSinglePlayerMode starts true, so every requested delay becomes zero while it stays set,
		// and the coroutine still yields once before continuing.
		if (mSinglePlayerMode) { 
			_seconds = 0f;
		}
		yield return new WaitForSeconds (_seconds);
		mWaitTime = 0f;
		// Checked after the wait so that transitions scheduled before StopEngine ran do nothing.
		if (mStopped) { yield break; }

		DebugLog ("~~~~~~~~~~~~~~~~ D changeState changeTo= " + _changeTo);
		PokerState prevState = mGameData.pokerState;
		mPState = _changeTo;
		mGameData.pokerState = _changeTo;

		DebugLog ("-------------------------- SAVE GAME!!");
		// The save happens before the handler runs, so the stored state names the phase about to
		// execute.
		if(_changeTo != PokerState.StopEngine){
			PokerEventHandler.SaveGame(mGameData, mPokerMemory);
		}

		switch (_changeTo) {
		case PokerState.StartEngine:
			handleStart ();
			break;

		case PokerState.AddPlayers:
			handleAddPlayers ();
			break;

		case PokerState.NewRound:
			handleNewRound ();
			break;

		case PokerState.Blinds:
			handleBlinds ();
			break;

		case PokerState.DealPlayerCards:
			handleDealPlayerCards ();
			break;

		case PokerState.DealTableCards:
			handleDealTableCards ();
			break;

		case PokerState.Betting:
			handleBetting ();
			break;

		case PokerState.DivideChips:
			handleDivideChips ();
			break;

		case PokerState.EndRound:
			handleEndRound ();
			break;

		case PokerState.EndGame:
			handleEndGame ();
			break;

		case PokerState.StopEngine:
			handleStop ();
			break;

		}
	}

	// HANDLE PHASES
	private void handleStart() {
		// Opens the room for listeners, then moves on to seating after one second (zeroed in
		// single-player mode).
		DebugLog ("#### Starting the Poker Engine... ####");
		PokerEventHandler.StartRoom (mGameData, mPokerMemory, mStartedFromSaveData);
		StartCoroutine(changeState(PokerState.AddPlayers, 1f));
	}

	/// <summary>
	/// Seats the players. Heads-up puts the human at seat 0 and the opponent at seat 5 on an 8-seat
	/// table, or else at seat 3. Otherwise the first row of the seat scheme fills this table in
	/// TotalPlayers order, and the flagged seats of later rows go to OtherTablePlayers. Example: 10
	/// players with tableSize 8 give row 0 with eight 1s (seats 0–7) and row 1 with two 1s, so two
	/// players wait at the other table.
	/// </summary>
	private void handleAddPlayers() {
		DebugLog ("#### Adding players to the table ... ####");

		mGameData.Players 			= new List<PokerPlayerInfo>();
		if (mGameData.TotalPlayers.Count == 2) {
			for (int i = 0; i < mGameData.TotalPlayers.Count; i++) {
				if (mGameData.TotalPlayers [i].IsHuman) {
					mGameData.TotalPlayers [i].SeatIndex = 0;
				} else {
					if (mGameData.tableSize == 8) {
						mGameData.TotalPlayers [i].SeatIndex = 5;
					} else {
						mGameData.TotalPlayers [i].SeatIndex = 3;
					}
				}
				mGameData.Players.Add (mGameData.TotalPlayers [i]);
			}
		} else {
			List<List<int>> scheme = getSeatDistribution (mGameData.TotalPlayers.Count, mGameData.tableSize);
			int playerCounter = 0;
            for (int i = 0, l = scheme.Count; i < l; i++) {
                for (int j = 0, jL = scheme[i].Count; j < jL; j++) {
                    if (i == 0) {
                        if (scheme[i][j] == 1) {
                            mGameData.TotalPlayers[playerCounter].SeatIndex = j;
                            mGameData.Players.Add(mGameData.TotalPlayers[playerCounter]);
                            playerCounter++;
                        }
                    } else if (scheme[i][j] == 1) {
                        mGameData.OtherTablePlayers.Add(mGameData.TotalPlayers[playerCounter]);
                        playerCounter++;
                    }
                }
            }
		}

		// Players must stay sorted by SeatIndex, because GetNextActivePlayer walks the list in
		// order to find the next seat clockwise.
		mGameData.Players 			= mGameData.Players.OrderBy(x => x.SeatIndex).ToList();

		for (int i = 0; i < mGameData.Players.Count; i++) {
			DebugLog ("SeatNr: " + mGameData.Players [i].SeatIndex + ", Player Name: " + mGameData.Players [i].Name + ", Stack: " + mGameData.Players [i].Stack);
		}

		PokerEventHandler.AddPlayers(mGameData.Players);
		StartCoroutine(changeState(PokerState.NewRound, 1f / mSpeed));
	}

	/// <summary>
	/// Starts a round: bumps the round number, raises blinds on schedule, stamps the players,
	/// clears the board, reshuffles, opens a new pot and moves on to Blinds.
	/// </summary>
	private void handleNewRound() {
		DebugLog ("#### handle new round ... ####");

		mGameData.RoundNumber++;
		mGameData.Players = mGameData.Players.OrderBy(s => s.SeatIndex).ToList();
		mGameData.blindsIncreased = false;
        _skipRound = false;

		// Blinds rise on rounds 1 + k·interval. With an interval of 5, rounds 6, 11 and so on add
		// increaseSmallBlindAmount, and the big blind is reset to twice the small blind. The
		// interval must be nonzero for the modulo.
		if (mGameData.RoundNumber > 1 && (mGameData.RoundNumber - 1) % mGameData.increaseBlindsInterval == 0) {
			mGameData.smallBlindAmount += mGameData.increaseSmallBlindAmount;
			mGameData.bigBlindAmount = mGameData.smallBlindAmount * 2;
			mGameData.blindsIncreased = true;
		}

		// LastRoundPlayed is stamped on both tables; handleEndGame ranks players who lasted more
		// rounds higher.
		for (int i = 0; i < mGameData.Players.Count; i++) {
			mGameData.Players[i].LastRoundPlayed = mGameData.RoundNumber;
		}

		for (int i = 0; i < mGameData.OtherTablePlayers.Count; i++) {
			mGameData.OtherTablePlayers[i].LastRoundPlayed = mGameData.RoundNumber;
		}

		DebugLog ("#### Start round " + mGameData.RoundNumber + " of poker ... ####");

		// The preflop minimum bet is two big blinds; handleDealTableCards lowers it to one big
		// blind for later streets.
		mGameData.MinimalBet = mGameData.bigBlindAmount * 2;
		mGameData.TableCards.Clear ();
		mCardData.ShuffleDecks (PokerType, 1);

		mActivateDecisionTimer = false;
		mDecisionTimer = 0;

		mGameData.CreateNewPot ();
		mGameData.RoundState = RoundState.PreFlop;

		PokerEventHandler.NewRound (mGameData);
		StartCoroutine(changeState(PokerState.Blinds, 1f / mSpeed));
	}

	/// <summary>
	/// Round 1 uses the lowest seat as dealer; later rounds move to the next active seat after the
	/// previous dealer. The small and big blinds are the next two active seats. Example: seats 0, 2
	/// and 5 with dealer 0 give small blind 2 and big blind 5. Heads-up at seats 0 and 3, the
	/// lookup from seat 3 wraps to seat 0, so the dealer posts the big blind.
	/// </summary>
	private void handleBlinds() {
		DebugLog ("#### Setting the blinds ... ####");

		PokerPlayerInfo dealer = (mGameData.RoundNumber == 1) ? mGameData.Players[0] : GetNextActivePlayer(mGameData.DealerIndex);
		PokerPlayerInfo smallBlind = GetNextActivePlayer(dealer.SeatIndex);
		PokerPlayerInfo bigBlind = GetNextActivePlayer(smallBlind.SeatIndex);

		// handleBettingAction overwrites this with each poster, leaving the big blind as the
		// current player; because its LastAction is BIGBLIND, handleBetting starts with the next
		// seat.
		mGameData.CurrentPlayersTurn = bigBlind;
		mGameData.DealerIndex = dealer.SeatIndex;
		mGameData.SmallBlindIndex = smallBlind.SeatIndex;
		mGameData.BigBlindIndex = bigBlind.SeatIndex;

		// Blinds go through the normal betting path, so a short stack is turned into a CALL or an
		// ALLIN there, and mPState == Blinds keeps it from triggering a Betting transition.
		handleBettingAction(smallBlind.PlayerId, PokerAction.SMALLBLIND, mGameData.smallBlindAmount);
		handleBettingAction(bigBlind.PlayerId, PokerAction.BIGBLIND, mGameData.bigBlindAmount);

		DebugLog ("Dealer Index: " + mGameData.DealerIndex + ", Small Blind Index: " + mGameData.SmallBlindIndex + ", Small Blind Amount: " + mGameData.smallBlindAmount + " - Big Blind Index: " + mGameData.BigBlindIndex + ", Big Blind Amount: " + mGameData.bigBlindAmount);

		PokerEventHandler.PostBlinds(dealer, smallBlind, bigBlind);
		StartCoroutine(changeState(PokerState.DealPlayerCards, 2f / mSpeed));
	}

	/// <summary>
	/// Deals two cards to each player in seat order; the human's hand value is computed against the
	/// current table cards, which are empty at this point.
	/// </summary>
	private void handleDealPlayerCards() {
		DebugLog ("#### Dealing the player cards ... ####");

		for (int i = 0; i < mGameData.Players.Count; i++) {
			mGameData.Players[i].HandCards = mCardData.GetCards (2);
			DebugLog (mGameData.Players[i].SeatIndex + ". " + mGameData.Players[i].Name + ", v" + mGameData.Players[i].HandCards[0].Value + "s" + mGameData.Players[i].HandCards[0].Suit + ", v" + mGameData.Players[i].HandCards[1].Value + "s" + mGameData.Players[i].HandCards[1].Suit);
			PokerEventHandler.DealPlayerCards(mGameData.Players[i], mGameData.Players[i].HandCards, i + 1);

			if (mGameData.Players [i].IsHuman) {
				mGameData.Players [i].HandValue = (HandValue)mHandData.GetHandValue (mGameData.TableCards, mGameData.Players [i].HandCards).HandValue;
				GameEvents.DealUserCards (mGameData.Players [i].HandCards);
			}
		}

		StartCoroutine(changeState(PokerState.Betting, 3f / mSpeed));
	}

	/// <summary>
	/// Runs after each finished betting round. It clears the per-street bets and advances the
	/// street: preflop to flop with 3 cards, flop to turn with 1, turn to river with 1. After the
	/// river it goes to DivideChips without dealing.
	/// </summary>
	private void handleDealTableCards() {
		DebugLog ("#### Deal table cards (if there is still more than 1 player active in the round ... ####");
		List<CardInfo> newCards = new List<CardInfo> ();
		PokerPlayerInfo humanPlayer = GetPlayerById (PlayerManager.Instance.UserInfo.PlayerId);

		// Bluff4 fires after the flop when at least four players folded in the street just
		// finished while the human stayed in with a raise, bet or all-in; it must run before the
		// loop below clears LastAction.
		if (mGameData.RoundState != RoundState.PreFlop && mGameData.PlayersFoldedBettingRound >= 4) {
			if (!humanPlayer.Folded) {
				if (humanPlayer.LastAction == PokerAction.RAISE || humanPlayer.LastAction == PokerAction.BET || humanPlayer.LastAction == PokerAction.ALLIN) {
					GameEvents.Bluff4 ();
				}
			}
		}
				
		foreach (PokerPlayerInfo playerInfo in mGameData.Players) {
			playerInfo.LastAction = PokerAction.NONE;
			playerInfo.LastBet = 0;
			playerInfo.RoundBet = 0;
			playerInfo.RoundTimesRaised = 0;
		}

		// After the flop the minimum bet drops to one big blind, and the street's highest single
		// bet and fold count restart.
		mGameData.MinimalBet = mGameData.bigBlindAmount;
		mGameData.CurrentRoundHighestBet = 0;
		mGameData.PlayersFoldedBettingRound = 0;
		// The first player to act on each new street is the next active seat after the dealer.
		mGameData.CurrentPlayersTurn = GetNextActivePlayer (mGameData.DealerIndex);
		DebugLog ("############# mGameData.RoundState" + mGameData.RoundState);
		RoundState _prevROundState = mGameData.RoundState;

		switch (mGameData.RoundState) {
		case RoundState.PreFlop:
			newCards = mCardData.GetCards (3);
			mGameData.TableCards.AddRange (newCards);
			mGameData.RoundState = RoundState.Flop;
			break;
		case RoundState.Flop:
			newCards = mCardData.GetCards (1);
			mGameData.TableCards.AddRange (newCards);
			mGameData.RoundState = RoundState.Turn;
			break;
		case RoundState.Turn:
			newCards = mCardData.GetCards (1);
			mGameData.TableCards.AddRange (newCards);
			mGameData.RoundState = RoundState.River;
			break;
		case RoundState.River:
			StartCoroutine (changeState (PokerState.DivideChips, 2f / mSpeed));
			return;
		}

	    if (mGameData.TableCards.Count > 5) {
		    Debug.LogError("PokerEngine; handleDealTableCards; Too many table cards!" +
		                        "; cards:" + mGameData.TableCards.Count +
		                        ", roundState:" + mGameData.RoundState +
		                        ", prevRoundState:" + _prevROundState +
		                        ", mStartedFromSaveData:" + mStartedFromSaveData);
	    }

	    RoundState roundState = (mGameData.RoundState > 0) ? mGameData.RoundState : RoundState.Flop;

		// The human's hand value is refreshed with the new board before listeners are told about
		// the cards.
		if (humanPlayer != null) {
			humanPlayer.HandValue = (HandValue)mHandData.GetHandValue (mGameData.TableCards, humanPlayer.HandCards).HandValue;
		}
		PokerEventHandler.DealTableCards(mGameData, newCards, humanPlayer);
		// 3 / (int)roundState is integer division, so the delay is a whole number of seconds
		// before scaling: 3/2 gives 1, and any value above 3 gives 0.
		StartCoroutine(changeState(PokerState.Betting, (3 / (int)roundState) / mSpeed));
	}

	/// <summary>
	/// Asks the next player for a decision, or ends the street. A current player whose LastAction
	/// is NONE, such as the one chosen at the start of a street, acts now; otherwise the turn moves
	/// to the next active seat. When the street is over, more than one remaining player leads to
	/// the next street, and one player leads straight to the showdown.
	/// </summary>
	private void handleBetting() {
		DebugLog ("**************** Handle the bettings ... #### " + (CheckBettingRoundOver()));
		if (!CheckBettingRoundOver () ) {
			DebugLog ("mGameData.CurrentPlayersTurn.LastAction:" + mGameData.CurrentPlayersTurn.LastAction);
			PokerPlayerInfo playerInfo;
			if (mGameData.CurrentPlayersTurn.LastAction == PokerAction.NONE) {
				playerInfo = GetPlayerById (mGameData.CurrentPlayersTurn.PlayerId);
			} else {
				playerInfo = GetNextActivePlayer(mGameData.CurrentPlayersTurn.SeatIndex); 
				mGameData.CurrentPlayersTurn = playerInfo;
			}
				
			// Resetting LastAction to NONE marks the player as still owing action in
			// CheckBettingRoundOver until they respond.
			playerInfo.LastAction = PokerAction.NONE;
			mDecisionTimer = 0;
			mActivateDecisionTimer = mDecisionTimerToggle;

			playerInfo.AvailableActions.Clear ();

			// Example: the highest total is 100, the player has 40 in and a stack of 200. The
			// player gets CALL (60 < 200), then BET or RAISE depending on whether anyone bet this
			// street, and FOLD. With a stack of 50 or 60, covering the call takes everything, so
			// only ALLIN and FOLD are offered.
			if (playerInfo.TotalBet == mGameData.CurrentHighestTotalBet) {
				playerInfo.AvailableActions.Add (PokerAction.CHECK);
			}

			if (playerInfo.TotalBet < mGameData.CurrentHighestTotalBet && mGameData.CurrentHighestTotalBet - playerInfo.TotalBet < playerInfo.Stack) {
				playerInfo.AvailableActions.Add (PokerAction.CALL);
			}

			if (playerInfo.Stack + playerInfo.TotalBet <= mGameData.CurrentHighestTotalBet) {
				playerInfo.AvailableActions.Add (PokerAction.ALLIN);
			} else if (mGameData.CurrentRoundHighestBet == 0) {
				playerInfo.AvailableActions.Add (PokerAction.BET);
			} else if (mGameData.CurrentRoundHighestBet > 0) {
				playerInfo.AvailableActions.Add (PokerAction.RAISE);
			}

			playerInfo.AvailableActions.Add (PokerAction.FOLD);
			// Saving here lets a restored game resume at this exact decision.
			PokerEventHandler.SaveGame(mGameData, mPokerMemory);
			PokerEventHandler.WaitingForDecision (playerInfo, mGameData.decisionTimer / mSpeed, mGameData, _skipRound);
		} else {
			DebugLog ("Betting round is over. Go to the end round phase (divide chips).");
			int playersLeft = 0;
			for (int i = 0; i < mGameData.Players.Count; i++) {
				if(mGameData.Players[i].Folded){
					continue;
				}
				playersLeft++;
			}

			if (playersLeft > 1) {
				StartCoroutine (changeState (PokerState.DealTableCards, 2f / mSpeed));
			} else {
				StartCoroutine (changeState (PokerState.DivideChips, 2f / mSpeed));
			}
		}
		DebugLog ("-------------------------- handleBetting end");
	}

	/// <summary>
	/// Called every frame. It adds deltaTime until the unscaled decision time is passed, then folds
	/// the current player; that fold disarms the timer.
	/// </summary>
	private void handleBettingUpdate() {
		if (mActivateDecisionTimer) {
			if (mDecisionTimer <= mGameData.decisionTimer) {
				mDecisionTimer += Time.deltaTime;
			} else {
				handleBettingAction (mGameData.CurrentPlayersTurn.PlayerId, PokerAction.FOLD);
			}
		}
	}

	/// <summary>
	/// Central betting step. It turns each action into the chips actually moved (for BET and RAISE,
	/// _amount is the chips added now; CALL and ALLIN compute their own). It then updates the
	/// stack, bets, minimum bet, street and total highs, memory and pot, notifies listeners, and
	/// re-enters Betting if that phase is active.
	/// </summary>
	private void handleBettingAction(int _playerId, PokerAction _action, long _amount = 0) {
		PokerPlayerInfo playerInfo = GetPlayerById (_playerId);

		long _amountCache = _amount;

		switch (_action) {
			case PokerAction.SMALLBLIND: case PokerAction.BIGBLIND:	case PokerAction.BET: 		
			// A bet that does not go above the highest total becomes a call. Example: the highest
			// is 100, the player has 20 in and bets 50; 70 ≤ 100, so it is redone as a CALL of 80.
			if (_amountCache + playerInfo.TotalBet <= mGameData.CurrentHighestTotalBet) {
					handleBettingAction (_playerId, PokerAction.CALL, mGameData.CurrentHighestTotalBet);
					return;
				}
				// Both sides carry TotalBet, so this is _amount ≥ Stack: a bet of the whole stack
				// or more becomes ALLIN.
				if (_amountCache + playerInfo.TotalBet >= playerInfo.Stack + playerInfo.TotalBet) {
					handleBettingAction (_playerId, PokerAction.ALLIN);
					return;
				}
			break;
			case PokerAction.FOLD:
				DebugLog ("##### handleBettingAction PokerAction.FOLD");

				// Folding removes the player from every pot's eligible list so they cannot win any
				// of them at showdown.
				foreach(PokerPotInfo potInfo in mGameData.CurrentChipsPerPot) {
					potInfo.EligiblePlayers.Remove (playerInfo);
				}
				playerInfo.Folded = true;
				mGameData.PlayersFoldedBettingRound++;
				break;
			case PokerAction.CALL:
				// Calls always pay exactly the gap to the highest total bet; the passed amount is
				// ignored.
				_amountCache = mGameData.CurrentHighestTotalBet - playerInfo.TotalBet;

				// If the gap equals or exceeds the stack, the call becomes ALLIN; a gap of zero is
				// recorded as CHECK.
				if (mGameData.CurrentHighestTotalBet >= playerInfo.Stack + playerInfo.TotalBet) {
					handleBettingAction (_playerId, PokerAction.ALLIN);
					return;
				}
				// check
				if (_amountCache == 0) {
					_action = PokerAction.CHECK;
				}
				break;
			case PokerAction.RAISE:
				if (_amountCache + playerInfo.TotalBet <= mGameData.CurrentHighestTotalBet) {
					handleBettingAction (_playerId, PokerAction.CALL, mGameData.CurrentHighestTotalBet);
					return;
				}
				if (_amountCache + playerInfo.TotalBet >= playerInfo.Stack + playerInfo.TotalBet) {
					handleBettingAction (_playerId, PokerAction.ALLIN);
					return;
				}
				break;
			case PokerAction.ALLIN:
				// All-in moves the entire remaining stack.
				_amountCache = playerInfo.Stack;
				playerInfo.AllIn = true;
				if (playerInfo.IsHuman && GameEvents.OnUserAllin != null)
					GameEvents.OnUserAllin ();

				break;
		}

		playerInfo.Stack 			 -= _amountCache;
		playerInfo.TotalBet 		 += _amountCache;
		playerInfo.LastBet 			  = _amountCache;
		playerInfo.LastAction		  = _action;
		playerInfo.RoundBet			 += _amountCache;

		// handleBetting advances from the seat that acted last.
		mGameData.CurrentPlayersTurn  = playerInfo;

		UpdatePlayerInfoStack (playerInfo.PlayerId, playerInfo.Stack);

		DebugLog ("playerInfo.LastAction:" + playerInfo.LastAction);
		// An all-in counts as a raise for both raise counters, even when it only calls.
		if(_action == PokerAction.RAISE || _action == PokerAction.ALLIN) {
			playerInfo.RoundTimesRaised++;
			playerInfo.TotalTimesRaised++;
		}

		mPokerMemory.UpdateMemory (playerInfo.PlayerId, _action, mGameData.RoundState);

		// The minimum raise doubles the step over the street's highest single bet. Example: that
		// bet is 100 and a player puts in 300, so MinimalBet is 300 + 200 = 500. The result never
		// falls below two big blinds here, or below one big blind overall.
		if (_amountCache >= mGameData.bigBlindAmount && _amountCache > mGameData.CurrentRoundHighestBet) {
			mGameData.MinimalBet = _amountCache + ( _amountCache - mGameData.CurrentRoundHighestBet);

			if (mGameData.MinimalBet < mGameData.bigBlindAmount * 2) {
				mGameData.MinimalBet = mGameData.bigBlindAmount * 2;
			}
		}

		if (mGameData.MinimalBet < mGameData.bigBlindAmount) {
			mGameData.MinimalBet = mGameData.bigBlindAmount;
		}

		if (_amountCache > mGameData.CurrentRoundHighestBet) {
			mGameData.CurrentRoundHighestBet = _amountCache;
		}

		// CurrentHighestTotalBet is the largest cumulative TotalBet; it is the target that calls
		// and the action options are measured against.
		if (playerInfo.TotalBet > mGameData.CurrentHighestTotalBet) {
			mGameData.CurrentHighestTotalBet = playerInfo.TotalBet;
		}

		mGameData.AddToPot (_amountCache, playerInfo);

		mActivateDecisionTimer = false;
		mDecisionTimer = 0;

		PokerEventHandler.PlayerBettingAction (playerInfo, mGameData.CurrentTotalChipsInPot, _skipRound);

		// Only actions during the Betting phase, including timeout folds, chain into the next
		// decision.
		if (mPState == PokerState.Betting) {
			StartCoroutine (changeState (PokerState.Betting));
		}
	}

	/// <summary>
	/// Showdown: for each pot, the evaluator picks winners among the eligible players and the pot
	/// is split evenly. Leftover chips go one each, in seat order, starting with the first winner
	/// seated after the dealer. Example: a pot of 100 with winners at seats 1, 4 and 6 and the
	/// dealer at 3 pays 33 each, plus 1 extra to seat 4. With no winner after the dealer, the
	/// lowest seat starts.
	/// </summary>
	private void handleDivideChips() {
		DebugLog ("#### SHOWDOWN! Handle the end of the round (divide the chips) ... ####");

		bool wonByFold = false;
		int numOfPlayerFolded = 0;
	    int i;
	    for (i = 0; i < mGameData.Players.Count; i++) {
			if (mGameData.Players [i].Folded) {
				numOfPlayerFolded++;
			}				
		}
		// wonByFold means exactly one player at this table did not fold.
		if(mGameData.Players.Count - numOfPlayerFolded == 1){
			wonByFold = true;
		}

		for (i = 0; i < mGameData.CurrentChipsPerPot.Count; i++) {
			mGameData.CurrentChipsPerPot [i].Winners = mHandData.GetWinners (mGameData.CurrentChipsPerPot [i].EligiblePlayers, mGameData.TableCards, mGameData.CurrentChipsPerPot);
			mGameData.CurrentChipsPerPot [i].winnersHandValue = mGameData.CurrentChipsPerPot [i].Winners [0].HandValue; 

			int amountOfWinners = mGameData.CurrentChipsPerPot [i].Winners.Count;
			long chipsPlayer = mGameData.CurrentChipsPerPot [i].PotAmount / amountOfWinners;
			long chipsLeft = mGameData.CurrentChipsPerPot [i].PotAmount - (chipsPlayer * amountOfWinners);

			List<PokerHandInfo> winners = new List<PokerHandInfo> (mGameData.CurrentChipsPerPot [i].Winners);
			winners = winners.OrderBy (x => x.PlayerInfo.SeatIndex).ToList();
			int seatIndex = 0;

			if(chipsLeft > 0) {
				for (int j = 0; j < amountOfWinners; j++) {
					if (winners [j].PlayerInfo.SeatIndex > mGameData.DealerIndex) {
						seatIndex = j;
						break;
					}
				}
			}

			for (int j = 0; j < amountOfWinners; j++) {
				PokerPlayerInfo winner = winners [seatIndex].PlayerInfo;
				long chipsBefore = winner.Stack;

				winner.Stack += chipsPlayer;
				if (chipsLeft > 0) {
					winner.Stack += 1;
					chipsLeft -= 1;
				}

				seatIndex++;
				if (seatIndex >= amountOfWinners) {
					seatIndex = 0;
				}

				// The won chips are copied to the Players entry and mirrored into the TotalPlayers
				// record.
				PokerPlayerInfo playerInfo = GetPlayerById (winner.PlayerId);
				playerInfo.Stack = winner.Stack;
				UpdatePlayerInfoStack (winner.PlayerId, winner.Stack);

				DebugLog (winner.Name + " has won " + (winner.Stack - chipsBefore) + " chips!");
			}

			// Only the first pot at a real showdown reports the human's win and the hands it
			// defeated.
			if (i == 0 && !wonByFold) {
				PokerPotInfo tempPot = mGameData.CurrentChipsPerPot [i];
				for (int j = 0; j < tempPot.Winners.Count; j++) {
					if (tempPot.Winners [j].PlayerInfo.PlayerId == PlayerManager.Instance.UserInfo.PlayerId) {
						GameEvents.WinHand (tempPot.Winners [j].CardsForResult, (HandValue)tempPot.Winners [j].HandValue, tempPot.Winners [j].PlayerInfo.HandCards);
						// Each shown-down hand that lost this pot to the user counts as defeated.
						foreach (PokerPlayerInfo loser in tempPot.EligiblePlayers) {
							if (!tempPot.Winners.Exists (w => w.PlayerInfo == loser) && GameEvents.OnUserHandDefeated != null)
								GameEvents.OnUserHandDefeated ((HandValue)loser.LastHandResult.HandValue);
						}
					}
				}
			}
		}

		// From here on, index 0 is the pot whose winners hold the highest hand value; handleOnFire
		// and handleEndRound read index 0 after this reorder.
		mGameData.CurrentChipsPerPot = mGameData.CurrentChipsPerPot.OrderByDescending (x => x.winnersHandValue).ToList ();

		bool humanBusted = false;
		int playersInReserve = 0;
		int humanPlayerId = PlayerManager.Instance.UserInfo.PlayerId;
		// Counts players with chips across both tables; a human with an empty stack skips the
		// stack and on-fire updates.
		for (int x = 0; x < mGameData.TotalPlayers.Count; x++) {
			if (mGameData.TotalPlayers [x].Stack > 0) {
				playersInReserve++;
			} else {
				if (mGameData.TotalPlayers [x].PlayerId == humanPlayerId) {
					humanBusted = true;
				}
			}
		}

		// Stack labels and on-fire scores are updated only while more than one player has chips
		// and the human is still in.
		if (playersInReserve > 1 && !humanBusted) {
			handleShortAndBigStack (mGameData);
			handleOnFire (wonByFold);
			// The user's big-stack and on-fire (at the cap of 100) states count each hand they hold.
			PokerPlayerInfo human = GetPlayerById (humanPlayerId);
			if (human.BigStackBully && GameEvents.OnPlayerIsBigStackBully != null)
				GameEvents.OnPlayerIsBigStackBully ();
			if (human.OnFire >= 100f && GameEvents.OnPlayerIsOnFire != null)
				GameEvents.OnPlayerIsOnFire ();
		}
			
		PokerEventHandler.DivideChips (mGameData.CurrentChipsPerPot);
		StartCoroutine (changeState(PokerState.EndRound, 3f / mSpeed));
	}

	/// <summary>
	/// The big-stack threshold is the table's total chips divided by 8 (8 or more players overall)
	/// or by 5, times 5, or times 3 for 3–7 players. Example: 4 players and 10000 chips give
	/// (10000/5)·3 = 6000. Heads-up the threshold is the whole table's chips. The short-stack mark
	/// is a positive stack below 1.9 big blinds, so 380 with a big blind of 200. Both flags are
	/// recomputed on every call.
	/// </summary>
	private void handleShortAndBigStack(PokerGameData mGameData) {
		float totalStack = 0;
	    int i;
	    for (i = 0; i < mGameData.Players.Count; i++) {
			totalStack += mGameData.Players [i].Stack;
		}

		long bigStackBlinds = 5;
		float bigStackThreshold = 1;
		if (mGameData.TotalPlayers.Count < 8 && mGameData.TotalPlayers.Count > 2) {
			bigStackBlinds = 3;
		}
				
		if (mGameData.TotalPlayers.Count >= 8) {
			bigStackThreshold = (totalStack / 8) * bigStackBlinds;
		} else {
			bigStackThreshold = (totalStack / 5) * bigStackBlinds;
		}
				
		long shortStackThreshold = (long) (mGameData.bigBlindAmount * 1.9f);

		for (int j = 0; j < mGameData.Players.Count; j++) {
			PokerPlayerInfo playerInfo = mGameData.Players [j];
			playerInfo.LowOnChips = false;
			playerInfo.BigStackBully = false;
			if (playerInfo.Stack >= bigStackThreshold) {
				playerInfo.BigStackBully = true;
			} else {
				if (playerInfo.Stack > 0 && playerInfo.Stack < shortStackThreshold) {
					playerInfo.LowOnChips = true;
				}
			}
		}
	}

	/// <summary>
	/// Each player is adjusted once, with alreadyHandled preventing repeats. Folders lose 40.
	/// Winners of the first pot gain 10 after a fold win, 20 on a split, or 30 plus 30 per player
	/// at zero stack when winning alone. Winners of other pots lose 10, or drop to 0 if
	/// short-stacked. Everyone else loses 20. Example: a sole main-pot winner who busted two
	/// players gains 90. There is no clamping here; handleDivideChips compares the score against
	/// 100.
	/// </summary>
	private void handleOnFire(bool wonByFold) {
		List<int> alreadyHandled = new List<int> ();
		int playerLeft = 0;

		for (int i = 0; i < mGameData.Players.Count; i++) {
			PokerPlayerInfo playerInfo = mGameData.Players [i];
			if (playerInfo.Folded) {
				playerInfo.OnFire -= 40f;
				alreadyHandled.Add (playerInfo.PlayerId);
			}
			// Players busted in earlier rounds were removed in handleEndRound, so this counts
			// players left at zero by this hand.
			if(playerInfo.Stack == 0){
				playerLeft++;
			}
		}

		for (int i = 0; i < mGameData.CurrentChipsPerPot.Count; i++) {
			PokerPotInfo tempPot = mGameData.CurrentChipsPerPot [i];
			for (int j = 0; j < tempPot.Winners.Count; j++) {
				PokerPlayerInfo targetPlayer = GetPlayerById (tempPot.Winners [j].PlayerInfo.PlayerId);
				if (alreadyHandled.IndexOf (targetPlayer.PlayerId) != -1) {
					continue;
				}
				alreadyHandled.Add (targetPlayer.PlayerId);
				if (i == 0) {
					if(wonByFold){
						targetPlayer.OnFire += 10f;
					}else if (tempPot.Winners.Count > 1) {
						targetPlayer.OnFire += 20f;
					} else {
						targetPlayer.OnFire += 30f;
						if (playerLeft > 0) {
							targetPlayer.OnFire += 30f * playerLeft;
						}
					}
				} else {
					targetPlayer.OnFire -= 10f;
					if(targetPlayer.LowOnChips){
						targetPlayer.OnFire = 0;
					}
				}
			}
		}

		for (int i = 0; i < mGameData.Players.Count; i++) {
			if (alreadyHandled.IndexOf (mGameData.Players [i].PlayerId) != -1) {
				continue;
			}
			mGameData.Players[i].OnFire -= 20f;
		}
	}

	/// <summary>
	/// Closes a round. It resets the players, checks whether the human won the first pot, records
	/// and removes busted players, fires bust events, and clears the pot state. It then ends the
	/// game, or simulates and merges the other table before the next round.
	/// </summary>
	private void handleEndRound() {
		DebugLog ("#### End round ... ####");

		int i;
		for (i = 0; i < mGameData.Players.Count; i++) { 
			mGameData.Players [i].Reset ();
		}

		bool wonRound = false;
		PokerPotInfo mainPot = null;
		if (mGameData.CurrentChipsPerPot.Count == 0) {
			Debug.LogError ("mGameData.CurrentChipsPerPot.Count == 0 in handleEndRound; saveGame:" + mStartedFromSaveData);
		} else {
			mainPot = mGameData.CurrentChipsPerPot [0];
		}
			
		if (mainPot != null && mainPot.Winners != null) {
			for (i = 0; i < mainPot.Winners.Count; i++) {
				if (mainPot.Winners [i].PlayerInfo.PlayerId == PlayerManager.Instance.UserInfo.PlayerId) {
					wonRound = true;
				}
			}
		}

		int bustedUserCount = 0;
		foreach (PokerPlayerInfo pokerPlayerInfo in mGameData.Players) {
			if (pokerPlayerInfo.Stack == 0) {
				if (pokerPlayerInfo.IsHuman) {
					mHumanPlayerBusted = true;
				} else {
					if (wonRound) {
						GameEvents.UserBustedPlayer ();
					}
				}
				bustedUserCount++;

				// Busted players enter the rank list now; their LastRoundPlayed places them below
				// later survivors.
				mPlayerRankList.Add (pokerPlayerInfo);
				PokerEventHandler.PlayerBusted (pokerPlayerInfo);
			}
		}

		mGameData.Players.RemoveAll (p => p.Stack == 0);

		if (!mHumanPlayerBusted) {
			// Bust events go only to a human who is still in and won the first pot.
			if(bustedUserCount >= 1){
				if (wonRound) {
					if (bustedUserCount >= 3) {
						GameEvents.Bust3 ();
					}
					GameEvents.BustedPlayer (bustedUserCount);
				}
			}		
		}

		mGameData.CurrentPlayersTurn = null;
		mGameData.CurrentHighestTotalBet = 0;
		mGameData.CurrentChipsPerPot.Clear ();

		mGameData.AddedPlayers = new List<PokerPlayerInfo> ();

		bool notEnoughPlayers = false;
		// The game goes on while this table has two players, or while players wait at the other
		// table to be merged in.
		if ((mGameData.Players.Count < 2 && mGameData.OtherTablePlayers.Count == 0)) {
			notEnoughPlayers = true;
		}

		if (mHumanPlayerBusted || notEnoughPlayers) {
			if (mHumanPlayerBusted) {
				DebugLog ("#### END THE GAME! The human player is busted ... ####"); 
			} else {
				DebugLog ("#### END THE GAME! There are not enough players active any more ... ####"); 
			}

			PokerEventHandler.EndRound(mGameData);
			StartCoroutine(changeState(PokerState.EndGame, 1f / mSpeed));
		}
		else {
			// The other table is simulated by shifting chips among its players before seats here
			// are refilled.
			if (mGameData.OtherTablePlayers.Count > 0) {
				divideOtherPlayerChips ();
				mergeTables ();
			}

			PokerEventHandler.EndRound(mGameData);
			StartCoroutine(changeState(PokerState.NewRound, 1f / mSpeed));
		}
	}

	/// <summary>
	/// Simulates hands at the other table, which needs at least two players. The draw size is 3 per
	/// full table of tableSize among all players: 14 players at tableSize 8 give 1 table, so 3
	/// players. Below one full table the size is 0, and only the 5% draw below can pick anyone.
	/// </summary>
	private void divideOtherPlayerChips() {
		if (mGameData.OtherTablePlayers.Count < 2) {
			return;
		}

		int totalPlayerAmount = mGameData.OtherTablePlayers.Count + mGameData.Players.Count;
		int amountOfTables = totalPlayerAmount / mGameData.tableSize;
		int playersToDrawFrom = amountOfTables * 3;

		List<PokerPlayerInfo> players = new List<PokerPlayerInfo>();

		// OtherTablePlayers is kept sorted by descending stack at the end of this method, so this
		// 5% draw takes the current chip leader.
		float playerDrawDecider = Random.Range (0f, 100f);
		if (playerDrawDecider <= 5) {
			PokerPlayerInfo pokerPlayerInfo = mGameData.OtherTablePlayers[0];
			mGameData.OtherTablePlayers.RemoveAt(0);
			players.Add (pokerPlayerInfo);
		}

		// The draw stops early when OtherTablePlayers runs out; Random.Range with an int upper
		// bound excludes it.
		while(players.Count < playersToDrawFrom && mGameData.OtherTablePlayers.Count > 0){
			int randomPlayerIndex = Random.Range (0, mGameData.OtherTablePlayers.Count);
			PokerPlayerInfo pokerPlayerInfo = mGameData.OtherTablePlayers[randomPlayerIndex];
			mGameData.OtherTablePlayers.RemoveAt(randomPlayerIndex);
			players.Add (pokerPlayerInfo);
		}
			
		if (players.Count == 0) {
			return;
		}

		DebugLog ("divideOtherPlayerChips; players:" + players + ", count:" + players.Count);

		// Each drawn player pays 4–15% of the buy-in, rounded down to a multiple of the small
		// blind. Example: buy-in 10000 at 0.1 gives 1000, which becomes 900 with a small blind of
		// 150. A player who cannot pay in full gives only their stack: a stack of 500 goes to
		// −400, and the pool gains 900 − 400 = 500.
		float randomMultiplier = Random.Range (0.04f, 0.15f);
		long chipsPerPlayer = System.Convert.ToInt64 (mGameData.buyinChips * randomMultiplier);
		chipsPerPlayer = (chipsPerPlayer / mGameData.smallBlindAmount) * mGameData.smallBlindAmount;
		DebugLog ("divideOtherPlayerChips; chipAmount:" + chipsPerPlayer + "(" + mGameData.buyinChips + " * " + randomMultiplier + "):" + (mGameData.buyinChips * randomMultiplier));
		long redundantChips = 0;

		foreach (PokerPlayerInfo player in players) {
			player.Stack -= chipsPerPlayer;
			redundantChips += chipsPerPlayer;
			if (player.Stack < 0) {
				redundantChips += player.Stack;
				player.Stack = 0;
			}
			DebugLog ("divideOtherPlayerChips name= " + player.Name + ", Stack= " + player.Stack);
		}
			
		// The whole pool goes to one randomly chosen drawn player, who may also have paid in.
		int randomIndex = Random.Range (0, players.Count);
		DebugLog ("divideOtherPlayerChips; players[randIndex].Stack:" + players [randomIndex].Stack);
		players [randomIndex].Stack += redundantChips;
		DebugLog ("divideOtherPlayerChips; players[randIndex].Stack:" + players [randomIndex].Stack);

		// Drawn players with chips return to the other table; those at zero join the rank list as
		// busted.
		foreach (PokerPlayerInfo player in players) {
			if (player.Stack > 0) {
				mGameData.OtherTablePlayers.Add (player);
			} else {
				mPlayerRankList.Add (player);
			}
			UpdatePlayerInfoStack (player.PlayerId, player.Stack);
		}
			
		// Sorted ascending and then reversed, so the list runs from largest to smallest stack, and
		// getPlayerFromOtherTable takes the smallest stack first.
		mGameData.OtherTablePlayers = mGameData.OtherTablePlayers.OrderBy (x => x.Stack).ToList ();
		mGameData.OtherTablePlayers.Reverse ();
	}

	/// <summary>
	/// Fills this table up to the even share per table: ceil(total / ceil(total / tableSize)).
	/// Example: 3 here plus 6 elsewhere with tableSize 8 give 2 tables of 5, so 2 players are
	/// added; 7 here plus 5 elsewhere give 6 per table, so nobody is added.
	/// </summary>
	private void mergeTables() {
		if (mGameData.OtherTablePlayers.Count == 0) {
			return;
		}

		float totalPlayerAmount = mGameData.OtherTablePlayers.Count + mGameData.Players.Count;
		float tableAmount = Mathf.Ceil(totalPlayerAmount / mGameData.tableSize);
		float newTablePlayerAmount = Mathf.Ceil(totalPlayerAmount / tableAmount);

		DebugLog ("totalPlayerAmount:" + totalPlayerAmount + ", tableAmount:" + tableAmount + ", tablePlayerAmount:" + newTablePlayerAmount);

		// Free seats are 0–7 minus the occupied ones, and newcomers take the lowest free seats.
		// Every current SeatIndex must be in 0–7, or FindIndex returns −1 and RemoveAt throws.
		List<int> seatIndexPool = new List<int> { 0, 1, 2, 3, 4, 5, 6, 7 };
		for (int i = 0; i < mGameData.Players.Count; i++) {
			int usedIndex = seatIndexPool.FindIndex(a => a == mGameData.Players[i].SeatIndex);
			seatIndexPool.RemoveAt (usedIndex);
		}

		List<PokerPlayerInfo> newPlayers = new List<PokerPlayerInfo> ();

		while (mGameData.Players.Count < newTablePlayerAmount) {
			if (mGameData.OtherTablePlayers.Count == 0) {
				break;
			}
			PokerPlayerInfo newPlayer = getPlayerFromOtherTable ();
			newPlayer.SeatIndex = seatIndexPool [0];
			seatIndexPool.RemoveAt (0);
			mGameData.Players.Add (newPlayer);
			DebugLog ("$$$ ADD NEW PLAYER " + newPlayer.Name);
			newPlayers.Add (newPlayer);
		}

		mGameData.Players = mGameData.Players.OrderBy (x => x.SeatIndex).ToList ();
		// Lets EndRound listeners see which players just joined; handleEndRound resets the list
		// before every merge.
		mGameData.AddedPlayers = newPlayers;
	}

	/// <summary>
	/// Takes the last entry, which is the smallest stack after divideOtherPlayerChips sorts the
	/// list; the caller ensures the list is not empty.
	/// </summary>
	private PokerPlayerInfo getPlayerFromOtherTable() {
		int lastIndex = mGameData.OtherTablePlayers.Count - 1;
		PokerPlayerInfo targetPlayer = mGameData.OtherTablePlayers [lastIndex];
		mGameData.OtherTablePlayers.RemoveAt (lastIndex);
		return targetPlayer;
	}

	/// <summary>
	/// Survivors join the busted players, and the list is sorted by LastRoundPlayed, then by stack,
	/// both descending. Walking upward from the bottom, an entry that lasted longer or holds more
	/// chips than the one below gets rank i + 1. Example: rounds [10, 10, 7, 5] with stacks [800,
	/// 200, 0, 0] give ranks 1, 2, 3, 4.
	/// </summary>
	private void handleEndGame() {
		mPlayerRankList.AddRange (new List<PokerPlayerInfo>(mGameData.Players));
		mPlayerRankList.AddRange(new List<PokerPlayerInfo> (mGameData.OtherTablePlayers));
		mPlayerRankList = mPlayerRankList.OrderByDescending(l => l.LastRoundPlayed).ThenByDescending (s => s.Stack).ToList();

		int rank = mPlayerRankList.Count;
		int prevRoundPlayed = mPlayerRankList[0].LastRoundPlayed;
		long prevStack = mPlayerRankList[0].Stack;
		for (int i = mPlayerRankList.Count - 1; i >= 0; i--) {
			if (mPlayerRankList[i].LastRoundPlayed > prevRoundPlayed) {
				rank = i+1;
			} else if (mPlayerRankList[i].Stack > prevStack) {
				rank = i + 1;
			}

			prevRoundPlayed = mPlayerRankList[i].LastRoundPlayed;
			prevStack = mPlayerRankList[i].Stack;

			mPlayerRankList[i].Rank = rank;
		}

		// Stopping before announcing the result means no further decisions reach the engine.
		StopPoker();
		PokerEventHandler.EndGame(mPlayerRankList, false);
	}

	/// <summary>
	/// Coroutines still waiting in changeState see this flag after their delay and exit.
	/// </summary>
	private void handleStop() {
		mStopped = true;
	}

	void Update() {
		handleBettingUpdate ();
		handleCustomUpdate ();
	}

	/* PRIVATE METHODS */
	private void reset() {
		// Runs against the current mGameData, before either StartPoker replaces it; null lists are
		// skipped.
		mStopped = false;
		mGameData.RoundNumber = 0;

		if (mGameData.CurrentChipsPerPot != null) {
			mGameData.CurrentChipsPerPot.Clear ();
		}
		if (mGameData.Players != null) {
			mGameData.Players.Clear ();
		}
		if (mGameData.TableCards != null) {
			mGameData.TableCards.Clear ();
		}

		mForcedEndGame = false;
		mHumanPlayerBusted = false;
		mPlayerRankList.Clear ();
	}

	/// <summary>
	/// Linear search of this table only; it logs an error and returns null when no one sits at that
	/// seat.
	/// </summary>
	private PokerPlayerInfo GetPlayerOnSeat(int _seatIndex) {
	    int i;
	    for (i = 0; i < mGameData.Players.Count; i++) {
			if (mGameData.Players [i].SeatIndex == _seatIndex) {
				return mGameData.Players [i];
			}
		}

		DebugLogError ("NO PLAYER FOUND ON SEATINDEX: " + _seatIndex + ". (This should never happen)");
		return null;
	}

	/// <summary>
	/// Searches only this table's Players, not OtherTablePlayers; an unknown id logs an error and
	/// returns null.
	/// </summary>
	private PokerPlayerInfo GetPlayerById(int _playerId) {
	    int i;
	    for (i = 0; i < mGameData.Players.Count; i++) {
			if (mGameData.Players [i].PlayerId == _playerId) {
				return mGameData.Players [i];
			}
		}

		DebugLogError ("NO PLAYER FOUND WITH ID: " + _playerId + ". (This should never happen)");
		return null;
	}

	/// <summary>
	/// Keeps the TotalPlayers record in step with a changed stack, matching every entry with that
	/// id.
	/// </summary>
	private void UpdatePlayerInfoStack(int _playerId, long _stack) {
	    int i;
	    for (i = 0; i < mGameData.TotalPlayers.Count; i++) {
			if (mGameData.TotalPlayers [i].PlayerId == _playerId) {
				mGameData.TotalPlayers [i].Stack = _stack;
			}
		}
	}

	/// <summary>
	/// Finds the next seat clockwise by scanning the seat-sorted list for the first active seat
	/// above the start. It skips folded and all-in players. If no active seat is higher, it wraps
	/// to the lowest active seat: seats 0, 2 and 5 from start 5 give seat 0. It returns null when
	/// nobody is active.
	/// </summary>
	private PokerPlayerInfo GetNextActivePlayer(int _startSeatIndex) {
		PokerPlayerInfo nextActivePlayer = null;

	    int i;
	    for (i = 0; i < mGameData.Players.Count; i++) {
			if (mGameData.Players [i].Folded || mGameData.Players[i].AllIn) {
				continue;
			}

			if (nextActivePlayer == null) {
				nextActivePlayer = mGameData.Players [i];
			}

			if (mGameData.Players [i].SeatIndex > _startSeatIndex) {
				nextActivePlayer = mGameData.Players [i];
				break;
			}
		}

		if (nextActivePlayer == null) {
			DebugLog ("NO PLAYER FOUND NEXT TO SEATINDEX: " + _startSeatIndex + ". (All players have folded or are allin.)");
		}

		return nextActivePlayer;
	}

	/// <summary>
	/// Returns true when no active player still owes action. tableOfTwo is true when at most one
	/// player is neither folded nor all-in. A player with NONE or BIGBLIND is pending, unless
	/// tableOfTwo holds and they have already matched the highest total. Anyone who acted is
	/// pending only while behind the highest total. Example: A raises to 300, B calls 300, and C
	/// has only the big blind of 200, so C is pending until C calls.
	/// </summary>
	private bool CheckBettingRoundOver() {
		int leavingPlayer = 0;
		leavingPlayer = mGameData.Players.Count (x => x.Folded == true);
		leavingPlayer += mGameData.Players.Count (x => x.AllIn == true);
		bool tableOfTwo = leavingPlayer >= mGameData.Players.Count - 1;

		int notCheckedPlayers = 0;
	    int i;
	    for (i = 0; i < mGameData.Players.Count; i++) {
			if (mGameData.Players [i].Folded || mGameData.Players [i].AllIn) {
				continue;
			}

			if (mGameData.Players [i].LastAction == PokerAction.BIGBLIND) {
				notCheckedPlayers++;
				if (tableOfTwo && mGameData.Players [i].TotalBet == mGameData.CurrentHighestTotalBet) {
					notCheckedPlayers--;
				}
			} else if (mGameData.Players [i].LastAction == PokerAction.NONE) {
				notCheckedPlayers++;
				if(tableOfTwo && mGameData.Players [i].TotalBet == mGameData.CurrentHighestTotalBet){
					notCheckedPlayers--;
				}
			} else if (mGameData.Players [i].TotalBet < mGameData.CurrentHighestTotalBet) {
				notCheckedPlayers++;
			}
		}

		bool bettingRoundIsNotOver = notCheckedPlayers > 0;
		if (!bettingRoundIsNotOver) {
			return true;
		}

		return false;
	}

	/// <summary>
	/// Builds the final ranking for a forced end. Outside cash games, the chips are redistributed:
	/// each player but the last gets a third of what remains, and the last takes the rest. Example:
	/// 9000 across three players becomes 3000, 2000 and 4000. The human's identity is then swapped
	/// onto the entry at the requested place, counted by chips descending, so position 2 gives the
	/// human the 3000 entry. Cash games keep the list as built, without ranks.
	/// </summary>
	private void forceEndGame(bool leftTable){
		mPlayerRankList 			= new List<PokerPlayerInfo>(mGameData.Players);
		mPlayerRankList.AddRange(new List<PokerPlayerInfo> (mGameData.OtherTablePlayers));

		if (mGameData.pokerType != PokerType.CASH_GAME) {
			long endGamePot = mPlayerRankList.Sum (x => x.Stack + x.TotalBet);
			int len = mPlayerRankList.Count;
			for (int i = 0; i < len; i++) {
				if (i != (len - 1)) {
					mPlayerRankList [i].Stack = endGamePot / 3;
				} else {
					mPlayerRankList [i].Stack = endGamePot;
				}
				mPlayerRankList [i].TotalBet = 0;
				endGamePot -= mPlayerRankList [i].Stack;
			}

			// Sorting humans first lets the next lines capture the human's identity from entry 0.
			mPlayerRankList = mPlayerRankList.OrderByDescending (x => x.IsHuman).ToList ();
			PokerPlayerInfo userInfo = new PokerPlayerInfo ();

			userInfo.PlayerId = mPlayerRankList [0].PlayerId;
			userInfo.SeatIndex = mPlayerRankList [0].SeatIndex;
			userInfo.Name = mPlayerRankList [0].Name;
			userInfo.IsHuman = mPlayerRankList[0].IsHuman;

			mPlayerRankList = mPlayerRankList.OrderByDescending (x => (x.Stack + x.TotalBet)).ToList ();

			// The requested place is clamped to the last entry of the list.
			int index = mForcedEndPosition - 1;
			if (index > mPlayerRankList.Count - 1) {
				index = mPlayerRankList.Count - 1;
			}

			PokerPlayerInfo userFinalRank = new PokerPlayerInfo();
			userFinalRank.PlayerId = mPlayerRankList [index].PlayerId;
			userFinalRank.SeatIndex = mPlayerRankList [index].SeatIndex;
			userFinalRank.Name = mPlayerRankList [index].Name;
			userFinalRank.IsHuman = mPlayerRankList [index].IsHuman;

			// The human's entry takes over the identity of the player at the requested place, and
			// that place then receives the human's identity, which swaps the two; ranks follow
			// list order.
			for (int i = 0; i < mPlayerRankList.Count; i++) {
				if (mPlayerRankList [i].PlayerId == userInfo.PlayerId) {
					mPlayerRankList [i].PlayerId = userFinalRank.PlayerId;
					mPlayerRankList [i].SeatIndex = userFinalRank.SeatIndex;
					mPlayerRankList [i].Name = userFinalRank.Name;
					mPlayerRankList [i].IsHuman = userFinalRank.IsHuman;
				}
				mPlayerRankList [i].Rank = i + 1;
				DebugLog ("***** " + ((mPlayerRankList [i].Name != string.Empty) ? mPlayerRankList [i].Name : "YOU") + "; rank:" + mPlayerRankList [i].Rank); 
			}

			mPlayerRankList [index].PlayerId = userInfo.PlayerId;
			mPlayerRankList [index].SeatIndex = userInfo.SeatIndex;
			mPlayerRankList [index].Name = userInfo.Name;
			mPlayerRankList [index].IsHuman = userInfo.IsHuman;

			int rank = 1;
			DebugLog ("###### Rank list (total chips: " + mPlayerRankList.Sum (x => (x.Stack + x.TotalBet)) + ") ######");
			foreach (PokerPlayerInfo info in mPlayerRankList) {
				DebugLog ("# " + rank + ": " + info.Name + " (" + (info.Stack + info.TotalBet) + ")");

				rank++;
			}
			DebugLog ("#######################");
		}				
	
		StopPoker ();
		PokerEventHandler.EndGame(mPlayerRankList, leftTable);
	}

	/// <summary>
	/// Returns one list per table, holding 1 for an occupied seat and 0 for an empty one. With more
	/// players than seats, seats fill in order, and only the last table has trailing zeros. With
	/// one table, seat 0 is always filled, and a later seat may randomly stay empty (50%) only when
	/// the remaining players still fit in the seats after it and fewer than two seats in a row are
	/// already empty. Example: 4 players at 6 seats allow a gap at seat 1, since 4 − 1 + 1 &lt; 6.
	/// </summary>
	private List<List<int>> getSeatDistribution(float totalPlayers, float tableSize){
		List<List<int>> scheme = new List<List<int>>();
		string leftUnvisualized = string.Empty;
		int playersSeated = 0;
		int amountOfTables = Mathf.CeilToInt (totalPlayers / tableSize);

		int emptySeatsInARow = 0;

		for (int i = 0; i < amountOfTables * tableSize; i++) {
			int tableIndex = 0;
			if (totalPlayers > tableSize) {
				tableIndex = Mathf.FloorToInt (i / tableSize);
				if (scheme.Count < tableIndex + 1) {
					scheme.Add (new List<int> ());
				}
				if (playersSeated < totalPlayers) {
					scheme [tableIndex].Add (1);
					playersSeated++;
				} else {
					scheme [tableIndex].Add (0);
				}
			} else {
				if (scheme.Count < tableIndex + 1) {
					scheme.Add (new List<int> ());
				}
				bool fakePlayer = false;
				if (i > 0 && totalPlayers - playersSeated + i < tableSize && Random.Range (0, 2) == 0 && emptySeatsInARow < 2) {
					fakePlayer = true;
				}
				if (fakePlayer || playersSeated >= totalPlayers) {
					emptySeatsInARow++;
					leftUnvisualized += "0,";
					scheme [tableIndex].Add (0);
				} else {
					emptySeatsInARow = 0;
					leftUnvisualized += "1,";
					scheme [tableIndex].Add (1);
					playersSeated++;
				}
			}
		}
		return scheme;
	}

	/// <summary>
	/// Regular logs appear only when mDebugLogToggle is set, while DebugLogError always logs.
	/// </summary>
	private void DebugLog(string _message) {
		if (mDebugLogToggle) {
			Debug.Log (_message);
		}
	}

	private void DebugLogError(string _message) {
		Debug.LogError (_message);
	}
	/// <summary>
	/// Covers players at both tables, with stacks kept current by UpdatePlayerInfoStack.
	/// </summary>
	public List<PokerPlayerInfo> GetPlayers() {
		return mGameData.TotalPlayers;
	}

	private void handleCustomUpdate() {}

	/// <summary>
	/// Setting mForcedEndGame before stopping coroutines makes any later changeState exit at once,
	/// including the StopEngine transition that forceEndGame starts through StopPoker.
	/// </summary>
	public void ForceEndPokerGame(int _position = 1, bool leftTable = false) {
		mForcedEndPosition = _position;
		mForcedEndGame = true;
		StopAllCoroutines ();
		forceEndGame (leftTable);
	}

	/// <summary>
	/// The settings store the speed as an int, so 1.5 is saved as 1 and loaded that way on the next
	/// StartPoker; pass save false to keep it for this session only.
	/// </summary>
	public void SetSpeed(float _speed, bool save = true) {
		mSpeed = _speed;
		if (save) {
			SettingsData _settingsData = GameManager.Instance.LoadSettings();
			_settingsData.pokerSpeed = (int)mSpeed;
			GameManager.Instance.SaveSettings(_settingsData);
		}

		if (PokerEventHandler.PokerSpeedUpdated != null) {
			PokerEventHandler.PokerSpeedUpdated.Invoke ();
		}
	}

	/// <summary>
	/// Removes the same four handlers as StopPoker, so a destroyed engine receives no further
	/// events even if StopPoker never ran.
	/// </summary>
	void OnDestroy() {
		PokerEventHandler.ContinueEvent 		-= handleContinue;
		PokerEventHandler.HoldEvent 			-= handleHold;
		PokerEventHandler.PokerDecisionEvent    -= handleBettingAction;
	    PokerEventHandler.SkipRoundEvent -= handleSkipRound;

    }
}
