/*
 * Shows a modal panel explaining the reason for a revolution: a red background, an icon, a title,
 * five reason cards with the actual reason highlighted, and an Ok button. Load is called once
 * after the component is added. It builds every element, stacks them in StackPanels, sizes the
 * background to the stacked height and starts the intro animation. Every element except the
 * background and the card texts is recorded in _targets in creation order, and that order drives
 * the staggered flip-in and the reversed flip-out. Pressing Ok runs the exit animation and then
 * invokes the callback given to Load.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RevolutionWhyDialog : UnityObject
{
    private KMesh _back;
    private StackPanel _panel;
    private StackPanel _items;
    private KSprite _icon;
    private KText _title;
    private KSimpleButton _okButton;
    private System.Action _callBack;

    /// <summary>
    /// Holds the icon, the title, the five cards and the Ok button: eight entries whose list order
    /// sets the animation stagger.
    /// </summary>
    private readonly List<KGUI> _targets = new List<KGUI>();

    public void Load(RevolutionReason reason, System.Action callBack)
    {
        _callBack = callBack;

        _back = gameObject.AddComponent<KMesh>();
        // Layer 8 is used for this object and every child created here.
        gameObject.layer = 8;
        _back.SortingOrder = 1;

        // z of -2 places the dialog in front of content at the screen center.
        _back.transform.position = Help.ScreenCenter + new Vector3(0, 0, -2);

        _panel = new GameObject("Panel").AddComponent<StackPanel>();
        _panel.transform.parent = transform;
        _panel.transform.localPosition = new Vector3(0, 45, -0.1f);
        _panel.SortingOrder = 1;
        _panel.Layer = 8;

        _icon = new GameObject("Icon").AddComponent<KSprite>();
        _icon.CollectionPath = "Atlases/Revolution/Revolution";
        _icon.SpritePath = "WhyButton";
        _icon.Color = Color.white;
        _icon.Load();
        _panel.AddChild(_icon);
        _targets.Add(_icon);

        _title = new GameObject("Title").AddComponent<KText>();
        _title.FontPath = "Fonts/Rodchenko/Rodchenko40-regulardata";
        _title.Color = Color.white;
        _title.Text = LangLibrary.GetText("Revolution.Why");
        _title.Formatting = true;

        _title.MaxWidth = Help.ScreenSize.x * 0.85f;
        _title.Load();
        _panel.AddChild(_title);
        _targets.Add(_title);

        _items = new GameObject("Items").AddComponent<StackPanel>();
        _items.transform.parent = transform;
        _items.SortingOrder = 1;
        _items.Layer = 8;
        _items.VerticalMargin = 20;
        _items.Offset = 7;
        _panel.AddChild(_items);
		// Free builds swap reason id 2 for id 5. Each id selects the text key "Revolution.Reason"
		// + id and is compared with the enum value to pick the highlight. For example, a reason
		// whose value is 3 highlights the fourth card in either list.
		int[] reasons = AssemblySettings.Instance.IsFree ? new int[] { 0, 1, 5, 3, 4 } : new int[] { 0, 1, 2, 3, 4 };

        for (int i = 0; i < reasons.Length; i++)
        {
            KSlicedSprite background = new GameObject("Item").AddComponent<KSlicedSprite>();
            background.CollectionPath = "Atlases/Revolution/Revolution";
            background.SpritePath = "Reason";
            // The card for the actual reason gets a yellow background and black text; the others
            // get dark backgrounds with white text.
            background.Color = reasons[i] == (int) reason ? Palette.SecurityYellow : Palette.Darkness;
            background.Load();
            background.SetBorder(0.5f, 0.5f, 0.5f, 0.5f);
            background.SetSize(new Vector2(Help.ScreenSize.x * 0.85f, 100));
            _items.AddChild(background);
            _targets.Add(background);

            KText title = new GameObject("Text").AddComponent<KText>();
            // The text is parented to its card and is not added to _targets.
            title.transform.parent = background.transform;
            title.SortingOrder = 1;
            title.Layer = 8;
            title.transform.localPosition = new Vector3(0, 0, -0.1f);
            title.FontPath = "Fonts/Myrad/Myrad30data";
            title.Color = reasons[i] == (int) reason ? Color.black : Color.white;
			title.Text = LangLibrary.GetText("Revolution.Reason" + reasons[i]); 
            title.Formatting = true;
            title.MaxWidth = background.Size.x * 0.9f;
            title.Load();
        }
        // Lays out the cards first, so the outer panel measures their final size when it sorts.
        _items.Sort();

        _okButton = new GameObject("OkButton").AddComponent<KSimpleButton>();
        _okButton.FontPath = "Fonts/Rodchenko/Rodchenko29-regulardata";
        _okButton.Text = "Ok";
        _okButton.Size = KSimpleButton.DEFAULT_SIZE;
        _okButton.NormalColor = Color.black;
        _okButton.TextColor = Color.white;
        _okButton.Load();
        _okButton.OnPressed += (sender, e) => AnimateOut();
        _panel.AddChild(_okButton);
        _targets.Add(_okButton);

        _panel.Sort();
        // The background is 90% of the screen width and as tall as the sorted panel, so it must
        // come after _panel.Sort.
        _back.Load(new Vector3(Help.ScreenSize.x * 0.9f, _panel.Size.y,0), Color.red);

        AnimateIn();
    }

    /// <summary>
    /// Collapses every target to zero x scale. Once the background has flipped in, the targets flip
    /// in 0.1 s apart: with eight targets the last starts at 0.7 s. The flip sound plays once at
    /// the start of the stagger.
    /// </summary>
    private void AnimateIn()
    {
        foreach (KGUI target in _targets)
        {
            target.Scale = new Vector3(0, 1, 1);
        }

        Animations.VerticalFlipIn(_back, null, () =>
                                               {
                                                   float delay = 0.00f;
                                                   float frame = 0.1f;

                                                   for (int i = 0; i < _targets.Count; i++)
                                                   {
                                                       Animations.HorizontalFlipIn(_targets[i], delay);
                                                       delay += frame;
                                                   }
                                                   Alpha.SceneController.Instance.AudioManager.PlaySfxWithFade(Audio.FlipSfx);
                                               });
    }

    /// <summary>
    /// Disables touch for the whole scene and does not re-enable it here. Delays count down from
    /// Count × 0.1. With eight targets, the icon goes at 0.8 s and the Ok button at 0.1 s, so the
    /// last-created element leaves first. The background flips at 0.8 s, and the callback runs
    /// after it finishes.
    /// </summary>
    private void AnimateOut()
    {
        Alpha.SceneController.Instance.TouchEnabled = false;
        float delta = 0.1f;

        float delay = _targets.Count * delta;
        foreach (KGUI target in _targets)
        {
            Animations.HorizontalFlipOut(target, delay);
            delay -= delta;
        }

        delay = _targets.Count * delta;

        Animations.VerticalFlipOut(_back, delay, false, () => 
                                            {
                                                if(_callBack != null)
                                                    _callBack();
                                            });
    }
}
