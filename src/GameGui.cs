using System.Collections.Generic;
using UnityEngine;

/// <summary>A text of the in-match screen and the font that animations write in beside it.</summary>
public class GameGuiText : MonoBehaviour
{
	public Font TextFont;

	public TextMesh Text
	{
		get { return GetComponent<TextMesh>(); }
	}
}

/// <summary>
/// The in-match screen, a menu on top of the others while a match is shown: both players' table,
/// scroll and hand slots, stacks and avatar bars, the multiplier, the "your turn" message and the
/// end-turn button. It shows game.Data after each message, and hands the device player's taps on
/// cards, slots and the button to the device player's GuiPlayerInterface.
/// </summary>
public class GameGui : MenuEventCallback
{
	public const string MenuName = "GameGui";
	/// <summary>Seconds an animation message is shown.</summary>
	public const float AnimationTime = 0.1f;
	/// <summary>Seconds a duel and the damage it deals are shown, so each duel's HP can be seen.</summary>
	public const float DuelTime = 1f;

	public static GameGui Instance { get; private set; }

	public Camera GameCamera;
	public Camera MenuTopCamera;
	public Camera MinizoomCamera;
	public GameGuiPlayerSlots[] Players;
	public AvatarPart PlayerAvatar;
	public AvatarPart OpponentAvatar;
	public TextMesh Multiplier;
	public GameGuiText YourTurnMessage;
	public Button EndTurnButton;
	/// <summary>The tutorial's talking head: the text an ANIM_DEBUG_TEXT message shows for its time.</summary>
	public TextMesh TalkingHead;

	private GameManager game;
	/// <summary>
	/// The animation messages not yet played, each with both players' HP and table cards as the message found them (a
	/// player's HP, then the cards of its three slots): a battle's animations play after its last duel, each as its duel left the table.
	/// </summary>
	private readonly Dictionary<GameMessage, int[][]> waiting = new Dictionary<GameMessage, int[][]>();

	/// <summary>Opens the screen for the game (made once, kept among the menus).</summary>
	public static void Open(GameManager game)
	{
		if (!MainMenuManager.Instance.Menus.ContainsKey(MenuName))
			MainMenuManager.Instance.CreateDynamicMenu(MenuName);
		Instance = (GameGui)MainMenuManager.Instance.Menus[MenuName].EventCallback;
		Instance.game = game;
		Instance.TalkingHead.text = string.Empty;
		Instance.waiting.Clear();
		MainMenuManager.Instance.AddActiveMenu(MenuName);
		Instance.Refresh(game);
	}

	/// <summary>Closes the screen when the match is left.</summary>
	public void Close()
	{
		MainMenuManager.Instance.CloseMenu(MenuName);
		game = null;
	}

	public override void Initialize()
	{
		GameCamera = MenuTopCamera = MinizoomCamera = MenuCamera;
		Players = new GameGuiPlayerSlots[2];
		for (int p = 0; p < 2; p++)
		{
			// The device player's side is at the bottom, the opponent's at the top.
			float side = p == 0 ? -1f : 1f;
			GameGuiPlayerSlots slots = new GameGuiPlayerSlots();
			slots.TableSlots = new GameGuiSlot[3];
			for (int i = 0; i < 3; i++)
				slots.TableSlots[i] = GameGuiSlot.Create<GameGuiSlot>("Table" + p + i, transform, new Vector3(-3f + 3f * i, side * 1f, 0f), (SlotID)(p * 3 + i));
			slots.HandSlots = new GameGuiSlot[GameLogic.HandSize];
			for (int i = 0; i < GameLogic.HandSize; i++)
				slots.HandSlots[i] = GameGuiSlot.Create<GameGuiSlot>("Hand" + p + i, transform, new Vector3(-4.5f + 2.5f * i, side * 3.2f, 0f), p == 0 ? SlotID.Player1_Hand : SlotID.Player2_Hand);
			slots.ScrollSlot = GameGuiSlot.Create<GameGuiSlot>("Scroll" + p, transform, new Vector3(5.2f, side * 1f, 0f), p == 0 ? SlotID.Player1_Scroll : SlotID.Player2_Scroll);
			slots.StackSlot = GameGuiSlot.Create<GameGuiStackSlot>("Stack" + p, transform, new Vector3(-5.6f, side * 1f, 0f), p == 0 ? SlotID.Player1_Stack : SlotID.Player2_Stack);
			slots.AvatarBar = AvatarPart.CreateAvatarPart(false, false, 1f, false, AvatarPartBar.ContentType.Nick, AvatarPartBar.ContentType.VirtualGoods);
			slots.AvatarBar.name = "Avatar" + p;
			slots.AvatarBar.CreateMatchParts();
			slots.AvatarBar.transform.parent = transform;
			slots.AvatarBar.transform.localPosition = new Vector3(-4f, side * 4.5f, 0f);
			Players[p] = slots;
		}
		Multiplier = GameGuiSlot.CreateText("Multiplier", transform, Vector3.zero);
		Multiplier.characterSize = 0.5f;
		YourTurnMessage = GameGuiSlot.CreateText("YourTurn", transform, new Vector3(0f, -2f, 0f)).gameObject.AddComponent<GameGuiText>();
		EndTurnButton = new GameObject("EndTurn").AddComponent<Button>();
		EndTurnButton.transform.parent = transform;
		EndTurnButton.transform.localPosition = new Vector3(5.5f, -3.2f, 0f);
		EndTurnButton.TouchBoxWidth = 2f;
		EndTurnButton.TouchBoxHeight = 1f;
		TextMesh endTurn = GameGuiSlot.CreateText("Text", EndTurnButton.transform, Vector3.zero);
		endTurn.text = "End turn";
		endTurn.characterSize = 0.3f;
		TalkingHead = GameGuiSlot.CreateText("TalkingHead", transform, new Vector3(0f, 2.2f, 0f));
		TalkingHead.characterSize = 0.3f;
	}

	/// <summary>The device player's seat and its interface when it takes touches (none while the loading screen, a tutorial's BlockInput, covers the screen).</summary>
	private GuiPlayerInterface DeviceInterface
	{
		get { return game == null || Loading.Instance.IsEnabled ? null : game.Options.Interfaces[game.Options.DevicePlayer] as GuiPlayerInterface; }
	}

	/// <summary>Shows the match as game.Data holds it, once the animations that wait have shown what came before.</summary>
	public void Refresh(GameManager game)
	{
		if (waiting.Count == 0)
			Show(game, null);
	}

	/// <summary>Shows the match as game.Data holds it now, and no animation that waits.</summary>
	public void RefreshImmediately(GameManager game)
	{
		waiting.Clear();
		Show(game, null);
	}

	/// <summary>Keeps the HP and table cards as the animation message finds them, for the time it is played.</summary>
	public void Keep(GameManager game, GameMessage msg)
	{
		int[][] shown = new int[2][];
		for (int p = 0; p < 2; p++)
		{
			GameData.PlayerData player = game.Data.Players[p];
			shown[p] = new[] { player.HP, player.GameSlots[0].TopCard, player.GameSlots[1].TopCard, player.GameSlots[2].TopCard };
		}
		waiting[msg] = shown;
	}

	/// <summary>Shows the match as game.Data holds it, with the HP and table cards kept for an animation (shown) if any; the device player is at the bottom.</summary>
	private void Show(GameManager game, int[][] shown)
	{
		PlayerAvatar = Players[0].AvatarBar;
		OpponentAvatar = Players[1].AvatarBar;
		for (int side = 0; side < 2; side++)
		{
			int p = side == 0 ? game.Options.DevicePlayer : game.Options.OpponentPlayer;
			GameData.PlayerData player = game.Data.Players[p];
			GameGuiPlayerSlots slots = Players[side];
			for (int i = 0; i < 3; i++)
			{
				slots.TableSlots[i].Slot = player.GameSlots[i].Id;
				slots.TableSlots[i].ShowCard(game, shown != null ? shown[p][1 + i] : player.GameSlots[i].TopCard, true);
				slots.TableSlots[i].ValueText.text = player.GameSlots[i].Value != 0 ? player.GameSlots[i].Value.ToString() : string.Empty;
			}
			for (int i = 0; i < slots.HandSlots.Length; i++)
				slots.HandSlots[i].ShowCard(game, i < player.CardsHand.Count ? player.CardsHand[i] : -1, side == 0);
			slots.ScrollSlot.Slot = player.ScrollSlot.Id;
			slots.ScrollSlot.ShowCard(game, player.ScrollCard, true);
			((GameGuiStackSlot)slots.StackSlot).ShowCount(player.CardsStack.Count);
			slots.AvatarBar.SetUser(game.Options.Users[p]);
			slots.AvatarBar.SetHealth(shown != null ? shown[p][0] : player.HP);
		}
		Multiplier.text = "x" + game.Data.Multiplier.Value;
		Multiplier.transform.localPosition = Players[0].TableSlots[0].transform.localPosition;
		foreach (GameGuiPlayerSlots slots in Players)
		{
			foreach (GameGuiSlot slot in slots.TableSlots)
			{
				if (slot.Slot == game.Data.Multiplier.Position)
					Multiplier.transform.localPosition = slot.transform.localPosition + new Vector3(0f, 0.6f, 0f);
			}
		}
		GuiPlayerInterface device = DeviceInterface;
		YourTurnMessage.Text.text = device != null && device.IsDuringChoose && !game.IsFinished ? "Your turn" : string.Empty;
		if (game.IsFinished)
			YourTurnMessage.Text.text = game.Data.Result == (GameResult)game.Options.DevicePlayer ? "Victory" : game.Data.Result == GameResult.Draw ? "Draw" : "Defeat";
	}

	/// <summary>
	/// Shows an animation message: the screen shows the data as the message found it, and the message takes
	/// AnimationTime (a duel and its damage DuelTime; a talking head's text is shown for its Time).
	/// </summary>
	public ActionDelegate PlayAnimation(GameManager game, GameMessage msg, ActionDelegate onFinish)
	{
		int[][] shown;
		waiting.TryGetValue(msg, out shown);
		waiting.Remove(msg);
		Show(game, shown);
		float time = msg.Type == GameMessageType.ANIM_DUEL || msg.Type == GameMessageType.ANIM_DAMAGE ? DuelTime : AnimationTime;
		if (msg.Type == GameMessageType.ANIM_DEBUG_TEXT)
		{
			TalkingHead.text = msg.StringParameters[GameMessageParameter.Text];
			TextHelper.WrapLines(TalkingHead, PositionHelper.GetSize(MenuCamera).x * .95f);
			time = msg.FloatParameters.SafeGet(GameMessageParameter.Time, AnimationTime);
		}
		int task = Scheduler.Instance.AddTask(time, onFinish);
		return delegate { Scheduler.Instance.CancelTask(task); };
	}

	/// <summary>A tap on a slot: a card in the device player's hand is taken up, a table card or a free slot is chosen.</summary>
	public void OnSlotTouched(GameGuiSlot slot)
	{
		GuiPlayerInterface device = DeviceInterface;
		if (device == null)
			return;
		if (slot.CardId >= 0)
			device.OnCardTouched(slot.CardId);
		if (slot.CardId < 0 || GameHelper.IsTableSlot(slot.Slot))
			device.OnSlotTouched(slot.Slot);
	}

	public override void OnMenuEvent(MenuElement element, MenuEvent evt)
	{
		OnUncaughtEvent(evt);
		if (element == EndTurnButton && evt.Type == MenuEventType.Release && DeviceInterface != null)
			DeviceInterface.OnEndTurnTouched();
	}

	/// <summary>A tap on the screen once the match is over leaves it (its result was read).</summary>
	public override void OnUncaughtEvent(MenuEvent evt)
	{
		GameManager game = GameScene.Instance.Game;
		if (evt.Type == MenuEventType.Press && game != null && game.IsFinished)
			GameScene.Instance.LeaveFinishedGame(game);
	}
}
