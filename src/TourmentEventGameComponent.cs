/*
 * Accumulates per-key bonus totals for the device player during one match. The constructor
 * resolves the event's bonus rules from its id. The start hook scores every starting card, and the
 * message hook scores each card put down and each skill used. All three paths merge their results
 * into one shared counter.
 */
using System;
using System.Collections.Generic;

using Random = UnityEngine.Random;

public class TourmentEventGameComponent : GameComponent
{
    public TourmentEventData CurrentEvent;
    public int eventId = -1;
    /// <summary>
    /// Per-key running totals, written only through AddCounter.
    /// </summary>
    public Dictionary<int, int> BonusCounter = new Dictionary<int, int>();

    public TourmentEventGameComponent(int eventId)
    {
        this.eventId = eventId;
        CurrentEvent = EventInterface.GetEventByID(eventId) as TourmentEventData;
    }

    public override void OnGameStarted(GameManager game, int startingPlayer, bool specifiedInitialState)
    {
        CardData[] devicePlayerCards = game.Options.Cards[game.Options.DevicePlayer];
        for (int i = 0; i < devicePlayerCards.Length; ++i)
            AddCounter(EventHelper.GetBonusForPutPossesion(CurrentEvent.Bonus, devicePlayerCards[i]));    
    }

    public override void OnGameMessage(GameManager game, GameMessage msg)
    {
        // Both branches count only messages from the device player, so the opponent's cards and
        // skills never add bonus.
        if (msg.Type == GameMessageType.ON_CARD_PUT)
        {
            if (msg.Player == game.Options.DevicePlayer)
            {
                int cardId = msg.IntParameters[GameMessageParameter.CardId];
                CardData playedCard = game.Data.GetCardDataForLocalId(cardId);
                AddCounter(EventHelper.GetBonusForPutCard(CurrentEvent.Bonus, playedCard));
            }
        }

        if (msg.Type == GameMessageType.BEFORE_SKILL)
        {
            if (msg.Player == game.Options.DevicePlayer)
                AddCounter(EventHelper.GetBonusForSkillUsage(CurrentEvent.Bonus, msg.IntParameters[GameMessageParameter.SkillId]));
        }
    }

    /// <summary>
    /// What the game over reports for the event: its id and the device player's ranking and participation points
    /// for a win or not (EventHelper.GetTourmentEventPoints), which the server adds to the player's entry.
    /// </summary>
    public Sfs2X.Entities.Data.SFSObject GetGameOverParameters(bool win)
    {
        int rankingPoints, participationPoints;
        EventHelper.GetTourmentEventPoints(CurrentEvent, BonusCounter, win, out rankingPoints, out participationPoints);
        Sfs2X.Entities.Data.SFSObject parameters = new Sfs2X.Entities.Data.SFSObject();
        parameters.PutInt(SFSAPIExtensionInternalKeys.KEY_EVENT_ID, eventId);
        parameters.PutInt(SFSAPIExtensionInternalKeys.KEY_EVENT_RANKING_POINTS, rankingPoints);
        parameters.PutInt(SFSAPIExtensionInternalKeys.KEY_EVENT_PARTICIPATION_POINTS, participationPoints);
        return parameters;
    }

    /// <summary>
    /// A null result means no bonus and is skipped. Example: totals {3:2} merged with {3:5, 7:1}
    /// give {3:7, 7:1}.
    /// </summary>
    private void AddCounter(Dictionary<int, int> toAdd)
    {
        if (toAdd == null)
            return;

        foreach (var kvp in toAdd)
        {
            BonusCounter.SetValue(kvp.Key, BonusCounter.SafeGet(kvp.Key, 0) + kvp.Value);
        }
    }
}
