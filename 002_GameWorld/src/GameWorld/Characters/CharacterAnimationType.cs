/*
 * An empty asset type that can be created from Unity's Create menu.
 */
using UnityEngine;

namespace GameWorld.Characters
{
    [CreateAssetMenu]
    public class CharacterAnimationType : ScriptableObject, IUnityObject
    {
    }

}
