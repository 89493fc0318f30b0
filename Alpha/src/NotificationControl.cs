/*
 * Shows a full-width banner with a social-network icon and a wrapped message, plus an optional
 * error badge. Show is the entry point: it creates the object and calls the three-argument Load.
 * The parameterless Load throws, so the banner is always built through that path. Every part uses
 * layer 9 and sorting order 10. The background is the parent of the icon and the text, so moving
 * the background moves everything.
 */
using System;
using UnityEngine;

[Serializable]
public class NotificationControl : KGUI, Alpha.IActionTarget, INotification {
    public const int LAYER = 9;
    public const int ORDER = 10;
    public const int ICON_SIZE = 80;
    public const int MARGIN = 20;

    private RectMesh _back;
    private RectIcon _icon;
    private KText _text;

    /// <summary>
    /// Only valid after Load, because _back is created there.
    /// </summary>
    public Vector2 ContentSize {
        get { return _back.Size; }
    }

    public static NotificationControl Show(string message, Icon icon, bool isError = false) {
        NotificationControl notification = new GameObject("Notification").AddComponent<NotificationControl>();
        notification.Load(message, icon, isError);
        return notification;
    }

    public override void Load() {
        throw new NotSupportedException("Loading NotificationControl without parameters doesn't supported!");
    }

    public void Load(string message, Icon icon, bool isError) {
        _back = new GameObject("Back").AddComponent<RectMesh>();
        _back.transform.parent = transform;
        _back.gameObject.layer = LAYER;
        _back.SortingOrder = ORDER;

        _icon = new GameObject("Icon").AddComponent<RectIcon>();
        _icon.transform.parent = _back.transform;
        _icon.Layer = LAYER;
        _icon.SortingOrder = ORDER;

        switch (icon) {
            case Icon.Facebook:
                _icon.Build(new Vector3(ICON_SIZE, ICON_SIZE, 0), Palette.Facebook, "Atlases/Gameplay/Gameplay", "Facebook");
                break;
            case Icon.Twitter:
                _icon.Build(new Vector3(ICON_SIZE, ICON_SIZE, 0), Palette.Twitter, "Atlases/Gameplay/Gameplay", "Twitter");
                break;
            case Icon.Vk:
                _icon.Build(new Vector3(ICON_SIZE, ICON_SIZE, 0), Palette.VK, "Atlases/Gameplay/Gameplay", "Vk");
                break;
            // For a value with no matching case, a warning is logged and the icon is left unbuilt,
            // but it is still positioned.
            default:
                Debug.LogWarning("Icon is missing");
                break;
        }

        _text = new GameObject("Text").AddComponent<KText>();
        _text.transform.parent = _back.transform;
        _text.Layer = LAYER;
        _text.SortingOrder = ORDER;
        _text.FontPath = "Fonts/Myrad/Myrad30data";
        _text.Text = message;
        _text.Color = Color.white;
        _text.AnchorPoint = TextAnchor.MiddleLeft;
        _text.Formatting = true;
        // The message wraps at 70% of screen width, which leaves room for the icon and the
        // margins.
        _text.MaxWidth = Screen.width*0.7f;

        _text.Load();

        var textSize = _text.Size;
        // The height is the taller of the text and the 80-unit icon, plus 20. A 60-high text
        // therefore gives a 100-high background.
        _back.Build(new Vector3(Screen.width, Mathf.Max(textSize.y, ICON_SIZE) + MARGIN, 0), Palette.Darkness);
        // The background moves down by half its height, for example 50 for a 100-high one.
        _back.transform.Translate(0, _back.Size.y * -0.5f, 0);

        // MARGIN/2 uses integer division and gives 10. For a 400-wide text and an 80-wide icon,
        // the icon centers at x = -210 and spans -250 to -170.
        _icon.transform.localPosition = new Vector3(textSize.x * -0.5f - MARGIN/2, 0, -0.1f);
        // Continuing that example, the left-anchored text starts at (80-400)/2 + 10 = -150. This
        // leaves a 20-unit gap after the icon, and the whole group spans -250 to 250, centered on
        // the background.
        _text.transform.localPosition = new Vector3((_icon.Size.x - textSize.x)*0.5f + MARGIN/2, 0, -0.1f);
        
        if (isError) {
            KSprite error = new GameObject("Error").AddComponent<KSprite>();
            error.transform.parent = _icon.transform;
            error.Layer = LAYER;
            error.SortingOrder = ORDER;
            // The badge is a child of the icon. It sits at the icon's lower-left corner, with z -1
            // so it draws in front of the icon.
            error.transform.localPosition = new Vector3(_icon.Size.x*-0.5f, _icon.Size.y*-0.5f, -1);
            error.CollectionPath = "Atlases/Gameplay/Gameplay";
            error.SpritePath = "Error";
            error.Load();            
        } 
            
        base.Load();
    }

    public enum Icon {
        Twitter,
        Facebook,
        Vk
    }
}
