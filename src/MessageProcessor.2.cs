/*
 * Applies each incoming game message to the shared game data. When a processor interface is
 * configured, it also collects the animation messages into blocks that are played later.
 * OnGameMessage first calls a method on the logic object, named by a string parameter, if the
 * message has one. It then runs the per-type state update in ProcessLogic, then ProcessAnimation,
 * which either calls onFinish at once or defers it until the queued blocks have played. Once the
 * put phase ends, finished blocks are held back until the battle phase is done or the game is
 * over. The nested runner then plays them one after another through the interface.
 */
using System.Collections.Generic;

public class MessageProcessor : GameListenerAdapter
{
	/// <summary>
	/// Receives the whole queue when a flush begins; each inner list is one block of animation
	/// messages.
	/// </summary>
	public delegate void AnimationStartedDelegate( List<List<GameMessage>> messages );

	/// <summary>
	/// Each block-begin marker appends an empty list, and animation messages go into the last list,
	/// so a begin marker must come before any animation message. Flushing replaces this list
	/// instead of clearing it, so the runner keeps its own reference.
	/// </summary>
	List<List<GameMessage>> animationMessages = new List<List<GameMessage>>();

	/// <summary>
	/// Set when the put phase ends; while set, block-end markers do not flush, so blocks pile up
	/// until the battle phase is done or the game is over.
	/// </summary>
	bool holdAnimations;
	bool isDuringBattleAnimation;

	/// <summary>
	/// -1 matches no turn; when held blocks are released and this equals TurnCounter, they are
	/// dropped instead of played.
	/// </summary>
	int battleTurnToSkip = -1;
	
	/// <summary>
	/// Overwritten by every OnGameMessage call and read only when a flush starts or finishes, so
	/// the latest caller's callbacks apply even to blocks queued by earlier messages.
	/// </summary>
	AnimationStartedDelegate onAnimationStarted;
	ActionDelegate onAnimationFinished;

	/// <summary>
	/// Acts only on a cancel-battle-animation message from the device's own player, and only when
	/// an interface exists to cancel or refresh.
	/// </summary>
	public override void OnGameMessageCreated( GameManager game, GameMessage msg )
	{
		if ( msg.Type == GameMessageType.SYNC_CANCEL_BATTLE_ANIMATION )
		{
			if ( msg.Player == game.Options.DevicePlayer )
			{
				if ( game.Options.ProcessorInterface != null )
				{
					// If a battle animation is running, it is stopped and the view refreshed now;
					// otherwise the turn number is stored so ProcessAnimation discards that turn's
					// held blocks.
					if ( isDuringBattleAnimation )
					{
						game.Options.ProcessorInterface.CancelAnimations( game );
						game.Options.ProcessorInterface.RefreshImmediately( game );
					}
					else
					{
						battleTurnToSkip = msg.IntParameters[ GameMessageParameter.Turn ];
					}
				}
			}
		}
	}

	/// <summary>
	/// Game data is updated before the message reaches ProcessAnimation, so animations play after
	/// the state has already changed. Each path in ProcessAnimation hands onFinish on once, either
	/// directly or at the end of a flush.
	/// </summary>
	public virtual void OnGameMessage( GameManager game, GameMessage msg, ActionDelegate onFinish, AnimationStartedDelegate onAnimationStarted, ActionDelegate onAnimationFinished )
	{
		this.onAnimationStarted = onAnimationStarted;
		this.onAnimationFinished = onAnimationFinished;

		if ( msg.IsGameOver )
		{
			TDebug.LogError( "game over :( " + game.IsDuringSimulation );
		}

		ProcessLogicReflection( game, msg );

		ProcessLogic( game, msg );
		ProcessAnimation( game, msg, onFinish );
	}

	/// <summary>
	/// Types not listed here change no data; the exchange, switch and substitute types all share
	/// ProcessSwapCards.
	/// </summary>
	void ProcessLogic( GameManager game, GameMessage msg )
	{
		switch ( msg.Type )
		{
			case GameMessageType.ON_GAME_STARTED: ProcessGameStarted( game, msg ); break;
			case GameMessageType.ON_CARDS_RANDOM: ProcessCardsRandom( game, msg ); break;
			case GameMessageType.ON_CARD_PUT: ProcessCardPut( game, msg ); break;
			case GameMessageType.ON_END_ROUND: ProcessEndRound( game, msg ); break;
			
			case GameMessageType.RETURN_PLEDGE_TO_STACK: ProcessReturnPledgeToStack( game, msg ); break;
			case GameMessageType.RETURN_CARDS_TO_HAND: ProcessReturnCardsToHand( game, msg ); break;
			case GameMessageType.RETURN_CARDS_TO_STACK: ProcessReturnCardsToStack( game, msg ); break;
			case GameMessageType.SHUFFLE_CARDS: ProcessShuffle( game, msg ); break;
			case GameMessageType.DESTROY_CARDS: ProcessDestroyCards( game, msg ); break;
			
			case GameMessageType.START_BATTLE: ProcessBattleStart( game, msg ); break;
			case GameMessageType.ON_BATTLE_PHASE_END: ProcessEndBattle( game, msg ); break;
			
			case GameMessageType.HIT_PLAYER: ProcessHitPlayer( game, msg ); break;
			case GameMessageType.PLEDGE_CARDS: ProcessPledgeCards( game, msg ); break;
			
			case GameMessageType.CHANGE_SKILLS_STATE: ProcessChangeSkillState( game, msg ); break;
			case GameMessageType.CHANGE_PHASE: ProcessChangePhase( game, msg ); break;
			case GameMessageType.CHANGE_ELEMENT: ProcessChangeElement( game, msg ); break;
			case GameMessageType.CHANGE_VALUE: ProcessChangeValue( game, msg ); break;
			case GameMessageType.HIT_FROM_SKILL: ProcessHitFromSkill( game, msg ); break;
			case GameMessageType.MOVE_CARD: ProcessMoveCard( game, msg ); break;
			
			case GameMessageType.EXCHANGE_CARDS: ProcessSwapCards( game, msg ); break;
			case GameMessageType.EXCHANGE_CARDS_WITH_ENEMY: ProcessSwapCards( game, msg ); break;
			case GameMessageType.SWITCH_CARDS: ProcessSwapCards( game, msg ); break;
			case GameMessageType.CHANGE_SLOT_VALUE: ProcessChangeSlotValue( game, msg ); break;
			case GameMessageType.SET_REQUEST_PARAMETER: SetRequestParameter( game, msg ); break;
			case GameMessageType.CLEAR_PLEDGE: ProcessClearPledge( game, msg ); break;
			case GameMessageType.RESET_SKILL_USE: ProcessResetSkillUse( game, msg ); break;
			case GameMessageType.COPY_SKILL: ProcessCopySkill( game, msg ); break;
			case GameMessageType.TURN_OFF_ACTIVATION: ProcessTurnOffActivation( game, msg ); break;
			case GameMessageType.ADD_ACTIVATION: ProcessAddActivation( game, msg ); break;
			case GameMessageType.REMOVE_SCROLL: ProcessRemoveScroll( game, msg ); break;
			case GameMessageType.COPY_CARDS: ProcessCopyCards( game, msg ); break;
			case GameMessageType.CANCEL_REQUEST: ProcessRequestCancel( game, msg ); break;
			case GameMessageType.RESTART_PUT_PHASE: ProcessRestartPutPhase( game, msg ); break;
			
			case GameMessageType.HIDE_CARDS: ProcessHideCards( game, msg ); break;
			case GameMessageType.DESTROY_EVERYTHING: ProcessDestroyEverything( game, msg ); break;
			case GameMessageType.MOVE_MULTIPLIER: ProcessMoveMultiplier( game, msg ); break;
			case GameMessageType.REVERSE_MULTIPLIER: ProcessReverseMultiplier( game, msg ); break;
			case GameMessageType.UPGRADE_MULTIPLIER: ProcessUpgradeMultiplier( game, msg ); break;
			case GameMessageType.ADDITIONAL_ACTIVATION_USED: ProcessUseAdditionalActivation( game, msg ); break;
			case GameMessageType.HEAL_PLAYER: ProcessHealPlayer( game, msg ); break;
			case GameMessageType.SUBSTITUTE_CARD: ProcessSwapCards( game, msg ); break;
			case GameMessageType.ADD_CARD: ProcessAddCard( game, msg ); break;
		}

		// IsGameOver is checked apart from Type, so one message can carry a normal update and also
		// end the game.
		if ( msg.IsGameOver )
		{
			ProcessGameOver( game, msg );
		}
		
	}

	void ProcessGameOver( GameManager game, GameMessage msg )
	{
		game.Data.Result = GameHelper.GetGameResult( msg );
		game.Data.ResultReason = msg.ResultReason;
	}
	
	/// <summary>
	/// If string parameter F1 is present, looks up a public method with that name on the logic
	/// object and calls it with the game followed by up to three more arguments. The name must
	/// match exactly one public method whose parameter list fits those arguments, because GetMethod
	/// throws AmbiguousMatchException for overloads.
	/// </summary>
	void ProcessLogicReflection( GameManager game, GameMessage msg )
	{
		const GameMessageParameter functionNameParameter = GameMessageParameter.F1;

		if ( !msg.StringParameters.ContainsKey( functionNameParameter ) )
		{
			return;
		}

		string name = msg.StringParameters[ functionNameParameter ];

		List<object> parameters = new List<object>( 4 );
		parameters.Add( game ); // 1st parameter is game
		
		// Collection stops at the first missing position, so arguments must be contiguous. For
		// example, an int at P1+1 and a string at P1+2 with nothing at P1+3 give [game, int,
		// string].
		while ( parameters.Count < 4 )
		{
			object param = GetReflectionParameter( game, msg, parameters.Count );
			
			if ( param == null )
			{
				break;
			}
			
			parameters.Add( param );
		}		
		
		System.Reflection.MethodInfo info = game.Options.Logic.GetType().GetMethod( name );
		info.Invoke( game.Options.Logic, parameters.ToArray() );
	}
	
	/// <summary>
	/// The key is P1 plus the argument position, so positions 1 to 3 read enum values P1+1 to P1+3.
	/// Dictionaries are searched in the order int, float, string, int table; the first hit wins,
	/// and null means none. Boxed values must match the target method's parameter types, because
	/// reflection does not convert an int to a float.
	/// </summary>
	object GetReflectionParameter( GameManager game, GameMessage msg, int index )
	{
		GameMessageParameter paramType = (GameMessageParameter) ( ( (int) GameMessageParameter.P1 ) + index );
		
		if ( msg.IntParameters.ContainsKey( paramType ) )
		{
			return msg.IntParameters[ paramType ];
		}
		else if ( msg.FloatParameters.ContainsKey( paramType ) )
		{
			return msg.FloatParameters[ paramType ];
		}
		else if ( msg.StringParameters.ContainsKey( paramType ) )
		{
			return msg.StringParameters[ paramType ];
		}
		else if ( msg.IntTableParameters.ContainsKey( paramType ) )
		{
			return msg.IntTableParameters[ paramType ];
		}
		
		return null;
	}
	
	/// <summary>
	/// Without an interface, the message only completes. Otherwise, markers and animation messages
	/// are queued, and the hold flag is switched on the phase messages.
	/// </summary>
	void ProcessAnimation( GameManager game, GameMessage msg, ActionDelegate onFinish )
	{
		if ( game.Options.ProcessorInterface != null )
		{
			if ( msg.Type == GameMessageType.ANIM_BLOCK_BEGIN )
			{
				animationMessages.Add( new List<GameMessage>() );
			}
			else if ( msg.Type == GameMessageType.ANIM_BLOCK_END )
			{
				// While held, the finished block stays queued and this message completes at once.
				// The return skips the onFinish call at the bottom.
				if ( !holdAnimations )
				{
					FlushAllAnimations( game, onFinish );
				}
				else
				{
					if ( onFinish != null )
					{
						onFinish.Invoke();
					}
				}

				return;
			}
			else if ( msg.IsAnimationMessage )
			{
				// Appends to the most recent block; the message completes at once below.
				animationMessages[ animationMessages.Count - 1 ].Add( msg );
			}
			else
			{
				if ( msg.Type == GameMessageType.ON_PUT_PHASE_END )
				{
					holdAnimations = true;
				}
				else if ( 
					msg.Type == GameMessageType.BATTLE_PHASE_END_DONE ||
					( msg.IsGameOver && holdAnimations ) )
				{
					// Released on the battle-phase-done message, or on game over while blocks are
					// held.
					holdAnimations = false;

					// For example, with battleTurnToSkip 3 and TurnCounter 3, the held blocks are
					// thrown away, the view is refreshed and the message finishes without playing
					// anything.
					if ( battleTurnToSkip != game.Data.TurnCounter )
					{
						FlushAllAnimations( game, onFinish );
					}
					else
					{
						animationMessages = new List<List<GameMessage>>();
						game.Options.ProcessorInterface.RefreshImmediately( game );

						if ( onFinish != null )
						{
							onFinish.Invoke();
						}
					}

					return;
				}
			}
		}

		if ( onFinish != null )
		{
			onFinish.Invoke();
		}
	}

	/// <summary>
	/// Like the queuing in ProcessAnimation, but a block-end marker that arrives while animations
	/// are held falls into the last branch. There the marker itself is appended to the latest block
	/// and onFinish is called.
	/// </summary>
	void ProcessAnimationMessage( GameManager game, GameMessage msg, ActionDelegate onFinish )
	{
		if ( msg.Type == GameMessageType.ANIM_BLOCK_BEGIN )
		{
			animationMessages.Add( new List<GameMessage>() );
		}
		else if ( msg.Type == GameMessageType.ANIM_BLOCK_END && !holdAnimations )
		{
			FlushAllAnimations( game, onFinish );
		}
		else
		{
			animationMessages[ animationMessages.Count - 1 ].Add( msg );

			if ( onFinish != null )
			{
				onFinish.Invoke();
			}
		}
	}

	/// <summary>
	/// Plays blocks strictly in order: each block's completion callback moves to the next index,
	/// and onFinish runs after the last one.
	/// </summary>
	class AnimationRunner
	{
		List<List<GameMessage>> messages = new List<List<GameMessage>>();
		int index = 0;
		ActionDelegate onFinish;
		GameManager game;

		public void Run( List<List<GameMessage>> messages, GameManager game, ActionDelegate onFinish )
		{
			// An empty queue, or a single empty block, finishes at once without calling the
			// interface; empty blocks among several are still passed on.
			if ( messages.Count == 0 || ( ( messages.Count == 1 ) && ( messages[0].Count == 0 ) ) )
			{
				if ( onFinish != null )
				{
					onFinish();
				}

				return;
			}

			this.game = game;

			index = 0;

			this.onFinish = onFinish;

			this.messages = messages;

			RunNextBlock();
		}

		private void RunNextBlock()
		{
			// The next block starts from inside this callback, so an interface that calls back at
			// once nests one call per block.
			game.Options.ProcessorInterface.OnAnimationBlock( game, messages[ index ], delegate
			{
				index++;

				if ( index < messages.Count )
				{
					RunNextBlock();
				}
				else
				{
					if ( onFinish != null )
					{
						onFinish();
					}
				}
			} );
		}
	}
	/// <summary>
	/// The started callback sees the same list that is then played. The field is swapped for a new
	/// list before running, so messages that arrive during playback start a new queue. After all
	/// blocks, AfterAnimation runs, then onAnimationFinished, then onFinish.
	/// </summary>
	void FlushAllAnimations( GameManager game, ActionDelegate onFinish )
	{
		if ( onAnimationStarted != null )
		{
			onAnimationStarted( animationMessages );
		}

		List<List<GameMessage>> messages = animationMessages;
		
		animationMessages = new List<List<GameMessage>>();

		AnimationRunner runner = new AnimationRunner();
		
		runner.Run( messages, game, delegate
		{
			game.Options.ProcessorInterface.AfterAnimation( game, delegate { 
				if ( onAnimationFinished != null ) 
				{ 
					onAnimationFinished(); 
				} 
				if ( onFinish != null ) 
				{ 
					onFinish(); 
				} 
			} );	
		} );		
	}

	/// <summary>
	/// Calls are compiled out unless the MESSAGE_PROCESSOR_LOG_MESSAGES symbol is defined.
	/// </summary>
	[System.Diagnostics.Conditional( "MESSAGE_PROCESSOR_LOG_MESSAGES" ) ]
	void LogMessage( GameManager game, GameMessage msg )
	{
	}

	void ProcessGameStarted( GameManager game, GameMessage msg )
	{
		{
			// Player 0 maps to the Player1 slots; any other value maps to Player2.
			game.Data.ActivePlayer = msg.Player;
			// telepace multiplier na poz. gracza na glownej karcie
			game.Data.Multiplier.Position = ( game.Data.ActivePlayer == 0 ? SlotID.Player1_MainCard : SlotID.Player2_MainCard ); 
		}
	}

	void ProcessCardsRandom( GameManager game, GameMessage msg )
	{
		// Stored so that RESTART_PUT_PHASE can hand the next put phase to the other player.
		game.Data.LastTurnStarter = game.Data.ActivePlayer;
		
		int[] cardsFromPlayer0 = msg.IntTableParameters[ GameMessageParameter.CardId0 ];
		int[] cardsFromPlayer1 = msg.IntTableParameters[ GameMessageParameter.CardId1 ];

		// Every card in both hands and stacks is reset before the new hand ids are moved in. Both
		// id tables must be present, or the indexers throw KeyNotFoundException.
		for ( int player = 0; player < GameData.PLAYERS; player++ )
		{
			for ( int i = 0; i < game.Data.Players[ player ].CardsHand.Count; i++ )
			{
				game.Data.ResetCard( game.Data.Players[ player ].CardsHand[ i ] );
			}

			for ( int i = 0; i < game.Data.Players[ player ].CardsStack.Count; i++ )
			{
				game.Data.ResetCard( game.Data.Players[ player ].CardsStack[ i ] );
			}
		}
		
		for ( int i = 0; i < cardsFromPlayer0.Length; i++ )
		{
				GameHelper.MoveCard( game, cardsFromPlayer0[ i ], SlotID.Player1_Hand );
		}
		
		for ( int i = 0; i < cardsFromPlayer1.Length; i++ )
		{
				GameHelper.MoveCard( game, cardsFromPlayer1[ i ], SlotID.Player2_Hand );
		}
	}

	void ProcessCardPut( GameManager game, GameMessage msg )
	{
		int cardId = msg.IntParameters[ GameMessageParameter.CardId ];
		SlotID slot = (SlotID) msg.IntParameters[ GameMessageParameter.SlotId ];

		GameHelper.MoveCard( game, cardId, slot );
		
		// A scroll slot marks its owner's per-turn scroll flag; any other slot marks the round
		// flag, which ProcessEndRound clears.
		if ( GameHelper.IsScrollSlot( slot ) )
		{
			game.Data.Players[ GameHelper.GetPlayer( slot ) ].WasScrollPutInThisTurn = true;
		}
		else
		{
			game.Data.WasCardPutInThisRound = true;
		}
	}

	void ProcessEndRound( GameManager game, GameMessage msg )
	{
		game.Data.WasCardPutInThisRound = false;
		game.Data.WasSkillUsedInThisRound = false;
		game.Data.RoundCounter++;
		// The turn passes to the player after the sender and wraps around; with two players,
		// player 1 is followed by player 0.
		game.Data.ActivePlayer = ( msg.Player + 1 ) % GameData.PLAYERS;
	}

	void ProcessEndBattle( GameManager game, GameMessage msg )
	{
		// Flips the multiplier to the opposite slot when it sits on the inactive player's side, so
		// it starts the next turn with the active player.
		if ( GameHelper.GetPlayer( game.Data.Multiplier.Position ) != game.Data.ActivePlayer )
		{
			game.Data.Multiplier.Position = GameHelper.GetOppositeSlot( game.Data.Multiplier.Position );
		}

		// ProcessAnimation compares this counter with battleTurnToSkip.
		game.Data.TurnCounter++;

		for ( int i = 0; i < game.Data.SkillsUsage.Length; i++ )
		{
			game.Data.SkillsUsage[ i ] = false;
		}

		game.Data.IsDuringBattle = false;
	}

	void ProcessBattleStart( GameManager game, GameMessage msg )
	{
		// Clears the round counter and the per-turn scroll flags for players 0 and 1 only.
		game.Data.RoundCounter = 0;
		game.Data.Players[ 0 ].WasScrollPutInThisTurn = false;
		game.Data.Players[ 1 ].WasScrollPutInThisTurn = false;
		game.Data.Players[ 0 ].WasScrollUsedInThisTurn = false;
		game.Data.Players[ 1 ].WasScrollUsedInThisTurn = false;
		game.Data.IsDuringBattle = true;
	}

	void ProcessReturnPledgeToStack( GameManager game, GameMessage msg )
	{
		int[] slotIds = msg.IntTableParameters[ GameMessageParameter.SlotId ];
		
		for ( int i = 0; i < slotIds.Length; i++ )
		{
			GameSlotData slot = game.Data.Players[ GameHelper.GetPlayer( (SlotID)slotIds[ i ] ) ].GetGameSlot( (SlotID)slotIds[ i ] );

			int player = GameHelper.GetPlayer( (SlotID)slotIds[ i ] );

			// The slot's cards are copied to the owner's stack before ClearPledge runs, so they
			// are read while the slot still lists them.
			for ( int j = 0; j < slot.Cards.Count; j++ )
			{
				GameHelper.AddCardToSlot( game, player == 0 ? SlotID.Player1_Stack : SlotID.Player2_Stack, slot.Cards[ j ] );
			}

			GameHelper.ClearPledge( game, (SlotID)slotIds[ i ] );
		}
	}

	void ProcessReturnCardsToHand( GameManager game, GameMessage msg )
	{		
		int[] cardIds = msg.IntTableParameters[ GameMessageParameter.Cards ];

		for ( int i = 0; i < cardIds.Length; i++ )
		{
			// The owner comes from the card's current slot, so the card returns to the hand of the
			// side it is on now.
			int player = GameHelper.GetPlayer( game.Data.GetCardPosition( cardIds[ i ] ) );
			GameHelper.MoveCard( game, cardIds[ i ], player == 0 ? SlotID.Player1_Hand : SlotID.Player2_Hand   );
		}
	}

	void ProcessReturnCardsToStack( GameManager game, GameMessage msg )
	{		
		int[] cardIds = msg.IntTableParameters[ GameMessageParameter.Cards ];

		for ( int i = 0; i < cardIds.Length; i++ )
		{
			// Same owner rule as ProcessReturnCardsToHand, with the stack as the target.
			int player = GameHelper.GetPlayer( game.Data.GetCardPosition( cardIds[ i ] ) );
			GameHelper.MoveCard( game, cardIds[ i ], player == 0 ? SlotID.Player1_Stack : SlotID.Player2_Stack );
		}
	}

	void ProcessShuffle( GameManager game, GameMessage msg )
	{
		int player = msg.IntParameters[ GameMessageParameter.User ];
		game.Shuffle( player, false );
	}

	void ProcessDestroyCards( GameManager game, GameMessage msg )
	{		
		int[] cardIds = msg.IntTableParameters[ GameMessageParameter.Cards ];

		for ( int i = 0; i < cardIds.Length; i++ )
		{
			GameHelper.RemoveCardFromSlot( game, cardIds[ i ] );
		}
	}

	void ProcessHitPlayer( GameManager game, GameMessage msg )
	{
		int cardId = msg.IntParameters[ GameMessageParameter.CardId ];
		int power = msg.IntParameters[ GameMessageParameter.Power ];

		// Damage goes to the player whose side holds the card; HP is not clamped and can go below
		// zero.
		int player = GameHelper.GetPlayer( game.Data.GetCardPosition( cardId ) );

		game.Data.Players[ player ].HP -= power;
	}

	void ProcessPledgeCards( GameManager game, GameMessage msg )
	{		
		int[] cardIds = msg.IntTableParameters[ GameMessageParameter.Cards ];

		for ( int i = 0; i < cardIds.Length; i++ )
		{
			GameHelper.PledgeTopCard( game, cardIds[ i ] );
		}
	}


	/// <summary>
	/// The three tables are parallel and indexed together.
	/// </summary>
	void ProcessChangeSkillState( GameManager game, GameMessage msg )
	{		
		int[] cardIds = msg.IntTableParameters[ GameMessageParameter.CardId ];
		int[] skillIds = msg.IntTableParameters[ GameMessageParameter.SkillId ];
		int[] states = msg.IntTableParameters[ GameMessageParameter.State ];

		for ( int i = 0; i < cardIds.Length; i++ )
		{
			CardData cardFront = game.Data.GetCardDataForLocalId( cardIds[ i ] );
			// The old state is read before it is overwritten so the transition can be checked
			// below.
			Skill.State prev = cardFront.GetSkill( skillIds[ i ] ).SkillState;
			cardFront.GetSkill( skillIds[ i ] ).SkillState = (Skill.State)states[ i ];

			// Only OnActivation and Scroll skills going from CanBeActivated to Used or
			// UsedAndRequested count as used this round. Scroll skills also set their owner's
			// per-turn scroll flag.
			if ( cardFront.GetSkill( skillIds[ i ] ).Activation == ParameterActivation.OnActivation || cardFront.GetSkill( skillIds[ i ] ).Activation == ParameterActivation.Scroll )
			{
				if ( prev == Skill.State.CanBeActivated )  
				{
					if ( states[ i ] == (int) Skill.State.Used || states[ i ] == (int) Skill.State.UsedAndRequested )
					{
						game.Data.WasSkillUsedInThisRound = true;

						if ( cardFront.GetSkill( skillIds[ i ] ).Activation == ParameterActivation.Scroll )
						{
							game.Data.Players[ GameHelper.GetPlayer( game.Data.GetCardPosition( cardIds[ i ] ) ) ].WasScrollUsedInThisTurn = true;
						}
					}
				}
			}
		}
	}

	void ProcessChangePhase( GameManager game, GameMessage msg )
	{			
		// Steps to the next enum value and wraps from AfterBattle to BeforeBattle, so the phases
		// must be consecutive enum values.
		if ( game.Data.Phase == BattlePhase.AfterBattle )
		{
			game.Data.Phase = BattlePhase.BeforeBattle;
		}
		else
		{
			game.Data.Phase = (BattlePhase)(((int)game.Data.Phase) + 1);
		}
	}

	void ProcessChangeElement( GameManager game, GameMessage msg )
	{		
		int[] cardIds = msg.IntTableParameters[ GameMessageParameter.Cards ];
		int[] elements = msg.IntTableParameters[ GameMessageParameter.Element ];

		for ( int i = 0; i < cardIds.Length; i++ )
		{
			game.Data.GetCardDataForLocalId( cardIds[ i ] ).Element = (CardElement)elements[ i ];
		}
	}

	void ProcessChangeValue( GameManager game, GameMessage msg )
	{		
		int[] cardIds = msg.IntTableParameters[ GameMessageParameter.Cards ];
		int[] values = msg.IntTableParameters[ GameMessageParameter.Value ];

		for ( int i = 0; i < cardIds.Length; i++ )
		{
			// Overwrites the card value; ProcessChangeSlotValue adds to a slot value instead.
			game.Data.GetCardDataForLocalId( cardIds[ i ] ).Value = values[ i ];
		}
	}

	void ProcessHitFromSkill( GameManager game, GameMessage msg )
	{		
		// The target player comes from the message directly, not from a card's position.
		int player = msg.IntParameters[ GameMessageParameter.User ];
		int power = msg.IntParameters[ GameMessageParameter.Power ];

		game.Data.Players[ player ].HP -= power;
	}



	void ProcessMoveCard( GameManager game, GameMessage msg )
	{		
		int idFrom = msg.IntParameters[ GameMessageParameter.CardId ];
		
		SlotID slotTo = (SlotID)msg.IntParameters[ GameMessageParameter.SlotId ];

		GameHelper.MoveCard( game, idFrom, slotTo );
	}

	void ProcessSwapCards( GameManager game, GameMessage msg )
	{		
		int[] cardIdsFrom = msg.IntTableParameters[ GameMessageParameter.CardId0 ];
		int[] cardIdsTo = msg.IntTableParameters[ GameMessageParameter.CardId1 ];

		for ( int i = 0; i < cardIdsFrom.Length; i++ )
		{
			// Both positions are read before either move, so each card lands in the other's old
			// slot.
			SlotID slotFrom = game.Data.GetCardPosition( cardIdsFrom[ i ] );
			SlotID slotTo = game.Data.GetCardPosition( cardIdsTo[ i ] );
				
			GameHelper.MoveCard( game, cardIdsFrom[ i ], slotTo );
			GameHelper.MoveCard( game, cardIdsTo[ i ], slotFrom );

			// A card that ends up in a stack or hand is reset. For example, board card A swapped
			// with hand card B leaves A in the hand, so A is reset and B keeps its state. The
			// CardId1 table must be at least as long as CardId0.
			if ( GameHelper.IsStack( slotFrom ) || GameHelper.IsHandSlot( slotFrom ) )
			{
				game.Data.ResetCard( cardIdsTo[ i ] );
			}
			if ( GameHelper.IsStack( slotTo ) || GameHelper.IsHandSlot( slotTo ) )
			{
				game.Data.ResetCard( cardIdsFrom[ i ] );			
			}
		}
	}

	void ProcessChangeSlotValue( GameManager game, GameMessage msg )
	{		
		int[] slotIds = msg.IntTableParameters[ GameMessageParameter.SlotId ];
		int[] values = msg.IntTableParameters[ GameMessageParameter.Value ];

		for ( int i = 0; i < slotIds.Length; i++ )
		{
			int player = GameHelper.GetPlayer( (SlotID)slotIds[ i ] );
			// Adds a delta: a slot value of 2 with a delta of -1 becomes 1.
			game.Data.Players[ player ].GetGameSlot( (SlotID)slotIds[ i ] ).Value += values[ i ];
		}
	}

	void SetRequestParameter( GameManager game, GameMessage msg )
	{		
		CardData card = game.Data.GetCardDataForLocalId( msg.IntParameters[ GameMessageParameter.CardId ] );
		int skillId = msg.IntParameters[ GameMessageParameter.SkillId ];
		// The saved choice is read from the Element key.
		int parameter = msg.IntParameters[ GameMessageParameter.Element ];

		card.GetSkill( skillId ).SaveParameter( parameter );
	}

	void ProcessClearPledge( GameManager game, GameMessage msg )
	{		
		int[] slotIds = msg.IntTableParameters[ GameMessageParameter.SlotId ];

		for ( int i = 0; i < slotIds.Length; i++ )
		{
			GameHelper.ClearPledge( game, (SlotID)slotIds[ i ] );
		}
	}

	void ProcessResetSkillUse( GameManager game, GameMessage msg )
	{		
		CardData card = game.Data.GetCardDataForLocalId( msg.IntParameters[ GameMessageParameter.CardId ] );
		int skillId = msg.IntParameters[ GameMessageParameter.SkillId ];

		Skill skill = card.GetSkill( skillId );
		if ( skill == null)
			return;
		
		// -1 marks every choice as empty; a missing skill leaves the card unchanged.
		for ( int i = 0; i < skill.Choices.Length; i++ )
		{
			skill.Choices[ i ] = -1;
		}
	}

	void ProcessCopySkill( GameManager game, GameMessage msg )
	{		
		CardData userCard = game.Data.GetCardDataForLocalId( msg.IntParameters[ GameMessageParameter.CardId0 ] );
		CardData copiedCard = game.Data.GetCardDataForLocalId( msg.IntParameters[ GameMessageParameter.CardId1 ] );
		int skillId = msg.IntParameters[ GameMessageParameter.SkillId ];

		// Every SIMULATE skill on the user card is replaced by a fresh clone of the copied skill.
		// The clone's choices are emptied, and an OnActivation clone is made ready to activate.
		for ( int i = 0; i < userCard.Skills.Count; i++ )
		{
			if ( userCard.Skills[ i ].MechanicsId == MechanicsId.SIMULATE )
			{
				Skill copiedSkillClone = copiedCard.GetSkill( skillId ).Clone();
				
				if ( copiedSkillClone.Activation == ParameterActivation.OnActivation )
				{
					copiedSkillClone.SkillState = Skill.State.CanBeActivated;
				}
			
				for ( int j = 0; j < copiedSkillClone.Choices.Length; j++ )
				{
					copiedSkillClone.Choices[ j ] = -1;
				}			

				if ( userCard.Type == CardType.CARD )
				{
					userCard.SkillSlots.Remove( userCard.Skills[ i ].Activation );
					userCard.SkillSlots.Add( copiedSkillClone.Activation );
				}
				
				userCard.Skills[ i ] = copiedSkillClone;
			}
		}
	}

	void ProcessTurnOffActivation( GameManager game, GameMessage msg )
	{
		int hatId = msg.IntParameters[ GameMessageParameter.Value ];
		// ProcessEndBattle clears this usage flag.
		game.Data.SkillsUsage[ hatId ] = true;
	}

	void ProcessAddActivation( GameManager game, GameMessage msg )
	{
		int user = msg.IntParameters[ GameMessageParameter.User ];
		CardElement hatId = (CardElement) msg.IntParameters[ GameMessageParameter.Element ];

		// The two lists stay the same length; ProcessUseAdditionalActivation removes the same
		// index from both.
		game.Data.Players[ user ].AdditionalActivations.Add( hatId );
		game.Data.Players[ user ].AdditionalSkillsUsage.Add( false );
		
	}

	void ProcessRemoveScroll( GameManager game, GameMessage msg )
	{		
		int player = msg.IntParameters[ GameMessageParameter.User ];
		// -1 means the player has no scroll card.
		game.Data.Players[ player ].ScrollCard = -1;
	}


	void ProcessCopyCards( GameManager game, GameMessage msg )
	{		
		int[] from= msg.IntTableParameters[ GameMessageParameter.CardId0 ];
		int[] to = msg.IntTableParameters[ GameMessageParameter.CardId1 ];

		for ( int i = 0; i < from.Length; i++ )
		{
			// Each card in the CardId0 table takes on the data of the card at the same index in
			// CardId1.
			CardData copiedCard = game.Data.GetCardDataForLocalId( to[ i ] );
			game.Data.GetCardDataForLocalId( from[ i ] ).ResetToData( copiedCard );
		}
	}

	
	void ProcessRequestCancel( GameManager game, GameMessage msg )
	{		
		int cardId = msg.IntParameters[ GameMessageParameter.CardId ];
		int skillId = msg.IntParameters[ GameMessageParameter.SkillId ];

		// Empties the skill's choices the same way ProcessResetSkillUse does, without its null
		// check.
		for ( int j = 0; j < game.Data.GetCardDataForLocalId( cardId ).GetSkill( skillId ).Choices.Length; j++ )
		{
			game.Data.GetCardDataForLocalId( cardId ).GetSkill( skillId ).Choices[ j ] = -1;
		}

	}

	void ProcessRestartPutPhase( GameManager game, GameMessage msg )
	{
		game.Data.WasCardPutInThisRound = false;
		game.Data.WasSkillUsedInThisRound = false;
		game.Data.RoundCounter++;
		// Like ProcessEndRound, but the put phase goes to the player after LastTurnStarter.
		// ProcessBattleStart runs last, so RoundCounter ends at 0 and IsDuringBattle ends true.
		game.Data.ActivePlayer = ( game.Data.LastTurnStarter + 1 ) % GameData.PLAYERS;

		ProcessBattleStart( game, msg );
	}


	void ProcessHideCards( GameManager game, GameMessage msg )
	{		
		int[] cardIds = msg.IntTableParameters[ GameMessageParameter.Cards ];
		int[] ids = msg.IntTableParameters[ GameMessageParameter.Value ];

		for ( int i = 0; i < cardIds.Length; i++ )
		{
			// Each card is overwritten with a clone of the catalogue card whose id sits at the
			// same index in the Value table.
			CardData copiedCard = CardsInterface.GetCardById( ids[ i ] ).Clone();
			game.Data.GetCardDataForLocalId( cardIds[ i ] ).ResetToData( copiedCard );
		}
	}

	void ProcessDestroyEverything( GameManager game, GameMessage msg )
	{		
		int[] cardIds = msg.IntTableParameters[ GameMessageParameter.Cards ];
		int[] slotIds = msg.IntTableParameters[ GameMessageParameter.SlotId ];
		
		for ( int i = 0; i < cardIds.Length; i++ )
		{
			GameHelper.RemoveCardFromSlot( game, cardIds[ i ] );
		}
		
		for ( int i = 0; i < slotIds.Length; i++ )
		{
			GameHelper.ClearPledge( game, (SlotID)slotIds[ i ] );
		}

		// Both scroll cards are cleared, whichever cards and slots were listed.
		for ( int i = 0; i < GameData.PLAYERS; i++ )
		{
			game.Data.Players[ i ].ScrollCard = - 1;
		}
	}

	void ProcessMoveMultiplier( GameManager game, GameMessage msg )
	{
		int slotId = msg.IntParameters[ GameMessageParameter.SlotId ];
		game.Data.Multiplier.Position = (SlotID)slotId;
	}

	void ProcessReverseMultiplier( GameManager game, GameMessage msg )
	{
		game.Data.Multiplier.Position = GameHelper.GetOppositeSlot( game.Data.Multiplier.Position );
	}

	void ProcessUpgradeMultiplier( GameManager game, GameMessage msg )
	{
		int value = msg.IntParameters[ GameMessageParameter.Value ];
		game.Data.Multiplier.Value = value;	
	}

	void ProcessUseAdditionalActivation( GameManager game, GameMessage msg )
	{
		int playerId = msg.IntParameters[ GameMessageParameter.User ];
		CardElement hat = (CardElement) msg.IntParameters[ GameMessageParameter.Element ];

		// A negative index means the player does not hold that activation. Removing the same index
		// from both lists keeps them aligned.
		int id = game.Data.Players[ playerId ].GetAddidtionalActivation( hat );
		if ( id >= 0 )
		{
			game.Data.Players[ playerId ].AdditionalActivations.RemoveAt( id );
			game.Data.Players[ playerId ].AdditionalSkillsUsage.RemoveAt( id );
		}
	}

	void ProcessHealPlayer( GameManager game, GameMessage msg )
	{
		int cardId = msg.IntParameters[ GameMessageParameter.CardId ];
		int skillId = msg.IntParameters[ GameMessageParameter.SkillId ];
		int power = msg.IntParameters[ GameMessageParameter.Power ];
		int player = msg.IntParameters[ GameMessageParameter.User ];
		// Healing is capped at the HP missing from the starting HP; with a starting HP of 20,
		// current HP of 15 and power 10, only 5 is added.
		power = UnityEngine.Mathf.Min( game.Options.HP[ player ] - game.Data.Players[ player ].HP, power );

		game.Data.Players[ player ].HP += power;
	}

	void ProcessAddCard( GameManager game, GameMessage msg )
	{		
		int cardId = msg.IntParameters[ GameMessageParameter.CardId1 ];
		int user = msg.IntParameters[ GameMessageParameter.User ];

		CardData card = CardsInterface.GetCardById( cardId ).Clone();
		
		// Uses the faction value unless the card has a campaign value and is not shown in the
		// album.
		if ( card.CampaignValue == -1 || card.ShowInAlbum )
		{
			card.Value = card.GetCardValue( game.Options.Users[ user ].Faction );
		}
		else
		{
			card.Value = card.CampaignValue;			
		}
		
		// Registering gives the clone a local id, which is then added to both the full deck and
		// the stack.
		int id = game.Data.RegisterCard( card );

		game.Data.Players[ user ].FullDeck.Add( id );
		game.Data.Players[ user ].CardsStack.Add( id );
	}
}
