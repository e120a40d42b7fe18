/*
 * Marks a character for automatic item collection: it holds the task prefab, the task currently
 * assigned and the owner's task list found on Initialize, which AutoCollectItemsSystem uses as the
 * new task's parent.
 */
#region

using System;
using System.Runtime;
using UnityEngine;
using CerealDevelopment.LifetimeManagement;
using CerealDevelopment.UnitFramework;

#endregion

namespace GameWorld.Characters
{
    public class AutoCollectItems : Ability<Character>
    {
        protected override void Initialize()
        {
            taskList = GetAbility<TasksListAbility>();
        }

        protected override void Dispose()
        {
            taskList = null;
        }

        public Tasks.CollectItemTask taskPrefab;

        [NonSerialized]
        public Tasks.CollectItemTask currentTask;

        [NonSerialized]
        public TasksListAbility taskList;
    }
}
