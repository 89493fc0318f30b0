using System.Collections.Generic;

namespace Alpha
{
	/// <summary>
	/// Runs the actions of every target. Update steps each running action once, in the order the
	/// actions were added, and drops the finished ones. A target whose engine object was destroyed
	/// loses all its actions without another step.
	/// </summary>
	public class ActionManager
	{
		private class TargetActions
		{
			public IActionTarget Target;
			public List<Action> Actions = new List<Action>();
		}

		private List<TargetActions> _targets = new List<TargetActions>();

		/// <summary>
		/// The action starts at once, so it reads the target's current state now. Its first step
		/// comes with the next Update.
		/// </summary>
		public void AddAction(IActionTarget target, Action action)
		{
			TargetActions entry = Find(target);
			if (entry == null) {
				entry = new TargetActions();
				entry.Target = target;
				_targets.Add(entry);
			}

			action.Start(target);
			entry.Actions.Add(action);
		}

		public void RemoveAction(IActionTarget target, Action action)
		{
			TargetActions entry = Find(target);
			if (entry != null && entry.Actions.Remove(action)) {
				action.Stop();
			}
		}

		/// <summary>
		/// Removes every action of the target with this tag.
		/// </summary>
		public void RemoveAction(IActionTarget target, int tag)
		{
			TargetActions entry = Find(target);
			if (entry == null) {
				return;
			}

			foreach (Action action in entry.Actions.ToArray()) {
				if (action.Tag == tag && entry.Actions.Remove(action)) {
					action.Stop();
				}
			}
		}

		public void RemoveTarget(IActionTarget target)
		{
			TargetActions entry = Find(target);
			if (entry == null) {
				return;
			}

			_targets.Remove(entry);
			Action[] actions = entry.Actions.ToArray();
			entry.Actions.Clear();
			foreach (Action action in actions) {
				action.Stop();
			}
		}

		public void Update(float dt)
		{
			// Works on copies, because callbacks run inside Step and may add or remove actions.
			// An action removed by an earlier callback in this frame is not stepped.
			foreach (TargetActions entry in _targets.ToArray()) {
				if (IsDestroyed(entry.Target)) {
					RemoveTarget(entry.Target);
					continue;
				}

				foreach (Action action in entry.Actions.ToArray()) {
					if (!entry.Actions.Contains(action)) {
						continue;
					}

					action.Step(dt);

					if (action.isDone && entry.Actions.Remove(action)) {
						action.Stop();
					}
				}

				if (entry.Actions.Count == 0) {
					_targets.Remove(entry);
				}
			}
		}

		private TargetActions Find(IActionTarget target)
		{
			// Targets are matched by reference: two wrappers of one transform are two targets.
			foreach (TargetActions entry in _targets) {
				if (ReferenceEquals(entry.Target, target)) {
					return entry;
				}
			}
			return null;
		}

		private static bool IsDestroyed(IActionTarget target)
		{
			UnityEngine.Object engineObject = target as UnityEngine.Object;
			ActionTransformTarget wrapper = target as ActionTransformTarget;
			if (wrapper != null) {
				engineObject = wrapper.Transform;
			}

			// A destroyed engine object compares equal to null, while a null reference means the
			// target is not an engine object at all.
			return !ReferenceEquals(engineObject, null) && engineObject == null;
		}
	}
}
