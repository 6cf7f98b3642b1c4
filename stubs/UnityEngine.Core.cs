// Stand-in for the game engine's core (UnityEngine): objects and their lifetime, GameObjects, components,
// transforms, scripts' messages, coroutines, time, input, scenes, PlayerPrefs, JsonUtility and Resources.
// It makes the game's scripts run; it does not render. EngineHost is what the host (example/) drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public class Object
    {
        internal bool m_destroyed;
        private static int s_nextId;
        private readonly int m_id = ++s_nextId;
        private string m_name = "";
        public string name { get => m_name; set => m_name = value; }

                public override string ToString() => name + " (" + GetType().Name + ")";
        public override bool Equals(object other) => other is Object o ? this == o : other == null && m_destroyed;
        public override int GetHashCode() => m_id;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.m_destroyed;
            bool bNull = (object)b == null || b.m_destroyed;
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => o != null;

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (obj == null)
            {
                return;
            }
            EngineHost.s_destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target is Component c ? c.gameObject : target as GameObject;
            if (go != null)
            {
                go.transform.root.gameObject.m_keepOnLoad = true;
            }
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, false);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent, false);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Clone(original, parent, worldPositionStays);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => Instantiate(original, position, rotation, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            T copy = (T)Clone(original, parent, true, true, position, rotation);
            return copy;
        }

        private static Object Clone(Object original, Transform parent, bool worldStays, bool place = false, Vector3 position = default, Quaternion rotation = default)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            if (original is ScriptableObject so)
            {
                var map = new Dictionary<object, object>();
                var soCopy = (ScriptableObject)Activator.CreateInstance(so.GetType());
                Serialization.CopyFields(so, soCopy, map);
                soCopy.name = so.name + "(Clone)";
                return soCopy;
            }
            GameObject source = original is Component comp ? comp.gameObject : original as GameObject;
            if (source == null)
            {
                // Here an Object that is not a GameObject, a Component or a ScriptableObject comes
                // back as the same instance, not a copy. Unity's Instantiate clones any Object,
                // such as a Material.
                return original;
            }
            var mapping = new Dictionary<object, object>();
            GameObject copy = GameObject.CloneHierarchy(source, mapping);
            copy.name = source.name + "(Clone)";
            Vector3 pos = place ? position : source.transform.position;
            Quaternion rot = place ? rotation : source.transform.rotation;
            if (parent != null && !place && !worldStays)
            {
                copy.transform.SetParent(parent, false);
            }
            else
            {
                copy.transform.SetParent(parent, false);
                copy.transform.position = pos;
                copy.transform.rotation = rot;
            }
            foreach (var pair in mapping)
            {
                if (pair.Key is Component && !(pair.Key is Transform))
                {
                    Serialization.CopyFields(pair.Key, pair.Value, mapping);
                }
            }
            copy.ActivateTree(copy.activeInHierarchy);
            return original is GameObject ? copy : (Object)mapping[original];
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => (T[])FindObjectsOfType(typeof(T));
        public static Object[] FindObjectsOfType(Type type)
        {
            var found = EngineHost.AllComponents(true).Where(type.IsInstanceOfType).ToList();
            Array result = Array.CreateInstance(type, found.Count);
            for (int i = 0; i < found.Count; i++)
            {
                result.SetValue(found[i], i);
            }
            return (Object[])result;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_activeSelf = true;
        internal bool m_keepOnLoad;
        private Transform m_transform;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            m_transform = new Transform();
            AttachComponent(m_transform);
            EngineHost.s_roots.Add(this);
            foreach (Type t in components)
            {
                AddComponent(t);
            }
        }
        private GameObject(bool bare) { }

        public Transform transform => m_transform;
        public GameObject gameObject => this;
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool activeSelf => m_activeSelf;
        public bool activeInHierarchy => m_activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (m_activeSelf == value || m_destroyed)
            {
                return;
            }
            bool was = activeInHierarchy;
            m_activeSelf = value;
            if (was != activeInHierarchy)
            {
                ActivateTree(value);
            }
        }

        /// <summary>Sends Awake/OnEnable (or OnDisable) down the tree to what is active now.</summary>
        internal void ActivateTree(bool active)
        {
            if (active != activeInHierarchy || m_destroyed || EngineHost.s_loading)
            {
                return;
            }
            foreach (Component c in m_components.ToArray())
            {
                if (c is Behaviour b)
                {
                    if (active)
                    {
                        b.Activate();
                    }
                    else if (b.m_enabledCalled)
                    {
                        b.m_enabledCalled = false;
                        b.StopCoroutinesOnDeactivate();
                        EngineHost.Send(b, "OnDisable");
                    }
                }
                if (!activeInHierarchy && active)
                {
                    return;
                }
            }
            foreach (Transform child in transform.m_children.ToArray())
            {
                if (child.gameObject.m_activeSelf)
                {
                    child.gameObject.ActivateTree(active);
                }
            }
        }

        internal void AttachComponent(Component c)
        {
            c.m_gameObject = this;
            m_components.Add(c);
            c.name = name;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform) && !(m_transform is RectTransform))
            {
                var rt = new RectTransform();
                m_transform.MoveTo(rt);
                m_components[m_components.IndexOf(m_transform)] = rt;
                rt.m_gameObject = this;
                m_transform = rt;
                return rt;
            }
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type t in new[] { req.m_Type0, req.m_Type1 })
                {
                    if (t != null && GetComponent(t) == null)
                    {
                        AddComponent(t);
                    }
                }
            }
            // No [DisallowMultipleComponent] check happens here, so a second component of such a
            // type is still added; Unity refuses it.
            var c = (Component)Activator.CreateInstance(type);
            AttachComponent(c);
            Serialization.FillSerialized(c);
            if (c is Behaviour b && activeInHierarchy && !EngineHost.s_loading && !EngineHost.s_unloading)
            {
                b.Activate();
            }
            return c;
        }

        internal static GameObject CloneHierarchy(GameObject source, Dictionary<object, object> map)
        {
            var go = new GameObject(true) { name = source.name, tag = source.tag, layer = source.layer, m_activeSelf = source.m_activeSelf };
            map[source] = go;
            foreach (Component c in source.m_components)
            {
                Component copy;
                if (c is Transform t)
                {
                    Transform nt = t is RectTransform ? new RectTransform() : new Transform();
                    nt.localPosition = t.localPosition;
                    nt.localRotation = t.localRotation;
                    nt.localScale = t.localScale;
                    if (t is RectTransform rt)
                    {
                        ((RectTransform)nt).CopyFrom(rt);
                    }
                    go.m_transform = nt;
                    copy = nt;
                }
                else
                {
                    copy = (Component)Activator.CreateInstance(c.GetType());
                    if (c is Behaviour b)
                    {
                        ((Behaviour)copy).m_enabled = b.m_enabled;
                    }
                }
                go.AttachComponent(copy);
                map[c] = copy;
            }
            EngineHost.s_roots.Add(go);
            foreach (Transform child in source.transform.m_children)
            {
                GameObject childCopy = CloneHierarchy(child.gameObject, map);
                childCopy.transform.SetParent(go.transform, false);
            }
            return go;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => m_components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.m_destroyed);
        public T[] GetComponents<T>() => m_components.Where(c => c is T && !c.m_destroyed).Cast<T>().ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            CollectChildren(list, includeInactive);
            return list.ToArray();
        }
        private void CollectChildren<T>(List<T> list, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return;
            }
            list.AddRange(GetComponents<T>());
            foreach (Transform child in transform.m_children)
            {
                child.gameObject.CollectChildren(list, includeInactive);
            }
        }
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null && !found.Equals(null))
                {
                    return found;
                }
            }
            return default;
        }

        public void SendMessage(string methodName, object value = null)
        {
            foreach (Component c in m_components.ToArray())
            {
                if (c is MonoBehaviour m && !m.m_destroyed)
                {
                    EngineHost.Send(m, methodName, value);
                }
            }
        }

        public static GameObject Find(string name)
        {
            if (name.Contains('/'))
            {
                foreach (GameObject root in EngineHost.s_roots.ToArray())
                {
                    if (root.transform.parent == null && root.activeInHierarchy)
                    {
                        string first = name.TrimStart('/').Split('/')[0];
                        if (root.name == first)
                        {
                            Transform t = root.transform.Find(name.TrimStart('/').Substring(first.Length).TrimStart('/'));
                            if (t != null && t.gameObject.activeInHierarchy)
                            {
                                return t.gameObject;
                            }
                        }
                    }
                }
                return null;
            }
            return EngineHost.AllObjects(true).FirstOrDefault(g => g.name == name);
        }
        public static GameObject[] FindGameObjectsWithTag(string tag) => EngineHost.AllObjects(true).Where(g => g.tag == tag).ToArray();
    }

    public class Component : Object
    {
        internal GameObject m_gameObject;
        public GameObject gameObject => m_gameObject;
        public Transform transform => m_gameObject?.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public new string name { get => m_gameObject != null ? m_gameObject.name : base.name; set { if (m_gameObject != null) { m_gameObject.name = value; } base.name = value; } }
        public bool CompareTag(string t) => gameObject.tag == t;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public Component GetComponent(Type type) => gameObject.GetComponent(type);
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
        public void SendMessage(string methodName, object value = null) => gameObject.SendMessage(methodName, value);
    }

    public class Behaviour : Component
    {
        internal bool m_enabled = true;
        internal bool m_awoken;
        internal bool m_enabledCalled;
        internal bool m_started;

        public bool enabled
        {
            get => m_enabled;
            set
            {
                if (m_enabled == value)
                {
                    return;
                }
                m_enabled = value;
                if (gameObject == null || !gameObject.activeInHierarchy || EngineHost.s_loading)
                {
                    return;
                }
                if (value && m_awoken && !m_enabledCalled)
                {
                    m_enabledCalled = true;
                    EngineHost.Send(this, "OnEnable");
                }
                else if (!value && m_enabledCalled)
                {
                    m_enabledCalled = false;
                    EngineHost.Send(this, "OnDisable");
                }
            }
        }

        internal void Activate()
        {
            if (!m_awoken)
            {
                m_awoken = true;
                EngineHost.Send(this, "Awake");
                if (m_destroyed || !gameObject.activeInHierarchy)
                {
                    return;
                }
            }
            if (m_enabled && !m_enabledCalled)
            {
                m_enabledCalled = true;
                EngineHost.Send(this, "OnEnable");
            }
        }
        internal virtual void StopCoroutinesOnDeactivate() { }
    }

    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> m_coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine);
            m_coroutines.Add(co);
            co.Step();
            return co;
        }
        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
            {
                routine.Stop();
            }
        }
        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine co in m_coroutines.ToArray())
            {
                if (co.m_stack.Count > 0 && co.m_stack.First() == routine || co.m_root == routine)
                {
                    co.Stop();
                }
            }
        }
        public void StopAllCoroutines()
        {
            foreach (Coroutine co in m_coroutines.ToArray())
            {
                co.Stop();
            }
        }
        internal override void StopCoroutinesOnDeactivate()
        {
            StopAllCoroutines();
            EngineHost.s_invokes.RemoveAll(i => i.m_target == this);
        }

        public void Invoke(string methodName, float time)
        {
            EngineHost.s_invokes.Add(new EngineHost.PendingInvoke { m_target = this, m_method = methodName, m_time = Time.time + time });
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type);
            Serialization.FillSerialized(so);
            EngineHost.Send(so, "Awake");
            EngineHost.Send(so, "OnEnable");
            return so;
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> m_children = new List<Transform>();
        private Transform m_parent;
        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        internal void MoveTo(Transform other)
        {
            other.localPosition = localPosition;
            other.localRotation = localRotation;
            other.localScale = localScale;
            other.m_parent = m_parent;
            other.m_children.AddRange(m_children);
            if (m_parent != null)
            {
                m_parent.m_children[m_parent.m_children.IndexOf(this)] = other;
            }
            foreach (Transform c in m_children)
            {
                c.m_parent = other;
            }
        }

        public Transform parent { get => m_parent; set => SetParent(value, true); }
        public Transform root => m_parent == null ? this : m_parent.root;
        public int childCount => m_children.Count;
        public Transform GetChild(int index) => m_children[index];
        public IEnumerator GetEnumerator() => m_children.ToList().GetEnumerator();
        public void SetAsFirstSibling()
        {
            if (m_parent != null)
            {
                m_parent.m_children.Remove(this);
                m_parent.m_children.Insert(0, this);
            }
        }

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == m_parent)
            {
                return;
            }
            Vector3 pos = position;
            Quaternion rot = rotation;
            Vector3 scale = lossyScale;
            bool wasActive = gameObject.activeInHierarchy;
            if (m_parent != null)
            {
                m_parent.m_children.Remove(this);
            }
            else
            {
                EngineHost.s_roots.Remove(gameObject);
            }
            m_parent = p;
            if (p != null)
            {
                p.m_children.Add(this);
            }
            else
            {
                EngineHost.s_roots.Add(gameObject);
            }
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            if (wasActive != gameObject.activeInHierarchy)
            {
                gameObject.ActivateTree(gameObject.activeInHierarchy);
            }
        }
        private static float Div(float a, float b) => b == 0f ? 0f : a / b;

        public Vector3 position
        {
            get => m_parent == null ? localPosition : m_parent.TransformPoint(localPosition);
            set => localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => m_parent == null ? localRotation : m_parent.rotation * localRotation;
            set => localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value;
        }
        /// <summary>
        /// Scales here multiply axis by axis, with no regard to the rotations between levels, and
        /// TransformPoint and InverseTransformPoint build on that. Under a rotated parent with
        /// uneven scale the results differ from Unity's, whose world matrix carries the skew. With
        /// uniform scales or no rotation they agree.
        /// </summary>
        public Vector3 lossyScale => m_parent == null ? localScale : Mul(m_parent.lossyScale, localScale);
        private static Vector3 Mul(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;

        internal Vector3 TransformPoint(Vector3 p) => position + rotation * Mul(lossyScale, p);
        internal Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 local = Quaternion.Inverse(rotation) * (p - position);
            Vector3 s = lossyScale;
            return new Vector3(Div(local.x, s.x), Div(local.y, s.y), Div(local.z, s.z));
        }

        public void SetPositionAndRotation(Vector3 p, Quaternion r)
        {
            position = p;
            rotation = r;
        }
        public void Rotate(Vector3 eulers) => localRotation = localRotation * Quaternion.Euler(eulers);
        public void LookAt(Transform target) => LookAt(target.position);
        public void LookAt(Vector3 worldPosition) => LookAt(worldPosition, Vector3.up);
        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            Vector3 dir = worldPosition - position;
            if (dir != Vector3.zero)
            {
                rotation = Quaternion.LookRotation(dir, worldUp);
            }
        }

        public Transform Find(string path)
        {
            Transform current = this;
            foreach (string part in path.Split('/'))
            {
                current = current.m_children.FirstOrDefault(c => c.gameObject.name == part);
                if (current == null)
                {
                    return null;
                }
            }
            return current;
        }
    }

    public sealed class RectTransform : Transform
    {
        /// <summary>
        /// Here anchoredPosition is just the local position's x and y, and rect is always a
        /// sizeDelta box centred on the object, as if every anchor and the pivot sat in the middle.
        /// In Unity both depend on the anchors, the pivot and the parent's rect.
        /// </summary>
        public Vector2 anchoredPosition { get => localPosition; set => localPosition = new Vector3(value.x, value.y, localPosition.z); }
        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
        public Rect rect => new Rect(-sizeDelta.x / 2f, -sizeDelta.y / 2f, sizeDelta.x, sizeDelta.y);
        internal void CopyFrom(RectTransform other) => sizeDelta = other.sizeDelta;
    }

    // ---- Coroutines and what they wait for ----

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_owner;
        internal readonly IEnumerator m_root;
        internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        internal object m_waiting;
        internal float m_until;
        internal bool m_done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_owner = owner;
            m_root = routine;
            m_stack.Push(routine);
        }

        internal void Stop()
        {
            m_done = true;
            m_owner.m_coroutines.Remove(this);
        }

        /// <summary>True when what it waits for is over (endOfFrame: the frame's end pass).</summary>
        internal bool Ready(bool endOfFrame)
        {
            switch (m_waiting)
            {
                case null: return !endOfFrame;
                case WaitForEndOfFrame _: return endOfFrame;
                case WaitForSeconds _: return !endOfFrame && Time.time >= m_until;
                case WaitForSecondsRealtime _: return !endOfFrame && Time.realtimeSinceStartup >= m_until;
                case CustomYieldInstruction c: return !endOfFrame && !c.keepWaiting;
                case Coroutine co: return !endOfFrame && co.m_done;
                case AsyncOperation op: return !endOfFrame && op.isDone;
                default: return !endOfFrame;
            }
        }

        internal void Step()
        {
            while (!m_done)
            {
                if (m_owner == null)
                {
                    Stop();
                    return;
                }
                IEnumerator top = m_stack.Peek();
                bool more = top.MoveNext();
                if (m_done)
                {
                    return;
                }
                if (!more)
                {
                    m_stack.Pop();
                    if (m_stack.Count == 0)
                    {
                        Stop();
                        return;
                    }
                    continue;
                }
                object y = top.Current;
                // A yielded CustomYieldInstruction is an IEnumerator, so it is pushed and driven
                // here like a nested routine. WaitUntil is then polled once a frame, as in Unity.
                // WaitForSecondsRealtime's keepWaiting is always false, so it is popped at once
                // and does not wait here, unlike Unity, which waits the given unscaled seconds.
                if (y is IEnumerator nested)
                {
                    m_stack.Push(nested);
                    continue;
                }
                m_waiting = y;
                if (y is WaitForSeconds w)
                {
                    m_until = Time.time + w.m_seconds;
                }
                else if (y is WaitForSecondsRealtime wr)
                {
                    m_until = Time.realtimeSinceStartup + wr.m_seconds;
                }
                return;
            }
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_seconds;
        public WaitForSeconds(float seconds) { m_seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }
    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        internal readonly float m_seconds;
        public WaitForSecondsRealtime(float time) { m_seconds = time; }
        public override bool keepWaiting => false;
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> m_predicate;
        public WaitUntil(Func<bool> predicate) { m_predicate = predicate; }
        public override bool keepWaiting => !m_predicate();
    }
    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// Every AsyncOperation here is done from the start, so the one LoadSceneAsync returns is
        /// already finished, and a coroutine yielding it goes on at its next pass. Unity's reports
        /// progress and finishes on a later frame.
        /// </summary>
        public bool isDone { get; internal set; } = true;
    }

    // ---- Time, input, screen, application ----

    public static class Time
    {
        /// <summary>
        /// Here deltaTime is always s_step times timeScale, whatever the real time a frame takes.
        /// realtimeSinceStartup returns unscaledTime, which the host sets, not a clock. In Unity
        /// deltaTime follows the real frame time and realtimeSinceStartup the wall clock.
        /// </summary>
        internal static float s_step = 1f / 50f;
        public static float timeScale { get; set; } = 1f;
        public static float deltaTime => s_step * timeScale;
        public static float unscaledDeltaTime => s_step;
        public static float fixedDeltaTime => s_step;
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float realtimeSinceStartup => unscaledTime;
        public static int frameCount { get; internal set; }
    }

    public enum KeyCode { None = 0, Space = 32, Alpha0 = 48, F = 102, Z = 122, Escape = 27, F1 = 282, KeypadMinus = 269, KeypadPlus = 270, KeypadEnter = 271 }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> s_down = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> s_up = new HashSet<KeyCode>();
        internal static readonly HashSet<int> s_mouseDown = new HashSet<int>();
        internal static readonly HashSet<int> s_mouseUp = new HashSet<int>();
        internal static readonly Dictionary<string, float> s_axes = new Dictionary<string, float>();
        internal static Touch[] s_touches = new Touch[0];

        public static bool GetKeyDown(KeyCode key) => s_down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => s_up.Contains(key);
        public static bool GetMouseButtonDown(int button) => s_mouseDown.Contains(button);
        public static bool GetMouseButtonUp(int button) => s_mouseUp.Contains(button);
        /// <summary>
        /// An axis name with no value set reads as 0 here; Unity throws an ArgumentException for an
        /// axis that is not set up in its input settings.
        /// </summary>
        public static float GetAxis(string axisName) => s_axes.TryGetValue(axisName, out float v) ? v : 0f;
        public static Vector3 mousePosition { get; internal set; }
        public static Touch[] touches => s_touches;
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1920 by 1080 whatever the display, while Unity reports the actual screen or
        /// window size.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
        public static Resolution currentResolution => new Resolution { width = width, height = height };
    }

    public enum RuntimePlatform { Android = 11 }

    public static class Application
    {
        /// <summary>The host stands in for the phone, so the game takes its Android paths.</summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static bool isEditor => false;
        public static string persistentDataPath
        {
            get
            {
                // The folder here comes from the GAME_DATA_PATH environment variable or a fixed
                // folder under local application data, and it is created on every read. Unity's
                // path is set by the platform and the project's company and product names.
                string path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "tiki-game");
                }
                Directory.CreateDirectory(path);
                return path;
            }
        }
        public static void Quit()
        {
            // Here Quit only logs and sets EngineHost.QuitRequested, where Unity's ends the
            // player.
            Debug.Log("Application.Quit");
            EngineHost.QuitRequested = true;
        }
    }

    public static class QualitySettings
    {
        private static int s_level = 2;
        /// <summary>
        /// A fixed list of three levels, starting at the last one; Unity reads the levels and the
        /// starting one from the project's quality settings.
        /// </summary>
        public static string[] names => new[] { "Low", "Medium", "High" };
        public static int GetQualityLevel() => s_level;
        public static void IncreaseLevel() => s_level = Math.Min(s_level + 1, names.Length - 1);
        public static void DecreaseLevel() => s_level = Math.Max(s_level - 1, 0);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
    }

    // ---- Saved preferences, JSON, resources ----

    public static class PlayerPrefs
    {
        /// <summary>
        /// Only int preferences exist here. They are kept as JSON in PlayerPrefs.json under
        /// persistentDataPath, read once, and rewritten on every SetInt. Unity writes its prefs to
        /// disk on quit or on PlayerPrefs.Save.
        /// </summary>
        private static Dictionary<string, int> s_ints;
        private static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
        private static Dictionary<string, int> Ints
        {
            get
            {
                if (s_ints == null)
                {
                    s_ints = File.Exists(FilePath) ? JsonConvert.DeserializeObject<Dictionary<string, int>>(File.ReadAllText(FilePath)) : new Dictionary<string, int>();
                }
                return s_ints;
            }
        }
        internal static void Reload() => s_ints = null;
        public static int GetInt(string key, int defaultValue = 0) => Ints.TryGetValue(key, out int v) ? v : defaultValue;
        public static void SetInt(string key, int value)
        {
            Ints[key] = value;
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(Ints));
        }
    }

    public static class JsonUtility
    {
        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint) => JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, Serialization.Settings);
        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        /// <summary>
        /// A ScriptableObject type is made here with CreateInstance, so its Awake and OnEnable run
        /// before the JSON fills it. Unity's FromJson refuses types derived from UnityEngine.Object
        /// and needs FromJsonOverwrite for them.
        /// </summary>
        public static object FromJson(string json, Type type)
        {
            // Like the engine, a class without a parameterless constructor is made without running one.
            object obj = typeof(ScriptableObject).IsAssignableFrom(type) ? ScriptableObject.CreateInstance(type)
                : type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null ? Activator.CreateInstance(type, true)
                : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
            JsonConvert.PopulateObject(json, obj, Serialization.Settings);
            return obj;
        }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }

    public static class Resources
    {
        /// <summary>src/Resources, copied beside the program by the build.</summary>
        internal static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path, Type type)
        {
            string file = Directory.Exists(Path.GetDirectoryName(Path.Combine(Root, path)))
                ? Directory.GetFiles(Path.GetDirectoryName(Path.Combine(Root, path))).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path))
                : null;
            // For a type EngineHost.IsArt accepts, a missing file still yields a new empty object
            // named after the path's last part. Unity's Load returns null for a path with no
            // asset.
            if (file == null && !EngineHost.IsArt(type))
            {
                return null;
            }
            return LoadFile(file ?? path, type);
        }
        public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).Cast<T>().ToArray();
        public static Object[] LoadAll(string path, Type type)
        {
            string dir = Path.Combine(Root, path);
            if (!Directory.Exists(dir))
            {
                return new Object[0];
            }
            return Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal).Select(f => LoadFile(f, type)).Where(o => o != null).ToArray();
        }
        private static Object LoadFile(string file, Type type)
        {
            Object result;
            if (type == typeof(TextAsset))
            {
                result = new TextAsset(File.ReadAllText(file));
            }
            else if (EngineHost.IsArt(type))
            {
                result = (Object)Activator.CreateInstance(type);
            }
            else if (file.EndsWith(".json"))
            {
                result = (Object)JsonUtility.FromJson(File.ReadAllText(file), type);
            }
            else
            {
                return null;
            }
            result.name = Path.GetFileNameWithoutExtension(file);
            return result;
        }
    }

    /// <summary>The engine's serializer rules: public or [SerializeField] fields, not [NonSerialized].</summary>
    internal static class Serialization
    {
        internal static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldsResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
        };

        private sealed class FieldsResolver : DefaultContractResolver
        {
            /// <summary>
            /// Fields are chosen by visibility and attributes only, whatever their type. A
            /// Dictionary field, or a field of a class without [Serializable], is therefore still
            /// written and read by Json.NET here, where Unity's serializer skips types it cannot
            /// serialize.
            /// </summary>
            protected override List<MemberInfo> GetSerializableMembers(Type objectType) => SerializedFields(objectType).Cast<MemberInfo>().ToList();
            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty p = base.CreateProperty(member, memberSerialization);
                p.Readable = true;
                p.Writable = true;
                p.Ignored = typeof(Object).IsAssignableFrom(p.PropertyType);
                return p;
            }
        }

        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            var seen = new HashSet<string>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsInitOnly || f.Name.Contains("<") || !(f.IsPublic || f.IsDefined(typeof(SerializeField), true)))
                    {
                        continue;
                    }
                    if (seen.Add(t.Name + "." + f.Name))
                    {
                        yield return f;
                    }
                }
            }
        }

        private static bool IsSerializableClass(Type t) => t.IsClass && t != typeof(string) && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t)
            && (t.IsDefined(typeof(SerializableAttribute), false) || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>));

        /// <summary>A new component's serialized [Serializable] classes and lists are never null.</summary>
        internal static void FillSerialized(object obj)
        {
            foreach (FieldInfo f in SerializedFields(obj.GetType()))
            {
                if (f.GetValue(obj) == null)
                {
                    if (f.FieldType.IsArray)
                    {
                        f.SetValue(obj, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                    }
                    else if (IsSerializableClass(f.FieldType) && f.FieldType.GetConstructor(Type.EmptyTypes) != null)
                    {
                        f.SetValue(obj, Activator.CreateInstance(f.FieldType));
                    }
                }
            }
        }

        /// <summary>Copies serialized fields, pointing references inside the copied tree at the copy.</summary>
        internal static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in SerializedFields(from.GetType()))
            {
                f.SetValue(to, CopyValue(f.GetValue(from), map));
            }
        }

        private static object CopyValue(object value, Dictionary<object, object> map)
        {
            if (value == null)
            {
                return null;
            }
            if (value is Object o)
            {
                return map.TryGetValue(o, out object mapped) ? mapped : o;
            }
            Type t = value.GetType();
            if (t.IsArray)
            {
                var src = (Array)value;
                Array dst = Array.CreateInstance(t.GetElementType(), src.Length);
                for (int i = 0; i < src.Length; i++)
                {
                    dst.SetValue(CopyValue(src.GetValue(i), map), i);
                }
                return dst;
            }
            if (value is IList list && t.IsGenericType)
            {
                var dst = (IList)Activator.CreateInstance(t);
                foreach (object item in list)
                {
                    dst.Add(CopyValue(item, map));
                }
                return dst;
            }
            if (IsSerializableClass(t) && t.GetConstructor(Type.EmptyTypes) != null)
            {
                object dst = Activator.CreateInstance(t);
                CopyFields(value, dst, map);
                return dst;
            }
            return value;
        }
    }

    // ---- Attributes the scripts carry ----

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)] public sealed class HideInInspector : Attribute { }
    public abstract class PropertyAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = true)]
    public class HeaderAttribute : PropertyAttribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Class, AllowMultiple = true)]
    public class SpaceAttribute : PropertyAttribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
    /// <summary>
    /// The bounds are dropped, while Unity's RangeAttribute keeps them in its min and max fields.
    /// </summary>
    public sealed class RangeAttribute : PropertyAttribute { public RangeAttribute(float min, float max) { } }
    public class TextAreaAttribute : PropertyAttribute { public TextAreaAttribute() { } public TextAreaAttribute(int minLines, int maxLines) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public Type m_Type1;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
    }
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
        public int order { get; set; }
    }
    public sealed class ExecuteInEditMode : Attribute { }
    public sealed class DisallowMultipleComponent : Attribute { }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
        /// <summary>
        /// Scenes compare by name here, so any two nameless default Scenes are equal. Unity
        /// compares a scene's handle instead.
        /// </summary>
        public static bool operator ==(Scene a, Scene b) => a.name == b.name;
        public static bool operator !=(Scene a, Scene b) => !(a == b);
        public override bool Equals(object o) => o is Scene s && s == this;
        public override int GetHashCode() => (name ?? "").GetHashCode();
    }

    public static class SceneManager
    {
        internal static readonly List<Scene> s_loaded = new List<Scene>();
        public static int sceneCount => s_loaded.Count;
        public static Scene GetSceneAt(int index) => s_loaded[index];
        public static Scene GetSceneByName(string name) => s_loaded.FirstOrDefault(s => s.name == name);
        public static void LoadScene(int sceneBuildIndex) => EngineHost.LoadScene(sceneBuildIndex, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode)
        {
            EngineHost.LoadScene(sceneBuildIndex, mode);
            return new AsyncOperation();
        }
    }
}
