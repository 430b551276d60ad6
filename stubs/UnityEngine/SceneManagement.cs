// A plain stand-in of the Unity engine, written for this project: the build list of scenes and their loading.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
    }

    public enum LoadSceneMode
    {
        Single
    }

    public static class SceneManager
    {
        /// <summary>The build list: the host registers the function that builds each scene.</summary>
        public static readonly List<Action> buildList = new();
        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        private static int? _loading;

        /// <summary>Takes effect at the start of the next frame.</summary>
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode)
        {
            if (sceneBuildIndex >= 0 && sceneBuildIndex < buildList.Count) _loading = sceneBuildIndex;
            else Console.WriteLine($"Scene with build index {sceneBuildIndex} couldn't be loaded: it is not in the build list.");
        }

        internal static void Load()
        {
            if (_loading is not int index) return;
            _loading = null;
            foreach (var g in Host.objects.Where(g => g.transform.parent == null && !g.kept).ToList()) Host.Kill(g);
            Host.Build(buildList[index]);
            sceneLoaded?.Invoke(new Scene { buildIndex = index }, LoadSceneMode.Single);
        }

        internal static void Reset()
        {
            buildList.Clear();
            sceneLoaded = null;
            _loading = null;
        }
    }
}
