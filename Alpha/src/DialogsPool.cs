/*
 * Queues dialogs so only one shows at a time: the head of the list is the visible one, and later
 * ones wait hidden at the screen center. ShowNext shows the head, or turns touch back on once the
 * queue is empty. Clean only drops the head, so moving on takes Clean followed by ShowNext.
 */
using System.Collections.Generic;
using UnityEngine;

public class DialogsPool 
{
    List<Dialog> _pool = new List<Dialog>();

    public int Length
    {
        get { return _pool.Count; }
    }

    public void ShowDialog(Dialog dialog)
    {
        dialog.transform.position = Help.ScreenCenter;
        dialog.Visible = false;
        _pool.Add(dialog);
        if (_pool.Count == 1)
        {
            ShowNext();
        }
        
    }

    public void ShowNext()
    {
        if (_pool.Count == 0)
        {   
            //Поднимаем touch
            Alpha.SceneController.Instance.TouchEnabled = true;
        }
        else
        {
            Effects.MakeItBlurred(_pool[0].transform);
            //Опускаем touch
            Alpha.SceneController.Instance.TouchEnabled = false;

            Dialog dialog = _pool[0];
            dialog.Visible = true;
            dialog.AnimateIn();
        }
    }

    public void Clean()
    {
        if (_pool.Count == 0)
        {
            return;    
        }
        _pool.RemoveAt(0);  
    }
}
