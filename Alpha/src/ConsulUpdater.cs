using UnityEngine;
using Alpha;

/// <summary>
/// Keeps the badge of the advisor button it is added to showing the advisors left. The badge
/// text is the child "CounterBack/Counter" that ConsulButton.Load builds.
/// </summary>
public class ConsulUpdater : MonoBehaviour
{
    private KText _counter;

    void Awake()
    {
        _counter = transform.FindChild("CounterBack").FindChild("Counter").GetComponent<KText>();
        _counter.Text = Player.RealPlayer.Consul.ToString();
        Events.Instance.AddListener<ConsulChangedEvent>(OnConsulChanged);
    }

    void OnDestroy()
    {
        Events.Instance.RemoveListener<ConsulChangedEvent>(OnConsulChanged);
    }

    private void OnConsulChanged(ConsulChangedEvent e)
    {
        _counter.Text = e.Left.ToString();
    }
}
