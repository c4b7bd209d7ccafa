// Stand-in for the Unity engine: the frame loop, time, input, scenes, and one console line for
// each thing a player would see or hear.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

/// <summary>
/// The host's side, not Unity's API: registers scenes, makes prefabs, sets this frame's input
/// and runs frames of 1/60 s.
/// </summary>
public static class Engine
{
    internal static readonly List<GameObject> objects = new();
    internal static readonly List<Coroutine> coroutines = new();
    static readonly Dictionary<int, (string name, Action build)> scenes = new();
    internal static bool building;
    internal static int pendingScene = -1;
    internal static double time, fixedTime, levelLoadTime;
    static long frame;

    public static readonly HashSet<KeyCode> Keys = new();
    public static readonly HashSet<int> MouseButtons = new();
    public static readonly HashSet<string> Buttons = new();
    /// <summary>Held until changed.</summary>
    public static readonly Dictionary<string, float> Axes = new();

    public static string SceneName { get; private set; }
    public static bool Quit { get; internal set; }
    /// <summary>Colour of this frame's GUI.DrawTexture, tinted by GUI.color; null when nothing was drawn.</summary>
    public static Color? Overlay { get; internal set; }

    public static void AddScene(int index, string name, Action build) => scenes[index] = (name, build);
    internal static int SceneIndex(string name) => scenes.First(s => s.Value.name == name).Key;

    /// <summary>Takes the object out of the scene: it is neither found nor updated, only cloned.</summary>
    public static void Prefab(GameObject original) => objects.RemoveAll(original.Subtree().Contains);

    /// <summary>An object of the loaded scene by name, active or not.</summary>
    public static GameObject Find(string name) => objects.FirstOrDefault(o => o.name == name);

    public static void Run(float seconds)
    {
        for (int i = (int)Math.Round(seconds * 60); i > 0; i--) Step();
    }

    public static void Step()
    {
        LoadPending();
        frame++;
        // Each frame advances time by exactly 1/60 s whatever real time has passed, unlike Unity,
        // where the frame length follows the real frame rate.
        time += 1.0 / 60;
        foreach (var behaviour in Live(started: false))
        {
            behaviour.started = true;
            Call(behaviour, "Start");
        }
        while (fixedTime + Time.fixedDeltaTime <= time + 1e-6)
        {
            fixedTime += Time.fixedDeltaTime;
            Send("FixedUpdate");
        }
        Send("Update");
        foreach (var coroutine in coroutines.ToList())
        {
            if (!coroutine.owner.gameObject.activeInHierarchy) coroutines.Remove(coroutine);
            else if (coroutines.Contains(coroutine) && coroutine.frame < frame && time >= coroutine.resumeAt - 1e-6) Resume(coroutine);
        }
        Send("LateUpdate");
        Overlay = null;
        Send("OnGUI");
        Keys.Clear();
        MouseButtons.Clear();
        Buttons.Clear();
        LoadPending();
    }

    static List<MonoBehaviour> Live(bool started) =>
        Object.FindObjectsOfType<MonoBehaviour>().Where(b => b.enabled && b.started == started).ToList();

    static void Send(string message)
    {
        foreach (var behaviour in Live(started: true))
            if (behaviour.enabled && behaviour.gameObject.activeInHierarchy && objects.Contains(behaviour.gameObject)) Call(behaviour, message);
    }

    /// <summary>Awake once, OnEnable when enabled, for the behaviours of the active objects given.</summary>
    internal static void Wake(IEnumerable<GameObject> gameObjects)
    {
        foreach (var behaviour in gameObjects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList())
            Wake(behaviour);
    }

    internal static void Wake(MonoBehaviour behaviour)
    {
        if (!behaviour.awoken)
        {
            behaviour.awoken = true;
            Call(behaviour, "Awake");
        }
        if (behaviour.enabled) Call(behaviour, "OnEnable");
    }

    /// <summary>Calls a message by name, private methods too; an exception is logged, as Unity does.</summary>
    internal static void Call(MonoBehaviour behaviour, string message, object argument = null)
    {
        var method = behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        try
        {
            method?.Invoke(behaviour, method.GetParameters().Length == 0 ? null : new[] { argument });
        }
        catch (TargetInvocationException e)
        {
            Log($"exception in {behaviour.GetType().Name}.{message}: {e.InnerException}");
        }
    }

    internal static void Resume(Coroutine coroutine)
    {
        bool running;
        try
        {
            running = coroutine.routine.MoveNext();
        }
        catch (Exception e)
        {
            Log($"exception in coroutine of {coroutine.owner.GetType().Name}: {e}");
            running = false;
        }
        if (!running)
        {
            coroutines.Remove(coroutine);
            return;
        }
        coroutine.frame = frame;
        coroutine.resumeAt = time + (coroutine.routine.Current is WaitForSeconds wait ? wait.seconds : 0);
    }

    /// <summary>Carries out SceneManager.LoadScene: all but DontDestroyOnLoad objects go, then the builder runs.</summary>
    static void LoadPending()
    {
        if (pendingScene < 0) return;
        var (name, build) = scenes[pendingScene];
        pendingScene = -1;
        objects.RemoveAll(o => !o.persistent);
        coroutines.RemoveAll(c => !c.owner.gameObject.persistent);
        levelLoadTime = time;
        SceneName = name;
        int first = objects.Count;
        building = true;
        build();
        building = false;
        Log("scene loaded: " + name);
        Wake(objects.Skip(first).ToList());
    }

    internal static void Log(string line) => Console.WriteLine($"[{time:0.00}] {line}");
}

public static class Time
{
    public static float time => (float)Engine.time;
    public static float deltaTime => 1f / 60;
    public static float fixedDeltaTime => 0.02f;
    public static float timeSinceLevelLoad => (float)(Engine.time - Engine.levelLoadTime);
}

/// <summary>
/// Only three keys, where Unity's KeyCode lists every key.
/// </summary>
public enum KeyCode { Escape, F1, F6 }

public static class Input
{
    /// <summary>Rests at the centre of the screen.</summary>
    public static Vector3 mousePosition => new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
    public static bool GetKeyDown(KeyCode key) => Engine.Keys.Contains(key);
    public static bool GetMouseButtonDown(int button) => Engine.MouseButtons.Contains(button);
    public static bool GetButtonDown(string buttonName) => Engine.Buttons.Contains(buttonName);
    public static float GetAxis(string axisName) => Engine.Axes.GetValueOrDefault(axisName);
    /// <summary>
    /// This returns the same value as GetAxis here, while Unity's GetAxis smooths keyboard input
    /// and GetAxisRaw does not.
    /// </summary>
    public static float GetAxisRaw(string axisName) => GetAxis(axisName);
}

public enum CursorLockMode { None, Locked }

public static class Cursor
{
    public static bool visible = true;
    public static CursorLockMode lockState;
}

public static class Screen
{
    /// <summary>
    /// The screen is fixed at 1280 by 720, where Unity reports the actual window size.
    /// </summary>
    public static int width => 1280;
    public static int height => 720;
}

public static class GUI
{
    public static Color color = Color.white;
    /// <summary>
    /// Only the colour of pixel (0, 0) times GUI.color is kept and the rect is ignored, where Unity
    /// draws the whole texture into the rect.
    /// </summary>
    public static void DrawTexture(Rect position, Texture2D image) => Engine.Overlay = image.GetPixel(0, 0) * color;
}

public static class Application
{
    public static void Quit()
    {
        Engine.Quit = true;
        Engine.Log("application quit");
    }
}

public static class Debug
{
    public static void Log(object message) => Engine.Log("log: " + message);
    /// <summary>
    /// Both do nothing here; Unity draws these lines in the Scene view.
    /// </summary>
    public static void DrawRay(Vector3 start, Vector3 direction, Color color) { }
    public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
}
