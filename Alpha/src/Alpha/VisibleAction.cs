/*
 * Plays a show or hide animation over a set of targets and reports a single callback when all of
 * it has ended. RunAction copies each target's current position, scale and color as its reference
 * and asks CalculateInvisibleData for the hidden state. It then starts one tagged tween for each
 * channel that differs, and each tween ends in FinalizeIntervalAction. That method counts the
 * tweens down, and the last one calls FinalizeAction, which snaps the targets, restores touch and
 * fires the callback. InterruptAction ends a run early through the same FinalizeAction.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Alpha
{
    public class VisibleAction
    {
        #region Constants
        /// <summary>
        /// Each channel has its own tag, so FinalizeAction can stop exactly the tweens this class
        /// started on a target.
        /// </summary>
        public const int ActionPositionDefaultTag = 455;
        public const int ActionRotationDefaultTag = 456;
        public const int ActionScaleDefaultTag = 457;
        public const int ActionColorDefaultTag = 458;
        #endregion
        #region Fields
        protected float _duration;
        /// <summary>
        /// Non-null from the start of a run that has targets until FinalizeAction, which is what
        /// IsRunning reports. It holds only the targets that got at least one tween.
        /// </summary>
        private List<VisibleActionTarget> _targetsInProcess;
        private int _actionsCount;
        private bool _interrupted;
        private bool _savedTouchEnabled;
        /// <summary>
        /// Per-run copy of the touch decision, so FinalizeAction restores TouchEnabled only if this
        /// run turned it off.
        /// </summary>
        private bool _ignoreTouchSuppressing;
        private EventHandler _callback;
        #endregion
        #region Public variables
        /// <summary>
        /// Start delay for tweens created next. RunAction resets it from its argument on each run,
        /// and subclasses may raise it between targets.
        /// </summary>
        protected float Delay;
        public bool IgnoreTouchSuppressing;
        #endregion
        #region Constructors
        protected VisibleAction(float duration)
        {
            _duration = duration;
            if (_duration <= 0)
            {
                _duration = 0;
            }
        }
        #endregion
        #region Protected overrides
        private void OnCallback()
        {
            if (_callback != null) _callback(this, null);
        }
        #endregion
        #region Public overrides
		/// <summary>
		/// Example: two targets, where the first tweens position and color and the second has
		/// nothing to change, give _actionsCount 2 and one tracked target. The callback fires when
		/// the second of those tweens ends.
		/// </summary>
		public void RunAction(VisibleActionTargets targets, bool visible, 
		                             EventHandler callback = null, float delay = 0)
		{
			_interrupted = false;
			_actionsCount = 0;
            _callback = callback;
			Delay = delay;
			int targetsCount = 0;
			if (targets != null)
			{
				targetsCount = targets.Count;
			}
			if (targetsCount > 0)
            {
                OnAnimationStarted(null);
            }
            // _interrupted can be true here only if OnAnimationStarted led to InterruptAction.
            // Either way nothing starts and the callback fires at once, with touch left alone.
            if (targetsCount <= 0 || _interrupted)
            {
                OnCallback();  
                return;
            }
            // Read before _targetsInProcess is replaced, since after that IsRunning would be true
            // for every run.
            bool inFlight = IsRunning;
			_targetsInProcess = new List<VisibleActionTarget>();
            // Skipped while a screen transition runs or when opted out. Otherwise the prior
            // TouchEnabled value is saved and restored in FinalizeAction, so touch that was
            // already off stays off. A run still in flight has turned touch off itself, so the
            // value it saved is kept.
            _ignoreTouchSuppressing = IgnoreTouchSuppressing || SceneController.Instance.IsScreenTransitionActive;
            if (!_ignoreTouchSuppressing)
            {
                _savedTouchEnabled = SceneController.Instance.TouchEnabled || inFlight && _savedTouchEnabled;
                SceneController.Instance.TouchEnabled = false;
            }
			// Revert copies the target's current position, scale and color into Reference. All
			// references are taken in this loop, before the next loop applies any From state.
			for (int i = 0; i < targetsCount; i++)
			{
                VisibleActionTarget item = targets.GetTarget(i);
                item.Reference.Revert(item.Target);
                if (visible)
				{
					item.From = CalculateInvisibleData(item.Target, item.Reference, item.Group, true);
					item.To = item.Reference;
				}
				else
				{
					item.From = item.Reference;
					item.To = CalculateInvisibleData(item.Target, item.Reference, item.Group, false);
				}
			}
			// Only targets that got a tween are tracked and passed to OnAfterRunAction, so a
			// subclass stagger advances once per animated target.
			for (int i = 0; i < targetsCount; i++)
			{
                VisibleActionTarget item = targets.GetTarget(i);
                if (ProcessActions(item, visible))
				{
					_targetsInProcess.Add(item);
                    OnAfterRunAction(item.Target, item.Group, visible);
				}
			}
			// No channel differed on any target, as with the base CalculateInvisibleData. No tween
			// will call back, so the run must end here.
			if (_actionsCount == 0)
            {
                FinalizeAction();
            }
		}	

		/// <summary>
		/// Stops this action's tagged tweens, snaps running targets to their reference and fires
		/// the callback at once. With no run in flight there is nothing to stop or call back.
		/// </summary>
		public void InterruptAction()
		{
			_interrupted = true;
			if (IsRunning)
				FinalizeAction();
		}	

        /// <summary>
        /// Applies From first, so the target starts at its start position, scale and color. Unity's
        /// == on Vector3 and Color tolerates tiny differences, so near-equal channels get no tween.
        /// Returns whether any tween started.
        /// </summary>
        private bool ProcessActions(VisibleActionTarget t, bool visible)
        {
            t.From.Apply(t.Target);
            bool inProcess = false;
            if (t.From.Position != t.To.Position)
            {
                ActionInterval action = MakePositionAction(t.Target,
                                                           t.From.Position, t.To.Position, t.Group, visible);
                RunIntervalAction(t.Target, action, ActionPositionDefaultTag, ref inProcess);

            }
            if (t.From.Rotation != t.To.Rotation)
            {
                ActionInterval action = MakeRotationAction(t.Target,
                                                           t.From.Rotation, t.To.Rotation, t.Group, visible);
                RunIntervalAction(t.Target, action, ActionRotationDefaultTag, ref inProcess);
            }
            if (t.From.Scale != t.To.Scale)
            {
                ActionInterval action = MakeScaleAction(t.Target,
                                                        t.From.Scale, t.To.Scale, t.Group, visible);
                RunIntervalAction(t.Target, action, ActionScaleDefaultTag, ref inProcess);
            }
            if (t.From.Color != t.To.Color)
            {
                ActionInterval action = MakeColorAction(t.Target,
                                                        t.From.Color, t.To.Color, t.Group, visible);
                RunIntervalAction(t.Target, action, ActionColorDefaultTag, ref inProcess);
            }
            return inProcess;
        }      

        /// <summary>
        /// A null action or target starts nothing and leaves the count and inProcess unchanged. The
        /// tag goes on the outer sequence, so stopping by tag also drops the pending delay and the
        /// trailing callback.
        /// </summary>
        private void RunIntervalAction(IActionTarget target, ActionInterval action, int tag, ref bool inProcess)
        {
            if (action == null || target == null) return;
            if (Delay == 0)
            {
                action = new ActionSequence(
                    action,
                    new ActionCallFunc(FinalizeIntervalAction)
                );
            }
            else
            {
                action = new ActionSequence(
                    new ActionDelay(Delay),
                    action,
                    new ActionCallFunc(FinalizeIntervalAction)
                );
            }
            action.Tag = tag;
            target.RunAction(action);
            _actionsCount++;
            inProcess = true;
        }

        private void StopAllIntervalActions(IActionTarget target)
        {
            target.StopAction(ActionPositionDefaultTag);
            target.StopAction(ActionRotationDefaultTag);
            target.StopAction(ActionScaleDefaultTag);
            target.StopAction(ActionColorDefaultTag);
        }

        /// <summary>
        /// Example: position and scale tweens give a count of 2. The first completion leaves 1 and
        /// returns, and the second reaches 0 and finishes the run.
        /// </summary>
        private void FinalizeIntervalAction(IActionTarget target)
        {
            _actionsCount--;
            if (_actionsCount > 0)
            {
                return;
            }
            FinalizeAction();
        }

        /// <summary>
        /// On interrupt the tagged tweens are stopped first, so their trailing callbacks never run.
        /// Then every tracked target is set back to the reference captured at the start, for a hide
        /// as well as a show.
        /// </summary>
        private void FinalizeAction()
        {
            if (_targetsInProcess != null)
            {
                foreach (VisibleActionTarget t in _targetsInProcess)
                {
                    if (_interrupted)
                    {
                        StopAllIntervalActions(t.Target);
                    }
                    t.Reference.Apply(t.Target);
                }
            }
            // Cleared before the callbacks, so IsRunning is already false inside
            // OnAnimationFinished and the callback.
            _targetsInProcess = null;
            if (!_ignoreTouchSuppressing)
            {
                SceneController.Instance.TouchEnabled = _savedTouchEnabled;
            }
            OnAnimationFinished(null);
            OnCallback();

        }
        #endregion

        public bool IsRunning
        {
            get { return _targetsInProcess != null; }
        }

		#region Protected virtual methods
		
		protected virtual void OnAfterRunAction(IActionTarget target, VisibleActionTargetGroups group, bool visible){}

		protected virtual void OnAnimationStarted(EventArgs e){}

		protected virtual void OnAnimationFinished(EventArgs e){}

        /// <summary>
        /// The default returns the reference itself, so From equals To and the base class animates
        /// nothing.
        /// </summary>
        protected virtual VisibleActionTargetConfig CalculateInvisibleData(IActionTarget target, 
            VisibleActionTargetConfig reference, 
            VisibleActionTargetGroups group, bool beforeShow)
        {   
            return reference;
        }

        protected virtual ActionInterval MakePositionAction(IActionTarget target, 
            Vector3 from, Vector3 to, VisibleActionTargetGroups group, bool visible)
        {
            return new ActionPositionTo(to, _duration);            
        }

        protected virtual ActionInterval MakeRotationAction(IActionTarget target,
            Vector3 from, Vector3 to, VisibleActionTargetGroups group, bool visible)
        {
            return new ActionRotateTo(to, _duration);            
        }

        protected virtual ActionInterval MakeScaleAction(IActionTarget target, 
            Vector3 from, Vector3 to, VisibleActionTargetGroups group, bool visible)
        {
            return new ActionScaleTo(to, _duration);            
        }

        protected virtual ActionInterval MakeColorAction(IActionTarget target, 
            Color from, Color to, VisibleActionTargetGroups group, bool visible)
        {
            return new ActionColorTo(to, _duration);            
        }

        #endregion
    }
}
