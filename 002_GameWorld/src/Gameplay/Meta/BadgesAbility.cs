/*
 * Holds the meta-game badge count and raises Changed on every assignment, even when the value does
 * not change.
 */
namespace Gameplay.Meta {
    using System;
    using CerealDevelopment.TimeManagement;
    using CerealDevelopment.UnitFramework;

    public class BadgesAbility : Ability<MetaGameplay> {
        public event Action<BadgesAbility> Changed;

        public int BadgesCount {
            get { return this.badgesCount; }
            set {
                this.badgesCount = value;
                // Copying the event to a local before the null check means a listener removed in
                // between cannot null it between the check and the call.
                var changed = this.Changed;
                if(changed != null) {
                    changed(this);
                }
            }
        }

        private int badgesCount;

        public static void AddBadgesCheat() {
            UnitComponent<MetaGameplay>.First<BadgesAbility>((ability) => ability.BadgesCount += 10);
        }
    }
}
