/*
 * A hand sprite that points at a tutorial target. Load places it, scales it in with an elastic
 * ease, and then moves it 20 units down and back up forever. Awake stores the newest instance in
 * the static Instance field so other code can find it and remove it.
 */
using System;
using UnityEngine;
using Alpha;

public class TutorialHand : KSprite
{
    public static TutorialHand Instance;

    void Awake()
    {
        Instance = this;
    }

    #region KGUI impl

    /// <summary>
    /// Only the overload taking a position can be used.
    /// </summary>
    public override void Load()
    {
        throw new NotSupportedException("Loading TutorialControl without parameters doesn't supported!");
    }

    #endregion

    public void Load(Vector3 position, bool flip = false)
    {
        SortingOrder = 2;
        transform.localPosition = position;
        CollectionPath = "Atlases/Tutorial/Tutorial";
        SpritePath     = "Hand";
        base.Load();

        transform.localScale = new Vector3(0, 0, 0);
        // Flipping mirrors the hand vertically and reverses the motion: unflipped it moves down 20
        // and back, flipped it moves up 20 first. Each half takes 0.5 s.
        Sprite.FlipY = flip;

        RunAction(new ActionSequence(
            new ActionEaseElasticOut(
                new ActionScaleTo(new Vector3(1, 1, 1), 0.5f), 0.7853982f), 
            new ActionCallFunc(delegate (IActionTarget target)
            {
                RunAction(new ActionRepeatForever(new ActionSequence(
                    new ActionEaseExponentialOut(new ActionPositionBy(
                        0, flip ? 20 : -20, 0, 0.5f)),
                    new ActionEaseExponentialIn(new ActionPositionBy(
                        0, flip ? -20 : 20, 0, 0.5f))))); 
            })
        ));
    }
}
