// Stand-in for the Unity engine (UnityEngine.Animator, the animator controller asset, AnimatorStateInfo,
// AnimatorClipInfo, AnimationClip): per layer, states with a length, looping and sprite frames; transitions on a
// bool parameter or at the end of a state. The frame loop advances them and sets the SpriteRenderer's sprite.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public float frameRate = 60;
    }

    // Stand-in for a .controller asset, built by the example.
    public class AnimatorController : Object
    {
        internal class State { internal string name; internal float length; internal bool loop; internal string[] frames; internal AnimationClip clip; }
        internal class Transition { internal string from, to, parameter; internal bool value, end; }
        internal class Layer { internal List<State> states = new List<State>(); internal List<Transition> transitions = new List<Transition>(); }
        internal List<Layer> layers = new List<Layer>();

        Layer L(int i) { while (layers.Count <= i) layers.Add(new Layer()); return layers[i]; }

        // The first state of a layer is its start.
        public void AddState(int layer, string name, float length, bool loop, params string[] spriteFrames) =>
            L(layer).states.Add(new State { name = name, length = length, loop = loop, frames = spriteFrames ?? new string[0], clip = new AnimationClip { name = name } });

        // from == null: from any state (other than 'to').
        public void AddTransition(int layer, string from, string to, string boolParameter, bool value) =>
            L(layer).transitions.Add(new Transition { from = from, to = to, parameter = boolParameter, value = value });

        // When 'from' has played once (normalizedTime >= 1).
        public void AddEndTransition(int layer, string from, string to) =>
            L(layer).transitions.Add(new Transition { from = from, to = to, end = true });
    }

    public class Animator : Behaviour
    {
        internal static readonly Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();

        public float speed = 1;
        AnimatorController ctl;
        class Layer { internal AnimatorController.State state; internal float time, weight; }
        List<Layer> layers;
        Dictionary<string, bool> bools = new Dictionary<string, bool>();

        /// <summary>
        /// Unity's Animator has no such property; it takes a RuntimeAnimatorController through
        /// runtimeAnimatorController, and AnimatorController belongs to the editor-only
        /// UnityEditor.Animations namespace.
        /// </summary>
        public AnimatorController controller { get => ctl; set { ctl = value; layers = null; } }

        internal override void OnCopied() { layers = null; bools = new Dictionary<string, bool>(); }

        Layer Get(int i)
        {
            layers ??= new List<Layer>();
            while (layers.Count <= i) layers.Add(new Layer { weight = layers.Count == 0 ? 1 : 0 });
            var l = layers[i];
            if (l.state == null && ctl != null && i < ctl.layers.Count && ctl.layers[i].states.Count > 0) l.state = ctl.layers[i].states[0];
            return l;
        }

        static float Norm(Layer l) => l.state.length > 0 ? l.time / l.state.length : 1;

        /// <summary>
        /// Any name is accepted here: SetBool stores an undeclared parameter and GetBool gives
        /// false for one never set, where Unity logs a warning that the parameter does not exist.
        /// </summary>
        public bool GetBool(string name) => bools.TryGetValue(name, out var b) && b;
        public void SetBool(string name, bool value) => bools[name] = value;
        public void SetFloat(string name, float value) { }   // no float conditions in the stand-in
        public void SetLayerWeight(int layerIndex, float weight) => Get(layerIndex).weight = weight;

        public void Play(string stateName)
        {
            for (int i = 0; ctl != null && i < ctl.layers.Count; i++)
            {
                var s = ctl.layers[i].states.Find(x => x.name == stateName);
                if (s != null) { var l = Get(i); l.state = s; l.time = 0; return; }
            }
        }

        Layer Current(int layerIndex) => ctl != null && layerIndex >= 0 && layerIndex < ctl.layers.Count && Get(layerIndex).state != null ? Get(layerIndex) : null;

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            var l = Current(layerIndex);
            return l == null ? default : new AnimatorStateInfo(l.state.name, Norm(l));
        }

        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            var l = Current(layerIndex);
            return l == null ? new AnimatorClipInfo[0] : new[] { new AnimatorClipInfo(l.state.clip) };
        }

        // Each frame after Update: every active, enabled animator advances by dt × speed.
        internal static void AdvanceAll(float dt)
        {
            foreach (var a in Engine.All<Animator>().ToList())
                if (a.enabled && a.gameObject.activeInHierarchy && a.ctl != null) a.Advance(dt * a.speed);
        }

        void Advance(float d)
        {
            AnimatorController.State shown = null;
            float n = 0;
            for (int i = 0; i < ctl.layers.Count; i++)
            {
                var l = Get(i);
                if (l.state == null) continue;
                if (d > 0)
                {
                    l.time += d;
                    var t = ctl.layers[i].transitions.Where(x => x.from == null ? x.to != l.state.name : x.from == l.state.name)
                        .OrderBy(x => x.from != null)   // any-state transitions first
                        .FirstOrDefault(x => x.end ? Norm(l) >= 1 : GetBool(x.parameter) == x.value);
                    var to = t == null ? null : ctl.layers[i].states.Find(x => x.name == t.to);
                    if (to != null) { l.state = to; l.time = 0; }
                }
                // the highest layer with weight (layer 0 always counts) whose state has frames shows
                if (l.state.frames.Length > 0 && (i == 0 || l.weight > 0)) { shown = l.state; n = Norm(l); }
            }
            var sr = GetComponent<SpriteRenderer>();
            if (shown == null || sr == null) return;
            float f = shown.loop ? n - (float)Math.Floor(n) : Math.Min(n, 1);
            var name = shown.frames[Math.Min((int)(f * shown.frames.Length), shown.frames.Length - 1)];
            if (sr.sprite == null || sr.sprite.name != name)
            {
                if (!sprites.TryGetValue(name, out var sprite)) sprites[name] = sprite = new Sprite(name);
                sr.sprite = sprite;
            }
        }
    }

    public struct AnimatorStateInfo
    {
        readonly string name;
        internal AnimatorStateInfo(string name, float normalizedTime) { this.name = name; this.normalizedTime = normalizedTime; }
        public float normalizedTime { get; }
        /// <summary>
        /// Only the bare state name matches in this stub; Unity also accepts the layer-qualified
        /// path, such as "Base Layer.Idle".
        /// </summary>
        public bool IsName(string name) => name == this.name;
    }

    public struct AnimatorClipInfo
    {
        internal AnimatorClipInfo(AnimationClip clip) { this.clip = clip; }
        public AnimationClip clip { get; }
    }
}
