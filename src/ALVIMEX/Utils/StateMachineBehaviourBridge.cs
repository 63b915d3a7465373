/*
 * Routes Animator state enter and exit events to callbacks keyed by the state's short-name hash.
 * Register finds every StateMachineBehaviourEvents on the Animator and hands it this bridge. Those
 * behaviours call OnStateEnter and OnStateExit, which look up stateInfo.shortNameHash and run the
 * callbacks that Subscribe_OnEnter or Subscribe_OnExit stored for that hash.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ALVIMEX.Utils
{
    public class StateMachineBehaviourBridge : MonoBehaviour
    {
        private Animator animator;

        private Dictionary<int, List<Action>> subscribersOnEnter = new Dictionary<int, List<Action>>();
        private Dictionary<int, List<Action>> subscribersOnExit = new Dictionary<int, List<Action>>();

        void Awake()
        {
            animator = GetComponent<Animator>();
        }

        void OnDestroy()
        {
        }

        public Animator GetAnimator()
        {
            // Looks the Animator up lazily, so callers that run before Awake still get it.
            if (animator == null)
            {
                animator = GetComponent<Animator>();
            }

            return animator;
        }

        // This method is attached to the state machine behaviours, which will trigger events on this class
        public void Register()
        {
            if (animator == null)
            {
                animator = GetComponent<Animator>();
            }

            var behaviours = animator.GetBehaviours<StateMachineBehaviourEvents>();

            foreach (StateMachineBehaviourEvents behaviour in behaviours)
            {
                behaviour.Register(this);
            }
        }

        public void UnRegister()
        {
            // Unlike Register, this uses the cached field without a lookup, so Awake, Register or
            // GetAnimator must already have set it.
            var behaviours = animator.GetBehaviours<StateMachineBehaviourEvents>();

            foreach (StateMachineBehaviourEvents behaviour in behaviours)
            {
                behaviour.UnRegister(this);
            }
        }

        public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            int hash = stateInfo.shortNameHash;

            // A state that has no subscribers simply returns here.
            if (!subscribersOnEnter.ContainsKey(hash))
            {
                return;
            }

            var subscribers = subscribersOnEnter[hash];

            // Count is re-read on every pass, so a callback that adds another for the same hash
            // during this loop has it run in the same pass.
            for (int i = 0; i < subscribers.Count; ++i)
            {
                subscribers[i]();
            }
        }

        public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            int hash = stateInfo.shortNameHash;

            if (!subscribersOnExit.ContainsKey(hash))
            {
                return;
            }

            var subscribers = subscribersOnExit[hash];

            for (int i = 0; i < subscribers.Count; ++i)
            {
                subscribers[i]();
            }
        }

        // Add this method whes you want to be called for the specified STATE MACHINE EVENT
        public void Subscribe_OnEnter(int hash, Action callback)
        {
            // The hash must equal stateInfo.shortNameHash, e.g. Animator.StringToHash of the
            // state's name. A callback already listed for this hash is logged and not added again,
            // so each runs once per event.
            if (!subscribersOnEnter.ContainsKey(hash))
            {
                subscribersOnEnter.Add(hash, new List<Action>());
            }

            if (subscribersOnEnter[hash].Contains(callback))
            {
                Debug.LogError("Subscribe_OnEnter::Trying to subscribe a second time: " + hash + gameObject.name);
                return;
            }
            subscribersOnEnter[hash].Add(callback);
        }

        // Add this method whes you want to be called for the specified STATE MACHINE EVENT
        public void Subscribe_OnExit(int hash, Action callback)
        {
            // Same rules as Subscribe_OnEnter, applied to exit events.
            if (!subscribersOnExit.ContainsKey(hash))
            {
                subscribersOnExit.Add(hash, new List<Action>());
            }

            if (subscribersOnExit[hash].Contains(callback))
            {
                Debug.LogError("Subscribe_OnEnter::Trying to subscribe a second time: " + hash + gameObject.name);
                return;
            }
            subscribersOnExit[hash].Add(callback);
        }
    }
}
