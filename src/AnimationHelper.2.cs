/*
 * Plays a full-screen sequence around a player's avatar, and provides helpers for sash reveals and
 * for a radial screen darkening. AvatarWin builds particles, a sword with six sash pieces, a mask,
 * a fader, a hider and a text. It then starts several timed branches through TransformManager and
 * Scheduler: hiding the avatar bar and the GUI, darkening and tinting the mask, scaling the text,
 * and raising the sword while the sash pieces reveal one after another. Each branch releases one
 * token of a shared Lock. The Lock's unlock callback tears down the temporary objects and calls
 * onFinish. CreateScreenDarken and HideScreenDarken work as a pair.
 */
using UnityEngine;
using System.Collections.Generic;
using ST;

public static partial class AnimationHelper
{
    /// <summary>
    /// Timeline in seconds from the call: the avatar bar hides first, the text starts changing at
    /// 0.7, and the sword and sash start at 1.5. The mask fades to black over 1, waits 0.5, turns
    /// blue over 0.2, and then schedules the GUI shrink and the fader. onFinish is called from the
    /// unlock callback, so it follows the release of the last token rather than a fixed delay.
    /// </summary>
    static private void AvatarWin(AvatarPart avatar, string infoText, GameGuiStackSlot slot, ActionDelegate onFinish)
    {
        GameObject particles = ParticleManager.Instance.RunParticlesInCenter(ParticleManager.Instance.AvatarWin, avatar.AvatarImage.gameObject, 5f, 0.5f, 1f);
        GameObject particlesFront = ParticleManager.Instance.RunParticlesInCenter(ParticleManager.Instance.AvatarWinFront, avatar.AvatarImage.gameObject, 5f, 0.5f, 1f);
        GameObject swordRoot = ParticleManager.Instance.GetParticles(ParticleManager.Instance.AvatarSword);
        List<GameObject> sash = new List<GameObject>();
        // The order of this list sets both the reveal order of the chained SashPartAnimation calls
        // and the colour pattern below, so reordering these children changes both.
        sash.Add(swordRoot.transform.FindChild("End1").gameObject);
        sash.Add(swordRoot.transform.FindChild("Flag1").gameObject);
        sash.Add(swordRoot.transform.FindChild("Flag2").gameObject);
        sash.Add(swordRoot.transform.FindChild("Flag3").gameObject);
        sash.Add(swordRoot.transform.FindChild("Flag4").gameObject);
        sash.Add(swordRoot.transform.FindChild("End2").gameObject);
        GameObject sword = swordRoot.transform.FindChild("Sword").gameObject;
        GameObject mask = swordRoot.transform.FindChild("Mask").gameObject;
        Color transparent = ColorHelper.FromHex("ffefd4");
        transparent.a = 0f;
        GameObject text = CreateText(infoText, fontCharSizeFinalAnimation, "MenuTop", GameGui.Instance.YourTurnMessage.TextFont
                                                                , transparent, new Color(0f, 0f, 0f, 0f), new Vector3(0f, 0.5f, 0f));
        GameObject fader = CreateFader("BackgroundFader", "MenuBackground", 3003, BackgroundManager.Instance.BackgroundCamera);
        GameObject hider = CreateFader("Hider", "Menu", 3000, MainMenuManager.Instance.MenuCamera);
        // Each of the four objects is a token handed to BlockAll, and each is released by one
        // branch. avatarLock goes after HideAvatarBar's callback, positionLock once the sword move
        // has started, maskLock when the mask's second list finishes, and sashLock 0.6 s after the
        // last sash part. guiShrunk is shared by the hider and mask branches, so the GUI is shrunk
        // once, by whichever branch gets there first.
        Lock animLock = new Lock();
        object avatarLock = new object();
        object positionLock = new object();
        object sashLock = new object();
        object maskLock = new object();
        bool guiShrunk = false;
        // The front particles are detached from the sword before swordRoot is destroyed; otherwise
        // they would be destroyed with it as a child. The menu-top camera is put back under
        // GameGui because the shrink step unparented it.
        animLock.SetOnUnlock(delegate()
        {
            GameGui.Instance.MenuTopCamera.transform.parent = GameGui.Instance.gameObject.transform;
            particlesFront.transform.parent = null;

            GameObject.Destroy(swordRoot);
            GameObject.Destroy(text);
            GameObject.Destroy(mask);
            GameObject.Destroy(hider);

            if(onFinish != null)
            {
                onFinish();
            }
        });
        animLock.BlockAll(avatarLock, positionLock, sashLock, maskLock);

        // The back particles are detached so they stay in place, while the front particles follow
        // the sword as it rises and scales.
        particles.transform.parent = null;
        particlesFront.transform.parent = sword.transform;
        particlesFront.transform.localPosition = Vector3.zero;

        // Render queues set the layering from back to front: mask 3002, back particles 3003, sash
        // and sword 3004, front particles 3005, text 3006.
        text.GetComponent<Renderer>().material.renderQueue = 3006;
        mask.GetComponent<Renderer>().material.renderQueue = 3002;
        particles.GetComponent<ParticleGroup>().SetRenderQueue(3003);
        particlesFront.GetComponent<ParticleGroup>().SetRenderQueue(3005);

        // Each sash part starts with _SliceAmount at 1 and is later animated to 0 by
        // SashPartAnimation. Parts 1 and 3 (the second and fourth flags) are tinted blue; the ends
        // and the other flags are white.
        for(int i = 0; i < sash.Count; ++i)
        {
            sash[i].GetComponent<Renderer>().material.renderQueue = 3004;
            sash[i].GetComponent<Renderer>().material.SetFloat("_SliceAmount", 1f);
            if(i == 1 || i == 3) { sash[i].GetComponent<Renderer>().material.SetColor("_Color", new Color(39f / 255f, 139f / 255f, 1, 1)); }
            else                 { sash[i].GetComponent<Renderer>().material.SetColor("_Color", Color.white); }
        }
        
        sword.GetComponent<Renderer>().material.renderQueue = 3004;
        sword.SetActive(false);

        // The sword root is aligned to the bottom centre of the menu-top camera, and its z is
        // forced to 0.
        PositionHelper.AdjustElement(swordRoot, PositionHelper.Center, GameGui.Instance.MenuTopCamera, PositionHelper.Bottom, Axis.X, Axis.Y);
        swordRoot.transform.position = new Vector3(swordRoot.transform.position.x, swordRoot.transform.position.y, 0f);

        // Scales are relative to the text's initial scale s: the text appears at 2.6s, shrinks to
        // 0.4s, and then settles at 0.5s.
        Vector3 textMiddleScale = text.transform.localScale * 2.6f;
        Vector3 textFinalScaleInit = text.transform.localScale * 0.4f;
        Vector3 textFinalScale = text.transform.localScale * 0.5f;

        // Wrapping is measured while the text is at its final 0.5s scale, so the line breaks fit
        // 95% of the camera width where the text ends up. Only afterwards is the scale raised to
        // the 2.6s start value.
        text.transform.localScale = textFinalScale;
        TextHelper.WrapLines(text.GetComponent<TextMesh>()
                           , PositionHelper.GetSize(GameGui.Instance.MenuTopCamera).x * 0.95f
                           , 3
                           , 0.25f);
        text.GetComponent<TextMeshWrapper>().Text = text.GetComponent<TextMeshWrapper>().Text.Trim();
        text.transform.localScale = textMiddleScale;

        // The final position is 2.3 units above the bottom-aligned spot, but the sword starts 0.9
        // above it. It therefore rises 1.4 units while growing to 1.8 times its scale.
        Vector3 swordFinalPosition = swordRoot.transform.position + new Vector3(0f, 2.3f, 0f);
        Vector3 swordFinalScale = swordRoot.transform.localScale * 1.8f;
        swordRoot.transform.position = swordRoot.transform.position + new Vector3(0f, 0.9f, 0f);

        // The mask is stretched to the camera size on X and Y separately, centred, and made
        // transparent black. It is then unparented so it no longer follows swordRoot, which is why
        // the teardown destroys it on its own.
        PositionHelper.AdjustSizePerserveAspect(mask, PositionHelper.GetSizeFromBounds
                                              , GameGui.Instance.MenuTopCamera.gameObject, PositionHelper.GetSizeFromCamera, Axis.X, 1f, PositionHelper.Resize, Axis.X);
        PositionHelper.AdjustSizePerserveAspect(mask, PositionHelper.GetSizeFromBounds
                                              , GameGui.Instance.MenuTopCamera.gameObject, PositionHelper.GetSizeFromCamera, Axis.Y, 1f, PositionHelper.Resize, Axis.Y);
        PositionHelper.AdjustElement(mask, PositionHelper.Center, GameGui.Instance.MenuTopCamera, PositionHelper.Center, Axis.X, Axis.Y);
        mask.transform.position = new Vector3(mask.transform.position.x, mask.transform.position.y, 0f);
        mask.GetComponent<Renderer>().material.SetColor("_Color", new Color(0f, 0f, 0f, 0f));
        mask.transform.parent = null;

        // Easing curves over progress t from 0 to 1. velocityChangeFunct eases out (t = 0.5 gives
        // 0.75) and velocitySquareFunct eases in (t = 0.5 gives 0.25); both map 1 to 1.
        UnitFunction velocityChangeFunct = delegate(float t)
        {
            return -t * t + 2*t;
        };
        UnitFunction velocitySquareFunct = delegate(float t)
        {
            return t * t;
        };

        // Mask colour targets: opaque black over 1 s, then blue over 0.2 s, and later back to
        // opaque black over 0.4 s.
        ITransform fadeInTransform = new LinearColorTransformParam(new Color(0f, 0f, 0f, 1f), 1f, true, velocitySquareFunct);
        ITransform fadeInBlueTransform = new LinearColorTransformParam(new Color(0f, 0f, 1f, 1f), 0.2f, true, velocitySquareFunct);

        ITransform maskTransform3 = new LinearColorTransformParam(new Color(0f, 0f, 0f, 1f), 0.4f, true, velocityChangeFunct);

        // Transform instances are not shared between objects: 1 and 2 go to the text, 3 to the
        // sword and 4 to the whole sword root.
        RecursiveVisibilityTransform visibilityTransform1 = new RecursiveVisibilityTransform(0f, 1f, 0.2f, true, false);
        RecursiveVisibilityTransform visibilityTransform2 = new RecursiveVisibilityTransform(0f, 0.3f, true, false);

        RecursiveVisibilityTransform visibilityTransform3 = new RecursiveVisibilityTransform(0f, 1f, 0.2f, true, false);
        RecursiveVisibilityTransform visibilityTransform4 = new RecursiveVisibilityTransform(0f, 0.3f, true, false);

        // The background fader ends at 0.8 alpha black rather than fully opaque.
        ITransform fadeTransform = new LinearColorTransformParam(new Color(0f, 0f, 0f, 0.8f), 0.6f, true, velocityChangeFunct);

        RecursiveVisibilityTransform hideTransform1 = new RecursiveVisibilityTransform(0f, 1f, 0.3f, true, false);
        RecursiveVisibilityTransform hideTransform2 = new RecursiveVisibilityTransform(0f, 0.5f, true, false);

        // After the avatar bar hides, the hider waits 0.1 s and runs its first visibility
        // transform. It then shrinks the GUI if the mask branch has not already done so, and runs
        // the second transform after a 0.2 s wait.
        HideAvatarBar(avatar, slot, delegate()
        {
            TransformManager.Instance.AddTransform(hider, delegate(int id, GameObject obj, ITransform transform, TransformEventType t)
            {
                if(t == TransformEventType.OnListFinished)
                {
                    if(!guiShrunk)
                    {
                        guiShrunk = true;
                        // The camera is detached before GameGui is scaled to 1% and moved 345
                        // units on every axis, so the menu-top view is unaffected while the rest
                        // of the GUI is moved away.
                        GameGui.Instance.MenuTopCamera.transform.parent = null;
                        GameGui.Instance.gameObject.transform.localScale *= 0.01f;
                        GameGui.Instance.gameObject.transform.position += Vector3.one * 345f;
                    }
                    TransformManager.Instance.AddTransform(hider, new Wait(0.2f), hideTransform2);
                }
            }, new Wait(0.1f), hideTransform1);

            // The avatar token is released as soon as the hider's list is queued, not when that
            // list finishes.
            animLock.Release(avatarLock);
        });
        // At 0.7 s the text shrinks from 2.6s to 0.4s in 0.5 s with ease-in, then grows to 0.5s in
        // 1.4 s with ease-out. Meanwhile its visibility transforms run after waits of 0.15 s and
        // 0.7 s.
        Scheduler.Instance.AddTask(0.7f, delegate()
        {
            TransformManagerHelper.AnimateTransformTo(
                    text,
                    Vector3.zero,
                    Quaternion.identity,
                    textFinalScaleInit,
                    0.5f,
                    false, false, true, false,
                    velocitySquareFunct,
                    delegate()
                    {
                        TransformManagerHelper.AnimateTransformTo(
                            text,
                            Vector3.zero,
                            Quaternion.identity,
                            textFinalScale,
                            1.4f,
                            false, false, true, false,
                            velocityChangeFunct);
                    });
            TransformManager.Instance.AddTransform(text, new Wait(0.15f), visibilityTransform1, new Wait(0.7f), visibilityTransform2);

        });

        // When the first list (black, wait, blue) ends, three things are scheduled. The GUI shrink
        // and a 1.8 particle speed-up come after 1.3 s, and the fader after a 1.7 s wait. The mask
        // also returns to black after a 1.5 s wait, and the end of that list releases maskLock 0.3
        // s later.
        TransformManager.Instance.AddTransform(mask, delegate(int id, GameObject obj, ITransform transform, TransformEventType t)
        {
            if(t == TransformEventType.OnListFinished)
            {
                Scheduler.Instance.AddTask(1.3f, delegate()
                {
                    if(!guiShrunk)
                    {
                        guiShrunk = true;
                        GameGui.Instance.MenuTopCamera.transform.parent = null;
                        GameGui.Instance.gameObject.transform.localScale *= 0.01f;
                        GameGui.Instance.gameObject.transform.position += Vector3.one * 345f;
                    }
                    particles.GetComponent<ParticleGroup>().SpeedUp(1.8f);
                });

                TransformManager.Instance.AddTransform(fader, new Wait(1.7f), fadeTransform);
                TransformManager.Instance.AddTransform(mask, delegate(int id1, GameObject obj1, ITransform transform1, TransformEventType t1)
                {
                    if(t1 == TransformEventType.OnListFinished)
                    {
                        animLock.Release(maskLock);
                    }
                }, new Wait(1.5f), maskTransform3, new Wait(0.3f));
            }
        }, fadeInTransform, new Wait(0.5f), fadeInBlueTransform);

        // At 1.5 s the sword appears and rises over 3.5 s. positionLock is released right after
        // the move starts, so the teardown does not wait for the move to end.
        Scheduler.Instance.AddTask(1.5f, delegate()
        {
        sword.SetActive(true);
        TransformManagerHelper.AnimateTransformTo(
            swordRoot,
            swordFinalPosition,
            Quaternion.identity,
            swordFinalScale,
            3.5f,
            true, false, true, false,
            velocityChangeFunct);
        animLock.Release(positionLock);
        TransformManager.Instance.AddTransform(sword, visibilityTransform3);

        // The six sash parts reveal strictly one after another, each started from the previous
        // part's finish callback. 0.6 s after the last one, the sword root's visibility transform
        // starts and sashLock is released.
        SashPartAnimation(sash[0], 6, true, delegate() {
        SashPartAnimation(sash[1], 6, true, delegate() {
        SashPartAnimation(sash[2], 6, true, delegate() {
        SashPartAnimation(sash[3], 6, true, delegate() {
        SashPartAnimation(sash[4], 6, true, delegate() {
        SashPartAnimation(sash[5], 6, true, delegate() {
            Scheduler.Instance.AddTask(0.6f, delegate()
            {
               TransformManager.Instance.AddTransform(swordRoot, visibilityTransform4);
               animLock.Release(sashLock);
            });
        }); }); }); }); }); });
        });
    }
    
    /// <summary>
    /// Drives the renderer material's _SliceAmount toward 0 when rev is true, or toward 1 when it
    /// is false, through the getter and setter delegates. It calls onFinish when the transform list
    /// ends. velocity is passed to LinearFloatTransform unchanged.
    /// </summary>
    static private void SashPartAnimation(GameObject sash, float velocity, bool rev, ActionDelegate onFinish)
    {
        ITransform sashAnim = new LinearFloatTransform<Renderer>(rev ? 0f : 1f, velocity, delegate(Renderer obj)
        {
            return obj.material.GetFloat("_SliceAmount");
        }, delegate(Renderer obj, float v)
        {
            obj.material.SetFloat("_SliceAmount", v);
        });

        TransformManager.Instance.AddTransform(sash, delegate(int id, GameObject obj, ITransform transform, TransformEventType t)
        {
            if(t == TransformEventType.OnListFinished)
            {
                if(onFinish != null) { onFinish(); }
            }
        }, sashAnim);
    }

    /// <summary>
    /// Builds a circle with vertex colours of 0.4-alpha black in the middle and 0.85-alpha black
    /// toward the rim, scaled to the minizoom camera's size. It starts at material alpha 0 and
    /// fades in over showTime. A new Material is created on every call; HideScreenDarken destroys
    /// both that material and the object.
    /// </summary>
    private static GameObject CreateScreenDarken(Vector3 position, float showTime = 0.15f, string layer = "GameParticles")
    {
        Material material = new Material(Shader.Find("Tequila/VertexColorizeCG"));
        material.color = material.color.getColorWithAlpha(0f);
        material.renderQueue = 2000;

        Color insideColor = new Color(0, 0, 0, 0.4f);
        Color outsideColor = new Color(0, 0, 0, 0.85f);

        GameObject screenDarken = PrimitiveCreator.CreateAdvancedCircle(material, 32,
                                                                        insideColor,
                                                                        new float[] { 0.5f, 1f, 0.5f, 0.5f },
                                                                        new Color[] { insideColor, insideColor, outsideColor, outsideColor });
        screenDarken.transform.localScale = PositionHelper.GetSize(GameGui.Instance.MinizoomCamera);
        screenDarken.transform.position = position;
        screenDarken.transform.parent = null;
        screenDarken.gameObject.layer = LayerMask.NameToLayer(layer);

        TransformManager.Instance.AddTransform(screenDarken, new RecursiveVisibilityTransform(1f, showTime, true, false));

        return screenDarken;
    }

    /// <summary>
    /// Fades the object out over hideTime and, when the list finishes, destroys its shared material
    /// and then the object. It relies on the object owning its material alone, as objects from
    /// CreateScreenDarken do.
    /// </summary>
    private static void HideScreenDarken(GameObject darkenObj, float hideTime = 0.3f)
    {
        TransformManager.Instance.AddTransform(darkenObj, delegate(int id, GameObject obj, ITransform transform, TransformEventType t)
        {
            if(t == TransformEventType.OnListFinished)
            {
                GameObject.Destroy(darkenObj.GetComponent<Renderer>().sharedMaterial);
                GameObject.Destroy(darkenObj);
            }
        }, new RecursiveVisibilityTransform(0f, hideTime, true, false));
    }
}
