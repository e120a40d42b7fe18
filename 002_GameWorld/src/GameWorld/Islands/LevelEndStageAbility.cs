/*
 * When a level-end stage activates, the island stored after its owner in the islands host, looked
 * up under the key of the owner's index plus one (index 2 looks up "3"), has its player controller
 * ability switched on.
 */
using CerealDevelopment.UnitFramework;
using GameWorld.Characters;

namespace GameWorld.Islands
{
    public class LevelEndStageAbility : StageAbility
    {
        protected override void OnActivated()
        {
            base.OnActivated();
            var islands = Owner.ParentHost;
            var i = islands.GetIndex(Owner);
            if (islands.Count > i + 1 && islands.TryGetContent<Island>((i + 1).ToString(), out var island))
            {
                var player = island.GetComponentInChildren<CharacterGroupPlayerControllerAbility>();
                player.IsActive = true;
            }
        }
    }
}
