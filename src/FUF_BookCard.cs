/*
 * Lets a player pick up a pooled card and drag it toward the camera under the finger, with a
 * swinging tilt. CreateCard takes a card from CardManager and gives it a collider, a kinematic
 * rigidbody and particles. CheckEvent takes a press only while Idle and over that collider;
 * ProcessEvent then starts the drag, turns moves into a tilt force and ends the drag on release.
 * Update animates the card each frame, but only in MovingCard, and SendSpecialEvent reports pop,
 * move, push and cancel. OnDestroy strips the added components and returns the card to the pool,
 * unless ReleaseCard has cleared it.
 */
using UnityEngine;
using System;
using ST;

public class FUF_BookCard : MenuElement
{
	public enum State
	{
		Idle,
		MovingCard,
		ReturnToInitPosition,
		Finished
	}

	/// <summary>
	/// Codes passed to SendSpecialEvent: pop when a drag starts, moved on start and on every move,
	/// push on release, and cancel when the app pauses mid-drag.
	/// </summary>
	public const int SPECIAL_EVENT_CARD_POP = 0;
	public const int SPECIAL_EVENT_CARD_PUSH = 1;
	public const int SPECIAL_EVENT_CARD_MOVED = 2;
	public const int SPECIAL_EVENT_CARD_CANCEL = 3;

	public Card AttachedCard;
	public Camera Camera3D;
	public GameObject InitCardPosition;
	public ParticleGroup CardParticles;
	public Texture2D DissolveMap;

	private State state;

	private Collider cardCollider;
	private Rigidbody cardRigidbody;

	/// <summary>
	/// The target distance to the camera is the press distance divided by this, so the card looks
	/// about 1.33 times bigger; a distance of 10 units becomes about 7.52.
	/// </summary>
	private float enlargePercent = 1.33f;

	private float fullEnlargeTime = 0.14f;
	/// <summary>
	/// Overwritten on every press by StartMovingCard.
	/// </summary>
	private float targetDistanceCardToCamera = 8;
	private float timeSincePress;

	private Vector3 initLocalScale;
	private Vector3 localPressPosition;
	private Vector3 normalizedLocalPressPosition;
	private float enlargeTime;
	private float initDistanceCardToCamera;

	private Vector3 currentTouchPosition;

	/// <summary>
	/// Tilt of the card about its forward axis. angleForce collects one frame of horizontal drag
	/// and is cleared in UpdateAngle, and angle is clamped to plus or minus maxAngle.
	/// </summary>
	private float angle;
	private float angleForce;
	private float maxAngle = 0.25132743f;
	private float angleForceCoef = 40;
	private float angleDrag = 0.2f;
	
	public FUF_BookCard()
	{
	}

	public State CurrentState
	{
		get { return state; }
	}

	public void Update()
	{
		if (state == State.MovingCard)
		{
			timeSincePress += Time.deltaTime;
			enlargeTime += Time.deltaTime;
			UpdateAngle();
			UpdateCardPosition();
		}
	}

	public void OnDestroy()
	{	
		if (AttachedCard != null)
		{
			// Removes the collider and rigidbody that CreateCard added before the card goes back
			// to the pool.
			Destroy(AttachedCard.GetComponent<Collider>());
			Destroy(cardRigidbody);
			CardManager.Instance.PushCard(AttachedCard);
		}
	}
	
	public void OnApplicationPause(bool pause)
	{
		if (pause)
		{
			if (state == State.MovingCard)
			{
				ParticleManager.Instance.DetachParticles(AttachedCard.gameObject);
				SendSpecialEvent(SPECIAL_EVENT_CARD_CANCEL);
			}
		}
	}

	public override bool CheckEvent(MenuEvent e)
	{
		if (e.Type == MenuEventType.Press)
		{
			// A press is taken only when idle and over the card, while moves and releases are
			// always taken, so the drag can end wherever the finger goes.
			if (CurrentState == State.Idle && IsTouchOverCard(e.Position3D))
			{
				return true;
			}
		}
		
		if (e.Type == MenuEventType.Move)
		{
			return true;
		}

		if (e.Type == MenuEventType.Release)
		{
			return true;
		}
		
		return false;
	}

	public override void ProcessEvent (MenuEvent evt)
	{
		if (evt.Type == MenuEventType.Press)
		{
			StartMovingCard(evt);
		}
		else if (evt.Type == MenuEventType.Move)
		{
			ProcessMove(evt);
		}
		else if (evt.Type == MenuEventType.Release)
		{
			state = State.Idle;
			ParticleManager.Instance.DetachParticles(AttachedCard.gameObject);
			SendSpecialEvent(SPECIAL_EVENT_CARD_PUSH);
			// A press held for less than 0.2 seconds counts as a tap and shows a message.
			if (timeSincePress < 0.2f)
			{
				AlertMessage.Instance.Show(LanguageManager.Instance.Text[Sheet.TalkingHeads,150]);
			}
		}
	}

	public void CreateCard(CardData cardData)
	{
		// With InitCardPosition as parent, the zero local position set below is the slot that
		// ReturnCardToInitSlot animates back to.
		AttachedCard = CardManager.Instance.PopCard();
		AttachedCard.transform.parent = InitCardPosition.transform;
		AttachedCard.Initialize(cardData);
		AttachedCard.RequireFrontTexture = true;
		AttachedCard.gameObject.layer = LayerMask.NameToLayer("Game");
		AttachedCard.transform.localPosition = Vector3.zero;
		// The collider is what IsTouchOverCard raycasts against; the rigidbody is kinematic and
		// ignores gravity, so physics never moves the card.
		cardCollider = AttachedCard.gameObject.AddComponent<BoxCollider>();
		cardRigidbody = AttachedCard.gameObject.AddComponent<Rigidbody>();
		cardRigidbody.isKinematic = true;
		cardRigidbody.useGravity = false;
		CreateCardParticles();
		CardParticles.EnableEmission = false;
	}

	public void AnimateShowCard(float delay, ActionDelegate onFinish)
	{
		// The card stays hidden until the delay passes. Then a dissolve shader is swapped in, and
		// _SliceAmount runs from 1 to 0 over 2.5 seconds with t*t easing. The previous shader is
		// restored when the transform list finishes.
		AttachedCard.GetComponent<Renderer>().enabled = false;
		Scheduler.Instance.AddTask(delay, () =>
		{
			AttachedCard.GetComponent<Renderer>().enabled = true;
			// Kept so that the OnListFinished callback can restore it.
			Shader oldShader = AttachedCard.GetComponent<Renderer>().material.shader;
			AttachedCard.GetComponent<Renderer>().material.shader = Shader.Find("Custom Shaders/FusionDissolveBuring");
			AttachedCard.GetComponent<Renderer>().material.SetFloat("_SliceAmount", 1);
			AttachedCard.GetComponent<Renderer>().material.SetTexture("_SliceGuide", DissolveMap);
			AttachedCard.AdjustMask("_SliceGuide");
			LinearFloatTransformParam<FUF_BookCard> anim = new LinearFloatTransformParam<FUF_BookCard>(
				0, 2.5f, true, delegate(float t)
				{
					return t * t;
				},
				delegate(FUF_BookCard finalCard)
				{
					return AttachedCard.GetComponent<Renderer>().material.GetFloat("_SliceAmount");
				},
				delegate(FUF_BookCard finalCard, float v)
				{
					AttachedCard.GetComponent<Renderer>().material.SetFloat("_SliceAmount", v);
				});

			TransformManager.Instance.AddTransform(this.gameObject, delegate(int id, GameObject obj, ITransform transform, TransformEventType t)
			{
				if (t == TransformEventType.OnListFinished)
				{
					AttachedCard.GetComponent<Renderer>().material.shader = oldShader;
					if (onFinish != null)
					{
						onFinish();
					}
				}
			}, anim);

			CardParticles.EnableEmission = true;
		});
	}

	public void ReturnCardToInitSlot()
	{
		state = State.ReturnToInitPosition;
		CardParticles.EnableEmission = true;
		// initLocalScale is the scale recorded at the last press.
		TransformManagerHelper.AnimateTransformTo(AttachedCard.gameObject, Vector3.zero, Quaternion.identity, initLocalScale, 0.3f, true,
			true, true, true, delegate(float t)
			{
				// Ease-out curve: t = 0.5 gives 0.75, so the card covers most of the way early and
				// slows as it reaches the slot.
				return -t * t + 2 * t;
			},
			delegate()
			{
				state = State.Idle;
			});
	}

	public void ReleaseCard()
	{
		// Clearing the reference makes OnDestroy leave the card alone instead of returning it to
		// CardManager.
		AttachedCard = null;
		state = State.Finished;
	}

	private void CreateCardParticles()
	{
		CardParticles = Instantiate(ParticleManager.Instance.FUF_BookCardParticle).GetComponent<ParticleGroup>();
		CardParticles.transform.parent = this.transform;
		CardParticles.SetLayer("Game");
		CardParticles.SetShader(Shader.Find("Tequila/PixelPerfectVertexColorizeAdditive"));
		CardParticles.transform.localPosition = new Vector3(0, 0, 0.3f);
		CardParticles.transform.localScale = new Vector3(4, 4, 4);
	}

	private bool IsTouchOverCard(Vector3 screenPosition)
	{
		Ray mouseray = Camera3D.ScreenPointToRay(screenPosition);
		RaycastHit hit;
		// Tests only this card's collider, up to 100 units along the ray.
		return cardCollider.Raycast(mouseray, out hit, 100);
	}

	private void StartMovingCard(MenuEvent evt)
	{
		state = State.MovingCard;
		timeSincePress = 0;

		initLocalScale = AttachedCard.transform.localScale;
		initDistanceCardToCamera = (AttachedCard.transform.position - Camera3D.transform.position).magnitude;
		enlargeTime = 0;



		currentTouchPosition = evt.Position3D;

		angle = 0;

		// Intersects the touch ray with the card's plane and expresses the hit in the card's right
		// and up axes. Later frames use this to keep that grabbed point under the finger. Dividing
		// by Width and Height gives the pivot used for tilting.
		Plane3D CardPlane = Plane3D.FromNormalAndPoint(Vector3.Cross(AttachedCard.transform.right, AttachedCard.transform.up), AttachedCard.transform.position);
		Line3D pressLine = Line3D.FromRay(Camera3D.ScreenPointToRay(evt.Position3D));

		Vector3 pressPoint = Intersection3D.GetIntersectionPoints(CardPlane, pressLine)[0];
		localPressPosition = new Vector3(
			Vector3.Dot(pressPoint - AttachedCard.transform.position, AttachedCard.transform.right),
			Vector3.Dot(pressPoint - AttachedCard.transform.position, AttachedCard.transform.up), 0);


		normalizedLocalPressPosition = new Vector3(localPressPosition.x / AttachedCard.Width,
			localPressPosition.y / AttachedCard.Height, 0);

		targetDistanceCardToCamera = initDistanceCardToCamera / enlargePercent;

		ParticleManager.Instance.LightUpCard(AttachedCard);
		// Positions the card in the same frame as the press, before Update next runs.
		UpdateCardPosition();


		CardParticles.EnableEmission = false;

		SendSpecialEvent(SPECIAL_EVENT_CARD_POP);
		SendSpecialEvent(SPECIAL_EVENT_CARD_MOVED);
	}

	private void ProcessMove(MenuEvent evt)
	{
		currentTouchPosition = evt.Position3D;
		
		// Only mostly horizontal moves push the tilt; a DX of 10 adds -2 to angleForce.
		if (Mathf.Abs(evt.DX) > Mathf.Abs(evt.DY))
		{
			angleForce += -angleDrag * evt.DX;
		}
		
		SendSpecialEvent(SPECIAL_EVENT_CARD_MOVED);
	}

	private float EnlargeInterpolation(float t)
	{
		return Mathf.Sqrt(t);
	}

	private void UpdateAngle()
	{
		// The restoring force grows with the square of angle and acts against its sign; for
		// example, angle 0.1 gives -0.4. The force is integrated once, the angle is clamped, and
		// then the force is cleared, so each drag counts for one frame only.
		angleForce -= angleForceCoef * angle * angle * Mathf.Sign(angle);
		angle += angleForce * Time.deltaTime;
		angle = MathHelper.Bound(angle, -maxAngle, maxAngle);
		angleForce = 0;
	}

	private void UpdateCardPosition()
	{
		// Square-root easing: an enlargeTime of 0.035 out of 0.14 gives t = 0.25, which is already
		// 0.5 of the way to the target distance, so most of the approach happens early.
		float t = MathHelper.Bound(enlargeTime / fullEnlargeTime, 0f, 1);
		float currDistanceCardToCamera = Mathf.Lerp(initDistanceCardToCamera, targetDistanceCardToCamera, EnlargeInterpolation(t));
		Ray r = Camera3D.ScreenPointToRay(MathHelper.ToVector3((Vector2)currentTouchPosition));
		// Finds the point on the touch ray at the eased distance, then shifts by the grabbed
		// offset, so the pressed point follows the finger rather than the card origin.
		Vector3 newCardPosition = Camera3D.transform.position + currDistanceCardToCamera * r.direction;
		newCardPosition -= localPressPosition.x * AttachedCard.transform.right + localPressPosition.y * AttachedCard.transform.up;
		
		AttachedCard.transform.position = newCardPosition;
		AttachedCard.transform.localRotation = Quaternion.identity;
		
		// Rotation is reset each frame and the tilt is reapplied around the grabbed point, with
		// its sign flipped for presses whose normalized x is not above zero.
		if (normalizedLocalPressPosition.x > 0)
		{
			AttachedCard.transform.RotateAroundLocalPerservePoint(Vector3.forward, angle, normalizedLocalPressPosition);
		}
		else
		{
			AttachedCard.transform.RotateAroundLocalPerservePoint(Vector3.forward, -angle, normalizedLocalPressPosition);
		}
	}
}
