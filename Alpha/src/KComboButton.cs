/*
 * A toggle-style icon button: a press moves it from Normal to Pressed, and nothing in this class
 * returns it to Normal, since releasing only plays the click sound. Entering Pressed after loading
 * plays a short horizontal bounce.
 */
using UnityEngine;
using Alpha;
using SmartLocalization;

public class KComboButton : KIconButton
{
    public KComboButton() : base() { }

    public override void Load()
    {
        base.Load();
        // The base State setter skips colouring while no mesh exists, so a Pressed state set
        // before loading is painted here.
        if (State == KButtonState.Pressed)
            _mesh.Color = PressedColor;
    }

    protected override void OnPress()
    {
        if (State == KButtonState.Normal)
            State = KButtonState.Pressed;
    }

    public override KButtonState State
    {
        get
        {
            return base.State;
        }
        set
        {
            base.State = value;
            if  (_isLoaded && State == KButtonState.Pressed)
            {
                Animations.XBounce(this, 0.2f);
            }
        }
    }

    protected override void OnUnpress()
    {
        SceneController.Instance.AudioManager.PlaySfx(ClickSfx != null ? ClickSfx : ClickDefaultSfx);
    }
}
