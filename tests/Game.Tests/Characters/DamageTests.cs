/*
 * Checks health and the two ways damage arrives. A character's hp is read by name from its
 * HealthAbility, and direct damage is counted through the Damaged and Killed events. Area damage
 * is queued on AreaDamageSystem and must reach only other groups within its radius. A Ballistic is
 * stepped frame by frame to check its arc, its duration and its single hit.
 */
using System.Linq;
using CerealDevelopment.LifetimeManagement;
using GameWorld.Characters;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests.Characters
{
    public class DamageTests : SceneTest
    {
        /// <summary>
        /// Reads the hp value held by the character's HealthAbility, looked up by member name.
        /// </summary>
        private static float Hp(Character character) => Get<float>(character.GetComponent<HealthAbility>(), "hp");

        [Fact]
        public void DamageLowersHpUntilTheCharacterIsKilledOnce()
        {
            var character = AddCharacter(Add<CharactersGroup>(), Vector3.zero, 10f);
            var health = character.GetComponent<HealthAbility>();
            Frames(1);
            int damaged = 0, killed = 0;
            health.Damaged += (h, d) => damaged++;
            health.Killed += (h, d) => killed++;
            character.TakeDamage(4f);
            // 10 hp minus 4 leaves 6, with one Damaged event and no Killed event.
            Assert.Equal((6f, 1, 0), (Hp(character), damaged, killed));
            health.SetHp(2f);
            character.TakeDamage(2f);
            character.TakeDamage(2f);
            // The first 2-point hit takes hp from 2 to 0 and kills. The second hit on the dead
            // character raises neither event, so the counts end at 2 and 1 and hp stays at 0.
            Assert.Equal((0f, 2, 1), (Hp(character), damaged, killed));
        }

        [Fact]
        public void AreaDamageHitsOtherGroupsWithinTheRadiusOnce()
        {
            Add<CharacterSystem>();
            var areaDamage = Add<AreaDamageSystem>();
            var attackers = Add<CharactersGroup>();
            var defenders = Add<CharactersGroup>();
            var source = AddCharacter(attackers, Vector3.zero, 10f);
            var near = AddCharacter(defenders, new Vector3(0, 0, 2), 10f);
            var edge = AddCharacter(defenders, new Vector3(3, 0, 0), 10f);
            var far = AddCharacter(defenders, new Vector3(0, 0, 3.1f), 10f);
            Frames(2);
            areaDamage.AddDamage(4f, 3f, Vector3.zero, source, attackers);
            Frames(3);
            // With radius 3 around the origin, near (2 m) and edge (exactly 3 m) each lose 4, and
            // far (3.1 m) is untouched. The source is spared as a member of the attacking group,
            // and three frames still apply the hit only once.
            Assert.Equal(new[] { 10f, 6f, 6f, 10f }, new[] { source, near, edge, far }.Select(Hp));

            Object.Destroy(source.gameObject);
            Frames(1);
            areaDamage.AddDamage(4f, 3f, Vector3.zero, source, attackers);
            Frames(3);
            // With the source destroyed, the newly queued damage leaves near at 6.
            Assert.Equal(6f, Hp(near));
        }

        [Fact]
        public void ABallisticFliesItsArcAndDamagesTheCharacterNearestItsTargetOnce()
        {
            Add<CharacterSystem>();
            var system = Add<BallisticSystem>();
            var group = Add<CharactersGroup>();
            var nearest = AddCharacter(group, new Vector3(10, 0, 1), 30f);
            var other = AddCharacter(group, new Vector3(10, 0, 3), 30f);
            var ballistic = Add<Ballistic>();
            ballistic.targetPosition = new Vector3(10, 0, 0);
            ballistic.ballisticUpPerMeter = 1f;
            ballistic.maxBallisticUp = 2f;
            ballistic.durationPerMeter = 0.1f;
            int hits = 0;
            ballistic.OnHit += b => hits++;
            float peak = 0f;
            int i = 0;
            // Steps one frame at a time until the ballistic reports done, capped at 20 frames, and
            // tracks the highest y reached.
            for (; i < 20 && !ballistic.IsDone; i++)
            {
                Frames(1);
                peak = Mathf.Max(peak, ballistic.transform.position.y);
            }
            Frames(2);
            // Over the 10 m to the target, a rise of 1 per meter would give 10, but maxBallisticUp
            // caps it at 2. A sampled frame can fall just short of the top, hence the lower bound
            // of 1.5.
            Assert.InRange(peak, 1.5f, 2f);
            // durationPerMeter 0.1 over 10 m is expected to finish on the tenth frame.
            Assert.Equal(10, i);
            // Only the character 1 m from the target point loses hp (30 to 20). The one 3 m away
            // keeps 30, and OnHit fires once.
            Assert.Equal((1, 20f, 30f), (hits, Hp(nearest), Hp(other)));
            // A finished ballistic is expected to be gone from the system's list.
            Assert.Equal(0, Get<UnityInterfacedList<Ballistic>>(system, "ballisticList").Count);
        }
    }
}
