// Stand-in for UnityEngine (Unity's engine API): plain objects, no rendering.
// Objects, game objects, components and transforms. A destroyed object compares equal to null, as in Unity.
// A placeholder (missing art or a scene object nobody made) answers FindChild with placeholder children
// and GetComponent for art components (SkeletonAnimation, MeshRenderer) with blank ones.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objName;

        public string name
        {
            get { return this is Component c ? c.gameObject.name : objName; }
            set { if (this is Component c) c.gameObject.name = value; else objName = value; }
        }

        public static implicit operator bool(Object o) => o is not null && !o.destroyed;
        public static bool operator ==(Object a, Object b) => !a ? !b : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object other ? this == other : (o == null && !this);
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name;

        public static Object Instantiate(Object original)
        {
            if (original is GameObject g) return g.Clone(null, g.name + "(Clone)");
            if (original is Component c) return c.gameObject.Clone(null, c.name + "(Clone)").components[c.gameObject.components.IndexOf(c)];
            var copy = original.ShallowCopy();
            copy.name = original.name + "(Clone)";
            return copy;
        }

        internal Object ShallowCopy() => (Object)MemberwiseClone();

        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);

        // Destruction happens at the end of the current frame, as in Unity.
        public static void Destroy(Object obj)
        {
            if (obj) FrameRunner.doomed.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject g)
            {
                foreach (Transform child in g.transform.children.ToArray()) DestroyNow(child.gameObject);
                g.transform.parent = null;
                foreach (var c in g.components) c.destroyed = true;
                FrameRunner.objects.Remove(g);
            }
            else if (obj is Transform t) { DestroyNow(t.gameObject); return; }
            else if (obj is Component c) c.gameObject.components.Remove(c);
            obj.destroyed = true;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal string placeholder;   // Resources path of the missing art (or the scene name) when this is a placeholder
        internal bool isAsset;         // a prefab from Resources: not in the scene, never updated
        bool active = true;

        public Transform transform { get; }
        public GameObject gameObject => this;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false, null) { }

        internal GameObject(string name, bool asset, string placeholderPath)
        {
            this.name = name;
            isAsset = asset;
            placeholder = placeholderPath;
            transform = new Transform();
            transform.gameObject = this;
            components.Add(transform);
            if (!asset) FrameRunner.objects.Add(this);
        }

        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            active = value;
            if (!value)
                foreach (var b in Tree().SelectMany(o => o.components).OfType<MonoBehaviour>()) b.StopAllCoroutines();
        }

        internal IEnumerable<GameObject> Tree() =>
            new[] { this }.Concat(transform.children.SelectMany(c => c.gameObject.Tree()));

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour b && !isAsset) FrameRunner.Awaken(b);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (var c in components)
                if (c is T t && !c.destroyed) return t;
            if (placeholder != null)
                foreach (var art in Resources.ArtComponents)
                    if (typeof(T).IsAssignableFrom(art) && typeof(T) != typeof(object)) return (T)(object)AddComponent(art);
            return default;
        }

        // Active objects of that name; where the scene would have held it, a blank placeholder.
        public static GameObject Find(string name) =>
            FrameRunner.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy) ?? new GameObject(name, false, name);

        internal GameObject Clone(Transform parent, string cloneName)
        {
            var g = new GameObject(cloneName, false, placeholder) { active = active };
            g.transform.localPosition = transform.localPosition;
            g.transform.localScale = transform.localScale;
            g.transform.localRotation = transform.localRotation;
            g.transform.parent = parent;
            foreach (var c in components.Where(c => !(c is Transform)))
            {
                // Components are copied member by member, so reference fields such as lists are
                // shared by the original and the clone. Unity's Instantiate gives the clone its
                // own copies of serialized values.
                var k = (Component)c.ShallowCopy();
                k.gameObject = g;
                g.components.Add(k);
                if (k is MonoBehaviour b) FrameRunner.Awaken(b);
            }
            foreach (Transform child in transform.children.ToArray()) child.gameObject.Clone(g.transform, child.name);
            return g;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component { }

    // Positions add up along the parents (no rotation or scale in between).
    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Quaternion localRotation { get; set; } = Quaternion.identity;

        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
            set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
        }

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                // Setting parent keeps localPosition, so the world position moves with the new
                // parent. Assigning Unity's Transform.parent keeps the world position instead.
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public Transform FindChild(string name)
        {
            // Only direct children are matched, by exact name. Unity's Find also accepts a path
            // such as "a/b" that reaches deeper children.
            var found = children.FirstOrDefault(c => c.name == name);
            if (found == null && gameObject.placeholder != null)
                found = new GameObject(name, gameObject.isAsset, gameObject.placeholder) { transform = { parent = this } }.transform;
            return found;
        }

        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }
}
