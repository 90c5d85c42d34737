/*
 * Game-rule queries and set helpers over a two-player table of card slots, all read from
 * game.Data. Targeting starts from a source card: its slot position gives its player and column,
 * and GetCardsInScope or GetSlotsInScope filter both players' slots by owner, distance from that
 * column and, for cards, element. GetAlertId runs the card filter with no element filter to pick a
 * message id. The element statistics count the top cards on the table and map the winning element
 * to a ParameterElement. CheckGameOver is the only member that writes shared state, the static
 * GameLogic.IsGameOver.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameLogicHelper
{
    public static int GetPlayer( GameManager game, CardData card )
    {
        // Resolves the card's local id, then its slot position, and asks GameHelper which player
        // owns that position.
        return GameHelper.GetPlayer( game.Data.GetCardPosition(game.Data.GetLocalIdForCardData(card)) );
    }
    public static int GetHitPower( GameManager game, CardData loser, bool countPledge )
    {
        int Owner = GetPlayer(game, loser); 
        // The slot is looked up in the owner's own slot list using the card's current position, so
        // the card must be on the table.
        GameSlotData slot = game.Data.Players[Owner].GetGameSlot(game.Data.GetCardPosition(game.Data.GetLocalIdForCardData(loser)));                
        // Sums card value, optional pledge and slot bonus, then clamps at zero: value 3, pledge 2,
        // slot -7 gives max(-2, 0) = 0.
        return Mathf.Max(loser.Value + (countPledge ? slot.GetPledgeValue( game ) : 0) + slot.Value, 0);
    }

    public static int GetHitMultiplier( GameManager game, CardData winner )
    {
        // The bonus applies only when the winner sits exactly on the multiplier's slot; any other
        // position gives a factor of 1.
        if( game.Data.GetCardPosition(game.Data.GetLocalIdForCardData(winner)) == game.Data.Multiplier.Position ) 
            return game.Data.Multiplier.Value;
        else
            return 1;                
    }

    public static List<int> GetCardsInScope(GameManager game, int cardId, ParameterScope scope, ParameterOwner owner, ParameterElement element)
    {

        List<int> cards = new List<int>();
        int col, player;
        
        // player and col describe the source card's own slot, and every scope test below is
        // measured against them.
        GameHelper.GetTableSlotInfo( game.Data.GetCardPosition(cardId), out player, out col );
        
        // Both players' rows are scanned, and the column index i is compared to col in either row,
        // so Neighbour with owner All takes adjacent columns on both sides.
        for( int p = 0; p < 2; p++ )
        {
            for( int i = 0; i < game.Data.Players[p].GameSlots.Length; i++ )
            {
                #region COMPATIBLE WITH null
                int card = game.Data.Players[p].GameSlots[i].TopCard;
                // A negative TopCard marks an empty slot, which can never be a target.
                if( card < 0 ) continue;
                #endregion
                CardData cd = game.Data.GetCardDataForLocalId(card);
                // The filters run in order (element, then owner, then scope), and any failed
                // filter skips the slot; Off and All pass everything.
                switch( element ){
                    case ParameterElement.Fire: if(cd.Element != CardElement.Fire) continue; break;
                    case ParameterElement.Water: if(cd.Element != CardElement.Water) continue; break;
                    case ParameterElement.Wood: if(cd.Element != CardElement.Wood) continue; break;
                    case ParameterElement.Ash: if(cd.Element != CardElement.Ash) continue; break;
                    case ParameterElement.Off: break;
                }
                
                switch( owner ){
                    case ParameterOwner.Player: if( p != player) continue; break;
                    case ParameterOwner.Enemy: if(p == player) continue; break;
                    case ParameterOwner.All: break;
                }
                switch (scope) {
                    case ParameterScope.All: {
                            cards.Add(card);
                        } break;
                    case ParameterScope.Neighbour: {
                            // Neighbour means exactly one column away: with col 2, only columns 1
                            // and 3 qualify, and the source column itself does not.
                            if (Mathf.Abs(i - col) == 1) {
                                cards.Add(card);
                            }
                        } break;
                    case ParameterScope.Other: {
                            if (i != col ) {
                                cards.Add(card);
                            }
                        } break;
                    case ParameterScope.This: {
                            if (i == col) {
                                cards.Add(card);
                            }
                        } break;
                }
            }
        }
        return cards;
    }

    public static List<int> GetSlotsInScope(GameManager game, int cardId, ParameterScope scope, ParameterOwner owner)
    {

        List<int> cards = new List<int>();
        int col, player;

        // Same owner and scope rules as GetCardsInScope, but empty slots are kept and there is no
        // element filter, so the result lists slot ids rather than card ids.
        GameHelper.GetTableSlotInfo(game.Data.GetCardPosition(cardId), out player, out col);

        for (int p = 0; p < 2; p++) {
            for (int i = 0; i < game.Data.Players[p].GameSlots.Length; i++) {
                #region COMPATIBLE WITH null
                int card = game.Data.Players[p].GameSlots[i].TopCard;
                SlotID slotId = game.Data.Players[p].GameSlots[i].Id;
                #endregion

                switch (owner) {
                    case ParameterOwner.Player: if (p != player) continue; break;
                    case ParameterOwner.Enemy: if (p == player) continue; break;
                    case ParameterOwner.All: break;
                }
                switch (scope) {
                    case ParameterScope.All: {
                            cards.Add((int)slotId);
                        } break;
                    case ParameterScope.Neighbour: {
                            if (Mathf.Abs(i - col) == 1) {
                                cards.Add((int)slotId);
                            }
                        } break;
                    case ParameterScope.Other: {
                            if (i != col ) {
                                cards.Add((int)slotId);
                            }
                        } break;
                    case ParameterScope.This: {
                            if (i == col) {
                                cards.Add((int)slotId);
                            }
                        } break;
                }
            }
        }
        return cards;
    }

    public static int GetAlertId(GameManager game, int cardId, ParameterScope scope, ParameterOwner owner, ParameterElement element)
    {
        // The emptiness test ignores the element argument, so a scope that holds only cards of
        // other elements still counts as not empty.
        List<int> cards = GetCardsInScope(game, cardId, scope, owner, ParameterElement.Off);
        if( cards.Count == 0 )
        {
            // When nothing is in scope, the id depends on owner and scope; Player or All with
            // scope This has no case here and falls through to the element ids below.
            switch( owner )
            {
                case ParameterOwner.Player: 
                    switch(scope)
                    {
                        case ParameterScope.All: return 527;
                        case ParameterScope.Neighbour: return 522;
                        case ParameterScope.Other: return 523;
                    }
                    break;
                case ParameterOwner.Enemy: 
                    switch(scope)
                    {
                        case ParameterScope.All: return 526;
                        case ParameterScope.Neighbour: return 528;
                        case ParameterScope.Other: return 529;
                        case ParameterScope.This: return 524;
                    }
                    break;
                case ParameterOwner.All: 
                    switch(scope)
                    {
                        case ParameterScope.All: return 532;
                        case ParameterScope.Neighbour: return 530;
                        case ParameterScope.Other: return 531;
                    }
                    break;
            }
        }

        // When cards are in scope, or no owner/scope id matched, the id is chosen by element
        // alone.
        switch( element ){
            case ParameterElement.Fire: return 534;
            case ParameterElement.Water: return 535;
            case ParameterElement.Wood: return 536;
            case ParameterElement.Ash: return 533;
            case ParameterElement.Off: return 537;
        }

        return 537;  // FALLBACK
    }

    #region CUSTOM HELPERS

    /// <summary>
    /// Collects the top card of every occupied slot for both players, player 0 first, in slot
    /// order.
    /// </summary>
    public static List<int> GetCardsTable( GameManager game )
    {
        List<int> result = new List<int>();
        for( int p = 0; p < 2; p++ )
        {
            for( int i = 0; i < game.Data.Players[p].GameSlots.Length; i++ )
            {
                int card = game.Data.Players[p].GameSlots[i].TopCard;
                if( card >= 0 )
                {
                    result.Add(card);
                }
            }
        }
        return result;
    }

    public static List<SlotID> CardsToSlots(GameManager game, List<int> cards)
    {
        List<SlotID> result = new List<SlotID>();
        for (int i = 0; i < cards.Count; i++)
        {
            // Each card is mapped through its current position, so the result lines up index by
            // index with the input list.
            result.Add(game.Data.GetCardPosition(cards[i]));
        }

        return result;
    }

    public static bool CompareCardValues( CardData playerCard, CardData enemyCard, ParameterComparison comparison)
    {
        // Off, or any value not listed, makes the comparison pass; equal values fail both Greater
        // and Smaller.
        switch( comparison )
        {
            case ParameterComparison.Greater:
            {
                return playerCard.Value > enemyCard.Value;
            }
            case ParameterComparison.Smaller:
            {
                return playerCard.Value < enemyCard.Value;
            }
            case ParameterComparison.Off:
            {
                return true;
            }
        }
        return true;
    }

    public static List<int> SetUnion( List<int> A, List<int> B)
    {
        // result is the same list object as A, so A itself is extended in place and also returned;
        // B's items already in A are not added twice.
        List<int> result = A;
        for( int i = 0; i < B.Count; i++ )
        {
            if( !result.Contains(B[i]) )
            {
                result.Add(B[i]);
            }
        }
        return result;
    }

    public static List<int> SetIntersection( List<int> A, List<int> B )
    {
        // Keeps A's order and repeats; each Contains is a linear scan, so the cost grows as
        // A.Count times B.Count.
        List<int> result = new List<int>();
        for( int i = 0; i < A.Count; i++ )
        {
            if( B.Contains(A[i]) )
            {
                result.Add(A[i]);
            }
        }
        return result;
    }

    public static List<int> SetComplement( List<int> A, List<int> B )
    {
        // Returns the items of A that are not in B, in A's order.
        List<int> result = new List<int>();
        for( int i = 0; i < A.Count; i++ )
        {
            if( !B.Contains( A[i] ) )
            {
                result.Add( A[i] );
            }
        }
        return result;
    }

    public static void CheckGameOver(GameManager game, int p1, int p2, int hit1, int hit2)
    {
        // hit1 and hit2 are the damage about to land on p1 and p2; HP equal to the hit counts as
        // defeat.
        if (game.Data.Players[p1].HP <= hit1 && game.Data.Players[p2].HP <= hit2)
        {
            // Both defeated gives 2, one defeated gives the other player's index, and if neither
            // falls the existing value is left unchanged.
            GameLogic.IsGameOver = 2;
        }
        else if (game.Data.Players[p1].HP <= hit1)
        {
            GameLogic.IsGameOver = p2;
        }
        else if (game.Data.Players[p2].HP <= hit2)
        {
            GameLogic.IsGameOver = p1;
        }
    }

    public static ParameterElement GetMostCommonElement( GameManager game )
    {
        Dictionary<CardElement, int> elements = GetElementsOnTable(game);
        ParameterElement result = ParameterElement.Off;
        int calculated = 0;
        // A strictly higher count takes the lead, and a tie with the current leader resets the
        // result to Off. With Fire 3, Water 3, Wood 1 the result is Off, but a later Ash 4 would
        // still take the lead because its count is above 3.
        foreach( CardElement e in elements.Keys )
        {
            if( elements[e] > calculated ){
                calculated = elements[e];
                result = MapCardElementToParameterElement(e);
            }
            else if(elements[e] == calculated){
                result = ParameterElement.Off;
            }
        }
        return result;
    }

    public static ParameterElement GetLessCommonElement(GameManager game)
    {
        Dictionary<CardElement, int> elements = GetElementsOnTable(game);
        ParameterElement result = ParameterElement.Off;
        // 99 acts as a start value above any count, and only elements with a count above zero are
        // eligible.
        int calculated = 99;
        foreach (CardElement e in elements.Keys)
        {
            // Mirrors GetMostCommonElement: a strictly lower count takes over and a tie with the
            // current minimum gives Off. With Fire 1, Water 2, Wood 1 the result is Off.
            if (elements[e] < calculated && elements[e] > 0 )
            {
                calculated = elements[e];
                result = MapCardElementToParameterElement(e);
            }
            else if (elements[e] == calculated)
            {
                result = ParameterElement.Off;
            }
        }
        return result;
    }

    public static Dictionary<CardElement, int> GetElementsOnTable(GameManager game)
    {
        // Only elements present on the table get a key, so an empty table yields an empty
        // dictionary and both element queries then return Off.
        Dictionary<CardElement, int> elementos = new Dictionary<CardElement, int>();
        List<int> cards = GetCardsTable(game);

        for( int i = 0; i < cards.Count; i++ )
        {
            CardData card = game.Data.GetCardDataForLocalId(cards[i]);
            if( elementos.ContainsKey(card.Element) )
            {
                elementos[card.Element]++;
            }
            else
            {
                elementos.Add(card.Element, 1);
            }
        }
        return elementos;
    }

    public static ParameterElement MapCardElementToParameterElement(CardElement element)
    {
        // Any CardElement without a case here maps to Off, the same value the element queries use
        // for a tie or an empty table.
        switch( element )
        {
            case CardElement.Ash:
            {
                return ParameterElement.Ash;
            }
            case CardElement.Fire:
            {
                return ParameterElement.Fire;
            }
            case CardElement.Water:
            {
                return ParameterElement.Water;
            }
            case CardElement.Wood:
            {
                return ParameterElement.Wood;
            }
        }

        return ParameterElement.Off;
    }
    #endregion
}
