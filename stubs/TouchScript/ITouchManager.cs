// Stand-in for TouchScript's ITouchManager: the touch manager's layer list.
using System.Collections.Generic;
using TouchScript.Layers;

namespace TouchScript
{
	/// <summary>
	/// The layers touches are tested against, first to last.
	/// </summary>
	public interface ITouchManager
	{
		IList<TouchLayer> Layers { get; }

		bool AddLayer(TouchLayer layer);

		void ChangeLayerIndex(int at, int to);
	}
}
