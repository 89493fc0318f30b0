/*
 * Shows a full-screen announcement for a game target. Two background stripes slide in from
 * opposite sides, a big icon stamps in and the target's name fades in; after a hold, everything
 * slides out again. Create picks what to show (a faction's finished disorder instead of the
 * faction itself), builds the child sprites, advances the turns and starts AnimateIn. The header's
 * action sequence then calls Destroy, which plays the exit and decides what follows: a security
 * check, a revolution dialog or the next question. At the end of the exit the splash re-enables
 * touch and removes its own object.
 */
using UnityEngine;
using System;

using Alpha;

public class Splash : KGUI {
    private KSprite _topBack;
    private KSprite _bottomBack;
    private KSprite _icon;
    private KText _header;

    /// <summary>
    /// Destroy branches on this object, which can differ from what the icon and header show,
    /// because Create may display the faction's active disorder instead.
    /// </summary>
    private Target _target;
    private string  _sfxPath;
    /// <summary>
    /// True only when Create built its own icon, so AnimateIn runs the stamp animation just for
    /// that icon and leaves a caller-supplied one as it is.
    /// </summary>
    private bool _animateIcon;
    
	public void Create(Target target, KSprite icon = null) {
        _target  = target;
        // The type check is exact, so only a plain Faction takes the faction branch; any other
        // type uses the target's own name, icon and sound.
        Target shown;
        if (target.GetType() == typeof(Faction)) {
            Faction faction = target as Faction;
            // The disorder replaces the faction on screen only if it is not of type Attempt and
            // its countdown is at zero or below. For example, TurnsLeft 1 still shows the faction
            // and its sound.
            if (faction.ActiveDisorder != null && faction.ActiveDisorder.Type != Disorder.Types.Attempt && faction.ActiveDisorder.TurnsLeft <= 0) {
                shown    = faction.ActiveDisorder;
                _sfxPath = faction.ActiveDisorder.SfxPath;
            } else {
                shown    = faction;
                _sfxPath = faction.SfxPath;
            }
        } else {
            shown    = target;
            _sfxPath = target.SfxPath;
        }
        _animateIcon = icon == null;

        _topBack = new GameObject("TopBack").AddComponent<KSprite>();
        _topBack.transform.parent = transform;
        // Only the width of each stripe follows the screen scale; the height keeps its authored
        // size.
        _topBack.transform.localScale = new Vector3(Help.TargetScreenScale.x, 1.0f, 1.0f);
        _topBack.CollectionPath = "Atlases/Audience/Audience";
        _topBack.SpritePath     = "AudienceDialogTop";
        // Together with the matching targets in AnimateIn, these start offsets make the top stripe
        // enter from the left and the bottom stripe from the right.
        _topBack.transform.localPosition = new Vector3(-910.0f * Help.TargetScreenScale.x, -216.0f, 0.0f);

        _bottomBack = new GameObject("BottomBack").AddComponent<KSprite>();
        _bottomBack.transform.parent = transform;
        _bottomBack.transform.localScale = new Vector3(Help.TargetScreenScale.x, 1.0f, 1.0f);
        _bottomBack.CollectionPath = "Atlases/Audience/Audience";
        _bottomBack.SpritePath     = "AudienceDialogBottom";
        _bottomBack.transform.localPosition = new Vector3(945.0f * Help.TargetScreenScale.x, 135.0f, -0.1f);

        if (icon == null) {
            _icon = new GameObject("Icon").AddComponent<KSprite>();
            _icon.transform.parent = transform;
            _icon.CollectionPath   = "Atlases/BigIcons/BigIcons";
            _icon.SpritePath       = shown.KeyName;
            // The own icon starts fully transparent and at zero scale, so it stays invisible until
            // Animations.Stamp runs in AnimateIn.
            _icon.Color                 = new Color(1.0f, 1.0f, 1.0f, 0.0f);
            _icon.transform.localPosition = new Vector3(0.0f, 26.0f, -0.2f);
            _icon.transform.localScale    = new Vector3(0.0f, 0.0f);
        } else {
            _icon = icon;
            _icon.transform.parent = transform;
            // A supplied icon keeps its current position and is only moved 5.5 units toward
            // negative z, well past the depths used by the stripes and header.
            _icon.transform.Translate(0.0f, 0.0f, -5.5f);
        }

        _header = new GameObject("Header").AddComponent<KText>();
        _header.transform.parent  = transform;
        _header.FontPath          = "Fonts/Rodchenko/Rodchenko58-regulardata";
        _header.AnchorPoint       = TextAnchor.MiddleCenter;
        _header.Text              = shown.Name;
        // The header starts transparent and is faded in by AnimateIn.
        _header.Color             = new Color(1.0f, 1.0f, 1.0f, 0.0f);
        _header.transform.localPosition = new Vector3(0.0f, -136.0f, -0.3f);

        // Runs once per splash, before any animation starts.
        Gameplay.Instance.TurnsUp();

        AnimateIn();
    }

    private void AnimateIn() {
        _topBack.ActionsLocalMode = true;
        _topBack.RunAction(
            new ActionEaseExponentialOut(
                new ActionPositionTo(
                    83.0f * Help.TargetScreenScale.x,
                    40.0f,		
                    0.0f,		
                    0.8f
                )
            )
        );

        _bottomBack.ActionsLocalMode = true;
        _bottomBack.RunAction(
            new ActionEaseExponentialOut(
                new ActionPositionTo(
                    -92.0f * Help.TargetScreenScale.x,		
                    -130.0f,		
                    -0.1f,
                    0.8f
                )
            )
        );
        
        if (_animateIcon) {
            Animations.Stamp(_icon);
        }

        // The header's sequence is the splash's timeline: 0.5 s wait, 0.5 s fade-in, 1.0 s hold,
        // then Destroy. So the exit begins 2 s after AnimateIn starts.
        _header.RunAction(
            new ActionSequence(
                new ActionDelay(0.5f),
                new ActionColorTo(new Color(1.0f, 1.0f, 1.0f, 1.0f), 0.5f),
                new ActionDelay(1.0f),
                new ActionCallFunc((target) => Destroy())
            )
        );

        // With a target sound path, that clip is fetched and faded in. Otherwise the generic
        // stripes-in effect plays, and in that case only Destroy plays the matching stripes-out
        // effect.
        if (_sfxPath != null) {
            AudioClip clip = SceneController.Instance.AudioManager.GetAudioClip(_sfxPath, true);
            SceneController.Instance.AudioManager.PlaySfxWithFade(clip);
        } else {
            SceneController.Instance.AudioManager.PlaySfx("Audio/SFX/ui_stripes_in", false);
        }
    }

    /// <summary>
    /// Builds a question control under the gameplay object and loads it for the target. It is
    /// reached only from the exit callback, when neither the 2001 nor the 2002 branch applies.
    /// </summary>
    private void LoadNextQuestion(Target target) {
        QuestionControl question = new GameObject("Question").AddComponent<QuestionControl>();
        question.transform.parent = Gameplay.Instance.transform;
        question.Load(target);
    }

    /// <summary>
    /// Exit: the icon is voided, the header fades out over 0.3 s and both stripes accelerate away
    /// over 0.8 s. The follow-up logic sits in the bottom stripe's sequence, so it runs only after
    /// that slide-out finishes.
    /// </summary>
    private void Destroy() {
        Animations.Void(_icon);
        _header.RunAction  (new     ActionColorTo(new Color(1.0f, 1.0f, 1.0f, 0.0f),  0.3f));		
        _topBack.RunAction (
            new ActionEaseExponentialIn(
                new ActionPositionTo(
                    918.0f  * Help.TargetScreenScale.x,		
                    309.0f, 		
                    0.0f,		
                    0.8f
                )
            )
        );
        _bottomBack.RunAction(
            new     ActionSequence(
                new     ActionEaseExponentialIn(
                    new     ActionPositionTo(
                        -950.0f * Help.TargetScreenScale.x,		
                        -418.0f,		
                        -0.1f, 
                        0.8f
                    )
                ),
                new     ActionCallFunc((target) => {
                    // This is null when the target is not a Faction; it is read only in the 2002
                    // condition below.
                    Faction faction = _target as Faction;
                    // For Id 2001, a real player with security loses it, the target's countdown is
                    // set to 0, the last audience faction is cleared and the next event is chosen.
                    // Without security, an assassination-attempt revolution dialog opens.
                    if (_target.Id == 2001) {
                        if (Player.RealPlayer.Security) {
                            Gameplay.Instance.KillSecurity();
                            (_target as Disorder).TurnsLeft = 0;
                            Gameplay.Instance.LastAudienceFaction = null;
                            Help.ChooseNextEvent();
                        } else {
                            SceneController.Instance.DialogsPool.ShowDialog(RevolutionDialog.Show(true, RevolutionReason.AssassinationAttempt, null));
                        }
                    } else if (_target.Id == 2002 || (faction != null && faction.ActiveDisorder != null && faction.ActiveDisorder.Id == 2002 && faction.ActiveDisorder.TurnsLeft <= 0)) {
                        // Reached when the target itself has Id 2002, or when the faction's active
                        // disorder has Id 2002 and a countdown at zero or below, the same run-out
                        // test Create uses.
                        SceneController.Instance.DialogsPool.ShowDialog(RevolutionDialog.Show(false, RevolutionReason.RedZone, null));
                    } else {
                        LoadNextQuestion(_target);
                    }
                }),
                new     ActionDelay(0.5f),
                new     ActionCallFunc((target) => {
                    // This runs 0.5 s after the branch above; touch is switched back on and the
                    // whole splash object is destroyed.
                    SceneController.Instance.TouchEnabled = true;
                    Destroy(gameObject);
                })
            )
        );

        // Only the fallback path gets an outro sound; a target-specific clip has no exit
        // counterpart here.
        if (_sfxPath == null) {
            SceneController.Instance.AudioManager.PlaySfx("Audio/SFX/ui_stripes_out", true);
        }
    }
}
