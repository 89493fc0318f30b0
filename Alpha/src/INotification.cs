using UnityEngine;

/// <summary>
/// A banner that NotificationPool drops in from the top edge of the screen, one at a time.
/// </summary>
public interface INotification
{
    /// <summary>
    /// The banner hangs below its position, so the height is how far it has to drop.
    /// </summary>
    Vector2 ContentSize { get; }

    Vector3 Position { get; set; }

    bool Visible { get; set; }

    GameObject gameObject { get; }

    void RunAction(Alpha.Action action);
}
