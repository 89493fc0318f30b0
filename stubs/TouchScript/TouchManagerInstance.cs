// Stand-in for TouchScript's TouchManagerInstance: the one touch manager behind TouchManager.Instance.
using System.Collections.Generic;
using TouchScript.Layers;

namespace TouchScript
{
	/// <summary>
	/// Holds the layer list. The stand-in touches objects directly (see TouchSimulator), so the
	/// order is kept but not tested against.
	/// </summary>
	internal sealed class TouchManagerInstance : ITouchManager
	{
		internal static readonly TouchManagerInstance Instance = new TouchManagerInstance();

		private readonly List<TouchLayer> _layers = new List<TouchLayer>();

		public IList<TouchLayer> Layers
		{
			get { return _layers.AsReadOnly(); }
		}

		/// <summary>
		/// Adds the layer at the end; false when it is already there.
		/// </summary>
		public bool AddLayer(TouchLayer layer)
		{
			if (layer == null || _layers.Contains(layer))
				return false;
			_layers.Add(layer);
			return true;
		}

		public void ChangeLayerIndex(int at, int to)
		{
			TouchLayer layer = _layers[at];
			_layers.RemoveAt(at);
			_layers.Insert(to, layer);
		}

		internal void RemoveLayer(TouchLayer layer)
		{
			_layers.Remove(layer);
		}
	}
}
