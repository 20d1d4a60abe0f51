// Part of the plain stand-in for Unity's engine (UnityEngine), written for this project from the
// documented behaviour; it is not Unity's code. The Animator keeps its parameters and a state time;
// clip events (host-attached) stand in for the clips' animation events.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal AnimatorStateInfo(float t, int hash) { normalizedTime = t; nameHash = hash; }
        public float normalizedTime { get; private set; }
        public int nameHash { get; private set; }
    }

    public sealed class Animator : Behaviour
    {
        readonly List<string> triggers = new List<string>();
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly List<(string trigger, float seconds, string function)> events = new List<(string, float, string)>();
        int stateHash;
        float stateTime;

        /// <summary>Host side: when `trigger` is set on this enabled Animator (active object), `function` is sent
        /// to its GameObject `seconds` later if it is still active (the clip's animation event).</summary>
        public void AddClipEvent(string trigger, float seconds, string function) { events.Add((trigger, seconds, function)); }

        /// <summary>Triggers stay set until ResetTrigger.</summary>
        public void SetTrigger(string name)
        {
            if (!triggers.Contains(name)) triggers.Add(name);
            if (!enabled || !live || !gameObject.activeInHierarchy) return;
            foreach (var e in events) if (e.trigger == name) Engine.ScheduleClipEvent(this, e.function, e.seconds);
        }
        public void ResetTrigger(string name) { triggers.Remove(name); }
        public void SetBool(string name, bool value) { bools[name] = value; }
        public void SetFloat(string name, float value) { floats[name] = value; }
        public bool GetTrigger(string name) { return triggers.Contains(name); }
        public bool GetBool(string name) { bool b; return bools.TryGetValue(name, out b) && b; }
        public float GetFloat(string name) { float f; return floats.TryGetValue(name, out f) ? f : 0f; }
        /// <summary>The set triggers, for the host's `show`.</summary>
        public IEnumerable<string> Triggers { get { return triggers.ToArray(); } }
        /// <summary>The bools that are true, for the host's `show`.</summary>
        public IEnumerable<string> Bools { get { List<string> l = new List<string>(); foreach (var kv in bools) if (kv.Value) l.Add(kv.Key); return l; } }

        /// <summary>normalizedTime advances by one per second (clips are one second long).</summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(stateTime, stateHash); }
        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            stateHash = stateNameHash;
            if (!float.IsNegativeInfinity(normalizedTime)) stateTime = normalizedTime;
        }
        internal void Advance(float dt) { if (enabled) stateTime += dt; }
        internal override void CopyFrom(Component src, Func<object, object> map)
        {
            Animator s = (Animator)src; events.AddRange(s.events); stateHash = s.stateHash;
        }
    }
}
