#if !UNITY_EDITOR && UNITY_IOS
#endif

using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using TapjoyUnity.Internal.UnityCompat;

namespace TapjoyUnity.Internal
{
    public sealed class TapjoyUnityInit : MonoBehaviour
    {
        static bool initialized = false;

        void Awake()
        {
            if (initialized)
            {
                return;
            }
            initialized = true;

#if UNITY_ANDROID
            ApiBindingAndroid.Install();
#elif UNITY_IOS
			ApiBindingIos.Install();
#endif

            SceneManager.activeSceneChanged += (oldScene, newScene) => {
                UnityDependency.OnActiveSceneChanged(Wrap(oldScene), Wrap(newScene));
            };

            SceneManager.sceneLoaded += (scene, mode) => {
                UnityDependency.OnSceneLoaded(Wrap(scene), (int)mode);
            };

            SceneManager.sceneUnloaded += (scene) => {
                UnityDependency.OnSceneUnloaded(Wrap(scene));
            };

            UnityDependency.sceneCount = () => {
                return SceneManager.sceneCount;
            };

            UnityDependency.GetActiveScene = () => {
                return Wrap(SceneManager.GetActiveScene());
            };

            UnityDependency.GetSceneAt = (index) => {
                return Wrap(SceneManager.GetSceneAt(index));
            };

            UnityDependency.ToJson = (obj) => {
                return JsonUtility.ToJson(obj);
            };
        }

        static SceneCompat Wrap(Scene scene)
        {
            return new SceneCompat(scene, scene.IsValid(), scene.buildIndex, scene.name, scene.path);
        }
    }
}
