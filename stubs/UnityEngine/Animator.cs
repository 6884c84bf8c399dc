// Stand-in for the Unity engine's Animator: keeps its parameters, and sends the animation events the host gives it
// (AddClipEvent: a trigger, "Name=true"/"Name=false" for a bool, or null for the default clip when enabled) to its
// object after their delay (again every delay seconds for a looping clip), as Unity's animation events are.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        class ClipEvent
        {
            internal string trigger;
            internal string method;
            internal float delay;
            internal bool unscaled;
            internal bool loop;
        }

        internal class Pending
        {
            internal Animator animator;
            internal string method;
            internal double due;
            internal bool unscaled;
            internal double repeat;
        }

        internal static readonly List<Pending> events = new List<Pending>();
        static readonly Dictionary<int, string> names = new Dictionary<int, string>();
        List<ClipEvent> clipEvents = new List<ClipEvent>();
        [NonSerialized]
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        public float speed = 1f;

        public static int StringToHash(string name)
        {
            uint h = 2166136261;
            foreach (char c in name)
            {
                h = (h ^ c) * 16777619;
            }
            // Each hashed name is remembered so the int overloads can find it again; an id never
            // hashed here becomes its number as text, while Unity needs no such table.
            names[(int)h] = name;
            return (int)h;
        }

        static string Name(int id)
        {
            string n;
            return names.TryGetValue(id, out n) ? n : id.ToString();
        }

        // loop: the clip loops, sending the event every delay seconds while the animator stays enabled.
        public void AddClipEvent(string trigger, string method, float delay, bool unscaled = false, bool loop = false)
        {
            clipEvents.Add(new ClipEvent { trigger = trigger, method = method, delay = delay, unscaled = unscaled, loop = loop });
        }

        public void SetTrigger(string name)
        {
            // Any parameter name is accepted here, and a trigger stays set, unlike Unity, which
            // warns about parameters its controller does not declare and resets a trigger once a
            // transition consumes it.
            parameters[name] = true;
            Fire(name);
        }

        public void SetTrigger(int id)
        {
            SetTrigger(Name(id));
        }

        public void SetBool(string name, bool value)
        {
            bool old = GetBool(name);
            parameters[name] = value;
            if (old != value)
            {
                Fire(name + (value ? "=true" : "=false"));
            }
        }

        public void SetBool(int id, bool value)
        {
            SetBool(Name(id), value);
        }

        public bool GetBool(string name)
        {
            object v;
            return parameters.TryGetValue(name, out v) && v is bool b && b;
        }

        public void SetFloat(string name, float value)
        {
            parameters[name] = value;
        }

        public float GetFloat(string name)
        {
            object v;
            return parameters.TryGetValue(name, out v) && v is float f ? f : 0f;
        }

        internal override void EngineEnable()
        {
            base.EngineEnable();
            Fire(null);
        }

        internal override void EngineDisable()
        {
            base.EngineDisable();
            events.RemoveAll(p => ReferenceEquals(p.animator, this));
        }

        void Fire(string trigger)
        {
            if (!Engine.Live(go) || !isActiveAndEnabled || speed <= 0)
            {
                return;
            }
            foreach (ClipEvent e in clipEvents)
            {
                if (e.trigger == trigger)
                {
                    events.Add(new Pending { animator = this, method = e.method, unscaled = e.unscaled, due = (e.unscaled ? Engine.unscaled : Engine.time) + e.delay / speed, repeat = e.loop ? e.delay / speed : 0 });
                }
            }
        }

        internal static void RunEvents()
        {
            List<Pending> all = new List<Pending>(events);
            all.Sort((a, b) => a.due.CompareTo(b.due));
            foreach (Pending p in all)
            {
                if (!events.Contains(p))
                {
                    continue;
                }
                if (!p.animator || !p.animator.isActiveAndEnabled)
                {
                    events.Remove(p);
                }
                else if ((p.unscaled ? Engine.unscaled : Engine.time) + 1e-5 >= p.due)
                {
                    events.Remove(p);
                    if (p.repeat > 0)
                    {
                        p.due += p.repeat;
                        events.Add(p);
                    }
                    p.animator.gameObject.SendMessage(p.method);
                }
            }
        }
    }
}
