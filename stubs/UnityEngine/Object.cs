// Stand-in for UnityEngine.Object, Component, Behaviour, MonoBehaviour, Debug and the inspector attributes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        internal string m_name;
        internal bool destroyed;

        public string name
        {
            get => this is Component c ? c.gameObject?.m_name : m_name;
            set { if (this is Component c) c.gameObject.m_name = value; else m_name = value; }
        }

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static implicit operator bool(Object o) => !IsNull(o);
        public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object u ? this == u : o == null && IsNull(this);
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name + " (" + GetType().FullName + ")";

        // Destroy takes effect at the end of the frame; DestroyImmediate at once.
        public static void Destroy(Object o) { if (o) Engine.destroyQueue.Add(o); }
        public static void DestroyImmediate(Object o) { if (o) Engine.DestroyNow(o); }

        public static Object Instantiate(Object original) => Engine.Clone(original, null, null, null);
        public static T Instantiate<T>(T original) where T : Object => (T)Engine.Clone(original, null, null, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Engine.Clone(original, parent, null, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Engine.Clone(original, null, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Engine.Clone(original, null, position, rotation);

        // Active objects of the loaded scenes, in creation order; the array's element type is `type`.
        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            if (type == typeof(GameObject)) { foreach (var g in Engine.objects) if (g && g.activeInHierarchy) found.Add(g); }
            else foreach (var c in Engine.components) if (type.IsInstanceOfType(c) && c && c.gameObject.activeInHierarchy) found.Add(c);
            var a = (Object[])Array.CreateInstance(type, found.Count);
            found.CopyTo(a);
            return a;
        }
        public static Object FindObjectOfType(Type type) { var a = FindObjectsOfType(type); return a.Length > 0 ? a[0] : null; }
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go?.transform;
        public T GetComponent<T>() => go.GetComponent<T>();
        public Component GetComponent(Type t) => go.GetComponent(t);
    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;
        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (value && this is Animator a) a.time = 0;
                // Disabling calls no callback here, whereas Unity runs OnDisable when an enabled
                // behaviour on an active object is disabled.
                if (value && this is MonoBehaviour m && m.awoken && go.activeInHierarchy) Engine.Call(m, Engine.OnEnable);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        public static void print(object message) => Debug.Log(message);
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.Report("log: " + message);
    }

    public class SerializeField : Attribute { }
    /// <summary>
    /// These attributes discard their arguments, whereas Unity's keep them in public fields such as
    /// header, min, max, height and tooltip.
    /// </summary>
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    public class SpaceAttribute : Attribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
    public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
}
