using System.Collections.Generic;
using Packages.UIController;
using UnityEngine;
using Xunit;
using State = Packages.UIController.UIStateController.State;

namespace Game.Tests.UI
{
    public class UIStateControllerTests : SceneTest
    {
        static UIPanel Panel(Component canvas, string trigger = null)
        {
            var panel = Add<UIPanel>(canvas);
            panel.gameObject.AddComponent<Animator>();
            panel.triggerName = trigger;
            panel.animationTime = 0.3f;
            return panel;
        }

        static State State(string name, UIPanel panel, bool additive = false, bool hidePrevious = false) =>
            new State { name = name, uiPanels = new List<UIPanel> { panel }, isAdditive = additive, hidePrevious = hidePrevious };

        static bool Plays(UIPanel panel, string state) => panel.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName(state);

        [Fact]
        public void StatesShowStackOrderTriggerAndCloseTheirPanels()
        {
            var ui = Add<UIStateController>();
            UIPanel b = Panel(ui, "open"), a = Panel(ui), c = Panel(ui);
            var stateA = State("A", a);
            Set(ui, "states", new List<State> { stateA, State("B", b, additive: true), State("C", c) });
            var trigger = ScriptableObject.CreateInstance<UITriggerParameter>();
            trigger.parameterName = "open";
            Frames(1);

            ui.SetState("A");
            Assert.True(a.gameObject.activeSelf);
            Assert.False(b.gameObject.activeSelf);
            ui.SetTrigger("open");
            Assert.False(Plays(b, "open"));
            ui.SetState("B");
            Assert.Equal(new[] { a.transform, b.transform }, new[] { ui.transform.GetChild(0), ui.transform.GetChild(1) });
            trigger.Trigger();
            Assert.True(Plays(b, "open"));

            ui.CloseCurrentState();
            Frames(4);
            Assert.False(b.gameObject.activeSelf);
            var events = new List<string>();
            a.Closed += _ => events.Add("closed");
            stateA.Deactivated += _ => events.Add("deactivated");
            ui.SetState("C");
            Assert.Equal(new[] { c }, ui.CurrentState.uiPanels);
            Assert.Single(ui.statesStack);
            Frames(2);
            Assert.Empty(events);
            Frames(3);
            Assert.Equal(new[] { "closed", "deactivated" }, events);
            Assert.False(a.gameObject.activeSelf);
        }

        [Fact]
        public void GlobalStateIsFoundOnAnyControllerAndADelayedHidePreviousClosesTheStateBelow()
        {
            var canvas = Add<Canvas>();
            UIPanel a = Panel(canvas), h = Panel(canvas);
            var menu = new GameObject("Menu");
            menu.SetActive(false);
            var ui = menu.AddComponent<UIStateController>();
            ui.canvasType = ScriptableObject.CreateInstance<UICanvasType>();
            Set(ui, "isGlobal", true);
            Set(ui, "states", new List<State> { State("A", a), State("H", h, hidePrevious: true) });
            Frames(1);

            UIStateController.SetGlobalState("A");
            Assert.Same(ui.canvasType, a.canvasType);
            Assert.True(a.gameObject.activeSelf);
            Assert.False(h.gameObject.activeSelf);
            menu.SetActive(true);
            Set(ui, "delay", 0.5f);
            ui.SetState("H");
            Frames(4);
            Assert.False(h.gameObject.activeSelf);
            Frames(3);
            Assert.True(h.gameObject.activeSelf);
            Assert.Equal(2, ui.statesStack.Count);
            Frames(4);
            Assert.False(a.gameObject.activeSelf);
        }
    }
}
