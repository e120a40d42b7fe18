/*
 * Holds a single public radius value on a lifetime-managed MonoBehaviour.
 */
using CerealDevelopment.LifetimeManagement;

namespace GameWorld.Bots
{
    public class AvoidanceObstacle : LifetimeMonoBehaviour
    {
        public float radius;
    }
}
