/*
 * Speech-bubble popup that wraps a KGUI content control. Create places it under a parent, and Load
 * sizes a sliced sprite around the content with border padding, parents the content to it and can
 * add a screen-wide collider whose press closes the cloud. AnimateIn and Destroy scale the sprite
 * with elastic easing and keep touch disabled until their sequence ends. Destroy then removes the
 * object. All animation runs through one sprite action target, which OnDestroy stops.
 */
using System;

using UnityEngine;

using TouchScript.Gestures;

using Alpha;
using Action = System.Action;

public class TalkCloud : UnityObject {
    /// <summary>
    /// Sorting order given to both the bubble sprite and its content.
    /// </summary>
    public const int ORDER =3;
    /// <summary>
    /// Padding as a fraction of the sprite's initial bounds width; the top uses THIN_BORDER when
    /// the cloud is thin.
    /// </summary>
    private const float BORDER = 0.4f;
    private const float THIN_BORDER = 0.22f;
    
    public tk2dSlicedSprite	Sprite;
    public KGUI				Content;

    private bool _flip;
    private ActionTk2dBaseSpriteTarget _cloudTarget;

    private bool _destroying;

    private bool _thin;
    /// <summary>
    /// Only UpperLeft and LowerLeft place the content in Load; any other anchor leaves it where it
    /// was when reparented.
    /// </summary>
    private tk2dBaseSprite.Anchor _anchor;
    
    // Caution! Only for init
    public int Layer {
        get { return gameObject.layer; }
        set {
            gameObject.layer = value;
            Content.Layer = value;
        }
    }

    /// <summary>
    /// The fields are set before Load because Load reads the content, flip, thin flag and anchor.
    /// </summary>
    public static TalkCloud Create(GameObject parent, KGUI content, Vector3 localPosition, string atlas, string sprite, Color cloudColor, bool flip = false, bool center = true, bool buildCollider = true, bool thin = true, tk2dBaseSprite.Anchor anchor = tk2dBaseSprite.Anchor.UpperLeft) {
        var cloud = new GameObject("Cloud").AddComponent<TalkCloud>();
        
        cloud.transform.parent 		 = parent.transform;
        cloud.transform.localPosition = localPosition;
        
        cloud.Content 				 = content;
        cloud._flip					 = flip;
        cloud._thin					 = thin;
        cloud._anchor				 = anchor;
        
        cloud.Load(atlas, sprite, cloudColor, center, buildCollider);
        return cloud;
    }
    
    private void Load(string atlas, string sprite, Color cloudColor, bool center, bool buildCollider) {
        Sprite = gameObject.AddComponent<tk2dSlicedSprite>();
        Sprite.SetSprite(Resources.Load<tk2dSpriteCollectionData>(atlas), sprite);
        Sprite.anchor = _anchor;
        Sprite.SetBorder(BORDER, THIN_BORDER, BORDER, BORDER);
        Sprite.color = cloudColor;
        Sprite.SortingOrder = ORDER;

        // The bounds are measured before the dimensions change, so all four paddings come from the
        // sprite's initial width, top and bottom included.
        Bounds cloudBounds = Sprite.GetBounds();

        float lOffset = cloudBounds.size.x * BORDER;
        float rOffset = cloudBounds.size.x * BORDER;
        // For a bounds width of 100: left, right and bottom get 40, and the top gets 22 (thin) or
        // 40. That gives xOffset 80 and yOffset 62 (thin).
        float tOffset = cloudBounds.size.x * (_thin ? THIN_BORDER : BORDER);
        float bOffset = cloudBounds.size.x * BORDER;

        float xOffset = lOffset + rOffset;
        float yOffset = tOffset + bOffset;

        if (_flip) {
            Sprite.FlipX  = true;
        }

        Vector3 contentSize = Content.Size;
        // The bubble becomes the content size plus the padding on each axis.
        Sprite.dimensions = new Vector2(contentSize.x + xOffset, contentSize.y + yOffset);

        Content.transform.parent = Sprite.transform;
        switch (_anchor) {
            // The content centre goes right by half its width plus rOffset and down by half its
            // height plus bOffset. A flipped cloud moves it left by the whole padded width to
            // mirror it. The z of -1.1 keeps it ahead of the sprite.
            case tk2dBaseSprite.Anchor.UpperLeft: Content.transform.localPosition = new Vector3(contentSize.x * 0.5f + rOffset - (_flip ?  contentSize.x + xOffset : 0.0f), contentSize.y * -0.5f - bOffset, -1.1f); break;
            case tk2dBaseSprite.Anchor.LowerLeft: Content.transform.localPosition = new Vector3(contentSize.x * 0.5f + rOffset - (_flip ?  contentSize.x + xOffset : 0.0f), contentSize.y *  0.5f + tOffset, -1.1f); break;
        }
        Content.SortingOrder = ORDER;
        
        // Shifts the content left by half its width, so its left edge sits where its centre would
        // have been.
        if (!center) {
            Content.transform.Translate(contentSize.x * -0.5f, 0.0f, 0.0f);
        }
        
        _cloudTarget = new ActionTk2dBaseSpriteTarget(Sprite, true, true);
        
        if (buildCollider) {
            var collider = gameObject.AddComponent<BoxCollider2D>();
            // The collider is centred on the screen centre relative to the cloud and sized to the
            // whole screen, so a press anywhere closes it. The _destroying flag makes the close
            // happen only once.
            collider.center = Help.ScreenCenter - new Vector3(transform.position.x, transform.position.y, transform.position.z);
            collider.size = Help.TargetScreenSize;

            var pressGesture = gameObject.AddComponent<PressGesture>();
            pressGesture.StateChanged += (sender, e) => {
                if (e.State == Gesture.GestureState.Ended && !_destroying) {
                    _destroying = true;
                    Destroy(null);
                }
            };
        }
    }
    
    /// <summary>
    /// Starts the cloud at zero scale and grows it to 1 over 0.5 s with elastic easing. Touch is
    /// disabled until the callback step.
    /// </summary>
    public void AnimateIn(Action callBack = null) {
        SceneController.Instance.TouchEnabled = false;
        transform.localScale = new Vector3(0.0f, 0.0f, 1.0f);
        
        _cloudTarget.RunAction(
            new ActionSequence(
                new ActionEaseElasticOut(
                    new ActionScaleTo(
                        new Vector3(1.0f, 1.0f, 1.0f),
                        0.5f
                    ),
                    0.7853982f
                ),
                new ActionCallFunc(
                    (target) => {
                        SceneController.Instance.TouchEnabled = true;
                        if (callBack != null)
                            callBack();
                    }
                )
            )
        );
    }
    
    /// <summary>
    /// Shrinks the cloud to zero over 0.4 s, waits callBackDelay, then re-enables touch, invokes
    /// the callback and destroys the object. The press gesture calls this with no callback.
    /// </summary>
    public void Destroy(Action callBack, float callBackDelay = 0) {
        SceneController.Instance.TouchEnabled = false;

        _cloudTarget.RunAction(
            new ActionSequence(
                new ActionEaseElasticIn(
                    new ActionScaleTo(
                        new Vector3(0.0f, 0.0f, 1.0f),
                        0.4f
                    ),
                    -0.7853982f
                ),
                new ActionDelay(callBackDelay),
                new ActionCallFunc(
                    (target) => {
                        SceneController.Instance.TouchEnabled = true;
                         if (callBack != null)
                            callBack();
                        Destroy(gameObject);
                    }
                )
            )
        );
    }

    /// <summary>
    /// Reports the padded bubble bounds, not the content size.
    /// </summary>
    public Vector3 Size {
        get {
            return Sprite.GetBounds().size;
        }
    }
    
    /// <summary>
    /// Stops any actions still queued on the sprite target when the object goes away, including a
    /// destroy that happens mid-animation.
    /// </summary>
    protected void OnDestroy() {
        _cloudTarget.StopAllActions();
    }
}
