/*
 * Turns a sprite button into a toggle: each press flips between Normal and Pressed. A "Disabled"
 * overlay sprite drops in on Pressed and stretches and fades out otherwise. The overlay is created
 * in Load and kept on the button's layer and sorting order.
 */
using UnityEngine;
using Alpha;

public class SettingsButton : KSpriteButton
{
    private KSprite _disable;

    public override void Load()
    {   
        base.Load();
        _disable = new GameObject("Disable").AddComponent<KSprite>();
        _disable.transform.parent = transform;
        _disable.gameObject.layer = Layer;
        _disable.SortingOrder = SortingOrder;
        _disable.transform.localPosition = new Vector3(0, 0,-0.1f);
		_disable.CollectionPath = "Atlases/Settings/Settings";
        _disable.SpritePath = "Disabled";
        _disable.Load();
        // The overlay starts inactive and is first activated when the state becomes Pressed.
        _disable.gameObject.SetActive(false);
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
            // The overlay is null until Load creates it, so these setters forward values only once
            // it exists.
            if (_disable != null)
            {
                _disable.SortingOrder = value;
            }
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
            if (_disable != null)
            {
                _disable.gameObject.layer = value;
            }
        }
    }

    protected override void OnPress()
    {   
        // Any state other than Normal, Disabled included, toggles to Normal.
        if (State == KButtonState.Normal)
        {
            State = KButtonState.Pressed;
        }
        else
        {
            State = KButtonState.Normal;
        }
    }

    public override KButton.KButtonState State
    {
        get
        {
            return base.State;
        }
        set
        {
            base.State = value;
            
            // Setting State requires Load to have run, because the overlay is used here without a
            // null check. Leaving Pressed does not deactivate the overlay: it stays active but is
            // scaled to (2, 0.6) and fully transparent after 0.4 s.
            if (State == KButtonState.Pressed)
            {
                _disable.gameObject.SetActive(true);
                Animations.DropDown(_disable,0, null, null);
            }
            else
            {
                _disable.RunAction(new ActionEaseElasticIn(new ActionScaleTo(new Vector3(2, 0.6f, 0), 0.4f),-Mathf.PI / 4));
                _disable.RunAction(new ActionEaseElasticIn(new ActionColorTo(new Color(1,1,1,0), 0.4f),-Mathf.PI / 4));
            }
        }
    }

    protected override void OnUnpress()
    {
        // Plays ClickSfx if it is set, otherwise the shared default click.
        SceneController.Instance.AudioManager.PlaySfx(ClickSfx != null ? ClickSfx : KButton.ClickDefaultSfx );
    }
}
