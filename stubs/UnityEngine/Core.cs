// Stands in for the engine's object model: Object, GameObject, Component, Transform, Behaviour, MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        static int s_ids;
        internal string m_name = "";
        internal bool m_dead;
        readonly int m_id = ++s_ids;
        public string name { get => GetName(); set => SetName(value); }
        internal virtual string GetName() => m_name;
        internal virtual void SetName(string v) => m_name = v;
        static bool Dead(Object o) => (object)o == null || o.m_dead;
        public static bool operator ==(Object a, Object b) => Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Dead(o);
        public override bool Equals(object o) => o is Object ob ? this == ob : o == null && m_dead;
        public override int GetHashCode() => m_id;
        public override string ToString() => name + " (" + GetType().FullName + ")";
        public static void Destroy(Object obj, float t = 0f) => Engine.Destroy(obj, t);
        /// <summary>
        /// Only flags the root so that a scene load skips it, while Unity also moves it into a
        /// separate DontDestroyOnLoad scene.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject g = target as GameObject ?? (target as Component)?.m_go;
            if (g == null) return;
            if (g.m_tr.m_parent != null) Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
            else g.m_keep = true;
        }
        public static Object Instantiate(Object original) => Engine.Clone(original, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Engine.Clone(original, t => { t.position = position; t.rotation = rotation; });
        public static T Instantiate<T>(T original) where T : Object => (T)Engine.Clone(original, null);
    }

    public sealed class GameObject : Object
    {
        internal Transform m_tr;
        internal readonly List<Component> m_comps = new List<Component>();
        internal bool m_active = true, m_keep;
        /// <summary>
        /// Any string is accepted as a tag here, while Unity throws when given a tag that is not
        /// defined in the project.
        /// </summary>
        public string tag = "Untagged";
        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            m_name = name ?? "";
            m_tr = new Transform { m_go = this };
            m_comps.Add(m_tr);
            Engine.objects.Add(this);
        }
        public Transform transform => m_tr;
        public GameObject gameObject => this;
        public bool activeSelf => m_active;
        public bool activeInHierarchy => m_active && (m_tr.m_parent == null || m_tr.m_parent.m_go.activeInHierarchy);
        public bool CompareTag(string t) => tag == t;
        public void SetActive(bool value)
        {
            if (m_active == value) return;
            bool was = activeInHierarchy;
            m_active = value;
            Engine.ActiveChanged(this, was);
        }
        public T AddComponent<T>() where T : Component => (T)Engine.Add(this, typeof(T));
        public Component AddComponent(Type t) => Engine.Add(this, t);
        public Component GetComponent(Type t)
        {
            foreach (var c in m_comps) if (t.IsInstanceOfType(c)) return c;
            return null;
        }
        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public T[] GetComponents<T>() => m_comps.FindAll(c => c is T).ConvertAll(c => (T)(object)c).ToArray();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var r = new List<T>();
            Engine.Walk(this, includeInactive, g => { foreach (var c in g.m_comps) if (c is T t) r.Add(t); return true; });
            return r.ToArray();
        }
        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T found = default;
            Engine.Walk(this, includeInactive, g => { foreach (var c in g.m_comps) if (c is T t) { found = t; return false; } return true; });
            return found;
        }
        public T GetComponentInParent<T>()
        {
            for (Transform t = m_tr; t != null; t = t.m_parent)
                if (t.m_go.activeInHierarchy) { var c = t.m_go.GetComponent(typeof(T)); if (c != null) return (T)(object)c; }
            return default;
        }
    }

    public class Component : Object
    {
        internal GameObject m_go;
        public GameObject gameObject => m_go;
        public Transform transform => m_go.m_tr;
        public string tag { get => m_go.tag; set => m_go.tag = value; }
        internal override string GetName() => m_go.m_name;
        internal override void SetName(string v) => m_go.m_name = v;
        public bool CompareTag(string t) => m_go.tag == t;
        public Component GetComponent(Type t) => m_go.GetComponent(t);
        public T GetComponent<T>() => m_go.GetComponent<T>();
        public T[] GetComponents<T>() => m_go.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => m_go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => m_go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => m_go.GetComponentInParent<T>();
    }

    public enum Space { World, Self }

    public class Transform : Component, IEnumerable
    {
        internal Transform m_parent;
        internal readonly List<Transform> m_children = new List<Transform>();
        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;
        public Transform parent { get => m_parent; set => SetParent(value); }
        public int childCount => m_children.Count;
        public Transform GetChild(int index) => m_children[index];
        public IEnumerator GetEnumerator() => m_children.ToArray().GetEnumerator();
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (var part in n.Split('/')) { t = t.m_children.Find(c => c.m_go.m_name == part); if (t == null) return null; }
            return t;
        }
        public void SetParent(Transform p, bool worldPositionStays = true)
        {
            for (var a = p; a != null; a = a.m_parent) if (a == this) { Debug.LogError("Cannot make a Transform its own ancestor."); return; }
            Vector3 wp = position, ws = lossyScale; Quaternion wr = rotation;
            bool was = m_go.activeInHierarchy;
            m_parent?.m_children.Remove(this);
            m_parent = p;
            p?.m_children.Add(this);
            if (worldPositionStays)
            {
                position = wp; rotation = wr;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                localScale = new Vector3(D(ws.x, ps.x), D(ws.y, ps.y), D(ws.z, ps.z));
            }
            Engine.ActiveChanged(m_go, was);
        }
        static float D(float a, float b) => b == 0 ? a : a / b;
        /// <summary>
        /// Internal here, while Unity exposes lossyScale as a public read-only property.
        /// </summary>
        internal Vector3 lossyScale => m_parent == null ? localScale : Vector3.Scale(m_parent.lossyScale, localScale);
        public Quaternion rotation
        {
            get => m_parent == null ? localRotation : m_parent.rotation * localRotation;
            set => localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value;
        }
        public Vector3 position
        {
            get => m_parent == null ? localPosition : m_parent.TransformPoint(localPosition);
            set => localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value);
        }
        public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value, Vector3.up); }
        public Vector3 right => rotation * Vector3.right;
        /// <summary>
        /// Internal here, as is InverseTransformPoint below, while both are public in Unity.
        /// </summary>
        internal Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);
        internal Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 v = Quaternion.Inverse(rotation) * (p - position), s = lossyScale;
            return new Vector3(D(v.x, s.x), D(v.y, s.y), D(v.z, s.z));
        }
        public Vector3 TransformDirection(Vector3 d) => rotation * d;
        public void Translate(Vector3 v, Space relativeTo = Space.Self) => position += relativeTo == Space.Self ? rotation * v : v;
        public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z));
        public void Rotate(Vector3 euler, Space relativeTo = Space.Self)
        {
            if (relativeTo == Space.Self) localRotation = localRotation * Quaternion.Euler(euler);
            else rotation = Quaternion.Euler(euler) * rotation;
        }
        public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z));
        public void LookAt(Vector3 target) => rotation = Quaternion.LookRotation(target - position, Vector3.up);
        public void LookAt(Transform target) => LookAt(target.position);
    }

    public class Behaviour : Component
    {
        internal bool m_enabled = true, m_awoken, m_started;
        public bool enabled
        {
            get => m_enabled;
            set
            {
                if (m_enabled == value) return;
                m_enabled = value;
                if (m_awoken && m_go.activeInHierarchy) Engine.Send(this, value ? "OnEnable" : "OnDisable");
            }
        }
        internal bool isActiveAndEnabled => m_enabled && m_go.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
        public void StopCoroutine(IEnumerator routine) => Engine.coroutines.ForEach(c => { if (c.owner == this && c.routine == routine) c.done = true; });
        public void StopCoroutine(Coroutine routine) { if (routine != null && routine.owner == this) routine.done = true; }
        public void StopAllCoroutines() => Engine.StopCoroutines(this);
        public void Invoke(string methodName, float time) => Engine.invokes.Add(new Engine.Pending { target = this, method = methodName, due = Engine.time + time });
        public static void print(object message) => Debug.Log(message);
    }

    public class UnityException : Exception { public UnityException(string message) : base(message) { } }
    public class UnassignedReferenceException : Exception { public UnassignedReferenceException(string message) : base(message) { } }

    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object wait;
        internal int frame;
        internal double until;
        internal bool done;
    }

    public sealed class SerializeField : Attribute { }
    public sealed class HideInInspector : Attribute { }
    public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
}
