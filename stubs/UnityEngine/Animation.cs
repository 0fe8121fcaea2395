// Stand-in for the game engine's (UnityEngine) animation and audio: clips that only keep time.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public record AnimationState
    {
        public string name;
        public float length;
        public float time;
        public bool loop;
        public bool enabled;
        public int layer;
    }

    /// <summary>
    /// Plays clips by name; starting one stops the others on its layer. A disabled Animation stands still.
    /// </summary>
    public class Animation : Behaviour, IEnumerable
    {
        List<AnimationState> states = new List<AnimationState>();

        public AnimationState this[string name] => states.Find(s => s.name == name);

        public bool isPlaying => states.Exists(s => s.enabled);

        public void AddClip(string name, float length, bool loop)
        {
            states.Add(new AnimationState { name = name, length = length, loop = loop });
        }

        public bool Play() => states.Count > 0 && Play(states[0].name);

        /// <summary>
        /// A clip that already plays goes on from where it is.
        /// </summary>
        public bool Play(string animation)
        {
            AnimationState state = this[animation];
            if (state == null)
                return false;
            states.FindAll(s => s != state && s.layer == state.layer).ForEach(s => s.enabled = false);
            if (!state.enabled)
                state.time = 0;
            state.enabled = true;
            return true;
        }

        public void CrossFade(string animation)
        {
            Play(animation);
        }

        public void Stop()
        {
            states.ForEach(s => s.enabled = false);
        }

        public void Stop(string name)
        {
            this[name]?.enabled = false;
        }

        public IEnumerator GetEnumerator() => states.GetEnumerator();

        internal override void Advance(float deltaTime)
        {
            foreach (var state in states.FindAll(s => s.enabled))
                if ((state.time += deltaTime) >= state.length && !state.loop)
                    state.enabled = false;
        }
    }

    public class AudioClip : Object
    {
        public float length;
    }

    /// <summary>
    /// Plays until its clip's length has passed at its pitch.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float pitch = 1;
        float time;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            time = 0;
            isPlaying = clip != null;
        }

        public void Stop()
        {
            isPlaying = false;
        }

        internal override void Advance(float deltaTime)
        {
            if (isPlaying && (time += deltaTime * pitch) >= clip.length)
                isPlaying = false;
        }
    }
}
