using UnityEngine;

namespace Per.Opening
{
    /// <summary>
    /// Holds the menu screen; the last one awakened is reachable through instance.
    /// </summary>
    public class MenuFactory : MonoBehaviour
    {
        public static MenuFactory instance;

        public GameObject screen;

        void Awake()
        {
            instance = this;
        }
    }
}
