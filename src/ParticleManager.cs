using UnityEngine;

/// <summary>
/// The game's particle effects, prefabs of the "Particles" asset group (a ParticleGroup over particle systems), and
/// the ways to start them on an object and to let them die out.
/// </summary>
public class ParticleManager
{
	private const string Group = "Particles";

	private static ParticleManager instance;

	public static ParticleManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new ParticleManager();
			}
			return instance;
		}
	}

	public GameObject ActivationNormal { get { return Prefab("ActivationNormal"); } }
	public GameObject ActivationNormalColorTrail { get { return Prefab("ActivationNormalColorTrail"); } }
	public GameObject AvatarSword { get { return Prefab("AvatarSword"); } }
	public GameObject AvatarWin { get { return Prefab("AvatarWin"); } }
	public GameObject AvatarWinFront { get { return Prefab("AvatarWinFront"); } }
	public GameObject BigButtonGameplayActiveParticles { get { return Prefab("BigButtonGameplayActiveParticles"); } }
	public GameObject BigButtonGameplayFlipParticles { get { return Prefab("BigButtonGameplayFlipParticles"); } }
	public GameObject BigButtonGameplayHiperactiveParticles { get { return Prefab("BigButtonGameplayHiperactiveParticles"); } }
	public GameObject FUF_BookCardParticle { get { return Prefab("FUF_BookCardParticle"); } }
	public GameObject FUF_BookPutCard { get { return Prefab("FUF_BookPutCard"); } }
	public GameObject FUF_Leviatate { get { return Prefab("FUF_Leviatate"); } }
	public GameObject FusionFinalCard { get { return Prefab("FusionFinalCard"); } }
	public GameObject FusionProgressDot { get { return Prefab("FusionProgressDot"); } }
	public GameObject GoldDoublerActivate { get { return Prefab("GoldDoublerActivate"); } }
	public GameObject GoldDoublerCoin { get { return Prefab("GoldDoublerCoin"); } }
	public GameObject GoldDoublerHiperactiveEffect { get { return Prefab("GoldDoublerHiperactiveEffect"); } }
	public GameObject GoldDoublerTimeChange { get { return Prefab("GoldDoublerTimeChange"); } }
	public GameObject LotteryAppear { get { return Prefab("LotteryAppear"); } }
	public GameObject LotteryIdle { get { return Prefab("LotteryIdle"); } }

	/// <summary>A new instance of the effect.</summary>
	public GameObject GetParticles(GameObject prefab)
	{
		return Object.Instantiate<GameObject>(prefab);
	}

	public GameObject GetParticles(GameObject prefab, Vector3 position)
	{
		return Object.Instantiate<GameObject>(prefab, position, Quaternion.identity);
	}

	/// <summary>
	/// Starts the effect at localPosition under the target, as its child when attach is set (otherwise it stays at that
	/// place in the world). After emitTime seconds it stops emitting and dies out over dieTime seconds, dieSpeedUp
	/// times as fast.
	/// </summary>
	public GameObject RunParticlesOnGameObject(GameObject prefab, GameObject target, Vector3 localPosition, bool attach, float emitTime, float dieTime, float dieSpeedUp)
	{
		GameObject particles = GetParticles(prefab);
		particles.transform.parent = target.transform;
		particles.transform.localPosition = localPosition;
		if (!attach)
		{
			particles.transform.parent = null;
		}
		ParticleGroup group = particles.GetComponent<ParticleGroup>();
		group.EnableEmission = true;
		Scheduler.Instance.AddTask(emitTime, delegate
		{
			if (group != null)
			{
				group.Destroy(dieTime, dieSpeedUp);
			}
		});
		return particles;
	}

	/// <summary>The same, attached to the target at the centre of its bounds.</summary>
	public GameObject RunParticlesInCenter(GameObject prefab, GameObject target, float emitTime, float dieTime, float dieSpeedUp)
	{
		GameObject particles = RunParticlesOnGameObject(prefab, target, Vector3.zero, true, emitTime, dieTime, dieSpeedUp);
		particles.transform.position = PositionHelper.GetCenterFromBounds(target);
		return particles;
	}

	/// <summary>Lights the card up with the "LightUpCard" effect attached to it, until its particles are detached.</summary>
	public void LightUpCard(Card card)
	{
		GameObject particles = GetParticles(Prefab("LightUpCard"));
		particles.transform.parent = card.transform;
		particles.transform.position = PositionHelper.GetCenterFromBounds(card.gameObject);
		particles.GetComponent<ParticleGroup>().EnableEmission = true;
	}

	/// <summary>
	/// Frees the effects under the object where they stand, and lets them die out over dieTime seconds, dieSpeedUp times
	/// as fast.
	/// </summary>
	public void DetachParticles(GameObject obj, float dieTime = 1f, float dieSpeedUp = 1f)
	{
		foreach (ParticleGroup group in obj.GetComponentsInChildren<ParticleGroup>())
		{
			group.transform.parent = null;
			group.Destroy(dieTime, dieSpeedUp);
		}
	}

	private static GameObject Prefab(string name)
	{
		return DynamicAssetsManager.Instance.Assets[Group].Load<GameObject>(name);
	}
}
