/*
 * Base behaviour for a full-screen modal dialog that animates in, waits, then animates out and
 * destroys itself. Awake centers it, creates its show and hide scale-page actions and registers a
 * full-screen shade as a Background target. ShowModal stores the result callback and runs the show
 * action. ReturnResult runs the hide action and then ReturnResultCallback, which pops the dialog,
 * destroys it and hands the result to the stored callback.
 */
using Alpha;
using TouchScript.Gestures;
using TouchScript.Hit;
using UnityEngine;
using System;

public class UIModalDialog : UnityObject
{
    #region SFX
    public static AudioClip ShowDialogDefaultSfx;
    public static AudioClip HideDialogDefaultSfx;   
    #endregion

    #region Statics
    public static string SortingLayerName = "Modal";
    /// <summary>
    /// Incremented by every ShowModal call.
    /// </summary>
    public static int OpenedDialogsCounter;
    #endregion

    #region Private Fields
    private EventHandler _resultCallback;
    private VisibleActionTargets _actionTargets;
    protected VisibleAction _showAction;
    protected VisibleAction _hideAction;
    protected GameObject _shade;
#endregion

    #region Public Variables

    public AudioClip ShowDialogSfx;
    public AudioClip HideDialogSfx;
    /// <summary>
    /// Seconds before the show animation starts; the hide animation runs with no delay.
    /// </summary>
    public float Predelay;

#endregion

    #region Properties
    /// <summary>
    /// Created on first use with room for 10 entries. Awake adds the shade through it, so an
    /// override must return a usable set by then.
    /// </summary>
    protected virtual VisibleActionTargets ActionTargets
    {
        get
        {
            if (_actionTargets == null)
            {
				_actionTargets = new VisibleActionTargets(10);
            }
            return _actionTargets;
        }
    }

    public VisibleAction ShowAction
    {
        get { return _showAction; }
        set
        {
            _showAction = value;
        }
    }

    public VisibleAction HideAction
    {
        get { return _hideAction; }
        set
        {
            _hideAction = value;
        }
    }
    #endregion

    #region Overrides
    protected virtual void Start()
    {
        
    }

    protected virtual void Update()
    {
        
    }
    #endregion

    #region Monobehaviour callbacks
    protected virtual void Awake()
    {
        // Screen size in world units. Example: 1024 × 768 pixels at 100 pixels per meter gives
        // 10.24 × 7.68, so the dialog and the zoom center sit at (5.12, 3.84).
        Vector2 resolution = SceneController.Instance.CameraResolution() / SceneController.Instance.PixelsPerMeter;
	    transform.position = new Vector3(resolution.x / 2, resolution.y / 2, transform.position.z);


        // Show and hide use separate instances because each VisibleAction keeps its own run state.
        _showAction = new VisibleActionScalePage(0.4f, resolution / 2,1.4f);
        _hideAction = new VisibleActionScalePage(0.4f, resolution / 2, 1.4f);

        BoxCollider boxCollider = gameObject.AddComponent<BoxCollider>();
		boxCollider.size = new Vector3(resolution.x, resolution.y, 0.1f);
		boxCollider.isTrigger = true;
        gameObject.AddComponent<TapGesture>();

        _shade = new GameObject("Shade");
	    _shade.AddComponent<MeshFilter>().sharedMesh = RuntimeTools.CreateFullScreenMesh();
	    MeshRenderer shadeRenderer = _shade.AddComponent<MeshRenderer>();
	    shadeRenderer.sharedMaterial = RuntimeTools.ShadeMaterial;
	    shadeRenderer.castShadows = false;
	    shadeRenderer.receiveShadows = false;
	    shadeRenderer.sortingLayerName = UIModalDialog.SortingLayerName;
	    // Order -1 draws the shade under renderers at order 0 or above in the Modal layer.
	    shadeRenderer.sortingOrder = -1;
	    shadeRenderer.transform.parent = transform;
        // As a Background target the shade only fades in and out; the scale page neither moves nor
        // scales it.
        ActionTargets.Add(new ActionMeshRendererTarget(shadeRenderer, false), VisibleActionTargetGroups.Background);
        BoxCollider2D shadeCollider = _shade.AddComponent<BoxCollider2D>();
        shadeCollider.size = new Vector2(resolution.x, resolution.y);
        shadeCollider.isTrigger = true;
        Untouchable untouchable = _shade.AddComponent<Untouchable>();
        untouchable.DiscardTouch = true;
    }
    #endregion

    #region Show / Hide
    
    internal virtual void InternalShow(EventHandler animationCallback = null)
    {
        // Falls back to the shared default clip when the dialog has none. With no show action the
        // callback runs at once, so the modal flow still goes on.
        if (_showAction != null)
        {
            SceneController.Instance.AudioManager.PlaySfx(ShowDialogSfx != null ? ShowDialogSfx : ShowDialogDefaultSfx);
            _showAction.RunAction(ActionTargets, true, animationCallback, Predelay);
        }
       else if (animationCallback != null) animationCallback(this, null);
    }

    internal virtual void InternalHide(EventHandler animationCallback = null)
    {
        if (_hideAction != null)
        {
            SceneController.Instance.AudioManager.PlaySfx(HideDialogSfx != null ? HideDialogSfx : HideDialogDefaultSfx);
            _hideAction.RunAction(ActionTargets, false, animationCallback);
        }
        else if (animationCallback != null) animationCallback(this, null);
    }
   

    public virtual void ShowModal(EventHandler resultCallback)
    {
        OpenedDialogsCounter++;
        transform.Translate(0,0,-5.1f);
        // Stored before the show starts, and called only from ReturnResultCallback.
        _resultCallback = resultCallback;
        InternalShow(ShowModalCallback);
    }

    /// <summary>
    /// The hide action's own sender and arguments are dropped; only e is passed through.
    /// </summary>
    protected virtual void ReturnResult(EventArgs e)
    {
        // The result goes on to the result callback once the dialog is hidden.
        InternalHide((sender, args) => ReturnResultCallback(sender, e));
    }
    #endregion

    #region Callbacks
    /// <summary>
    /// Empty hook that runs when the show animation ends.
    /// </summary>
    protected virtual void ShowModalCallback(object sender, EventArgs e)
    {
    }

    /// <summary>
    /// The callback is taken and cleared before Destroy so it fires only once. Unity defers Destroy
    /// to the end of the frame, so the object is still live when the callback runs. e is the result
    /// that ReturnResult was given.
    /// </summary>
    protected virtual void ReturnResultCallback(object sender, EventArgs e)
    {
        SceneController.Instance.PopModalDialog(this); 
        var callback = _resultCallback;
        _resultCallback = null;
        Destroy(gameObject);
        if (callback != null) callback(this, e);
    }
    #endregion
}
