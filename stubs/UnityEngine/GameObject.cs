// Stand-in for UnityEngine.GameObject and UnityEngine.SceneManagement.Scene.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal bool activeSelfFlag = true;
        internal bool asset;          // built by Engine.Prefab: in no scene, never alive
        internal string sceneName;    // the scene it was made in; a parented object follows its root

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            m_name = name;
            asset = Engine.prefabDepth > 0;
            sceneName = asset ? null : Engine.building ?? Engine.activeScene;
            Engine.Attach(this, new Transform());
            if (!asset) Engine.objects.Add(this);
        }
        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (var t in components) AddComponent(t);
        }

        public Transform transform => (Transform)comps[0];
        public GameObject gameObject => this;
        public Scene scene => new Scene(transform.root.gameObject.sceneName);

        public bool activeSelf => activeSelfFlag;
        public bool activeInHierarchy
        {
            get
            {
                for (var t = transform; t != null; t = t.parentT) if (!t.go.activeSelfFlag) return false;
                return true;
            }
        }
        public bool active { get => activeInHierarchy; set => SetActive(value); }

        public void SetActive(bool value)
        {
            if (activeSelfFlag == value) return;
            bool before = activeInHierarchy;
            activeSelfFlag = value;
            if (!before && activeInHierarchy) Engine.Activated(this);
        }

        public T GetComponent<T>()
        {
            foreach (var c in comps) if (c is T t && !c.destroyed) return t;
            return default;
        }
        public Component GetComponent(Type type)
        {
            foreach (var c in comps) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            return null;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform)) return transform;
            if (type == typeof(RectTransform)) return transform as RectTransform ?? transform.ToRect();
            var c = (Component)Activator.CreateInstance(type, true);
            Engine.Attach(this, c);
            if (c is MonoBehaviour m && !asset && activeInHierarchy) Engine.Wake(m);
            return c;
        }

        // Active objects of the loaded scenes only.
        public static GameObject Find(string name)
        {
            // A name containing '/' is compared literally with each object's name, whereas Unity
            // treats it as a path through the hierarchy.
            foreach (var g in Engine.objects) if (g && g.m_name == name && g.activeInHierarchy) return g;
            return null;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; }
        public Scene(string name) { this.name = name; }
    }
}
