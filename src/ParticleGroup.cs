using UnityEngine;

/// <summary>
/// The particle systems of one effect (its object and children), driven together: emission, size, speed, layer,
/// shader and render queue, and a fading end.
/// </summary>
public class ParticleGroup : MonoBehaviour
{
	/// <summary>The effect's particle systems, found on Awake.</summary>
	public ParticleSystem[] Particles;

	void Awake()
	{
		Particles = GetComponentsInChildren<ParticleSystem>(true);
	}

	public bool EnableEmission
	{
		set
		{
			foreach (ParticleSystem particles in Particles)
			{
				particles.enableEmission = value;
			}
		}
	}

	/// <summary>Removes the particles alive.</summary>
	public void Clear()
	{
		foreach (ParticleSystem particles in Particles)
		{
			particles.Clear();
		}
	}

	/// <summary>Stops emitting, plays speedUp times as fast, and destroys the effect after time seconds.</summary>
	public void Destroy(float time, float speedUp = 1f)
	{
		EnableEmission = false;
		SpeedUp(speedUp);
		Object.Destroy(gameObject, time);
	}

	public void SpeedUp(float factor)
	{
		foreach (ParticleSystem particles in Particles)
		{
			particles.playbackSpeed *= factor;
		}
	}

	/// <summary>Scales the particles' start size and start speed, so the whole effect looks scaled.</summary>
	public void ScaleParticles(float scale)
	{
		foreach (ParticleSystem particles in Particles)
		{
			particles.startSize *= scale;
			particles.startSpeed *= scale;
		}
	}

	public void ScaleStartParticleSize(float scale)
	{
		foreach (ParticleSystem particles in Particles)
		{
			particles.startSize *= scale;
		}
	}

	/// <summary>Puts the effect's object and all its children on the layer.</summary>
	public void SetLayer(int layer)
	{
		gameObject.SetLayerRecursively(layer);
	}

	public void SetLayer(string layerName)
	{
		SetLayer(LayerMask.NameToLayer(layerName));
	}

	/// <summary>Looks the shader of each particle system's material up again by its name.</summary>
	public void ReloadShaders()
	{
		foreach (ParticleSystem particles in Particles)
		{
			Material material = particles.GetComponent<Renderer>().material;
			material.shader = Shader.Find(material.shader.name);
		}
	}

	public void SetShader(Shader shader)
	{
		foreach (ParticleSystem particles in Particles)
		{
			particles.GetComponent<Renderer>().material.shader = shader;
		}
	}

	public void SetRenderQueue(int queue)
	{
		foreach (ParticleSystem particles in Particles)
		{
			particles.GetComponent<Renderer>().material.renderQueue = queue;
		}
	}
}
