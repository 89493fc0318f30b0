/*
 * Shows and hides a page by zooming and fading. In the hidden state every non-background target is
 * fully transparent, scaled to a fixed factor and pushed away from a center point, while
 * background targets only fade. The base class tweens each target between that state and its
 * captured reference. This class picks the easing for each channel and, through OnAfterRunAction,
 * staggers the targets' start times. Direction decides whether hiding reuses the showing factors
 * or their inverses.
 */
using UnityEngine;

namespace Alpha
{
    public class VisibleActionScalePage : VisibleAction
    {    
        /// <summary>
        /// Overshoot passed to the Back easings; it has no effect in Exponental mode.
        /// </summary>
        float _overshoot = 1;
        float _scaleFactor;
        float _distanceSpread = 1.5f;
        protected float _timeSpread;
        Vector2 _centerPoint;
        public enum Directions { Linear, Reflexive };
        /// <summary>
        /// EaseMode defaults to Back, the first member.
        /// </summary>
        public enum EaseModes { Back, Exponental};
        public EaseModes EaseMode;
        public Directions Direction = Directions.Reflexive;
        public VisibleActionScalePage(float duration, Vector3 centerPoint, float scaleFactor = 1.4f) : base(duration)
        {
            _centerPoint = centerPoint;
            _scaleFactor = scaleFactor;
        }

        public float ScaleFactor
        {
            get { return _scaleFactor; }
            set
            {
                _scaleFactor = value;
            }
        }

        public float Overshoot
        {
            get { return _overshoot; }
            set
            {
                _overshoot = value;
            }
        }

        public float TimeSpread
        {
            get
            {
                return _timeSpread;
            }
            set
            {
                _timeSpread = value;
            }
        }

        public float DistanceSpread
        {
            get
            {
                return _distanceSpread;
            }
            set
            {
                _distanceSpread = value;
            }
        }

        /// <summary>
        /// Example with the defaults 1.4 and 1.5, center (5, 3) and a reference at (7, 3): the
        /// offset 2 becomes 2 × 1.5 × 1.4 = 4.2, so the hidden x is 9.2 and the scale is (1.4, 1.4,
        /// 1). Hiding in Linear mode inverts both factors, giving an offset of 2 / 2.1 ≈ 0.95 and a
        /// scale of about 0.71. The scale is absolute, not a multiple of the reference scale.
        /// </summary>
        protected override VisibleActionTargetConfig CalculateInvisibleData(IActionTarget target, 
            VisibleActionTargetConfig reference, 
            VisibleActionTargetGroups group, bool beforeShow)
        {
            float scaleFactor = _scaleFactor;
            float distanceSpread = _distanceSpread;
            if (!beforeShow && Direction == Directions.Linear)
            {
                scaleFactor = 1.0f / _scaleFactor;
                distanceSpread = 1.0f / _distanceSpread;
            }
            VisibleActionTargetConfig cfg = reference;
            // Every group, Background included, fades to or from transparent white. On a show, the
            // color tweens from this value to the reference color.
            cfg.Color = new Color(1, 1, 1, 0);
            if (group != VisibleActionTargetGroups.Background)
            {
                cfg.Scale = new Vector3(scaleFactor, scaleFactor, 1);
                cfg.Position.x = _centerPoint.x + (reference.Position.x - _centerPoint.x) * distanceSpread * scaleFactor;
                cfg.Position.y = _centerPoint.y + (reference.Position.y - _centerPoint.y) * distanceSpread * scaleFactor;
                cfg.Position.z = reference.Position.z;
            }
            return cfg;
        } 

        /// <summary>
        /// Exponental eases out in both directions. Back overshoots past the end when showing and
        /// pulls back before leaving when hiding.
        /// </summary>
        protected override ActionInterval MakePositionAction(IActionTarget target, 
            Vector3 from, Vector3 to, VisibleActionTargetGroups group, bool visible) 
        {
            ActionInterval result = new ActionPositionTo(to, _duration);
            if (EaseMode == EaseModes.Exponental)
            {
                result = new ActionEaseExponentialOut(result);
            }
            else if (visible)
            {
                result = new ActionEaseBackOut(result, _overshoot);
            }
            else
            {
                result = new ActionEaseBackIn(result, _overshoot);
            }
            return result;
        }

        protected override ActionInterval MakeRotationAction(IActionTarget target,
            Vector3 from, Vector3 to, VisibleActionTargetGroups group, bool visible)
        {
            ActionInterval result = new ActionRotateTo(to, _duration);
            if (EaseMode == EaseModes.Exponental)
            {
                result = new ActionEaseExponentialOut(result);
            }
            else if (visible)
            {
                result = new ActionEaseBackOut(result, _overshoot);
            }
            else
            {
                result = new ActionEaseBackIn(result, _overshoot);
            }
            return result;
        }

        protected override ActionInterval MakeScaleAction(IActionTarget target, 
            Vector3 from, Vector3 to, VisibleActionTargetGroups group, bool visible)
        {
            ActionInterval result = new ActionScaleTo(to, _duration);
            if (EaseMode == EaseModes.Exponental)
            {
                result = new ActionEaseExponentialOut(result);
            }
            else if (visible)
            {
                result = new ActionEaseBackOut(result, _overshoot);
            }
            else
            {
                result = new ActionEaseBackIn(result, _overshoot);
            }
            return result;
        }

        /// <summary>
        /// Color never uses Back easing, so alpha does not overshoot. It eases out when showing and
        /// in when hiding, unless Exponental forces ease-out.
        /// </summary>
        protected override ActionInterval MakeColorAction(IActionTarget target, 
            Color from, Color to, VisibleActionTargetGroups group, bool visible)
        {
            ActionInterval result = new ActionColorTo(to, _duration);
            if (EaseMode == EaseModes.Exponental)
            {
                result = new ActionEaseExponentialOut(result);
            }
            else if (visible)
            {
                result = new ActionEaseExponentialOut(result);
            }
            else
            {
                result = new ActionEaseExponentialIn(result);
            }
            return result;
        }
                                         

		/// <summary>
		/// Example: with Predelay 0.2, TimeSpread 0.05 and three animated targets, the targets
		/// start after 0.2, 0.25 and 0.3 seconds. RunAction resets Delay on each run, so the
		/// stagger does not build up across runs.
		/// </summary>
		protected override void OnAfterRunAction(IActionTarget target, VisibleActionTargetGroups group, bool visible)
		{
			Delay += _timeSpread;
		}   
    }
}
