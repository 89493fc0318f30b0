/*
 * A text control backed by a tk2dTextMesh. Text, colour, anchor, formatting and maximum width are
 * stored in fields and copied onto the mesh in Load; after that each setter forwards its value.
 * The mesh's character limit is kept equal to the text length wherever the stored text is set. The
 * wrap width is MaxWidth converted by PixelsPerMeter.
 */
using UnityEngine;


[AddComponentMenu("K HUD/KText")]
public class KText : KGUI
{
    [SerializeField]
    private Color _color = Color.white;

    [HideInInspector]
    public tk2dTextMesh TextMesh;

    /// <summary>
    /// Shown as "0" until text is set.
    /// </summary>
    private string _text = "0";
    private TextAnchor _anchorPoint = TextAnchor.MiddleCenter;
    public string FontPath;
    public bool StartFadingFromCurrentA;
    private bool _formatting;
    private float _maxWidth;

    public TextAnchor AnchorPoint
    {
        get { return this._anchorPoint; }
        set
        {
            _anchorPoint = value;
            if (TextMesh != null)
                TextMesh.anchor = value;
        }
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
                TextMesh.SortingOrder = value;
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
                TextMesh.gameObject.layer = value;
        }
    }

    public override void Load()
    {
        tk2dFontData data = Resources.Load(FontPath, typeof(tk2dFontData)) as tk2dFontData;

        TextMesh = gameObject.AddComponent<tk2dTextMesh>();
        TextMesh.font = data;
        TextMesh.text = Text;
        TextMesh.color = this._color;
        TextMesh.anchor = AnchorPoint;
        // maxChars caps how many characters the mesh renders, so it tracks the text length; null
        // text gives 0.
        TextMesh.maxChars = Text == null ? 0 : Text.Length;
        TextMesh.SortingOrder = this.SortingOrder;
        TextMesh.gameObject.layer = this.Layer;
        TextMesh.formatting = _formatting;
        // MaxWidth in scene units times PixelsPerMeter: a MaxWidth of 3 at 100 pixels per metre
        // wraps at 300, and the default 0 gives a wrap width of 0.
        TextMesh.wordWrapWidth = (int)(_maxWidth * Alpha.SceneController.Instance.PixelsPerMeter);

        // Commit rebuilds the mesh with all the values set above.
        TextMesh.Commit();

        base.Load();
    }

    /// <summary>
    /// Writes straight to the mesh without updating the stored text, so Text and Size keep the
    /// previous string, and it needs Load to have run. The alpha argument replaces the current
    /// alpha and keeps the RGB.
    /// </summary>
    public void SetText(string text, float alpha = 1f)
    {
        TextMesh.color = new Color(TextMesh.color.r, TextMesh.color.g, TextMesh.color.b, alpha);
        TextMesh.maxChars = text.Length;
        TextMesh.text = text;
    }

    public override Vector3 Size
    {
        get
        {
            // Measured for the stored Text, not for text set through SetText.
            return TextMesh.GetEstimatedMeshBoundsForString(this.Text).size;
        }
    }

    public override Color Color
    {
        get
        {
            return _color;
        }
        set
        {
            _color = value;
            if (TextMesh != null)
                this.TextMesh.color = value;
        }
    }

    public string Text
    {
        get
        {
            return _text;
        }
        set
        {
            _text = value;
            if (TextMesh != null)
            {
                TextMesh.text = value;
                TextMesh.maxChars = value == null ? 0 : value.Length;
            }
        }
    }

    public float MaxWidth
    {
        get { return _maxWidth; }
        set
        {
            _maxWidth = value;
            // Unity's bool conversion treats a missing or destroyed mesh as false.
            if(TextMesh)
            TextMesh.wordWrapWidth = (int) (value*Alpha.SceneController.Instance.PixelsPerMeter);
        }
    }

    public bool Formatting
    {
        get { return _formatting; }
        set
        {
            _formatting = value;
            if (TextMesh != null)
                TextMesh.formatting = value;
        }
    }
}
