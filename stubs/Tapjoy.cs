// Stand-in for the Tapjoy Unity SDK: no Tapjoy service here. Connect succeeds, tracked events and shown
// placements print what the service would record or the player would see, and the scene hooks that
// TapjoyUnityInit hands on are logged as the SDK receives them. Once connected it asks the game's runtime
// callbacks for the Fyber user id and prints it.
using System;
using TapjoyUnity.Internal.UnityCompat;
using UnityEngine;

namespace TapjoyUnity
{
    public static class Tapjoy
    {
        public static bool IsConnected { get; private set; }
        public static event Action OnConnectSuccess;
        public static event Action OnConnectFailure;

        public static void Connect()
        {
            // Always succeeds at once, so OnConnectFailure is never raised here, where the real
            // SDK connects over the network and can fail.
            IsConnected = true;
            Debug.Log("Tapjoy: connected");
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
                foreach (Type type in assembly.GetTypes())
                    if (type.IsSubclassOf(typeof(TapjoyRuntimeCallbacks)))
                    {
                        string id = ((TapjoyRuntimeCallbacks)Activator.CreateInstance(type)).GetFyberUserId();
                        Debug.Log("Tapjoy: Fyber user id " + (id == null ? "none" : "\"" + id + "\""));
                    }
            OnConnectSuccess?.Invoke();
        }

        public static void TrackEvent(string category, string name, long value)
        {
            Debug.Log("Tapjoy: event " + category + " / " + name + " / " + value);
        }

        internal static void Reset()
        {
            IsConnected = false;
            OnConnectSuccess = null;
            OnConnectFailure = null;
            TJPlacement.Reset();
        }
    }

    public class TJPlacement
    {
        readonly string name;

        public static event Action<TJPlacement> OnRequestSuccess;
        public static event Action<TJPlacement, string> OnRequestFailure;
        public static event Action<TJPlacement> OnContentReady;
        public static event Action<TJPlacement> OnContentShow;
        public static event Action<TJPlacement> OnContentDismiss;
        public static event Action<TJPlacement, TJActionRequest, string> OnPurchaseRequest;
        public static event Action<TJPlacement, TJActionRequest, string, int> OnRewardRequest;

        TJPlacement(string name) { this.name = name; }

        public static TJPlacement CreatePlacement(string placementName) { return new TJPlacement(placementName); }

        public string GetName() { return name; }

        public void RequestContent()
        {
            // Reports content ready at once and never raises OnRequestFailure; the purchase and
            // reward events are never raised at all in this stub.
            OnRequestSuccess?.Invoke(this);
            OnContentReady?.Invoke(this);
        }

        public void ShowContent()
        {
            // Shows and dismisses in one call, where real content stays up until the player closes
            // it.
            OnContentShow?.Invoke(this);
            Debug.Log("Tapjoy: " + name + " shown");
            OnContentDismiss?.Invoke(this);
        }

        internal static void Reset()
        {
            OnRequestSuccess = null;
            OnRequestFailure = null;
            OnContentReady = null;
            OnContentShow = null;
            OnContentDismiss = null;
            OnPurchaseRequest = null;
            OnRewardRequest = null;
        }
    }

    public class TJActionRequest
    {
        public string requestID;
        public string token;
        public void Completed() { }
    }

    public class TapjoyRuntimeCallbacks
    {
        public virtual string GetFyberUserId() { return null; }
    }
}

namespace TapjoyUnity.Internal.UnityCompat
{
    public sealed class SceneCompat
    {
        public readonly bool isValid;
        public readonly int buildIndex;
        public readonly string name;
        public readonly string path;

        public SceneCompat(object scene, bool isValid, int buildIndex, string name, string path)
        {
            this.isValid = isValid;
            this.buildIndex = buildIndex;
            this.name = name;
            this.path = path;
        }
    }

    /// <summary>The engine hooks the SDK is handed by TapjoyUnityInit.</summary>
    public static class UnityDependency
    {
        public static Func<int> sceneCount;
        public static Func<SceneCompat> GetActiveScene;
        public static Func<int, SceneCompat> GetSceneAt;
        public static Func<object, string> ToJson;

        public static void OnActiveSceneChanged(SceneCompat oldScene, SceneCompat newScene)
        {
            Debug.Log("Tapjoy: active scene " + newScene.name);
        }

        public static void OnSceneLoaded(SceneCompat scene, int mode)
        {
            string open = "";
            for (int i = 0; i < sceneCount(); i++)
                open += (i > 0 ? ", " : "") + GetSceneAt(i).name;
            Debug.Log("Tapjoy: scene loaded " + ToJson(scene) + "; open: " + open + "; active: " + GetActiveScene().name);
        }

        public static void OnSceneUnloaded(SceneCompat scene)
        {
            Debug.Log("Tapjoy: scene unloaded " + scene.name);
        }
    }
}
