/*
 * Moves its object by translationSpeed per second in local or world space. With the zero default
 * it stays still until a speed is set.
 */
using UnityEngine;

public class SM_moveThis_cs : MonoBehaviour {

	public Vector3 translationSpeed = Vector3.zero;
	public bool local = true;

	// Update is called once per frame
	void Update () {
		if(local)
			transform.Translate(translationSpeed * Time.deltaTime);
		if(!local)
			transform.Translate(translationSpeed * Time.deltaTime, Space.World);
	}
}
