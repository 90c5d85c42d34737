/*
 * Collects the choices a player may make and hands the picked one back to the game through a
 * callback. The game enables choices one by one, each passing an optional filter, then calls
 * Choose; a subclass presents them, or after EndAsSoonAsPossible a pick is made automatically.
 * BroadcastChoice accepts only the first answer per Choose, clears the list while notifying the
 * subclass of each removed choice, and then invokes the callback. Automatic mode lasts until an
 * END_ROUND_DONE message arrives.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class PlayerChoiceInfo
{
    public ChoiceType Type;

    public ChoiceSubtype Subtype;

    public int ElementID;

    public int InitialCard;

    public int InitialSkill;

    public override string ToString()
    {
        return string.Format("Choice: [Type = {0}, Subtype = {1}, Element = {2}, InitialCard = {3}, InitialSkill = {4}]", Type, Subtype, ElementID, InitialCard, InitialSkill);
    }

    public static PlayerChoiceInfo Cancel
    {
        get
        {
            return new PlayerChoiceInfo { Type = ChoiceType.Cancel };
        }
    }
}

public abstract class PlayerInterface : GameListenerAdapter
{
    public delegate void ChoiceDelegate(GameManager game, PlayerChoiceInfo info);
    public delegate bool ChoiceFilterDelegate(GameManager game, PlayerChoiceInfo info);

    private ChoiceFilterDelegate filter;
    private ChoiceDelegate onChoice;
    private GameManager game;
    private bool isDuringChoose;
    /// <summary>
    /// Set by EndAsSoonAsPossible and reset on END_ROUND_DONE; while set, Choose picks
    /// automatically instead of calling OnChoiceRequest.
    /// </summary>
    private bool shouldImmediatelyEndTurn;

    private List<PlayerChoiceInfo> choices = new List<PlayerChoiceInfo>();

    protected PlayerInterface()
    {
    }

    public int PlayerNumber { get; private set; }
    public int OpponentNumber { get; private set; }

    protected GameManager Game
    {
        get
        {
            return game;
        }
    }

    protected List<PlayerChoiceInfo> Choices
    {
        get
        {
            return choices;
        }
    }

    protected ChoiceFilterDelegate ChoiceFilter
    {
        get
        {
            return filter;
        }
    }

    public bool IsDuringChoose
    {
        get
        {
            return isDuringChoose;
        }
    }

    public bool IsDuringAutomaticChoice
    {
        get
        {
            return shouldImmediatelyEndTurn;
        }
    }

    public override void Initialize(GameManager game)
    {
        // Slot 0 of game.Options.Interfaces is player 0 with opponent 1; any other interface
        // becomes player 1.
        if (this == game.Options.Interfaces[0])
        {
            PlayerNumber = 0;
            OpponentNumber = 1;
        }
        else
        {
            PlayerNumber = 1;
            OpponentNumber = 0;
        }

        DoInitialize(game);
    }

    public void EnableChoice(GameManager game, PlayerChoiceInfo info)
    {
        // A choice rejected by the filter is neither stored nor reported to OnChoiceEnabled.
        if (filter == null || filter(game, info))
        {
            choices.Add(info);
            OnChoiceEnabled(game, info);
        }
    }

    /// <summary>
    /// Stores the callback and game used later by BroadcastChoice and Clear; choices must be
    /// enabled beforehand, because the automatic pick reads the list at once.
    /// </summary>
    public void Choose(GameManager game, ChoiceDelegate onChoice)
    {
        this.onChoice = onChoice;
        this.game = game;

        isDuringChoose = true;

        if (!shouldImmediatelyEndTurn)
        {
            OnChoiceRequest(game);
        }
        else
        {
            MakeAutomaticChoice();
        }
    }

    private void MakeAutomaticChoice()
    {
        // A Button choice wins first; with choices [Element/Put, Button], index 1 is broadcast
        // immediately.
        int endRound = choices.FindIndex(info => info.Type == ChoiceType.Button);
        if (endRound != -1)
        {
            BroadcastChoice(choices[endRound]);
        }
        else
        {
            List<PlayerChoiceInfo> putChoices = choices.FindAll(info => info.Type == ChoiceType.Element && info.Subtype == ChoiceSubtype.Put);
            if (putChoices.Count > 0)
            {
                BroadcastChoice(putChoices[UnityEngine.Random.Range(0, putChoices.Count)]);
                return;
            }

            // With no choices, Range(0, 0) gives 0 and selected becomes null, so the delayed check
            // skips it.
            int selectedChoice = UnityEngine.Random.Range(0, choices.Count);
            PlayerChoiceInfo selected = choices.Count > 0 ? choices[selectedChoice] : null;
            // The delayed pick is checked against the list as it is half a second later, so a
            // choice cleared in the meantime is dropped.
            Scheduler.Instance.AddTask(0.5f, () =>
            {
                if (choices.Contains(selected))
                    BroadcastChoice(selected);
            });
        }
    }

    public void EndAsSoonAsPossible(GameManager game)
    {
        Debug.LogError("END AS SOON AS POSSIBLE " + this.PlayerNumber);
        shouldImmediatelyEndTurn = true;

        if ((MainMenuManager.Instance.dialogs[1] as DialogBox).IsActive)
            (MainMenuManager.Instance.dialogs[1] as DialogBox).Hide(null);
        // Only a Choose in progress is answered with a cancel; otherwise the flag makes the next
        // Choose answer automatically.
        if (isDuringChoose)
        {
            SendCancelChoice(game);
        }
    }

    public void SetChoiceFilter(ChoiceFilterDelegate filter)
    {
        this.filter = filter;
    }

    protected void BroadcastChoice(PlayerChoiceInfo info)
    {
        // Ignores every answer after the first for the same Choose, including a late automatic
        // one.
        if (!isDuringChoose)
            return;

        isDuringChoose = false;

        BeforeBroadcast(game, info);

        // Clearing before the callback lets the callback enable fresh choices for the next Choose.
        Clear();

        if (onChoice != null)
        {
            onChoice(game, info);
        }
    }

    public virtual void BeforeMyRound(GameManager game, ActionDelegate onFinish)
    {
        if (onFinish != null)
        {
            onFinish();
        }
    }

    protected virtual void DoInitialize(GameManager game)
    {
    }

    protected virtual void OnChoiceEnabled(GameManager game, PlayerChoiceInfo info)
    {
    }

    protected virtual void OnChoiceDisabled(GameManager game, PlayerChoiceInfo info)
    {
    }

    protected virtual void OnChoiceRequest(GameManager game)
    {
    }

    protected virtual void BeforeBroadcast(GameManager game, PlayerChoiceInfo info)
    {
    }

    protected virtual void AfterClear(GameManager game)
    {
    }

    protected virtual void SendCancelChoice(GameManager game)
    {
        PlayerChoiceInfo info = new PlayerChoiceInfo();
        info.Type = ChoiceType.Cancel;
        BroadcastChoice(info);
    }

    public virtual void BeforeAcceptChoices(GameManager game, int[] cardsID, int[] skillCardsID, bool allowEndTurn)
    {
    }

    public override void OnGameMessage(GameManager game, GameMessage msg)
    {
        if (msg.Type == GameMessageType.END_ROUND_DONE)
        {
            shouldImmediatelyEndTurn = false;
        }
    }

    public void Clear()
    {
        // Removes from the end, so each OnChoiceDisabled call sees a list that no longer holds
        // that choice; the game passed is the one stored by the last Choose, null before any.
        while (choices.Count > 0)
        {
            PlayerChoiceInfo info = choices[choices.Count - 1];
            choices.RemoveAt(choices.Count - 1);
            OnChoiceDisabled(game, info);
        }

        AfterClear(game);
    }
}
