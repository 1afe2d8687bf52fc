// Stand-in for UnityEngine.GameObject: components, hierarchical activation, tags, lookups.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool isAsset, keptOnLoad;
        internal Scene sceneOf;
        bool activeSelfFlag = true;
        string tagName = "Untagged";

        public GameObject(string name) : this(name, null) { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Engine.Register(this);
            // Every object here starts with a RectTransform as its first component, unlike Unity,
            // where a new GameObject gets a plain Transform.
            this.components.Add(new RectTransform { gameObjectRef = this });
            if (components != null) foreach (var t in components) AddComponent(t);
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        /// <summary>
        /// Any int is kept as the layer in this stub, unlike Unity, which accepts only layers 0 to
        /// 31 and reports an error for others.
        /// </summary>
        public int layer { get; set; }
        internal Scene scene => transform.root.gameObject.sceneOf;
        public string tag
        {
            get => tagName;
            set { tagName = value; Engine.AddTag(value); }
        }
        public bool CompareTag(string tag) => tagName == tag;
        public bool activeSelf => activeSelfFlag;
        public bool activeInHierarchy => !destroyed && activeSelfFlag && !transform.root.gameObject.isAsset
            && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (activeSelfFlag == value) return;
            bool wasActive = activeInHierarchy;
            activeSelfFlag = value;
            Engine.ActiveChanged(this, wasActive);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (req.type != null && GetComponent(req.type) == null && !req.type.IsAbstract) AddComponent(req.type);
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObjectRef = this;
            Cloner.FillSerialized(c);
            components.Add(c);
            if (activeInHierarchy) Engine.Wake(c);
            return c;
        }

        internal Component GetComponent(Type type) => components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public T[] GetComponents<T>() => components.Where(c => !c.destroyed).OfType<T>().ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(this, includeInactive, found);
            return found.ToArray();
        }
        static void Collect<T>(GameObject go, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !go.activeInHierarchy && !go.transform.root.gameObject.isAsset) return;
            found.AddRange(go.GetComponents<T>());
            foreach (var child in go.transform.children.ToArray()) Collect(child.gameObject, includeInactive, found);
        }
        /// <summary>
        /// Inactive objects are searched too here, unlike Unity, whose GetComponentInParent without
        /// includeInactive finds components only on active GameObjects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                var c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }

        public static GameObject Find(string name)
        {
            int slash = name.IndexOf('/');
            if (slash < 0) return Engine.SceneObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
            foreach (var g in Engine.SceneObjects())
                if (g.transform.parent == null && g.name == name.Substring(0, slash)
                    && g.transform.Find(name.Substring(slash + 1)) is Transform t && t.gameObject.activeInHierarchy)
                    return t.gameObject;
            return null;
        }
        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
        public static GameObject[] FindGameObjectsWithTag(string tag)
            => Engine.SceneObjects().Where(g => g.tagName == tag && g.activeInHierarchy).ToArray();
    }
}
