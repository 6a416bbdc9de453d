// Stand-in for Unity's UI: UnityEngine.UI (inert graphics, Button with onClick), UnityEngine.Events
// (UnityEvent with run-time and persistent listeners), UnityEngine.EventSystems (EventSystem) and
// UnityEngine.SocialPlatforms (only named by using lines).
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string method;
        public object argument;
    }

    [Serializable]
    public class UnityEvent
    {
        [SerializeField] List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
        readonly List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call) => calls.Add(call);

        // host side: a listener as a scene file stores it; calls target's public method by name (with the
        // argument if given); copied by Instantiate with the target remapped; skipped once the target is destroyed.
        public void AddPersistentListener(Object target, string method, object argument = null) =>
            m_PersistentCalls.Add(new PersistentCall { target = target, method = method, argument = argument });

        public void Invoke()
        {
            foreach (var p in m_PersistentCalls.ToArray())
            {
                if (!p.target) continue;
                var args = p.argument == null ? new object[0] : new[] { p.argument };
                var mi = p.target.GetType().GetMethod(p.method, BindingFlags.Instance | BindingFlags.Public, null,
                    p.argument == null ? Type.EmptyTypes : new[] { p.argument.GetType() }, null)
                    ?? throw new MissingMethodException(p.target.GetType().Name, p.method);
                try { mi.Invoke(p.target, args); }
                catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
            }
            foreach (var c in calls.ToArray()) c();
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : MonoBehaviour
    {
        static Material defaultMaterial;
        public Color color = new Color(1, 1, 1, 1);
        public bool raycastTarget = true;
        [SerializeField] Material m_Material;
        public Material material { get => m_Material ?? (defaultMaterial ??= new Material()); set => m_Material = value; }
    }

    public class Image : Graphic { public Sprite sprite; }
    public class Text : Graphic { public string text; public Font font; }

    public class Selectable : MonoBehaviour { public bool interactable = true; }

    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        // The first active, enabled EventSystem of the loaded scenes.
        public static EventSystem current
        {
            get
            {
                foreach (var c in Engine.components)
                    if (c is EventSystem e && e && e.enabled && e.gameObject.activeInHierarchy) return e;
                return null;
            }
        }
        public GameObject currentSelectedGameObject { get; private set; }
        public void SetSelectedGameObject(GameObject selected) => currentSelectedGameObject = selected;
    }
}

namespace UnityEngine.SocialPlatforms { }
