using System.Collections.Generic;
using GameWorld.Characters;
using GameWorld.NPCs;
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
            Assert.Equal((first, true, npc), (melee.NavigationTarget, melee.HasNavigationTarget, archer.NavigationTarget));

            first.GetComponent<HealthAbility>().Kill(null, default);
            Assert.Equal((null, false), (melee.NavigationTarget, melee.HasNavigationTarget));
            Frames(2);
            Assert.Equal((second, npc), (melee.NavigationTarget, archer.NavigationTarget));
        }

        [Fact]
        public void AttackingMeleeUnitsRaiseTheEmissionOfTheirCell()
        {
            var crowd = Add<CrowdParticlesSystem>();
            crowd.characterSystem = Add<CharacterSystem>();
            crowd.particlePrefab = EngineLoop.Prefab("Crowd").AddComponent<ParticleSystem>();
            crowd.cellSize = 10;
            crowd.cellOverpack = 2;
            crowd.gridEndX = crowd.gridEndZ = 20;
            var group = Add<CharactersGroup>();
            var fighter = AddCharacter(group, new Vector3(5, 0, 5));
            Add<MeleeAttackAbility>(fighter).state = MeleeAttackAbility.AbilityState.PreAttack;
            Add<MeleeAttackAbility>(AddCharacter(group, new Vector3(5, 0, 15)));
            float Rate(int x, int z) => crowd.particles[x * 3 + z].emission.rateOverTime.constant;
            Frames(4);
            Assert.Equal((0.5f, 0f, 0f), (Rate(0, 0), Rate(0, 1), Rate(1, 0)));
            fighter.transform.position = new Vector3(15, 0, 5);
            Frames(4);
            Assert.Equal((0f, 0f, 0.5f), (Rate(0, 0), Rate(0, 1), Rate(1, 0)));
        }
    }
}
