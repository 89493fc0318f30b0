using UnityEngine;
using Alpha;

/// <summary>
/// Keeps the counter it is added to showing the audience fee. It starts with the current value
/// and counts to every new one.
/// </summary>
public class FeeUpdater : MonoBehaviour
{
    private KCounterText _counter;

    void Awake()
    {
        _counter = GetComponent<KCounterText>();
        _counter.Number = Player.RealPlayer.Fee;
        Events.Instance.AddListener<FeeChangedEvent>(OnFeeChanged);
    }

    void OnDestroy()
    {
        Events.Instance.RemoveListener<FeeChangedEvent>(OnFeeChanged);
    }

    private void OnFeeChanged(FeeChangedEvent e)
    {
        _counter.UpdateCounter(e.Fee);
    }
}
