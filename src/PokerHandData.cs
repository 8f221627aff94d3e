using System;
using System.Collections.Generic;
using System.Linq;
using IxdeTo.PokerEngine.Core;
using UnityEngine;

/// <summary>
/// Class which deals with getting hand values and determing the winner of a hand
/// </summary>
public class PokerHandData
{
    /// <summary>
    /// Maps a hand value index to how many of its found cards decide the rank; cards past that
    /// count are treated as kickers.
    /// </summary>
    private Dictionary<int, int> CardsNeededForResult;

    public PokerHandData() {
        CardsNeededForResult = new Dictionary<int, int>()
        {
            {0, 1}, //Single
            {1, 2}, //Pair
            {2, 4}, //TwoPair
            {3, 3}, //ThreeOfAKind
            {4, 5}, //Straight
            {5, 5}, //Flush
            {6, 5}, //FullHouse
            {7, 4}, //FourOfAKind
            {8, 5}, //StraightFlush 
            {9, 5}, //RoyalFlush
        };
    }

    /// <summary>
    /// Get a players hand value
    /// </summary>
    /// <param name="_tableCards">List<CardInfo> List of cards on the table.</param>
    /// <param name="_playerCards">List<CardInfo> List of players cards.</param>
    /// <returns>PokerHandInfo the players hand info.</returns>
    public PokerHandInfo GetHandValue(List<CardInfo> _tableCards, List<CardInfo> _playerCards) {
        PokerHandInfo result = new PokerHandInfo();

        List<CardInfo> allcCards = new List<CardInfo>(_tableCards);
        allcCards.AddRange(_playerCards);

        HandPercentagesRO handPercentagesRO = ChanceCalculator.Instance.getBestHand(allcCards, _playerCards, 0, 0, string.Empty);
        // Every non-null result adds its cards, so several entries would append to the same lists
        // and the last one sets HandValue.
        foreach( HandFunctionRO item in handPercentagesRO ) {
            if( item == null )
                continue;

            if( item.foundHand == null )
                continue;

            result.HandValue = item.foundHand[ 0 ];
            // Throws KeyNotFoundException if the found hand value is outside 0 to 9.
            int cardsNeeded = CardsNeededForResult[ result.HandValue ];
            // Splits found cards in order, e.g. a pair (value 1) puts the first 2 cards in
            // CardsForResult and the rest in SideCards.
            for( int i = 0; i < item.foundHandCards.Count; i++ ) {
                if( i < cardsNeeded ) {
                    result.CardsForResult.Add( item.foundHandCards[ i ] );
                } else
                    result.SideCards.Add( item.foundHandCards[ i ] );
            }
        }
        return result;
    }

    /// <summary>
    /// Get players that won the hand
    /// </summary>
    /// <param name="_players">List<PokerPlayerInfo>  List of all players</param>
    /// <param name="_tableCards">List<CardInfo> List of cards on the table</param>
    /// <param name="_pots">List<PokerPotInfo> list of pots of the players</param>
    /// <returns>List<PokerHandInfo> List of players hand info, should usually only contain a single player</returns>
    public List<PokerHandInfo> GetWinners(List<PokerPlayerInfo> _players, List<CardInfo> _tableCards, List<PokerPotInfo> _pots) {
        List<PokerHandInfo> result = new List<PokerHandInfo>();
        List<PokerHandInfo> possibleResults = new List<PokerHandInfo>();

        for(int i = 0; i < _players.Count; i++) {
            PokerHandInfo phi = GetHandValue(_tableCards, _players[i].HandCards);
            phi.PlayerInfo = _players[i];
            // Each player keeps a reference to this result, so a later call overwrites it.
            phi.PlayerInfo.LastHandResult = phi;
            result.Add(phi);
        }

        result = result.OrderByDescending(x => x.HandValue).ToList();
        
        // Throws on an empty player list because result[0] does not exist.
        int bestHandValue = result[0].HandValue;

        foreach( var item in result ) {
            if( item.HandValue == bestHandValue ) {
                possibleResults.Add( item );
            }
        }
        
        // Reduce possible results using the results cards
        List<PokerHandInfo> toRemove = new List<PokerHandInfo>();
        // Compares the ranking cards position by position, keeping only hands that tie the highest
        // value at each position.
        for( int i = 0; i < CardsNeededForResult[ bestHandValue ]; i++ ) {
            // Sort the possible results by the result cards
            possibleResults = possibleResults.OrderByDescending( x => x.CardsForResult[ i ].Value ).ToList();
            // Find the highest value
            int highestValue = possibleResults[ 0 ].CardsForResult[ i ].Value;
            // For each result
            foreach( var item in possibleResults ) {
                // If the result is less than the highest value
                if( item.CardsForResult[ i ].Value < highestValue ) {
                    // Add for removal
                    toRemove.Add( item );
                }
            }
            // Remove from possible results
            foreach( var item in toRemove ) {
                // toRemove is never cleared, so hands removed earlier are simply not found again
                // and Remove returns false.
                possibleResults.Remove( item );
            }
        }
        // Reduce possible results using side cards
        if ( possibleResults.Count > 1 ) {
            // Do the same for side cards
            for ( int i = 0; i < possibleResults[ 0 ].SideCards.Count; i++ ) {
                // Sort the possible results by the result cards
                possibleResults = possibleResults.OrderByDescending( x => x.SideCards[ i ].Value ).ToList();
                // Find the highest value
                int highestValue = possibleResults[ 0 ].SideCards[ i ].Value;
                // For each result
                foreach ( var item in possibleResults ) {
                    // If the result is less than the highest value
                    if ( item.SideCards[ i ].Value < highestValue ) {
                        // Add for removal
                        toRemove.Add( item );
                    }
                }
                // Remove from possible results
                foreach ( var item in toRemove ) {
                    possibleResults.Remove( item );
                }
            }
        }

        // More than one entry means a tie across all ranking cards and kickers; the _pots argument
        // is not used.
        return possibleResults;
    }

    /// <summary>
    /// Builds the text but never outputs it.
    /// </summary>
    private void LogValues(PokerHandInfo _phi) {
        string text = string.Empty;
        foreach(var item in _phi.CardsForResult) {
            text = text + "Value: " + item.Value + ", Suit: " +item.Suit + " | ";
        }
        text = text + " ------------- ( ";
        foreach(var item in _phi.SideCards) {
            text = text + "Value: " + item.Value + ", Suit: " + item.Suit + " | ";
        }
        text = text + " )";
    }
}
