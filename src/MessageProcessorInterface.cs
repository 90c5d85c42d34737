/*
 * Plays one block of animation messages. Each message starts after its own shift delay on the
 * scheduler, plays through PlayAnimation and releases its entry on a shared lock. When the lock
 * unlocks, the lists are cleared and the block's onFinish runs. Three lists indexed by message
 * position hold the finished flags, cancel callbacks and scheduler task ids that CancelAnimations
 * uses to stop unfinished messages.
 */
using System.Collections.Generic;

public class MessageProcessorInterface : GameListenerAdapter
{
	ActionDelegate onFinish;

	List<bool> animationFinished = new List<bool>();
	List<ActionDelegate> cancelAnimation = new List<ActionDelegate>();
	List<int> shiftSchedulerID = new List<int>();

	public void OnAnimationBlock( GameManager game, List<GameMessage> messages, ActionDelegate onFinish )
	{
		this.onFinish = onFinish;

		Lock animLock = new Lock();

		animLock.SetOnUnlock( delegate
		{
			animationFinished.Clear();
			cancelAnimation.Clear();
			shiftSchedulerID.Clear();
			this.onFinish = null;

			if ( onFinish != null )
			{
				onFinish();
			}
		} );


		animationFinished.Clear();
		cancelAnimation.Clear();
		shiftSchedulerID.Clear();
		cancelAnimation.Reserve( messages.Count );
		animationFinished.Reserve( messages.Count );
		shiftSchedulerID.Reserve( messages.Count );

		for ( int i = 0; i < messages.Count; i++ )
		{
			// Every message is blocked on the lock before any task is scheduled.
			animLock.Block( messages[ i ] );
			animationFinished.Add( false );
		}

		for ( int i = 0; i < messages.Count; i++ )
		{
			GameMessage msg = messages[ i ];

			float shift = ( msg.FloatParameters.ContainsKey( GameMessageParameter.AnimationShift ) ) ? msg.FloatParameters[ GameMessageParameter.AnimationShift ] : 0f;

			// adding scheduler
			
			cancelAnimation.Add( null );
			// A per-iteration copy, so each callback writes to its own position.
			int index = i;
			int scId = Scheduler.Instance.AddTask( shift, delegate
			{
				game.NotifyAnimationMessageStarted( msg );

				ActionDelegate cancel = PlayAnimation( game, msg, delegate
				{
					// The lists may already have been cleared by the unlock or by a new block, so
					// writes are bounds-checked.
					if ( index < animationFinished.Count )
					{
						animationFinished[ index ] = true;
					}
					game.NotifyAnimationMessageFinished( msg );
					animLock.Release( msg );
				} );
				if ( index < cancelAnimation.Count )
				{
					cancelAnimation[ index ] = cancel;
				}
			} );
			shiftSchedulerID.Add( scId );
		}
	}

	public void CancelAnimations( GameManager game )
	{
		for ( int i = 0; i < animationFinished.Count; i++ )
		{
			// Unfinished messages have their scheduled task cancelled, and their animation stopped
			// if a cancel callback was returned.
			if ( !animationFinished[ i ] )
			{
				Scheduler.Instance.CancelTask( shiftSchedulerID[ i ] );

				if ( cancelAnimation[ i ] != null )
				{
					cancelAnimation[ i ]();
				}				
			}
		}
	}

	public virtual void RefreshImmediately( GameManager game )
	{
		
	}
	/// <summary>
	/// The base class plays nothing and returns no cancel callback.
	/// </summary>
	protected virtual ActionDelegate PlayAnimation( GameManager game, GameMessage msg, ActionDelegate onFinish )
	{	
		return null;
	}

	public virtual void AfterAnimation( GameManager game, ActionDelegate onFinish )
	{
		if ( onFinish != null )
		{
			onFinish();
		}
	}
}
