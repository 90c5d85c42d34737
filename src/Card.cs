using UnityEngine;

/// <summary>
/// A card on the screen.
/// </summary>
public class Card : MonoBehaviour
{
}
