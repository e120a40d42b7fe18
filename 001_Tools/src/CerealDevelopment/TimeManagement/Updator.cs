using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace CerealDevelopment.TimeManagement
{
    /// <summary>
    /// Calls every added IUpdatable each frame in update order, then every ILateUpdatable in late
    /// update order; a behaviour is called only while it is active and enabled. Each frame it also
    /// runs the registered per-frame actions after the updatables.
    /// </summary>
    public class Updator : MonoBehaviour
    {
        private readonly List<(IUpdatable updatable, int order)> updatables = new List<(IUpdatable, int)>();
        private readonly List<(ILateUpdatable updatable, int order)> lateUpdatables = new List<(ILateUpdatable, int)>();
        private readonly List<Action> frameActions = new List<Action>();

        /// <summary>
        /// Takes an IUpdatable, an ILateUpdatable or both; adding twice keeps one entry. The order is
        /// read when it is added.
        /// </summary>
        public void AddUpdatable(object updatable)
        {
            if (updatable is IUpdatable update && !updatables.Any(u => u.updatable == update))
                Insert(updatables, (update, Order(() => update.GetUpdateOrder())));
            if (updatable is ILateUpdatable late && !lateUpdatables.Any(u => u.updatable == late))
                Insert(lateUpdatables, (late, Order(() => late.GetLateUpdateIndex())));
        }

        public void RemoveUpdatable(object updatable)
        {
            updatables.RemoveAll(u => u.updatable == updatable);
            lateUpdatables.RemoveAll(u => u.updatable == updatable);
        }

        internal void AddFrameAction(Action action) => frameActions.Add(action);

        internal void RemoveFrameAction(Action action) => frameActions.Remove(action);

        private static void Insert<T>(List<(T, int order)> list, (T, int order) entry)
        {
            int index = list.FindIndex(e => e.order > entry.order);
            list.Insert(index < 0 ? list.Count : index, entry);
        }

        private static int Order(Func<int> read)
        {
            try
            {
                return read();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return 0;
            }
        }

        private void Update()
        {
            foreach (var (updatable, _) in updatables.ToArray())
                if (updatables.Any(u => u.updatable == updatable) && Runs(updatable))
                    Call(updatable.OnUpdate);
            foreach (var action in frameActions.ToArray())
                Call(action);
        }

        private void LateUpdate()
        {
            foreach (var (updatable, _) in lateUpdatables.ToArray())
                if (lateUpdatables.Any(u => u.updatable == updatable) && Runs(updatable))
                    Call(updatable.OnLateUpdate);
        }

        private static bool Runs(object updatable) => !(updatable is Behaviour behaviour) || behaviour.isActiveAndEnabled;

        private static void Call(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }
}
