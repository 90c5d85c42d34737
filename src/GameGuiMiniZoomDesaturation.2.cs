/*
 * Sends the background, game and menu cameras into one screen-sized render texture. That texture
 * is shown on a plane in front of desaturationCamera through a saturation shader with
 * _SaturationFactor set to 0. DisableDesaturation releases the texture and points the cameras back
 * at the screen. The texture object is kept, recreated by the next EnableDesaturation, and
 * unloaded in OnDestroy.
 */
using UnityEngine;

public class GameGUIMiniZoomDesaturation : MonoBehaviour
{
    public RenderTexture desaturationRenderTexture;
    public GameObject desaturationRTPlane;
    public Camera desaturationCamera;

    public void EnableDesaturation()
    {
        if (desaturationRenderTexture == null)
        {
            // The texture is sized from the screen on first use and reused afterwards; 16 is its
            // depth-buffer bit count.
            desaturationRenderTexture = new RenderTexture(Screen.width, Screen.height, 16);
        }
        desaturationRenderTexture.Create();
        
        BackgroundManager.Instance.BackgroundCamera.targetTexture = desaturationRenderTexture;
        GameGui.Instance.GameCamera.targetTexture = desaturationRenderTexture;
        MainMenuManager.Instance.MenuCamera.targetTexture = desaturationRenderTexture;
        
        desaturationRTPlane.GetComponent<Renderer>().material.shader = Shader.Find("Tequila/SaturationColorize");
        desaturationRTPlane.GetComponent<Renderer>().material.SetTexture("_MainTex", desaturationRenderTexture);
        desaturationRTPlane.GetComponent<Renderer>().enabled = true;

        ColorHelper.SetColor(desaturationRTPlane, new Color(0.5f, 0.5f, 0.5f, 1f));
        desaturationRTPlane.GetComponent<Renderer>().material.SetFloat("_SaturationFactor", 0f);

        PositionHelper.AdjustSize(desaturationRTPlane, desaturationCamera, Vector3.one, Axis.X, Axis.Y);
        // The plane is placed at twice the camera's near clip distance along z, beyond the near
        // plane, and then centred on the view.
        desaturationRTPlane.transform.position = desaturationCamera.transform.position + new Vector3(0, 0, 2f * desaturationCamera.near);
        PositionHelper.AdjustElement(desaturationRTPlane, PositionHelper.Center, desaturationCamera, PositionHelper.Center, Axis.X, Axis.Y);
    }

    public void DisableDesaturation()
    {
        // Does nothing if EnableDesaturation has never created a texture.
        if (desaturationRenderTexture != null)
        {
            desaturationRenderTexture.Release();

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
            ResourcesHelper.UnloadAsset(desaturationRenderTexture, false);
        }
    }
}
