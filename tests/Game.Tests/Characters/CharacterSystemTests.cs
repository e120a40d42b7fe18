/*
 * Checks CharacterSystem's per-slot snapshot arrays and the radius filter job. Characters are
 * added to groups and the scene is stepped. Each snapshot (existence, position, group index,
 * squad, rotation) is then read at the character's slot index, including after a slot is freed and
 * taken by a newcomer.
 */
using System;
using System.Collections.Generic;
using GameWorld.Characters;
using GameWorld.Jobs;
using Unity.Collections;
using Unity.Jobs;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests.Characters
{
    public class CharacterSystemTests : SceneTest
    {
        [Fact]
        public void SlotsAreGivenFreedAndReusedAndTheSnapshotsHoldEverySlot()
        {
            var system = Add<CharacterSystem>();
            var red = Add<CharactersGroup>();
            var blue = Add<CharactersGroup>();
            var a = AddCharacter(red, new Vector3(1, 0, 0));
            var b = AddCharacter(blue, new Vector3(0, 0, 2));
            b.SquadID = 3;
            Frames(2);
            // a was added first, so it holds slot 0 and b holds slot 1; every snapshot array below
            // is read in that slot order.
            Assert.Equal((0, 1), (a.Index, b.Index));
            Assert.Equal(new[] { true, true }, system.ExistingCharacters.ToArray());
            Assert.Equal(new[] { a.transform.position, b.transform.position }, system.Positions.ToArray());
            Assert.Equal(new[] { red.Index, blue.Index }, system.Groups.ToArray());
            // a's squad was never set, so its entry is 0; b's entry is the 3 assigned above.
            Assert.Equal(new[] { 0, 3 }, system.Squads.ToArray());
            Assert.Equal(2, system.Rotations.Length);

            Object.Destroy(a.gameObject);
            Frames(2);
            Assert.Equal(new[] { false, true }, system.ExistingCharacters.ToArray());
            // Red has lost its only character, so its entry in allGroups is expected to be
            // cleared.
            Assert.Null(system.allGroups[red.Index]);
            AddCharacter(blue, Vector3.zero);
            Frames(2);
            // The new blue character reuses the freed slot 0, so both slots now report blue.
            Assert.Equal(new[] { blue.Index, blue.Index }, system.Groups.ToArray());

            // This frame's snapshots are freed at the next frame's late update.
            var snapshots = Get<List<IDisposable>>(system, "disposeOnNextFrame").ToArray();
            // The list is copied first so that these same snapshot objects are checked after the
            // next frame. IsCreated is reached through dynamic because the list holds them as
            // IDisposable.
            Assert.All(snapshots, s => Assert.True(((dynamic)s).IsCreated));
            Frames(1);
            Assert.All(snapshots, s => Assert.False(((dynamic)s).IsCreated));
        }

        [Fact]
        public void FilterListsTheGroupsCharactersStrictlyInsideTheRadius()
        {
            Add<CharacterSystem>();
            var red = Add<CharactersGroup>();
            AddCharacter(red, new Vector3(1, 0, 0));
            AddCharacter(Add<CharactersGroup>(), new Vector3(0, 0, 1));
            AddCharacter(red, new Vector3(2, 0, 0));
            Object.Destroy(AddCharacter(red, new Vector3(0, 0, -1)).gameObject);
            AddCharacter(red, new Vector3(0, 1, 1));
            Frames(2);
            var job = new FilterCharactersByRadiusJob(red, Vector3.zero, 2f) { affectedCharacters = new NativeList<int>(Allocator.TempJob) };
            job.Schedule().Complete();
            // Expected slots: 0 is red at distance 1 and 1 belongs to another group. 2 sits
            // exactly on radius 2 and is left out, 3 was destroyed, and 4 at (0,1,1) is about 1.41
            // away.
            Assert.Equal(new[] { 0, 4 }, job.affectedCharacters.AsArray().ToArray());
        }
    }
}
