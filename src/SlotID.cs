/// <summary>
/// Numbers both players' slots: three board slots, then hand, stack and scroll, with None at 99.
/// </summary>
public enum SlotID
{
	Player1_Slot1 = 0,
	Player1_Slot2 = 1,
	Player1_Slot3 = 2,
	Player2_Slot1 = 3,
	Player2_Slot2 = 4,
	Player2_Slot3 = 5,
	Player1_Hand = 6,
	Player1_Stack = 7,
	Player2_Hand = 8,
	Player2_Stack = 9,
	Player1_Scroll = 10,
	Player2_Scroll = 11,
	None = 99,
	/// <summary>
	/// The ComboSlot names reuse values 1 and 4, so they equal Slot2.
	/// </summary>
	Player1_ComboSlot = Player1_Slot2,
	Player2_ComboSlot = Player2_Slot2,
}

public enum SlotMark
{
	None,
	Half,
	Full,
}
