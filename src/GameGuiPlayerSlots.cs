/*
 * Plain data holder; Serializable lets Unity save these slot references inside a containing
 * component.
 */
using UnityEngine;

[System.Serializable]
public class GameGuiPlayerSlots {
    public GameGuiSlot[] TableSlots;
    public GameGuiSlot[] HandSlots;
    public GameGuiStackSlot StackSlot;
    public GameGuiSlot ScrollSlot;
    public AvatarPart AvatarBar; // 頭像條
}
