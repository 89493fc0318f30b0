using UnityEngine;
using Alpha;

/// <summary>
/// Keeps the text it is added to showing the player's turn number.
/// </summary>
public class TurnsUpdater : MonoBehaviour
{
    private KText _text;

    void Awake()
    {
        _text = GetComponent<KText>();
        _text.Text = Player.RealPlayer.Turns.ToString();
        Events.Instance.AddListener<TurnsChangedEvent>(OnTurnsChanged);
    }

    void OnDestroy()
    {
        Events.Instance.RemoveListener<TurnsChangedEvent>(OnTurnsChanged);
    }

    private void OnTurnsChanged(TurnsChangedEvent e)
    {
        _text.Text = e.Turns.ToString();
    }
}
