/*
 * Builds the two-row button block of the result screen, with Menu and Again along the bottom and
 * share buttons above them. Load creates every button and wires its press handler, then lays out
 * both rows from the buttons' sizes, so positions are set only after all sizes are final. Both
 * close buttons go through OnClose, which raises OnResultClose and may show rating and
 * full-version dialogs before the scene switch runs. Each share button screenshots ScreenshotRect,
 * which the owner must assign before any press, and posts the image with the player's turn count.
 */
using UnityEngine;
using System;
using Alpha;
using Alpha.Bindings;
using Action = System.Action;

public class ResultButtons: KGUI
{
	/// <summary>
	/// Shared size of Menu and Again; its 280 width feeds both the layout in Load and the width
	/// reported by Size.
	/// </summary>
	private static readonly Vector3 BUTTONS_SIZE = new Vector3(280,114,0);
    public Rect ScreenshotRect;

    private SocialButton _facebookButton;
    private SocialButton _vkButton;
    private SocialButton _twitterButton;
    private KSimpleButton _menuButton;
    private KSimpleButton _againButton;

    private const float X_SOCIAL_MARGIN = 12.0f;
    private const float Y_SOCIAL_MARGIN = 20.0f;

    /// <summary>
    /// Raised first when either close button is pressed, before any dialog appears, so listeners
    /// can stop running animations.
    /// </summary>
    public Action OnResultClose;

	/// <summary>
	/// True when VK or Twitter is disabled. In that case only the Facebook share button is created,
	/// and it is widened to carry a text label.
	/// </summary>
	private bool _fbOnly;

    public override void Load()
    {
        _menuButton = new GameObject("MenuButton").AddComponent<KSimpleButton>();
        _menuButton.transform.parent = transform;
        _menuButton.NormalColor = Color.black;
        _menuButton.TextColor = Color.white;
        _menuButton.Text = LangLibrary.GetText("Result.Menu");
        _menuButton.FontPath = "Fonts/Rodchenko/Rodchenko40-regulardata";
        _menuButton.Size = BUTTONS_SIZE;
        _menuButton.Load();
        // Exit path: logs the decision, then after OnClose's dialogs stops the music and slides to
        // the main menu scene.
        _menuButton.OnPressed += (s, e) => { 
            Flurry.LogEvent("GameResult_Close", new string[] { "Decision", "Exit" });
            OnClose(()=>{
                SceneController.Instance.AudioManager.StopMusic();
                QuestControl.Instance.FadeInButton();
                SceneTranslatorManager.Instance.SwitchScene("MainMenu", new LinearSceneTranslator (LinearSceneTranslator.Type.Right));
            });
        };

        _againButton = new GameObject("AgainButton").AddComponent<KSimpleButton>();
        _againButton.transform.parent = transform;
        _againButton.transform.Translate(BUTTONS_SIZE.x * 0.5f + 2, 0,0);
        _againButton.NormalColor = Palette.Red;
        _againButton.TextColor = Color.white;
        _againButton.Text = LangLibrary.GetText("Result.Again");
        _againButton.FontPath = "Fonts/Rodchenko/Rodchenko40-regulardata";
        _againButton.Size = BUTTONS_SIZE;
        _againButton.Load();
        // Retry path: logs the same event with "Retry", then restarts the ambient music and
        // reloads the gameplay scene, sliding the other way.
        _againButton.OnPressed += (s, e) => { 
            Flurry.LogEvent("GameResult_Close", new string[] { "Decision", "Retry" });
            OnClose(()=>{
                SceneController.Instance.AudioManager.StopMusic();
                SceneController.Instance.AudioManager.PlaySfx("Audio/SFX/ui_click_play", true);
                SceneController.Instance.AudioManager.PlayMusic("Audio/BGM/ambient_music",true);
                QuestControl.Instance.FadeInButton();
                SceneTranslatorManager.Instance.SwitchScene("Gameplay", new LinearSceneTranslator (LinearSceneTranslator.Type.Left));
            });
        };

		// One disabled setting is enough, so VK and Twitter are created only as a pair, when both
		// are enabled.
		_fbOnly = !AssemblySettings.Instance.VkEnabled || !AssemblySettings.Instance.TwitterEnabled;
		if(!_fbOnly){
	        _vkButton = new GameObject("VK").AddComponent<SocialButton>();
	        _vkButton.transform.parent = transform;
	        _vkButton.Type = SocialButton.Socials.VK;
	        _vkButton.OnPressed += (sender, args) =>
	        {
	            // Waiting disables the button while the screenshot and post are in flight, and the
	            // share callback clears it. A successful post then disables the button so the
	            // result is shared once. On failure, clearing Waiting sets the state back to
	            // Normal, so the user can retry.
	            _vkButton.Waiting = true;
	            SceneController.Instance.TakeScreenshot(ViewType.World, ScreenshotRect, (tex)=> {
	                VkController.ShareResult(null, Player.RealPlayer.Turns, tex, (e)=>{
	                    _vkButton.Waiting = false;
	                    if(e.Succeeded){
	                        _vkButton.State = KButton.KButtonState.Disabled;
	                    }
	                });
	            });
	        };
	        _vkButton.Load();

		
	        _twitterButton = new GameObject("Twitter").AddComponent<SocialButton>();
	        _twitterButton.transform.parent = transform;
	        _twitterButton.Type = SocialButton.Socials.Twitter;
	        _twitterButton.OnPressed += (sender, args) =>
	        {
	            _twitterButton.Waiting = true;
	            SceneController.Instance.TakeScreenshot(ViewType.World, ScreenshotRect, (tex)=> {
	                TWController.ShareResult(null, Player.RealPlayer.Turns, tex, (callbackArgs)=>{
	                    _twitterButton.Waiting = false;
	                    if(callbackArgs.Succeeded){
	                        _twitterButton.State = KButton.KButtonState.Disabled;
						}
					});
	            });
	        };
	        _twitterButton.Load();
	
		}

        _facebookButton = new GameObject("Facebook").AddComponent<SocialButton>();
        _facebookButton.transform.parent = transform;
        _facebookButton.Type = SocialButton.Socials.Facebook;
        _facebookButton.OnPressed += (sender, args) =>
        {
            _facebookButton.Waiting = true;
            // Unlike VK and Twitter, Facebook also submits the user score on every press, and its
            // share callback reports success as a plain bool.
            FBController.SubmitUserScore();
            SceneController.Instance.TakeScreenshot(ViewType.World, ScreenshotRect, (tex)=> {
                FBController.ShareResult(null, Player.RealPlayer.Turns, tex, (bool succeeded)=>{
                    _facebookButton.Waiting = false;
                    if(succeeded){
                        _facebookButton.State = KButton.KButtonState.Disabled;
                    }
                });
            });                
        };
        _facebookButton.Load();


		// Facebook-only layout: the button grows to 350 wide, its icon shifts 115 left, and a
		// white label sits to the right of it. The label shows only the first space-separated word
		// of the localized share title.
		if(_fbOnly){
			_facebookButton.Size =  new Vector3(350,114);
			_facebookButton.Icon.transform.Translate(-115,0,0);
			_facebookButton.CustomLabel = new GameObject("label").AddComponent<KText>();
			_facebookButton.CustomLabel.transform.parent = _facebookButton.transform;
			_facebookButton.CustomLabel.transform.localPosition = new Vector3(35,0,-0.1f);
			_facebookButton.CustomLabel.AnchorPoint = TextAnchor.MiddleCenter;
			_facebookButton.CustomLabel.Color = Color.white;
			_facebookButton.CustomLabel.FontPath = "Fonts/Rodchenko/Rodchenko40-regulardata";
			_facebookButton.CustomLabel.Text = LangLibrary.GetText("Result.Share").Split(new char[]{' '})[0];
			_facebookButton.CustomLabel.Load();
		}

        // With both buttons 280 by 114, Menu goes to x=-(280+12)/2=-146 and Again to +146, both at
        // y=-(114+20)/2=-67. The row offset uses the Facebook button's height because it is the
        // only share button that is always present.
        _menuButton.transform.localPosition = new Vector3((_againButton.Size.x + X_SOCIAL_MARGIN) * -0.5f, (_facebookButton.Size.y + Y_SOCIAL_MARGIN) * - 0.5f, 0.0f);
        _againButton.transform.localPosition = new Vector3((_menuButton.Size.x + X_SOCIAL_MARGIN) * 0.5f, (_facebookButton.Size.y + Y_SOCIAL_MARGIN) * -0.5f, 0.0f);

		if(!_fbOnly){
	        // The share row mirrors the bottom row at y=+(114+20)/2=+67.
	        var sharePosition = new Vector3(0, (_menuButton.Size.y + Y_SOCIAL_MARGIN) * 0.5f);

	        // With VK shown, it takes the centre and Facebook and Twitter sit one button plus
	        // margin to either side, at x=-126 and +126 for 114-wide buttons. Otherwise VK is
	        // hidden and the other two are centred as a pair at x=-63 and +63.
	        if (VkController.Visibility)
	        {
	            _vkButton.transform.localPosition = sharePosition;
	            _facebookButton.transform.localPosition = new Vector3(-_vkButton.Size.x - X_SOCIAL_MARGIN, sharePosition.y, sharePosition.z);
	            _twitterButton.transform.localPosition = new Vector3(_vkButton.Size.x + X_SOCIAL_MARGIN, sharePosition.y, sharePosition.z);
	        }
	        else
	        {
	            _vkButton.gameObject.SetActive(false);
	            _facebookButton.transform.localPosition = new Vector3((_facebookButton.Size.x + X_SOCIAL_MARGIN) * -0.5f, sharePosition.y, sharePosition.z);
	            _twitterButton.transform.localPosition = new Vector3((_twitterButton.Size.x + X_SOCIAL_MARGIN) * 0.5f, sharePosition.y, sharePosition.z);
	        }
		}else{
			// The lone Facebook button is centred on the share row.
			_facebookButton.transform.localPosition = new Vector3(0,(_menuButton.Size.y + Y_SOCIAL_MARGIN) * 0.5f);
		}
        
        base.Load();
    }

    /// <summary>
    /// Runs closeAction after whatever dialogs apply. An unrated app first shows the rate prompt,
    /// and a free build then shows the full-version offer. closeAction is passed as the callback of
    /// the last dialog shown, or runs at once when neither applies.
    /// </summary>
    void OnClose(System.Action closeAction)
    {
        if (OnResultClose != null)
            OnResultClose();
        if (Player.RealPlayer.IsApplicationRated)
        {
			if(AssemblySettings.Instance.IsFree){
				SceneController.Instance.DialogsPool.ShowDialog(FullVersionDialog.Show(() => closeAction()));
			}else{
            	closeAction();
			}
        }
        else
        {
            SceneController.Instance.DialogsPool.ShowDialog(RateItDialog.Show(()=> {
				if(AssemblySettings.Instance.IsFree){
					SceneController.Instance.DialogsPool.ShowDialog(FullVersionDialog.Show(() => closeAction()));
				}else{
                	closeAction();
				}
			}));
        }
    }

    public override Vector3 Size
    {
        get
        { 

            // Two buttons plus one margin wide, two rows plus one margin tall: with default sizes,
            // 280+280+12=572 by 114+114+20=248.
            return new Vector3(_menuButton.Size.x + _againButton.Size.x + X_SOCIAL_MARGIN, _menuButton.Size.y + _facebookButton.Size.y + Y_SOCIAL_MARGIN);
        }
    }

    /// <summary>
    /// Each button begins at a random time between timeStep*startSlot and timeStep*startSlot + 0.3.
    /// The post-increment in the upper bound moves Menu and Again one slot later each.
    /// Example: timeStep 0.1, startSlot = 9 gives share 0.9–1.2, Menu 1.0–1.3, Again 1.1–1.4.
    /// </summary>
    public void AnimateIn(float timeStep, int startSlot)
    {
		// startSlot is a value parameter, so its increments below stay local to this call. The
		// share buttons draw their start times from the same first window.
		if(	!_fbOnly){
	        Animations.HorizontalFlipIn(_twitterButton, UnityEngine.Random.Range(timeStep * startSlot, timeStep * startSlot + 0.3f));
	        Animations.HorizontalFlipIn(_vkButton, UnityEngine.Random.Range(timeStep * startSlot, timeStep * startSlot + 0.3f));
		}
        Animations.HorizontalFlipIn(_facebookButton, UnityEngine.Random.Range(timeStep * startSlot, timeStep * startSlot++ + 0.3f));	

        Animations.HorizontalFlipIn(_menuButton, UnityEngine.Random.Range(timeStep * startSlot, timeStep * startSlot++ + 0.3f));
        // Again is animated last, and only its completion callback sets TouchEnabled back to true.
        Animations.HorizontalFlipIn(_againButton, UnityEngine.Random.Range(timeStep * startSlot, timeStep * startSlot++ + 0.3f), ()=>{
            SceneController.Instance.TouchEnabled = true;
        });
    }
}
