/*
 * Shows a black, wrapped header text with a consul icon 85 units above it. Both fade in when
 * loaded and fade out on AnimateOut.
 */
using UnityEngine;

public class ConsulHeader : KText {

    private KSprite _icon = null;

    public override void Load() {
        AnchorPoint = TextAnchor.UpperCenter;
        FontPath = "Fonts/Myrad/Myrad36data";
        Formatting = true;
        MaxWidth = Help.ScreenSize.x * 0.9F;
        base.Color = Color.black;

        _icon = new GameObject("ConsulIcon").AddComponent<KSprite>();
        _icon.transform.parent = gameObject.transform;
        _icon.CollectionPath = "Atlases/Gameplay/Gameplay";
        _icon.SpritePath = "Consul";
        _icon.transform.localPosition = new Vector3(0, 85, 0);

        base.Load();
        AnimateIn();
    }

    public override Color Color {
        get {
            return base.Color;
        }
        set {
            // The text keeps its black RGB and takes only the alpha, while the icon takes the full
            // color. Fading with white therefore leaves the icon untinted.
            base.Color = new Color(base.Color.r, base.Color.g, base.Color.b, value.a);
            _icon.Color = value;
        }
    }

    private void AnimateIn() {
        Color = new Color(1, 1, 1, 0);
        RunAction(new Alpha.ActionColorTo(new Color(1, 1, 1, 1), 0.5F));
    }
    public void AnimateOut() {
        RunAction(new Alpha.ActionColorTo(new Color(1, 1, 1, 0), 0.3F));
    }

}
