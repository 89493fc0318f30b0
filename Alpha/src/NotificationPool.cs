using System.Collections.Generic;
using Alpha;
using UnityEngine;

/// <summary>
/// Queues notifications and shows them one at a time: each drops in from the top edge, stays for
/// SHOW_TIME and goes back up, then it is destroyed and the next one comes.
/// </summary>
public class NotificationPool
{
    private const float MOVE_TIME = 0.3f;
    private const float SHOW_TIME = 2.5f;

    List<INotification> _pool = new List<INotification>();

    /// <summary>
    /// Queues the notification hidden. Only one added to an empty queue is shown at once; later ones
    /// wait for the one before them to leave.
    /// </summary>
    public void ShowNotification(INotification notification)
    {
        notification.Visible = false;
        _pool.Add(notification);
        if (_pool.Count == 1)
        {
            ShowNext();
        }
    }

    private void ShowNext()
    {
        if (_pool.Count == 0)
        {
            return;
        }

        INotification notification = _pool[0];
        float height = notification.ContentSize.y;
        // The banner hangs below its position, so starting one height above the top edge keeps it
        // out of sight; z -5 keeps it in front of the dialogs.
        notification.Position = new Vector3(Help.ScreenCenter.x, Help.TargetScreenMax.y + height, -5f);
        notification.Visible = true;
        notification.RunAction(new ActionSequence(
            new ActionEaseExponentialOut(new ActionPositionBy(new Vector3(0, -height, 0), MOVE_TIME)),
            new ActionDelay(SHOW_TIME),
            new ActionEaseExponentialIn(new ActionPositionBy(new Vector3(0, height, 0), MOVE_TIME)),
            new ActionCallFunc((target) =>
            {
                _pool.RemoveAt(0);
                Object.Destroy(notification.gameObject);
                ShowNext();
            })));
    }
}
