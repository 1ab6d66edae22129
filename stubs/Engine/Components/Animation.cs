// Stand-in for Unity's Animator and legacy Animation: they keep parameters and the current state name; nothing moves.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public float length { get; set; } = 1f;
    }

    public struct AnimatorStateInfo
    {
        internal string stateName;
        internal float enteredAt;

        public bool IsName(string name) => stateName == name;

        public float length => 1f;

        /// <summary>Time in the state, in state lengths (one second each).</summary>
        public float normalizedTime => Time.time - enteredAt;
    }

    public class Animator : Behaviour
    {
        // Parameters by name; a trigger is a bool that stays set until a transition takes it.
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        // Stand-in-only transitions set through Player: trigger i leads from state i (null: any) to state i.
        internal List<string> transitionFrom = new List<string>();
        internal List<string> transitionTriggers = new List<string>();
        internal List<string> transitionStates = new List<string>();
        internal string stateName = "";
        internal float stateEnteredAt;
        internal int stateEntries;
        // Stand-in-only animation events set through Player: (state, seconds into it, action).
        internal List<(string state, float time, System.Action action)> events = new List<(string, float, System.Action)>();

        public float speed { get; set; } = 1f;

        public void SetTrigger(string name)
        {
            parameters[name] = true;
            for (int i = 0; i < transitionTriggers.Count; i++)
            {
                if (transitionTriggers[i] != name || (transitionFrom[i] != null && transitionFrom[i] != stateName)) continue;
                parameters[name] = false;
                EnterState(transitionStates[i]);
                return;
            }
        }

        public void SetBool(string name, bool value) => parameters[name] = value;

        public bool GetBool(string name) => parameters.TryGetValue(name, out object v) && v is bool b && b;

        public void SetFloat(string name, float value) => parameters[name] = value;

        public float GetFloat(string name) => parameters.TryGetValue(name, out object v) && v is float f ? f : 0f;

        public void Play(string stateName) => EnterState(stateName);

        public void Play(string stateName, int layer) => EnterState(stateName);

        public void Play(string stateName, int layer, float normalizedTime) => EnterState(stateName);

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) =>
            new AnimatorStateInfo { stateName = stateName, enteredAt = stateEnteredAt };

        internal void EnterState(string name)
        {
            stateName = name ?? "";
            stateEnteredAt = Time.time;
            stateEntries++;
            foreach (var e in events) if (e.state == stateName) Player.ScheduleAnimationEvent(this, e.time, e.action);
        }
    }

    public class Animation : Behaviour
    {
        string playing;

        public AnimationClip clip { get; set; }

        public bool isPlaying => playing != null;

        public bool IsPlaying(string name) => playing == name;

        public bool Play()
        {
            playing = clip != null ? clip.name : "";
            return true;
        }

        public bool Play(string animation)
        {
            playing = animation;
            return true;
        }

        public void Stop() => playing = null;

        public void Stop(string name)
        {
            if (playing == name) playing = null;
        }
    }
}
