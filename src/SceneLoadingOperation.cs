/*
 * Immutable description of one scene load: the scene name, a base-scene flag, and an optional
 * callback that receives a Zenject DiContainer. All three are fixed at construction.
 */
using System;
using Zenject;

public class SceneLoadingOperation
{
    private string _sceneName;
    private Action<DiContainer> _contextAction;
    private bool _isBaseScene;

    /// <summary>
    /// contextAction defaults to null, so ContextAction can be null.
    /// </summary>
    public SceneLoadingOperation(string sceneName, bool baseScene = false, Action<DiContainer> contextAction = null)
    {
        _sceneName = sceneName;
        _isBaseScene = baseScene;
        _contextAction = contextAction;
    }

    public bool IsBaseScene {
        get { return _isBaseScene; }
    }

    public string SceneName {
        get { return _sceneName; }
    }

    public Action<DiContainer> ContextAction {
        get { return _contextAction; }
    }
}
