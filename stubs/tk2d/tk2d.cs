// Stand-in for 2D Toolkit (tk2d): sprites by name from a collection, text meshes. Art is a blank placeholder; a
// sprite's mesh spans its dimensions times its scale so that its bounds can be measured.
using System.Collections.Generic;
using UnityEngine;

public class tk2dSpriteCollectionData : MonoBehaviour
{
    public List<string> spriteNames = new List<string>();

    /// <summary>The id of a sprite name; the placeholder collection takes in every name that it is asked for.</summary>
    public int GetSpriteIdByName(string name)
    {
        int id = spriteNames.IndexOf(name);
        if (id >= 0) return id;
        spriteNames.Add(name);
        return spriteNames.Count - 1;
    }
}

[RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
public class tk2dBaseSprite : MonoBehaviour
{
    [SerializeField] private tk2dSpriteCollectionData collection;
    [SerializeField] private Color _color = Color.white;
    [SerializeField] private Vector3 _scale = Vector3.one;
    [SerializeField] private int _spriteId;
    /// <summary>The sprite's size in world units at scale one (a setting of the stand-in, in views).</summary>
    public Vector2 dimensions = Vector2.one;
    /// <summary>Where the sprite's origin lies in its box, (0, 0) left bottom to (1, 1) right top, as the sprite's
    /// anchor in its collection (a setting of the stand-in, in views).</summary>
    public Vector2 anchor = new Vector2(0.5f, 0.5f);

    public tk2dSpriteCollectionData Collection
    {
        get
        {
            if (collection == null) collection = new GameObject("SpriteCollection", typeof(tk2dSpriteCollectionData)).GetComponent<tk2dSpriteCollectionData>();
            return collection;
        }
        set { collection = value; Build(); }
    }

    public Color color { get { return _color; } set { _color = value; } }
    public Vector3 scale { get { return _scale; } set { _scale = value; Build(); } }
    public int spriteId { get { return _spriteId; } set { _spriteId = value; Build(); } }

    public int GetSpriteIdByName(string name) { return Collection.GetSpriteIdByName(name); }
    public void SetSprite(string spriteName) { spriteId = GetSpriteIdByName(spriteName); }
    public void SetSprite(tk2dSpriteCollectionData newCollection, int newSpriteId) { collection = newCollection; spriteId = newSpriteId; }
    public void SetSprite(tk2dSpriteCollectionData newCollection, string spriteName) { collection = newCollection; SetSprite(spriteName); }

    protected virtual void Awake() { Build(); }
    /// <summary>A sprite of a view or a copy has its mesh from the start, as its serialized mesh in the engine.</summary>
    internal override void Deserialized() { Build(); }

    [System.NonSerialized] private Mesh mesh;

    /// <summary>Spans the sprite's own mesh over its dimensions times its scale, around its anchor.</summary>
    public void Build()
    {
        MeshFilter filter = GetComponent<MeshFilter>();
        if (filter == null) return;
        Vector3 size = new Vector3(dimensions.x * _scale.x, dimensions.y * _scale.y, 0f), min = -Vector3.Scale(size, anchor);
        if (mesh == null || filter.sharedMesh != mesh) filter.mesh = mesh = new Mesh();
        mesh.vertices = new[] { min, min + size };
        mesh.RecalculateBounds();
    }
}

public class tk2dSprite : tk2dBaseSprite { }

public class tk2dTextMesh : MonoBehaviour
{
    [SerializeField] private string _text = "";
    [SerializeField] private Color _color = Color.white;
    [SerializeField] private Vector3 _scale = Vector3.one;

    public string text { get { return _text; } set { _text = value; } }
    public Color color { get { return _color; } set { _color = value; } }
    public Vector3 scale { get { return _scale; } set { _scale = value; } }

    /// <summary>Applies the pending changes; the stand-in keeps them as they are set.</summary>
    public void Commit() { }
}
