// Stand-in for Unity's camera, audio, animation, line, sprite, PlayerPrefs, JsonUtility, Android bridge
// and Social APIs: no device here, so a sound or an animation writes what it plays to the log, and
// PlayerPrefs keeps its values in one file (PLAYERPREFS_FILE, else PlayerPrefs.json in the working folder).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        /// <summary>
        /// The aspect is fixed from the screen size when the camera is created, while Unity keeps
        /// it in step with the camera's viewport.
        /// </summary>
        public float aspect = (float)Screen.width / Screen.height;

        /// <summary>The first active camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (Camera c in Object.FindObjectsOfType<Camera>())
                    if (c.enabled && c.gameObject.tag == "MainCamera")
                        return c;
                return null;
            }
        }

        /// <summary>A screen point at z units in front of the camera, which looks along +z.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            // The camera's rotation is ignored here, unlike Unity, which maps the point through
            // the camera's full transform.
            float halfHeight = position.z * (float)Math.Tan(fieldOfView * 0.5f / Mathf.Rad2Deg);
            Vector3 eye = transform.position;
            return new Vector3(
                eye.x + (position.x / Screen.width * 2 - 1) * halfHeight * aspect,
                eye.y + (position.y / Screen.height * 2 - 1) * halfHeight,
                eye.z + position.z);
        }
    }

    public class AudioListener : Behaviour { }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1;
        public bool playOnAwake = true;
        bool playing;
        float startTime;

        /// <summary>A source that does not loop stops once its clip's length has passed.</summary>
        public bool isPlaying { get { return playing && (loop || Time.time < startTime + clip.length); } }

        public void Play()
        {
            playing = true;
            startTime = Time.time;
            Debug.Log("sound " + clip.name + (loop ? " (loop)" : ""));
        }

        public void Stop()
        {
            if (isPlaying && loop)
                Debug.Log("sound " + clip.name + " stopped");
            playing = false;
        }
    }

    public class Animation : Behaviour
    {
        /// <summary>
        /// This stub always returns true and plays nothing, while Unity returns false when there is
        /// no default clip to play.
        /// </summary>
        public bool Play()
        {
            Debug.Log(name + " animation plays");
            return true;
        }

        public void Stop() { }
    }

    public class LineRenderer : Component
    {
        readonly List<Vector3> points = new List<Vector3>();
        public float startWidth, endWidth;

        public int positionCount
        {
            get { return points.Count; }
            set
            {
                while (points.Count < value)
                    points.Add(points.Count > 0 ? points[points.Count - 1] : Vector3.zero);
                points.RemoveRange(value, points.Count - value);
            }
        }

        public void SetPosition(int index, Vector3 position) { points[index] = position; }
    }

    public class Sprite : Object { }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;

        static string FilePath
        {
            get { return Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? Path.Combine(Directory.GetCurrentDirectory(), "PlayerPrefs.json"); }
        }

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                    values = File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();
                return values;
            }
        }

        public static int GetInt(string key, int defaultValue)
        {
            return Values.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : defaultValue;
        }

        public static string GetString(string key, string defaultValue)
        {
            return Values.TryGetValue(key, out string v) ? v : defaultValue;
        }

        public static void SetInt(string key, int value) { Values[key] = value.ToString(); }
        public static void SetString(string key, string value) { Values[key] = value; }
        /// <summary>
        /// Set calls only change memory until Save or DeleteAll writes the file, while Unity also
        /// saves on quit.
        /// </summary>
        public static void Save() { File.WriteAllText(FilePath, JsonSerializer.Serialize(Values)); }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }
    }

    public static class JsonUtility
    {
        public static string ToJson(object obj)
        {
            // Public properties are serialized too, unlike Unity, which writes only serializable
            // fields, and a null object throws here, where Unity gives an empty string.
            return JsonSerializer.Serialize(obj, obj.GetType(), new JsonSerializerOptions { IncludeFields = true });
        }
    }

    /// <summary>No Android here: there is no class to reach, so GetStatic gives null.</summary>
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args) { }
        public T GetStatic<T>(string fieldName) { return default(T); }
        public void Call(string methodName, params object[] args) { }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    /// <summary>Forwards to the active social platform.</summary>
    public static class Social
    {
        /// <summary>
        /// Null until something sets it, so localUser throws until then, while Unity always has a
        /// default platform active.
        /// </summary>
        public static ISocialPlatform Active { get; set; }
        public static ILocalUser localUser { get { return Active.localUser; } }
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { Active.ReportProgress(achievementID, progress, callback); }
        public static void ShowAchievementsUI() { Active.ShowAchievementsUI(); }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void ShowAchievementsUI();
    }
}
