/*
 * Logs at error level when this component's object is created and when it is destroyed, tagged
 * with the object's name.
 */
using UnityEngine;

public class LifecycleChecker : MonoBehaviour {
	public LifecycleChecker() {}

	public void Awake() {
		Debug.LogError("LifecycleChecker(" + name + ") created");
	}

	public void OnDestroy() {
		Debug.LogError("LifecycleChecker(" + name + ") destroyed");
	}
}
