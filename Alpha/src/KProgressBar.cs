/*
 * A bar drawn by a clipped sprite whose clip width follows Value. Load creates the sprite from
 * CollectionPath and SpritePath, records its full clip rect as the reference size and applies the
 * current Value. Later Value changes redraw the bar only once it is loaded. Boost animates Value
 * toward start plus the given amount over about ten frames.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("K HUD/KProgressBar")]
public class KProgressBar : KGUI
{
    public string SpritePath;
    public string CollectionPath;

    tk2dClippedSprite _sprite;
    private float _value;
    /// <summary>
    /// The sprite's clip rect as it was at load time, whose width Value scales.
    /// </summary>
    private Rect _spriteSize;



    public KProgressBar() : base()
    {
    }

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
                _sprite.SortingOrder = value;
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
                _sprite.gameObject.layer = value;
        }
    }

   [HideInInspector]
    public float Value
    {
        get { return _value; }

        set
        {
            _value = value;

            if (_isLoaded)
                UpdateBar();
        }
    }

    /// <summary>
    /// The clip width is the loaded width times Value, keeping x, y and the full height: a Value of
    /// 0.25 clips the sprite to a quarter of that width.
    /// </summary>
    private void UpdateBar()
    {
        _sprite.ClipRect = new Rect(_sprite.ClipRect.x,_sprite.ClipRect.y, _spriteSize.width*Value, _spriteSize.height);     
    }

    public override void Load()
    {
        tk2dSpriteCollectionData data = Resources.Load(CollectionPath, typeof(tk2dSpriteCollectionData)) as tk2dSpriteCollectionData;

        _sprite = gameObject.AddComponent<tk2dClippedSprite>();
        _sprite.SetSprite(data, SpritePath);

        _sprite.SortingOrder = this.SortingOrder;

        // Captured before UpdateBar narrows the clip rect, so it holds the full width.
        _spriteSize = _sprite.ClipRect;

        // Called directly because _isLoaded is still false and the Value setter would skip it.
        UpdateBar();
        base.Load();
    }

    public void Boost(float boostValue)
    {
        StartCoroutine(SoftUpdate(boostValue));
    }

    /// <summary>
    /// Each frame sets Value, and through it the clip rect, to a point between the start value and
    /// start plus boostValue, with progress rising by 0.1 after each frame.
    /// </summary>
    IEnumerator SoftUpdate(float boostValue)
    {
        float start = Value;
        float end = start+boostValue;
        float progress = 0.0f;
        while (progress <=1.0f)
        {
            Value = Mathf.Lerp(start, end, progress);
            yield return null;
            progress += 0.1f;

        }
        // Ten float steps of 0.1 pass 1 before the last one, so the target is set here.
        Value = end;
    }

  public override Color Color
    {
        get
        {
           if (!_isLoaded)
               Load();
            return _sprite.color;
        }
        set
        {
            if (!_isLoaded)
                Load();

            _sprite.color = value;
        }
    }
}
