/*
 * Finishes a scene change without animation by destroying the old scene, dropping the loading
 * operation and setting OperationComplete.
 */
using Alpha;
using UnityEngine;

public class SceneTranslator
{
    public AsyncOperation SceneLoading;
    public GameObject OldScene;
    public GameObject NewScene;
    public bool OperationComplete;

    public virtual void AnimateTranslation()
    {
        GameObject.Destroy(OldScene);
        SceneLoading = null;
        OperationComplete = true;
    }
}
