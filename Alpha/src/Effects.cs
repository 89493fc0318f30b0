using Alpha;
using UnityEngine;

public static class Effects
{
    
    private static RectMesh _camFade;

    private static ActionMeshRendererTarget _camFadeTarget;


    public static void MakeItBlurred(Transform parent)
    {   
        // The blocker is parented to the dialog, so destroying the dialog also destroys the
        // blocker.
        GameObject blockObject = (GameObject)Object.Instantiate(Resources.Load<GameObject>("Prefabs/modalCamera"));
        blockObject.transform.parent = parent;
        blockObject.transform.localPosition = new Vector3(0,0,0);
        
        MakeItShaded();

        //Создаем камеру блокератор. Она должна быть наверху
        TouchScript.TouchManager.Instance.AddLayer(blockObject.GetComponent<TouchScript.Layers.CameraLayer2D>());
        
        //Выставляем камеру на первое место
        TouchScript.TouchManager.Instance.ChangeLayerIndex(TouchScript.TouchManager.Instance.Layers.Count-1,0);
    }

    private static void MakeItShaded()
    {
        if (_camFade == null)
        {
            _camFade = new GameObject("CamFade", typeof (RectMesh)).GetComponent<RectMesh>();
            _camFade.transform.parent = SceneController.Instance.tk2dCamera.transform;
            _camFade.transform.localPosition += Help.ScreenCenter;
            _camFade.SortingOrder = 10;
            _camFade.Build(Help.TargetScreenSize, new Color(0, 0, 0, 0f));
            _camFadeTarget = new ActionMeshRendererTarget((_camFade.renderer as MeshRenderer), true);
        }

        // Every call restarts the tint towards dark red at 0.7 alpha over 0.3 s. The quad is built
        // transparent, so this fades it in. A fade-out still running is stopped first, or it
        // would destroy the quad under the next dialog.
        _camFadeTarget.StopAllActions();
        _camFadeTarget.RunAction(new ActionColorTo(new Color(0.3f, 0, 0, 0.7f), 0.3f));
    }
    
    public static void DropBlur()
    {
        DropShade();
    }
    
    /// <summary>
    /// MakeItShaded must have run first. Running actions are stopped so an unfinished fade-in
    /// cannot fight the fade-out. After this, the destroyed quad compares equal to null, so the
    /// next MakeItShaded builds a fresh one.
    /// </summary>
    private static void DropShade()
    {
        _camFadeTarget.StopAllActions();
     
        _camFadeTarget.RunAction(
            new ActionSequence(
                new ActionColorTo(new Color(0, 0, 0, 0), 0.3f),
                new ActionCallFunc(target =>
                {                  
                    Object.Destroy(_camFade.gameObject);
                  
                })
                
            )
        );
    }
}
