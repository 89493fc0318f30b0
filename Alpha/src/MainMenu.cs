/*
 * Builds the main menu in Start: a full-screen background, a logo with child sprites and eight
 * rays, a play button, Twitter, Facebook and Vk login buttons, and info, stats and settings
 * buttons, plus an achievements button in paid builds and two debug buttons in cheat mode. Start
 * ends with AnimateIn, which staggers the entrance animations in steps of 0.2 and sets the rays
 * spinning; OnDestroy stops those same actions. Update polls each social SDK's login state every
 * frame against cached flags and adds or removes a "Connected" marker under the matching button.
 * Button presses log analytics events, open dialogs or switch scenes.
 */
using Alpha;
using Alpha.Bindings;
using ChartboostSDK;
using UnityEngine;
using Facebook;
using Result = Facebook.FBResult;

public class MainMenu
        : UnityObject
{
    private RectMesh _back;
    private KSprite _logo;
    private KSprite _name;

    private KSpriteButton _playButton;
    private KSpriteButton _infoButton;
    private KSpriteButton _statsButton;
    private KSpriteButton _achievementsButton;
    private KSpriteButton _settingsButton;

    private KSpriteButton _fbButton;
    private KSpriteButton _twitterButton;
    private KSpriteButton _vkButton;

    /// <summary>
    /// Child "Rays" of the logo; it parents the eight ray sprites and is the transform that
    /// _raysTarget spins.
    /// </summary>
    private GameObject _backRays;
    
    /// <summary>
    /// Kept as a field so OnDestroy can stop the endless rotation started in AnimateIn.
    /// </summary>
    private ActionTransformTarget _raysTarget;

    #region SocialLoginSignals

    /// <summary>
    /// All three start false, so a network already logged in when the menu opens makes Update add
    /// its marker on the first frame.
    /// </summary>
    private bool _twIsLoggedIn;
    private bool _fbIsLoggedIn;
    private bool _vkIsLoggedIn;

    #endregion

    public void Start()
    {
        // Preloads a Chartboost interstitial for the default location when the menu starts.
        Alpha.Bindings.Chartboost.LoadInterstitial(CBLocation.Default);

        gameObject.transform.position = Help.ScreenCenter;

        _back = gameObject.AddComponent<RectMesh>();
        _back.SortingOrder = -1;
        // The background colour depends on the build type: free builds get yellow and others red.
        // Statistic makes the same choice.
        _back.Build(Help.TargetScreenSize, AssemblySettings.Instance.IsFree 
            ? Palette.FreeYellow 
            : Palette.MainMenuRed);

        _logo = new GameObject("Logo").AddComponent<KSprite>();
        _logo.transform.parent = transform;
        _logo.SortingOrder = -1;
        _logo.CollectionPath = "Atlases/MainMenu/MainMenu";
        _logo.SpritePath = "Logo";
        _logo.NativePosition(0.5f, 0.62f, -1f);
        _logo.Load();
        // The FindChild calls below expect the children "Name", "Rays", "Buttons", "Twitter",
        // "Facebook" and "Vk" under the logo. If one is missing, the next line throws a null
        // reference.
        _logo.gameObject.AddComponent<tk2dSpriteAttachPoint>();

        _name = _logo.transform.FindChild("Name").gameObject.AddComponent<KSprite>();
        _name.SortingOrder = -1;
        _name.CollectionPath = "Atlases/MainMenu/MainMenu";
        _name.SpritePath = "Name";
        _name.Load();

        _backRays = _logo.transform.FindChild("Rays").gameObject;
        // Moves the ray container 0.1 further along z than the rest of the logo's children.
        _backRays.transform.Translate(0f, 0f, 0.1f);
        // Eight rays rotated 45 * i degrees, so i = 0..7 gives 0, 45, ..., 315 and covers a full
        // circle.
        for (int i = 0; i < 8; i++)
        {
            var bgRay = new GameObject(i.ToString()).AddComponent<KSprite>();
            bgRay.transform.parent = _backRays.transform;
            bgRay.SortingOrder = -1;
            bgRay.transform.localPosition = new Vector3(0f, 0f, 0f);
            bgRay.transform.Rotate(0, 0, 45 * i);
            bgRay.CollectionPath = "Atlases/MainMenu/MainMenu";
            bgRay.SpritePath = "Ray";
            bgRay.Load();
        }

        // The play button is added to the "Buttons" child itself and then reparented to the menu
        // root, so it no longer moves with the logo.
        _playButton = _logo.transform.FindChild("Buttons").gameObject.AddComponent<KSpriteButton>();
        _playButton.transform.parent = transform;
        _playButton.SortingOrder = -1;
        _playButton.CollectionPath = "Atlases/MainMenu/MainMenu";
        _playButton.NormalSpritePath = "PlayButton";
        _playButton.IsPressBounce = false;
        _playButton.NormalColor = Color.white;
        _playButton.PressedColor = AssemblySettings.Instance.IsFree ? Palette.Teal : Palette.Red;
        _playButton.Load();
        _playButton.transform.Translate(0, 0, -2f);
        // Play stops the menu music before the switch. This is why Start only starts the theme
        // when nothing is playing.
        _playButton.OnPressed += (sender, e) =>
        {
            SceneController.Instance.AudioManager.StopMusic();
            SceneController.Instance.AudioManager.PlaySfx("Audio/SFX/ui_click_play");
            SceneTranslatorManager.Instance.SwitchScene("Gameplay",
                new LinearSceneTranslator(LinearSceneTranslator.Type.Left));
        };
        _playButton.GetComponent<BoxCollider2D>().enabled = false;

        _twitterButton = _logo.transform.FindChild("Twitter").gameObject.AddComponent<KSpriteButton>();
        _twitterButton.SortingOrder = -1;
        _twitterButton.transform.Translate(0, 0, -0.2f);
        _twitterButton.CollectionPath = "Atlases/MainMenu/MainMenu";
        _twitterButton.NormalSpritePath = "Twitter";
        _twitterButton.IsPressBounce = false;
        _twitterButton.NormalColor = Color.white;
        _twitterButton.PressedColor = Palette.Teal;
        // When authorized, the press only offers a logout dialog with Logout as its action.
        // Otherwise it logs in, and on the first successful login it clears the first-login flag
        // so "TW_Login" is logged once per player. The marker under the button is handled by
        // Update, not here.
        _twitterButton.OnPressed += (sender, args) =>
        {
            if (Twitter.Instance.IsAuthorized)
            {
                SceneController.Instance.DialogsPool.ShowDialog(
                    Dialogs.LogoutDialog("Twitter", Twitter.Instance.Logout));
            }
            else
            {
                Twitter.Instance.Login(
                    e =>
                    {
                        if (e.Succeeded && Player.RealPlayer.TWFirstLogin)
                        {
                            Player.RealPlayer.TWFirstLogin = false;
                            Flurry.LogEvent("TW_Login");
                        }
                    });
            }
        };
        _twitterButton.Load();
        // Visibility comes from the build settings after Load. A hidden button still receives its
        // fly-in call in AnimateIn.
        _twitterButton.gameObject.SetActive(AssemblySettings.Instance.TwitterEnabled);

        _fbButton = _logo.transform.FindChild("Facebook").gameObject.AddComponent<KSpriteButton>();
        _fbButton.SortingOrder = -1;
        _fbButton.transform.Translate(0, 0, -0.3f);
        _fbButton.CollectionPath = "Atlases/MainMenu/MainMenu";
        _fbButton.NormalSpritePath = "Facebook";
        _fbButton.IsPressBounce = false;
        _fbButton.NormalColor = Color.white;
        _fbButton.PressedColor = Palette.Teal;
        _fbButton.OnPressed += (sender, args) =>
        {
            if (FB.IsLoggedIn)
            {
                SceneController.Instance.DialogsPool.ShowDialog(
                    Dialogs.LogoutDialog("Facebook", FBHelper.Logout));
            }
            else
            {
                // The callback ignores its result and rechecks FB.IsLoggedIn, so "FB_Login" is
                // logged only when the session really exists on the player's first login.
                FBHelper.Login(
                    result =>
                    {
                        if (FB.IsLoggedIn && Player.RealPlayer.FBFirstLogin)
                        {
                            Player.RealPlayer.FBFirstLogin = false;
                            Flurry.LogEvent("FB_Login");
                        }
                    });
            }
        };
        _fbButton.Load();
        _fbButton.gameObject.SetActive(AssemblySettings.Instance.FacebookEnabled);

        _vkButton = _logo.transform.FindChild("Vk").gameObject.AddComponent<KSpriteButton>();
        _vkButton.SortingOrder = -1;
        _vkButton.transform.Translate(0, 0, -0.1f);
        _vkButton.CollectionPath = "Atlases/MainMenu/MainMenu";
        _vkButton.NormalSpritePath = "Vk";
        _vkButton.IsPressBounce = false;
        _vkButton.NormalColor = Color.white;
        _vkButton.PressedColor = Palette.Teal;
        _vkButton.OnPressed += (sender, args) =>
        {
            if (Vk.Instance.IsLoggedIn)
            {
                SceneController.Instance.DialogsPool.ShowDialog(
                    Dialogs.LogoutDialog("Vk", Vk.Instance.Logout));
            }
            else
            {
                Vk.Instance.Login(
                    e =>
                    {
                        if (e.Succeeded && Player.RealPlayer.VKFirstLogin)
                        {
                            Player.RealPlayer.VKFirstLogin = false;
                            Flurry.LogEvent("VK_Login");
                        }
                    });
            }
        };
        _vkButton.Load();
        // Vk needs both the controller's Visibility and the build flag. The settings callback
        // re-evaluates the same expression.
        _vkButton.gameObject.SetActive(VkController.Visibility && AssemblySettings.Instance.VkEnabled);

        _infoButton = new GameObject("infoButton").AddComponent<KSpriteButton>();
        _infoButton.transform.parent = transform;
        _infoButton.SortingOrder = -1;
        _infoButton.CollectionPath = "Atlases/MainMenu/MainMenu";
        _infoButton.NormalSpritePath = "InfoButton";
        _infoButton.NormalColor = Color.white;
        _infoButton.PressedColor = Palette.GoldBright;
        // Shows an OK dialog with four localized info paragraphs under the localized briefing
        // heading, then logs the open.
        _infoButton.OnPressed += (sender, e) =>
        {
            SceneController.Instance.DialogsPool.ShowDialog(
                SpriteMessage.Show(MessageMode.OkMessage, Palette.DarkGray, null,
                    new[]
                    {
                        LangLibrary.GetText("Game.Info1"), 
                        LangLibrary.GetText("Game.Info2"),
                        LangLibrary.GetText("Game.Info3"),
                        LangLibrary.GetText("Game.Info4")
                    }).SetLeftSideFormatting(LangLibrary.GetText("Game.Brifing")));

            Flurry.LogEvent("MainMenu_OpenInfo");
        };
        _infoButton.Load();

        _statsButton = new GameObject("statsButton").AddComponent<KSpriteButton>();
        _statsButton.transform.parent = transform;
        _statsButton.SortingOrder = -1;
        _statsButton.CollectionPath = "Atlases/MainMenu/MainMenu";
        _statsButton.NormalSpritePath = "Stats";
        _statsButton.NormalColor = Color.white;
        _statsButton.PressedColor = Palette.Gold;
        // Stats and achievements hide the quest button before leaving the scene. Play does not.
        _statsButton.OnPressed += (sender, e) =>
        {
            Flurry.LogEvent("MainMenu_OpenStatistic");
            QuestControl.Instance.HideButton();
            SceneTranslatorManager.Instance.SwitchScene("Statistic",
                new LinearSceneTranslator(LinearSceneTranslator.Type.Left));
        };
        _statsButton.Load();

        _settingsButton = new GameObject("settingsButton").AddComponent<KSpriteButton>();
        _settingsButton.transform.parent = transform;
        _settingsButton.SortingOrder = -1;
        _settingsButton.CollectionPath = "Atlases/MainMenu/MainMenu";
        _settingsButton.NormalSpritePath = "Settings";
        _settingsButton.NormalColor = Color.white;
        _settingsButton.PressedColor = Palette.Gold;
        _settingsButton.OnPressed += (sender, e) =>
        {
            SceneController.Instance.DialogsPool.ShowDialog(
                SettingsDialog.Show(() =>
                {
                    // Re-evaluates the creation condition, so a change to VkController.Visibility
                    // while the settings dialog is open shows or hides the Vk button without
                    // reloading the menu. The quest control's text is refreshed here too.
                    _vkButton.gameObject.SetActive(VkController.Visibility && AssemblySettings.Instance.VkEnabled);
                    QuestControl.Instance.UpdateLocalization();
                }));
        };
        _settingsButton.Load();
        
        // Returning from another scene whose music is still playing leaves it running instead of
        // restarting the menu theme.
        if (!SceneController.Instance.AudioManager.IsMusicPlaying())
        {
            SceneController.Instance.AudioManager.PlayMusic("Audio/BGM/Dictator_menu_theme_loud");
        }

        // Paid builds put achievements in the top-left slot (x 100, 100 below the top) with stats
        // 20 below it. Free builds put stats in that slot. Info always sits at the right on the
        // top row, and settings always stacks under stats. Example: with the top at 640 and
        // 80-high buttons, achievements is at y 540, stats at 440 and settings at 340.
        if (!AssemblySettings.Instance.IsFree)
        {
            _achievementsButton = new GameObject("AchievementsButton").AddComponent<KSpriteButton>();
            _achievementsButton.transform.parent = transform;
            _achievementsButton.SortingOrder = -1;
            _achievementsButton.transform.position = new Vector3(
                100f, Help.TargetScreenMax.y - 100f, -2f);
            _achievementsButton.CollectionPath = "Atlases/MainMenu/MainMenu";
            _achievementsButton.NormalSpritePath = "Achievements";
            _achievementsButton.NormalColor = Color.white;
            _achievementsButton.PressedColor = Palette.Gold;
            _achievementsButton.OnPressed += (sender, e) =>
            {
                Flurry.LogEvent("MainMenu_OpenAchievements");
                QuestControl.Instance.HideButton();
                SceneTranslatorManager.Instance.SwitchScene("Achievements",
                    new LinearSceneTranslator(LinearSceneTranslator.Type.Left));
            };
            _achievementsButton.Load();

            _statsButton.transform.position = new Vector3(
                _achievementsButton.transform.position.x,
                _achievementsButton.transform.position.y - _achievementsButton.Size.y - 20f, -2f);
            _infoButton.transform.position = new Vector3(
                Help.ScreenSize.x - 100f, _achievementsButton.transform.position.y, -2f);
        }
        else
        {
            _statsButton.transform.position = new Vector3(100f, Help.TargetScreenMax.y - 100f, -2f);
            _infoButton.transform.position = new Vector3(
                Help.ScreenSize.x - 100f, _statsButton.transform.position.y, -2f);
        }

        _settingsButton.transform.position = new Vector3(
            _statsButton.transform.position.x,
            _statsButton.transform.position.y - _statsButton.Size.y - 20f, -2f);

        // Init quest control
        if (Player.RealPlayer.IsConsulTutorial)
        {
            QuestControl.Instance.gameObject.SetActive(false);
        }
        else
        {
            QuestControl.Instance.HideButtonImmediately();
        }
        
        // Cheat mode only: one debug button calls Help.ResetTutorial. The second reuses the
        // variable and re-arms the war scenario by clearing three tutorial flags and setting
        // LaunchWarScenario.
        if (AssemblySettings.Instance.CheatMode)
        {
            var resetButton = new GameObject("ResetButton").AddComponent<KSimpleButton>();
            resetButton.transform.parent = transform;
            resetButton.SortingOrder = -1;
            resetButton.transform.position = new Vector3(
                Help.TargetScreenZero.x + 80f, Help.TargetScreenZero.y + 50f, -1f);
            resetButton.Text = "Reset tutorial";
            resetButton.FontPath = "Fonts/Rodchenko/Rodchenko22-regulardata";
            resetButton.Size = new Vector3(110f, 50f, 0f);
            resetButton.NormalColor = Palette.Darkness;
            resetButton.TextColor = Palette.Gold;
            resetButton.Load();
            resetButton.OnPressed += (sender, e) => Help.ResetTutorial();

            resetButton = new GameObject("ResetWarButton").AddComponent<KSimpleButton>();
            resetButton.transform.parent = transform;
            resetButton.SortingOrder = -1;
            resetButton.transform.position = new Vector3(
                Help.TargetScreenZero.x + 200f, Help.TargetScreenZero.y + 50f, -1f);
            resetButton.Text = "Reset war_evt";
            resetButton.FontPath = "Fonts/Rodchenko/Rodchenko22-regulardata";
            resetButton.Size = new Vector3(110f, 50f, 0f);
            resetButton.NormalColor = Palette.Darkness;
            resetButton.TextColor = Palette.Gold;
            resetButton.Load();
            resetButton.OnPressed += (sender, e) =>
            {
                Player.RealPlayer.IsReportTutorial = false;
                Player.RealPlayer.IsGoldCrossTutorial = false;
                Player.RealPlayer.IsWarningTutorial = false;
                Player.RealPlayer.LaunchWarScenario = true;
            };
        }
        
        // Must run last, once every button exists and QuestControl's active state has been
        // decided, because AnimateIn reads both.
        AnimateIn();
    }

    /// <summary>
    /// Each element starts 0.2 after the previous one, and the quest button and achievements only
    /// take a slot when present. Example: a paid build with quests gives play 0.2, quest 0.4, vk
    /// 0.6, twitter 0.8, facebook 1.0, achievements 1.2, stats 1.4, settings 1.6, info 1.8. A free
    /// build without quests ends with info at 1.4.
    /// </summary>
    private void AnimateIn()
    {
        var offset = 0f;
        offset += 0.2f;
        Animations.MMFlyIn(_playButton, _playButton.Size.x, offset);
        if (QuestControl.Instance.gameObject.activeInHierarchy)
        {
            offset += 0.2f;
            QuestControl.Instance.ShowButton(offset);
        }
        offset += 0.2f;
        Animations.MMFlyIn(_vkButton, _vkButton.Size.x, offset);
        offset += 0.2f;
        Animations.MMFlyIn(_twitterButton, _twitterButton.Size.x, offset);
        offset += 0.2f;
        Animations.MMFlyIn(_fbButton, _fbButton.Size.x, offset);
        if (_achievementsButton != null)
        {
            offset += 0.2f;
            Animations.MMBubble(_achievementsButton, offset);
        }
        offset += 0.2f;
        Animations.MMBubble(_statsButton, offset);
        offset += 0.2f;
        Animations.MMBubble(_settingsButton, offset);
        offset += 0.2f;
        Animations.MMBubble(_infoButton, offset);

        _raysTarget = new ActionTransformTarget(_backRays.transform);
        // Rotates the rays 180 degrees about z per action of duration 5, repeated with no end
        // until OnDestroy stops it.
        _raysTarget.RunAction(new ActionRepeatForever(new ActionRotateBy(new Vector3(0f, 0f, 180f), 5)));
    }

    /// <summary>
    /// Stops every action AnimateIn started. Achievements is null-checked because only paid builds
    /// create it. _raysTarget is set by AnimateIn, which Start always calls.
    /// </summary>
    public void OnDestroy()
    {
        _playButton.StopAllActions();
        _twitterButton.StopAllActions();
        _fbButton.StopAllActions();
        _vkButton.StopAllActions();
        if (_achievementsButton != null)
        {
            _achievementsButton.StopAllActions();   
        }
        _statsButton.StopAllActions();
        _settingsButton.StopAllActions();
        _infoButton.StopAllActions();

        _raysTarget.StopAllActions();
    }
    
    #region Social Networks signals

    /// <summary>
    /// A flag differs from the SDK only when its state changed, so toggling it resyncs the flag.
    /// Each transition adds or removes exactly one marker. A Facebook login also refreshes the
    /// player's own user data.
    /// </summary>
    private void Update()
    {
        if (FB.IsLoggedIn != _fbIsLoggedIn)
        {
            _fbIsLoggedIn = !_fbIsLoggedIn;
            if (_fbIsLoggedIn)
            {
                FBController.UpdateSelfUserData();
            }

            if (_fbIsLoggedIn)
            {
                LoggedIn(_fbButton.transform);
            }
            else
            {
                LoggedOut(_fbButton.transform);
            }
        }

        if (Twitter.Instance.IsAuthorized != _twIsLoggedIn)
        {
            _twIsLoggedIn = !_twIsLoggedIn;
            if (_twIsLoggedIn)
            {
                LoggedIn(_twitterButton.transform);
            }
            else
            {
                LoggedOut(_twitterButton.transform);
            }
        }

        if (Vk.Instance.IsLoggedIn != _vkIsLoggedIn)
        {
            _vkIsLoggedIn = !_vkIsLoggedIn;
            if (_vkIsLoggedIn)
            {
                LoggedIn(_vkButton.transform);
            }
            else
            {
                LoggedOut(_vkButton.transform);
            }
        }
    }

    /// <summary>
    /// The marker is named "V" because LoggedOut finds it by that name. It sits 45 below the button
    /// and drops in.
    /// </summary>
    private void LoggedIn(Transform target)
    {
        var marker = new GameObject("V").AddComponent<KSprite>();
        marker.transform.parent = target;
        marker.transform.localPosition = new Vector3(0f, -45f, -1f);
        marker.CollectionPath = "Atlases/MainMenu/MainMenu";
        marker.SpritePath = "Connected";
        marker.Load();
        Animations.DropDown(marker, 0f);
    }

    /// <summary>
    /// Returns quietly when no "V" marker exists. Otherwise it fades the marker out over 2 and
    /// destroys its GameObject when the fade completes.
    /// </summary>
    private void LoggedOut(Transform target)
    {
        target = target.FindChild("V");
        if (target == null)
        {
            return;
        }
        var marker = target.GetComponent<KSprite>();
        Animations.FadeOut(marker, 0f, 2f, () => Destroy(marker.gameObject));
    }
    #endregion
}
