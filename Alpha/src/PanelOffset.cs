/*
 * A spacer with no width whose height can be set through Size.
 */
using System;
using UnityEngine;

[Serializable]
public class PanelOffset : KGUI {
    public int Height = 0;

    public override Vector3 Size {
        // Only y is kept, truncated to an int.
        set { Height = (int) value.y; }
        get { return new Vector3(0, Height); }
    }
}
