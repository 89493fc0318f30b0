/*
 * Numeric counter in a large font with a small title directly above it. Load forces the font,
 * colour and money format, then builds the title and loads both. SortingOrder and Layer reach the
 * title once it exists, and the Color setter changes only alpha on both parts. The size helpers
 * estimate from the strings rather than the drawn meshes.
 */
using System;
using UnityEngine;

public class TitledCounter : KCounterText {
    private KText _title;
    
    public string TitleText;
    public Color TextColor  = Color.black;
    public Color TitleColor = Color.black;
   
    /// <summary>
    /// The title exists only after Load, so the base value is always set but is forwarded to the
    /// title only once loaded.
    /// </summary>
    public override int SortingOrder {
        get { return base.SortingOrder; }
        set { 
            base.SortingOrder = value;
            if (_isLoaded)
                _title.SortingOrder = value;
        }
    }
    
    public override int Layer {
        get { return base.Layer; }
        set { 
            base.Layer = value;
            if (_isLoaded)
                _title.Layer = value;
        }
    }
    
    public override void Load() {
        AnchorPoint = TextAnchor.UpperLeft;
        FontPath    = "Fonts/Rodchenko/Rodchenko58-regulardata";
        base.Color  = TextColor;
        SetFormat("N0", Help.MoneyFormat);
		// Number is assigned to itself after SetFormat, so its setter runs again with the new
		// format.
		Number 		= Number;
        
        _title = new GameObject("Title").AddComponent<KText>();
        _title.transform.parent = transform;
        _title.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
        // Both share the origin: the number hangs down from it (UpperLeft) and the title sits on
        // it (LowerLeft), stacking the title above the number.
        _title.AnchorPoint     = TextAnchor.LowerLeft;
        _title.FontPath        = "Fonts/Rodchenko/Rodchenko22-regulardata";
        _title.Color           = TitleColor;
        _title.Text            = TitleText;
        
        base.Load();
        _title.Load();
    }
    
    /// <summary>
    /// Width is the wider of the two; height is their sum.
    /// </summary>
    public override Vector3 Size {
        get {
            Vector3 innerSize = TextMesh.GetEstimatedMeshBoundsForString(GetText()).size;
            Vector3 titleSize  = _title.TextMesh.GetEstimatedMeshBoundsForString(_title.Text).size;
            return new Vector3(Math.Max(innerSize.x, titleSize.x), innerSize.y + titleSize.y, 0.0f);
        }
    }
    
    public Vector3 InnerSize {
        get {
            return TextMesh.GetEstimatedMeshBoundsForString(GetText()).size;
        }
    }
    
    public float GetTitleHeight() {
        return _title.TextMesh.GetEstimatedMeshBoundsForString(_title.Text).size.y;
    }

    public float GetTextHeight() {
        return TextMesh.GetEstimatedMeshBoundsForString(GetText()).size.y;
    }
    
    /// <summary>
    /// Half the height difference. For a number 58 tall and a title 22 tall, this gives 18.
    /// </summary>
    public float GetCenterOffset() {
        Vector3 innerSize = TextMesh.GetEstimatedMeshBoundsForString(GetText()).size;
        Vector3 titleSize  = _title.TextMesh.GetEstimatedMeshBoundsForString(_title.Text).size;
        return (innerSize.y - titleSize.y) * 0.5f;
    }
    
    public override Color Color {
        get {
            return base.Color;
        }
        // Only the incoming alpha is used; the RGB set from TextColor and TitleColor stays. The
        // setter touches the title, so it needs Load first.
        set {
            base.Color = new Color(base.Color.r, base.Color.g, base.Color.b, value.a);
            _title.Color     = new Color(_title.Color.r,     _title.Color.g,     _title.Color.b,     value.a);
        }
    }
}
