// Stand-in-only controls for Animator stand-ins: set the current state and map triggers to states, as a scene's animator controller would.
namespace UnityEngine
{
    public static partial class Player
    {
        /// <summary>Puts the animator in the named state (what GetCurrentAnimatorStateInfo reports).</summary>
        public static void SetAnimatorState(Animator animator, string state) => animator.EnterState(state);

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
    }
}
