/*
 * Builds a diagnostic snapshot of the loaded scene by querying every Renderer and Collider through
 * FindObjectsOfType. GetOptimizerData runs three independent scans: material and shader usage,
 * colliders that have no Rigidbody, and active renderers whose colour alpha is near zero. It packs
 * the results into nested data classes whose ToString methods render a text report. Two of those
 * classes can also act on what they captured: FixInvisibleObjects and FixCurrent. A separate
 * coroutine keeps collecting the paths of static colliders in a static dictionary, and later
 * GetStaticColliderData calls report them.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class TequilaOptimizer
{
	/// <summary>
	/// ToString reads all three fields without null checks, so it expects an instance filled by
	/// GetOptimizerData.
	/// </summary>
	public class TelralixOptimizerData
	{
		public MaterialData Materials;
		public StaticCollidersData StaticColliders;

		public List<Renderer> InvisibleObjectsWithEnabledRenderer;

		public override string ToString()
		{
			StringBuilder builder = new StringBuilder();
			builder.AppendLine("MATERIALS");
			builder.Append(Materials.ToString());
			builder.AppendLine("=================================================================");
			builder.AppendLine("STATIC COLLIDERS");
			builder.Append(StaticColliders.ToString());
			builder.AppendLine("=================================================================");
			builder.AppendLine("INVISIBLE OBJECTS WITH ENABLED RENDERER");
			for (int i = 0; i < InvisibleObjectsWithEnabledRenderer.Count; i++)
			{
				builder.AppendLine(GameObjectHelper.GetFullPathName(InvisibleObjectsWithEnabledRenderer[i].gameObject));
			}
			builder.AppendLine("=================================================================");

			return builder.ToString();
		}

		/// <summary>
		/// Acts only on the renderers captured when the scan ran, so anything that became invisible
		/// later needs a new GetOptimizerData call first.
		/// </summary>
		public void FixInvisibleObjects()
		{
			for (int i = 0; i < InvisibleObjectsWithEnabledRenderer.Count; i++)
			{
				InvisibleObjectsWithEnabledRenderer[i].enabled = false;
			}
		}
	}

	/// <summary>
	/// The instance is created on the first read and the same one is returned afterwards.
	/// </summary>
	public static TequilaRuntimeOptimizer Runtime
	{
		get
		{
			if (runtimeOptimizer == null)
			{
				runtimeOptimizer = new TequilaRuntimeOptimizer();
			}

			return runtimeOptimizer;
		}
	}

	/// <summary>
	/// GetMaterialOptimizerData fills every field. MaterialsToRenderer gets an entry for each
	/// material found, including materials that have no shader.
	/// </summary>
	public class MaterialData
	{
		public List<Renderer> AllRenderers;
		public Dictionary<Material, List<Renderer>> MaterialsToRenderer;
		public Dictionary<Shader, List<Material>> ShaderToMaterials;
		public List<Renderer> RenderersWithoutMaterials;
		public List<Material> MaterialWithoutShaders;

		public override string ToString()
		{
			StringBuilder builder = new StringBuilder();

			builder.Append("Renderers count: ");
			builder.Append(AllRenderers.Count);
			builder.AppendLine();
			builder.Append("Materials count: ");
			builder.Append(MaterialsToRenderer.Count);
			builder.AppendLine();
			builder.Append("Shaders count: ");
			builder.Append(ShaderToMaterials.Count);
			builder.AppendLine();
			builder.AppendLine();
			builder.AppendLine("============================");
			builder.AppendLine();

			// Each shader line sums renderers across its materials, so one shader with two
			// materials used by 3 and 4 renderers reports 7.
			foreach (KeyValuePair<Shader, List<Material>> kvp in ShaderToMaterials)
			{
				List<Material> materials = kvp.Value;
				int renderersCount = 0;

				for (int i = 0; i < materials.Count; i++)
				{
					// Every material in ShaderToMaterials was first added to MaterialsToRenderer,
					// so this lookup finds an entry.
					renderersCount += MaterialsToRenderer[materials[i]].Count;
				}

				builder.Append("SHADER: ");
				builder.Append(kvp.Key.name);
				builder.Append(", material: ");
				builder.Append(materials.Count);
				builder.Append(", renderers: ");
				builder.Append(renderersCount);
				builder.AppendLine();
				for (int i = 0; i < materials.Count; i++)
				{
					List<Renderer> renderers = MaterialsToRenderer[materials[i]];
					builder.Append("          MATERIAL ");
					builder.Append(materials[i].name);
					builder.Append(", renderers: ");
					builder.Append(renderers.Count);
					builder.AppendLine();
					for (int j = 0; j < renderers.Count; j++)
					{
						builder.Append("                    ");
						builder.Append("                    ");
						builder.AppendLine(GameObjectHelper.GetFullPathName(renderers[j].gameObject));
					}
				}
			}

			builder.AppendLine();
			builder.AppendLine("============================");
			builder.AppendLine();

			builder.Append("Renderers without material: ");
			builder.Append(RenderersWithoutMaterials.Count);
			builder.AppendLine();
			for (int i = 0; i < RenderersWithoutMaterials.Count; i++)
			{
				builder.Append("          ");
				builder.AppendLine(GameObjectHelper.GetFullPathName(RenderersWithoutMaterials[i].gameObject));
			}

			builder.Append("Materials without shaders: ");
			builder.Append(MaterialWithoutShaders.Count);
			builder.AppendLine();
			for (int i = 0; i < MaterialWithoutShaders.Count; i++)
			{
				// Materials without a shader are recorded in MaterialsToRenderer before the shader
				// check, so this lookup also finds them.
				List<Renderer> renderers = MaterialsToRenderer[MaterialWithoutShaders[i]];
				builder.Append("          ");
				builder.Append(MaterialWithoutShaders[i].name);
				builder.Append(", renderers: ");
				builder.Append(renderers.Count);
				builder.AppendLine();
				for (int j = 0; j < renderers.Count; j++)
				{
					builder.Append("          ");
					builder.Append("          ");
					builder.AppendLine(GameObjectHelper.GetFullPathName(renderers[j].gameObject));
				}
			}

			return builder.ToString();
		}
	}

	public class StaticCollidersData
	{
		/// <summary>
		/// CurrentStaticColliders holds live Collider references from one scan, while
		/// TracedStaticColliders holds only path strings, which remain readable after the objects
		/// are gone.
		/// </summary>
		public List<Collider> CurrentStaticColliders = new List<Collider>();
		public List<string> TracedStaticColliders = new List<string>();

		/// <summary>
		/// Adds a Rigidbody where one is missing and makes each Rigidbody kinematic. A later
		/// GetAllStaticColliders no longer lists these colliders. The profiler is optional, and a
		/// timer is opened and closed around the loop only when one is passed.
		/// </summary>
		public void FixCurrent(TelralixProfiler profiler = null)
		{
			int profileId = -1;
			if(profiler != null)
			{
				profileId = profiler.StartTimer("/optimize/fix static colliders");
			}

			for (int i = 0; i < CurrentStaticColliders.Count; i++)
			{
				Rigidbody rigidBody = CurrentStaticColliders[i].GetComponent<Rigidbody>();
				if (rigidBody == null)
				{
					rigidBody = CurrentStaticColliders[i].gameObject.AddComponent<Rigidbody>();
				}
				rigidBody.isKinematic = true;
			}

			if (profiler != null)
			{
				profiler.StopTimer(profileId);
			}
		}

		public override string ToString()
		{
			StringBuilder builder = new StringBuilder();

			builder.Append("Current static colliders: ");
			builder.Append(CurrentStaticColliders.Count);
			builder.AppendLine();
			for (int i = 0; i < CurrentStaticColliders.Count; i++)
			{
				builder.Append("          ");
				builder.AppendLine(GameObjectHelper.GetFullPathName(CurrentStaticColliders[i].gameObject));
			}

			builder.AppendLine();
			builder.AppendLine("============================");
			builder.AppendLine();

			builder.Append("Traced static colliders: ");
			builder.Append(TracedStaticColliders.Count);
			builder.AppendLine();
			for (int i = 0; i < TracedStaticColliders.Count; i++)
			{
				builder.Append("          ");
				builder.AppendLine(TracedStaticColliders[i]);
			}

			return builder.ToString();
		}
	}

	private static TequilaRuntimeOptimizer runtimeOptimizer;
	/// <summary>
	/// Only the keys are used. The dictionary is static, so paths keep accumulating across calls
	/// and across scene loads.
	/// </summary>
	private static Dictionary<string, bool> tracedStaticColliders = new Dictionary<string, bool>();

	public static TelralixOptimizerData GetOptimizerData()
    {
        return new TelralixOptimizerData() { Materials = GetMaterialOptimizerData(), StaticColliders = GetStaticColliderData(), InvisibleObjectsWithEnabledRenderer = GetInvisibleObjectsWithEnabledRenderer() };
    }

	public static MaterialData GetMaterialOptimizerData()
    {
        MaterialData materialData = new MaterialData();
        // The renderer count also sets the initial capacity of the material dictionary, since
        // there can be no more materials than renderers.
        materialData.AllRenderers = new List<Renderer>(GameObject.FindObjectsOfType<Renderer>());
        materialData.MaterialsToRenderer = new Dictionary<Material, List<Renderer>>(materialData.AllRenderers.Count);
        materialData.ShaderToMaterials = new Dictionary<Shader, List<Material>>(30);
        materialData.RenderersWithoutMaterials = new List<Renderer>(30);
        materialData.MaterialWithoutShaders = new List<Material>(30);


        for (int i = 0; i < materialData.AllRenderers.Count; i++)
        {
            // sharedMaterial covers only the first material slot, so renderers with several
            // materials are grouped by their first one.
            Material material = materialData.AllRenderers[i].sharedMaterial;
            if (material == null)
            {
                materialData.RenderersWithoutMaterials.Add(materialData.AllRenderers[i]);
                continue;
            }

            Shader shader = material.shader;

            // The list is changed in place, so when the key already exists the stored list already
            // holds the new renderer.
            List<Renderer> materialRenderers = materialData.MaterialsToRenderer.ContainsKey(material) ? materialData.MaterialsToRenderer[material] : new List<Renderer>();
            materialRenderers.Add(materialData.AllRenderers[i]);
            materialData.MaterialsToRenderer.SetValue(material, materialRenderers);

            if (shader == null)
            {
                materialData.MaterialWithoutShaders.Add(material);
                continue;
            }

            List<Material> shadersMatterial = materialData.ShaderToMaterials.ContainsKey(shader) ? materialData.ShaderToMaterials[shader] : new List<Material>();
            // Contains keeps each material once per shader: ten renderers sharing one material
            // give ten renderers under that material, but one material under its shader.
            if (!shadersMatterial.Contains(material))
            {
                shadersMatterial.Add(material);
                materialData.ShaderToMaterials.SetValue(shader, shadersMatterial);
            }
        }

        return materialData;
    }

	public static StaticCollidersData GetStaticColliderData()
    {
        // The traced keys are copied into a new list, so later tracing does not change this
        // result.
        return new StaticCollidersData() { CurrentStaticColliders = GetAllStaticColliders(), TracedStaticColliders = new List<string>(tracedStaticColliders.Keys) };
    }
	
	public static void TraceStaticColliders()
    {
        // The coroutine loops forever, so tracing continues for as long as the coroutine host
        // keeps running it.
        CoroutineHelper.StartCoroutine(DoTraceStaticColliders());
    }

    /// <summary>
    /// Search for objects with renderer that are enabled but with null alpha.
    /// </summary>
    public static List<Renderer> GetInvisibleObjectsWithEnabledRenderer()
    {
        List<Renderer> invisibleObjects = new List<Renderer>();
        Renderer[] renderers = GameObject.FindObjectsOfType<Renderer>();

        for (int i = 0; i < renderers.Length; i++)
        {
            ColorHelper.GetColorDelegate getCol;
            ColorHelper.SetColorDelegate setCol;
            ColorHelper.RetrieveGetAndSetDelegates(renderers[i].gameObject, out getCol, out setCol);

            // Disabled renderers, inactive objects and objects for which ColorHelper returns no
            // getter are skipped.
            if (renderers[i].enabled && renderers[i].gameObject.activeInHierarchy && getCol != null)
            {
                // The threshold 1/256 is 0.00390625, so alpha 0 is counted but 1/255 (about
                // 0.0039216) is not.
                if (getCol() .a < 1 / 256f)
                {
                    invisibleObjects.Add(renderers[i]);
                }
            }
        }

        return invisibleObjects;
    }

    private static List<Collider> GetAllStaticColliders()
    {
        List<Collider> staticColliders = new List<Collider>(30);
        Collider[] allColliders = GameObject.FindObjectsOfType<Collider>();

        for (int i = 0; i < allColliders.Length; i++)
        {
            // GetComponent checks only the collider's own GameObject, so a collider whose
            // Rigidbody sits on a parent is still counted as static.
            if (allColliders[i].GetComponent<Rigidbody>() == null)
            {
                staticColliders.Add(allColliders[i]);
            }
        }

        return staticColliders;
    }

    private static System.Collections.IEnumerator DoTraceStaticColliders()
    {
        while (true)
        {
            List<Collider> allStaticColliders = GetAllStaticColliders();
            for (int i = 0; i < allStaticColliders.Count; i++)
            {
                // Colliders are keyed by hierarchy path, so two objects with the same path are
                // recorded once.
                string path = GameObjectHelper.GetFullPathName(allStaticColliders[i].gameObject);
                if (!tracedStaticColliders.ContainsKey(path))
                {
                    tracedStaticColliders.Add(path, true);
                }
            }

            // Yielding here waits one frame, so the scan repeats every frame and picks up
            // colliders created at any point.
            yield return 0;
        }
    }
}
