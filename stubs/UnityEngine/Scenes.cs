// Stand-in for the Unity engine (not Unity's code): scene loading through builders that the host registers.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        internal static Dictionary<string, Action> builders = new Dictionary<string, Action>();

        /// <summary>
        /// The host's part: the builder that makes a scene's objects in place of the engine's scene file.
        /// </summary>
        public static void Register(string name, Action build) { builders[name] = build; }

        public static void LoadScene(string sceneName)
        {
            if (!builders.ContainsKey(sceneName))
                throw new ArgumentException("Scene '" + sceneName + "' is not registered");
            Engine.pendingScene = sceneName;
        }
    }
}
