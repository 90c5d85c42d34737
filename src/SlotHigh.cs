/*
 * Scrolls two texture offsets of a glow material every frame, moving _Moving_Tex and _NoiseTex in
 * opposite directions at a speed factor that ramps up after Start.
 */
using UnityEngine;

public class SlotHigh : MonoBehaviour {
	
	public float scrollSpeed;
    public float pulseSpeed; 
    public float noiseSize;
    public float maxWidth;
    public float minWidth;
    float aniTime = 0f;
    float aniDir = 0f;

	Vector3 mainOffset;
	Vector3 noiseOffset;

	// Use this for initialization
	void Start () {
		GetComponent<Renderer>().material.shader = Shader.Find("Custom/Glow");
		aniDir = 0.1f;
	}
	
	// Update is called once per frame
	void Update () {
		// aniDir eases toward 1: from 0.1 it becomes 0.19, then 0.271, so the scroll starts
		// slowly.
		aniDir = aniDir * 0.9f + 0.1f;
        
        mainOffset = GetComponent<Renderer>().material.GetTextureOffset("_Moving_Tex") + new Vector2(0,Time.deltaTime * aniDir * scrollSpeed);
		noiseOffset = GetComponent<Renderer>().material.GetTextureOffset("_NoiseTex") + new Vector2(0,-Time.deltaTime * aniDir * scrollSpeed * 1.1f);

        GetComponent<Renderer>().material.SetTextureOffset ("_Moving_Tex", mainOffset);
		GetComponent<Renderer>().material.SetTextureOffset ("_NoiseTex", noiseOffset);
	}
}
