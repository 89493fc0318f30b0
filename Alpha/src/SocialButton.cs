/*
 * A square share button whose colour and icon follow Type. Its Waiting mode swaps the icon and
 * optional label for a waiting indicator and disables the button.
 */
using UnityEngine;

public class SocialButton : KIconButton
{
    public const int SIZE = 114;

    public enum Socials
    {
        Facebook,
        Twitter,
        VK
    }

    private UIWaitingIndicator _waitingIndicator;

    public KText CustomLabel;

    public Socials Type;

    public override void Load()
    {
        // Type must be set before Load; any unlisted value falls back to the Facebook look.
        Size = new Vector3(SIZE, SIZE, 0);
		CollectionPath = "Atlases/Result/Result";
        switch (Type)
        {
            case Socials.Facebook:
                NormalColor = Palette.Facebook;
                IconName = "Facebook";
                break;
            case Socials.Twitter:
                NormalColor = Palette.Twitter;
                IconName = "Twitter";
                break;
            case Socials.VK:
                NormalColor = Palette.VK;
                IconName = "Vk";
                break;
            default:
                NormalColor = Palette.Facebook;
                IconName = "Facebook";
                break;
        }
        base.Load();
    }

    public bool Waiting
    {
        // Waiting is true exactly while an indicator exists. Setting the current value again does
        // nothing, so repeated calls cannot create a second indicator.
        get { return _waitingIndicator != null; }
        set
        {
            if (value == Waiting)
                return;


            if (value)
            {
                if(CustomLabel != null)
                CustomLabel.gameObject.SetActive(false);
                _waitingIndicator = UIWaitingIndicator.Create();
                _waitingIndicator.transform.parent = transform;
                // The indicator sits 20 below centre, on the button's layer and sorting order.
                _waitingIndicator.transform.localPosition = new Vector3(0, -20, -0.1f);
                _waitingIndicator.LayerId = Layer;
                _waitingIndicator.SortingOrder = SortingOrder;
                State = KButtonState.Disabled;
                Icon.gameObject.SetActive(false);
            }
            else
            {
                if(CustomLabel != null)
                CustomLabel.gameObject.SetActive(true);
                Destroy(_waitingIndicator.gameObject);
                // Destroy takes effect at the frame's end; Waiting reads false from now on.
                _waitingIndicator = null;
                // Ending Waiting always returns the button to Normal, even if it was disabled
                // before. A caller that wants the button to stay disabled must set State
                // afterwards, as the share handlers do on success.
                State = KButtonState.Normal;
                Icon.gameObject.SetActive(true);
            }
        }
    }
}
