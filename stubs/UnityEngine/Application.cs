// A stand-in for the Unity engine: Application, Time, Debug, PlayerPrefs, Resources and the Android bridge.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

public enum SystemLanguage
{
    Chinese = 6, English = 10, French = 14, German = 15, Italian = 21, Japanese = 22, Korean = 23,
    Russian = 30, Spanish = 34, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42
}

public static class Application
{
    public static RuntimePlatform platform => Engine.platform;
    public static SystemLanguage systemLanguage => Engine.systemLanguage;
    public static string loadedLevelName => Engine.level;

    public static void LoadLevel(string name) => Engine.LoadLevel(name);
    /// <summary>
    /// Quit and OpenURL only add a line to Engine.log, while in Unity a built player closes and the
    /// URL opens.
    /// </summary>
    public static void Quit() => Engine.log.Add("Quit");
    public static void OpenURL(string url) => Engine.log.Add("OpenURL " + url);
}

public static class Time
{
    public static float deltaTime { get; internal set; }
    public static float time { get; internal set; }
    public static float realtimeSinceStartup { get; internal set; }
    public static int frameCount { get; internal set; }
    public static float timeScale { get; set; } = 1f;
}

public static class Debug
{
    public static void Log(object message) => Engine.log.Add(message?.ToString() ?? "Null");
    /// <summary>
    /// Warnings and errors go into the same log as Log with no level marked, unlike Unity's
    /// console.
    /// </summary>
    public static void LogWarning(object message) => Log(message);
    public static void LogError(object message) => Log(message);
}

// Kept in memory only.
public static class PlayerPrefs
{
    static readonly Dictionary<string, object> data = new Dictionary<string, object>();

    static T Get<T>(string key, T defaultValue) => data.TryGetValue(key, out object v) && v is T t ? t : defaultValue;

    public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
    public static float GetFloat(string key, float defaultValue = 0f) => Get(key, defaultValue);
    public static string GetString(string key, string defaultValue = "") => Get(key, defaultValue);
    public static void SetInt(string key, int value) => data[key] = value;
    public static void SetFloat(string key, float value) => data[key] = value;
    public static void SetString(string key, string value) => data[key] = value;
    public static bool HasKey(string key) => data.ContainsKey(key);
    public static void DeleteKey(string key) => data.Remove(key);
    public static void DeleteAll() => data.Clear();
    public static void Save() { }
}

// A blank placeholder of the asked type, named after the path (a GameObject prefab when no type is given).
public static class Resources
{
    public static Object Load(string path) => Load(path, typeof(GameObject));

    public static Object Load(string path, Type systemTypeInstance)
    {
        Type t = systemTypeInstance == typeof(Texture) ? typeof(Texture2D) : systemTypeInstance;
        Object o = t == typeof(GameObject) ? Engine.Prefab(new GameObject())
            : typeof(ScriptableObject).IsAssignableFrom(t) ? ScriptableObject.CreateInstance(t) : (Object)Activator.CreateInstance(t, true);
        o.name = path.Substring(path.LastIndexOf('/') + 1);
        return o;
    }
}

// Off a device nothing is called; each call is written into Engine.log as "Android <class>.<method>(<args>)".
public class AndroidJavaObject
{
    readonly string className;

    public AndroidJavaObject(string className, params object[] args) { this.className = className; }

    public void Call(string methodName, params object[] args)
        => Engine.log.Add("Android " + className + "." + methodName + "(" + string.Join(", ", args.Select(a => a ?? "null")) + ")");

    /// <summary>
    /// GetStatic reads no Java field: asked for an AndroidJavaObject it makes one named
    /// class.field, and any other type gives its default.
    /// </summary>
    public T GetStatic<T>(string fieldName) => typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(className + "." + fieldName) : default;
}

public class AndroidJavaClass : AndroidJavaObject
{
    public AndroidJavaClass(string className) : base(className) { }
}
