// Stand-in for the Unity engine, not the engine: the frame loop, coroutines, time and scene loading.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The host's side of the stand-in: it steps frames and builds each scene that is loaded.
    /// </summary>
    public static class Engine
    {
        public static readonly List<GameObject> objects = new List<GameObject>();
        public static Action<string> sceneBuilder;
        internal static string pendingScene;
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static bool building;

        public static void Step(float seconds)
        {
            Time.unscaledDeltaTime = seconds;
            Time.deltaTime = seconds * Time.timeScale;
            if (pendingScene != null)
            {
                foreach (GameObject o in objects.ToArray())
                    if (!o.root.kept) Remove(o);
                Say("scene: " + pendingScene);
                building = true;
                sceneBuilder(pendingScene);
                building = false;
                pendingScene = null;
            }
            List<MonoBehaviour> live = objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<MonoBehaviour>().ToList();
            foreach (MonoBehaviour b in live)
                if (!b.awoken && !b.gameObject.destroyed) { b.awoken = true; Call(b, "Awake"); }
            foreach (MonoBehaviour b in live)
                if (!b.started && b.enabled && !b.gameObject.destroyed) { b.started = true; Call(b, "Start"); }
            foreach (MonoBehaviour b in live)
                if (b.started && b.enabled && !b.gameObject.destroyed) Call(b, "Update");
            foreach (Coroutine c in coroutines.ToArray())
                if (c.Ready(seconds)) c.Advance();
            coroutines.RemoveAll(c => c.done || c.owner.gameObject.destroyed);
            foreach (AudioSource a in objects.SelectMany(o => o.components).OfType<AudioSource>().ToArray()) a.Advance(seconds);
            Input.EndFrame();
        }

        /// <summary>
        /// Empties the scene and resets the engine's static state.
        /// </summary>
        public static void Clear()
        {
            objects.Clear();
            coroutines.Clear();
            pendingScene = null;
            Time.timeScale = 1;
            Input.EndFrame();
            Screen.Reset();
            PlayerPrefs.Reset();
            Application.quitRequested = false;
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = true;
            QualitySettings.vSyncCount = 0;
        }

        internal static void Say(string text)
        {
            if (!building) Console.WriteLine(text);
        }

        internal static void Remove(GameObject o)
        {
            o.destroyed = true;
            objects.Remove(o);
            foreach (Transform child in o.transform.children) Remove(child.gameObject);
        }

        internal static object Call(object target, string method, object arg = null)
        {
            MethodInfo m = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            return m?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new[] { arg }, null);
        }

        internal static Coroutine Run(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine { owner = owner, routine = routine };
            c.Advance();
            if (!c.done) coroutines.Add(c);
            return c;
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        float left;

        internal void Advance()
        {
            done = !routine.MoveNext();
            left = routine.Current is WaitForSeconds w ? w.seconds : routine.Current is WaitForSecondsRealtime r ? r.seconds : 0;
        }

        internal bool Ready(float seconds)
        {
            // Only destruction stops a coroutine here; Unity also stops it when its object is
            // deactivated.
            if (owner.gameObject.destroyed) return false;
            if (routine.Current is Coroutine c) return c.done;
            if (routine.Current is WaitForSeconds) left -= Time.deltaTime;
            if (routine.Current is WaitForSecondsRealtime) left -= seconds;
            return left <= 0;
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class WaitForSecondsRealtime
    {
        internal float seconds;
        public WaitForSecondsRealtime(float time) => seconds = time;
    }

    public static class Time
    {
        public static float deltaTime, unscaledDeltaTime, timeScale = 1;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// The scene loads on the next frame: all but the objects kept by DontDestroyOnLoad go.
        /// </summary>
        public static void LoadSceneAsync(string sceneName) => Engine.pendingScene = sceneName;
    }
}
