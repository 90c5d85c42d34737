/*
 * Callback type that takes a Unity three-component acceleration vector and returns nothing.
 */
using UnityEngine;

public delegate void AccelerationDelegate(Vector3 acceleration);
