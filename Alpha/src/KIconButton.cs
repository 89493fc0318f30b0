/*
 * A simple button with a KSprite icon that Load creates as a child from CollectionPath and
 * IconName. Sorting order, layer and colour set on the button are copied to the icon once it
 * exists.
 */
using UnityEngine;

public class KIconButton : KSimpleButton
{
    public string CollectionPath;
    public string IconName;
    public KSprite Icon;

    public KIconButton()
        : base()
    {
    }

    [System.Obsolete("Hide text 'case you don't need it if you use this button")]
    public string FontPath
    {
        get { return string.Empty; }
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
            if (Icon != null)
                Icon.SortingOrder = value;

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
            if (Icon != null)
                Icon.Layer = value;

        }
    }

    public override void Load()
    {

        base.Load();

        // The icon is loaded directly here, so its own Start finds it loaded. It takes the
        // button's current sorting order and layer and sits 0.1 lower on local z than the button.
        Icon = new GameObject("Icon").AddComponent<KSprite>();
        Icon.transform.parent = this.transform;
        Icon.CollectionPath = CollectionPath;
        Icon.SpritePath = IconName;
        Icon.transform.localPosition = new Vector3(0, 0, -0.1f);
        Icon.SortingOrder = this.SortingOrder;
        Icon.Layer = this.Layer;

        Icon.Load();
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
            // Icon is used without a null check, so this setter needs Load to have run first.
            Icon.Color = value;
        }
    }
}
