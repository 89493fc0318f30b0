/*
 * A button drawn by a sprite from CollectionPath, tinted NormalColor or PressedColor by state,
 * with its text tinted only in alpha. Load destroys the object when NormalSpritePath is empty;
 * otherwise it creates the sprite, lets the base button load and applies NormalColor. Color loads
 * the button on first use, and since State sets Color, setting State before loading also loads it.
 */
using Alpha;
using UnityEngine;

[AddComponentMenu("K HUD/KSpriteButton")]
public class KSpriteButton : KButton
{
    #region Development Variables

    private const float COLOR_SHIFT = 0.1f;

    private Color _normalColor = Palette.Red;
    public Color NormalColor
    {
        get { return this._normalColor; }
        set
        {
            _normalColor = value;
            _pressedColor = null;
        }
    }

    private Color? _pressedColor = null;
    public Color PressedColor
    {
        // Same derivation as in KSimpleButton: each RGB channel plus 0.1 with alpha kept, cached
        // until NormalColor changes.
        get { return _pressedColor ?? (_pressedColor = new Color(_normalColor.r + COLOR_SHIFT, _normalColor.g + COLOR_SHIFT, _normalColor.b + COLOR_SHIFT, _normalColor.a)).Value; }
        set { _pressedColor = value; }
    }

    /// <summary>
    /// When true, entering Pressed also plays a 0.25 horizontal bounce.
    /// </summary>
    public bool IsPressBounce = true;

    public string NormalSpritePath = string.Empty;
    public string PressedSpritePath = string.Empty;
    public string DisabledSpritePath = string.Empty;
    public string CollectionPath = string.Empty;

    protected tk2dSpriteCollectionData _data;
    protected tk2dBaseSprite _sprite;

    #endregion

    #region Constructors

    public KSpriteButton() : base()
    {
        
    }

    #endregion

    #region Development Methods
    public override int SortingOrder
    {
        get
        {
            return base.SortingOrder;
        }
        set
        {
            base.SortingOrder = value;
            // Sprite and text are each optional here, so a value set before they exist is only
            // stored.
            if (_sprite != null)
                _sprite.SortingOrder = value;
            if (_textMesh!= null)
                _textMesh.SortingOrder = value;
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
            if (_sprite != null)
                _sprite.gameObject.layer = value;
            if (_textMesh != null)
                _textMesh.gameObject.layer = value;
        }
    }
    #endregion

    #region Button implementation

    public override KButtonState State
    {
        get
        {
            return _state;
        }
        set
        {
            _state = value;
            if (_state == KButtonState.Pressed)
            {
                // Goes through the Color setter, which may call Load.
                Color = PressedColor;
                if (IsPressBounce)
                Animations.XBounce(this, 0.25f);
            }
            else
            {
                Color = NormalColor;
            }          
        }
    }
    #endregion

    public override Vector3 Size
    {
        get
        {
            // Read from the sprite's bounds, so the sprite must exist.
            return _sprite.GetBounds().size;
        }
    }

    public override void Load()
    {
        if (NormalSpritePath == string.Empty) // check up if it has been unusual sprite button
        {
            // Returning before base.Load leaves _isLoaded false; Unity destroys the object later
            // in the frame, and any Color access meanwhile calls Load again.
            Destroy(this.gameObject);
            return;
        }

        LoadSprite();

        base.Load();
        // Applied after base.Load so the Color setter finds the control loaded and does not call
        // Load again.
        Color = NormalColor;
    }

    /// <summary>
    /// Virtual so subclasses can create another sprite type; the rest of the class reads the result
    /// from _sprite.
    /// </summary>
    protected virtual void LoadSprite()
    {
        _data = Resources.Load(CollectionPath, typeof(tk2dSpriteCollectionData)) as tk2dSpriteCollectionData;

        _sprite = gameObject.AddComponent<tk2dSprite>();
        _sprite.SetSprite(_data, NormalSpritePath);

        _sprite.SortingOrder = this.SortingOrder;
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
            // An unusual button destroyed by Load has no sprite to colour.
            if (_sprite == null)
                return;

            _sprite.color = value;

            if (_textMesh != null)
                _textMesh.color = new Color(_textMesh.color.r, _textMesh.color.g, _textMesh.color.b, value.a);
        }
    }
}
