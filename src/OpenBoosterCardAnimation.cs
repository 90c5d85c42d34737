/*
 * Drives the card animations of a booster-opening screen. The cards sit in one row of a
 * DynamicTable, and Init must run first because it collects the card elements and records each
 * card's laid-out position. Spread, Unspread and ShuffleCard gather the row and lay it out again.
 * ShowCard, ShowAllCards and ShowCardAdvanced reveal cards by flipping them, flashing their
 * shader, fading glow and flame, and playing facture-specific effects and sounds. Any card that
 * must draw above the menu is first moved into view of a 3D camera with a raised render queue,
 * then put back later; the state saved during that move is kept in the initCard3D maps, keyed by
 * Card. Completion is chained through callbacks, Scheduler tasks and Lock objects that collect one
 * key for each animation still running.
 */
using UnityEngine;
using System.Collections.Generic;
using ST;
using System;

public class OpenBoosterCardAnimation : MonoBehaviour {
	/// <summary>
	/// Table whose first row holds the card elements; GetCenterCard, GetCardPosition and the
	/// move-all helpers read columns from row 0 of it.
	/// </summary>
	private DynamicTable table;
	public GameObject SpacePrefab;
	public GameObject BlinksPrefab;
	/// <summary>
	/// Per-facture colours that ShowCardAdvancedImplementation passes to ShineBack to tint a card's
	/// back.
	/// </summary>
	public OpenBoosterPerCardColors BackColors;

	/// <summary>
	/// Every OpenBoosterCardElement found under the table root by Init, including inactive ones.
	/// Its Count is also used to size render queues and the number of shuffle copies.
	/// </summary>
	private List<OpenBoosterCardElement> allCards = new List<OpenBoosterCardElement>();
	/// <summary>
	/// Spread target for each card: its world position when Init ran. SpreadImmediately and Spread
	/// both move cards back to these values.
	/// </summary>
	private Dictionary<Card, Vector3> cardToPosition = new Dictionary<Card, Vector3>();
	/// <summary>
	/// The next four maps hold what MoveCardToCamera3D saved (position, back-object layer, render
	/// queue or -1, scale). ReturnCardToCamera2D restores each card from them and then removes its
	/// entries, so an entry exists only while a card is in the 3D view.
	/// </summary>
	private Dictionary<Card, Vector3> initCard3DPosition = new Dictionary<Card, Vector3>();
	private Dictionary<Card, int> initCard3DLayer = new Dictionary<Card, int>();
	private Dictionary<Card, int> initCard3DQueue = new Dictionary<Card, int>();
	private Dictionary<Card, Vector3> initCard3DScale = new Dictionary<Card, Vector3>();

	/// <summary>
	/// Fixed timings in seconds. A card that travels the longest spread distance takes the full
	/// SpreadAnimationTime; each shuffle copy starts ShuffleDownIntervalBetweenCards after the one
	/// before it.
	/// </summary>
	private float SpreadAnimationTime { get { return 0.6f; } }
	private float ShuffleUpTime { get { return 0.12f; } }
	private Vector3 ShuffleUpShit { get { return new Vector3(0f, 0.28f, -0.01f); } }
	private float ShuffleAngle { get { return -40f; } }
	private float ShuffleDownTime { get { return 0.22f; } }
	private float ShuffleDownIntervalBetweenCards { get { return 0.1f; } }
	private float ShuffleStandTime { get { return 0.4f; } }
	private float TimeBetweenShowCards { get { return 0f; } }
    private float ShowCardTime { get { return 0.6f; } }

	/// <summary>
	/// Has to run before any other method here. The card list and cardToPosition are filled once,
	/// and cardToPosition.Add throws if two elements share one Card.
	/// </summary>
	public void Init(DynamicTable table) {
		this.table = table;

		allCards = GameObjectHelper.GetAllComponentsInChildren<OpenBoosterCardElement>(table.Root.gameObject, true);

		for (int i = 0; i < allCards.Count; ++i) {
			cardToPosition.Add(allCards[i].AttachedCard, allCards[i].AttachedCard.transform.position);
		}
	}

	/// <summary>
	/// Stacks every other card on the centre card in X and Y only, so their Z values are kept. Only
	/// the Card objects move; their elements stay where they are.
	/// </summary>
	public void UnspreadImmediately() {
		Card centerCard = GetCenterCard().AttachedCard;

        foreach (Card card in cardToPosition.Keys) {
			if (card != centerCard) {
				PositionHelper.AdjustElement (card.gameObject, PositionHelper.PositionType.Center, centerCard.gameObject, PositionHelper.PositionType.Center, Axis.X, Axis.Y);
            }
		}
	}

	public void SpreadImmediately() {
		foreach (KeyValuePair<Card, Vector3> pair in cardToPosition) {
			pair.Key.transform.position = pair.Value;
		}
	}

	/// <summary>
	/// Moves every card back to its recorded position. Each card's time is its distance divided by
	/// the largest distance, times 0.6 s, so all cards move at the same speed. With a largest
	/// distance of 4 units, a card 2 units away takes 0.3 s. The easing -t*t+2t gives 0.75 at
	/// t=0.5, so the motion slows near the end.
	/// </summary>
	public void Spread(ActionDelegate onFinish) {
		Lock animLock = new Lock();

		float maxDistance = 0f;

		// obliczanie najwiekszego dystansu
		foreach (KeyValuePair<Card, Vector3> pair in cardToPosition) {
			float distance = (pair.Key.transform.position - pair.Value).magnitude;

			if (distance > maxDistance)
				maxDistance = distance;
		}

		foreach (KeyValuePair<Card, Vector3> pair in cardToPosition) {
			Card card = pair.Key;
			Vector3 targetPosition = pair.Value;
			float distance = (card.transform.position - targetPosition).magnitude;
			// If no card has moved, maxDistance is 0 and the ratio is 0/0, giving NaN. The next
			// check turns that into an instant move.
			float moveTime = distance / maxDistance * SpreadAnimationTime;

			if (float.IsNaN(moveTime))
				moveTime = 0f;

			// Every card is blocked before its move is started, and each completion releases its
			// own key. The callback below therefore runs only after the last card has arrived, and
			// it resets every back material before calling onFinish.
			animLock.Block(card);
			TransformManagerHelper.MoveTo(card.gameObject, targetPosition, moveTime, false, delegate(float t) { return -t*t + 2f * t; },
                delegate {
                    animLock.Release(card);
            });
		}

		animLock.SetOnUnlock(delegate {
            foreach (KeyValuePair<Card, Vector3> pair in cardToPosition) {
                CardManager.Instance.ResetBackMaterial(pair.Key);
            }

            if (onFinish != null)
                onFinish();
        });
	}

	/// <summary>
	/// Plays the shuffle: only the centre card stays active in the 3D view. It lifts and tilts over
	/// ShuffleUpTime, copies of it drop onto its starting spot, and it settles back over
	/// ShuffleStandTime. After that, all cards are returned to the 2D view, re-enabled and their
	/// reverse mask fades in. A queue of -1 leaves the card's scale and render queue alone.
	/// </summary>
	public void ShuffleCard(Camera camera3D, ActionDelegate onFinish) {
		OpenBoosterCardElement cardElement = GetCenterCard();
		Card centerCard = cardElement.AttachedCard;

		DisableCards();
		centerCard.gameObject.SetActive(true);

		MoveCardToCamera3D(cardElement, camera3D, -1, "CityMenu");

		// Taken after the move into the 3D view, so the drop target and the final settle position
		// are in 3D-camera space.
		Vector3 initCenterCardPosition = centerCard.transform.position;

		GameObjectHelper.GetComponentInAncestor<OpenBoosterCardElement>(centerCard.gameObject).Glow.GetComponent<Renderer>().enabled = true;

		// podniesienie karty
		TransformManagerHelper.AnimateTransformTo(centerCard.gameObject,
			centerCard.transform.localPosition + ShuffleUpShit, Quaternion.Euler(ShuffleAngle, 180f, 0f), Vector3.one,
			ShuffleUpTime, true, true, false, true, delegate(float t) { return -t*t + 2f * t; },
			delegate {
				// Runs only once the lift has finished, so the copies are made from the card in
				// its lifted, tilted pose.
				DownCardsAtShuffle(centerCard, initCenterCardPosition, delegate {
					// powrot do calej grupy
					TransformManagerHelper.AnimateTransformTo(centerCard.gameObject,
						initCenterCardPosition, Quaternion.Euler(0f, 180f, 0f), Vector3.one,
						ShuffleStandTime, true, true, false, false, delegate(float t) { return -t*t + 2f * t; },
						delegate {
							// Return to 2D comes before EnableCards. The other cards were never
							// moved to 3D, so for them the return call does nothing.
							ReturnCardToCamera2D(cardElement);
							EnableCards();

							if (cardElement.RewersMask != null) {
								cardElement.RewersMask.GetComponent<AnimatedMask>().AnimateFromTransparent(0f, 0.5f);
							}

							if (onFinish != null)
								onFinish();
						});
				});
			});
	}

	/// <summary>
	/// Jumps straight to the end state of the reveal effects for every card: emission on, glow on,
	/// and both masks shown where they exist.
	/// </summary>
	public void EnableAllFlamesImmediately() {
		for (int i = 0; i < allCards.Count; ++i) {
			if (allCards[i].Particles != null)
				allCards[i].Particles.EnableEmission = true;

			allCards[i].Glow.GetComponent<Renderer>().enabled = true;


			if (allCards[i].RewersMask != null)
				allCards[i].RewersMask.GetComponent<Renderer>().enabled = true;

			if (allCards[i].AwersMask != null)
				allCards[i].AwersMask.GetComponent<Renderer>().enabled = true;
		}
	}

	/// <summary>
	/// Reveals every card at once. Each card's 3D queue is its column distance from the centre
	/// card, so the centre card gets queue 0, the largest scale factor and the highest render
	/// queue. Cards that were already shown finish at once inside ShowCard, but still go through
	/// ShowCounter and the lock. When all are done, every card returns to 2D. Each card then either
	/// plays its new-card animation with onFinish, if it is new and was not shown before, or calls
	/// onFinish directly.
	/// </summary>
	public void ShowAllCards(Camera camera3D, OpenBoosterCardElement elementsToShowParticle, ActionDelegate onFinish) {
		Lock animLock = new Lock();

		int centerIndex = GetCenterCardIndex();

		int cardsShownCounter = 0;
		
		// Snapshot taken before ShowCard runs, because ShowCard sets IsShown on completion. The
		// unlock callback needs the state from before the reveal.
		bool[] wasCardsShow = new bool[allCards.Count];

		for (int i = 0; i < allCards.Count; ++i) {
			wasCardsShow[i] = allCards[i].IsShown;

			if (allCards[i].Particles != null) {
				allCards[i].Particles.EnableEmission = false;
				allCards[i].Particles.Clear();
				// Continuous particles are stopped, cleared and deactivated before the reveal
				// starts, so the flip begins without them.
				allCards[i].Particles.gameObject.SetActive(false);
			}

			OpenBoosterCardElement cardElement = allCards[i];
			animLock.Block(cardElement);

			// The delay is TimeBetweenShowCards times the number of not-yet-shown cards before
			// this one. With TimeBetweenShowCards at 0, every card starts together.
			ShowCard(TimeBetweenShowCards * cardsShownCounter, cardElement, camera3D, Math.Abs(i - centerIndex), false, false, cardElement == elementsToShowParticle, delegate {
				ShowCounter(cardElement);
				animLock.Release(cardElement);
			});

			if (!allCards[i].IsShown)
				cardsShownCounter++;
		}

		// A single shared effect is spawned at the centre card's render queue for the whole row.
		RunShowEffect(GetCenterCard(), camera3D, OpenBoosterParticles.Instance.OpenBoosterShowAllCards);

		animLock.SetOnUnlock(delegate {
			for (int i = 0; i < allCards.Count; ++i) {
				ReturnCardToCamera2D(allCards[i]);

				if (allCards[i].IsCardNew && !wasCardsShow[i]) {
					allCards[i].AnimateNewCard(onFinish);
				}
				else if (onFinish != null)
					onFinish();
			}
		});
	}

	/// <summary>
	/// Reveals one card. If a camera is given, it first moves into the 3D view with the given
	/// queue. A card already shown skips the animation but still calls onFinish, returning to 2D
	/// first if automaticReturnTo2D is set. Otherwise four lock keys track the flip, the glow and
	/// flame, the spring push and the light flash. When all four are released, the card is marked
	/// shown and its new-card animation may run.
	/// </summary>
	public void ShowCard(float delay, OpenBoosterCardElement cardElement, Camera camera3D, int cardQueue, bool automaticReturnTo2D, bool playVoicover, bool showParticles,
		ActionDelegate onFinish) {
		Lock animLock = new Lock();

		if (camera3D != null) {
			MoveCardToCamera3D(cardElement, camera3D, cardQueue, "GameParticles");
		}

		if (cardElement.IsShown) {
			if (automaticReturnTo2D)
				ReturnCardToCamera2D(cardElement);

			if (onFinish != null)
				onFinish();
			return;
		}

		animLock.Block(cardElement.AttachedCard);
		animLock.Block(cardElement.Glow);
		animLock.Block(cardElement.transform);
		animLock.Block(cardElement);
		
		// Timing runs from the moment the outer delay elapses. The light flash starts at once,
		// while the flip, glow and spring start 0.25 s later.
		Scheduler.Instance.AddTask(delay, delegate {
			Scheduler.Instance.AddTask(0.25f, delegate {

				// karta sie obraca i pojawia w dĹugoĹci
				BezierIntepolation2D rotateDynamic = new BezierIntepolation2D(
					new Vector2(0f, 0f),
					new Vector2(0.3256653f, 0.3707017f),
					new Vector2(0.8602902f, 0.04673196f),
					new Vector2(1f, 1f));

				// Rotates to identity over ShowCardTime. The bezier's y value is used as the
				// easing, and its middle control points set how fast the flip begins and ends.
				TransformManagerHelper.RotateTo(cardElement.AttachedCard.gameObject, Quaternion.identity, ShowCardTime, true, delegate (float t) { return rotateDynamic.GetValue(t).y; }, delegate {
					animLock.Release(cardElement.AttachedCard);
				});

				if (cardElement.Particles != null)
					cardElement.Particles.EnableEmission = false;

				ShowGlowAndFlameAndMasks(cardElement, delegate {
					animLock.Release(cardElement.Glow);
				});

				// Pushes the card 0.6 units along its own forward axis. The target is worked out
				// from the position at the moment this task runs.
				SpringPositionTransform springTransform = new SpringPositionTransform(
					cardElement.AttachedCard.transform.position,
					ShowCardTime,
					cardElement.AttachedCard.transform.position + 0.6f * cardElement.AttachedCard.transform.forward, 0.5f);

				TransformManager.Instance.AddTransform(cardElement.AttachedCard.gameObject, delegate (int id, GameObject obj, ITransform transform, TransformEventType t) {
					if (t == TransformEventType.OnListFinished)
						animLock.Release(cardElement.transform);
				},
					springTransform);
			});

			LightCard(cardElement.AttachedCard, 0.1f, 0f, 1.5f, delegate {
				if (showParticles && cardElement.ShownParticles != null)
					cardElement.ShownParticles.EnableEmission = true;

				animLock.Release(cardElement);
			});

		});

		animLock.SetOnUnlock(delegate {
			// Lowers the card's and its back's render queue by one once all four animations are
			// done.
			cardElement.AttachedCard.GetComponent<Renderer>().material.renderQueue--;
			cardElement.AttachedCard.BackObject.GetComponent<Renderer>().material.renderQueue--;

			CardManager.Instance.ResetBackMaterial(cardElement.AttachedCard);

			// Returning to 2D needs both a camera, so the card was actually moved, and the
			// caller's request. The new-card animation only runs when that return happens.
			bool returnTo2D = camera3D != null && automaticReturnTo2D;

			if (returnTo2D) {
				ReturnCardToCamera2D(cardElement);
			}

			cardElement.IsShown = true;

			if (cardElement.IsCardNew && returnTo2D) {
				cardElement.AnimateNewCard(onFinish);
			} else if (onFinish != null)
				onFinish();
		});
	}

	/// <summary>
	/// Flashes a card by switching both face and back to a colourizing shader. The flash rises
	/// towards 5 over lightTime, holds for delayTime, then falls linearly to 0 over darkTime.
	/// During the whole sequence the back colour is blended towards a per-facture tint. When the
	/// sequence ends, the saved shaders are put back and the back material is reset before
	/// onFinish.
	/// </summary>
	public void LightCard(Card card, float lightTime, float delayTime, float darkTime, ActionDelegate onFinish) {
	   
	   Shader oryginalCardMaterialShader = card.gameObject.GetComponent<Renderer>().material.shader;
	   Shader oryginalBackMaterialShader = card.BackObject.gameObject.GetComponent<Renderer>().material.shader;

		Color lightColor = Color.white;
		Color originalColor = ColorHelper.GetColor(card.BackObject);
		// Facture decides the tint. Paper and None share one colour, and any facture not listed
		// keeps white.
		switch (card.Data.Facture) {
		case CardFacture.Gold:
			lightColor = new Color(109f / 255f, 77f / 255f, 7f / 255f);
			break;
		case CardFacture.Silver:
			lightColor = new Color(122f / 255f, 148f / 255f, 143f / 255f);
			break;
		case CardFacture.Bronze:
			lightColor = new Color(68f / 255f, 27f / 255f, 5f / 255f);
			break;
		case CardFacture.Hero:
			lightColor = new Color(51f / 255f, 27f / 255f, 92f / 255f);
			break;
		case CardFacture.Paper:
		case CardFacture.None:
			lightColor = new Color(69f / 255f, 59f / 255f, 49f / 255f);
			break;
		}

		// Starts from a light value of 0, which is a saturation factor of 1, so both tweens begin
		// from the same known value that GetCardLightPercent reads.
		SetCardLightPercent(card, 0f);
        card.gameObject.GetComponent<Renderer>().material.shader = Shader.Find("Tequila/InvertSaturationColorize");
        card.BackObject.gameObject.GetComponent<Renderer>().material.shader = Shader.Find("Tequila/InvertSaturationColorize");

       BezierIntepolation2D lightBezier = new BezierIntepolation2D(
                  new Vector2(0f, 0f),
                  new Vector2(0.4242591f, -0.3528264f),
                  new Vector2(0.6549037f, 0.5352889f),
                  new Vector2(1f, 1f));

        // The bezier's second control point has a negative y, so the eased value can drop below
        // zero near the start. Mathf.Max clamps it, so the saturation factor never goes below 1.
        LinearFloatTransformParam<Card> lightParam = new LinearFloatTransformParam<Card>(
            5, lightTime, true,
            delegate(float t){return lightBezier.GetValue(t).y;},
			GetCardLightPercent,
            delegate(Card obj, float v){ColorHelper.SetColor(card.BackObject, Color.Lerp(originalColor, lightColor, Mathf.Max(0,v)));
                SetCardLightPercent(obj, Mathf.Max(0,v));});

        Wait waitParam = new Wait (delayTime);

		// Eases linearly from the current light value back to 0. The colour blend here uses v
		// without clamping, unlike the rising tween.
		LinearFloatTransformParam<Card> darkParam = new LinearFloatTransformParam<Card>(
            0, darkTime, true,
            delegate(float t){return t;},
			GetCardLightPercent,
			delegate(Card obj, float v) {ColorHelper.SetColor(card.BackObject, Color.Lerp(originalColor, lightColor, v));
				SetCardLightPercent(obj, Mathf.Max(0,v));});
        
        TransformManager.Instance.AddTransform(card.gameObject, delegate (int id, GameObject obj, ITransform transform, TransformEventType t) { 
            if(t==TransformEventType.OnListFinished) {
                card.gameObject.GetComponent<Renderer>().material.shader = oryginalCardMaterialShader;
                card.BackObject.gameObject.GetComponent<Renderer>().material.shader = oryginalBackMaterialShader;
				CardManager.Instance.ResetBackMaterial(card);
                if (onFinish != null)
                    onFinish();
			}
		}, lightParam, waitParam, darkParam);
	}

	/// <summary>
	/// Chooses the reveal style from the card's facture. Gold, Silver, Bronze and Hero get the full
	/// effect with their own effect prefab and timing; only Hero shows the space backdrop, and only
	/// Gold and Silver show blinks. Paper uses the plain ShowCard, which returns to 2D by itself. A
	/// facture not listed here starts nothing, and onFinish is not called.
	/// </summary>
	public void ShowCardAdvanced(OpenBoosterCardElement card, Camera camera3D, OpenBoosterCardFactureText factureText, ActionDelegate onFinish) {
		// The counter is shown after every path finishes. onFinish is called here without a null
		// check.
		ActionDelegate onAfterShow = delegate {
			ShowCounter(card);
			onFinish();
		};

		switch (card.AttachedCard.Data.Facture) {
		case CardFacture.Gold:
			ShowCardAdvancedImplementation(card, camera3D, factureText, OpenBoosterParticles.Instance.OpenBoosterShowGoldCard, 4f, false, true, onAfterShow);
			break;
		case CardFacture.Silver:
			ShowCardAdvancedImplementation(card, camera3D, factureText, OpenBoosterParticles.Instance.OpenBoosterShowSilverCard, 1.7f, false, true, onAfterShow);
			break;
		case CardFacture.Bronze:
			ShowCardAdvancedImplementation(card, camera3D, factureText, OpenBoosterParticles.Instance.OpenBoosterShowBronzeCard, 1.4f, false, false, onAfterShow);
			break;
		case CardFacture.Paper:
			ShowCard(0f, card, camera3D, -1, true, false, false, onAfterShow);
			break;
		case CardFacture.Hero:
			ShowCardAdvancedImplementation(card, camera3D, factureText, OpenBoosterParticles.Instance.OpenBoosterShowHeroCard, 1.9f, true, false, onAfterShow);
			break;
		}
	}

	/// <summary>
	/// Resets the counter's pose and makes it fully transparent white, then fades it in through a
	/// visibility transform. Because the colour is set first, the fade always starts from alpha 0.
	/// </summary>
	public void ShowCounter(OpenBoosterCardElement card) {
		card.CardCounter.transform.rotation = Quaternion.identity;
		card.CardCounter.transform.localPosition = new Vector3(0.42f, 0.32f, -0.01f);
		card.CardCounter.GetComponent<Renderer>().material.shader = Shader.Find("Tequila/CardsNormal");
        card.CardCounter.GetComponent<Renderer>().material.color = new Color(1f, 1f, 1f, 0f);

		RecursiveVisibilityTransform showTransform = new RecursiveVisibilityTransform(1f, 0.5f, true);
		TransformManager.Instance.AddTransform(card.CardCounter, showTransform);
	}

	/// <summary>
	/// Spawns a blink effect 16 units in front of the 3D camera on the particle layer. A queue of
	/// -1 keeps each material's own render queue. The effect becomes invisible at once, fades in
	/// over 1.2 s after a 0.6 s delay, holds for time, fades out over 1.2 s and is then destroyed.
	/// With time 1.7 it lives 4.7 s in total.
	/// </summary>
	public void ShowBlinks(Camera camera3D, int queue, float time) {
		GameObject blinks = GameObject.Instantiate(BlinksPrefab) as GameObject;
		GameObjectHelper.SetLayerRecursively(blinks, LayerMask.NameToLayer("GameParticles"));

		blinks.transform.position = camera3D.transform.position + 16f * camera3D.transform.forward;

		List<GameObject> all = GameObjectHelper.GetAllChildren(blinks, true, false, ValueSaver<Color>.HasMaterial);
		for (int i = 0; i < all.Count; ++i) {
			all[i].GetComponent<Renderer>().material.ReloadShader();
			if (queue != -1)
				all[i].GetComponent<Renderer>().material.renderQueue = queue;
		}

		// Colours are saved under the state name "visible" first. The "invisible" state is built
		// from them with alpha set to 0, so the fade-in returns each part to its own original
		// colour.
		ValueSaver<Color> colorValues = new ValueSaver<Color>(ColorHelper.GetColor, ColorHelper.SetColor, ValueSaver<Color>.HasMaterial);
		colorValues.SaveRecursively("visible", blinks);
		colorValues.TransformAllValuesToOtherState("visible", "invisible", delegate(GameObject obj, Color c) {
			c.a = 0;
			return c;
		});
		colorValues.LoadAll("invisible");

		Scheduler.Instance.AddTask(0.6f, delegate {
			ValueSaverTransformParam<Color> invisibleToVisible = new ValueSaverTransformParam<Color> (colorValues, "invisible", "visible", 1.2f,
				Color.Lerp, delegate(float t) { return t; });

			Wait wait = new Wait(time);

			ValueSaverTransformParam<Color> visibleToInvisible = new ValueSaverTransformParam<Color> (colorValues, "visible", "invisible", 1.2f,
				Color.Lerp, delegate(float t) { return t; });

			TransformManager.Instance.AddTransform (blinks, (int id, GameObject obj, ITransform transform, TransformEventType eventType) => {
				if (eventType == TransformEventType.OnListFinished)
					GameObject.Destroy(blinks);
			}, invisibleToVisible, wait, visibleToInvisible);
		});
	}

	/// <summary>
	/// Full reveal for a special card. All row cards move into the 3D view; the chosen card rotates
	/// in while the others slide off screen; a facture effect, a tint flash on the back and the
	/// facture text play alongside. At animationTime the voice-over plays and the text switches to
	/// this facture. At animationTime+0.4 s the other cards slide back. Two lock keys, one for the
	/// rotation and one for the return of the other cards, gate the cleanup.
	/// </summary>
	private void ShowCardAdvancedImplementation(OpenBoosterCardElement card, Camera camera3D, OpenBoosterCardFactureText factureText, GameObject effectPrefab,
		float animationTime, bool showSpace, bool showBlinks, ActionDelegate onFinish) {
		PlayCardAnimationSound(card.AttachedCard);

		Lock animLock = new Lock();

		MoveAllCardsToCamera3D(camera3D, "GameParticles");

		// For the length of the reveal, the card face uses a shader named for drawing without
		// depth testing; the old shader is saved so cleanup can put it back.
		Shader oldCardShader = card.AttachedCard.GetComponent<Renderer>().material.shader;
		card.AttachedCard.GetComponent<Renderer>().material.shader = Shader.Find("Tequila/CardsNormalNoZ");

		// rotate card
		object rotateLock = new object();
		animLock.Block(rotateLock);

		RotateCard(card, camera3D, delegate {
			if (card.AwersMask != null)
				card.AwersMask.GetComponent<Renderer>().enabled = true;
			
			animLock.Release(rotateLock);
		});

		// other cards
		object moveCardsLock = new object();
		animLock.Block(moveCardsLock);

		ActionDelegate<ActionDelegate> returnCardsToScreen = null;
		// The off-screen move starts now. The returned delegate brings the cards back and is only
		// called by the scheduled task below.
		returnCardsToScreen = MoveOtherCardsOutOfScreen(card, camera3D, null);

		Scheduler.Instance.AddTask(animationTime + 0.4f, delegate {
			returnCardsToScreen(delegate {
				animLock.Release(moveCardsLock);
			});

			if (card.ShownParticles != null)
				card.ShownParticles.EnableEmission = true;
		});

		// effect
		Scheduler.Instance.AddTask(0.3f, delegate {
			RunShowEffect(card, camera3D, effectPrefab);
		});

		ShineBack(card, BackColors.GetColor(card.AttachedCard.Data.Facture), null);
		// Shows the text with facture None until animationTime, when it switches to the card's
		// real facture.
		factureText.Show(CardFacture.None);

		Scheduler.Instance.AddTask(animationTime, delegate {
			PlayCardVoiceOver (card.AttachedCard);
			factureText.Show(card.AttachedCard.Data.Facture);
		});

		animLock.SetOnUnlock(true, delegate {
			// Cleanup runs after the new-card animation when there is one, otherwise straight
			// away. It restores the shader, returns every card to 2D and turns the flame on.
			ActionDelegate onDestroyedCardFinish = delegate {
				card.AttachedCard.GetComponent<Renderer>().material.shader = oldCardShader;
				ReturnAllCardsToCamera2D();
				card.Flame.GetComponent<Renderer>().enabled = true;

				if (onFinish != null)
					onFinish();
			};

			if (card.IsCardNew) {
				card.AnimateNewCard(onDestroyedCardFinish);
			} else {
				onDestroyedCardFinish();
			}

		});

		if (showSpace) {
			// Backdrop on the menu layer: sized to 1.2 of the menu camera width with its aspect
			// kept, placed 30 units in front of that camera and centred at (0.5, 0.55) of its
			// view. Its slice value goes from 1 to 0.4 over 1 s after 0.5 s, holds for 1.2 s, goes
			// back to 1 over 1 s, and then the backdrop is destroyed.
			GameObject space = GameObject.Instantiate(SpacePrefab) as GameObject;
			space.layer = LayerMask.NameToLayer("Menu");

			PositionHelper.AdjustSizePerserveAspect(space, MainMenuManager.Instance.MenuCamera, Axis.X, 1.2f, Axis.X, Axis.Y);
			space.transform.position = MainMenuManager.Instance.MenuCamera.transform.position + new Vector3(0f, 0f, 30f);
			PositionHelper.AdjustElement(space, PositionHelper.PositionType.Center, MainMenuManager.Instance.MenuCamera, new Vector3(0.5f, 0.55f, 0f), Axis.X, Axis.Y);

			space.GetComponent<Renderer>().material.SetFloat("_SliceAmount", 1f);

			Scheduler.Instance.AddTask(0.5f, delegate {
				TransformManagerHelper.AnimateFloat(1f, 0.4f, 1f, delegate(float v) {
					space.GetComponent<Renderer>().material.SetFloat("_SliceAmount", v);
				});

				Scheduler.Instance.AddTask(1.2f, delegate {
					TransformManagerHelper.AnimateFloat(0.4f, 1f, 1f, delegate(float v) {
						space.GetComponent<Renderer>().material.SetFloat("_SliceAmount", v);
					}, delegate {
						GameObject.Destroy(space);
					});
				});
			});
		}

		if (showBlinks) {
            // One above the card's render queue, so the blinks draw over the card.
            ShowBlinks (camera3D, card.AttachedCard.GetComponent<Renderer>().material.renderQueue + 1, 1.7f);
		}
	}

	/// <summary>
	/// Rotation and position run in parallel, each with its own lock key; glow and flame have a
	/// third key. After 0.1 s, the local euler angles follow a degree-3 NURBS through six points,
	/// from (0,-180,0) to (0,0,0), over 1 s. The position moves away from the start by (0,0.1,-0.6)
	/// in 0.4 s, waits 0.35 s, goes to start+(0,0,0.1) in 0.2 s, waits 0.35 s and returns to the
	/// start in 1.2 s, which is 2.5 s in all. Every target is fixed from the position at call time.
	/// </summary>
	private void RotateCard(OpenBoosterCardElement card, Camera camera3D, ActionDelegate onFinish) {
		Lock animLock = new Lock();

		object rotateLock = new object();
		animLock.Block(rotateLock);

		Scheduler.Instance.AddTask(0.1f, delegate {
			Vector3[] rotateControlPoints = new Vector3[] {
				new Vector3(0f, -180f, 0f),
				new Vector3(10f, -100f, 0f),
				new Vector3(5f, -80f, 9f),
				new Vector3(-5f, -25f, 9f),
                new Vector3(17f, 0f, 0f),
                new Vector3(0f, 0f, 0f)};

			NurbsInterpolation3D eulerNurbs = new NurbsInterpolation3D(rotateControlPoints, 3, 1f);

			TransformManagerHelper.AnimateFloat(0f, 1f, 1f, null, delegate(float v) {
                card.AttachedCard.transform.localEulerAngles = eulerNurbs.GetValue(v);
            },
                delegate {
                	animLock.Release(rotateLock);
                });
		});

		object positionLock = new object();
		animLock.Block(positionLock);

		LinearPositionTransformParam startPositionMove = new LinearPositionTransformParam(card.AttachedCard.transform.position + new Vector3(0f, 0.1f, -0.6f), 0.4f, false, delegate(float t) { return -t*t + 2f * t; });
		Wait waitPositionMove = new Wait (0.35f);
        LinearPositionTransformParam movePositionParam = new LinearPositionTransformParam(card.AttachedCard.transform.position + new Vector3(0f, 0f, 0.1f), 0.2f, false, delegate(float t) { return t*t; });

        Wait waitPositionMove2 = new Wait (0.35f);
        LinearPositionTransformParam movePositionParam2 = new LinearPositionTransformParam(card.AttachedCard.transform.position, 1.2f, false, delegate(float t) { return -t*t + 2f * t; });
		TransformManager.Instance.AddTransform(card.AttachedCard.gameObject, delegate (int id, GameObject obj, ITransform transform, TransformEventType t) {
			if (t == TransformEventType.OnListFinished) {
				animLock.Release(positionLock);
			}
		}, startPositionMove, waitPositionMove, movePositionParam, waitPositionMove2, movePositionParam2);

		object glowLock = new object();
		animLock.Block(glowLock);
		ShowGlowAndFlameAndMasks(card, delegate {
			animLock.Release(glowLock);
		});

		animLock.SetOnUnlock(true, onFinish);
	}

	/// <summary>
	/// Pushes every other card in row 0 to the side of the chosen card and returns a delegate that
	/// brings them back. Each card's column offset is clamped to -3..3. With 5 columns and the
	/// chosen card at column 1, the offsets are -1, 1, 2 and 3 and the largest is 3. On the way out
	/// a card waits 0.1*(3-|offset|), so the farthest card leaves first. On the way back it waits
	/// 0.1*|offset|, so the nearest card comes back first.
	/// </summary>
	private ActionDelegate<ActionDelegate> MoveOtherCardsOutOfScreen(OpenBoosterCardElement card, Camera camera3D, ActionDelegate onFinish) {
		Dictionary<OpenBoosterCardElement, int> cardToDistance = new Dictionary<OpenBoosterCardElement, int>();
		Dictionary<OpenBoosterCardElement, Vector3> initCardPositions = new Dictionary<OpenBoosterCardElement, Vector3>();
		Dictionary<OpenBoosterCardElement, Vector3> initCardRotation = new Dictionary<OpenBoosterCardElement, Vector3>();

		// If the card is not in row 0 this is -1, and every column then gets a positive offset.
		int cardPosition = GetCardPosition(card);
		int maxAbsDistance = 0;
		for (int i = 0; i < table.ColumnsCount; ++i) {
			int distance = Math.Max(-3, Math.Min(3, i - cardPosition));
			maxAbsDistance = Math.Max(maxAbsDistance, Math.Abs(distance));

			cardToDistance.Add(table.GetCellElement(i, 0) as OpenBoosterCardElement, distance);
		}

		// The chosen card is added with offset 0 and removed here, so it never moves.
		cardToDistance.Remove (card);

		TransformManager.Instance.StartGroup();
		foreach (OpenBoosterCardElement c in cardToDistance.Keys) {
			int distance = cardToDistance[c];

			// Start pose saved before the move, for use by the return delegate.
			initCardPositions.Add(c, c.AttachedCard.transform.position);
			initCardRotation.Add(c, c.AttachedCard.transform.localEulerAngles);

			Wait wait = new Wait(0.1f * (maxAbsDistance - Mathf.Abs(distance)));
			// Moves 5.5 units sideways in the direction of the offset and 2.5 units forward over
			// 0.5 s, while turning 70 degrees about Y the same way.
			LinearPositionTransform moveTransform = new LinearPositionTransform(c.AttachedCard.transform.position + 5.5f * Mathf.Sign(distance) * Vector3.right + 2.5f * Vector3.forward, 0.5f);

			TransformManager.Instance.AddTransform(c.AttachedCard.gameObject, wait, moveTransform);

			LinearEulerTransformParam rotateTransform = new LinearEulerTransformParam(c.AttachedCard.transform.localEulerAngles + new Vector3(0f, Mathf.Sign(distance) * 70f, 0f), 0.5f, true, delegate(float t) { return t; });
			TransformManager.Instance.AddTransform(c.AttachedCard.gameObject, rotateTransform);

		}
		TransformManager.Instance.FinishGroup(onFinish);

		return delegate(ActionDelegate onReturnFinished) {
			TransformManager.Instance.StartGroup();
			foreach (OpenBoosterCardElement c in cardToDistance.Keys) {
				int distance = cardToDistance[c];

				Wait wait = new Wait(0.1f * Mathf.Abs(distance));
				LinearPositionTransform moveTransform = new LinearPositionTransform(initCardPositions[c], 0.5f);

				TransformManager.Instance.AddTransform(c.AttachedCard.gameObject, wait, moveTransform);
				
				LinearEulerTransformParam rotateTransform = new LinearEulerTransformParam(initCardRotation[c], 0.5f, true, delegate(float t) { return t; });
				TransformManager.Instance.AddTransform(c.AttachedCard.gameObject, rotateTransform);
			}
			TransformManager.Instance.FinishGroup (onReturnFinished);
		};
	}

	/// <summary>
	/// Spawns a show effect at the card's render queue on the particle layer, 7.5 units along world
	/// Z from the 3D camera. It is destroyed after 5 s.
	/// </summary>
	private OpenBoosterShowCardEffect RunShowEffect(OpenBoosterCardElement card, Camera camera3D, GameObject effectPrefab) {
		OpenBoosterShowCardEffect effect = (GameObject.Instantiate(effectPrefab) as GameObject).GetComponent<OpenBoosterShowCardEffect>();
		effect.gameObject.ReloadShadersOnGameObject();
		GameObjectHelper.SetLayerRecursively(effect.gameObject, LayerMask.NameToLayer("GameParticles"));
        GameObjectHelper.SetTheSameRenderQueue(card.AttachedCard.GetComponent<Renderer>().material.renderQueue, effect.gameObject);
		
		Scheduler.Instance.AddTask(5f, delegate {
			GameObject.Destroy(effect.gameObject);
		});

		effect.transform.position = camera3D.transform.position + new Vector3(0f, 0f, 7.5f);

		return effect;
	}

	/// <summary>
	/// Tints the card's back to targetColor in 0.5 s and back to the colour it had at call time in
	/// another 0.5 s. onFinish is passed to FinishGroup as the completion of the group.
	/// </summary>
	private void ShineBack(OpenBoosterCardElement cardElement, Color targetColor, ActionDelegate onFinish) {
		Color currentColor = ColorHelper.GetColor(cardElement.AttachedCard.BackObject);

		LinearColorTransformParam firstToTargetParam = new LinearColorTransformParam (targetColor, 0.5f, true, delegate(float t) { return -t*t + 2f * t; });
		LinearColorTransformParam targetToFirstParam = new LinearColorTransformParam (currentColor, 0.5f, true, delegate(float t) { return -t*t + 2f * t; });
		
		TransformManager.Instance.StartGroup ();
		TransformManager.Instance.AddTransform(cardElement.AttachedCard.BackObject, firstToTargetParam, targetToFirstParam);
		TransformManager.Instance.FinishGroup(onFinish);
	}

	/// <summary>
	/// Glow and flame each fade to transparent in 0.1 s, jump to a fixed local position, wait 0.3 s
	/// and fade back to their own colour in 0.1 s. Only these two are gated by the lock, so
	/// onFinish comes about 0.5 s after the call. The mask fades are started here but not waited
	/// for.
	/// </summary>
	private void ShowGlowAndFlameAndMasks(OpenBoosterCardElement cardElement, ActionDelegate onFinish) {
		Lock animLock = new Lock();

		// flame z glowem
		
		GameObject[] objs = new GameObject[]{cardElement.Glow.gameObject, cardElement.Flame};
		Vector3[] targetPositions = new Vector3[]{
			new Vector3(0.009460449f, 0.07367528f, 0.03000212f), 
			new Vector3(-0.006713868f, 0.01964635f, 0.05075169f)
		};

		for (int i = 0; i < objs.Length; ++i) {
			GameObject obj = objs[i];
			Vector3 targetPosition = targetPositions[i];

			object objLock = new object();
			animLock.Block(objLock);

			Color color = ColorHelper.GetColor(obj);

			obj.GetComponent<Renderer>().enabled = true;

			TransformManagerHelper.ColorTo(obj, color.ToTransparent(), 0.1f, delegate {
                obj.transform.localPosition = targetPosition;

				Scheduler.Instance.AddTask(0.3f, delegate {
					TransformManagerHelper.ColorTo(obj, color, 0.1f, delegate {
                        animLock.Release(objLock);
                    });
                });					
            });
		}

		if (cardElement.AwersMask != null) {
			cardElement.AwersMask.GetComponent<Renderer>().enabled = true;
			cardElement.AwersMask.GetComponent<AnimatedMask>().AnimateFromTransparent(0.6f, 0.5f);
		}

		if (cardElement.RewersMask != null) {
			cardElement.RewersMask.GetComponent<Renderer>().enabled = true;
			// The reverse mask's own alpha animation is switched off so that the AlphaTo fade to 0
			// over 0.6 s is not overridden.
			cardElement.RewersMask.GetComponent<AnimatedMask>().AnimateAlpha = false;
			TransformManagerHelper.AlphaTo(cardElement.RewersMask, 0f, 0.6f);
		}

		animLock.SetOnUnlock(true, onFinish);
	}
	
	/// <summary>
	/// Column of the element in row 0, or -1 if it is not found there.
	/// </summary>
	private int GetCardPosition(OpenBoosterCardElement card) {
		for (int i = 0; i < table.ColumnsCount; ++i) {
			if (table.GetCellElement(i, 0) == card)
				return i;
		}

		return -1;
	}

	/// <summary>
	/// Hero type comes before rarity. Rarities other than Common, Uncommon and Rare play no sound.
	/// PlayCardVoiceOver below follows the same rules.
	/// </summary>
	private void PlayCardAnimationSound(Card card) {
		if (card.Data.Type == CardType.Hero) {
			SoundManager.Instance.PlaySound ("turn_hero_card");
		} else {
			switch (card.Data.Rarity) {
			case CardRarity.Common:
				SoundManager.Instance.PlaySound ("turn_bronze_card");
				break;
			case CardRarity.Uncommon:
				SoundManager.Instance.PlaySound ("turn_silver_card");
				break;
			case CardRarity.Rare:
				SoundManager.Instance.PlaySound ("turn_gold_card");
				break;
			}
		}
	}

	private void PlayCardVoiceOver(Card card) {
		if (card.Data.Type == CardType.Hero) {
			SoundManager.Instance.PlaySound(SoundFileNames.GetVoiceOverFileName("booster_hero_ann"));
		} else {
			switch (card.Data.Rarity) {
			case CardRarity.Common:
				SoundManager.Instance.PlaySound(SoundFileNames.GetVoiceOverFileName("booster_bronze_ann"));
				break;
			case CardRarity.Uncommon:
				SoundManager.Instance.PlaySound(SoundFileNames.GetVoiceOverFileName("booster_silver_ann"));
				break;
			case CardRarity.Rare:
				SoundManager.Instance.PlaySound(SoundFileNames.GetVoiceOverFileName("booster_gold_ann"));
				break;
			}
		}
	}

	private void FadeInAndOut(GameObject obj, ActionDelegate onFinish) {
		FadeInAndOut(obj, 0.2f, 0.1f, 0.2f, onFinish);
	}

	/// <summary>
	/// Goes to alpha 0 over fadeInTime, waits delayTime, then goes back to the saved colour over
	/// fadeOutTime. With the defaults that is 0.5 s. onFinish runs when the whole list finishes.
	/// </summary>
	private void FadeInAndOut(GameObject obj, float fadeInTime, float delayTime, float fadeOutTime, ActionDelegate onFinish) {
		Color color = ColorHelper.GetColor(obj);
		Color transparent = color;
		transparent.a = 0;

		LinearColorTransformParam fadeInParam = new LinearColorTransformParam (transparent, fadeInTime, true, delegate(float t) { return t; });
		Wait wait = new Wait (delayTime);
		LinearColorTransformParam fadeOutParam = new LinearColorTransformParam (color, fadeOutTime, true, delegate(float t) { return t; });
		
		TransformManager.Instance.AddTransform(obj, delegate (int id, GameObject obj2, ITransform transform, TransformEventType t) { 
			if (t == TransformEventType.OnListFinished && onFinish != null) {
					onFinish();
			}
		}, fadeInParam, wait, fadeOutParam);
	}

	/// <summary>
	/// Centre card: the row-0 element in the column nearest to the table root shifted by the
	/// table's X position. GetCenterCardIndex does the same lookup and returns only the column.
	/// </summary>
	private OpenBoosterCardElement GetCenterCard() {
		int nearestCell, nearestRow;
		bool isCenter;
		table.GetNearestCell(table.Root.position + new Vector3(table.Position.x, 0f, 0f), out nearestCell, out nearestRow, out isCenter);

		return table.GetCellElement(nearestCell, 0) as OpenBoosterCardElement;
	}

	private int GetCenterCardIndex() {
		int nearestCell, nearestRow;
		bool isCenter;
		table.GetNearestCell(table.Root.position + new Vector3(table.Position.x, 0f, 0f), out nearestCell, out nearestRow, out isCenter);

		return nearestCell;
	}

	/// <summary>
	/// Turns off every Card object while the shuffle runs; EnableCards turns them back on.
	/// </summary>
	private void DisableCards() {
		for (int i = 0; i < allCards.Count; ++i) {
			allCards[i].AttachedCard.gameObject.SetActive(false);
		}
	}

	private void EnableCards() {
		for (int i = 0; i < allCards.Count; ++i) {
			allCards[i].AttachedCard.gameObject.SetActive(true);
		}
	}

	private void MoveAllCardsToCamera3D(Camera camera3D, string layer) {
		int nearestIndex = GetCenterCardIndex();

		for (int i = 0; i < table.ColumnsCount; ++i) {
			MoveCardToCamera3D(table.GetCellElement(i, 0) as OpenBoosterCardElement, camera3D, Math.Abs(i - nearestIndex), layer);
		}
	}

	/// <summary>
	/// Moves a card to where it looks on the menu camera, but in front of camera3D. The card's
	/// position, back layer and scale are saved first. Queue q scales the card by 1+q and pushes it
	/// 1+q times farther away, so its apparent size stays the same while depth order changes. A
	/// queue of -1 keeps scale 1 and the render queue.
	/// </summary>
	private void MoveCardToCamera3D(OpenBoosterCardElement cardElement, Camera camera3D, int queue, string layer) {
		Card card = cardElement.AttachedCard;

		initCard3DPosition.SetValue (card, card.transform.position);
		initCard3DLayer.SetValue (card, card.BackObject.layer);
		initCard3DScale.SetValue (card, card.transform.localScale);

		float scaleFactor = 1f;
		if (queue != -1) {
			scaleFactor = 1f + queue;
		}

		// Computed here but not used by anything below.
		float pixelToUnit = card.Height / PositionHelper.GetSize (MainMenuManager.Instance.MenuCamera).y;
		// card height / camera height

		Vector3 position = PositionHelper.GetRelativePosition (MainMenuManager.Instance.MenuCamera, card.transform.position);
		// Turns the viewport position from 0..1 into -1..1. For example, 0.75 becomes 0.5 and 0.5
		// becomes 0, the centre.
		position -= 0.5f * Vector3.one;
		position *= 2f;

		// stosunek odleglosci od 2d do 3d
		float dist = 1.5f * PositionHelper.GetSize (MainMenuManager.Instance.MenuCamera).y / Mathf.Tan (camera3D.fieldOfView * Mathf.Deg2Rad);
		dist *= scaleFactor;

		card.transform.localScale *= scaleFactor;
		card.transform.position = camera3D.transform.position + dist * camera3D.transform.forward;

		// Correction factor: 1.85 at the centre down to 1.805 at the edges. At |x| = 0.5 it is
		// 1.8275.
		float relToFovXFactor = Mathf.Lerp(1.85f, 1.805f, Mathf.Abs(position.x));

		Vector3 relToFovX = relToFovXFactor * dist * Mathf.Tan (camera3D.fieldOfView) *
			position.x * camera3D.aspect * camera3D.transform.right;

		float relToFovYFactor = Mathf.Lerp(1.85f, 1.805f, Mathf.Abs(position.y));

		Vector3 relToFovY = relToFovYFactor * dist * Mathf.Tan (camera3D.fieldOfView) *
			position.y * camera3D.transform.up;
		
		card.transform.position += relToFovX + relToFovY;

		card.gameObject.layer = LayerMask.NameToLayer (layer);
		card.BackObject.layer = LayerMask.NameToLayer (layer);
		card.transform.FindChild ("Flame").gameObject.layer = LayerMask.NameToLayer (layer);
		card.transform.FindChild ("Glow").gameObject.layer = LayerMask.NameToLayer (layer);

		if (cardElement.Particles != null)
			cardElement.Particles.SetLayer (layer);
		if (cardElement.ShownParticles != null)
			cardElement.ShownParticles.SetLayer (layer);

		if (cardElement.RewersMask != null)
			cardElement.RewersMask.gameObject.layer = LayerMask.NameToLayer (layer);
		if (cardElement.AwersMask != null)
			cardElement.AwersMask.gameObject.layer = LayerMask.NameToLayer (layer);

		if (cardElement.CardCounter != null) {
			GameObjectHelper.SetLayerRecursively (cardElement.CardCounter, LayerMask.NameToLayer (layer));
		}

		cardElement.NewCardFrame.layer = LayerMask.NameToLayer (layer);
		cardElement.NewCardGlow.layer = LayerMask.NameToLayer (layer);
		cardElement.NewCardIcon.layer = LayerMask.NameToLayer (layer);
		cardElement.NewCardText.gameObject.layer = LayerMask.NameToLayer (layer);

		// Queue q gives render queue 3000 + 2*(card count - q). With 5 cards, queue 0 gets 3010
		// and queue 2 gets 3006, so nearer-centre cards draw later. The step of 2 leaves room for
		// the counter's +1. With -1 saved, the return leaves the render queue alone.
		if (queue != -1) {
			initCard3DQueue.SetValue(card, card.GetComponent<Renderer> ().material.renderQueue);
			ChangeQueue(cardElement, 3000 + 2 * (allCards.Count - queue), true);
		}
		else
			initCard3DQueue.SetValue(card, -1);
	}

	private void ReturnAllCardsToCamera2D() {
		for (int i = 0; i < table.ColumnsCount; ++i) {	
			ReturnCardToCamera2D(table.GetCellElement(i, 0) as OpenBoosterCardElement);
		}
	}

	/// <summary>
	/// Undoes MoveCardToCamera3D. A card with no saved state is left unchanged. Every part gets the
	/// layer saved from the back object, the masks are turned on, scale is restored, and the queue
	/// is restored unless -1 was saved. The entries are removed afterwards, so a second call does
	/// nothing.
	/// </summary>
	private void ReturnCardToCamera2D(OpenBoosterCardElement cardElement) {
		Card card = cardElement.AttachedCard;
		if (!initCard3DPosition.ContainsKey (card))
			return;

		card.transform.position = initCard3DPosition[card];
		card.BackObject.gameObject.layer = initCard3DLayer[card];
		card.gameObject.layer = initCard3DLayer[card];
		card.transform.FindChild ("Flame").gameObject.layer = initCard3DLayer[card];
		card.transform.FindChild ("Glow").gameObject.layer = initCard3DLayer[card];

		cardElement.NewCardFrame.layer = initCard3DLayer[card];
		cardElement.NewCardGlow.layer = initCard3DLayer[card];
		cardElement.NewCardIcon.layer = initCard3DLayer[card];
		cardElement.NewCardText.gameObject.layer = initCard3DLayer[card];

		if (cardElement.Particles != null)
			cardElement.Particles.SetLayer (initCard3DLayer[card]);

		if (cardElement.ShownParticles != null)
			cardElement.ShownParticles.SetLayer (initCard3DLayer[card]);

		if (cardElement.RewersMask != null) {
			cardElement.RewersMask.layer = initCard3DLayer[card];
			cardElement.RewersMask.GetComponent<Renderer>().enabled = true;
		}

		if (cardElement.AwersMask != null) {
			cardElement.AwersMask.layer = initCard3DLayer[card];
			cardElement.AwersMask.GetComponent<Renderer>().enabled = true;
		}

		if (cardElement.CardCounter != null) {
			GameObjectHelper.SetLayerRecursively (cardElement.CardCounter, initCard3DLayer[card]);
		}

		card.transform.localScale = initCard3DScale[card];

		if (initCard3DQueue[card] != -1) {
			ChangeQueue(cardElement, initCard3DQueue[card], false);
		}

		initCard3DPosition.Remove (card);
		initCard3DLayer.Remove (card);
		initCard3DScale.Remove (card);
		initCard3DQueue.Remove (card);
		CardManager.Instance.ResetBackMaterial(card);
	}

	/// <summary>
	/// Drops copies of the lifted card one after another onto targetPosition. There is one copy
	/// fewer than the card count; the real card is the last one dropped. Copy i starts at i*0.1 s
	/// and lands 0.22 s later with ease-in. Each landing destroys the card before it, so only the
	/// latest one stays, and the real card is never destroyed. With 5 cards the last drop lands at
	/// 0.62 s.
	/// </summary>
	private void DownCardsAtShuffle(Card centerCard, Vector3 targetPosition, ActionDelegate onFinish) {
		Lock animLock = new Lock();

		List<Card> allShuffleCards = new List<Card>();

		// Set on the real card's back before cloning, so every copy gets the same back render
		// queue.
		centerCard.BackObject.GetComponent<Renderer> ().material.renderQueue = 300 + 2 * allCards.Count;

		for (int i = 0; i < allCards.Count; ++i) {
			Card card = centerCard;

			if (i < allCards.Count - 1) {
				card = (GameObject.Instantiate(centerCard.gameObject, centerCard.transform.position, centerCard.transform.rotation) as GameObject).GetComponent<Card>();
			}

			allShuffleCards.Add(card);

			// Captured while the list still ends with this card, so each landing destroys the card
			// dropped just before it.
			Card previousCard = allShuffleCards.Count >= 2? allShuffleCards[allShuffleCards.Count - 2] : null;

			animLock.Block(card);

			Scheduler.Instance.AddTask(i * ShuffleDownIntervalBetweenCards, delegate {
				TransformManagerHelper.AnimateTransformTo(card.gameObject, targetPosition, Quaternion.identity, Vector3.one, ShuffleDownTime, true, false, false, false, delegate(float t) { return t*t; },
					delegate {
						if (previousCard != null)
							GameObject.Destroy(previousCard.gameObject);

						animLock.Release(card);

						CardManager.Instance.ResetBackMaterial(card);

						SoundManager.Instance.PlaySfx ("sfx_wykladanie_karty_ID9");
					});
			});
		}

		animLock.SetOnUnlock(delegate {
			if (onFinish != null)
				onFinish();
		});
	}

	/// <summary>
	/// Light value is stored in the face material's saturation factor minus 1. SetCardLightPercent
	/// writes 1+percent to the face and the back so the two stay in step, and it resets the face
	/// colour to white.
	/// </summary>
	private float GetCardLightPercent(Card card) {
		return card.GetComponent<Renderer> ().material.GetFloat ("_SaturationFactor") - 1f;
	}

	private void SetCardLightPercent(Card card, float percent) {
        ColorHelper.SetColor(card.gameObject, Color.white);
        card.GetComponent<Renderer> ().material.SetFloat ("_SaturationFactor", 1f + percent);
		card.BackObject.GetComponent<Renderer> ().material.SetFloat ("_SaturationFactor", 1f + percent);
	}

	/// <summary>
	/// Puts every part of the card element on one render queue. In the 3D view the counter gets
	/// queue+1 so it draws over the card. The new-card parts are set without null checks.
	/// </summary>
	private void ChangeQueue(OpenBoosterCardElement cardElement, int queue, bool to3D = false) {
		/*1) karta*/ cardElement.AttachedCard.GetComponent<Renderer> ().material.renderQueue = queue;/*2*/ cardElement.AttachedCard.BackObject.GetComponent<Renderer> ().material.renderQueue = queue;/*3*/ cardElement.Flame.GetComponent<Renderer> ().material.renderQueue = queue;/*4*/ cardElement.Glow.GetComponent<Renderer> ().material.renderQueue = queue;
        if (cardElement.CardCounter != null)/*5*/ GameObjectHelper.SetTheSameRenderQueue(queue + (to3D ? 1 : 0), cardElement.CardCounter);
		if (cardElement.RewersMask != null)/*6*/ cardElement.RewersMask.GetComponent<Renderer> ().material.renderQueue = queue;
		if (cardElement.AwersMask != null)/*7*/ cardElement.AwersMask.GetComponent<Renderer> ().material.renderQueue = queue;
		if (cardElement.ShownParticles != null)/*7*/ cardElement.ShownParticles.SetRenderQueue (queue);

        cardElement.NewCardFrame.GetComponent<Renderer>().material.renderQueue = queue;
        cardElement.NewCardGlow.GetComponent<Renderer>().material.renderQueue = queue;
        cardElement.NewCardIcon.GetComponent<Renderer>().material.renderQueue = queue;
        cardElement.NewCardText.GetComponent<Renderer>().material.renderQueue = queue;
    }
}
