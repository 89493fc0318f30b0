// Stands in for UnityEngine.UI.Text, the engine's UI label: it holds its text.
namespace UnityEngine.UI
{
	public class Text : MonoBehaviour
	{
		public string text { get; set; }
	}
}
