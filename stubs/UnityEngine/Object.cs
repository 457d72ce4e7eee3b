// Stand-in for Unity's object model: Object (with Unity's fake null), GameObject trees with components,
// the script lifecycle (Awake, OnEnable, Start, Update) and Instantiate, which copies what Unity serializes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        internal bool mDestroyed;
        string mName;

        public virtual string name { get => mName; set => mName = value; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.mDestroyed, bNull = b is null || b.mDestroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => o != null;
        public override bool Equals(object o) => ReferenceEquals(this, o) || (o == null && mDestroyed);
        public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);
        public override string ToString() => name;

        public static void Destroy(Object obj)
        {
            if (obj is GameObject go)
                go.DestroyTree();
            else if (obj is Component c && !(c is Transform) && c.gameObject is GameObject owner)
            {
                owner.mComponents.Remove(c);
                c.mDestroyed = true;
                Player.StopCoroutinesOf(c);
            }
        }

        public static void DontDestroyOnLoad(Object obj)
        {
            Transform t = obj is GameObject go ? go.transform : ((Component)obj).transform;
            while (t.parent != null)
                t = t.parent;
            t.gameObject.mKeep = true;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var pairs = new List<(Component, Component)>();
            GameObject copy = Clone(source, map, pairs);
            foreach (var (from, to) in pairs)
                Serialization.Copy(from, to, map);
            copy.transform.AttachToScene();
            GameObject.Activate(copy);
            return (T)map[original];
        }

        static GameObject Clone(GameObject source, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var copy = new GameObject(source.name, false, source.transform is RectTransform, false);
            copy.mActiveSelf = source.mActiveSelf;
            copy.layer = source.layer;
            copy.tag = source.tag;
            copy.transform.CopyLocal(source.transform);
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.mComponents.Skip(1))
            {
                Component made = copy.Attach(c.GetType());
                map[c] = made;
                pairs.Add((c, made));
            }
            foreach (Transform child in source.transform.mChildren)
                Clone(child.gameObject, map, pairs).transform.Link(copy.transform);
            return copy;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> mComponents = new List<Component>();
        internal bool mActiveSelf = true;
        internal bool mTemplate;
        internal bool mKeep;
        public int layer;
        public string tag = "Untagged";

        public GameObject(string name) : this(name, false, false, true) { }

        internal GameObject(string name, bool template, bool rect, bool atRoot)
        {
            this.name = name;
            mTemplate = template;
            Transform t = rect ? new RectTransform() : new Transform();
            t.mGameObject = this;
            mComponents.Add(t);
            if (atRoot)
                t.AttachToScene();
        }

        public Transform transform => (Transform)mComponents[0];
        public GameObject gameObject => this;
        public bool activeSelf => mActiveSelf;
        public bool activeInHierarchy => mActiveSelf && !mDestroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        internal bool InScene => !mTemplate && !mDestroyed;

        public void SetActive(bool value)
        {
            if (mActiveSelf == value)
                return;
            bool was = activeInHierarchy;
            mActiveSelf = value;
            Refresh(this, was);
        }

        internal static void Refresh(GameObject go, bool wasActive)
        {
            if (!wasActive && go.activeInHierarchy)
                Activate(go);
            else if (wasActive && !go.activeInHierarchy)
                Deactivate(go);
        }

        internal static void Activate(GameObject go)
        {
            if (!go.InScene || !go.activeInHierarchy)
                return;
            foreach (Component c in go.mComponents.ToList())
                if (c is MonoBehaviour mb && !mb.mDestroyed && go.activeInHierarchy)
                    mb.Wake();
            foreach (Transform child in go.transform.mChildren.ToList())
                Activate(child.gameObject);
        }

        static void Deactivate(GameObject go)
        {
            foreach (Component c in go.mComponents)
            {
                if (c is MonoBehaviour mb)
                    mb.mEnableCalled = false;
                Player.StopCoroutinesOf(c);
            }
            foreach (Transform child in go.transform.mChildren)
                if (child.gameObject.mActiveSelf)
                    Deactivate(child.gameObject);
        }

        internal void DestroyTree()
        {
            if (mDestroyed)
                return;
            foreach (Transform child in transform.mChildren.ToList())
                child.gameObject.DestroyTree();
            transform.Detach();
            foreach (Component c in mComponents)
            {
                c.mDestroyed = true;
                Player.StopCoroutinesOf(c);
            }
            mDestroyed = true;
        }

        internal Component Attach(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.mGameObject = this;
            Serialization.FillCollections(c);
            mComponents.Add(c);
            return c;
        }

        public T AddComponent<T>() where T : Component
        {
            var c = (T)Attach(typeof(T));
            if (c is MonoBehaviour mb && InScene && activeInHierarchy)
                mb.Wake();
            return c;
        }

        public T GetComponent<T>() => mComponents.OfType<T>().FirstOrDefault();

        internal Component GetComponent(Type type) => mComponents.FirstOrDefault(type.IsInstanceOfType);

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            if (!includeInactive && !activeInHierarchy)
                return default;
            T found = GetComponent<T>();
            if (found != null)
                return found;
            foreach (Transform child in transform.mChildren)
            {
                found = child.gameObject.GetComponentInChildren<T>(includeInactive);
                if (found != null)
                    return found;
            }
            return default;
        }

        public void GetComponentsInChildren<T>(List<T> results)
        {
            results.Clear();
            Collect(this, results);
        }

        static void Collect<T>(GameObject go, List<T> results)
        {
            if (!go.activeInHierarchy)
                return;
            results.AddRange(go.mComponents.OfType<T>());
            foreach (Transform child in go.transform.mChildren)
                Collect(child.gameObject, results);
        }

        public static GameObject Find(string name) => Player.SceneObjects().FirstOrDefault(go => go.name == name && go.activeInHierarchy);

        public void SendMessage(string methodName, object value)
        {
            foreach (Component c in mComponents.ToList())
                if (c is MonoBehaviour mb)
                    Player.Call(mb, methodName, value);
        }
    }

    public class Component : Object
    {
        internal GameObject mGameObject;

        public GameObject gameObject => mGameObject;
        public Transform transform => mGameObject.transform;
        public override string name { get => mGameObject.name; set => mGameObject.name = value; }

        public T GetComponent<T>() => mGameObject.GetComponent<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => mGameObject.GetComponentInChildren<T>(includeInactive);
        public void GetComponentsInChildren<T>(List<T> results) => mGameObject.GetComponentsInChildren(results);
    }

    public class Behaviour : Component
    {
        bool mEnabled = true;

        public bool enabled
        {
            get => mEnabled;
            set
            {
                mEnabled = value;
                if (this is MonoBehaviour mb)
                {
                    if (!value)
                        mb.mEnableCalled = false;
                    else if (mb.mAwoken && gameObject.InScene && gameObject.activeInHierarchy)
                        mb.Wake();
                }
            }
        }

        public bool isActiveAndEnabled => mEnabled && !mDestroyed && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool mAwoken;
        internal bool mEnableCalled;
        internal bool mStarted;

        internal void Wake()
        {
            if (!mAwoken)
            {
                mAwoken = true;
                Player.Call(this, "Awake");
            }
            if (enabled && !mEnableCalled && !mDestroyed && gameObject.activeInHierarchy)
            {
                mEnableCalled = true;
                Player.Call(this, "OnEnable");
            }
        }

        public Coroutine StartCoroutine(IEnumerator routine) => Player.StartCoroutine(this, routine);

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
                routine.mDone = true;
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour mOwner;
        internal IEnumerator mRoutine;
        internal float mResumeAt;
        internal int mLastFrame;
        internal bool mDone;
    }

    public class WaitForSeconds
    {
        internal readonly float mSeconds;

        public WaitForSeconds(float seconds) { mSeconds = seconds; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class RequireComponent : Attribute
    {
        public RequireComponent(Type type) { }
    }
}
