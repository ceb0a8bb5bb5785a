using System;
using UnityEngine.SceneManagement;

/// <summary>
/// Told when a scene asked for by LevelMgr.LoadLevel has loaded.
/// </summary>
public class LevelListener
{
    public Action<string> callback;
}

/// <summary>
/// Loads scenes by name and calls the listener once the scene is the active one.
/// </summary>
public class LevelMgr
{
    string loadingScene;
    LevelListener listener;

    public void Start()
    {
    }

    public void LoadLevel(object scene, LevelListener levelListener)
    {
        loadingScene = scene.ToString();
        listener = levelListener;
        SceneManager.LoadScene(loadingScene);
    }

    public void Update()
    {
        if (loadingScene != null && SceneManager.GetActiveScene().name == loadingScene)
        {
            string scene = loadingScene;
            LevelListener done = listener;
            loadingScene = null;
            listener = null;
            if (done != null && done.callback != null)
            {
                done.callback(scene);
            }
        }
    }

    public void Shutdown()
    {
        loadingScene = null;
        listener = null;
    }
}
