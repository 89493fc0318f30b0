using UnityEngine;
using Alpha;

/// <summary>
/// Keeps the counter it is added to showing the player's money. It starts with the current
/// value and counts to every new one.
/// </summary>
public class MoneyUpdater : MonoBehaviour
{
    private KCounterText _counter;

    void Awake()
    {
        _counter = GetComponent<KCounterText>();
        _counter.Number = Player.RealPlayer.Money;
        Events.Instance.AddListener<MoneyChangedEvent>(OnMoneyChanged);
    }

    void OnDestroy()
    {
        Events.Instance.RemoveListener<MoneyChangedEvent>(OnMoneyChanged);
    }

    private void OnMoneyChanged(MoneyChangedEvent e)
    {
        _counter.UpdateCounter(e.Money);
    }
}
