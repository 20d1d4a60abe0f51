using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using zalreren;

namespace Tests
{
    // Challenge mode as the player plays it from the title: stage select, a stage's rooms, its clear and Next.
    static class ChallengePlay
    {
        public static ChallengeManager Cm { get { return Play.Find<ChallengeManager>(); } }

        /// <summary>
        /// A fresh run with `cleared` stages saved, at the stage select. The stage table (scene data) is made
        /// plain so a stage is short and known: one room each, level 0, stage 2 of Levers, the others of fires.
        /// </summary>
        public static string Start(int cleared = 0)
        {
            Play.Start();
            // Zero leaves the key unset, as on a fresh run. Any other count is saved before the
            // title settles, so it is in place by the time the stage select is opened below.
            if (cleared > 0) PlayerPrefs.SetInt("zalreren_challenge_clear", cleared);
            Play.Do("wait 5");
            // The table is replaced after the title has loaded and before Title_Challenge is
            // tapped. Index 1 is stage 2, so stage 2 is the only Lever stage and every other stage
            // uses fires.
            var table = Play.Find<sub_ChallengeLevelAdjuster>().stageLevel;
            for (int i = 0; i < table.Length; i++)
                table[i] = new sub_StageLevel { levelMin = eLevel.Level0, levelMax = eLevel.Level0, stageLength = 1,
                    gimmickKind = new[] { i == 1 ? eGimmick.Lever : eGimmick.Color } };
            return Play.Do("tap Title_Challenge", "wait 1.5");
        }

        /// <summary>Taps the stage and waits out its start banner.</summary>
        public static string Choose(int stage) { return Play.Do("tap Stage" + stage.ToString("00"), "wait 1"); }

        /// <summary>
        /// Reads the screen field from a fresh status line, not from the output of an earlier step.
        /// </summary>
        static bool Screen(string s) { return Play.Field(Host.Status(), "screen") == s; }

        /// <summary>The fires glowing now (the demo), as names to tap.</summary>
        static List<string> Glowing()
        {
            Transform colors = Play.Go("GimmickObject/Colors").transform;
            var l = new List<string>();
            // Child 1 of each fire is its glow sprite. Any alpha above zero counts as lit.
            for (int i = 0; i < colors.childCount; i++)
                if (colors.GetChild(i).GetChild(1).GetComponent<SpriteRenderer>().color.a > 0) l.Add("Colors/" + colors.GetChild(i).name);
            return l;
        }

        /// <summary>
        /// Plays fire rooms: taps what each demo showed, and from memory when a room is passed again,
        /// until the stage clear shows (true) or the result does (false).
        /// </summary>
        public static bool Clear(float max = 40)
        {
            // Keyed by room number, so a room met again replays the taps recorded the first time
            // instead of reading the fires again.
            var memory = new Dictionary<int, List<string>>();
            // Makes the taps happen once per Play phase. It is cleared whenever the room or the
            // manager leaves Play, so the next room, or the same room passed again, gets answered.
            bool answered = false;
            // t counts 0.1 s steps, so the default 40 allows at most 400 passes. Answering adds
            // extra waits that t does not count.
            for (float t = 0; t < max; t += 0.1f)
            {
                var cm = Cm;
                if (cm.state == eChallengeState.StageClear) return true;
                if (Screen("RESULT")) return false;
                // nowRoom counts from 1, so room 1 is gimmickArrayList[0]. The count check gives
                // null until that room's gimmick has been added, and nowRoom 0 always gives null.
                var g = cm.nowRoom > 0 && cm.gimmickArrayList.Count >= cm.nowRoom ? ((GameObject)cm.gimmickArrayList[cm.nowRoom - 1]).GetComponent<Gimmick>() : null;
                if (g != null && g.state == eGimmickState.Play && cm.state == eChallengeState.Play)
                {
                    if (!answered)
                    {
                        Host.Run("wait 0.1");
                        if (!memory.ContainsKey(cm.nowRoom)) memory[cm.nowRoom] = Glowing();
                        Play.Do(memory[cm.nowRoom].Select(n => "tap " + n).ToArray());
                        answered = true;
                    }
                }
                else answered = false;
                Host.Run("wait 0.1");
            }
            return false;
        }

        /// <summary>Clears the stage, taps past the clear and waits for the result window.</summary>
        public static string ClearToResult()
        {
            Assert.True(Clear());
            // Tapping the player dismisses the stage clear, and the following 2 s let the result
            // window open.
            return Play.Do("wait 0.5", "tap Player", "wait 2");
        }

        /// <summary>
        /// A missing object counts as off. An object that is present must have a Collider.
        /// </summary>
        public static bool On(string path) { var go = Play.Go(path); return go != null && go.GetComponent<Collider>().enabled; }
    }

    public class ChallengeTests
    {
        static float Alpha(string stage) { return Play.Go(stage + "/Label_Stage").GetComponent<SpriteRenderer>().color.a; }

        // Clear stage 1, see its clear performance and stage 2 unlock; the performance plays once.
        [Fact]
        public void ClearingStageOneUnlocksStageTwoAfterItsClearPerformanceShownOnce()
        {
            ChallengePlay.Start();
            // An alpha of 0.1 is how a locked stage looks, and 1 is how a playable one looks.
            Assert.Equal(0.1f, Alpha("Stage02"), 2);
            Assert.Equal("STAGE_SELECT", Play.Field(ChallengePlay.Choose(2), "screen"));   // dim: not selectable

            string start = ChallengePlay.Choose(1);
            Assert.Equal("GAME", Play.Field(start, "screen"));
            Assert.Contains("ui_telop_gamestart_arab_my_a_01", Play.Se(start));
            Assert.Equal("1", Host.Shown(Play.Go("StartStage_GUI/StageNumber").GetComponent<GUINumber>()));
            Assert.Equal("1", Host.Shown(Play.Go("StartStage_GUI/Treasure/Count").GetComponent<GUINumber>()));

            Assert.True(ChallengePlay.Clear());
            string clear = Play.Do("wait 0.5");
            Assert.True(Play.Go("Clear_GUI/StageClear").GetComponent<SpriteRenderer>().color.a > 0);
            string score = Play.Field(clear, "score");
            Assert.NotEqual("0", score);
            Assert.Equal("RESULT", Play.Field(Play.Do("tap Player", "wait 2"), "screen"));
            Assert.Equal(score, Host.Shown(Play.Go("Result_GUI/Window/Score").GetComponent<GUINumber>()));
            Assert.Equal(1, PlayerPrefs.GetInt("zalreren_challenge_clear_perform", 0));   // the clear to perform

            string select = Play.Do("tap Result_GUI/Window/StageSelect", "wait 1", "wait 1.5");
            Assert.Equal("STAGE_SELECT", Play.Field(select, "screen"));
            Assert.Contains("fx_good_clear_my_a_01", Play.Se(select));
            Assert.Contains("fx_good_unlock_my_a_01", Play.Se(select));
            Assert.Equal(1f, Alpha("Stage02"), 2);
            Assert.Equal(score, Host.Shown(Play.Go("Stage01/BestScore").GetComponent<GUINumber>()));
            Assert.Equal(1, PlayerPrefs.GetInt("zalreren_challenge_clear", 0));
            Assert.Equal(0, PlayerPrefs.GetInt("zalreren_challenge_clear_perform", -1));

            string again = Play.Do("tap StageSelect_GUI/Window/Back", "wait 1", "tap Title_Challenge", "wait 2");
            Assert.DoesNotContain("fx_good_clear_my_a_01", Play.Se(again));              // shown once
            Assert.Equal("GAME", Play.Field(ChallengePlay.Choose(2), "screen"));           // unlocked
        }

        // Stage 1 and the one after the saved cleared count are playable; the rest are dim.
        [Theory]
        [InlineData(0)]
        [InlineData(4)]
        [InlineData(18)]
        public void PlayableStagesFollowTheSavedClearedCount(int cleared)
        {
            ChallengePlay.Start(cleared);
            var stages = Play.Go("StageSelect_GUI/Window/Stages").transform;
            for (int i = 0; i < 18; i++)
            {
                var s = stages.GetChild(i).GetComponent<GUIStageSelect>();
                // i counts from 0, so this means i <= cleared. For example, cleared 4 makes stages
                // 1 to 5 playable, and cleared 18 makes all 18 playable.
                bool playable = i == 0 || i + 1 <= cleared + 1;
                Assert.True(playable == s.isCanPlay, "stage " + (i + 1));
                Assert.Equal(playable ? 1f : 0.1f, Alpha(stages.GetChild(i).name), 2);
            }
        }

        // Challenge result: a cleared stage's Next plays the following stage with only its kinds; after the last, Next is dim.
        [Theory]
        [InlineData(1)]
        [InlineData(18)]
        public void NextPlaysTheFollowingStageWithOnlyItsKindsAndIsDimAfterTheLast(int stage)
        {
            // Saving stage - 1 clears makes the chosen stage exactly the first unlocked one beyond
            // those.
            ChallengePlay.Start(stage - 1);
            ChallengePlay.Choose(stage);
            ChallengePlay.ClearToResult();
            Assert.False(Play.Go("Result_GUI/Window/LastAnswer") != null);
            Assert.Equal(stage < 18, ChallengePlay.On("Result_GUI/Window/Next"));
            if (stage == 18) return;

            string next = Play.Do("tap Result_GUI/Window/Next", "wait 2");
            Assert.Equal("GAME", Play.Field(next, "screen"));
            Assert.Equal("0", Play.Field(next, "score"));
            Assert.Equal("2", Host.Shown(Play.Go("StartStage_GUI/StageNumber").GetComponent<GUINumber>()));
            // Stage 2 is the Lever stage in the table Start builds, so Next must carry over no
            // fire kind.
            Assert.Equal(new[] { eGimmick.Lever }, ChallengePlay.Cm.availableGimmicks.ToArray());
            Play.Do("wait 2");
            Assert.NotNull(Play.Go("Room1/PanelObjects/Panel_Lever"));
            Assert.Null(Play.Go("Room1/PanelObjects/Panel_Color"));
        }

        // Challenge result: a lost stage offers the last answer (shown again, a tap returns) and no Next; then stage select.
        [Fact]
        public void ALostStageShowsTheLastAnswerAgainAndGoesBackToStageSelect()
        {
            ChallengePlay.Start();
            ChallengePlay.Choose(1);
            // Nothing is tapped here, so the stage is lost and the result opens within 20 s.
            string lost = Room.Until(() => Play.Field(Host.Status(), "screen") == "RESULT", 20) + Play.Do("wait 1");
            Assert.Contains("j_miss_arabian", Play.Se(lost));
            Assert.False(ChallengePlay.On("Result_GUI/Window/Next"));
            Assert.Null(Play.Go("Result_GUI/Window/RankingBtn"));
            // Read before LastAnswer is tapped. It is the index of the fire child that should
            // light up again.
            var answer = ((GameObject)ChallengePlay.Cm.gimmickArrayList[0]).GetComponent<GimmickColor>().answerID[0];

            Play.Do("tap Result_GUI/Window/LastAnswer", "wait 1");
            Assert.True(Play.Go("GimmickObject/Colors").transform.GetChild(answer).GetChild(1).GetComponent<SpriteRenderer>().color.a > 0);
            // The window moves up out of the way while the answer shows. It returns to y 0 after
            // the tap.
            Assert.True(Play.Go("Result_GUI/Window").transform.position.y > 3);           // the window made way
            Assert.Contains("ui_touch_cancel_e_my_a_01", Play.Se(Play.Do("tap Player", "wait 1")));
            Assert.Equal(0f, Play.Go("Result_GUI/Window").transform.position.y, 2);

            Assert.Equal("STAGE_SELECT", Play.Field(Play.Do("tap Result_GUI/Window/StageSelect", "wait 2"), "screen"));
        }
    }
}
