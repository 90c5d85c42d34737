using UnityEngine;

/// <summary>
/// A chapter's book on the map; BookMagicParticles sizes its sparkles to it and sits on it.
/// </summary>
public class ChapterBook : MonoBehaviour
{
}
