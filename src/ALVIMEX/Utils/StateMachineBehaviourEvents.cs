using UnityEngine;
using System.Collections.Generic;

namespace ALVIMEX.Utils
{
    /// <summary>
    /// Lives on animator states and forwards each enter and exit to every registered bridge.
    /// </summary>
    public class StateMachineBehaviourEvents : StateMachineBehaviour
    {
        private List<StateMachineBehaviourBridge> listeners = new List<StateMachineBehaviourBridge>();

        // When we instantiate this behaviour we will need to register to the main listener
        public void Register(StateMachineBehaviourBridge listener)
        {
            // Duplicates are refused so a bridge isn't called twice for one event.
            if (listeners.Contains(listener))
            {
                Debug.LogError("Trying to add a State Machine Listener for a second time: " + name);
                return;
            }

            listeners.Add(listener);
        }

        public void UnRegister(StateMachineBehaviourBridge listener)
        {
            // Removing a bridge that was never registered does nothing.
            listeners.Remove(listener);
        }

        // OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
        override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            // Every state event reaches each bridge; the bridge filters by state hash.
            for (int i = 0; i < listeners.Count; ++i)
            {
                listeners[i].OnStateEnter(animator, stateInfo, layerIndex);
            }
        }

        // OnStateExit is called when a transition ends and the state machine finishes evaluating this state
        override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            for (int i = 0; i < listeners.Count; ++i)
            {
                listeners[i].OnStateExit(animator, stateInfo, layerIndex);
            }
        }
    }
}
