// A stand-in for Unity (UnityEngine), not Unity itself: objects with components and children, Instantiate,
// and the life cycle (Awake, Start, Update) that Host runs for the host. Only the members that the scripts
// and the example call.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {

    public class Object {

        public virtual string name { get; set; }

        // copies the object with its components and children; references to parts of the original point at the copy's
        public static T Instantiate<T>(T original) where T : Object {
            // Unlike Unity, which gives the copy the original's name with "(Clone)" appended, the
            // copy here keeps the name unchanged, since MemberwiseClone copies it as it is.
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
            GameObject copy = source.copy(copies);
            foreach (Object part in copies.Values)
                if (part is Component)
                    ((Component)part).pointAt(copies);
            copy.transform.SetParent(null);
            return (T)copies[original];
        }
    }

    public class GameObject : Object {

        private List<Component> m_Components = new List<Component>();
        private bool m_Active = true;

        // every object of these scenes is a UI object: its transform is a RectTransform
        public GameObject(string name) {
            this.name = name;
            AddComponent<RectTransform>();
            Host.roots.Add(transform);
        }

        public Transform transform { get { return GetComponent<Transform>(); } }
        public bool activeSelf { get { return m_Active; } }
        internal bool activeInHierarchy { get { return m_Active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        /// <summary>
        /// Unlike Unity, which sends OnEnable or OnDisable to the object's scripts when its active
        /// state changes, this stub only sets the flag and runs Awake on components not yet awoken.
        /// </summary>
        public void SetActive(bool value) {
            m_Active = value;
            Host.awake(this);
        }

        public T AddComponent<T>() where T : Component, new() {
            T component = new T();
            component.m_GameObject = this;
            m_Components.Add(component);
            if (Host.live && activeInHierarchy)
                component.wake();
            return component;
        }

        public T GetComponent<T>() where T : Component {
            return (T)m_Components.Find(x => x is T);
        }

        internal List<Component> components { get { return m_Components; } }

        internal GameObject copy(Dictionary<Object, Object> copies) {
            GameObject copy = (GameObject)MemberwiseClone();
            copies[this] = copy;
            copy.m_Components = m_Components.ConvertAll(x => x.copyTo(copy, copies));
            return copy;
        }
    }

    public class Component : Object {

        internal GameObject m_GameObject;
        internal bool m_Awoken;
        internal bool m_Started;

        public GameObject gameObject { get { return m_GameObject; } }
        public Transform transform { get { return m_GameObject.transform; } }
        public override string name { get { return m_GameObject.name; } set { m_GameObject.name = value; } }

        public T GetComponent<T>() where T : Component {
            return m_GameObject.GetComponent<T>();
        }

        internal virtual Component copyTo(GameObject owner, Dictionary<Object, Object> copies) {
            Component copy = (Component)MemberwiseClone();
            copy.m_GameObject = owner;
            copy.m_Awoken = copy.m_Started = false;
            copies[this] = copy;
            return copy;
        }

        internal void pointAt(Dictionary<Object, Object> copies) {
            for (Type type = GetType(); type != typeof(Object); type = type.BaseType) {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                    Object part = field.GetValue(this) as Object;
                    if (part != null && copies.ContainsKey(part))
                        field.SetValue(this, copies[part]);
                }
            }
        }

        internal void wake() {
            if (m_Awoken)
                return;
            m_Awoken = true;
            call("Awake");
        }

        internal void call(string message) {
            MethodInfo method = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
            if (method != null)
                method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
        }
    }

    public class Behaviour : Component {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour {
    }

    public class Transform : Component {

        private Transform m_Parent;
        private List<Transform> m_Children = new List<Transform>();

        public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);
        public Vector3 localPosition { get; set; }
        /// <summary>
        /// Unlike Unity, the parent's rotation and scale play no part here: the world position is
        /// only the sum of the local positions up the chain, so localScale never moves a child.
        /// </summary>
        public Vector3 position { get { return m_Parent == null ? localPosition : m_Parent.position + localPosition; } }
        public Transform parent { get { return m_Parent; } }
        public int childCount { get { return m_Children.Count; } }

        public Transform GetChild(int index) {
            return m_Children[index];
        }

        /// <summary>
        /// Unlike Unity's SetParent, which by default keeps the world position and changes the
        /// local one, this keeps localPosition, so the world position moves with the new parent.
        /// </summary>
        public void SetParent(Transform parent) {
            (m_Parent == null ? Host.roots : m_Parent.m_Children).Remove(this);
            m_Parent = parent;
            (parent == null ? Host.roots : parent.m_Children).Add(this);
            Host.awake(gameObject);
        }

        internal override Component copyTo(GameObject owner, Dictionary<Object, Object> copies) {
            Transform copy = (Transform)base.copyTo(owner, copies);
            copy.m_Children = m_Children.ConvertAll(x => x.gameObject.copy(copies).transform);
            return copy;
        }
    }

    public class RectTransform : Transform {
        public Vector2 anchoredPosition { get; set; }
    }

    // The host's side: the scenes it was built with, and its frames.
    public static class Host {

        internal static List<Transform> roots = new List<Transform>();
        internal static bool live;
        internal static int sceneToLoad = -1;
        private static Dictionary<int, Action> s_Scenes = new Dictionary<int, Action>();

        public static void AddScene(int buildIndex, Action build) {
            s_Scenes[buildIndex] = build;
        }

        public static void PressKey(KeyCode key) {
            Input.pressed.Add(key);
        }

        // a scene is built whole before any Awake; Start runs once before the first Update
        public static void RunFrame(float deltaTime) {
            if (sceneToLoad >= 0) {
                roots.Clear();
                live = false;
                s_Scenes[sceneToLoad]();
                sceneToLoad = -1;
                live = true;
                foreach (Transform root in roots.ToArray())
                    awake(root.gameObject);
            }

            Time.deltaTime = deltaTime;
            List<Component> scripts = new List<Component>();
            foreach (Transform root in roots.ToArray())
                collect(root, scripts);
            foreach (Component script in scripts) {
                if (runs(script) && !script.m_Started) {
                    script.m_Started = true;
                    script.call("Start");
                }
            }
            foreach (Component script in scripts)
                if (runs(script) && script.m_Started)
                    script.call("Update");
            Input.pressed.Clear();
        }

        private static bool runs(Component script) {
            return script.m_Awoken && ((Behaviour)script).enabled && script.gameObject.activeInHierarchy;
        }

        private static void collect(Transform transform, List<Component> scripts) {
            if (!transform.gameObject.activeInHierarchy)
                return;
            scripts.AddRange(transform.gameObject.components.FindAll(x => x is MonoBehaviour));
            for (int i = 0; i < transform.childCount; i++)
                collect(transform.GetChild(i), scripts);
        }

        // Awake once, when a component is first active in the hierarchy of a live scene
        internal static void awake(GameObject gameObject) {
            if (!live || !gameObject.activeInHierarchy)
                return;
            foreach (Component component in gameObject.components.ToArray())
                component.wake();
            for (int i = 0; i < gameObject.transform.childCount; i++)
                awake(gameObject.transform.GetChild(i).gameObject);
        }
    }
}
