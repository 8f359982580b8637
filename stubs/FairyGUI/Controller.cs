// Stand-in for FairyGUI (UI library): controllers (named pages of a component) and transitions (timed; one may show or hide its component; nothing moves).
using System.Collections.Generic;
using UnityEngine;

namespace FairyGUI
{
    public class Controller
    {
        readonly List<string> pages;
        readonly bool blank;
        int index;
        EventListener changed;

        // pages null: a controller that the view does not list; it takes any index set, naming its pages by number.
        internal Controller(string name, List<string> pages, int selected)
        {
            this.name = name;
            blank = pages == null;
            this.pages = pages ?? new List<string> { "0" };
            index = selected;
        }

        public string name { get; }
        public int pageCount => pages.Count;
        public string selectedPage => index >= 0 && index < pages.Count ? pages[index] : null;
        public EventListener onChanged => changed ??= new EventListener();

        public int selectedIndex
        {
            get => index;
            set { if (value != index) { SetSelectedIndex(value); changed?.Call(); } }
        }

        // Selects without raising onChanged.
        public void SetSelectedIndex(int value)
        {
            if (value < -1 || value >= pages.Count && !blank)
                throw new System.ArgumentException("Invalid selected index " + value + " of controller " + name);
            while (value >= pages.Count) pages.Add(pages.Count.ToString());
            index = value;
        }
    }

    public delegate void PlayCompleteCallback();

    // A transition plays for a fixed time (Length, at its own timeScale; like FairyGUI's it ignores
    // Time.timeScale) and then calls back.
    public class Transition
    {
        public const float Length = 0.5f;   // not FairyGUI API
        static readonly List<Transition> running = new List<Transition>();

        static Transition()
        {
            FrameRunner.OnFrame += Tick;
            FrameRunner.OnReset += running.Clear;
        }

        float left;
        PlayCompleteCallback done;
        internal Node owner;   // set when the transition shows or hides it
        internal bool show;

        internal Transition(string name) { this.name = name; }

        public string name { get; }
        public float timeScale = 1;
        public bool playing => running.Contains(this);

        public void Play() => Play(null);

        // As in FairyGUI, playing again first completes the play before, with its callback.
        public void Play(PlayCompleteCallback onComplete)
        {
            if (playing) Complete();
            if (owner != null && show) owner.visible = true;
            left = Length;
            done = onComplete;
            running.Add(this);
        }

        public void Stop()
        {
            running.Remove(this);
            done = null;
        }

        void Complete()
        {
            var d = done;
            Stop();
            if (owner != null && !show) owner.visible = false;
            d?.Invoke();
        }

        static void Tick()
        {
            foreach (var t in running.ToArray())
                if (t.playing && (t.left -= FrameRunner.FrameLength * t.timeScale) <= 0) t.Complete();
        }
    }
}
