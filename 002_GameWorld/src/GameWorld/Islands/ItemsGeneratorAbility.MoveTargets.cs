using System.Collections;

namespace GameWorld.Islands
{
    public partial class ItemsGeneratorAbility
    {
        /// <summary>
        /// Each frame, drops collected or destroyed resources, freeing room below the cap, and
        /// moves the target list to where the others now are.
        /// </summary>
        private IEnumerator MoveTargetsCoroutine()
        {
            while (true)
            {
                generatedResources.RemoveAll(resource => resource == null || resource.IsCollected);
                targetPositions.Clear();
                foreach (var resource in generatedResources)
                    targetPositions.Add(resource.transform.position);
                yield return null;
            }
        }
    }
}
