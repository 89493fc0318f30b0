/*
 * Tints an action target from the colour it has at Start to a fixed colour, moving each channel
 * linearly with the action's progress.
 */
using UnityEngine;

namespace Alpha
{
	public class ActionColorTo : ActionInterval
	{
		private Color _startValue;
		private Color _endValue;

		public ActionColorTo(Color color, float duration) :
			base(duration)
		{
			_endValue = color;
		}

		internal override void Start(IActionTarget target)
		{
			base.Start(target);
			// Read at Start rather than in the constructor, so the tint begins from whatever
			// colour the target has then.
			_startValue = _target.Color;
		}

		internal override void Update(float f)
		{
			// Each channel, alpha included, moves from the colour read at Start.
			_target.Color = new Color(
				_startValue.r + (_endValue.r - _startValue.r) * f,
				_startValue.g + (_endValue.g - _startValue.g) * f,
				_startValue.b + (_endValue.b - _startValue.b) * f,
				_startValue.a + (_endValue.a - _startValue.a) * f);
		}
	}
}
