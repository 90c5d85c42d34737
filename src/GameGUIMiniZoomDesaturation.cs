/*
 * Shows the game greyed out by rendering the background, game and menu cameras into one
 * screen-sized texture. That texture is drawn on a plane in front of desaturationCamera with
 * saturation 0. EnableDesaturation and DisableDesaturation work as a pair, and OnDestroy unloads
 * the texture.
 */
using UnityEngine;

public class GameGUIMiniZoomDesaturation : MonoBehaviour
{
	public RenderTexture desaturationRenderTexture = null;
	public GameObject desaturationRTPlane;
	public Camera desaturationCamera;

	public void EnableDesaturation()
	{
		if (desaturationRenderTexture == null)
		{
			// The texture is created once and reused, with 16 as its depth-buffer bit count.
			// Create runs on every enable because DisableDesaturation releases the texture.
			desaturationRenderTexture = new RenderTexture(Screen.width,Screen.height,16);
		}
		desaturationRenderTexture.Create();
		BackgroundManager.Instance.BackgroundCamera.targetTexture = desaturationRenderTexture;
		GameGui.Instance.GameCamera.targetTexture = desaturationRenderTexture;
		MainMenuManager.Instance.MenuCamera.targetTexture = desaturationRenderTexture;
		desaturationRTPlane.GetComponent<Renderer>().material.shader = Shader.Find("Tequila/SaturationColorize");
		desaturationRTPlane.GetComponent<Renderer>().material.SetTexture("_MainTex",desaturationRenderTexture);
		desaturationRTPlane.GetComponent<Renderer>().enabled = true;
		ColorHelper.SetColor(desaturationRTPlane, new Color(0.5f,0.5f,0.5f,1f));
		desaturationRTPlane.GetComponent<Renderer>().material.SetFloat("_SaturationFactor",0f);
		
		PositionHelper.AdjustSize(desaturationRTPlane, desaturationCamera, Vector3.one, Axis.X, Axis.Y);
		// The plane sits twice the near-plane distance in front of the camera, so the camera does
		// not clip it.
		desaturationRTPlane.transform.position = desaturationCamera.transform.position + new Vector3(0f, 0f, 2 * desaturationCamera.near);
		PositionHelper.AdjustElement(desaturationRTPlane, PositionHelper.Center, desaturationCamera, PositionHelper.Center, Axis.X, Axis.Y);
	}
	
	public void DisableDesaturation()
	{
		if (desaturationRenderTexture != null)
		{
			desaturationRenderTexture.Release();
			// Null target textures send the cameras back to rendering on the screen.
			BackgroundManager.Instance.BackgroundCamera.targetTexture = null;
			GameGui.Instance.GameCamera.targetTexture = null;
			MainMenuManager.Instance.MenuCamera.targetTexture = null;
			desaturationRTPlane.GetComponent<Renderer>().enabled = false;
		}
	}

	public void OnDestroy()
	{
		if (desaturationRenderTexture != null)
		{
			ResourcesHelper.UnloadAsset(desaturationRenderTexture);
		}
	}
}
