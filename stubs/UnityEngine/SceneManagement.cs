// Stand-in for UnityEngine.SceneManagement: the host registers a builder per scene name, as a built game
// lists its scenes. A load completes at the start of the next frame; an unload destroys at once.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    internal class SceneRecord
    {
        public string name;
        public int buildIndex;
        public bool loaded;
    }

    public struct Scene
    {
        internal SceneRecord record;
        public string name { get { return record?.name; } }
        public string path { get { return record == null ? null : "Assets/Scenes/" + record.name + ".unity"; } }
        public int buildIndex { get { return record?.buildIndex ?? -1; } }
        public bool IsValid() { return record != null && record.loaded; }
    }

    public static class SceneManager
    {
        static readonly Dictionary<string, (int, Action)> builders = new Dictionary<string, (int, Action)>();
        static readonly List<SceneRecord> loaded = new List<SceneRecord>();
        static readonly List<(string, LoadSceneMode)> pending = new List<(string, LoadSceneMode)>();
        static SceneRecord active;
        internal static SceneRecord building;
        internal static readonly SceneRecord dontDestroyOnLoad = new SceneRecord { name = "DontDestroyOnLoad", buildIndex = -1, loaded = true };

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;
        public static event UnityAction<Scene, Scene> activeSceneChanged;

        /// <summary>The host's part: the builder makes the scene's objects, in the order the scene lists them.</summary>
        public static void AddScene(string name, Action build)
        {
            builders[name] = (builders.TryGetValue(name, out var old) ? old.Item1 : builders.Count, build);
        }

        internal static SceneRecord Current { get { return building ?? active; } }

        public static int sceneCount { get { return loaded.Count; } }
        public static Scene GetActiveScene() { return new Scene { record = active }; }
        public static Scene GetSceneAt(int index) { return new Scene { record = loaded[index] }; }

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            pending.Add((sceneName, mode));
        }

        public static bool UnloadScene(string sceneName)
        {
            SceneRecord record = loaded.Find(s => s.name == sceneName);
            if (record == null)
                return false;
            foreach (GameObject go in Frame.objects.ToArray())
                if (go.scene == record && go.transform.parent == null)
                    Frame.DestroyNow(go);
            loaded.Remove(record);
            record.loaded = false;
            sceneUnloaded?.Invoke(new Scene { record = record });
            // Unloading the last loaded scene succeeds here and leaves no active scene, whereas
            // Unity refuses to unload the only loaded scene.
            if (active == record)
                SetActive(loaded.Count > 0 ? loaded[0] : null);
            return true;
        }

        static void SetActive(SceneRecord record)
        {
            Scene old = GetActiveScene();
            active = record;
            activeSceneChanged?.Invoke(old, GetActiveScene());
        }

        internal static void CompleteLoads()
        {
            var requests = pending.ToArray();
            pending.Clear();
            foreach ((string name, LoadSceneMode mode) in requests)
            {
                if (!builders.TryGetValue(name, out var builder))
                {
                    // Unity reports an unlisted scene as an error; this stub only writes it with
                    // Debug.Log.
                    Debug.Log("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                    continue;
                }
                if (mode == LoadSceneMode.Single)
                    foreach (SceneRecord s in loaded.ToArray())
                        UnloadScene(s.name);
                var record = new SceneRecord { name = name, buildIndex = builder.Item1, loaded = true };
                loaded.Add(record);
                building = record;
                try
                {
                    builder.Item2();
                }
                finally
                {
                    building = null;
                }
                Frame.FinishBuild();
                if (active == null || mode == LoadSceneMode.Single)
                    SetActive(record);
                sceneLoaded?.Invoke(new Scene { record = record }, mode);
            }
        }

        internal static void Reset()
        {
            loaded.Clear();
            pending.Clear();
            active = null;
            building = null;
        }
    }
}
