/*
 * Formatted text label drawn over a solid rectangle. Load wraps the text at 85% of the tile width,
 * then builds the back at full width and at least MinHeight; Size reports the back, so it is only
 * usable after Load.
 */
using UnityEngine;

public class TextTile : KText {
    public Color BackColor   = Color.white;
    public float Width       = Help.TargetScreenSize.x * 0.9f;
    public float MinHeight   = 100.0f;

    private RectMesh _back;
    
    public override void Load() {
        MaxWidth    = Width * 0.85f;
        Formatting  = true;
        
        base.Load();
        
        Vector3 textSize = base.Size;
        
        _back = new GameObject("Back").AddComponent<RectMesh>();
        _back.transform.parent = transform;
        _back.transform.localPosition = new Vector3(0.0f, 0.0f, 0.1f);
        // The height is the text height plus 40, but never below MinHeight. For example, 80 tall
        // text gives 120, and 30 tall text gives max(100, 70) = 100.
        _back.Build(new Vector3(Width, Mathf.Max(MinHeight, textSize.y + 40.0f), 0.0f), BackColor);
    }
    
    public override Vector3 Size {
        get {
            return _back.Size;
        }
    }
}
