// Stand-in for Cinemachine: a virtual camera type and a target group that keeps its members; no
// camera is moved.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Cinemachine
{
    public class CinemachineVirtualCamera : MonoBehaviour
    {
    }

    public class CinemachineTargetGroup : MonoBehaviour
    {
        [Serializable]
        public struct Target
        {
            public Transform target;
            public float weight;
            public float radius;
        }

        public Target[] m_Targets = new Target[0];

        /// <summary>Appends t; a transform already in the group keeps its place and takes the new weight and radius.</summary>
        public void AddMember(Transform t, float weight, float radius)
        {
            var member = new Target { target = t, weight = weight, radius = radius };
            int index = FindMember(t);
            if (index >= 0)
            {
                m_Targets[index] = member;
                return;
            }
            var targets = new List<Target>(m_Targets) { member };
            m_Targets = targets.ToArray();
        }

        public void RemoveMember(Transform t)
        {
            int index = FindMember(t);
            if (index < 0)
                return;
            var targets = new List<Target>(m_Targets);
            targets.RemoveAt(index);
            m_Targets = targets.ToArray();
        }

        /// <summary>The index of t in m_Targets, -1 if it is not a member.</summary>
        public int FindMember(Transform t)
        {
            for (int i = 0; i < m_Targets.Length; i++)
                if (m_Targets[i].target == t)
                    return i;
            return -1;
        }
    }
}
