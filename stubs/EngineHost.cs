// Stand-in for the game engine's player loop (UnityEngine): the part a host program drives. It holds the
// scene's objects, runs the frames (Start, FixedUpdate, Update, coroutines, LateUpdate, destroys), sends
// messages by name, loads scenes through the builders the host registers, and takes the host's input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal static readonly List<GameObject> s_roots = new List<GameObject>();
        internal static readonly List<KeyValuePair<Object, float>> s_destroyQueue = new List<KeyValuePair<Object, float>>();
        internal static readonly List<PendingInvoke> s_invokes = new List<PendingInvoke>();
        private static readonly Dictionary<string, MethodInfo> s_methods = new Dictionary<string, MethodInfo>();
        private static readonly List<KeyValuePair<int, LoadSceneMode>> s_pendingLoads = new List<KeyValuePair<int, LoadSceneMode>>();

        /// <summary>Scene builders by build index, with the scene's name: the host's stand-in for scene files.</summary>
        public static readonly Dictionary<int, KeyValuePair<string, Action>> Scenes = new Dictionary<int, KeyValuePair<string, Action>>();
        public static bool QuitRequested { get; set; }
        /// <summary>Exceptions thrown by scripts' messages and coroutines, logged and counted as the engine does.</summary>
        public static int ErrorCount { get; private set; }

        internal sealed class PendingInvoke
        {
            public MonoBehaviour m_target;
            public string m_method;
            public float m_time;
        }

        /// <summary>Clears everything and builds scene 0 (as a fresh start of the program does).</summary>
        public static void Boot()
        {
            Unload(s_roots.Where(r => r.transform.parent == null).ToList());
            s_roots.Clear();
            s_destroyQueue.Clear();
            s_invokes.Clear();
            s_pendingLoads.Clear();
            SceneManager.s_loaded.Clear();
            Time.time = 0f;
            Time.unscaledTime = 0f;
            Time.frameCount = 0;
            Time.timeScale = 1f;
            QuitRequested = false;
            ErrorCount = 0;
            // Each Boot reseeds Random with 1, so every run draws the same numbers, whereas Unity
            // starts each session with a different seed.
            Random.s_rng = new System.Random(1);
            PlayerPrefs.Reload();
            GoogleMobileAds.Api.MobileAds.Reset();
            ClearInput();
            BuildScene(0);
        }

        /// <summary>While a scene is built its objects get no messages; then they wake as a loaded scene's do.</summary>
        internal static bool s_loading;

        private static void BuildScene(int index)
        {
            KeyValuePair<string, Action> scene = Scenes[index];
            SceneManager.s_loaded.Add(new Scene { name = scene.Key, buildIndex = index });
            var before = new HashSet<GameObject>(s_roots);
            s_loading = true;
            try
            {
                scene.Value?.Invoke();
            }
            finally
            {
                s_loading = false;
            }
            foreach (GameObject root in s_roots.Where(r => !before.Contains(r) && r.transform.parent == null).ToList())
            {
                root.ActivateTree(true);
            }
        }

        internal static void LoadScene(int index, LoadSceneMode mode) => s_pendingLoads.Add(new KeyValuePair<int, LoadSceneMode>(index, mode));

        public static IEnumerable<GameObject> AllObjects(bool activeOnly)
        {
            var stack = new Stack<GameObject>(s_roots.Where(r => r.transform.parent == null).Reverse());
            while (stack.Count > 0)
            {
                GameObject go = stack.Pop();
                if (go.m_destroyed || activeOnly && !go.m_activeSelf)
                {
                    continue;
                }
                yield return go;
                for (int i = go.transform.m_children.Count - 1; i >= 0; i--)
                {
                    stack.Push(go.transform.m_children[i].gameObject);
                }
            }
        }

        internal static List<Component> AllComponents(bool activeOnly) => AllObjects(activeOnly).SelectMany(g => g.m_components).Where(c => !c.m_destroyed).ToList();

        internal static bool IsArt(Type type) => type.Name == "Sprite" || type.Name == "Texture" || type.Name == "Texture2D" || type.Name == "AudioClip" || type.Name == "Material";

        internal static MethodInfo FindMethod(Type type, string name, int args)
        {
            string key = type.FullName + ":" + name + ":" + args;
            if (!s_methods.TryGetValue(key, out MethodInfo found))
            {
                for (Type t = type; t != null && found == null; t = t.BaseType)
                {
                    found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(m => m.Name == name && m.GetParameters().Length <= args && !m.IsGenericMethodDefinition)
                        .OrderByDescending(m => m.GetParameters().Length).FirstOrDefault();
                }
                s_methods[key] = found;
            }
            return found;
        }

        /// <summary>Calls the message on the object if its class (or a base) has it, as the engine does.</summary>
        public static void Send(Object target, string message, object arg = null)
        {
            MethodInfo m = FindMethod(target.GetType(), message, arg == null ? 0 : 1);
            if (m == null)
            {
                return;
            }
            if (arg is Collider other && m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType == typeof(Collision))
            {
                // A contact the host delivers with the other collider reaches OnCollisionEnter as a Collision, touching
                // that collider at its point nearest the receiver.
                Vector3 at = target is Component self ? self.transform.position : other.bounds.center;
                arg = new Collision(other, WorldGeometry.Clamp(at, other.bounds.min, other.bounds.max));
            }
            try
            {
                object result = m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg });
                if (result is IEnumerator routine && target is MonoBehaviour mb && mb.gameObject.activeInHierarchy)
                {
                    mb.StartCoroutine(routine);
                }
            }
            catch (TargetInvocationException e)
            {
                ReportException(e.InnerException, target);
            }
        }

        internal static void ReportException(Exception e, Object context)
        {
            ErrorCount++;
            Debug.LogError(e.GetType().Name + ": " + e.Message + " (" + context?.name + ")\n" + string.Join("\n", (e.StackTrace ?? "").Split('\n').Take(4)));
        }

        /// <summary>Runs one frame of the player loop.</summary>
        public static void Frame()
        {
            Time.frameCount++;
            Time.time += Time.deltaTime;
            Time.unscaledTime += Time.unscaledDeltaTime;
            List<Behaviour> live = AllComponents(true).OfType<Behaviour>().ToList();
            foreach (Behaviour b in live)
            {
                if (!b.m_started && IsRunning(b))
                {
                    b.m_started = true;
                    Send(b, "Start");
                }
            }
            // FixedUpdate runs exactly once per frame here, just before Update, whereas Unity runs
            // it on its fixed timestep, which can be zero or several times in one frame.
            RunMessage(live, "FixedUpdate");
            RunMessage(live, "Update");
            foreach (PendingInvoke inv in s_invokes.Where(i => Time.time >= i.m_time).ToList())
            {
                s_invokes.Remove(inv);
                if (inv.m_target != null)
                {
                    Send(inv.m_target, inv.m_method);
                }
            }
            ResumeCoroutines(false);
            RunMessage(live, "LateUpdate");
            ResumeCoroutines(true);
            foreach (KeyValuePair<Object, float> due in s_destroyQueue.Where(d => Time.time >= d.Value).ToList())
            {
                s_destroyQueue.Remove(due);
                DestroyNow(due.Key);
            }
            foreach (KeyValuePair<int, LoadSceneMode> load in s_pendingLoads.ToList())
            {
                s_pendingLoads.Remove(load);
                if (load.Value == LoadSceneMode.Single)
                {
                    Unload(s_roots.Where(r => r.transform.parent == null && !r.m_keepOnLoad).ToList());
                    SceneManager.s_loaded.Clear();
                }
                BuildScene(load.Key);
            }
            GoogleMobileAds.Api.MobileAds.Answer();
            ClearInput();
        }

        /// <summary>While a scene goes, what its scripts make (a singleton looked up in an OnDisable) does not wake and goes too.</summary>
        internal static bool s_unloading;

        /// <summary>The old scene's objects are all disabled before any is destroyed, as the engine unloads a scene.</summary>
        private static void Unload(List<GameObject> unload)
        {
            var before = new HashSet<GameObject>(s_roots);
            s_unloading = true;
            try
            {
                unload.ForEach(root => root.SetActive(false));
                unload.ForEach(DestroyNow);
                s_roots.Where(r => !before.Contains(r) && r.transform.parent == null).ToList().ForEach(DestroyNow);
            }
            finally
            {
                s_unloading = false;
            }
        }

        private static bool IsRunning(Behaviour b) => !b.m_destroyed && b.m_enabled && b.gameObject != null && b.gameObject.activeInHierarchy;

        private static void RunMessage(List<Behaviour> live, string message)
        {
            foreach (Behaviour b in live)
            {
                if (b.m_started && IsRunning(b))
                {
                    Send(b, message);
                }
            }
        }

        private static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (MonoBehaviour mb in AllComponents(true).OfType<MonoBehaviour>().Where(m => m.m_coroutines.Count > 0).ToList())
            {
                foreach (Coroutine co in mb.m_coroutines.ToList())
                {
                    if (co.m_done || !co.Ready(endOfFrame))
                    {
                        continue;
                    }
                    try
                    {
                        co.Step();
                    }
                    catch (Exception e)
                    {
                        co.Stop();
                        ReportException(e, mb);
                    }
                }
            }
        }

        private static void DestroyNow(Object obj)
        {
            if ((object)obj == null || obj.m_destroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                bool active = go.activeInHierarchy;
                foreach (Transform child in go.transform.m_children.ToList())
                {
                    DestroyNow(child.gameObject);
                }
                // The transform goes last: scripts' OnDestroy still reach their parents through it.
                foreach (Component c in go.m_components.OrderBy(c => c is Transform).ToList())
                {
                    DestroyComponent(c, active);
                }
                if (go.transform.parent != null)
                {
                    go.transform.parent.m_children.Remove(go.transform);
                }
                s_roots.Remove(go);
                go.m_destroyed = true;
            }
            else if (obj is Component c)
            {
                DestroyComponent(c, c.gameObject != null && c.gameObject.activeInHierarchy);
                c.gameObject?.m_components.Remove(c);
            }
            else
            {
                obj.m_destroyed = true;
            }
        }

        private static void DestroyComponent(Component c, bool active)
        {
            if (c is Behaviour b)
            {
                if (b.m_enabledCalled)
                {
                    b.m_enabledCalled = false;
                    Send(b, "OnDisable");
                }
                if (b is MonoBehaviour mb)
                {
                    mb.StopAllCoroutines();
                    s_invokes.RemoveAll(i => i.m_target == mb);
                }
                if (b.m_awoken)
                {
                    Send(b, "OnDestroy");
                }
            }
            c.m_destroyed = true;
        }

        // ---- Input the host sets for the next frame ----

        public static void PressKey(KeyCode key) => Input.s_down.Add(key);
        public static void ReleaseKey(KeyCode key) => Input.s_up.Add(key);
        public static void SetAxis(string axis, float value) => Input.s_axes[axis] = value;
        public static void Touch(Vector2 position, TouchPhase phase)
        {
            Input.s_touches = new[] { new Touch { fingerId = 0, position = position, phase = phase } };
            Input.mousePosition = position;
            if (phase == TouchPhase.Began)
            {
                Input.s_mouseDown.Add(0);
            }
            if (phase == TouchPhase.Ended)
            {
                Input.s_mouseUp.Add(0);
            }
        }

        private static void ClearInput()
        {
            Input.s_down.Clear();
            Input.s_up.Clear();
            Input.s_mouseDown.Clear();
            Input.s_mouseUp.Clear();
            Input.s_touches = new Touch[0];
        }
    }
}
