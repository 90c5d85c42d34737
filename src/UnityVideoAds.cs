/*
 * Holds inspector settings for video ads: version, ids, zone and the ready and not-ready textures.
 * Its Awake and OnGUI do nothing.
 */
using UnityEngine;

public class UnityVideoAds : MonoBehaviour
{
	
	public 		string 	appVersion = "1.0";
	public		string 	appId = string.Empty;
	public		string	zoneString = string.Empty;


	public GUITexture 	videoZoneStateTexture;
	public Texture 		readyTexture;
	public Texture 		notReadyTexture;
	
	private		bool	musicOn;
	private 	bool 	soundOn;
	
	void Awake()
	{
		
	}
	
	
	void OnGUI()
	{
		
		
	}
	
}
