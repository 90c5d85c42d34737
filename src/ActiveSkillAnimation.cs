using UnityEngine;

/// <summary>The particles that play around a skill while it is active.</summary>
public class ActiveSkillAnimation : MonoBehaviour
{
	/// <summary>Stops the particles from emitting new ones; the ones alive play out.</summary>
	public void StopEmission()
	{
		foreach (ParticleSystem particles in GetComponentsInChildren<ParticleSystem>())
			particles.enableEmission = false;
	}
}
