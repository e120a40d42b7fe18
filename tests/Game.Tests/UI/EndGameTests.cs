using Gameplay;
using Gameplay.Meta;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests.UI
{
    public class EndGameTests : SceneTest
    {
        [Fact]
        public void EndGameFadesTheUpgradesForAboutASecondThenLoadsTheGameSceneOnce()
        {
            var endGame = Add<EndGameAbility>(Add<MetaGameplay>());
            var upgrades = endGame.upgradesCanvas = Add<CanvasGroup>(endGame);
            int loads = 0;
            SceneManager.sceneLoaded += (scene, mode) => loads++;
            Frames(1);

            endGame.EndGame();
            endGame.EndGame();
            Frames(5);
            Assert.True(upgrades.alpha < 1);
            Assert.Equal(0, loads);
            Frames(8);
            Assert.Equal((1, "Game"), (loads, SceneManager.GetActiveScene().name));
            endGame.NextLevel();
            Frames(2);
            Assert.Equal(1, loads);
        }

        [Fact]
        public void SceneLoaderLoadsTheGameSceneAfterASecond()
        {
            Add<SceneLoader>();
            Frames(9);
            Assert.Equal("", SceneManager.GetActiveScene().name);
            Frames(4);
            Assert.Equal("Game", SceneManager.GetActiveScene().name);
        }
    }
}
