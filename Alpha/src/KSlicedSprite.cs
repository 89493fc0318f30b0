/*
 * A KSprite variant drawn by a tk2dSlicedSprite that can be resized and given borders. Its Load
 * replaces the base one entirely, adding the sliced sprite and setting _isLoaded itself, so no
 * plain tk2dSprite is added. The inherited SortingOrder, Layer and Color setters reach it through
 * the overridden Sprite property.
 */
using UnityEngine;

public class KSlicedSprite : KSprite
{
    tk2dSlicedSprite _sprite;

    public KSlicedSprite() : base() { }

    public override tk2dBaseSprite Sprite
    {
        get
        {
            if (!_isLoaded)
                Load();
            return _sprite;
        }
    }

    public override Vector3 Size
    {
        get {
            // Size, SetSize and SetBorder use the sliced sprite directly, so they need Load to
            // have run.
            return _sprite.dimensions;
        }
    }

    public void SetSize(Vector2 size)
    {
        _sprite.dimensions = size;
    }

    public void SetBorder(float left, float bottom, float right, float top)
    {
        _sprite.SetBorder(left, bottom, right, top);
    }

    public override void Load()
    {
        tk2dSpriteCollectionData data = Resources.Load(CollectionPath, typeof(tk2dSpriteCollectionData)) as tk2dSpriteCollectionData;

        _sprite = gameObject.AddComponent<tk2dSlicedSprite>();
        _sprite.SetSprite(data, SpritePath);

        _sprite.SortingOrder = this.SortingOrder;
        _sprite.gameObject.layer = this.Layer;
        _sprite.color = Color;
        _sprite.anchor = tk2dBaseSprite.Anchor.MiddleCenter;

        if (this.CalculateNormals)
        {
            this.gameObject.GetComponent<MeshFilter>().mesh.RecalculateNormals();
        }

        if (this.MakeBoxCollider)
            this.gameObject.AddComponent<BoxCollider2D>();

        // Set here rather than through base.Load, which would add a second sprite component.
        _isLoaded = true;
    }
}
