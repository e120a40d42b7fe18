/*
 * Asset holding float lists of health and attack progress and an int list of defense additions.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GameWorld.Characters
{
    [CreateAssetMenu]
    public class CharacterLevelsProgress : ScriptableObject
    {
        public List<float> healthProgress;
        public List<float> attackProgress;
        public List<int> defenseAddProgress;
    }

}
