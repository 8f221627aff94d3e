using System;
using System.Collections.Generic;

/// <summary>
/// Every action of a game in order, by player and betting round; saved and resumed with the game.
/// </summary>
[Serializable]
public class PokerMemory
{
	public List<PokerMemoryAction> Actions = new List<PokerMemoryAction>();

	public void UpdateMemory(int _playerId, PokerAction _action, RoundState _roundState) {
		Actions.Add(new PokerMemoryAction { PlayerId = _playerId, Action = _action, RoundState = _roundState });
	}
}

[Serializable]
public class PokerMemoryAction
{
	public int PlayerId;
	public PokerAction Action;
	public RoundState RoundState;
}
