using UnityEngine;

/// <summary>An effect played when a booster's card is shown; OpenBoosterCardAnimation places it and destroys it after five seconds.</summary>
public class OpenBoosterShowCardEffect : MonoBehaviour
{
}
