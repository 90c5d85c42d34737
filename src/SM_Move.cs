/*
 * Moves its object each frame by translationSpeed units per second. It uses its own axes when
 * local is true and world axes otherwise.
 */
using UnityEngine;

public class SM_Move : MonoBehaviour {

	public Vector3 translationSpeed = new Vector3(0,1,0);
	public bool local = true;

	// Update is called once per frame
	void Update () {
		if(local)
			transform.Translate(translationSpeed * Time.deltaTime);
		if(!local)
			transform.Translate(translationSpeed * Time.deltaTime, Space.World);
	}
}
