using UnityEngine;

namespace Alpha
{
	/// <summary>
	/// What actions move, turn, scale and tint. RunAction hands the action to the ActionManager,
	/// which steps it every frame.
	/// </summary>
	public interface IActionTarget
	{
		Vector3 Position { get; set; }

		/// <summary>
		/// Euler angles in degrees.
		/// </summary>
		Vector3 Rotation { get; set; }

		Vector3 Scale { get; set; }

		Color Color { get; set; }

		void RunAction(Action action);

		/// <summary>
		/// Stops every running action with this tag.
		/// </summary>
		void StopAction(int tag);
	}
}
