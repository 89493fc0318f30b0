using System;
using System.Collections;
using Alpha;
using UnityEngine;

/// <summary>
/// Switches screens: loads the named scene additively, hands the current and the new root to the
/// translator and keeps touch off until the translator reports OperationComplete. Only one switch
/// runs at a time.
/// </summary>
public class SceneTranslatorManager
{
    /// <summary>
    /// Screens whose component sits on the root of their scene, each root named like its scene.
    /// </summary>
    private static readonly Type[] SCREENS = { typeof(MainMenu), typeof(Gameplay), typeof(Statistic), typeof(Achievements) };

    private static SceneTranslatorManager _instance;
    public static SceneTranslatorManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new SceneTranslatorManager();
            }
            return _instance;
        }
    }

    private GameObject _currentScene;
    private SceneTranslator _translator;

    /// <summary>
    /// A request made while another switch runs is dropped, so a second tap cannot load the scene
    /// twice.
    /// </summary>
    public void SwitchScene(string sceneName, SceneTranslator translator)
    {
        if (_translator != null)
        {
            return;
        }

        // Before the first switch the current screen is the one the engine started with.
        if (!_currentScene)
        {
            _currentScene = FindActiveScreen();
        }

        _translator = translator;
        SceneController.Instance.TouchEnabled = false;
        SceneController.Instance.StartCoroutine(Translate(sceneName));
    }

    private IEnumerator Translate(string sceneName)
    {
        _translator.OldScene = _currentScene;
        _translator.SceneLoading = Application.LoadLevelAdditiveAsync(sceneName);
        while (!_translator.SceneLoading.isDone)
        {
            yield return null;
        }

        // The new screen builds itself in Start, which runs before the next frame's Update, and
        // places its root there; the slide has to start after that.
        _currentScene = GameObject.Find(sceneName);
        _translator.NewScene = _currentScene;
        yield return null;

        _translator.AnimateTranslation();
        while (!_translator.OperationComplete)
        {
            yield return null;
        }

        _translator = null;
        SceneController.Instance.TouchEnabled = true;
    }

    private static GameObject FindActiveScreen()
    {
        foreach (var type in SCREENS)
        {
            var screen = UnityEngine.Object.FindObjectOfType(type) as Component;
            if (screen)
            {
                return screen.gameObject;
            }
        }
        return null;
    }
}
