using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lets renderers share one material. For each named scope, the first material seen for a shader is
/// kept, and later objects with a matching material are switched over to it.
/// </summary>
public class TequilaRuntimeOptimizer
{
    public delegate bool MatchMaterialDelegate(GameObject gameObject, Material material, Hashtable parameters);
    public delegate void GenerateCachedMaterialParameters(GameObject gameObject, Material material, Hashtable hashtable);
    public delegate bool ShouldBeCachedDelegate(GameObject gameObject);

    class CacheMaterialScope
    {
        public string scope;
        public MatchMaterialDelegate matchMaterial;
        public ShouldBeCachedDelegate shouldBeCached;
        public GenerateCachedMaterialParameters generateParameters;

        /// <summary>
        /// CachedMaterials and CachedMaterialsParameters are parallel lists: entry i of one belongs
        /// to entry i of the other, so they must always grow together.
        /// </summary>
        public List<Material> CachedMaterials = new List<Material>();
        public List<Hashtable> CachedMaterialsParameters = new List<Hashtable>();
    }

    /// <summary>
    /// On by default. When off, CacheMaterial returns at once, but scopes and their caches are
    /// kept.
    /// </summary>
    private bool cachedMaterialsEnabled = true;
    private Dictionary<string, CacheMaterialScope> cachedMaterialsScopes = new Dictionary<string, CacheMaterialScope>();

    public bool CachedMaterialsEnabled
    {
        get
        {
            return cachedMaterialsEnabled;
        }
        set
        {
            cachedMaterialsEnabled = value;
        }
    }

    public void AddMaterialCacheScope(string scope, MatchMaterialDelegate matchMaterial, ShouldBeCachedDelegate shouldBeCached, GenerateCachedMaterialParameters generateParameters)
    {
        // Adding a scope under an existing name replaces it and drops every material it had
        // cached.
        if (cachedMaterialsScopes.ContainsKey(scope))
        {
            cachedMaterialsScopes.Remove(scope);
        }
        
        CacheMaterialScope materialScope = new CacheMaterialScope();

        materialScope.scope = scope;
        materialScope.matchMaterial = matchMaterial;
        materialScope.shouldBeCached = shouldBeCached;
        materialScope.generateParameters = generateParameters;

        cachedMaterialsScopes.Add(materialScope.scope, materialScope);
    }
    public void RemoveMaterialCacheScope(string scope, bool gc = false)
    {
        if (cachedMaterialsScopes.ContainsKey(scope))
        {
            cachedMaterialsScopes.Remove(scope);
            // Collects only when asked and only if the scope existed; an unknown scope is ignored.
            if (gc) GC.Collect();
        }
    }

    public void CacheMaterial(string scope, GameObject gameObject)
    {
        // check to see whether we should follow through
        // also check that the given scope is defined
        if (cachedMaterialsEnabled == false || cachedMaterialsScopes.ContainsKey(scope) == false) return;

        // get access to the renderer component
        Renderer renderer = gameObject.GetComponent<Renderer>();
        // Objects without a renderer, material or shader are skipped, so the shader comparison
        // below never sees null.
        if (renderer == null || renderer.sharedMaterial == null || renderer.sharedMaterial.shader == null) return;

        // get the actual scope
        CacheMaterialScope materialScope = cachedMaterialsScopes[scope];

        // check whether the current material didn't get already cached
        if (materialScope.CachedMaterials.Contains(renderer.sharedMaterial)) return;

        // if we are using 'shouldBeCached' callback, then exit if method returns false
        if (materialScope.shouldBeCached != null && materialScope.shouldBeCached(gameObject) == false) return;

        // With no matchMaterial, any cached material with the same shader matches. Otherwise the
        // first one the callback accepts wins.
        Material cachedMaterial = null;

        // try to find a match
        for (int i = 0; i < materialScope.CachedMaterials.Count; i++)
        {
            // if shader doesn't match, skip this material
            if (renderer.sharedMaterial.shader != materialScope.CachedMaterials[i].shader) continue;

            // validate materials via passed method
            if (materialScope.matchMaterial == null || materialScope.matchMaterial(gameObject, materialScope.CachedMaterials[i], materialScope.CachedMaterialsParameters[i]) == true)
            {
                cachedMaterial = materialScope.CachedMaterials[i];
                break;
            }
        }

        // if we found nothing, then add current game object's material to the scope
        if (cachedMaterial == null)
        {
            // No match, so this object's material becomes a new cache entry and the object keeps
            // it unchanged.
            Material currentMaterial = gameObject.GetComponent<Renderer>().sharedMaterial;
            Hashtable materialParameters = new Hashtable();

            // generate additional parameters
            if (materialScope.generateParameters != null)
            {
                materialScope.generateParameters(gameObject, currentMaterial, materialParameters);
            }

            materialScope.CachedMaterials.Add(currentMaterial);
            materialScope.CachedMaterialsParameters.Add(materialParameters);
        }
        // if material was found, use that one
        else
        {
            // The renderer now uses the shared cached instance instead of its own material.
            renderer.sharedMaterial = cachedMaterial;
        }
    }
}
