/*
 * Slides the old scene out and the new scene in horizontally over 0.5 seconds, then runs the base
 * cleanup once the new scene's move has finished.
 */
using Alpha;
using System;
using UnityEngine;

public class LinearSceneTranslator : SceneTranslator
{
    public enum Type
    {
        Left,Right
    }

    private Type _type;
    public LinearSceneTranslator(Type type)
    {
        _type = type;
    }

    public override void AnimateTranslation()
    {
        // Right gives a positive offset, so both scenes move right; Left moves them left by the
        // same width.
        float xOffset = _type != Type.Left ? Help.TargetScreenSize.x : -Help.TargetScreenSize.x;
        // The new scene first steps one width the opposite way, so its move ends back at its
        // starting position.
        NewScene.transform.Translate(-xOffset, 0, 0);
        new ActionTransformTarget(OldScene.transform, true).RunAction(new ActionEaseExponentialInOut(new ActionPositionBy(new Vector3(xOffset, 0, 0), 0.5f)));
        new ActionTransformTarget(NewScene.transform, true).RunAction(new ActionSequence(
            new ActionEaseExponentialInOut(new ActionPositionBy(new Vector3(xOffset, 0, 0), 0.5f)),
            new ActionCallFunc((target) => 
            {
                base.AnimateTranslation();
            })));
    }
}
