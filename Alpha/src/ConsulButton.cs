/*
 * Shows the consul button with a counter badge. Pressing it opens a confirm dialog to spend a
 * consul when the player has any, and a purchase dialog otherwise. Confirming hides the button,
 * moves one consul from Consul to ConsulUsed and advances an achievement. During the consul
 * tutorial it also queues two tutorial steps. Layer, SortingOrder and Color changes are passed on
 * to the badge and its counter text.
 */
using System;
using TouchScript.Gestures;
using UnityEngine;

using global::Alpha;
using Action = System.Action;

public class ConsulButton : KSpriteButton {

    private KSprite _icon;
    private KText _counter;

    /// <summary>
    /// The state is only stored in _state; the base setter is not called.
    /// </summary>
    public override KButtonState State {
        get {
            return _state;
        }
        set {
            _state = value;
        }
    }

    public override int SortingOrder {
        get {
            return base.SortingOrder;
        }
        set {
            base.SortingOrder = value;

            if (_isLoaded) {
                _icon.SortingOrder = value;
                _counter.SortingOrder = value;
            }
        }
    }

    public override int Layer {
        get {
            return base.Layer;
        }
        set {
            base.Layer = value;

            if (_isLoaded) {
                _icon.Layer = value;
                _counter.Layer = value;
            }
        }
    }

    public override void Load() {
        CollectionPath = "Atlases/Gameplay/Gameplay";
        NormalSpritePath = "ConsulButton";

        OnPressed += (object sender, EventArgs e) => {
            // Only a positive balance leads to the use dialog; zero or less opens the buy dialog.
            if (Alpha.Player.RealPlayer.Consul > 0) {
                SceneController.Instance.DialogsPool.ShowDialog(Dialogs.UseConsulDialog(() => {
                    // Touch is turned off as soon as the consul is spent.
                    SceneController.Instance.TouchEnabled = false;

                    Hide();

                    Player.RealPlayer.Consul--;
                    Player.RealPlayer.ConsulUsed++;

                    AchievementProgress.IncreaseBy(Player.RealPlayer.Achievements.FindAchievement("Brain"), 1);

                    // The two steps are queued only while the consul tutorial runs and the second
                    // audience tutorial does not. Finishing the first step clears the consul
                    // tutorial flag, and finishing the second shows the quest button.
                    if (Player.RealPlayer.IsConsulTutorial && !Player.RealPlayer.IsSecondAudienceTutorial) {
                        TutorialControl.Instance.AddStep(LangLibrary.GetText("Tutorial.ConsulYay"), LangLibrary.GetTutorial("dictator_tutorial_11"), () => {
                            Player.RealPlayer.IsConsulTutorial = false;
                        });
                        TutorialControl.Instance.AddStep(LangLibrary.GetText("Tutorial.ThatIsAll"), LangLibrary.GetTutorial("dictator_tutorial_15"), () => {
                            QuestControl.Instance.ShowButton(0F);
                        });
                    }
                }));
            } else {
                SceneController.Instance.DialogsPool.ShowDialog(Dialogs.BuyConsulDialog());
            }
        };

        _icon = new GameObject("CounterBack").AddComponent<KSprite>();
        _icon.transform.parent = gameObject.transform;
        _icon.CollectionPath = "Atlases/Gameplay/Gameplay";
        _icon.SpritePath = "ConsulCounter";
        // The badge hangs off the button's lower right at (50, -45), offset by -0.1 on z. The
        // counter text is a child of the badge.
        _icon.transform.localPosition = new Vector3(50, -45, -0.1F);

        _counter = new GameObject("Counter").AddComponent<KText>();
        _counter.transform.parent = _icon.gameObject.transform;
        _counter.FontPath = "Fonts/Myrad/Myrad36data";
        _counter.AnchorPoint = TextAnchor.MiddleCenter;
        _counter.Color = Color.white;
        _counter.transform.localPosition = new Vector3(-1, 0, -0.1F);

        gameObject.AddComponent<ConsulUpdater>();

        // Base loading runs last, after the press handler and children are in place.
        base.Load();
    }

    public void Show() {
        Animations.VerticalFlipIn(this, 0F);
    }

    public void Hide(Action callBack = null) {
        Animations.VerticalFlipOut(this, 0F, false, callBack);
    }

    public override Color Color {
        get {
            return base.Color;
        }
        set {
            // Only alpha is taken from the value, and each part keeps its own RGB, so a fade
            // changes transparency without tinting.
            base.Color = new Color(base.Color.r, base.Color.g, base.Color.b, value.a);

            _icon.Color = new Color(_icon.Color.r, _icon.Color.g, _icon.Color.b, value.a);
            _counter.Color = new Color(_counter.Color.r, _counter.Color.g, _counter.Color.b, value.a);
        }
    }

}
