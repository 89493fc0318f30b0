/*
 * Base component for the HUD controls: it records sorting order, colour and the load flag, and
 * loads itself in Start if nothing has done so yet. Position and rotation go through either world
 * or local transform space, chosen by ActionsLocalMode. Actions run through the scene controller's
 * action manager with this object as target and are skipped while the controller is shutting down.
 * On destruction all of this target's actions are removed before the optional _onDestroy callback
 * runs. Subclasses override Load, Size, Color, SortingOrder and Layer to push these values onto
 * the renderers they create.
 */
using UnityEngine;
using System;
using Alpha;

public class KGUI : UnityObject, IActionTarget
{
    private int _sortingOrder;
    private Color _color = Color.white;

    /// <summary>
    /// Set by Load; subclasses check it to decide whether a stored value can be pushed to a
    /// renderer yet or whether a lazy Load is needed.
    /// </summary>
    protected bool _isLoaded;
    protected System.Action _onDestroy;
    /// <summary>
    /// Chooses local rather than world transform values for Position and Rotation.
    /// </summary>
    private bool _local;

    public KGUI()
    {
    }

    #region Development methods

    public virtual int SortingOrder
    {
        get { return _sortingOrder; }
        set { _sortingOrder = value; }
    }

    public virtual int Layer
    {
        get { return this.gameObject.layer; }
        set { this.gameObject.layer = value; }
    }

    public virtual void Load()
    {
        _isLoaded = true;
    }

    /// <summary>
    /// Unity calls Start once; controls already loaded by a getter or by their owner are not loaded
    /// twice.
    /// </summary>
    void Start()
    {
        if (!_isLoaded)
            Load();
    }

    /// <summary>
    /// Each axis is read one of three ways: above 1 it is an absolute coordinate, below 0 an offset
    /// back from the screen's far edge, and from 0 to 1 a fraction of the screen size. With a
    /// screen 1080 wide, x = 200 gives 200, x = -100 gives 980 and x = 0.5 gives 540; x = 1 counts
    /// as a fraction and gives 1080.
    /// </summary>
    public void NativePosition(float x, float y, float z = 0)
    {
        float worldX = 0f;
        if (x>1)
            worldX = x;
        else if (x<0)
            worldX = Help.ScreenSize.x + x;
        else
            worldX = Help.ScreenSize.x * x;

        float worldY = 0f;
        if (y > 1)
        {
            worldY = y;
        }
        else if (y < 0)
        {
            worldY = Help.ScreenSize.y + y;
        }
        else
            worldY = Help.ScreenSize.y * y;
            



        this.gameObject.transform.position = new Vector3(worldX, worldY, z);
    }

    public void NativePosition(Vector3 v)
    {
        NativePosition(v.x, v.y, v.z);
    }

    /// <summary>
    /// Removes this target from the action manager before running the callback, so no action keeps
    /// driving a destroyed object.
    /// </summary>
    protected virtual void OnDestroy()
    {
        StopAllActions();

        if (_onDestroy != null)
            _onDestroy();
    }

    #endregion

    #region IObject implementation

    public virtual Vector3 Size
    {
        // The root control has no size; sized subclasses override this.
        get { throw new NotSupportedException("Size is not supported by KGUI root control"); }
        set { throw new NotSupportedException("Size is not supported by KGUI root control"); }
    }

    public virtual Vector3 Position
    {
        get { return _local ? transform.localPosition : transform.position; }
        set
        {
            if (_local)
                transform.localPosition = value;
            else
                transform.position = value;
        }
    }

    public virtual Vector3 Rotation
    {
        get { return _local ? transform.localRotation.eulerAngles : transform.rotation.eulerAngles; }
        set
        {
            if (_local)
                transform.localRotation = Quaternion.Euler(value);
            else
                transform.rotation = Quaternion.Euler(value);
        }
    }

    public virtual Vector3 Scale
    {
        // Scale always uses the local scale, whatever ActionsLocalMode says.
        get { return transform.localScale; }
        set
        {
            transform.localScale = value;
        }
    }

    public virtual Color Color
    {
        get { return _color; }
        set { _color = value; }
    }

    public virtual bool Visible
    {
        get { return this.gameObject.activeSelf; }
        set { this.gameObject.SetActive(value); }
    }

    public virtual bool ActionsLocalMode
    {
        get { return _local; }
        set { _local = value; }
    }

    public virtual void RunAction(Alpha.Action action)
    {
        // While the scene controller reports shutting down, the action is dropped instead of being
        // handed to the action manager.
        if (SceneController.IsShuttingDown)
            return;

        SceneController.Instance.ActionManager.AddAction(this, action);
    }

    public virtual void StopAction(Alpha.Action action)
    {
        if (!SceneController.IsShuttingDown)
            SceneController.Instance.ActionManager.RemoveAction(this, action);
    }

    public virtual void StopAction(int tag)
    {
        if (!SceneController.IsShuttingDown)
            SceneController.Instance.ActionManager.RemoveAction(this, tag);
    }

    public virtual void StopAllActions()
    {
        if (!SceneController.IsShuttingDown)
            SceneController.Instance.ActionManager.RemoveTarget(this);
    }

    #endregion

    #region Closing actions

    public virtual void Close(System.Action callBack)
    {
    }
    #endregion

}
