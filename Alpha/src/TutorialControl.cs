/*
 * Shows a tutorial character with a speech cloud, an optional pointing hand and an optional voice,
 * and steps through a queue of messages. AddStep enqueues a step and loads it at once only when
 * nothing has been loaded yet. Each Load starts a timer coroutine that calls Skip after the voice
 * length (or 10 seconds) plus one second. Skip runs the shown step's callback, then either loads
 * the next queued step once the cloud closes or, with the queue empty, animates everything out and
 * destroys the object. In cheat mode a press skips the current step early.
 */
using Alpha;
using UnityEngine;
using TouchScript.Gestures;
using System;
using System.Collections;
using System.Collections.Generic;
using Action = System.Action;

public class TutorialControl : KGUI
{
    public class Data
    {
        public string    Text;
        public AudioClip Voice;
        public Vector3?  Hand;
        public bool      FlipHand;
        public Action    CallBack;
    }

    /// <summary>
    /// The man sprite sits this many units above the bottom of the target screen, and the collider
    /// offset subtracts the same amount.
    /// </summary>
    private const int BOTTOM_OFFSET = 250;

    private static TutorialControl _instance;
    /// <summary>
    /// Created on first access as a new "Tutor" object; Unity's null check also treats a destroyed
    /// instance as null, so a new one is made after the old one is destroyed.
    /// </summary>
    public static TutorialControl Instance
    {
        get
        { 
            if (_instance == null)
                _instance = new GameObject("Tutor").AddComponent<TutorialControl>();

            return _instance;
        }
    }

    public TalkCloud           Cloud;
    /// <summary>
    /// Only steps still waiting are queued; the step on screen has already been dequeued, and its
    /// callback is held in _callBack.
    /// </summary>
    public Queue<Data>         Steps = new Queue<Data>();
    private KSprite            _man;
    private KSprite            _arrow;
    private Action             _callBack;
    /// <summary>
    /// Set once the exit animation starts, so a press in cheat mode no longer skips.
    /// </summary>
    private bool               _destroying;
    /// <summary>
    /// Kept so that a manual skip can stop the pending timer; otherwise the timer would call Skip
    /// again later.
    /// </summary>
    private IEnumerator        _destroyCoroutine;

    #region KGUI impl

    public override int Layer
    {
        get
        {
            return gameObject.layer;
        }

        // Needs Load(Data) to have run first, because it writes to _man, _arrow and Cloud.
        set
        {
            gameObject.layer = value;
            _man.gameObject.layer = value;
            _arrow.Layer = value;
            Cloud.Layer = value;
        }
    }

    /// <summary>
    /// Only the Load(Data) overload can be used.
    /// </summary>
    public override void Load()
    {
        throw new NotSupportedException("Loading TutorialControl without parameters doesn't supported!");
    }

    #endregion

    public void Load(Data data)
    {
        _callBack = data.CallBack;
        // The man, his collider and the cheat gesture are built once; later steps reuse them.
        if (_man == null)
        {
            _man = new GameObject("Man").AddComponent<KSprite>();
            _man.transform.parent   = transform;
            _man.SortingOrder       = 2;
            _man.transform.position = new Vector3(
                Help.TargetScreenMax.x, Help.TargetScreenZero.y + BOTTOM_OFFSET, -5f);
            _man.CollectionPath = "Atlases/Tutorial/Tutorial";
            _man.SpritePath     = "TutorMan";
            _man.Load();

            var collider     = _man.gameObject.AddComponent<BoxCollider2D>();
            // Relative to the man, the screen-sized box is moved half a screen width left and half
            // a screen height up, less BOTTOM_OFFSET, which cancels his raised position.
            collider.center  = new Vector2(Help.TargetScreenSize.x * -0.5f, Help.TargetScreenSize.y * 0.5f - BOTTOM_OFFSET);
            collider.size    = Help.TargetScreenSize;

            if (AssemblySettings.Instance.CheatMode)
            {
                gameObject.AddComponent<PressGesture>().StateChanged += delegate(object sender, GestureStateChangeEventArgs e)
                {
                    // Reacts only when the press ends, and not while the control is already
                    // exiting.
                    if (e.State == Gesture.GestureState.Ended && !_destroying)
                    {
                        // Stop voice
                        SceneController.Instance.AudioManager.StopVoice();
                    
                        // Stopping the timer first prevents a second Skip for the same step.
                        if (_destroyCoroutine != null)
                        {
                            StopCoroutine(_destroyCoroutine);
                            _destroyCoroutine = null;
                        }
                    
                        Skip();
                    }
                };
            }
        }
        // A new cloud and arrow are made for every step.
        CreateCloud(data.Text);

        // On the first step the man scales in and then opens the cloud; on later steps only the
        // new cloud animates in.
        if (!_isLoaded)
        {
            base.Load();
            AnimateIn();
        }
        else
            Cloud.AnimateIn();

        if (data.Hand != null)
        {
            // The hand stores itself in TutorialHand.Instance, which Skip uses to remove it before
            // the next step.
            new GameObject("Hand").AddComponent<TutorialHand>().Load(data.Hand.Value, data.FlipHand);
        }

        // The voice starts after 0.5 s, and the timer waits for the clip length plus one second,
        // so a 3 s clip skips at 4 s. With no voice it skips at 11 s.
        if (data.Voice != null)
        {
            SceneController.Instance.AudioManager.PlayVoiceDelayed(data.Voice, 0.5f);
            _destroyCoroutine = DestroyAsync(data.Voice.length);
        }
        else
            _destroyCoroutine = DestroyAsync(10);

        StartCoroutine(_destroyCoroutine);
    }

    public void AddStep(string text, AudioClip voice = null, Action callBack = null, Vector3? handTarget = null, bool flipHand = false)
    {
        Steps.Enqueue(new Data
        {
            Text     = text,
            Voice    = voice,
            Hand     = handTarget,
            FlipHand = flipHand,
            CallBack = callBack
        });

        // While a step is showing, the new one waits in the queue until Skip dequeues it.
        if (!_isLoaded)
            Load(Steps.Dequeue());
    }

    public void CreateCloud(string text)
    {
        var txt = new GameObject("Text").AddComponent<KText>();
        txt.transform.parent  = transform;
        txt.SortingOrder      = SortingOrder;
        txt.AnchorPoint       = TextAnchor.MiddleCenter;
        txt.FontPath          = "Fonts/Myrad/Myrad30data";
        txt.Formatting        = true;
        txt.Color             = Color.white;
        txt.Text              = text;
        txt.MaxWidth          = Help.TargetScreenSize.x * 0.8f;
        txt.Formatting        = true;
        txt.Load();

        // The cloud is placed 5% of the screen width in from the right edge and 330 units above
        // the man.
        Cloud = TalkCloud.Create(
                    gameObject,
                    txt,
                    new Vector3(Help.TargetScreenMax.x - Help.TargetScreenSize.x * 0.05f, _man.transform.position.y + 330, 0),
                        "Atlases/Tutorial/Tutorial", "Cloud", Palette.Darkness, true, true);

        // The arrow is a child of the cloud, 150 units left of its centre and slightly in front.
        _arrow = new GameObject("Arrow").AddComponent<KSprite>();
        _arrow.transform.parent     = Cloud.transform;
        _arrow.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        _arrow.SortingOrder         = 2;
        _arrow.transform.localPosition = new Vector3(-150, 0, -4);
        _arrow.Color                   = Palette.Darkness;
        _arrow.CollectionPath          = "Atlases/Tutorial/Tutorial";
        _arrow.SpritePath              = "Arrow";   
        _arrow.Load();
    }

    public void AnimateIn()
    {
        // Both start at zero scale. The man grows to full size over 0.5 s with an elastic ease,
        // and the cloud animates in only after that finishes.
        _man.transform.localScale = new Vector3(0, 0, 0);
        Cloud.transform.localScale = new Vector3(0, 0, 0);

        _man.RunAction(new ActionSequence(
            new ActionEaseElasticOut(
                new ActionScaleTo(new Vector3(1, 1, 1), 0.5f), 0.7853982f), 
            new ActionCallFunc(delegate (IActionTarget target)
            {
                Cloud.AnimateIn();
            })
        ));
    }

    public void Destroy()
    {
        _destroying = true;
        // The cloud closes with no delay. Then, after 0.3 s, the man shrinks over 0.5 s, and only
        // then is the whole game object removed, using Unity's Destroy rather than this method.
        Cloud.Destroy(delegate
        {
            _man.RunAction(new ActionSequence(
                new ActionDelay(0.3f),
                new ActionEaseElasticIn(
                    new ActionScaleTo(new Vector3(0, 0, 0), 0.5f), -0.7853982f), 
                new ActionCallFunc(delegate(IActionTarget target)
                {
                    Destroy(gameObject);
                })
            ));
        }, 0f);
    }

    public void Skip()
    {
        // On the last step the callback runs before the exit animation, and it is cleared so it
        // runs only once.
        if (Steps.Count == 0)
        {
            if (_callBack != null)
            {
                _callBack();
                _callBack = null;
            }
            
            Destroy();
        }
        else
        {
            if (TutorialHand.Instance != null)
            {
                Animations.DestroyHand(TutorialHand.Instance);
            }
                    

            // The callback of the finished step runs after the cloud closes. Loading the next step
            // then replaces _callBack with that step's callback.
            Cloud.Destroy(delegate
            {
                if (_callBack != null)
                {
                    _callBack();
                    _callBack = null;
                }

                Load(Steps.Dequeue());
            }, 1f);
        }
    }

    private IEnumerator DestroyAsync(float delay)
    {
        // The extra second gives the voice time to finish after its 0.5 s start delay.
        yield return new WaitForSeconds(delay + 1);

        Skip();
    }
}
