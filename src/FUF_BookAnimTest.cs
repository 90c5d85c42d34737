/*
 * Plays the book's pre-creation clip once when the object starts.
 */
using UnityEngine;

public class FUF_BookAnimTest : MonoBehaviour {

	// Use this for initialization
	void Start () {
		GetComponent<Animation>().Play("BookBeforeCreate");
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
