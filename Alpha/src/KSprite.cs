/*
 * A control drawn by a tk2dSprite taken from the sprite collection at CollectionPath. Sorting
 * order, layer and colour set before loading are stored and copied onto the sprite in Load;
 * afterwards the setters forward them. The Sprite property loads the control on first access, so
 * Size and ReloadSprite also trigger a load. Changing SpritePath after loading reloads the
 * collection and swaps the sprite frame.
 */
using UnityEngine;

[AddComponentMenu("K HUD/KSprite")]
public class KSprite : KGUI
{
    private string _spritePath;
    public string SpritePath
    {
        get { return _spritePath; }
        set
        {
            _spritePath = value;

            // Checks _isLoaded first so that setting a path before loading does not trigger Load
            // through the Sprite getter.
            if (_isLoaded && Sprite != null)
            {
                tk2dSpriteCollectionData data = Resources.Load(CollectionPath, typeof(tk2dSpriteCollectionData)) as tk2dSpriteCollectionData;
                Sprite.SetSprite(data, _spritePath);                
            }
        }
    }
    public string CollectionPath;
    public bool MakeBoxCollider;
    public bool CalculateNormals;

    tk2dSprite _sprite;

    public KSprite() : base() { }

    #region  Developer

    public override int SortingOrder
    {
        get
        {
            return base.SortingOrder;
        }
        set
        {
            base.SortingOrder = value;
            if (_isLoaded)
                Sprite.SortingOrder = value;
        }
    }

    public override int Layer
    {
        get
        {
            return base.Layer;
        }
        set
        {
            base.Layer = value;
            if (_isLoaded)
                Sprite.gameObject.layer = value;
        }
    }

    #endregion

    /// <summary>
    /// Subclasses override this to return their own sprite, and the setters here reach the sprite
    /// only through it.
    /// </summary>
    public virtual tk2dBaseSprite Sprite
    {
        get
        {
            if (!_isLoaded)
                Load();

            return _sprite;
           
        }
    }

    /// <summary>
    /// Reloads the collection from Resources and reapplies SpritePath; if the control is not loaded
    /// yet, the Sprite getter loads it first.
    /// </summary>
    public void ReloadSprite()
    {
        tk2dSpriteCollectionData data = Resources.Load(CollectionPath, typeof(tk2dSpriteCollectionData)) as tk2dSpriteCollectionData;
        Sprite.SetSprite(data, this.SpritePath);
    }

    public override void Load()
    {
        tk2dSpriteCollectionData data = Resources.Load(CollectionPath, typeof(tk2dSpriteCollectionData)) as tk2dSpriteCollectionData;

        _sprite = gameObject.AddComponent<tk2dSprite>();
        _sprite.SetSprite(data, SpritePath);

        // Values stored before loading are copied onto the new sprite here.
        _sprite.SortingOrder = this.SortingOrder;
        _sprite.gameObject.layer = this.Layer;
        _sprite.color = Color;

        // Optional steps: recalculating the mesh normals and adding a 2D box collider.
        if (this.CalculateNormals)
        {
            this.gameObject.GetComponent<MeshFilter>().mesh.RecalculateNormals();
        }

        if (this.MakeBoxCollider)
            this.gameObject.AddComponent<BoxCollider2D>();

        // base.Load only sets the loaded flag, so it comes last.
        base.Load();
    }

    public override Vector3 Size
    {
        get
        {
            // The sprite's bounds, loading the control first if needed.
            return Sprite.GetBounds().size;
        }
    }

    public override Color Color
    {
        get
        {
            return base.Color;
        }
        set
        {
            base.Color = value;
            if (_isLoaded)
                Sprite.color = value;
        }
    }
}
