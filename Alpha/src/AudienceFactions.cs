/*
 * Shows the audience screen: a header and one card button per faction, laid out in rows of three,
 * with a purchase banner in the fourth slot in the free build. Pressing a card counts an audience
 * with that faction and flips the other cards away. When the pressed card's flip ends, the
 * faction's splash opens and the screen destroys itself. While building the cards, Load also
 * checks conditions across all factions to award achievements, raise the revolution dialog or stop
 * the warning music. Close picks a random card for the final slow flip and runs the caller's
 * callback when it finishes.
 */
using UnityEngine;
using TouchScript.Gestures;
using global::Alpha;
using System;
using Action = System.Action;

public class AudienceFactions : KGUI {

    public const int MARGIN = 2;
    private const int IN_ROW = 3;

    private ConsulHeader _header = null;
    private FactionButton[] _items = null;
    private KSpriteButton _freeBanner = null;

    public Action OnPreviewClose = null;

    public override void Load() {
        _header = new GameObject("Header").AddComponent<ConsulHeader>();
        _header.transform.parent = transform;
        _header.transform.localPosition = new Vector3(0, 340, -1);
        _header.Text = LangLibrary.GetText("Game.Audience");
        _header.Load();

        // The free build keeps only the first three factions in ORDER. Slot 3 becomes the banner
        // and later slots are skipped, so every array entry gets filled.
        _items = new FactionButton[AssemblySettings.Instance.IsFree ? 3 : Factions.Instance.All.Length];

        // ±102
        float positionY = Factions.Instance.All.Length > IN_ROW ? 102 : 0;

        float positionX = 0;
        bool hasActiveDisorder = false;
        bool allUnknown = true;
        bool allGold = true;
        bool allJailed = true;

        // Because j is reset to 0 and then incremented by the loop, the j == 0 branch runs only
        // for the first card, and each later row start goes through the j == IN_ROW branch. For
        // six factions with MARGIN 2, x runs 0, -(SIZE+4), SIZE+4, then 0, -(SIZE+4), SIZE+4.
        for (int i = 0, j = 0; i < Factions.Instance.All.Length; i++, j++) {
            if (j == 0) {
                if ((Factions.Instance.All.Length <= IN_ROW && Factions.Instance.All.Length % 2 == 0) ||
                    (Factions.Instance.All.Length > IN_ROW && i == 0))
                    positionX = ((Factions.Instance.All.Length - IN_ROW) % 2) == 0 ? -100 - MARGIN : 0;
            } else if (j == IN_ROW) {
                j = 0;
                if (((Factions.Instance.All.Length - IN_ROW) % 2) == 0)
                    positionX = -100 - MARGIN;
                else
                    positionX = 0;
            } else {
                // A negative x mirrors to the right. Otherwise the next card goes one card width
                // plus two margins to the left of the negated value.
                if (positionX < 0)
                    positionX = -positionX;
                else
                    positionX = -positionX - FactionButton.SIZE - MARGIN * 2;
            }

            if (AssemblySettings.Instance.IsFree) {
                if (i > 3)
                    continue;

                // The banner takes the slot the fourth card would have used, with the same
                // position rules.
                if (i == 3) {
                    _freeBanner = new GameObject("FullVersion").AddComponent<KSpriteButton>();
                    _freeBanner.transform.parent = transform;
                    _freeBanner.transform.localPosition = new Vector3(positionX, i >= IN_ROW ?-positionY: positionY, 0);
                    _freeBanner.CollectionPath = "Atlases/Free/Free";
                    _freeBanner.NormalSpritePath = "Audience";
                    _freeBanner.NormalColor = Color.white;
                    _freeBanner.PressedColor = Palette.LightGray;
                    _freeBanner.IsPressBounce = false;
                    _freeBanner.OnPressed += (object sender, EventArgs e) => {
                        Help.GetFullVersion("Gameplay_OpenFullVersion");
                    };

                    _freeBanner.Load();

                    KText label = null;
                    tk2dSprite bannerSprite = _freeBanner.GetComponent<tk2dSprite>();

                    // The labels below are looked up by the names text1 to text5 under the banner
                    // sprite after this call. The component the call returns is disabled.
                    RuntimeTools.CreateSpriteAttachPoints(bannerSprite, -0.1F, 0F).enabled = false;

                    label = bannerSprite.transform.FindChild("text1").gameObject.AddComponent<KText>();
                    label.AnchorPoint = TextAnchor.LowerLeft;
                    label.FontPath = "Fonts/Rodchenko/Rodchenko29-regulardata";
                    label.Text = LangLibrary.GetText("Free.Factions");

                    label = bannerSprite.transform.FindChild("text2").gameObject.AddComponent<KText>();
                    label.AnchorPoint = TextAnchor.LowerLeft;
                    label.FontPath = "Fonts/Rodchenko/Rodchenko29-regulardata";
                    label.Text = "1.500.000$";

                    label = bannerSprite.transform.FindChild("text3").gameObject.AddComponent<KText>();
                    label.AnchorPoint = TextAnchor.LowerLeft;
                    label.FontPath = "Fonts/Rodchenko/Rodchenko29-regulardata";
                    label.Text = LangLibrary.GetText("Free.Solutions");

                    label = bannerSprite.transform.FindChild("text4").gameObject.AddComponent<KText>();
                    label.AnchorPoint = TextAnchor.LowerLeft;
                    label.FontPath = "Fonts/Rodchenko/Rodchenko29-regulardata";
                    label.Text = LangLibrary.GetText("Free.Ad");

                    label = bannerSprite.transform.FindChild("text5").gameObject.AddComponent<KText>();
                    label.AnchorPoint = TextAnchor.MiddleCenter;
                    label.FontPath = "Fonts/Rodchenko/Rodchenko22-regulardata";
                    label.Text = LangLibrary.GetText("Free.Install");
                    continue;
                }
            }

            // ORDER maps a display slot to an index in All, so card i shows faction ORDER[i].
            Faction f = Factions.Instance.All[Factions.ORDER[i]];

            _items[i] = new GameObject(f.Name).AddComponent<FactionButton>();
            _items[i].transform.parent = transform;
            _items[i].transform.localPosition = new Vector3(positionX, i >= IN_ROW ? -positionY : positionY, 0);
            _items[i].Load(f);
            _items[i].OnPressed += (object sender, EventArgs e) => {
                Gameplay.Instance.DestroyAdditionalButton();

                FactionButton btn = sender as FactionButton;              
                // The pressed card is disabled before anything else happens in the handler.
                btn.State = KButton.KButtonState.Disabled;

                if (OnPreviewClose != null)
                    OnPreviewClose();

                AchievementProgress.IncreaseBy(Player.RealPlayer.Achievements.FindAchievement("Thinker"), 1);
                // This event is logged only on the player's first turn.
                if (Player.RealPlayer.Turns == 1)
                    global::Alpha.Bindings.Flurry.LogEvent("Gameplay_FirstFraction", "Name", btn.Faction.KeyName);

                // Both the current and the total audience count for the faction rise by one.
                Player.RealPlayer.SetAudienceCount(btn.Faction, Player.RealPlayer.GetAudienceCount(btn.Faction) + 1);
                Player.RealPlayer.SetTotalAudienceCount(btn.Faction, Player.RealPlayer.GetTotalAudienceCount(btn.Faction) + 1);

                Gameplay.Instance.LastAudienceFaction = btn.Faction;

                // The splash opens from the flip's end callback, so it appears only after the card
                // has finished turning.
                Destroy(btn, () => {
                    Gameplay.Instance.ShowSplash(btn.Faction, btn.Icon);
                });
            };

            // The faction picked last time starts out disabled and has FlipInactive applied.
            if (Gameplay.Instance.LastAudienceFaction == f) {
                _items[i].State = KButton.KButtonState.Disabled;
                _items[i].FlipInactive();
            }

            if (_items[i].Faction.ActiveDisorder != null)
                hasActiveDisorder = true;

            // Each flag stays true only if every created card meets it: reputation above 10 for
            // allGold, at most 3 for allJailed, and a disabled state for allUnknown. In the free
            // build only the first three factions are checked. With no factions, all three flags
            // stay true.
            allGold &= _items[i].Faction.Reputation > 10;
            allJailed &= _items[i].Faction.Reputation <= 3;
            allUnknown &= _items[i].State == KButton.KButtonState.Disabled;
        }

        if (allJailed)
            AchievementProgress.IncreaseBy(Player.RealPlayer.Achievements.FindAchievement("Hitler"), 1);

        if (allGold)
            AchievementProgress.IncreaseBy(Player.RealPlayer.Achievements.FindAchievement("AllGold"), 1);

        // When no card is left enabled, the revolution dialog opens.
        if (allUnknown)
            SceneController.Instance.DialogsPool.ShowDialog(RevolutionDialog.Show(playSfx: true, reason: RevolutionReason.AllJailed));

        // The warning music stops once no faction has an active disorder.
        if (!hasActiveDisorder && Gameplay.Instance.Bgm == Gameplay.BGM.Warning)
            Gameplay.Instance.StopWarningMusic();

        // Base loading runs after all children exist. The screen then becomes the gameplay root
        // and its cards animate in.
        base.Load();

        Gameplay.Instance.RootControl = this;
        AnimateIn();

        AdHelper.ShowStagedInterstitial(1);
    }

    /// <summary>
    /// Touch is re-enabled right after the flip-in animations start. The banner starts 0.2 s later.
    /// </summary>
    private void AnimateIn() {
        foreach (var button in _items)
            Animations.VerticalFlipIn(button);

        if (_freeBanner != null)
            Animations.HorizontalFlipIn(_freeBanner, delay: 0.2F);

        SceneController.Instance.TouchEnabled = true;
    }

    public void DisableAllButtons() {
        foreach (var button in _items)
            button.State = KButton.KButtonState.Disabled;
    }

    public void EnableAllButtons() {
        foreach (var button in _items)
            button.State = KButton.KButtonState.Normal;
    }

    /// <summary>
    /// This overloads Unity's Destroy. The inner Destroy(gameObject) passes a GameObject, so it
    /// calls Unity's version and removes the whole screen once the target's card flip ends.
    /// </summary>
    private void Destroy(FactionButton target, Action callBack = null) {
        target.StopAllActions();
        _header.AnimateOut();

        foreach (var button in _items) {
            if (button != target)
                Animations.VerticalFlipOut(button);
        }

        Animations.CardFlip(target, 0.5F, callBack: () => {
            if (callBack != null)
                callBack();

            Destroy(gameObject);
        }, halfTurnCallBack: () => {
            // Reload icon
            target.Icon.CollectionPath = "Atlases/BigIcons/BigIcons";
            // At mid-turn the card's icon switches to the big-icon atlas at 0.7 scale and its
            // status is hidden, so the second half of the flip shows the large icon.
            target.Icon.ReloadSprite();
            target.Icon.transform.localScale = new Vector3(0.7F, 0.7F, 0.7F);

            if (target.Status != null)
                target.Status.gameObject.SetActive(false);

            SceneController.Instance.AudioManager.PlaySfx("Audio/SFX/ui_icon_big_fold");
        });

        if (_freeBanner != null) {
            Animations.HorizontalFlipOut(_freeBanner, delay: 0.2F);
        }
    }

    public override void Close(Action callBack) {
        _header.AnimateOut();

        // Next(0, Length) yields an index from 0 to Length - 1. That card's 0.5 s flip carries the
        // callback and destroys the screen, while the other cards flip with default timing.
        int index = Help.Random.Next(0, _items.Length);
        FactionButton target = _items[index];

        for (int i = 0; i < _items.Length; i++) {
            if (i != index)
                Animations.VerticalFlipOut(_items[i]);
        }

        Animations.VerticalFlipOut(target, 0.5F, callBack: () => {
            if (callBack != null)
                callBack();

            Destroy(gameObject);
        });

        if (_freeBanner != null) {
            Animations.HorizontalFlipOut(_freeBanner, delay: 0.2F);
        }
    }

}
