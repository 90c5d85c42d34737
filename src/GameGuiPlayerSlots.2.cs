/// <summary>
/// Serializable container that groups the table and hand slot arrays, a stack slot, a scroll slot
/// and an avatar bar.
/// </summary>
[System.Serializable]
public class GameGuiPlayerSlots
{
    public GameGuiSlot[] TableSlots;
    public GameGuiSlot[] HandSlots;
    public GameGuiStackSlot StackSlot;
    public GameGuiSlot ScrollSlot;
    public AvatarPart AvatarBar;
}
