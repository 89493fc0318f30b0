using UnityEngine;
using Alpha;

/// <summary>
/// A ring of dots that keeps turning while something is awaited. Destroying its object removes
/// it and its turning action.
/// </summary>
public class UIWaitingIndicator : MonoBehaviour
{
	private const int DOTS = 8;
	private const float RADIUS = 16f;
	private const float DOT_SIZE = 6f;

	private RectMesh[] _dots;

	public static UIWaitingIndicator Create()
	{
		UIWaitingIndicator indicator = new GameObject("WaitingIndicator").AddComponent<UIWaitingIndicator>();
		indicator._dots = new RectMesh[DOTS];

		// The dots fade from the head of the ring to its tail, so the turn reads as a sweep.
		for (int i = 0; i < DOTS; i++)
		{
			float angle = Mathf.PI * 2 * i / DOTS;
			RectMesh dot = new GameObject("Dot").AddComponent<RectMesh>();
			dot.transform.parent = indicator.transform;
			dot.transform.localPosition = new Vector3(RADIUS * (float)System.Math.Cos(angle), RADIUS * (float)System.Math.Sin(angle), 0);
			dot.Build(new Vector3(DOT_SIZE, DOT_SIZE, 0), new Color(1f, 1f, 1f, (i + 1f) / DOTS));
			indicator._dots[i] = dot;
		}

		// One turn a second, clockwise.
		new ActionTransformTarget(indicator.transform, true).RunAction(
			new ActionRepeatForever(new ActionRotateBy(new Vector3(0, 0, -360), 1f)));

		return indicator;
	}

	public int LayerId
	{
		get { return gameObject.layer; }
		set
		{
			gameObject.layer = value;
			foreach (RectMesh dot in _dots)
				dot.gameObject.layer = value;
		}
	}

	public int SortingOrder
	{
		get { return _dots[0].SortingOrder; }
		set
		{
			foreach (RectMesh dot in _dots)
				dot.SortingOrder = value;
		}
	}
}
