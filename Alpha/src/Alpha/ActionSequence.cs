/*
 * Animates a target over time by changing its rotation and scale, running finite actions one after
 * another, and repeating them a set number of times or endlessly. Interval actions add up elapsed
 * seconds in Step and turn them into a progress fraction, capped at 1, which Update applies. When
 * a composite action's progress crosses from one child into another, it finishes or rewinds the
 * child it is leaving, stops it, then starts the next. Start must come before Step or Update
 * because it records the target and the starting values.
 */
using System.Linq;
using UnityEngine;

namespace Alpha
{
	public class ActionRepeatForever : Action
	{
		private ActionInterval _action;

		public ActionRepeatForever(ActionInterval action)
		{
			_action = action;
		}

		public override bool isDone
		{
			get { return false; }
		}

		internal override void Start(IActionTarget target)
		{
			base.Start(target);
			_action.Start(target);
		}

		internal override void Stop()
		{
			base.Stop();
			_action.Stop();
		}

		internal override void Step(float dt)
		{
			_action.Step(dt);

			if (_action.isDone) {
				// Carries the overshoot into the next pass. With duration 1 and elapsed 1.3, the
				// child is restarted, Step(0) puts it back at progress 0, and Step(0.3) then
				// advances it by 0.3 seconds.
				float diff = _action.Elapsed - _action.Duration;
				_action.Stop();
				_action.Start(_target);
				// The first Step after Start only clears the first-tick flag, so this call uses up
				// that step before the overshoot is added.
				_action.Step(0);

				if (diff > 0) {
					_action.Step(diff);
				}
			}
		}

		internal override void Update(float f)
		{
		}
	}

	public abstract class ActionInterval : ActionFiniteTime
	{
		protected float _elapsed;
		protected bool _firstTick;

		protected ActionInterval(float duration)
		{
			_duration = duration;

			// A zero duration becomes float.Epsilon so the division in Step never divides by zero;
			// any elapsed time then gives progress 1.
			if (_duration == 0) {
				_duration = float.Epsilon;
			}

			_elapsed = 0;
			_firstTick = true;
		}

		public float Elapsed
		{
			get { return _elapsed; }
		}

		public override bool isDone
		{
			get { return _elapsed >= _duration; }
		}

		internal override void Step(float dt)
		{
			// The first Step after construction or Start ignores dt and reports progress 0, so the
			// start state is applied once before time advances.
			if (_firstTick) {
				_firstTick = false;
				_elapsed = 0;
			} else {
				_elapsed += dt;
			}

			Update(Mathf.Min(1, _elapsed / _duration));
		}

		internal override void Start(IActionTarget target)
		{
			base.Start(target);
			_firstTick = true;
			_elapsed = 0;
		}
	}
	#region ActionRotation
	public class ActionRotateTo : ActionRotateBy
	{
		protected Vector3 _endValue;

		public ActionRotateTo(Vector3 angle, float duration) :
			base(angle, duration)
		{
			_endValue = angle;
		}

		internal override void Start(IActionTarget target)
		{
			base.Start(target);

			// Wraps each start angle into the range -180 to 180 before the delta is taken. For
			// example, a start x of 350 becomes -10, so rotating to 0 turns by +10 instead of
			// -350.
			while (_startValue.x > 180) {
				_startValue.x -= 360;
			}
			while (_startValue.y > 180) {
				_startValue.y -= 360;
			}
			while (_startValue.z > 180) {
				_startValue.z -= 360;
			}

			while (_startValue.x < -180) {
				_startValue.x += 360;
			}
			while (_startValue.y < -180) {
				_startValue.y += 360;
			}
			while (_startValue.z < -180) {
				_startValue.z += 360;
			}

			_delta = _endValue - _startValue;
		}
	}
	#endregion
	#region ActionScale
	public class ActionScaleBy : ActionInterval
	{
		protected Vector3 _startValue;
		protected Vector3 _delta;

		public ActionScaleBy(float s, float duration) :
			base(duration)
		{
			_delta = new Vector3(s, s, s);
		}

		public ActionScaleBy(float sx, float sy, float duration) :
			base(duration)
		{
			_delta = new Vector3(sx, sy, 0);
		}

		public ActionScaleBy(Vector3 scale, float duration) :
			base(duration)
		{
			_delta = scale;
		}

		internal override void Start(IActionTarget target)
		{
			base.Start(target);
			_startValue = _target.Scale;
		}

		internal override void Update(float f)
		{
			_target.Scale = _startValue + _delta * f;
		}
	}

	public class ActionScaleTo : ActionScaleBy
	{
		protected Vector3 _endValue;

		public ActionScaleTo(float s, float duration) :
			base(s, duration)
		{
			_endValue = new Vector3(s, s, s);
		}

		public ActionScaleTo(float sx, float sy, float duration) :
			base(sx, sy, duration)
		{
			_endValue = new Vector3(sx, sy, 1);
		}

		public ActionScaleTo(Vector3 scale, float duration) :
			base(scale, duration)
		{
			_endValue = scale;
		}

		internal override void Start(IActionTarget target)
		{
			base.Start(target);
			// The delta is recomputed from the scale read at Start, so the action ends exactly at
			// the end value whatever the scale was.
			_delta = _endValue - _startValue;
		}
	}
	#endregion
	#region ActionSequence
	public class ActionSequence : ActionInterval
	{
		private ActionFiniteTime[] _actions;
		private int _current;

		public ActionSequence(params ActionFiniteTime[] actions) :
			base(0)
		{
			_actions = actions;

			_duration = 0;
			for (int i = 0; i < _actions.Count(); ++i) {
				_duration += _actions[i].Duration;
			}
		}

		internal override void Start(IActionTarget target)
		{
			base.Start(target);

			_current = 0;
			_actions[_current].Start(target);
		}

		internal override void Stop()
		{
			base.Stop();

			if (_current < _actions.Length) {
				_actions[_current].Stop();
			}
		}

		internal override void Update(float f)
		{
			int i = 0;
			float prev = 0;
			float curr = 0;

			if (f <= 0) {
				i = 0;
				curr = _actions[i].Duration / _duration;
			}

			// At or past the end, the last child is chosen and prev is the point where it begins,
			// so that child gets local progress 1.
			if (f >= 1) {
				i = _actions.Length - 1;
				prev = (_duration - _actions[i].Duration) / _duration;
				curr = 1;
			} else {
				// Adds up each child's share of the total. With child durations 1 and 3 and f 0.5,
				// the first boundary is 0.25, so prev becomes 0.25. The second reaches 1, giving i
				// 1 and local progress (0.5-0.25)/(1-0.25) = 1/3.
				for (; i < _actions.Length; ++i) {
					curr += _actions[i].Duration / _duration;

					if (curr >= f) {
						break;
					}

					prev = curr;
				}
			}

			// Moving forward, each child that is passed over is finished at progress 1, stopped,
			// and the next one started, so every child's end state is applied in order.
			while (i > _current) {
				_actions[_current].Update(1);
				_actions[_current].Stop();
				_actions[++_current].Start(_target);
			}

			// Moving backward does the same in reverse, rewinding each child to progress 0.
			while (i < _current) {
				_actions[_current].Update(0);
				_actions[_current].Stop();
				_actions[--_current].Start(_target);
			}

			_actions[_current].Update((f - prev) / (curr - prev));
		}
	}
	#endregion
	#region ActionRepeat
	public class ActionRepeat : ActionInterval
	{
		private ActionFiniteTime _action;
		private bool _isInstant;
		private int _times;
		private float _step;
		private int _current;

		/// <summary>
		/// Repeats an action for a determined amount of times.
		/// </summary>
		/// <param name="action">Action to be repeated.</param>
		/// <param name="times">Times to repeat the action. Times value must be an integer and greater than zero.</param>
		public ActionRepeat(ActionFiniteTime action, int times = int.MaxValue) :
			base(action.Duration)
		{
			if (times <= 0) {
				throw new System.NotSupportedException("times value must be an integer greater than zero. Maybe you want to use ActionRepeatForever.");
			}

			_times = times;
			_action = action;
			_duration *= times;

			_step = 1f / times;
			_isInstant = action is ActionInstant;

			if (!_isInstant && _step == 0) {
				throw new System.Exception("times value is very high.");
			}
		}

		internal override void Start(IActionTarget target)
		{
			base.Start(target);
			_action.Start(target);
			_current = 0;
		}

		internal override void Stop()
		{
			base.Stop();
			_action.Stop();
		}

		internal override void Update(float f)
		{
			// An instant action fires once per Update call until the repeat count is reached;
			// _current keeps counting after that.
			if (_isInstant) {
				if (_current < _times) {
					_action.Update(1f);
				}
				_current++;
			} else {
				// t is the repetition that f falls in. With times 4 and f 0.6, t is 2, so the
				// child is finished and restarted twice, then updated with 0.6/0.25 - 2 = 0.4.
				int t = (int)(f / _step);

				// The cap at times-1 keeps the last repetition current when f is 1 and t equals
				// times.
				while (t > _current && _current < _times - 1) {
					_action.Update(1f);
					_action.Stop();
					_action.Start(_target);
					_current++;
				}

				while (t < _current && _current > 0) {
					_action.Update(0f);
					_action.Stop();
					_action.Start(_target);
					_current--;
				}

				// At exactly 0 or 1 the raw f is passed on, so the child lands on its exact start
				// or end.
				if (f == 0 || f == 1) {
					_action.Update(f);
				} else {
					_action.Update(f / _step - _current);
				}
			}
		}
	}
	#endregion
}
