/*
 * A button drawn as a coloured RectMesh with optional text. The mesh shows NormalColor in the
 * Normal state and PressedColor when pressed; PressedColor is derived from NormalColor unless set
 * explicitly. Load builds the mesh first, lets the base button load, sets up word wrap when a font
 * is given and then re-applies the sorting order to the mesh that now exists. Size keeps the mesh,
 * the text wrap width and a box collider in step.
 */
using Alpha;
using UnityEngine;

[AddComponentMenu("K HUD/KSimpleButton")]
public class KSimpleButton : KButton
{
    #region Development Variables

    private Color _normalColor = Palette.Red;
    public Color NormalColor
    {
        get { return this._normalColor; }
        set
        {
            _normalColor = value;
            // Clearing the cache makes PressedColor derive again from the new normal colour,
            // dropping any explicitly set pressed colour.
            _pressedColor = null;
        }
    }

    private Color? _pressedColor = null;
    public Color PressedColor
    {
        // Derived once and cached: each RGB channel rises by COLOR_SHIFT and alpha is kept, so a
        // normal colour of (0.5, 0.2, 0.2, 1) gives (0.6, 0.3, 0.3, 1).
        get { return _pressedColor ?? (_pressedColor = new Color(_normalColor.r + COLOR_SHIFT, _normalColor.g + COLOR_SHIFT, _normalColor.b + COLOR_SHIFT, _normalColor.a)).Value; }
        set { _pressedColor = value; }
    }

    protected RectMesh _mesh;
    public static readonly Vector2 DEFAULT_SIZE = new Vector2(235f, 75f);
    private const float COLOR_SHIFT = 0.1f;

    #endregion

    #region Constructors
    public KSimpleButton() : base()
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
            // Before loading the order is only stored; Load pushes it to the renderer.
            if (_isLoaded)
                _mesh.renderer.sortingOrder =  value;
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
            {
                _mesh.gameObject.layer = value;
                // Once loaded, the text mesh is used here without a null check.
                _textMesh.gameObject.layer = value;
            }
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
                // Before LoadMesh there is no mesh to colour, and LoadMesh then builds it in
                // NormalColor whatever the state.
                if (_mesh != null)
                    _mesh.Color = PressedColor;
            }
            else
            {
                if (_mesh != null)
                    _mesh.Color = NormalColor;
            }
        }
    }
    #endregion

    /// <summary>
    /// Full screen width and 190 high until Size is set.
    /// </summary>
    private Vector3 _size = new Vector3(Help.ScreenSize.x, 190.0f, 0f); // default size

    public override Vector3 Size
    {
        get
        {
            return _size;
        }
        set
        {
            _size = value;
            if (_textMesh != null)
            {
                // Text wraps at 90% of the width, so a width of 1000 wraps at 900.
                _textMesh.wordWrapWidth = (int) (_size.x*0.9f);
            }

            if (_mesh!=null)
                _mesh.Size = _size;

            // A present 2D collider is taken to be a box and matched to the new width and height.
            if (collider2D != null)
                ((BoxCollider2D) collider2D).size = new Vector2(_size.x, _size.y);
        }
    }

    public override void Load()
    {
        LoadMesh();

        base.Load();

        if (FontPath != string.Empty)
        {
            _textMesh.formatting = true;
            _textMesh.wordWrapWidth = (int)(_size.x * 0.9f);
        }       

        // Runs the setter again now that _isLoaded is true, so the stored order reaches the mesh
        // renderer.
        SortingOrder = SortingOrder;

    }

    protected virtual void LoadMesh()
    {
        _mesh = gameObject.AddComponent<RectMesh>();
        // Built at the current Size and NormalColor.
        _mesh.Build(this.Size, this.NormalColor);
    }

    public override Color Color
    {
        get
        {
            if (!_isLoaded)
                Load();
            return _mesh.Color;
        }
        set
        {
            if (!_isLoaded)
                Load();
            _mesh.Color = value;

            if (_textMesh != null)
                _textMesh.color = new Color(_textMesh.color.r, _textMesh.color.g, _textMesh.color.b, value.a);
        }
    }
}
