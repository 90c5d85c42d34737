/*
 * Exposes a menu item's shadow objects, sprites, text and notification object as public fields for
 * setup in the Unity editor.
 */
using UnityEngine;

public class QuickMenuItem : MonoBehaviour
{
    public GameObject Shadow;
    public GameObject ShadowPressed;
    public tk2dSprite Line;
    public tk2dSprite Image;
    public tk2dSprite Glow;
    public TextMeshWrapper Text;

    public GameObject Notification;
    public TextMeshWrapper NotificationText;
}
