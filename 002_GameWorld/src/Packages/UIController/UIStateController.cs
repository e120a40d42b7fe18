/*
 * Runs a stack of UI states, where each State is a group of UIPanels shown together and the top of
 * the stack is the current state. Requests come by name or by State object. Global controllers
 * send them through the static SetGlobalState, which forwards to the shared instance or, when
 * there is none, searches every controller in the scene. SetStateInternal then applies the change,
 * either at once or after a delay, and calls FixSiblings to hide other states and order the
 * stacked panels. A deactivated State closes its panels and raises Deactivated only after all of
 * them report Closed, and until then FixSiblings leaves those panels active.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CerealDevelopment.LifetimeManagement;
using DG.Tweening;
using UnityEngine;

namespace Packages.UIController
{
    public class UIStateController : LifetimeMonoBehaviour
    {
        /// <summary>
        /// When neither isAdditive nor hidePrevious is set, SetStateInternal pops and deactivates
        /// the previous state. With hidePrevious, Activate deactivates the instance's current state
        /// but leaves it on the stack.
        /// </summary>
        [Serializable]
        public class State
        {
            public string name;
            public List<string> tags;
            public List<UIPanel> uiPanels;
            public bool isAdditive;
            public bool hidePrevious;
            /// <summary>
            /// Panels not yet reported Closed. It is refilled from uiPanels on each Activate and
            /// drained by OnClosed, and Deactivated fires once it is empty.
            /// </summary>
            private List<UIPanel> pendingPanels;
            public event Action<State> Deactivated;

            public virtual void Activate()
            {
                pendingPanels = new List<UIPanel>(uiPanels);
                if (hidePrevious)
                {
                    // SetStateInternal calls Activate before the push, so CurrentState here is
                    // still the state being replaced.
                    _instance.CurrentState?.Deactivate(this);
                }

                for (int i = 0; i < uiPanels.Count; i++)
                {
                    UIPanel uiPanel = uiPanels[i];
                    uiPanel.Show();
                }
            }

            public virtual void Deactivate(State targetState)
            {
                for (int i = 0; i < uiPanels.Count; i++)
                {
                    UIPanel uiPanel = uiPanels[i];
                    // Subscribing before Close means a panel that raises Closed immediately is
                    // still removed from pendingPanels.
                    uiPanel.Closed += OnClosed;
                    uiPanel.Close();
                }

                // Listed on the shared instance so FixSiblings skips hiding these panels until
                // OnStateDeactivated removes the entry.
                _instance.deactivatingStates.Add(this);
                _instance.StartCoroutine(delayedChecking());

                IEnumerator delayedChecking()
                {
                    // WaitUntil checks once per frame, and Deactivated fires only after every
                    // panel has raised Closed.
                    yield return new WaitUntil(() => pendingPanels.Count <= 0);
                    Deactivated?.Invoke(this);
                }
            }

            private void OnClosed(UIPanel obj)
            {
                // Each subscription is one-shot, so a later Deactivate can subscribe again without
                // stacking handlers.
                obj.Closed -= OnClosed;
                pendingPanels.Remove(obj);
            }
        }

        /// <summary>
        /// Set in Construct, and in SetStateInternal when empty; each newly constructed controller
        /// overwrites it.
        /// </summary>
        private static UIStateController _instance;
        public static UIStateController Instance => _instance;
        /// <summary>
        /// Raised together with the per-controller onChangeState after each transition, with null
        /// when the last state is closed.
        /// </summary>
        public static event Action<State> StateChanged;
        public UICanvasType canvasType;
        /// <summary>
        /// SetStateInternal stops this pending delayed transition before starting another, so only
        /// the newest request applies.
        /// </summary>
        public Coroutine openCoroutine;
        public Coroutine closeCoroutine;
        /// <summary>
        /// Seconds to wait before applying a state; not used when the target is already on top.
        /// </summary>
        [SerializeField] float delay;
        public List<State> states;
        [SerializeField] private bool autoLaunchFirstState;
        /// <summary>
        /// The top is CurrentState. A state is only skipped when it is already on top, so additive
        /// states can put it deeper more than once.
        /// </summary>
        [NonSerialized] public Stack<State> statesStack = new Stack<State>();
        public State CurrentState => statesStack.Count <= 0 ? null : statesStack.Peek();
        /// <summary>
        /// The top before the last SetStateInternal, or the state popped by CloseCurrentState.
        /// </summary>
        public State previousState;

        public Action<State> onChangeState;
        /// <summary>
        /// Global controllers send SetState through SetGlobalState and bypass the instance check in
        /// SetStateInternal.
        /// </summary>
        [SerializeField] private bool isGlobal = false;

        private List<State> deactivatingStates = new List<State>();

        protected override void Construct()
        {
            base.Construct();
            _instance = this;
        }

        protected override void Initialize()
        {
            base.Initialize();

            if (autoLaunchFirstState)
            {
                // states[0] throws if the list is empty, so autoLaunchFirstState needs at least
                // one state.
                SetState(states[0]);
            }
        }

        protected override void Enable()
        {
            base.Enable();
        }

        protected override void Disable()
        {
            base.Disable();
        }

        public void SetState(string stateName)
        {
            // Matches the exact name and takes the first match; an unknown name is ignored.
            State foundState = states.Find(searchState => searchState.name == stateName);
            if (foundState != null)
            {
                SetState(foundState);
            }
        }

        public void SetTrigger(string triggerName)
        {
            if (CurrentState != null)
            {
                // Only the first matching panel of the current state gets GoTo; with no current
                // state or no match, nothing happens.
                UIPanel triggerPanel = CurrentState.uiPanels.Find(panel => panel.triggerName == triggerName);
                if (triggerPanel != null)
                {
                    triggerPanel.GoTo(triggerName);
                }
            }
        }

        public void SetState(State targetState)
        {
            if (isGlobal) SetGlobalState(targetState);
            else SetStateInternal(targetState);
        }

        public static void SetGlobalState(string stateName)
        {
            if (_instance != null)
            {
                _instance.SetState(stateName);
                return;
            }

            // Reached only when no instance exists. Inactive objects are included, and every
            // controller holding a matching state acts on it.
            UIStateController[] allStates = FindObjectsOfType<UIStateController>(true);
            for (int i = 0; i < allStates.Length; i++)
            {
                var eachState = allStates[i].states.Find(state => state.name == stateName);
                if (eachState != null)
                {
                    // Panels adopt the canvas type of the controller that owns the state.
                    eachState.uiPanels.ForEach(panel => panel.canvasType = allStates[i].canvasType);
                    if (allStates[i].isGlobal)
                    {
                        allStates[i].SetStateInternal(eachState);
                    }
                    else
                    {
                        // A non-global owner gets a second, global controller on the same
                        // GameObject holding only this state. The state is applied before the
                        // fields below are copied.
                        UIStateController controller = allStates[i].gameObject.AddComponent<UIStateController>();
                        controller.SetStateInternal(eachState);
                        controller.canvasType = allStates[i].canvasType;
                        controller.isGlobal = true;
                        controller.states = new List<State>();
                        controller.states.Add(eachState);
                        controller.openCoroutine = allStates[i].openCoroutine;
                        controller.closeCoroutine = allStates[i].closeCoroutine;
                        controller.delay = allStates[i].delay;
                    }
                }
            }
        }
        
        public static void SetGlobalState(State targetState)
        {
            if (_instance != null)
            {
                _instance.SetStateInternal(targetState);
                return;
            }

            UIStateController[] allStates = FindObjectsOfType<UIStateController>(true);
            for (int i = 0; i < allStates.Length; i++)
            {
                // Matches by reference, so this must be the same State object held in a
                // controller's list.
                var state = allStates[i].states.Find(_state => _state == targetState);
                if (state != null)
                {
                    state.uiPanels.ForEach(panel => panel.canvasType = allStates[i].canvasType);
                    if (allStates[i].isGlobal)
                    {
                        allStates[i].SetStateInternal(state);
                    }
                    else
                    {
                        UIStateController controller = allStates[i].gameObject.AddComponent<UIStateController>();
                        controller.SetStateInternal(targetState);
                        controller.canvasType = allStates[i].canvasType;
                        controller.isGlobal = true;
                        controller.states = new List<State>();
                        controller.states.Add(targetState);
                        controller.openCoroutine = allStates[i].openCoroutine;
                        controller.closeCoroutine = allStates[i].closeCoroutine;
                        controller.delay = allStates[i].delay;
                    }
                }
            }
        }

        void SetStateInternal(State targetState)
        {
            // Once another controller is the instance, a non-global controller ignores the request.
            if (_instance == null) _instance = this;
            else if (isGlobal == false && _instance != this) return;
            
            // Cancels any transition still waiting on delay, so this request replaces it.
            if (openCoroutine != null) StopCoroutine(openCoroutine);
            if (closeCoroutine != null) StopCoroutine(closeCoroutine);

            // Read now, so a delayed transition records the state that was on top when it was
            // requested.
            State previousState = statesStack.Count <= 0 ? default : statesStack.Peek();
            // Requesting the state already on top skips the delay.
            bool sameState = previousState != null && previousState == targetState;
            if (delay > 0 && !sameState)
            {
                openCoroutine = StartCoroutine(_SetState());
                return;
            }

            // Replace mode pops and closes the old top. With hidePrevious, Activate closes it
            // instead.
            if (!targetState.isAdditive && targetState.hidePrevious == false)
            {
                if (statesStack.Count > 0)
                    statesStack.Pop().Deactivate(targetState);
            }

            this.previousState = previousState;

            targetState.Activate();

            // For example, stack [A] with A requested again stays [A].
            if (statesStack.Count <= 0 || statesStack.Peek() != targetState)
                statesStack.Push(targetState);

            // Removing before adding leaves exactly one handler from this controller, however
            // often the state is activated.
            targetState.Deactivated -= OnStateDeactivated;
            targetState.Deactivated += OnStateDeactivated;

            onChangeState?.Invoke(targetState);
            StateChanged?.Invoke(targetState);
            
            // Runs after the push, so CurrentState is the new state when the others are hidden.
            FixSiblings();

            IEnumerator _SetState()
            {
                yield return new WaitForSeconds(delay);

                if (!targetState.isAdditive && targetState.hidePrevious == false)
                {
                    if (statesStack.Count > 0)
                        statesStack.Pop().Deactivate(targetState);
                }

                this.previousState = previousState;
                
                targetState.Activate();
                if (statesStack.Count <= 0 || statesStack.Peek() != targetState)
                    statesStack.Push(targetState);
                
                targetState.Deactivated -= OnStateDeactivated;
                targetState.Deactivated += OnStateDeactivated;
                
                onChangeState?.Invoke(targetState);
                StateChanged?.Invoke(targetState);
                FixSiblings();
            }
        }

        private void OnStateDeactivated(State obj)
        {
            // Lets the next FixSiblings hide this state's panels.
            deactivatingStates.Remove(obj);
        }

        /// <summary>
        /// Hides every listed state except the current one and those still closing, then
        /// reactivates all stacked states, so states beneath the top stay visible.
        /// </summary>
        void FixSiblings()
        {
            for (int i = 0; i < states.Count; i++)
            {
                State eachState = states[i];
                if (CurrentState != null && eachState != CurrentState && !deactivatingStates.Contains(eachState))
                    eachState.uiPanels.ForEach(panel => panel.gameObject.SetActive(false));
            }

            // ToArray lists a Stack top first, so the order counts down: with A at the bottom and
            // C on top of [A, B, C], C gets "2", B "1" and A "0".
            State[] stackedStates = statesStack.ToArray();
            int siblingsCount = statesStack.Count;
            for (int i = 0; i < stackedStates.Length; i++)
            {
                State siblingState = stackedStates[i];
                siblingState.uiPanels.ForEach(panel =>
                {
                    panel.SetOrder((siblingsCount - 1).ToString());
                    panel.gameObject.SetActive(true);
                });

                siblingsCount--;
            }
        }

        /// <summary>
        /// Does nothing on an empty stack.
        /// </summary>
        public void CloseCurrentState()
        {
            if (statesStack.Count > 0)
            {
                this.previousState = statesStack.Peek();
                State currentState = statesStack.Pop();
                
                currentState.Deactivated -= OnStateDeactivated;
                currentState.Deactivated += OnStateDeactivated;
                // Deactivate runs before FixSiblings, so the closing state is already listed in
                // the instance's deactivatingStates and its panels stay active until they report
                // Closed.
                currentState.Deactivate(statesStack.Count > 0 ? statesStack.Peek() : null);
                
                FixSiblings();
                if (statesStack.Count <= 0)
                {
                    onChangeState?.Invoke(null);
                    StateChanged?.Invoke(null);
                }
                else
                {
                    onChangeState?.Invoke(CurrentState);
                    StateChanged?.Invoke(CurrentState);
                }
            }
        }
    }
}
