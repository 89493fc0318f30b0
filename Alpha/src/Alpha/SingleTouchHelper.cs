/*
 * Shares one touch among several targets so that only the first touch seen is acted on while it
 * lasts. Handle claims the first active touch of a gesture when none is held, or accepts the
 * target if the gesture still contains the held touch, and each acceptance adds the target to a
 * list. Release removes a target once the held touch has left the gesture, and the claim ends when
 * the list is empty. IsHandled returns the held TouchPoint for a registered target. All state is
 * static, so every caller shares one claim.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TouchScript;
using TouchScript.Gestures;

namespace Alpha
{
    internal static class SingleTouchHelper
    {
        /// <summary>
        /// -1 means no touch is held.
        /// </summary>
        static private int _touchId = -1;
        static private List<UnityEngine.Object> _targets = new List<UnityEngine.Object>();

        static private bool ContainsTouchId(Gesture gesture)
        {
            // does old touch exists?
            foreach (TouchPoint p in gesture.ActiveTouches)
            {
                if (p.Id == _touchId)
                {
                    return true;
                }
            }
            
            return false;
        }

        static public bool Handle(UnityEngine.Object target, Gesture gesture)
        {
            // if no handled touches, register new
            if (_touchId == -1)
            {
                // if also no active touches, skip state
                if (gesture.ActiveTouches.Count == 0)
                {
                    return false;
                }
                
                // yay, found touch...
                _touchId = gesture.ActiveTouches[0].Id;
                // A target accepted twice is listed twice and needs two releases.
                _targets.Add(target);
                return true;
            }
            
            // proceed is old touch exists...
            if (ContainsTouchId(gesture))
            {
                _targets.Add(target);
                return true;
            }
            
            return false;
        }

        static public bool Release(UnityEngine.Object target, Gesture gesture)
        {
            if (_touchId == -1)
            {
                return false;
            }
            
            // proceed is old touch exists...
            if (gesture != null && ContainsTouchId(gesture))
            {
                return false;
            }

			bool result = _targets.Remove(target);
            // With two targets registered, the first release keeps the touch held and the second
            // resets _touchId to -1.
            if (_targets.Count == 0)
            {
                _touchId = -1;
            }

			return result;
        }

        static public TouchPoint IsHandled(UnityEngine.Object target, Gesture gesture)
        {
            // Stays null when no touch is held, the target is not registered, or the gesture no
            // longer lists the held touch.
            TouchPoint result = null;
            if (_touchId != -1)
            {
                if (_targets.Contains(target))
                {
                    foreach (TouchPoint tp in gesture.ActiveTouches)
                    {
                        if (tp.Id == _touchId)
                        {
                            result = tp;
                            break;
                        }
                    }
                }
            }
            
            return result;
        }
    }
}
