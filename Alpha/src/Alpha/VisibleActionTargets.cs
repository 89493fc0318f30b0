/*
 * Holds the ordered set of objects an animation runs on, each with a group plus the start, end and
 * reference states the animation fills in. Callers add targets once. RunAction then overwrites
 * From, To and Reference on every run, and the insertion order is the order in which staggered
 * targets start.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Alpha
{
    public struct VisibleActionTargetConfig
    {
        public Vector3 Position;
        public Vector3 Rotation;
        public Vector3 Scale;
        public Color Color;

        /// <summary>
        /// Apply writes position, scale and color to the target, and Revert reads the same three
        /// back; neither touches Rotation.
        /// </summary>
        internal void Apply(IActionTarget target)
        {
            target.Position = Position;
            target.Scale = Scale;
            target.Color = Color;
        }

        internal void Revert(IActionTarget target)
        {
            Position = target.Position;
            Scale = target.Scale;
            Color = target.Color;
        }
    }

    internal class VisibleActionTarget
    {
        public IActionTarget Target;
        public VisibleActionTargetGroups Group;
        public VisibleActionTargetConfig From;
        public VisibleActionTargetConfig To;
        public VisibleActionTargetConfig Reference;
    }

    public class VisibleActionTargets
    {
        private List<VisibleActionTarget> _entries;

        public VisibleActionTargets()
        {
            _entries = new List<VisibleActionTarget>();
        }

        public VisibleActionTargets(int capacity)
        {
            _entries = new List<VisibleActionTarget>(capacity);
        }

        private int IndexOf(IActionTarget target)
        {
            int count = _entries.Count;
            for (int i = 0; i < count; i++)
            {
                if (_entries[i].Target == target) return i;
            }
            return -1;
        }

		/// <summary>
		/// Identity is compared by reference, so each target appears at most once. A null or
		/// duplicate target throws InvalidOperationException, with its name in the message when it
		/// is a MonoBehaviour.
		/// </summary>
		public void Add(IActionTarget target, VisibleActionTargetGroups group = VisibleActionTargetGroups.Default)
 	    {
 	        if (target == null || IndexOf(target) != -1)
 	        {
 	            if (target is MonoBehaviour)
 	            {
 	                throw new InvalidOperationException(string.Format("Object already contained ({0})",
 	                                                                  ((target as MonoBehaviour)).name));
 	            }
 	            else
 	            {
 	                throw new InvalidOperationException("Object already contained or null");
 	            }
 	            
 	        }
 	        VisibleActionTarget entry = new VisibleActionTarget();
 	        entry.Target = target;
 	        entry.Group = group;
 	        _entries.Add(entry);
 	    }

        public void Clear()
        {
            _entries.Clear();
        }

        public int Count
        {
            get
            {
                return _entries.Count;
            }
        }

        /// <summary>
        /// An index outside 0 to Count-1 throws from the list.
        /// </summary>
        internal VisibleActionTarget GetTarget(int index)
        {
            return _entries[index];
        }

		/// <summary>
		/// Removes the first entry for target and stops; a target that is not present is ignored.
		/// </summary>
		public void Remove(IActionTarget target)
		{
			for (int i = 0; i < _entries.Count; i++)
 	        {
 	            if (_entries[i].Target == target)
 	            {
 	                _entries.Remove(_entries[i]);
					return; 
 	            }
 	        }
		}
    }
}
