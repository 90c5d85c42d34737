using UnityEngine;

/// <summary>
/// Sets a material's shader again by its name, so that the shader of the running platform is found, as is done with
/// art that an asset bundle brought.
/// </summary>
public static class ShaderReloading
{
	public static void ReloadShader(this Material material)
	{
		material.shader = Shader.Find(material.shader.name);
	}

	/// <summary>Reloads the shaders of the renderers of the object and of its children.</summary>
	public static void ReloadShadersOnGameObject(this GameObject gameObject)
	{
		foreach (Renderer renderer in gameObject.GetComponentsInChildren<Renderer>(true))
		{
			renderer.material.ReloadShader();
		}
	}
}
