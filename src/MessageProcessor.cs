/*
 * Applies each incoming game message to the shared game state and then queues or plays its
 * animations. OnGameMessage is the entry point, and it runs three steps in order. First it may
 * invoke a method on the game logic by reflection. Next a switch on the message type changes
 * game.Data. Last it passes the message to the animation step, which gathers animation messages
 * into blocks and either plays them when a block closes or holds them from the end of the put
 * phase until the battle phase ends. AnimationRunner plays held blocks one at a time, and the
 * caller's onFinish fires only after playback and AfterAnimation complete. State kept across
 * calls: the pending blocks, the hold flag, whether a battle animation is playing and a turn whose
 * battle animation should be skipped.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Diagnostics;
using System.Reflection;

public class MessageProcessor : GameListenerAdapter {
    /// <summary>
    /// Receives the complete queue about to be played; each inner list is one animation block in
    /// arrival order.
    /// </summary>
    public delegate void AnimationStartedDelegate(List<List<GameMessage>> messages);
    /// <summary>
    /// Plays a queue of blocks strictly in sequence: a block goes to
    /// ProcessorInterface.OnAnimationBlock, and the next is started only from that call's
    /// completion callback. FlushAllAnimations creates a new runner for each flush, so index and
    /// messages belong to one playback.
    /// </summary>
    private class AnimationRunner {
        private List<List<GameMessage>> messages = new List<List<GameMessage>>();
        private int index;
        private ActionDelegate onFinish;
        private GameManager game;

        public void Run(List<List<GameMessage>> messages, GameManager game, ActionDelegate onFinish) {
            // Zero blocks, or a single empty block, finish at once without touching
            // ProcessorInterface; two or more blocks are handed over even if each is empty.
            if (messages.Count == 0 || (messages.Count == 1 && messages[0].Count == 0)) {
                if (onFinish != null) {
                    onFinish();
                }
                return;
            }
            // These fields must be set before RunNextBlock, because the completion callbacks read
            // them later, possibly after Run has returned.
            this.game = game;
            this.index = 0;
            this.onFinish = onFinish;
            this.messages = messages;
            RunNextBlock();
        }

        private void RunNextBlock() {
            // Each completion callback advances index and recurses; for example, with three blocks
            // OnAnimationBlock receives blocks 0, 1 and 2, and onFinish runs from the third
            // callback. If the interface calls back synchronously, the whole chain runs inside
            // this first call.
            game.Options.ProcessorInterface.OnAnimationBlock(game, messages[index], delegate {
                index++;
                if (index < messages.Count) {
                    RunNextBlock();
                } else {
                    if (onFinish != null) {
                        onFinish();
                    }
                }
            });
        }
    }

    /// <summary>
    /// Only SYNC_CANCEL_BATTLE_ANIMATION messages from the device player are handled, and only when
    /// a ProcessorInterface exists. During a battle animation the running animations are cancelled
    /// and the view is refreshed. Otherwise the turn is remembered so that ProcessAnimation skips
    /// that turn's playback later.
    /// </summary>
    public override void OnGameMessageCreated(GameManager game, GameMessage msg) {
        if (msg.Type == GameMessageType.SYNC_CANCEL_BATTLE_ANIMATION &&
            msg.Player == game.Options.DevicePlayer &&
            game.Options.ProcessorInterface != null) {
            if (isDuringBattleAnimation) {
                game.Options.ProcessorInterface.CancelAnimations(game);
                game.Options.ProcessorInterface.RefreshImmediately(game);
            } else {
                // Compared against game.Data.TurnCounter when the held blocks are released. A
                // cancel for turn 5 that arrives while TurnCounter is 5 makes that release discard
                // the queue instead of playing it.
                battleTurnToSkip = msg.IntParameters[GameMessageParameter.Turn];
            }
        }
    }

    /// <summary>
    /// Both callbacks are overwritten on every OnGameMessage call, so a flush uses the delegates
    /// from the most recent message, not the ones from the message that opened the blocks.
    /// </summary>
    private AnimationStartedDelegate onAnimationStarted;
    private ActionDelegate onAnimationFinished;
    /// <summary>
    /// True from ON_PUT_PHASE_END until the release in ProcessAnimation. While it is set,
    /// ANIM_BLOCK_END does not flush, so blocks pile up in animationMessages.
    /// </summary>
    private bool holdAnimations;
    /// <summary>
    /// Pending blocks; the last inner list is the one being filled. At least one ANIM_BLOCK_BEGIN
    /// must arrive before any animation message, because appending indexes Count - 1.
    /// </summary>
    private List<List<GameMessage>> animationMessages = new List<List<GameMessage>>();
    /// <summary>
    /// Set just before a battle flush and cleared when its runner finishes; OnGameMessageCreated
    /// uses it to choose between cancelling now and scheduling a skip.
    /// </summary>
    private bool isDuringBattleAnimation = false;
    /// <summary>
    /// -1 matches no turn as long as TurnCounter never reaches -1; the value is not reset after a
    /// skip.
    /// </summary>
    private int battleTurnToSkip = -1;

    /// <summary>
    /// Logic runs before animation, so game.Data already reflects this message when the animation
    /// step starts or calls onFinish.
    /// </summary>
    public virtual void OnGameMessage(GameManager game, GameMessage msg, ActionDelegate onFinish, AnimationStartedDelegate onAnimationStarted, ActionDelegate onAnimationFinished) {
        this.onAnimationStarted = onAnimationStarted;
        this.onAnimationFinished = onAnimationFinished;
        if (msg.IsGameOver) {
            TDebug.LogError("game over :( " + game.IsDuringSimulation);
        }

        ProcessLogicReflection(game, msg);
        ProcessLogic(game, msg);
        ProcessAnimation(game, msg, onFinish);
    }

    /// <summary>
    /// Unlisted types, including the animation block markers, leave the state unchanged here; they
    /// matter only to ProcessAnimation.
    /// </summary>
    private void ProcessLogic(GameManager game, GameMessage msg)
    {
        switch (msg.Type)
        {
            #region Core game logic

            case GameMessageType.ON_GAME_STARTED:
                ProcessGameStarted(game, msg);
                break;
            case GameMessageType.ON_CARDS_RANDOM:
                ProcessCardsRandom(game, msg);
                break;
            case GameMessageType.ON_CARD_PUT:
                ProcessCardPut(game, msg);
                break;
            case GameMessageType.ON_END_ROUND:
                ProcessEndRound(game, msg);
                break;
            case GameMessageType.RETURN_PLEDGE_TO_STACK:
                ProcessReturnPledgeToStack(game, msg);
                break;
            case GameMessageType.RETURN_CARDS_TO_HAND:
                ProcessReturnCardsToHand(game, msg);
                break;
            case GameMessageType.RETURN_CARDS_TO_STACK:
                ProcessReturnCardsToStack(game, msg);
                break;
            case GameMessageType.SHUFFLE_CARDS:
                ProcessShuffle(game, msg);
                break;
            case GameMessageType.DESTROY_CARDS:
                ProcessDestroyCards(game, msg);
                break;
            case GameMessageType.START_BATTLE:
                ProcessBattleStart(game, msg);
                break;
            case GameMessageType.ON_BATTLE_PHASE_END:
                ProcessEndBattle(game, msg);
                break;
            #endregion

            #region Card logic
            case GameMessageType.HIT_PLAYER:
                ProcessHitPlayer(game, msg);
                break;
            case GameMessageType.PLEDGE_CARDS:
                ProcessPledgeCards(game, msg);
                break;
            #endregion

            #region Skill logic

            case GameMessageType.CHANGE_SKILLS_STATE:
                ProcessChangeSkillState(game, msg);
                break;
            case GameMessageType.CHANGE_PHASE:
                ProcessChangePhase(game, msg);
                break;
            case GameMessageType.CHANGE_ELEMENT:
                ProcessChangeElement(game, msg);
                break;
            case GameMessageType.CHANGE_VALUE:
                ProcessChangeValue(game, msg);
                break;
            case GameMessageType.HIT_FROM_SKILL:
                ProcessHitFromSkill(game, msg);
                break;
            case GameMessageType.MOVE_CARD:
                ProcessMoveCard(game, msg);
                break;
            // Exchange, exchange with enemy, switch and substitute all use the same pairwise
            // position swap in ProcessSwapCards.
            case GameMessageType.EXCHANGE_CARDS:
                ProcessSwapCards(game, msg);
                break;
            case GameMessageType.EXCHANGE_CARDS_WITH_ENEMY:
                ProcessSwapCards(game, msg);
                break;
            case GameMessageType.SWITCH_CARDS:
                ProcessSwapCards(game, msg);
                break;
            case GameMessageType.CHANGE_SLOT_VALUE:
                ProcessChangeSlotValue(game, msg);
                break;
            case GameMessageType.SET_REQUEST_PARAMETER:
                SetRequestParameter(game, msg);
                break;
            case GameMessageType.CLEAR_PLEDGE:
                ProcessClearPledge(game, msg);
                break;
            case GameMessageType.RESET_SKILL_USE:
                ProcessResetSkillUse(game, msg);
                break;
            case GameMessageType.COPY_SKILL:
                ProcessCopySkill(game, msg);
                break;
            case GameMessageType.TURN_OFF_ACTIVATION:
                ProcessTurnOffActivation(game, msg);
                break;
            case GameMessageType.ADD_ACTIVATION:
                ProcessAddActivation(game, msg);
                break;
            case GameMessageType.REMOVE_SCROLL:
                ProcessRemoveScroll(game, msg);
                break;
            case GameMessageType.COPY_CARDS:
                ProcessCopyCards(game, msg);
                break;
            case GameMessageType.CANCEL_REQUEST:
                ProcessRequestCancel(game, msg);
                break;
            case GameMessageType.RESTART_PUT_PHASE:
                ProcessRestartPutPhase(game, msg);
                break;
            case GameMessageType.HIDE_CARDS:
                ProcessHideCards(game, msg);
                break;
            case GameMessageType.DESTROY_EVERYTHING:
                ProcessDestroyEverything(game, msg);
                break;
            case GameMessageType.MOVE_MULTIPLIER:
                ProcessMoveMultiplier(game, msg);
                break;
            case GameMessageType.REVERSE_MULTIPLIER:
                ProcessReverseMultiplier(game, msg);
                break;
            case GameMessageType.UPGRADE_MULTIPLIER:
                ProcessUpgradeMultiplier(game, msg);
                break;
            case GameMessageType.ADDITIONAL_ACTIVATION_USED:
                ProcessUseAdditionalActivation(game, msg);
                break;
            case GameMessageType.HEAL_PLAYER:
                ProcessHealPlayer(game, msg);
                break;
            case GameMessageType.SUBSTITUTE_CARD:
                ProcessSwapCards(game, msg);
                break;
            case GameMessageType.ADD_CARD:
                ProcessAddCard(game, msg);
                break;
            case GameMessageType.REMOVE_AND_REPLACE:
                ProcessRemoveAndReplace(game, msg);
                break;
            case GameMessageType.SKILL_DONE:
                ProcessSkillDone(game, msg);
                break;
            case GameMessageType.RESET_RISK_AND_ELEMENT:
                ProcessResetRiskAndElement(game, msg);
                break;
            case GameMessageType.CHANGE_ADDITIONAL_ACTIVATION_ELEMENT:
                ProcessChangeAdditionalActivationElement(game, msg);
                break;
            case GameMessageType.REMOVE_CARD_FROM_STACK:
                ProcessRemoveCardFromStack(game, msg);
                break;
            case GameMessageType.BLOCK_DAMAGE:
                ProcessBlockDamage(game, msg);
                break;
            case GameMessageType.ON_USER_INTERACTION:
                ProcessUserInteraction(game, msg);
                break;
            #endregion
        }

        // Checked after the switch for every type, so any message flagged as game over records the
        // result after its own effect has been applied.
        if (msg.IsGameOver) {
            ProcessGameOver(game, msg);
        }
    }

    private void ProcessGameOver(GameManager game, GameMessage msg) {
        game.Data.Result = GameHelper.GetGameResult(msg);
        game.Data.ResultReason = msg.ResultReason;
    }

    /// <summary>
    /// F1 names a method on game.Options.Logic. The call gets game first, then up to three values
    /// read from consecutive keys after CardId0. The index passed starts at parameters.Count, which
    /// is 1, so the keys are CardId0+1, CardId0+2 and CardId0+3. For example, an int 7 at
    /// CardId0+1, a string at CardId0+2 and nothing at CardId0+3 gives Invoke(logic, [game, 7,
    /// string]). The name must match exactly one public method, and the argument count must fit its
    /// signature.
    /// </summary>
    private void ProcessLogicReflection(GameManager game, GameMessage msg) {
        const int maxParameters = 4;

        if (!msg.StringParameters.ContainsKey(GameMessageParameter.F1)) {
            return;
        }

        string functionName = msg.StringParameters[GameMessageParameter.F1];

        List<object> parameters = new List<object>(maxParameters);
        parameters.Add(game);
        // Reading stops at the first missing key, so a value at CardId0+3 is ignored when
        // CardId0+2 is absent.
        while (parameters.Count < maxParameters) {
            object parameter = GetReflectionParameter(game, msg, parameters.Count);
            if (parameter == null) {
                break;
            }
            parameters.Add(parameter);
        }

        MethodInfo destinationMethod = game.Options.Logic.GetType().GetMethod(functionName);
        destinationMethod.Invoke(game.Options.Logic, parameters.ToArray());
    }

    private object GetReflectionParameter(GameManager game, GameMessage msg, int index) {
        // Maps an argument index to a key relative to CardId0. Lookup order is int, float, string,
        // then int table, and the first dictionary containing the key wins.
        GameMessageParameter param = (GameMessageParameter)((int)GameMessageParameter.CardId0 + index);
        if (msg.IntParameters.ContainsKey(param)) {
            return msg.IntParameters[param];
        } else if (msg.FloatParameters.ContainsKey(param)) {
            return msg.FloatParameters[param];
        } else if (msg.StringParameters.ContainsKey(param)) {
            return msg.StringParameters[param];
        } else if (msg.IntTableParameters.ContainsKey(param)) {
            return msg.IntTableParameters[param];
        }
        return null;
    }

    /// <summary>
    /// With no ProcessorInterface nothing is queued and onFinish runs synchronously at the end.
    /// Otherwise the branches below either queue the message, flush, or handle the hold state.
    /// </summary>
    private void ProcessAnimation(GameManager game, GameMessage msg, ActionDelegate onFinish) {
        if (game.Options.ProcessorInterface != null) {
            if (msg.Type == GameMessageType.ANIM_BLOCK_BEGIN) {
                animationMessages.Add(new List<GameMessage>());
            } else if (msg.Type == GameMessageType.ANIM_BLOCK_END) {
                // While holding, the closed block stays queued and the caller is released at once;
                // it is played at the next release.
                if (!holdAnimations) {
                    FlushAllAnimations(game, onFinish);
                } else {
                    if (onFinish != null) {
                        onFinish();
                    }
                }
                // Returning here keeps onFinish from being called twice; a flush calls it itself
                // after playback.
                return;
            } else if (msg.IsAnimationMessage) {
                animationMessages[animationMessages.Count - 1].Add(msg);
            } else if (msg.Type == GameMessageType.ON_PUT_PHASE_END) {
                // Starts holding; the message falls through to the final onFinish, so the caller
                // continues immediately.
                holdAnimations = true;
            } else if (msg.Type == GameMessageType.BATTLE_PHASE_END_DONE || ((msg.IsGameOver || msg.Type == GameMessageType.RESTART_PUT_PHASE_DONE) && holdAnimations)) {
                holdAnimations = false;
                // The skip path drops every queued block, not only battle ones, and refreshes the
                // view directly. onAnimationStarted and onAnimationFinished are not called on this
                // path.
                if (battleTurnToSkip != game.Data.TurnCounter) {
                    // Set before flushing, so a cancel arriving during playback cancels the live
                    // animations instead of recording a skip.
                    isDuringBattleAnimation = true;
                    FlushAllAnimations(game, onFinish);
                } else {
                    animationMessages = new List<List<GameMessage>>();
                    game.Options.ProcessorInterface.RefreshImmediately(game);
                    if (onFinish != null) {
                        onFinish();
                    }
                }
                return;
            }
        }
        if (onFinish != null) {
            onFinish();
        }
    }

    /// <summary>
    /// Repeats the block handling of ProcessAnimation without the ProcessorInterface check. An
    /// ANIM_BLOCK_END that arrives while holding is appended to the open block like any other
    /// message, and the BEGIN branch returns without calling onFinish.
    /// </summary>
    private void ProcessAnimationMessage(GameManager game, GameMessage msg, ActionDelegate onFinish) {
        if (msg.Type == GameMessageType.ANIM_BLOCK_BEGIN) {
            animationMessages.Add(new List<GameMessage>());
        } else if (msg.Type == GameMessageType.ANIM_BLOCK_END && !holdAnimations) {
            FlushAllAnimations(game, onFinish);
        } else {
            animationMessages[animationMessages.Count - 1].Add(msg);
            if (onFinish != null) {
                onFinish();
            }
        }
    }

    /// <summary>
    /// Notifies the start with the full queue, detaches it and plays it. On completion the battle
    /// flag is cleared, then AfterAnimation runs, then onAnimationFinished and onFinish in that
    /// order. An empty queue still goes through AfterAnimation.
    /// </summary>
    private void FlushAllAnimations(GameManager game, ActionDelegate onFinish) {
        if (onAnimationStarted != null) {
            onAnimationStarted(animationMessages);
        }
        List<List<GameMessage>> anotherAnimationMessages = animationMessages;

        // A fresh list is installed before playback starts, so blocks created while animations run
        // are queued for the next flush and do not modify the list being played.
        animationMessages = new List<List<GameMessage>>();
        AnimationRunner animationRunner = new AnimationRunner();
        animationRunner.Run(anotherAnimationMessages, game, delegate
        {
            isDuringBattleAnimation = false;
            game.Options.ProcessorInterface.AfterAnimation(game, delegate
            {
                if (onAnimationFinished != null) {
                    onAnimationFinished();
                }
                if (onFinish != null) {
                    onFinish();
                }
            });
        });
    }
    /// <summary>
    /// Because of the Conditional attribute, calls to this method are dropped unless
    /// MESSAGE_PROCESSOR_LOG_MESSAGES is defined.
    /// </summary>
    [Conditional("MESSAGE_PROCESSOR_LOG_MESSAGES")]
    private void LogMessage(GameManager game, GameMessage msg) {
    }

    #region Logic message processing

    /// <summary>
    /// The multiplier starts on the starting player's combo slot: player 0 gets Player1_ComboSlot,
    /// any other value gets Player2_ComboSlot.
    /// </summary>
    private void ProcessGameStarted(GameManager game, GameMessage msg) {
        game.Data.ActivePlayer = msg.Player;
        game.Data.Multiplier.Position = game.Data.ActivePlayer == 0 ? SlotID.Player1_ComboSlot : SlotID.Player2_ComboSlot;
    }
    /// <summary>
    /// LastTurnStarter is recorded here for ProcessRestartPutPhase. Every card in both hands and
    /// stacks is reset before the two dealt id arrays are moved into Player1_Hand and Player2_Hand.
    /// </summary>
    private void ProcessCardsRandom(GameManager game, GameMessage msg) {
        game.Data.LastTurnStarter = game.Data.ActivePlayer;

        int[] dealtCards0 = msg.IntTableParameters[GameMessageParameter.CardId0];
        int[] dealtCards1 = msg.IntTableParameters[GameMessageParameter.CardId1];

        for (int i = 0; i < 2; i++) {
            for (int j = 0; j < game.Data.Players[i].CardsHand.Count; j++) {
                game.Data.ResetCard(game.Data.Players[i].CardsHand[j]);
            }
            for (int j = 0; j < game.Data.Players[i].CardsStack.Count; j++) {
                game.Data.ResetCard(game.Data.Players[i].CardsStack[j]);
            }
        }

        for (int i = 0; i < dealtCards0.Length; i++) {
            GameHelper.MoveCard(game, dealtCards0[i], SlotID.Player1_Hand);
        }
        for (int i = 0; i < dealtCards1.Length; i++) {
            GameHelper.MoveCard(game, dealtCards1[i], SlotID.Player2_Hand);
        }
    }
    /// <summary>
    /// The slot id decides the flag: a scroll slot marks its owner's WasScrollPutInThisTurn, and
    /// any other slot marks WasCardPutInThisRound for the round.
    /// </summary>
    private void ProcessCardPut(GameManager game, GameMessage msg) {
        GameHelper.MoveCard(game, msg.IntParameters[GameMessageParameter.CardId], (SlotID)msg.IntParameters[GameMessageParameter.SlotId]);
        if (GameHelper.IsScrollSlot((SlotID)msg.IntParameters[GameMessageParameter.SlotId])) {
            game.Data.Players[GameHelper.GetPlayer((SlotID)msg.IntParameters[GameMessageParameter.SlotId])].WasScrollPutInThisTurn = true;
        } else {
            game.Data.WasCardPutInThisRound = true;
        }
    }
    /// <summary>
    /// The next active player comes from msg.Player, not from the stored active player: player 0
    /// gives 1, and 1 gives 0.
    /// </summary>
    private void ProcessEndRound(GameManager game, GameMessage msg) {
        game.Data.WasCardPutInThisRound = false;
        game.Data.WasSkillUsedInThisRound = false;
        game.Data.RoundCounter++;
        game.Data.ActivePlayer = (msg.Player + 1) % 2;
    }
    /// <summary>
    /// The multiplier is flipped to the active player's side if it is not there already.
    /// TurnCounter is then advanced, which is the value battleTurnToSkip is compared with. Skill
    /// usage flags and damage blocking are cleared for the next turn.
    /// </summary>
    private void ProcessEndBattle(GameManager game, GameMessage msg) {
        if (GameHelper.GetPlayer(game.Data.Multiplier.Position) != game.Data.ActivePlayer) {
            game.Data.Multiplier.Position = GameHelper.GetOppositeSlot(game.Data.Multiplier.Position);
        }
        game.Data.TurnCounter++;
        for (int i = 0; i < game.Data.SkillsUsage.Length; i++) {
            game.Data.SkillsUsage[i] = false;
        }
        game.Data.IsDuringBattle = false;
        game.Data.Players[0].CanTakeDamage = true;
        game.Data.Players[1].CanTakeDamage = true;
    }
    private void ProcessBattleStart(GameManager game, GameMessage msg) {
        game.Data.RoundCounter = 0;
        game.Data.Players[0].WasScrollPutInThisTurn = false;
        game.Data.Players[1].WasScrollPutInThisTurn = false;
        game.Data.Players[0].WasScrollUsedInThisTurn = false;
        game.Data.Players[1].WasScrollUsedInThisTurn = false;
        game.Data.IsDuringBattle = true;
    }
    /// <summary>
    /// For each pledge slot, the owner is derived from the slot id. Its cards are added to that
    /// owner's stack before ClearPledge runs, so the card list is read while still intact.
    /// </summary>
    private void ProcessReturnPledgeToStack(GameManager game, GameMessage msg) {
        int[] slots = msg.IntTableParameters[GameMessageParameter.SlotId];
        for (int i = 0; i < slots.Length; i++) {
            GameSlotData slot = game.Data.Players[GameHelper.GetPlayer((SlotID)slots[i])].GetGameSlot((SlotID)slots[i]);
            int player = GameHelper.GetPlayer((SlotID)slots[i]);
            for (int j = 0; j < slot.Cards.Count; j++) {
                GameHelper.AddCardToSlot(game, player == 0 ? SlotID.Player1_Stack : SlotID.Player2_Stack, slot.Cards[j]);
            }
            GameHelper.ClearPledge(game, (SlotID)slots[i]);
        }
    }
    /// <summary>
    /// The owner is taken from each card's current position; a card sitting on Player2's side
    /// returns to Player2_Hand.
    /// </summary>
    private void ProcessReturnCardsToHand(GameManager game, GameMessage msg) {
        int[] cards = msg.IntTableParameters[GameMessageParameter.Cards];
        for (int i = 0; i < cards.Length; i++) {
            int player = GameHelper.GetPlayer(game.Data.GetCardPosition(cards[i]));
            GameHelper.MoveCard(game, cards[i], player == 0 ? SlotID.Player1_Hand : SlotID.Player2_Hand);
        }
    }
    /// <summary>
    /// Same owner rule as ProcessReturnCardsToHand, but the destination is the owner's stack.
    /// </summary>
    private void ProcessReturnCardsToStack(GameManager game, GameMessage msg) {
        int[] cards = msg.IntTableParameters[GameMessageParameter.Cards];
        for (int i = 0; i < cards.Length; i++) {
            int player = GameHelper.GetPlayer(game.Data.GetCardPosition(cards[i]));
            GameHelper.MoveCard(game, cards[i], player == 0 ? SlotID.Player1_Stack : SlotID.Player2_Stack);
        }
    }
    private void ProcessShuffle(GameManager game, GameMessage msg) {
        int player = msg.IntParameters[GameMessageParameter.User];
        game.Shuffle(player, false);
    }
    private void ProcessDestroyCards(GameManager game, GameMessage msg) {
        int[] cards = msg.IntTableParameters[GameMessageParameter.Cards];
        for (int i = 0; i < cards.Length; i++) {
            GameHelper.RemoveCardFromSlot(game, cards[i]);
        }
    }

    /// <summary>
    /// Damage goes to the player on whose side the card currently sits, and HP is not clamped, so
    /// it can drop below zero.
    /// </summary>
    private void ProcessHitPlayer(GameManager game, GameMessage msg) {
        int cardId = msg.IntParameters[GameMessageParameter.CardId];
        int power = msg.IntParameters[GameMessageParameter.Power];

        int player = GameHelper.GetPlayer(game.Data.GetCardPosition(cardId));
        game.Data.Players[player].HP -= power;
    }

    private void ProcessPledgeCards(GameManager game, GameMessage msg) {
        int[] cards = msg.IntTableParameters[GameMessageParameter.Cards];
        for (int i = 0; i < cards.Length; i++) {
            GameHelper.PledgeTopCard(game, cards[i]);
        }
    }
    #endregion

    #region Skill logic processing

    /// <summary>
    /// The three arrays are parallel, and each entry i sets one skill's state. Only BeforeBattle or
    /// Scroll skills moving from NonActivable to TurnOn or ActivableInTheNextRound count as a use
    /// this round; for a Scroll skill, the card owner's scroll-used flag is set as well.
    /// </summary>
    private void ProcessChangeSkillState(GameManager game, GameMessage msg) {
        int[] cardIds = msg.IntTableParameters[GameMessageParameter.CardId];
        int[] skillIds = msg.IntTableParameters[GameMessageParameter.SkillId];
        int[] states = msg.IntTableParameters[GameMessageParameter.State];

        for (int i = 0; i < cardIds.Length; i++) {
            CardData cardData = game.Data.GetCardDataForLocalId(cardIds[i]);
            Skill skill = cardData.GetSkill(skillIds[i]);
            var oldState = skill.SkillState;
            skill.SkillState = (Skill.State)states[i];
            if (skill.Activation == ParameterActivation.BeforeBattle || skill.Activation == ParameterActivation.Scroll) {
                if (oldState == Skill.State.NonActivable) {
                    if (states[i] == (int)Skill.State.TurnOn ||
                        states[i] == (int)Skill.State.ActivableInTheNextRound) {
                        game.Data.WasSkillUsedInThisRound = true;
                        if (skill.Activation == ParameterActivation.Scroll) {
                            game.Data.Players[GameHelper.GetPlayer(game.Data.GetCardPosition(cardIds[i]))].WasScrollUsedInThisTurn = true;
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Steps to the next BattlePhase value and wraps from AfterBattle to BeforeBattle. This relies
    /// on the enum values being contiguous, with AfterBattle last.
    /// </summary>
    private void ProcessChangePhase(GameManager game, GameMessage msg) {
        if (game.Data.Phase == BattlePhase.AfterBattle) {
            game.Data.Phase = BattlePhase.BeforeBattle;
        } else {
            game.Data.Phase = (BattlePhase)((int)game.Data.Phase + 1);
        }
    }
    /// <summary>
    /// Cards and Element are parallel arrays; entry i sets card i's element.
    /// </summary>
    private void ProcessChangeElement(GameManager game, GameMessage msg) {
        int[] cards = msg.IntTableParameters[GameMessageParameter.Cards];
        int[] elements = msg.IntTableParameters[GameMessageParameter.Element];
        for (int i = 0; i < cards.Length; i++) {
            game.Data.GetCardDataForLocalId(cards[i]).Element = (CardElement)elements[i];
        }
    }
    /// <summary>
    /// Sets absolute values, unlike ProcessChangeSlotValue, which adds.
    /// </summary>
    private void ProcessChangeValue(GameManager game, GameMessage msg) {
        int[] cards = msg.IntTableParameters[GameMessageParameter.Cards];
        int[] values = msg.IntTableParameters[GameMessageParameter.Value];
        for (int i = 0; i < cards.Length; i++) {
            game.Data.GetCardDataForLocalId(cards[i]).Value = values[i];
        }
    }
    /// <summary>
    /// HP is reduced on the player index in User, without clamping.
    /// </summary>
    private void ProcessHitFromSkill(GameManager game, GameMessage msg) {
        int player = msg.IntParameters[GameMessageParameter.User];
        int power = msg.IntParameters[GameMessageParameter.Power];
        game.Data.Players[player].HP -= power;
    }
    private void ProcessMoveCard(GameManager game, GameMessage msg) {
        int cardId = msg.IntParameters[GameMessageParameter.CardId];
        var destinationSlot = (SlotID)msg.IntParameters[GameMessageParameter.SlotId];
        GameHelper.MoveCard(game, cardId, destinationSlot);
    }
    /// <summary>
    /// Both positions are read before either move, so pair i truly trades places. A card that lands
    /// in a stack or hand is reset. For example, board card A and hand card B: A goes to the hand
    /// and is reset, B goes to the board unchanged.
    /// </summary>
    private void ProcessSwapCards(GameManager game, GameMessage msg) {
        int[] cardIds0 = msg.IntTableParameters[GameMessageParameter.CardId0];
        int[] cardIds1 = msg.IntTableParameters[GameMessageParameter.CardId1];
        for (int i = 0; i < cardIds0.Length; i++) {
            SlotID position0 = game.Data.GetCardPosition(cardIds0[i]);
            SlotID position1 = game.Data.GetCardPosition(cardIds1[i]);
            GameHelper.MoveCard(game, cardIds0[i], position1);
            GameHelper.MoveCard(game, cardIds1[i], position0);
            if (GameHelper.IsStack(position0) || GameHelper.IsHandSlot(position0)) {
                game.Data.ResetCard(cardIds1[i]);
            }
            if (GameHelper.IsStack(position1) || GameHelper.IsHandSlot(position1)) {
                game.Data.ResetCard(cardIds0[i]);
            }
        }
    }
    /// <summary>
    /// Adds a delta per slot: a slot value of 3 with an entry of -1 becomes 2.
    /// </summary>
    private void ProcessChangeSlotValue(GameManager game, GameMessage msg) {
        int[] slots = msg.IntTableParameters[GameMessageParameter.SlotId];
        int[] values = msg.IntTableParameters[GameMessageParameter.Value];
        for (int i = 0; i < slots.Length; i++) {
            int player = GameHelper.GetPlayer((SlotID)slots[i]);
            game.Data.Players[player].GetGameSlot((SlotID)slots[i]).Value += values[i];
        }
    }

    /// <summary>
    /// The saved parameter is carried under the Element key whatever kind of value it is.
    /// </summary>
    private void SetRequestParameter(GameManager game, GameMessage msg) {
        CardData CardData = game.Data.GetCardDataForLocalId(msg.IntParameters[GameMessageParameter.CardId]);
        int skillId = msg.IntParameters[GameMessageParameter.SkillId];
        int parameter = msg.IntParameters[GameMessageParameter.Element];

        CardData.GetSkill(skillId).SaveParameter(parameter);
    }

    private void ProcessClearPledge(GameManager game, GameMessage msg) {
        int[] pledgeSlots = msg.IntTableParameters[GameMessageParameter.SlotId];
        for (int i = 0; i < pledgeSlots.Length; i++) {
            GameHelper.ClearPledge(game, (SlotID)pledgeSlots[i]);
        }
    }

    /// <summary>
    /// -1 marks a choice as unmade; an unknown skill id leaves everything unchanged.
    /// </summary>
    private void ProcessResetSkillUse(GameManager game, GameMessage msg) {
        CardData CardData = game.Data.GetCardDataForLocalId(msg.IntParameters[GameMessageParameter.CardId]);
        int skillId = msg.IntParameters[GameMessageParameter.SkillId];
        Skill skill = CardData.GetSkill(skillId);
        if (skill == null) {
            return;
        }
        for (int i = 0; i < skill.Choices.Length; i++) {
            skill.Choices[i] = -1;
        }
    }

    /// <summary>
    /// Each SIMULATE skill on card CardId0 is replaced by a clone of skill skillId from card
    /// CardId1. The clone has its choices cleared, and a BeforeBattle clone is made activable
    /// again. For Normal cards, SkillSlots swaps the old activation for the new one so the slots
    /// match the skills.
    /// </summary>
    private void ProcessCopySkill(GameManager game, GameMessage msg) {
        CardData srcCardData = game.Data.GetCardDataForLocalId(msg.IntParameters[GameMessageParameter.CardId0]);
        CardData dstCardData = game.Data.GetCardDataForLocalId(msg.IntParameters[GameMessageParameter.CardId1]);
        int skillId = msg.IntParameters[GameMessageParameter.SkillId];

        for (int i = 0; i < srcCardData.Skills.Count; i++) {
            if (srcCardData.Skills[i].MechanicsId == MechanicsId.SIMULATE) {
                Skill skill = dstCardData.GetSkill(skillId).Clone();
                if (skill.Activation == ParameterActivation.BeforeBattle) {
                    skill.SkillState = Skill.State.CanBeActivated;
                }
                for (int j = 0; j < skill.Choices.Length; j++) {
                    skill.Choices[j] = -1;
                }
                if (srcCardData.Type == CardType.Normal) {
                    srcCardData.SkillSlots.Remove(srcCardData.Skills[i].Activation);
                    srcCardData.SkillSlots.Add(skill.Activation);
                }
                srcCardData.Skills[i] = skill;
            }
        }
    }

    /// <summary>
    /// Marks the activation index in Value as used for this turn; ProcessEndBattle clears it.
    /// </summary>
    private void ProcessTurnOffActivation(GameManager game, GameMessage msg) {
        int slotID = msg.IntParameters[GameMessageParameter.Value];
        game.Data.SkillsUsage[slotID] = true;
    }

    /// <summary>
    /// AdditionalActivations and AdditionalSkillsUsage are appended together, so index i pairs an
    /// element with its used flag.
    /// </summary>
    private void ProcessAddActivation(GameManager game, GameMessage msg) {
        int player = msg.IntParameters[GameMessageParameter.User];
        CardElement activation = (CardElement)msg.IntParameters[GameMessageParameter.Element];
        game.Data.Players[player].AdditionalActivations.Add(activation);
        game.Data.Players[player].AdditionalSkillsUsage.Add(false);
    }

    private void ProcessRemoveScroll(GameManager game, GameMessage msg) {
        int player = msg.IntParameters[GameMessageParameter.User];
        game.Data.Players[player].ScrollCard = -1;
    }

    /// <summary>
    /// Each CardId0 card takes over the data of the card at the same index in CardId1.
    /// </summary>
    private void ProcessCopyCards(GameManager game, GameMessage msg) {
        int[] cardIds0 = msg.IntTableParameters[GameMessageParameter.CardId0];
        int[] cardIds1 = msg.IntTableParameters[GameMessageParameter.CardId1];
        for (int i = 0; i < cardIds0.Length; i++) {
            CardData firstCard = game.Data.GetCardDataForLocalId(cardIds1[i]);
            game.Data.GetCardDataForLocalId(cardIds0[i]).ResetToData(firstCard);
        }
    }

    private void ProcessRequestCancel(GameManager game, GameMessage msg) {
        int cardId = msg.IntParameters[GameMessageParameter.CardId];
        int skillId = msg.IntParameters[GameMessageParameter.SkillId];
        for (int i = 0; i < game.Data.GetCardDataForLocalId(cardId).GetSkill(skillId).Choices.Length; i++) {
            game.Data.GetCardDataForLocalId(cardId).GetSkill(skillId).Choices[i] = -1;
        }
    }

    /// <summary>
    /// Sets up the next round and gives the turn to the player opposite LastTurnStarter.
    /// ProcessBattleStart then runs, which sets RoundCounter back to 0 and IsDuringBattle to true.
    /// </summary>
    private void ProcessRestartPutPhase(GameManager game, GameMessage msg) {
        game.Data.WasCardPutInThisRound = false;
        game.Data.WasSkillUsedInThisRound = false;
        game.Data.RoundCounter++;
        game.Data.ActivePlayer = (game.Data.LastTurnStarter + 1) % 2;
        ProcessBattleStart(game, msg);
    }

    /// <summary>
    /// Each card is reset to a clone of the prototype at the same index. Its value is the
    /// faction-neutral value unless a campaign value is set and the card is not shown in the album.
    /// </summary>
    private void ProcessHideCards(GameManager game, GameMessage msg) {
        int[] cardIds = msg.IntTableParameters[GameMessageParameter.Cards];
        int[] prototypeIds = msg.IntTableParameters[GameMessageParameter.Value];
        for (int i = 0; i < cardIds.Length; i++) {
            CardData prototype = CardsInterface.GetCardById(prototypeIds[i]).Clone();
            if (prototype.CampaignValue == -1 || prototype.ShowInAlbum) {
                prototype.Value = prototype.GetCardValue(CardFraction.None);
            } else {
                prototype.Value = prototype.CampaignValue;
            }
            game.Data.GetCardDataForLocalId(cardIds[i]).ResetToData(prototype);
        }
    }

    /// <summary>
    /// Removes the listed cards, clears the listed pledge slots and removes both players' scrolls.
    /// </summary>
    private void ProcessDestroyEverything(GameManager game, GameMessage msg) {
        int[] cards = msg.IntTableParameters[GameMessageParameter.Cards];
        int[] slots = msg.IntTableParameters[GameMessageParameter.SlotId];
        for (int i = 0; i < cards.Length; i++) {
            GameHelper.RemoveCardFromSlot(game, cards[i]);
        }
        for (int i = 0; i < slots.Length; i++) {
            GameHelper.ClearPledge(game, (SlotID)slots[i]);
        }
        for (int i = 0; i < 2; i++) {
            game.Data.Players[i].ScrollCard = -1;
        }
    }

    private void ProcessMoveMultiplier(GameManager game, GameMessage msg) {
        game.Data.Multiplier.Position = (SlotID)msg.IntParameters[GameMessageParameter.SlotId];
    }

    private void ProcessReverseMultiplier(GameManager game, GameMessage msg) {
        game.Data.Multiplier.Position = GameHelper.GetOppositeSlot(game.Data.Multiplier.Position);
    }

    /// <summary>
    /// Replaces the multiplier value; it does not add to it.
    /// </summary>
    private void ProcessUpgradeMultiplier(GameManager game, GameMessage msg) {
        game.Data.Multiplier.Value = msg.IntParameters[GameMessageParameter.Value];
    }

    /// <summary>
    /// Removes the entry from both lists at the same index so they stay aligned; a negative index
    /// means no matching activation and nothing changes.
    /// </summary>
    private void ProcessUseAdditionalActivation(GameManager game, GameMessage msg) {
        int player = msg.IntParameters[GameMessageParameter.User];
        CardElement element = (CardElement)msg.IntParameters[GameMessageParameter.Element];
        int index = game.Data.Players[player].GetAddidtionalActivation(element);
        if (index >= 0) {
            game.Data.Players[player].AdditionalActivations.RemoveAt(index);
            game.Data.Players[player].AdditionalSkillsUsage.RemoveAt(index);
        }
    }

    /// <summary>
    /// Healing is capped at the configured maximum: with a maximum of 20, HP 17 and power 5, power
    /// becomes 3 and HP ends at 20.
    /// </summary>
    private void ProcessHealPlayer(GameManager game, GameMessage msg) {
        int cardId = msg.IntParameters[GameMessageParameter.CardId];
        int skillId = msg.IntParameters[GameMessageParameter.SkillId];
        int power = msg.IntParameters[GameMessageParameter.Power];
        int player = msg.IntParameters[GameMessageParameter.User];

        power = Mathf.Min(game.Options.HP[player] - game.Data.Players[player].HP, power);
        game.Data.Players[player].HP += power;
    }

    /// <summary>
    /// Creates a new card from the catalog id, valued by the user's faction unless it has a
    /// campaign value and is not shown in the album. It is registered, then added to the player's
    /// full deck and stack.
    /// </summary>
    private void ProcessAddCard(GameManager game, GameMessage msg) {
        int cardId = msg.IntParameters[GameMessageParameter.CardId1];
        int player = msg.IntParameters[GameMessageParameter.User];
        CardData cardData = CardsInterface.GetCardById(cardId).Clone();
        if (cardData.CampaignValue == -1 || cardData.ShowInAlbum) {
            cardData.Value = cardData.GetCardValue(game.Options.Users[player].Faction);
        } else {
            cardData.Value = cardData.CampaignValue;
        }
        int newCardDataId = game.Data.RegisterCard(cardData);
        game.Data.Players[player].FullDeck.Add(newCardDataId);
        game.Data.Players[player].CardsStack.Add(newCardDataId);
    }

    /// <summary>
    /// Listed cards are removed first. Each moved card then goes to its owner's hand, or to the
    /// opponent's hand when User is Local; for example, a card on player 0's side goes to
    /// Player2_Hand in that case.
    /// </summary>
    private void ProcessRemoveAndReplace(GameManager game, GameMessage msg) {
        int[] removed = msg.IntTableParameters[GameMessageParameter.CardId0];
        int[] moved = msg.IntTableParameters[GameMessageParameter.CardId1];
        for (int i = 0; i < removed.Length; i++) {
            GameHelper.RemoveCardFromSlot(game, removed[i]);
        }
        for (int i = 0; i < moved.Length; i++) {
            int player = GameHelper.GetPlayer(game.Data.GetCardPosition(moved[i]));
            if (msg.IntParameters[GameMessageParameter.User] == (int)PlayerIndex.Local) {
                player = (player + 1) % 2;
            }
            GameHelper.MoveCard(game, moved[i], player == 0 ? SlotID.Player1_Hand : SlotID.Player2_Hand);
        }
    }

    /// <summary>
    /// For the top card of every slot on both sides, any skill in TurnOff or WaitingForConditions
    /// has its choices cleared through a RESET_SKILL_USE message built here and processed directly.
    /// </summary>
    private void ProcessSkillDone(GameManager game, GameMessage msg) {
        for (int i = 0; i < 2; i++) {
            for (int j = 0; j < game.Data.Players[i].GameSlots.Length; j++) {
                if (game.Data.Players[i].GameSlots[j].TopCard >= 0) {
                    int cardId = game.Data.Players[i].GameSlots[j].TopCard;
                    CardData cardData = game.Data.GetCardDataForLocalId(cardId);
                    for (int k = 0; k < cardData.Skills.Count; k++) {
                        if (cardData.Skills[k].SkillState == Skill.State.TurnOff || cardData.Skills[k].SkillState == Skill.State.WaitingForConditions) {
                            ProcessResetSkillUse(game, new GameMessage(GameMessageType.RESET_SKILL_USE, GameMessageParameter.CardId, cardId, GameMessageParameter.SkillId, cardData.Skills[k].Id));
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Element and value go back to the card's original data; other changed fields are kept.
    /// </summary>
    private void ProcessResetRiskAndElement(GameManager game, GameMessage msg) {
        int[] cards = msg.IntTableParameters[GameMessageParameter.Cards];
        for (int i = 0; i < cards.Length; i++) {
            CardData cardData = game.Data.GetCardDataForLocalId(cards[i]);
            CardData cardPrototype = game.Data.GetOryginal(cards[i]);
            cardData.Element = cardPrototype.Element;
            cardData.Value = cardPrototype.Value;
        }
    }

    /// <summary>
    /// Local selects player 0, External selects player 1 and Any selects both; only activations not
    /// yet used get the new element.
    /// </summary>
    private void ProcessChangeAdditionalActivationElement(GameManager game, GameMessage msg) {
        CardElement element = (CardElement)msg.IntParameters[GameMessageParameter.Element];
        int player = msg.IntParameters[GameMessageParameter.User];
        if (player == (int)PlayerIndex.Local || player == (int)PlayerIndex.Any) {
            for (int i = 0; i < game.Data.Players[0].AdditionalSkillsUsage.Count; i++) {
                if (!game.Data.Players[0].AdditionalSkillsUsage[i]) {
                    game.Data.Players[0].AdditionalActivations[i] = element;
                }
            }
        }
        if (player == (int)PlayerIndex.External || player == (int)PlayerIndex.Any) {
            for (int i = 0; i < game.Data.Players[1].AdditionalSkillsUsage.Count; i++) {
                if (!game.Data.Players[1].AdditionalSkillsUsage[i]) {
                    game.Data.Players[1].AdditionalActivations[i] = element;
                }
            }
        }
    }

    /// <summary>
    /// The owner is found from the card data, and List.Remove drops the first matching id from that
    /// owner's stack.
    /// </summary>
    private void ProcessRemoveCardFromStack(GameManager game, GameMessage msg) {
        int[] cards = msg.IntTableParameters[GameMessageParameter.Cards];
        for (int i = 0; i < cards.Length; i++) {
            game.Data.Players[GameLogicHelper.GetPlayer(game, game.Data.GetCardDataForLocalId(cards[i]))].CardsStack.Remove(cards[i]);
        }
    }
    /// <summary>
    /// Damage stays blocked until ProcessEndBattle sets CanTakeDamage back to true.
    /// </summary>
    private void ProcessBlockDamage(GameManager game, GameMessage msg) {
        int[] users = msg.IntTableParameters[GameMessageParameter.User];
        for (int i = 0; i < users.Length; i++) {
            game.Data.Players[users[i]].CanTakeDamage = false;
        }
    }

    /// <summary>
    /// Notifies every skill of every local card, whatever its position or state.
    /// </summary>
    private void ProcessUserInteraction(GameManager game, GameMessage msg) {
        for (int i = 0; i < game.Data.AllLocalCards.Count; i++) {
            for (int j = 0; j < game.Data.AllLocalCards[i].Skills.Count; j++) {
                game.Data.AllLocalCards[i].Skills[j].OnUserInteraction();
            }
        }
    }

    #endregion
}
