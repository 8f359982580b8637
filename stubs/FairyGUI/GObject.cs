// Stand-in for FairyGUI (UI library): the objects of the UI tree, their events and display objects; no drawing.
using System.Collections.Generic;
using UnityEngine;

namespace FairyGUI
{
    public delegate void EventCallback0();

    public class EventListener
    {
        readonly List<EventCallback0> calls = new List<EventCallback0>();

        public void Add(EventCallback0 callback) { calls.Remove(callback); calls.Add(callback); }
        public void Call() { foreach (var c in calls.ToArray()) c(); }
    }

    public class DisplayObject
    {
        readonly string goName;
        GameObject go;
        internal DisplayObject(string name) { goName = name; }
        public GameObject gameObject => go ??= new GameObject(goName);
        internal virtual void Dispose() { if (go != null) Object.Destroy(go); }
    }

    public class GoWrapper : DisplayObject
    {
        readonly GameObject target;
        Vector3 position;
        public bool supportStencil;

        public GoWrapper(GameObject target) : base("GoWrapper") { this.target = target; target.transform.parent = gameObject.transform; }
        public void SetPosition(float x, float y, float z) => position = new Vector3(x, y, z);
        internal override void Dispose() { base.Dispose(); if (target != null) Object.Destroy(target); }
    }

    // What an object is, kept apart from its C# type: a blank child takes the type that the code first
    // asks for (asCom, asTextField...), and the old and new objects keep sharing this.
    class Node
    {
        internal GObject obj;
        internal string name = "", text, icon;
        internal bool visible = true, grayed, touchable = true, disposed;
        internal float x, y, width, height, scaleX = 1, scaleY = 1, alpha = 1, fillAmount = 1, value, max = 100;
        internal int sortingOrder;
        internal Node parent, group;
        internal EventListener onClick;
        internal DisplayObject display, native;
        internal readonly List<Node> children = new List<Node>();
        internal readonly List<Controller> controllers = new List<Controller>();
        internal readonly List<Transition> transitions = new List<Transition>();
        internal Dictionary<string, string> vars;
        internal Controller gear;   // display gear: shown only on gearPages of this controller of its parent
        internal List<int> gearPages;

        // Its own visible, and its display gear's.
        internal bool shown => visible && (gear == null || gearPages.Contains(gear.selectedIndex));
    }

    public class GObject
    {
        internal Node n;

        public GObject() { n = new Node { obj = this }; }

        public string name { get => n.name; set => n.name = value; }
        public bool visible { get => n.shown; set => n.visible = value; }
        public bool grayed { get => n.grayed; set => n.grayed = value; }
        public bool touchable { get => n.touchable; set => n.touchable = value; }
        public string text { get => n.text; set => n.text = value; }
        public string icon { get => n.icon; set => n.icon = value; }
        public float x { get => n.x; set => n.x = value; }
        public float y { get => n.y; set => n.y = value; }
        public float width { get => n.width; set => n.width = value; }
        public float height { get => n.height; set => n.height = value; }
        public float scaleX { get => n.scaleX; set => n.scaleX = value; }
        public Vector2 scale { get => new Vector2(n.scaleX, n.scaleY); set { n.scaleX = value.x; n.scaleY = value.y; } }
        public float actualWidth => n.width * n.scaleX;
        public float alpha { get => n.alpha; set => n.alpha = value; }
        public int sortingOrder { get => n.sortingOrder; set => n.sortingOrder = value; }
        public Vector3 position { get => new Vector3(n.x, n.y, 0); set { n.x = value.x; n.y = value.y; } }
        public GComponent parent => n.parent?.obj as GComponent;
        public GGroup group => n.group?.obj as GGroup;
        public EventListener onClick => n.onClick ??= new EventListener();
        public DisplayObject displayObject => n.display ??= new DisplayObject(n.name);
        public bool isDisposed => n.disposed;

        public Vector2 LocalToRoot(Vector2 pt, GRoot r)
        {
            for (var p = n; p != null && p.obj != r; p = p.parent) pt += new Vector2(p.x, p.y);
            return pt;
        }

        public virtual void Dispose()
        {
            if (n.disposed) return;
            n.disposed = true;
            n.parent?.children.Remove(n);
            n.parent = null;
            foreach (var c in n.children.ToArray()) c.obj.Dispose();
            foreach (var t in n.transitions) t.Stop();
            n.display?.Dispose();
            n.native?.Dispose();
        }

        public GComponent asCom => As<GComponent>();
        public GButton asButton => As<GButton>();
        public GList asList => As<GList>();
        public GProgressBar asProgress => As<GProgressBar>();
        public GTextField asTextField => As<GTextField>();
        public GGraph asGraph => As<GGraph>();
        public GLoader asLoader => As<GLoader>();
        public GImage asImage => As<GImage>();
        public GGroup asGroup => As<GGroup>();

        // The object as a T; a blank (plain GObject) or a component made from a view becomes the T it is asked as.
        T As<T>() where T : GObject, new()
        {
            if (n.obj is T t) return t;
            if (!typeof(T).IsSubclassOf(n.obj.GetType())) return null;
            t = new T { n = n };
            n.obj = t;
            return t;
        }

        internal virtual string shownText => n.text;
    }

    public class GTextField : GObject
    {
        public GTextField SetVar(string name, string value)
        {
            (n.vars ??= new Dictionary<string, string>())[name] = value;
            return this;
        }

        public void FlushVars() { }

        // The text with its {name=default} variables filled in.
        internal override string shownText => n.vars == null || n.text == null ? n.text
            : System.Text.RegularExpressions.Regex.Replace(n.text, @"\{(\w+)(=[^}]*)?\}",
                m => n.vars.TryGetValue(m.Groups[1].Value, out var v) ? v : m.Groups[2].Success ? m.Groups[2].Value.Substring(1) : m.Value);
    }

    public class GGraph : GObject
    {
        public void SetNativeObject(DisplayObject obj) => n.native = obj;
    }

    public class GLoader : GObject
    {
        public string url { get => n.icon; set => n.icon = value; }
    }

    public class GImage : GObject
    {
        public float fillAmount { get => n.fillAmount; set => n.fillAmount = value; }
    }

    public class GGroup : GObject { }
}
