// Stand-in-only controls for Animator stand-ins: set the current state, map triggers to states and run clips' animation events, as a scene's animator controller would.
namespace UnityEngine
{
    public static partial class Player
    {
        /// <summary>From now on, SetTrigger(trigger) on this animator takes the trigger and enters the state.</summary>
        public static void AddAnimatorTransition(Animator animator, string trigger, string state) =>
            AddAnimatorTransition(animator, null, trigger, state);

        /// <summary>As above, but only while the animator is in fromState (null: any state).</summary>
        public static void AddAnimatorTransition(Animator animator, string fromState, string trigger, string state)
        {
            animator.transitionFrom.Add(fromState);
            animator.transitionTriggers.Add(trigger);
            animator.transitionStates.Add(state);
        }

        /// <summary>As a clip's animation event: each time the animator enters the state, the action runs that many seconds later if the state still holds.</summary>
        public static void AddAnimationEvent(Animator animator, string state, float time, System.Action action) =>
            animator.events.Add((state, time, action));

        static readonly System.Collections.Generic.List<(Animator animator, int entry, float time, System.Action action)> animationEvents =
            new System.Collections.Generic.List<(Animator, int, float, System.Action)>();

        internal static void ScheduleAnimationEvent(Animator animator, float time, System.Action action) =>
            animationEvents.Add((animator, animator.stateEntries, Time.time + time, action));

        /// <summary>Runs the animation events that are due; called once a frame.</summary>
        static void RunAnimationEvents()
        {
            foreach (var e in animationEvents.ToArray())
            {
                if (e.time > Time.time) continue;
                animationEvents.Remove(e);
                if (e.animator != null && e.animator.stateEntries == e.entry && e.animator.isActiveAndEnabled)
                {
                    try { e.action(); }
                    catch (System.Exception ex) { LogException(ex); }
                }
            }
        }
    }
}
