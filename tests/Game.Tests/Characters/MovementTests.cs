/*
 * Covers path-following and the water-jump cycle. AddPathMove equips a character with an AIPath, a
 * PathMoveAbility and the DynamicGridObstacle that the ability deactivates. The tests step frames
 * and check position, speed and target as targets change, move or are destroyed. They also drive
 * MoveOnWaterAbility through JumpToWater and JumpToGround while watching height, state, events and
 * the path target.
 */
using GameWorld.Characters;
using GameWorld.Islands;
using Pathfinding;
using UnityEngine;
using Xunit;
using State = GameWorld.Characters.MoveOnWaterAbility.MoveState;

namespace Game.Tests.Characters
{
    public class MovementTests : SceneTest
    {
        private static PathMoveAbility AddPathMove(Character character)
        {
            character.gameObject.AddComponent<AIPath>();
            var move = character.gameObject.AddComponent<PathMoveAbility>();
            move.deactivatedObstacle = Add<DynamicGridObstacle>(character);
            return move;
        }

        [Fact]
        public void PathMoveWalksToItsTargetAtMaxSpeedWhileActive()
        {
            var character = AddCharacter(Add<CharactersGroup>(), Vector3.zero);
            var move = AddPathMove(character);
            move.MaxSpeed = 2f;
            Frames(1);
            move.SetTarget(new Vector3(0, 0, 10));
            Frames(5);
            // After five frames heading for z 10, the character is expected between z 0.8 and 1
            // and already moving at the full MaxSpeed of 2.
            Assert.InRange(character.transform.position.z, 0.8f, 1f);
            Assert.Equal(2f, move.CurrentSpeed, 3);

            var target = new GameObject().transform;
            target.position = new Vector3(0, 0, 1.5f);
            // The transform is moved after SetTarget, so passing x 0.9 shows that a transform
            // target is followed as it moves toward x 3.
            move.SetTarget(target);
            target.position = new Vector3(3, 0, 1.5f);
            Frames(5);
            Assert.True(character.transform.position.x > 0.9f);
            Object.Destroy(target.gameObject);
            Frames(1);
            // Once the target transform is destroyed, TargetPosition is (0,0,1.5), where the
            // transform stood when SetTarget was called, not its last position.
            Assert.Equal(new Vector3(0, 0, 1.5f), move.TargetPosition);

            move.IsActive = false;
            var stopped = character.transform.position;
            Frames(3);
            // Deactivating the ability leaves the character where it stopped, with speed 0.
            Assert.Equal((stopped, 0f), (character.transform.position, move.CurrentSpeed));
        }

        [Fact]
        public void JumpsToWaterAndBackToTheNearestPart()
        {
            // Creates an island part at the given z with its own CharactersGroup stored in its
            // group member.
            IslandPart Part(float z)
            {
                var islandPart = Add<IslandPart>();
                islandPart.transform.position = new Vector3(0, 0, z);
                Set(islandPart, "group", islandPart.gameObject.AddComponent<CharactersGroup>());
                return islandPart;
            }
            // The part at z -20 is 20 m from the origin, farther than the part at z 5, so it
            // should not be picked as the return target.
            Part(-20f);
            var part = Part(5f);
            int idles = 0, grounded = 0;
            part.idle = () => idles++;
            var character = AddCharacter(part.Group, Vector3.zero);
            Add<Animator>(character);
            Add<ParticleSystem>(Add<ParticleAbility>(character), "SplashEffect");
            var move = AddPathMove(character);
            // The water ability and SetOnIslandAbility both start inactive, with waterY at -1, so
            // the first frame runs before any jump state is set.
            var water = character.gameObject.AddComponent<MoveOnWaterAbility>();
            (water.waterY, water.IsActive) = (-1f, false);
            Add<SetOnIslandAbility>(character).IsActive = false;
            water.Grounded += w => grounded++;
            Frames(1);

            (water.State, water.IsActive) = (State.JumpToWater, true);
            Frames(2);
            // Jumping in lands the character at waterY -1 and marks it in water. The ability is
            // left inactive until the next state is set.
            Assert.Equal((-1f, State.InWater, true, false), (character.transform.position.y, water.State, water.IsInWater, water.IsActive));
            Assert.True(character.GetComponentInChildren<ParticleSystem>().isPlaying);
            // The path target becomes the nearer part at z 5 (5 m away, versus 20 m).
            Assert.Equal(part.transform.position, move.TargetPosition);

            (water.State, water.IsActive) = (State.JumpToGround, true);
            Frames(3);
            // Jumping back returns y to 0, calls the part's idle callback once and raises Grounded
            // once.
            Assert.Equal((0f, State.Grounded, 1, 1), (character.transform.position.y, water.State, idles, grounded));
        }
    }
}
