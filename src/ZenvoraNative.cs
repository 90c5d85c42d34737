/*
 * Callback types taking a Press array or an array of Hashtable payloads.
 */
using System.Collections;

public delegate void PressDelegate(Press[] p);
public delegate void PushPayloadObtained(Hashtable[] payload);
