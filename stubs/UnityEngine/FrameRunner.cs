// Stand-in for UnityEngine (Unity's engine API): the frame loop, MonoBehaviour's life cycle, coroutines,
// Time and Input. Frames have a fixed length; keys are pressed by the host for one frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    // Not part of Unity's API: plays the part of Unity's player loop for the host and the tests.
    public static class FrameRunner
    {
        public const float FrameLength = 1f / 30f;
        public static event Action OnFrame;   // raised each frame after the Updates and coroutines
        public static event Action OnReset;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Object> doomed = new List<Object>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        public static void Reset()
        {
            foreach (var o in objects.ToArray()) Object.DestroyNow(o);
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            doomed.Clear();
            Time.Clear();
            Input.Clear();
            Resources.Clear();
            OnReset?.Invoke();
        }

        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++) Frame();
        }

        public static void Run(float seconds) => Step(Frames(seconds));

        // The frames that make up that much game time.
        public static int Frames(float seconds) => (int)Math.Ceiling(seconds / FrameLength - 0.001);

        public static void PressKey(KeyCode key) => Input.pending.Add(key);

        static void Frame()
        {
            DestroyDoomed();
            Time.Advance();
            Input.NextFrame();
            CallStarts();
            // FixedUpdate and its coroutines run exactly once per frame while timeScale is above
            // zero, unlike Unity, which runs them zero or more times per frame at its fixed
            // timestep.
            if (Time.timeScale > 0)
            {
                Call("FixedUpdate");
                Resume(Phase.Fixed);
            }
            CallStarts();
            Call("Update");
            Resume(Phase.Update);
            OnFrame?.Invoke();
            Resume(Phase.EndOfFrame);
            DestroyDoomed();
        }

        static void DestroyDoomed()
        {
            var list = doomed.ToArray();
            doomed.Clear();
            foreach (var o in list) Object.DestroyNow(o);
            behaviours.RemoveAll(b => b.destroyed);
        }

        static bool Live(MonoBehaviour b) => !b.destroyed && b.gameObject.activeInHierarchy;

        internal static void Awaken(MonoBehaviour b)
        {
            behaviours.Add(b);
            Send(b, "Awake");
        }

        static void CallStarts()
        {
            foreach (var b in behaviours.ToArray())
                if (!b.started && Live(b))
                {
                    b.started = true;
                    Send(b, "Start");
                }
        }

        static void Call(string message)
        {
            foreach (var b in behaviours.ToArray())
                if (b.started && Live(b)) Send(b, message);
        }

        // Unity finds its messages by name on the class and its bases, private ones too.
        static void Send(MonoBehaviour b, string message)
        {
            var type = b.GetType();
            if (!messages.TryGetValue((type, message), out var m))
            {
                for (var t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                messages[(type, message)] = m;
            }
            if (m == null) return;
            try { m.Invoke(b, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        internal enum Phase { Fixed, Update, EndOfFrame }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        static void Advance(Coroutine c)
        {
            c.frame = Time.frameCount;
            try
            {
                if (!c.routine.MoveNext()) { c.done = true; return; }
            }
            catch (Exception e) { Debug.LogException(e); c.done = true; return; }
            object y = c.routine.Current;
            if (y is IEnumerator nested) y = StartCoroutine(c.owner, nested);
            if (y is WaitForSeconds w) c.until = Time.now + w.seconds - 1e-6;
            c.wait = y;
        }

        static bool Ready(Coroutine c, Phase phase)
        {
            bool later = c.frame < Time.frameCount;
            switch (c.wait)
            {
                case WaitForFixedUpdate _: return phase == Phase.Fixed && later;
                case WaitForEndOfFrame _: return phase == Phase.EndOfFrame;
                case Coroutine k: return phase == Phase.Update && k.done;
                case WaitForSeconds _: return phase == Phase.Update && later && Time.now >= c.until;
                default: return phase == Phase.Update && later;
            }
        }

        static void Resume(Phase phase)
        {
            foreach (var c in coroutines.ToArray())
            {
                if (c.owner.destroyed) c.done = true;
                // A coroutine whose object is inactive waits here and resumes when the object is
                // reactivated, while Unity stops an object's coroutines when it is deactivated.
                if (!c.done && Live(c.owner) && Ready(c, phase)) Advance(c);
            }
            coroutines.RemoveAll(c => c.done);
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        /// <summary>
        /// This starts even on an inactive object, while Unity refuses to start a coroutine there
        /// and logs an error.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine) => FrameRunner.StartCoroutine(this, routine);

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null) routine.done = true;
        }

        public void StopAllCoroutines()
        {
            foreach (var c in FrameRunner.coroutines)
                if (c.owner == (object)this) c.done = true;
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object wait;
        internal int frame;
        internal double until;
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public static class Time
    {
        internal static double now;
        public static float time => (float)now;
        public static float deltaTime { get; private set; }
        public static float timeScale { get; set; } = 1;
        public static int frameCount { get; private set; }

        internal static void Advance()
        {
            frameCount++;
            deltaTime = FrameRunner.FrameLength * timeScale;
            now += deltaTime;
        }

        internal static void Clear()
        {
            now = 0;
            deltaTime = 0;
            timeScale = 1;
            frameCount = 0;
        }
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> pending = new HashSet<KeyCode>();
        static HashSet<KeyCode> held = new HashSet<KeyCode>(), released = new HashSet<KeyCode>();

        internal static void NextFrame()
        {
            released = new HashSet<KeyCode>(held.Except(pending));
            held = new HashSet<KeyCode>(pending);
            pending.Clear();
        }

        internal static void Clear()
        {
            pending.Clear();
            held.Clear();
            released.Clear();
        }

        /// <summary>
        /// GetKeyDown equals GetKey here, so a key pressed again on the next frame reads as down on
        /// both frames, while Unity reports down only on the first frame of a hold.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) => held.Contains(key);
        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyUp(KeyCode key) => released.Contains(key);
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        KeypadEnter = 271, UpArrow = 273, DownArrow, RightArrow, LeftArrow, Menu = 319,
        JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4,
        JoystickButton5, JoystickButton6, JoystickButton7, JoystickButton8, JoystickButton9,
    }
}
