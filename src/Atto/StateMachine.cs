using System;
using System.Collections.Generic;

namespace Atto
{
    /// <summary>
    /// States keyed by T, each with enter, update and exit actions. Setting CurrentState exits the
    /// current state and enters the new one, even when it is the same; Update ticks the current one.
    /// A key with no state registered is entered with no actions.
    /// </summary>
    public class StateMachine<T>
    {
        private class State
        {
            public Action onEnter;
            public Action onUpdate;
            public Action onExit;
        }

        private readonly Dictionary<T, State> states = new Dictionary<T, State>();
        private T currentState;
        private bool started;

        public T CurrentState
        {
            get => currentState;
            set
            {
                if (started && states.TryGetValue(currentState, out var previous))
                    previous.onExit?.Invoke();

                currentState = value;
                started = true;
                if (states.TryGetValue(value, out var next))
                    next.onEnter?.Invoke();
            }
        }

        /// <summary>
        /// Adding a key again replaces its actions.
        /// </summary>
        public void AddState(T key, Action onEnter, Action onUpdate = null, Action onExit = null)
        {
            states[key] = new State { onEnter = onEnter, onUpdate = onUpdate, onExit = onExit };
        }

        /// <summary>
        /// Does nothing until a state has been set.
        /// </summary>
        public void Update()
        {
            if (started && states.TryGetValue(currentState, out var state))
                state.onUpdate?.Invoke();
        }
    }
}
