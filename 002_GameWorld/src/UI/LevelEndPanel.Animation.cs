using System.Collections;
using UnityEngine;

namespace UI
{
    public partial class LevelEndPanel
    {
        /// <summary>
        /// Fades the panel in over half a second, then shows the reward.
        /// </summary>
        IEnumerator ShowCoroutine(int badgesReward)
        {
            for (float t = 0; t < 1; t += 2 * Time.deltaTime)
            {
                canvasGroup.alpha = t;
                yield return null;
            }
            canvasGroup.alpha = 1;
            rewardText.text = badgesReward.ToString();
        }
    }
}
