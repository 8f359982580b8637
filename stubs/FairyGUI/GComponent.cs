// Stand-in for FairyGUI (UI library): components, the root, buttons, lists and progress bars; no drawing.
using System;
using UnityEngine;

namespace FairyGUI
{
    public class GComponent : GObject
    {
        public int numChildren => n.children.Count;
        public bool fairyBatching;

        public GObject AddChild(GObject child)
        {
            child.n.parent?.children.Remove(child.n);
            n.children.Add(child.n);
            child.n.parent = n;
            return child;
        }

        // A child that the view does not list is made blank the first time it is asked for.
        public GObject GetChild(string name)
        {
            foreach (var c in n.children)
                if (c.name == name) return c.obj;
            return AddChild(new GObject { name = name });
        }

        public GObject GetChildAt(int index) => n.children[index].obj;

        public void RemoveChildren()
        {
            foreach (var c in n.children) c.parent = null;
            n.children.Clear();
        }

        public Controller GetController(string name)
        {
            foreach (var c in n.controllers)
                if (c.name == name) return c;
            var blank = new Controller(name, null, 0);
            n.controllers.Add(blank);
            return blank;
        }

        public Transition GetTransition(string name) => n.transitions.Find(t => t.name == name);

        public void MakeFullScreen()
        {
            width = GRoot.inst.width;
            height = GRoot.inst.height;
        }
    }

    public class GRoot : GComponent
    {
        static GRoot _inst;

        static GRoot() { FrameRunner.OnReset += () => _inst = null; }

        public static GRoot inst => _inst ??= new GRoot { name = "GRoot", width = 1920, height = 1080 };
    }

    public class GButton : GComponent { }

    public class GList : GComponent
    {
        ScrollPane pane;
        public bool scrollItemToViewOnClick, foldInvisibleItems;
        public int numItems => numChildren;
        public ScrollPane scrollPane => pane ??= new ScrollPane(this);

        public void ScrollToView(int index) => ScrollToView(index, false, false);

        // Items are taken as laid out side by side.
        public void ScrollToView(int index, bool ani, bool setFirst)
        {
            float left = 0;
            for (int i = 0; i < index; i++) left += n.children[i].width;
            scrollPane.posX = Math.Clamp(left, 0, Math.Max(0, scrollPane.contentWidth - scrollPane.viewWidth));
        }
    }

    public class ScrollPane
    {
        readonly GList owner;
        internal float posX;
        internal ScrollPane(GList owner) { this.owner = owner; }

        public float viewWidth => owner.width;
        public float contentWidth
        {
            get { float w = 0; foreach (var c in owner.n.children) w += c.width; return w; }
        }
        public float percX => contentWidth > viewWidth ? posX / (contentWidth - viewWidth) : 0;
    }

    public class GProgressBar : GComponent
    {
        public float max { get => n.max; set { n.max = value; Update(); } }
        public float value { get => n.value; set { n.value = value; Update(); } }

        // Like FairyGUI, a bar with a "title" child shows its percentage there.
        void Update()
        {
            var title = n.children.Find(c => c.name == "title");
            if (title != null)
                title.text = (int)Math.Floor(Math.Clamp(n.max == 0 ? 0 : n.value / n.max, 0, 1) * 100) + "%";
        }
    }
}
