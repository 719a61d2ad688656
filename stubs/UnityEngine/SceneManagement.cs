// A plain stand-in for the Unity engine: scene loading by name and by build index.
using System;

namespace UnityEngine.SceneManagement;

public struct Scene
{
    public string name;
    public int buildIndex;
}

public static class SceneManager
{
    // The build order and the host's part, which fills a scene with its objects.
    public static string[] buildScenes;
    public static Action<string> fill;
    internal static Scene active;
    internal static string pending;

    // Takes effect at the end of the frame.
    public static void LoadScene(string sceneName) => pending = sceneName;

    public static void LoadScene(int sceneBuildIndex) => pending = buildScenes[sceneBuildIndex];

    public static Scene GetActiveScene() => active;
}
