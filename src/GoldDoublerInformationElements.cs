/*
 * Shows or hides the gold-doubling notice depending on GoldDoublerItem.GoldDoublerActive each time
 * InitInBox runs. When active, it scales the sprites, parents a particle object to the disc, fills
 * and sizes the text, places the text relative to refObj, places the icon relative to the text,
 * then shifts the whole group. The transform callback sets bobjectActivated only after the fade
 * finishes, and Update reads that flag to spin the disc. The inactive path hides the object and
 * clears the flag, so the spin stops.
 */
using UnityEngine;

public class GoldDoublerInformationElements : MonoBehaviour
{
    public tk2dSprite goldIcon;
    public tk2dSprite silverDisc;
    public TextMeshWrapper informationText;

    public Texture ParticleOne;
    public Texture ParticleTwo;

    private GameObject greenLight;
    /// <summary>
    /// Set by the fade-in callback and cleared on the inactive path; nothing else changes it.
    /// </summary>
    private bool bobjectActivated                     = false;
    private float charSizeInfo                        = 2.05f;
    private Vector3 textPosition
    {
        get
        {
            // Only Y varies, chosen by LerpBetween between 0.175 and 0.19 for the 3:4 and 9:16
            // aspect ratios.
            return new Vector3(0.5f, ConvertHelper.LerpBetween(0.175f, 0.19f, ConvertHelper.AspectRatio.ar3_4, 
                                                                              ConvertHelper.AspectRatio.ar9_16));
        }
    }
    private Vector3 iconXOffset
    {
        get
        {
            return new Vector3(-0.03f, ConvertHelper.LerpBetween(0f, -0.01f, ConvertHelper.AspectRatio.ar3_4, 
                                                                             ConvertHelper.AspectRatio.ar9_16));
        }
    }
    
    public void Update()
    {
        if(bobjectActivated)
        {
            // Turns one degree per frame around Z, so the speed follows the frame rate: 60 fps
            // gives 60 degrees a second.
            silverDisc.transform.Rotate(new Vector3(0, 0, 1), 1);
        }
    }

    public void InitInBox(GameObject refObj, int goldCount)
    {
        if(GoldDoublerItem.GoldDoublerActive)
        {
            // Both scales are divided by the asset resolution factor; a factor of 2 turns 0.45
            // into 0.225.
            goldIcon.scale                      = new Vector3(0.45f, 0.45f, 0.45f) / CardDynamicAssets.GetAssetResolutionFactor();
            silverDisc.scale                    = new Vector3(0.63f, 0.63f, 0.63f) / CardDynamicAssets.GetAssetResolutionFactor();
            silverDisc.transform.localPosition  = new Vector3(-0.01f, 0.005f, 0.01f); 
            transform.localPosition             = new Vector3(0, 0, -0.3f);
            gameObject.SetActive(true);

            greenLight                                  = ParticleManager.Instance.GetParticles(ParticleManager.Instance.GoldDoublerCoin);
            greenLight.transform.parent                 = silverDisc.transform;
            greenLight.transform.localPosition          = new Vector3(0f, -0.01f, 0.01f);
            greenLight.GetComponent<ParticleGroup>().ReloadShaders();
            // Applied recursively so that every child particle also renders on the Menu layer.
            GameObjectHelper.SetLayerRecursively(greenLight, LayerMask.NameToLayer("Menu"));
            // Null entries are skipped. Entry 0 gets ParticleTwo and entry 1 gets ParticleOne; any
            // later entries get the shader change but keep their texture.
            for(int i=0; i < (greenLight.GetComponent<ParticleGroup>().Particles).Length; i++)
            {
                if(greenLight.GetComponent<ParticleGroup>().Particles[i] != null)
                {
                    greenLight.GetComponent<ParticleGroup>().Particles[i].GetComponent<Renderer>().material.shader = Shader.Find("Custom/StandartAdditive2");
                    if(i == 0)
                    {
                        greenLight.GetComponent<ParticleGroup>().Particles[i].GetComponent<Renderer>().material.mainTexture = ParticleTwo;
                    }

                    if(i == 1)
                    {
                        greenLight.GetComponent<ParticleGroup>().Particles[i].GetComponent<Renderer>().material.mainTexture = ParticleOne;                        
                    }
                }
            }

            informationText.DefinedColor  = TextMeshWrapper.ColorTable.Yellow;
            // "[X]" in the localized string is replaced by goldCount, so 150 inserts "150".
            informationText.Text          = LanguageManager.Instance.Text[Sheet.Interface, 896].Replace("[X]", goldCount.ToString());
            informationText.ScreenCharacterSize = charSizeInfo;

            PositionHelper.AdjustElement(informationText.gameObject,
                                         PositionHelper.Center,
                                         refObj,
                                         textPosition,
                                         Axis.X, Axis.Y);

            // This reads the text's final placement, so it must run after the text has been
            // filled, sized and placed.
            PositionHelper.AdjustElement(goldIcon.gameObject,
                                         PositionHelper.Right,
                                         informationText.gameObject,
                                         PositionHelper.Left,
                                         Axis.X, Axis.Y);

            PositionHelper.Move(goldIcon.gameObject, iconXOffset, Axis.X, Axis.Y);
            // Moves the group right by 85% of the disc width plus the icon X offset; a width of
            // 0.2 gives (0.2 - 0.03) * 0.85 = 0.1445.
            PositionHelper.Move(gameObject, new Vector3((PositionHelper.GetSize(silverDisc.gameObject).x + iconXOffset.x) * 0.85f, 0, 0), Axis.X);
            
            ST.RecursiveVisibilityTransform fadeIn = new ST.RecursiveVisibilityTransform(0, 1, 0.5f, false, false);
            ST.TransformManager.Instance.AddTransform(gameObject, (id, obj, transform, t) =>
            {
                // Only OnListFinished sets the flag, so the disc starts spinning once the fade
                // completes.
                if(t == TransformEventType.OnListFinished)
                {
                    bobjectActivated = true;
                }
            }, fadeIn);
        }
        else
        {
            gameObject.SetActive(false);
            bobjectActivated = false;
        }
    }
}
