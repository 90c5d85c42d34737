/*
 * Rule queries over the two-player table state held by the game manager. Most helpers walk both
 * players' game slots in order, player 0 then player 1, slot index ascending. They skip slots
 * whose top card id is negative, and filter by side, position relative to a source card, element
 * and targetability. The card and slot lists they return feed the list-set helpers, the no-target
 * alert choice and the element tallies. The damage helpers combine card, slot and pledge values
 * with the table's multiplier. The game-over check writes its verdict into the shared
 * GameLogic.IsGameOver flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GameLogicHelper
{
    /// <summary>
    /// Resolves the card to its local id, then to its table position, and returns the player index
    /// that position belongs to.
    /// </summary>
    public static int GetPlayer(GameManager game, CardData card)
    {
        return GameHelper.GetPlayer(game.Data.GetCardPosition(game.Data.GetLocalIdForCardData(card)));
    }

    /// <summary>
    /// Hit power is the losing card's value plus its slot's value, plus the slot's pledge value
    /// when countPledge is set, clamped at zero. For example, value 3, pledge 2 and slot -6 give
    /// -1, which returns 0.
    /// </summary>
    public static int GetHitPower(GameManager game, CardData loser, bool countPledge)
    {
        int player = GetPlayer(game, loser);
        // The slot is looked up on the loser's own side, using the position found the same way
        // GetPlayer finds it.
        GameSlotData slot = game.Data.Players[player].GetGameSlot(game.Data.GetCardPosition(game.Data.GetLocalIdForCardData(loser)));
        return Mathf.Max((loser.Value + (countPledge ? slot.GetPledgeValue(game) : 0) + slot.Value), 0);
    }

    /// <summary>
    /// The multiplier applies only when the winning card sits exactly on the multiplier's position;
    /// otherwise damage is multiplied by 1.
    /// </summary>
    public static int GetHitMultiplier(GameManager game, CardData winner)
    {
        if (game.Data.GetCardPosition(game.Data.GetLocalIdForCardData(winner)) == game.Data.Multiplier.Position)
        {
            return game.Data.Multiplier.Value;
        }
        else
        {
            return 1;
        }
    }

    /// <summary>
    /// Returns the local ids of the top cards that the effect of cardId reaches. Positions are
    /// compared by slot index only, so with ParameterOwner.All, Neighbour at index 2 matches
    /// indices 1 and 3 on both sides.
    /// </summary>
    public static List<int> GetCardsInScope(GameManager game, int cardId, ParameterScope scope, ParameterOwner owner, ParameterElement element, ParameterChoose choose)
    {
        List<int> cardIds = new List<int>();

        int cardPlayer, cardIndex;
        // cardPlayer and cardIndex locate the source card and anchor the owner and position
        // filters below.
        GameHelper.GetTableSlotInfo(game.Data.GetCardPosition(cardId), out cardPlayer, out cardIndex);

        for (int i = 0; i < 2; i++)
        {
            for (int j = 0; j < game.Data.Players[i].GameSlots.Length; j++)
            {
                int curCardId = game.Data.Players[i].GameSlots[j].TopCard;
                if (curCardId < 0) continue;

                CardData curCard = game.Data.GetCardDataForLocalId(curCardId);
                // Any element value not listed here, such as Off, lets every element through.
                switch (element)
                {
                    case ParameterElement.Fire:
                        if (curCard.Element != CardElement.Fire) continue;
                        break;
                    case ParameterElement.Water:
                        if (curCard.Element != CardElement.Water) continue;
                        break;
                    case ParameterElement.Wood:
                        if (curCard.Element != CardElement.Wood) continue;
                        break;
                    case ParameterElement.Ash:
                        if (curCard.Element != CardElement.Ash) continue;
                        break;
                }

                switch (owner)
                    {
                        case ParameterOwner.Player:
                            if (i != cardPlayer) continue;
                            break;
                        case ParameterOwner.Enemy:
                            if (i == cardPlayer) continue;
                            break;
                    }

                CardData card = game.Data.GetCardDataForLocalId(curCardId);
                bool isTargetable = true;
                // Targetability is checked only when choose is True. A card is then excluded if
                // its untargetable skill is passive, or is on-trigger and still waiting for its
                // conditions.
                if (choose == ParameterChoose.True && card.ContainsSkillById(MechanicsId.UNTARGETABLE) && 
                    ((card.GetSkillById(MechanicsId.UNTARGETABLE).Activation == ParameterActivation.Passive ||
                            ((card.GetSkillById(MechanicsId.UNTARGETABLE).Activation == ParameterActivation.OnTrigger) && card.GetSkillById(MechanicsId.UNTARGETABLE).SkillState == Skill.State.WaitingForConditions))
                    )) isTargetable = false;

                switch (scope)
                {
                    case ParameterScope.All:
                        if (isTargetable)
                        cardIds.Add(curCardId);
                        break;
                    case ParameterScope.Neighbour:
                        if (Mathf.Abs(j - cardIndex) == 1 && isTargetable)
                            cardIds.Add(curCardId);
                        break;
                    case ParameterScope.Other:
                        if (j != cardIndex && isTargetable)
                            cardIds.Add(curCardId);
                        break;
                    // This selects the source position regardless of targetability, so a card can
                    // always pick itself.
                    case ParameterScope.This:
                        if (j == cardIndex)
                            cardIds.Add(curCardId);
                        break;
                }
            }
        }

        return cardIds;
    }

    /// <summary>
    /// Same side and position rules as GetCardsInScope, but with no element or targetability
    /// filter. Empty slots are included, since the top card is not checked. Slot ids are returned
    /// cast to int.
    /// </summary>
    public static List<int> GetSlotsInScope(GameManager game, int cardId, ParameterScope scope, ParameterOwner owner)
    {
        List<int> slotIds = new List<int>();

        int cardPlayer, cardIndex;
        GameHelper.GetTableSlotInfo(game.Data.GetCardPosition(cardId), out cardPlayer, out cardIndex);

        for (int i = 0; i < 2; i++)
        {
            for (int j = 0; j < game.Data.Players[i].GameSlots.Length; j++)
            {
                int curCardId = game.Data.Players[i].GameSlots[j].TopCard;
                SlotID curSlotId = game.Data.Players[i].GameSlots[j].Id;

                switch (owner)
                    {
                        case ParameterOwner.Player:
                            if (i != cardPlayer) continue;
                            break;
                        case ParameterOwner.Enemy:
                            if (i == cardPlayer) continue;
                            break;
                    }

                switch (scope)
                {
                    case ParameterScope.All:
                        slotIds.Add((int)curSlotId);
                        break;
                    case ParameterScope.Neighbour:
                        if (Mathf.Abs(j - cardIndex) == 1)
                            slotIds.Add((int)curSlotId);
                        break;
                    case ParameterScope.Other:
                        if (j != cardIndex)
                            slotIds.Add((int)curSlotId);
                        break;
                    case ParameterScope.This:
                        if (j == cardIndex)
                            slotIds.Add((int)curSlotId);
                        break;
                }
            }
        }

        return slotIds;
    }

    /// <summary>
    /// Picks an alert id for when an effect may have nothing to act on. With no cards in scope, the
    /// id depends on owner and scope. With cards in scope, the id is fixed per requested element,
    /// and 537 is returned when no element is requested.
    /// </summary>
    public static int GetAlertId(GameManager game, int cardId, ParameterScope scope, ParameterOwner owner, ParameterElement element, ParameterChoose choose = ParameterChoose.False)
    {
        //Check if there are any cards in scope on the table first.
        List<int> playerCards = GameLogicHelper.GetCardsInScope(game, cardId, scope, owner, ParameterElement.Off, choose);
        if (playerCards.Count == 0)
        {
            // Combinations with no case here, such as Player with This or All with This, fall
            // through to the element switch even when nothing is in scope.
            switch (owner)
            {
                case ParameterOwner.Player:
                    switch (scope)
                    {
                        case ParameterScope.All:
                            return 527;
                        case ParameterScope.Neighbour:
                            return 522;
                        case ParameterScope.Other:
                            return 523;
                    }
                    break;

                case ParameterOwner.Enemy:
                    switch (scope)
                    {
                        case ParameterScope.All:
                            return 526;
                        case ParameterScope.Neighbour:
                            return 528;
                        case ParameterScope.Other:
                            return 529;
                        case ParameterScope.This:
                            return 524;
                    }
                    break;

                case ParameterOwner.All:
                    switch (scope)
                    {
                        case ParameterScope.All:
                            return 532;
                        case ParameterScope.Neighbour:
                            return 530;
                        case ParameterScope.Other:
                            return 531;
                    }
                    break;
            }
        }

        //Else, we just need to check that the right element is present.
        switch (element)
        {
            case ParameterElement.Fire:
                return 534;
            case ParameterElement.Water:
                return 535;
            case ParameterElement.Wood:
                return 536;
            case ParameterElement.Ash:
                return 533;
        }

        return 537;
    }

    /// <summary>
    /// Lists every occupied slot's top card, player 0's slots first, so the order is stable across
    /// calls on the same table.
    /// </summary>
    public static List<int> GetCardsTable(GameManager game)
    {
        List<int> cards = new List<int>();

        for (int i = 0; i < 2; i++)
        {
            for (int j = 0; j < game.Data.Players[i].GameSlots.Length; j++)
            {
                int curCardId = game.Data.Players[i].GameSlots[j].TopCard;
                if (curCardId >= 0)
                    cards.Add(curCardId);
            }
        }

        return cards;
    }

    /// <summary>
    /// Maps each card id to its current table position, keeping the input order and length.
    /// </summary>
    public static List<SlotID> CardsToSlots(GameManager game, List<int> cards)
    {
        List<SlotID> slots = new List<SlotID>();

        for (int i = 0; i < cards.Count; i++)
        {
            slots.Add(game.Data.GetCardPosition(cards[i]));
        }

        return slots;
    }

    /// <summary>
    /// Equal values make both Greater and Smaller false; Off, or any other comparison, always
    /// passes.
    /// </summary>
    public static bool CompareCardValues(CardData playerCard, CardData enemyCard, ParameterComparison comparison)
    {
        switch (comparison)
        {
            case ParameterComparison.Greater:
                return playerCard.Value > enemyCard.Value;
            case ParameterComparison.Smaller:
                return playerCard.Value < enemyCard.Value;
            case ParameterComparison.Off:
                return true;
        }

        return true;
    }

    /// <summary>
    /// Returns A itself, with B's missing items appended, so the caller's first list is changed in
    /// place. Duplicates already in A are kept.
    /// </summary>
    public static List<int> SetUnion(List<int> A, List<int> B)
    {
        List<int> AuB = A;

        for (int i = 0; i < B.Count; i++)
        {
            if (!AuB.Contains(B[i])) AuB.Add(B[i]);
        }

        return AuB;
    }

    /// <summary>
    /// Builds a new list in A's order, keeping A's duplicates whenever B contains the value.
    /// </summary>
    public static List<int> SetIntersection(List<int> A, List<int> B)
    {
        List<int> AnB = new List<int>();

        for (int i = 0; i < A.Count; i++)
        {
            if (B.Contains(A[i])) AnB.Add(A[i]);
        }

        return AnB;
    }

    /// <summary>
    /// Builds a new list of A's items that B lacks, in A's order; neither input is changed.
    /// </summary>
    public static List<int> SetComplement(List<int> A, List<int> B)
    {
        List<int> AuB = new List<int>();

        for (int i = 0; i < A.Count; i++)
        {
            if (!B.Contains(A[i])) AuB.Add(A[i]);
        }

        return AuB;
    }

    /// <summary>
    /// A player is down when HP is at or below the hit they take. Both down sets IsGameOver to 2;
    /// one down sets it to the other player's index. If neither is down, the flag is left
    /// unchanged. For example, with p1=0, p2=1, HP 5 and 8, and hits 5 and 3, player 0 is down and
    /// the flag becomes 1.
    /// </summary>
    public static void CheckGameOver(GameManager game, int p1, int p2, int hit1, int hit2)
    {
        if (game.Data.Players[p1].HP <= hit1 && game.Data.Players[p2].HP <= hit2)
        {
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

    /// <summary>
    /// A strictly larger count takes the lead, while a tie with the current leader resets the
    /// result to Off. Counts Fire 2, Water 2, Wood 3 give Wood. Counts Fire 3, Water 3 give Off. An
    /// empty table also gives Off.
    /// </summary>
    public static ParameterElement GetMostCommonElement(GameManager game)
    {
        Dictionary<CardElement, int> elementsOnTable = GetElementsOnTable(game);
        ParameterElement mostCommon = ParameterElement.Off;
        int mostCommonAmount = 0;

        foreach (var element in elementsOnTable.Keys)
        {
            if (elementsOnTable[element] > mostCommonAmount)
            {
                mostCommonAmount = elementsOnTable[element];
                mostCommon = GameLogicHelper.MapCardElementToParameterElement(element);
            }
            else
            {
                if (elementsOnTable[element] == mostCommonAmount)
                {
                    mostCommon = ParameterElement.Off;
                }
            }
        }

        return mostCommon;
    }

    /// <summary>
    /// The tally holds only elements that are present, so every count is at least 1, and the start
    /// value of 99 is replaced by the first entry. Counts Fire 2, Water 1, Wood 2 give Water,
    /// because the later 2 neither beats nor ties the current 1. Counts Fire 1, Water 1 give Off.
    /// </summary>
    public static ParameterElement GetLessCommonElement(GameManager game)
    {
        Dictionary<CardElement, int> elementsOnTable = GetElementsOnTable(game);
        ParameterElement lessCommon = ParameterElement.Off;
        int lessCommonAmount = 99;

        foreach (var element in elementsOnTable.Keys)
        {
            if (elementsOnTable[element] < lessCommonAmount && elementsOnTable[element] > 0)
            {
                lessCommonAmount = elementsOnTable[element];
                lessCommon = GameLogicHelper.MapCardElementToParameterElement(element);
            }
            else
            {
                if (elementsOnTable[element] == lessCommonAmount)
                {
                    lessCommon = ParameterElement.Off;
                }
            }
        }

        return lessCommon;
    }

    /// <summary>
    /// Counts top cards per element. Absent elements get no key at all, rather than a zero entry.
    /// </summary>
    public static Dictionary<CardElement, int> GetElementsOnTable(GameManager game)
    {
        Dictionary<CardElement, int> elementsOnTable = new Dictionary<CardElement, int>();
        List<int> table = GameLogicHelper.GetCardsTable(game);

        for (int i = 0; i < table.Count; i++)
        {
            CardData curCard = game.Data.GetCardDataForLocalId(table[i]);

            if (elementsOnTable.ContainsKey(curCard.Element))
            {
                elementsOnTable[curCard.Element] += 1;
            }
            else
            {
                elementsOnTable.Add(curCard.Element, 1);
            }
        }

        return elementsOnTable;
    }

    /// <summary>
    /// Any element without a matching case maps to Off.
    /// </summary>
    public static ParameterElement MapCardElementToParameterElement(CardElement element)
    {
        switch (element)
        {
            case CardElement.Ash:
                return ParameterElement.Ash;
            case CardElement.Fire:
                return ParameterElement.Fire;
            case CardElement.Water:
                return ParameterElement.Water;
            case CardElement.Wood:
                return ParameterElement.Wood;
        }

        return ParameterElement.Off;
    }
}
