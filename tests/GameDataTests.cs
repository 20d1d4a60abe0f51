/*
 * Checks GameData's ranking and best score, and that both are saved to PlayerPrefs. Boot builds
 * the SoundManager, with the BGM and SE managers as its children, before GameData, then ticks
 * once.
 */
using UnityEngine;
using Xunit;
using zalreren;

namespace Tests
{
    public class GameDataTests
    {
        // GameData as the game scene holds it, beside the sound managers it hands the volumes to.
        static GameData Boot()
        {
            var sound = new GameObject("SoundManager");
            sound.AddComponent<SoundManager>();
            new GameObject("BGMManager").AddComponent<BGMManager>().transform.parent = sound.transform;
            new GameObject("SEManager").AddComponent<SEManager>().transform.parent = sound.transform;
            var data = new GameObject("GameData").AddComponent<GameData>();
            // The tick lets the new components start, so rankingNames is filled before it is read;
            // the second GameData below is never ticked and calls initScores itself.
            Engine.Tick(1 / 60f);
            return data;
        }

        [Fact]
        public void SetRankSortsKeepsTenAndSavesForTheNextRun()
        {
            Fresh.World();
            var data = Boot();
            Assert.Equal("Zakera_1", data.rankingNames[0]);
            data.SaveName("Ali");
            // From ten default zeros, the scores 30, 50 and 40 sort to 50, 40, 30, 0 and the list
            // stays at ten. The top entry takes the saved name, and the default names shift down
            // three places.
            data.setRank(30);
            data.setRank(50);
            data.setRank(40);
            Assert.Equal(10, data.scores.Count);
            Assert.Equal(new object[] { 50, 40, 30, 0 }, data.scores.GetRange(0, 4).ToArray());
            Assert.Equal("Ali", data.rankingNames[0]);
            Assert.Equal("Zakera_1", data.rankingNames[3]);

            var next = new GameObject("GameData2").AddComponent<GameData>();
            next.initScores();
            // A new GameData reads back the same scores and names that setRank saved.
            Assert.Equal(data.scores.ToArray(), next.scores.ToArray());
            Assert.Equal(data.rankingNames, next.rankingNames);
        }

        [Fact]
        public void BestScoreOnlyRises()
        {
            Fresh.World();
            var data = Boot();
            data.setBestScore(200, 3);
            // The lower 100 replaces neither the score nor the treasure 3 saved with the 200.
            data.setBestScore(100, 9);
            Assert.Equal(200, data.getMyBestScore());
            Assert.Equal(3, data.getMyBestTreasure());
            Assert.Equal(200, PlayerPrefs.GetInt("zalreren_best_score"));
        }
    }
}
