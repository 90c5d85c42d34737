/*
 * Runs the winner sequence on the avatar, cleans up after it, and offers small helpers that darken
 * the screen. AvatarWin builds every object up front, then starts parallel timed branches: hiding
 * the avatar bar and the hider fader, shrinking the message text, the mask colour chain with the
 * background fader, and the sword rise with its sash strips drawn one after another. Each branch
 * releases its own token on animLock, and the SetOnUnlock callback holds the teardown and
 * onFinish. DestroySummaryAnimationObjects finds leftovers by name, plus the stored mask, so it
 * works whether or not a sequence finished.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using ST;

public static partial class AnimationHelper
{
	private static void AvatarWin(AvatarPart avatar, string infoText, GameGuiStackSlot slot, ActionDelegate onFinish)
	{
		// Both particle groups start centred on the avatar image. The back group is later detached
		// where it stands, and the front group is moved onto the sword so it rises with it.
		GameObject particles = ParticleManager.Instance.RunParticlesInCenter(ParticleManager.Instance.AvatarWin, avatar.AvatarImage.gameObject, 5f, 0.5f, 1.0f);
		GameObject particlesFront = ParticleManager.Instance.RunParticlesInCenter(ParticleManager.Instance.AvatarWinFront, avatar.AvatarImage.gameObject, 5f, 0.5f, 1.0f);
		
		GameObject swordRoot = ParticleManager.Instance.GetParticles(ParticleManager.Instance.AvatarSword);
		swordRoot.name = SwordRootName;
		
		// Order matters: SashPartAnimation reveals the strips in list order, End1 first and End2
		// last.
		List<GameObject> sash = new List<GameObject>();
		sash.Add(swordRoot.transform.FindChild("End1").gameObject);
		sash.Add(swordRoot.transform.FindChild("Flag1").gameObject);
		sash.Add(swordRoot.transform.FindChild("Flag2").gameObject);
		sash.Add(swordRoot.transform.FindChild("Flag3").gameObject);
		sash.Add(swordRoot.transform.FindChild("Flag4").gameObject);
		sash.Add(swordRoot.transform.FindChild("End2").gameObject);
		
		GameObject sword = swordRoot.transform.FindChild("Sword").gameObject;
		GameObject mask = swordRoot.transform.FindChild(AnimationHelper.MaskName).gameObject;
		
		// The text starts fully transparent, and its visibility transforms handle it from then on.
		Color textColor = ColorHelper.FromHex("ffefd4");
		textColor.a = 0;
		
		GameObject text = CreateText(infoText, fontCharSizeFinalAnimation, "MenuTop", GameGui.Instance.YourTurnMessage.TextFont, textColor, new Color(0, 0, 0, 0), new Vector3(0f, 0.5f, 0f));
		// fader is not destroyed in the unlock callback, so it stays until
		// DestroySummaryAnimationObjects finds it by name; hider is destroyed at unlock.
		GameObject fader = CreateFader(AnimationHelper.BackgroundFaderName, "MenuBackground", 3003, BackgroundManager.Instance.BackgroundCamera);
		GameObject hider = CreateFader(AnimationHelper.SummaryAnimationFaderName, "Menu", 3000, MainMenuManager.Instance.MenuCamera);
		
		// The four tokens below block the lock together, and each branch releases exactly one of
		// them, so the teardown waits for the slowest branch.
		Lock animLock = new Lock();
		
		object avatarLock = new object();
		object positionLock = new object();
		object sashLock = new object();
		object maskLock = new object();
		
		// Teardown re-parents MenuTopCamera to GameGui, because the branches detach it before
		// moving the GUI away. particlesFront is detached so that destroying swordRoot does not
		// destroy it too.
		animLock.SetOnUnlock(delegate() 
		{
			GameGui.Instance.MenuTopCamera.transform.parent = GameGui.Instance.gameObject.transform;
			particlesFront.transform.parent = null;
			GameObject.Destroy(swordRoot);
			GameObject.Destroy(text);
			GameObject.Destroy(mask);
			GameObject.Destroy(hider);
			if (onFinish != null)
				onFinish();
		});
		
		animLock.BlockAll(avatarLock, positionLock, sashLock, maskLock);
		
		particles.transform.parent = null;
		particlesFront.transform.parent = sword.transform;
		particlesFront.transform.localPosition = Vector3.zero;
		
		// Render queues layer the pieces back to front: mask 3002, back particles 3003, sash and
		// sword 3004, front particles 3005, text 3006.
		text.GetComponent<Renderer>().material.renderQueue = 3006;
		mask.GetComponent<Renderer>().material.renderQueue = 3002;
		
		particles.GetComponent<ParticleGroup>().SetRenderQueue(3003);
		particlesFront.GetComponent<ParticleGroup>().SetRenderQueue(3005);
		
		for (int i = 0; i < sash.Count; i++)
		{
			sash[i].GetComponent<Renderer>().material.renderQueue = 3004;
			// Each strip starts at _SliceAmount 1, and SashPartAnimation later drives it to 0.
			sash[i].GetComponent<Renderer>().material.SetFloat("_SliceAmount", 1f);
			// Flag1 and Flag3 are tinted blue, so the flags alternate blue and white.
			if (i == 1 || i == 3)
				sash[i].GetComponent<Renderer>().material.SetColor("_Color", new Color(39f / 255, 139f / 255, 1f, 1f));
			else
				sash[i].GetComponent<Renderer>().material.SetColor("_Color", Color.white);
		}
		
		sword.GetComponent<Renderer>().material.renderQueue = 3004;
		// The sword stays inactive until the 1.5 s task turns it on.
		sword.SetActive(false);

		// Anchors the sword root's centre to the bottom of the top menu camera, then flattens z to
		// 0.
		PositionHelper.AdjustElement(swordRoot, PositionHelper.Center, GameGui.Instance.MenuTopCamera, PositionHelper.Bottom, Axis.X, Axis.Y);
		swordRoot.transform.position = new Vector3(swordRoot.transform.position.x, swordRoot.transform.position.y, 0f);
		
		// Text scale path: start at 2.6x, shrink to 0.4x in 0.5 s, then settle at 0.5x over 1.4 s.
		// For example, a base scale of 1 goes 2.6 → 0.4 → 0.5.
		Vector3 textScale = text.transform.localScale * 2.6f;
		Vector3 textFinalPosition = Vector3.zero;
		Vector3 textMiddleScale = text.transform.localScale * 0.4f;
		Vector3 textFinalScale = text.transform.localScale * 0.5f;
		
		// Wrapping happens at the final scale, so the lines fit 95% of the camera width once the
		// text settles. The text then jumps to the large starting scale.
		text.transform.localScale = textFinalScale;
		TextHelper.WrapLines(text.GetComponent<TextMesh>(), PositionHelper.GetSize(GameGui.Instance.MenuTopCamera).x * .95f, 3, 0.25f);
		text.GetComponent<TextMeshWrapper>().Text = text.GetComponent<TextMeshWrapper>().Text.Trim();
		text.transform.localScale = textScale;
		
		// The target is measured from the bottom-anchored spot before the 0.9 lift below, so the
		// sword rises a further 1.4 units while growing 1.8x.
		Vector3 swordFinalPosition = swordRoot.transform.position + new Vector3(0f, 2.3f, 0f);
		Vector3 swordFinalScale = swordRoot.transform.localScale * 1.8f;
		
		swordRoot.transform.position += new Vector3(0f, 0.9f, 0f);
		
		// Stretches the mask to the camera's width and height separately, then centres it, so it
		// covers the whole top-camera view.
		PositionHelper.AdjustSizePerserveAspect(mask, PositionHelper.GetSizeFromBounds, GameGui.Instance.MenuTopCamera.gameObject, PositionHelper.GetSizeFromCamera, Axis.X, 1.0f, PositionHelper.Resize, Axis.X);
		PositionHelper.AdjustSizePerserveAspect(mask, PositionHelper.GetSizeFromBounds, GameGui.Instance.MenuTopCamera.gameObject, PositionHelper.GetSizeFromCamera, Axis.Y, 1.0f, PositionHelper.Resize, Axis.Y);
		PositionHelper.AdjustElement(mask, PositionHelper.Center, GameGui.Instance.MenuTopCamera, PositionHelper.Center, Axis.X, Axis.Y);

		mask.transform.position = new Vector3(mask.transform.position.x, mask.transform.position.y, 0f);
		mask.GetComponent<Renderer>().material.SetColor("_Color", new Color(0f, 0f, 0f, 0f));

		// The mask is detached from swordRoot and saved in avatarWinMask, so
		// DestroySummaryAnimationObjects can still reach it after swordRoot is gone.
		mask.transform.parent = null;
		
		avatarWinMask = mask;
		
		ST.UnitFunction f;
		ST.UnitFunction maskF;
		
		// Ease-out curve: f(0) = 0, f(0.5) = 0.75, f(1) = 1, so it starts fast and ends slow.
		f = delegate(float t)
		{
			return -t * t + 2f * t;
		};
		
		// Ease-in curve: maskF(0.5) = 0.25, so it starts slow.
		maskF = delegate(float t)
		{
			return t * t;
		};
		
		// Mask chain colours: opaque black over 1 s, then opaque blue over 0.2 s after a 0.5 s
		// wait, and later back to black over 0.4 s.
		ST.ITransform blindTransform = new LinearColorTransformParam(new Color(0f, 0f, 0f, 1f), 1f, true, maskF);
		
		ST.ITransform bottom = new LinearColorTransformParam(new Color(0f, 0f, 1f, 1f), 0.2f, true, maskF);		
		ST.ITransform maskTransform3 = new LinearColorTransformParam(new Color(0f, 0f, 0f, 1f), 0.4f, true, f);

		ST.RecursiveVisibilityTransform visibilityTransform1 = new RecursiveVisibilityTransform(0f, 1.0f, 0.2f, true);
		ST.RecursiveVisibilityTransform visibilityTransform2 = new RecursiveVisibilityTransform(0f, 0.3f, true);
		
		ST.RecursiveVisibilityTransform visibilityTransform3 = new RecursiveVisibilityTransform(0f, 1.0f, 0.2f, true);
		ST.RecursiveVisibilityTransform visibilityTransform4 = new RecursiveVisibilityTransform(0f, 0.3f, true);
		
		// The background fader goes to 80% black over 0.6 s.
		ST.ITransform fadeTransform = new LinearColorTransformParam(new Color(0f, 0f, 0f, 0.8f), 0.6f, true, f);
		
		ST.RecursiveVisibilityTransform hideTransform1 = new RecursiveVisibilityTransform(0f, 1.0f, 0.3f, true);
		ST.RecursiveVisibilityTransform hideTransform2 = new RecursiveVisibilityTransform(0f, 0.5f, true);

		// Branch for the avatar: once the bar is hidden, the hider runs its transforms, and after
		// they finish the GUI is moved away.
		HideAvatarBar(avatar, slot, delegate()
		{
			TransformManager.Instance.AddTransform(hider, delegate(int ID, GameObject obj, ITransform animation, TransformEventType t) 
			{
				if (t == TransformEventType.OnListFinished)
				{
					// The top camera is detached first so it is not scaled and moved along with
					// GameGui. GameGui is then shrunk to 1% and shifted 345 units on every axis.
					GameGui.Instance.MenuTopCamera.transform.parent = null;
					GameGui.Instance.gameObject.transform.localScale *= 0.01f;
					GameGui.Instance.gameObject.transform.position += Vector3.one * 345f;
					TransformManager.Instance.AddTransform(hider, new ST.Wait(0.2f), hideTransform2);
				}
			}, new ST.Wait(0.1f), hideTransform1);
			
			// avatarLock is released as soon as the bar hide finishes, without waiting for the
			// hider transforms.
			animLock.Release(avatarLock);
		});
		
		// Text branch: at 0.7 s the text shrinks in two eased steps, while its visibility list
		// ends with visibilityTransform2 taking it to 0 over 0.3 s.
		Scheduler.Instance.AddTask(0.7f, delegate()
		{
			TransformManagerHelper.AnimateTransformTo(text, textFinalPosition, Quaternion.identity, textMiddleScale, 0.5f, false, false, true, false, maskF, delegate()
			{
				TransformManagerHelper.AnimateTransformTo(text, textFinalPosition, Quaternion.identity, textFinalScale, 1.4f, false, false, true, false, f, null);	
			});			                                        
			TransformManager.Instance.AddTransform(text, new ST.Wait(0.15f), visibilityTransform1, new ST.Wait(0.7f), visibilityTransform2);
		});
		
		// Mask branch: when the first chain finishes, the GUI move, the background fade and the
		// next mask steps are all timed from that moment.
		TransformManager.Instance.AddTransform(mask, delegate(int ID, GameObject obj, ITransform animation, TransformEventType t) 
		{
			if (t == TransformEventType.OnListFinished)
			{
				
				// Same GUI move as in the avatar branch, and the background particles also speed
				// up 1.8x.
				Scheduler.Instance.AddTask(1.3f, delegate()
				{
					GameGui.Instance.MenuTopCamera.transform.parent = null;
					GameGui.Instance.gameObject.transform.localScale *= 0.01f;
					GameGui.Instance.gameObject.transform.position += Vector3.one * 345f;
					particles.GetComponent<ParticleGroup>().SpeedUp(1.8f);
				});
				
				TransformManager.Instance.AddTransform(fader, new ST.Wait(1.7f), fadeTransform);
				TransformManager.Instance.AddTransform(mask, delegate(int ID1, GameObject obj1, ITransform animation1, TransformEventType t1) 
				{
					if (t1 == TransformEventType.OnListFinished)
					{
						// maskLock is released only after the trailing 0.3 s wait, so teardown
						// follows a held black mask.
						animLock.Release(maskLock);
					}
				}, new ST.Wait(1.5f), maskTransform3, new ST.Wait(0.3f));
			}
		}, blindTransform, new ST.Wait(0.5f), bottom);
		
		// Sword branch: the sword appears at 1.5 s and rises over 3.5 s. positionLock is released
		// as soon as the move starts, not when it ends.
		Scheduler.Instance.AddTask(1.5f, delegate()
		{
			sword.SetActive(true);
			TransformManagerHelper.AnimateTransformTo(swordRoot, swordFinalPosition, Quaternion.identity, swordFinalScale, 3.5f, true, false, true, false, f, null);
			animLock.Release(positionLock);
			
			TransformManager.Instance.AddTransform(sword, visibilityTransform3);
			
			// The strips unfurl strictly one after another, each starting when the previous
			// strip's transform list finishes. 0.6 s after the last strip, the whole sword root is
			// hidden and sashLock is released.
			SashPartAnimation(sash[0], 6f, true, delegate()
			{
				SashPartAnimation(sash[1], 6f, true, delegate()
				{
					SashPartAnimation(sash[2], 6f, true, delegate()
					{
						SashPartAnimation(sash[3], 6f, true, delegate()
						{
							SashPartAnimation(sash[4], 6f, true, delegate()
							{
								SashPartAnimation(sash[5], 6f, true, delegate()
								{
									Scheduler.Instance.AddTask(0.6f, delegate()
									{
										TransformManager.Instance.AddTransform(swordRoot, visibilityTransform4);
										animLock.Release(sashLock);
									});
								});
							});
						});
					});
				});
			});
		});
	}

	/// <summary>
	/// Removes whatever is left of the win or summary sequence, finding each object by name. Every
	/// lookup skips absent objects, so a call with nothing on screen does nothing.
	/// </summary>
	public static void DestroySummaryAnimationObjects()
	{
		GameObject fader = GameObject.Find(BackgroundFaderName);
		if (fader != null)
		{
			GameObject.Destroy(fader);
		}
		
		GameObject skull = GameObject.Find(SkullRootName);
		if (skull != null)
		{
			GameObject.Destroy(skull);
		}
		
		GameObject sword = GameObject.Find(SwordRootName);
		if (sword != null)
		{
			GameObject.Destroy(sword);
		}
		
		GameObject text = GameObject.Find(AnimationTextName);
		if (text != null)
		{
			GameObject.Destroy(text);
		}
		
		GameObject hider = GameObject.Find(SummaryAnimationFaderName);
		if (hider != null)
		{
			GameObject.Destroy(hider);
		}
		
		// The mask was detached from swordRoot, so it is destroyed separately through the stored
		// reference.
		if (avatarWinMask != null)
		{
			GameObject.Destroy(avatarWinMask);
		}
	}

	/// <summary>
	/// Moves one strip's _SliceAmount toward 0 when rev is true, otherwise toward 1, at the given
	/// velocity. Each step reads and writes the renderer's material, and onFinish runs once the
	/// transform list ends.
	/// </summary>
	private static void SashPartAnimation(GameObject sash, float velocity, bool rev, ActionDelegate onFinish)
	{
		ST.ITransform sashTransform = new LinearFloatTransform<Renderer>(rev ? 0f : 1f, velocity, (Renderer obj) => 
		{
			return obj.material.GetFloat("_SliceAmount");
		}, (Renderer obj, float v) => 
		{
			obj.material.SetFloat("_SliceAmount", v);
		});
		
		TransformManager.Instance.AddTransform(sash, delegate(int ID, GameObject obj, ITransform animation, TransformEventType t) 
		{
			if (t == TransformEventType.OnListFinished)
			{
				if (onFinish != null)
					onFinish();
			}
		}, sashTransform);
	}

	/// <summary>
	/// Builds a dark circle the size of the mini-zoom camera's view, with 32 segments, 40% black
	/// inside and 85% black toward the edge. It fades in over showTime from a fully transparent
	/// material.
	/// </summary>
	private static GameObject CreateScreenDarken(Vector3 position, float showTime = 0.15f, string layer = "GameParticles")
	{
		Material material = new Material(Shader.Find("Tequila/VertexColorizeCG"));
		material.color = material.color.getColorWithAlpha(0f);
		// Queue 2000 is Unity's geometry queue, so the circle draws before transparent content in
		// queue 3000 and above.
		material.renderQueue = 2000;

		Color innerColor = new Color(0f, 0f, 0f, 0.4f);
		Color outerColor = new Color(0f, 0f, 0f, 0.85f);
		
		GameObject screenDarken = PrimitiveCreator.CreateAdvancedCircle(material, 32, innerColor, new float[4] { 0.5f, 1f, 0.5f, 0.5f }, innerColor, innerColor, outerColor, outerColor);
		screenDarken.transform.localScale = PositionHelper.GetSize(GameGui.Instance.MinizoomCamera);
		screenDarken.transform.position = position;
		screenDarken.transform.parent = null;
		screenDarken.gameObject.layer = LayerMask.NameToLayer(layer);
		
		TransformManager.Instance.AddTransform(screenDarken, new ST.RecursiveVisibilityTransform(1f, showTime, true));
		
		return screenDarken;
	}

	/// <summary>
	/// Fades the object to visibility 0, then destroys it when the transform list finishes, so
	/// darkenObj must not be reused after this call.
	/// </summary>
	private static void HideScreenDarken(GameObject darkenObj, float hideTime = 0.3f)
	{
		TransformManager.Instance.AddTransform(darkenObj, delegate(int ID, GameObject obj, ITransform animation, TransformEventType t) 
		{
			if (t == TransformEventType.OnListFinished)
			{
				GameObject.Destroy(darkenObj);
			}
		}, new ST.RecursiveVisibilityTransform(0f, hideTime, true));
	}
}
