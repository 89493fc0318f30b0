/*
 * Stacks child controls vertically, centred on x. AddChild reparents a control at the panel origin
 * and copies the panel's sorting order and layer onto it. Sort then lays the children out, and
 * Size reports the widest child and the summed heights plus spacing and margins. Sort expects the
 * children to be at the origin where AddChild leaves them, because the two-child case moves them
 * relative to their current place.
 */
using UnityEngine;
using System.Collections.Generic;

public class StackPanel : KGUI {

    /// <summary>
    /// Vertical gap in units between neighbouring children.
    /// </summary>
    public int Offset = 20;
    public float ZOffset;
    public int VerticalMargin;
    
    private List<KGUI> _children;
    
    private void Awake() {
        _children = new List<KGUI>();
    }

    public int ChildCount {
        get { return _children.Count; }
    }
    
    public void AddChild(KGUI control) {
        _children.Add(control);
        
        control.transform.parent = transform;
        control.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
        control.SortingOrder = SortingOrder;
        control.Layer = gameObject.layer;
    }

    public KGUI GetChild(int i) {
        return i < _children.Count ? _children[i] : null;
    }
    
    /// <summary>
    /// Only forgets the children; they stay parented to the panel and keep their positions.
    /// </summary>
    public void Clear() {
        _children.Clear();
    }
    
    public void Sort() {
        if (_children.Count <= 1)
			return;
        // With two children the pair is centred on the origin: each moves by half of the other's
        // height plus half the Offset. For heights 40 and 60 with Offset 20, the first moves up 40
        // and the second down 30, leaving their edges 20 apart.
        if (_children.Count == 2) {
            _children[0].transform.Translate( 0.0f, (_children[1].Size.y + Offset) * 0.5f, 0.0f);
            _children[1].transform.Translate( 0.0f, (_children[0].Size.y + Offset) * -0.5f, ZOffset);
		} else {
            // With three or more, the first child's top edge lands VerticalMargin below the
            // panel's top from Size. Each following child sits Offset below the previous one, and
            // its z grows by ZOffset per index.
            _children[0].transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
            _children[0].transform.Translate( 0.0f, (Size.y - _children[0].Size.y) * 0.5f - VerticalMargin, 0.0f);
            for (int i = 1; i < _children.Count; i++) {
                _children[i].transform.localPosition = new Vector3(0.0f, _children[i - 1].transform.localPosition.y - (_children[i - 1].Size.y + _children[i].Size.y) * 0.5f - Offset, ZOffset * i);
            }
		}
    }
    
    /// <summary>
    /// Moves the panel left by half its width, so its left edge lands where its centre was.
    /// </summary>
    public void SetLeftSideAnchor() {
        transform.Translate(Size.x * -0.5f, 0.0f, 0.0f);
    }
    
    /// <summary>
    /// For example, heights 40, 60 and 50 with Offset 20 and VerticalMargin 10 give 150 + 2×20 +
    /// 2×10 = 210.
    /// </summary>
    public override Vector3 Size {
        get {
			if (_children.Count == 0)
				return new Vector3(0.0f, 0.0f, 0.0f);
			
            float maxWidth = -1.0f;
            float totalHeight = 0.0f;
            for (int i = 0; i < _children.Count; i++) {
                if (i == 0) {
                    maxWidth = _children[i].Size.x;
                } else {
                    maxWidth = Mathf.Max( _children[i].Size.x, maxWidth);
                    totalHeight += Offset;
                }
                totalHeight += _children[i].Size.y;
            }
			
            if (maxWidth == -1.0f)
                maxWidth = _children[0].Size.x;
            return new Vector3(maxWidth, totalHeight + VerticalMargin * 2, 0.0f);
        }
    }
}
