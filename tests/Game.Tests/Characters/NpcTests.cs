/*
 * Covers the aggression abilities of NPCs. An AgressiveSystem is given its default groups before
 * it activates, and each attack ability is told which groups it may target. Frames are then
 * stepped to check target choice and retargeting after a kill, a melee unit's approach and timed
 * hits, and a ranged unit's arrow and damage. The last test checks how attacking melee units raise
 * the particle emission of their crowd grid cell.
 */
using System.Collections.Generic;
using GameWorld.Characters;
using GameWorld.NPCs;
using Pathfinding;
using UnityEngine;
using Xunit;

namespace Game.Tests.Characters
{
    public class NpcTests : SceneTest
    {
        [Fact]
        public void NpcsTargetTheFirstOtherMatchingCharacterUntilItsHealthGoes()
        {
            Add<CharacterSystem>();
            var wild = Add<CharactersGroup>();
            var players = Add<CharactersGroup>();
            var system = new GameObject("AgressiveSystem");
            // The object is inactive while the component is added, so its fields are set before
            // Unity runs Awake and OnEnable on activation.
            system.SetActive(false);
            Set(system.AddComponent<AgressiveSystem>(), "defaultAgressableGroups", new List<CharactersGroup> { wild, players });
            system.SetActive(true);
            var npc = AddCharacter(players, Vector3.zero, 10f);
            IAgressiveAbility melee = Add<MeleeAttackAbility>(npc);
            IAgressiveAbility archer = Add<RangeAttackAbility>(AddCharacter(wild, Vector3.zero));
            Set(melee, "agressableCharacters", new List<CharactersGroup> { players });
            Set(archer, "agressableCharacters", new List<CharactersGroup> { players });
            var first = AddCharacter(players, Vector3.right, 10f);
            var second = AddCharacter(players, Vector3.left, 10f);
            Frames(3);
            // Both abilities target players. The melee skips its own character and takes first.
            // The archer, in the wild group, takes npc, the first players character added.
            Assert.Equal((first, true, npc), (melee.NavigationTarget, melee.HasNavigationTarget, archer.NavigationTarget));

            first.GetComponent<HealthAbility>().Kill(null, default);
            // Killing the target clears the melee's target at once, before any frame runs.
            Assert.Equal((null, false), (melee.NavigationTarget, melee.HasNavigationTarget));
            Frames(2);
            // Two frames later the melee has moved on to second, while the archer keeps npc.
            Assert.Equal((second, npc), (melee.NavigationTarget, archer.NavigationTarget));
        }

        [Fact]
        public void AMeleeUnitWalksToItsEnemyAndHitsItAtItsRateUntilItIsKilled()
        {
            Add<CharacterSystem>();
            var (reds, blues) = (Add<CharactersGroup>(), Add<CharactersGroup>());
            var system = new GameObject("AgressiveSystem");
            system.SetActive(false);
            Set(system.AddComponent<AgressiveSystem>(), "defaultAgressableGroups", new List<CharactersGroup> { reds, blues });
            system.SetActive(true);
            var fighter = AddCharacter(reds, Vector3.zero, 10f);
            fighter.gameObject.AddComponent<AIPath>();
            var move = fighter.gameObject.AddComponent<PathMoveAbility>();
            (move.MaxSpeed, move.deactivatedObstacle) = (10f, Add<DynamicGridObstacle>(fighter));
            var melee = fighter.gameObject.AddComponent<MeleeAttackAbility>();
            Set(melee, "agressableCharacters", new List<CharactersGroup> { blues });
            (melee.Damage, melee.AttackRate, melee.attackRange, melee.preAttackDelay, melee.postAttackDelay) = (1f, 2f, 1f, 0.2f, 0.1f);
            // Each hit does 1, with a 0.2 wind-up before it lands and a 0.1 recovery after. The
            // enemy has 3 hp, so three hits kill it.
            var enemy = AddCharacter(blues, new Vector3(5, 0, 0), 3f);
            IAgressiveAbility enemyMelee = enemy.gameObject.AddComponent<MeleeAttackAbility>();
            Set(enemyMelee, "agressableCharacters", new List<CharactersGroup> { reds });
            float Hp() => Get<float>(enemy.GetComponent<HealthAbility>(), "hp");
            Frames(7);
            // Starting 5 m away at speed 10, the fighter stops about 1 m short of the enemy at x
            // 5, within its attack range.
            Assert.InRange(fighter.transform.position.x, 4f, 4.2f);
            // In range, the fighter is winding up and has not hit yet.
            Assert.Equal((3f, MeleeAttackAbility.AbilityState.PreAttack), (Hp(), melee.state));
            Frames(2);
            // The first hit lands after the wind-up, taking hp to 2.
            Assert.Equal((2f, MeleeAttackAbility.AbilityState.PostAttack), (Hp(), melee.state));
            Frames(4);
            // hp holds between hits, and the second hit lands within the next three frames.
            Assert.Equal(2f, Hp());
            Frames(3);
            Assert.Equal(1f, Hp());
            Frames(10);
            // The third hit kills the enemy, and the melee drops its target and returns to None.
            Assert.Equal((0f, null, MeleeAttackAbility.AbilityState.None), (Hp(), ((IAgressiveAbility)melee).NavigationTarget, melee.state));
            // The killed enemy's own melee ability is deactivated and holds no target.
            Assert.Equal((false, null), (enemyMelee.IsActive, enemyMelee.NavigationTarget));
        }

        [Fact]
        public void ARangeUnitsArrowFliesFromItsSpawnPointAndItsLandingDamagesTheTarget()
        {
            Add<CharacterSystem>();
            Add<BallisticSystem>();
            var group = Add<CharactersGroup>();
            var archer = AddCharacter(group, Vector3.zero);
            var range = Add<RangeAttackAbility>(archer);
            // A transform added under the archer marks where arrows spawn, 2 m above it.
            range.arrowSpawnPosition = Add<Transform>(archer);
            range.arrowSpawnPosition.position = new Vector3(0, 2, 0);
            range.arrowPrefab = EngineLoop.Prefab("Arrow").AddComponent<Ballistic>();
            range.arrowPrefab.animationDuration = 0.5f;
            (range.AttackRate, range.attackRange, range.preAttackDelay) = (0.1f, 10f, 0.2f);
            var enemy = AddCharacter(group, new Vector3(6, 0, 0), 30f);
            Frames(1);
            // The enemy shares the archer's group but is assigned as the target directly.
            range.NavigationTarget = enemy;
            Frames(3);
            var arrow = Object.FindObjectOfType<Ballistic>();
            // The arrow starts at the spawn point, aims at the enemy's position and carries both
            // characters.
            Assert.Equal((new Vector3(0, 2, 0), enemy.transform.position, archer, enemy), (arrow.startPosition, arrow.targetPosition, arrow.sourceCharacter, arrow.targetCharacter));
            Assert.Equal(RangeAttackAbility.AbilityState.PostAttack, range.state);
            Frames(10);
            // Its landing takes the enemy from 30 to 20 hp.
            Assert.Equal((true, 20f), (arrow.IsDone, Get<float>(enemy.GetComponent<HealthAbility>(), "hp")));
        }

        [Fact]
        public void AttackingMeleeUnitsRaiseTheEmissionOfTheirCellUntilTheAttackEnds()
        {
            var crowd = Add<CrowdParticlesSystem>();
            crowd.characterSystem = Add<CharacterSystem>();
            crowd.particlePrefab = EngineLoop.Prefab("Crowd").AddComponent<ParticleSystem>();
            crowd.cellSize = 10;
            crowd.cellOverpack = 2;
            // This makes a 3 by 3 grid of 10 m cells, with particles stored at x * 3 + z, as Rate
            // reads them.
            crowd.gridEndX = crowd.gridEndZ = 3;
            var group = Add<CharactersGroup>();
            // (5,0,6) falls in cell (0,0).
            var fighter = AddCharacter(group, new Vector3(5, 0, 6));
            var melee = Add<MeleeAttackAbility>(fighter);
            (melee.AttackRate, melee.attackRange) = (0.5f, 2f);
            // A second melee unit in cell (0,1) is given no target, so that cell should stay at 0.
            Add<MeleeAttackAbility>(AddCharacter(group, new Vector3(5, 0, 15)));
            var enemy = AddCharacter(group, new Vector3(5, 0, 5), 10f);
            float Rate(int x, int z) => crowd.particles[x * 3 + z].emission.rateOverTime.constant;
            Frames(1);
            ((IAgressiveAbility)melee).NavigationTarget = enemy;
            Frames(3);
            // Attacking sets the fighter's cell to 0.5, the same value as its AttackRate, while
            // the neighbouring cells stay at 0.
            Assert.Equal((0.5f, 0f, 0f), (Rate(0, 0), Rate(0, 1), Rate(1, 0)));
            fighter.transform.position = new Vector3(15, 0, 5);
            Frames(4);
            // Moving to (15,0,5) hands the 0.5 to cell (1,0) and resets (0,0).
            Assert.Equal((0f, 0f, 0.5f), (Rate(0, 0), Rate(0, 1), Rate(1, 0)));
            fighter.transform.position = new Vector3(15, 0, 15);
            Frames(4);
            Assert.Equal((0f, 0.5f), (Rate(1, 0), Rate(1, 1)));
            fighter.transform.position = new Vector3(35, 0, 5);
            Frames(4);
            // x 35 lies past the three columns; cell (1,1) keeps the 0.5 and (0,1) stays at 0.
            Assert.Equal((0f, 0.5f), (Rate(0, 1), Rate(1, 1)));
            Frames(10);
            // When the attack ends, the state returns to None and the cell's rate drops back to 0.
            Assert.Equal((MeleeAttackAbility.AbilityState.None, 0f), (melee.state, Rate(1, 1)));
        }
    }
}
