/*
 * Callback type that maps a screen position to minizoom open parameters.
 */
using UnityEngine;

public delegate MinizoomOpenParameters GetCardOnPositionDelegate(Vector3 screenPosition);
