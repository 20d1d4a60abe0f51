/*
 * Checks the rules behind level choice, answer generation, flick reading and gimmick choice on the
 * game scene's own managers. Random draws are repeated hundreds of times so each rule is seen
 * across many outcomes. Private methods and fields are reached through reflection. Each test sets
 * room counts and intervals on the managers directly and reads back the results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using zalreren;

namespace Tests
{
    // The rules the jobs rest on, on the game scene's own objects.
    public class RuleTests : Played
    {
        // The game scene at the title: every manager started.
        static void Scene(params eGimmick[] kinds) { Play.Start(kinds); Play.Do("wait 4"); }

        /// <summary>
        /// Sets the play mode on SystemManager first, so the mode is already in place when the
        /// Answer component is added.
        /// </summary>
        static T Answer<T>(PLAY_MODE mode) where T : Answer
        {
            Play.Find<SystemManager>().setNowPlayMode(mode);
            return new GameObject("Answer").AddComponent<T>();
        }

        [Fact]
        public void EndlessLevelFollowsRoomsPassedAndChallengeStartsAtLevelMinCappedAtLevelMax()
        {
            Scene();
            var a = Answer<AnswerLever>(PLAY_MODE.ENDLESS);
            // Lever counts per level, Level0 to Level4; the answer's length must match the entry
            // for the level chosen.
            a.adjustLeverNum = new[] { 1, 2, 2, 3, 3 };
            var stage = Play.Find<StageManager>();
            for (int rooms = 0; rooms < 12; rooms++)
            {
                stage.totalRoomCount = rooms;
                a.SetLevel(eLevel.Level0, eLevel.Level4);
                // Endless mode climbs one level every three rooms: 7 rooms passed gives 7/3 = 2,
                // which is Level2 with adjustLeverNum[2] = 2 levers.
                Assert.Equal((eLevel)(rooms / 3), a.level);
                Assert.Equal(a.adjustLeverNum[rooms / 3], a.answer.answerDir.Length);
            }
            var top = new HashSet<eLevel>();
            stage.totalRoomCount = 40;                                    // past the top: one of the two levels below it
            for (int i = 0; i < 100; i++) { a.SetLevel(eLevel.Level0, eLevel.Level4); top.Add(a.level); }
            // At 40 rooms, 40/3 is far past Level4, and over 100 draws the level must land only on
            // Level2 and Level3.
            Assert.Equal(new[] { eLevel.Level2, eLevel.Level3 }, top.OrderBy(l => l));

            a = Answer<AnswerLever>(PLAY_MODE.CHALLENGE);
            a.adjustLeverNum = new[] { 1, 2, 2, 3, 3 };
            var ch = Play.Find<ChallengeManager>();
            ch.levelInterval = 2;
            // Rooms passed and expected level, with interval 2 starting from Level1: 0 and 1 give
            // Level1, 2 gives 1 + 1 = Level2, 5 gives 1 + 2 = Level3, and 9 would give 1 + 4 but
            // stops at the Level3 cap.
            foreach (var c in new[] { (0, eLevel.Level1), (1, eLevel.Level1), (2, eLevel.Level2), (5, eLevel.Level3), (9, eLevel.Level3) })
            {
                ch.totalRoomCount = c.Item1;
                a.SetLevel(eLevel.Level1, eLevel.Level3);
                Assert.Equal(c.Item2, a.level);
                Assert.Equal(2, a.levelInterval);                           // the stage's interval, not the default 3
            }
        }

        /// <summary>
        /// On the 3-by-2 grid, cards are neighbours one row apart (difference 3) or side by side in
        /// one row; 2 and 3 differ by 1 but lie in different rows, so they are not.
        /// </summary>
        static bool Neighbours(int a, int b) { return Math.Abs(a - b) == 3 || (Math.Abs(a - b) == 1 && a / 3 == b / 3); }   // cards 0 1 2 / 3 4 5

        [Fact]
        public void CardNearAnswersAreAChainOfNeighboursAndFarPairsAreNot()
        {
            Scene();
            var a = Answer<AnswerCard>(PLAY_MODE.CHALLENGE);
            Play.Find<ChallengeManager>().levelInterval = 1;               // as a started stage sets it
            a.adjustAnswerNum = new[] { 2, 3, 2, 1, 1 };
            a.adjustAnswerPos = new[] { AnswerCard.eAnswerPos.Near, AnswerCard.eAnswerPos.Near, AnswerCard.eAnswerPos.Far, AnswerCard.eAnswerPos.Random, AnswerCard.eAnswerPos.Random };
            // The 300 draws cycle through Level0, Level1 and Level2, whose positions are set to
            // Near, Near and Far.
            for (int i = 0; i < 300; i++)
            {
                var level = (eLevel)(i % 3);
                a.SetLevel(level, level);
                int[] id = a.answer.answerID;
                Assert.Equal(a.adjustAnswerNum[(int)level], id.Length);
                Assert.Equal(id.Length, id.Distinct().Count());
                Assert.All(id, n => Assert.InRange(n, 0, 5));
                // On Near levels each card must touch the one before it; on the Far level no two
                // consecutive cards may touch.
                for (int k = 1; k < id.Length; k++)
                    Assert.Equal(level != eLevel.Level2, Neighbours(id[k - 1], id[k]));
                // the cards the player must find carry the target symbol, and only they do
                Assert.Equal(id.OrderBy(n => n), Enumerable.Range(0, 6).Where(n => a.answer.cardKindOrder[n] == a.answer.cardKind));
            }
        }

        [Fact]
        public void RouteStaysOnTheGridStepsToNeighboursAndNeverCrossesItself()
        {
            Play.Endless(eGimmick.Route);
            var route = Room.Answer<GimmickRoute>();
            var stage = Room.Stage;
            // CreateAnswer is private, so it is called through reflection on the live route
            // gimmick.
            MethodInfo create = typeof(GimmickRoute).GetMethod("CreateAnswer", BindingFlags.Instance | BindingFlags.NonPublic);
            for (int i = 0; i < 300; i++)
            {
                stage.totalRoomCount = i % 15;                              // every level
                create.Invoke(route, null);
                route.InitPlay();
                int w = route.m_GridSize[0], cells = w * route.m_GridSize[1];
                // SnakePos holds the path followed by -1 in every unused slot; the path is read up
                // to the first -1.
                int[] path = route.SnakePos.TakeWhile(p => p >= 0).ToArray();
                Assert.True(route.SnakePos.Skip(path.Length).All(p => p == -1));
                Assert.True(path.Length >= 2);
                Assert.Equal(route.m_StartPos, path[0]);
                Assert.All(path, p => Assert.InRange(p, 0, cells - 1));
                Assert.Equal(path.Length, path.Distinct().Count());
                // Each step must move one row (±w) or one cell within a row; on a 4-wide grid, 3
                // to 4 differs by 1 but changes row, so it fails.
                for (int k = 1; k < path.Length; k++)
                    Assert.True(Math.Abs(path[k] - path[k - 1]) == w || (Math.Abs(path[k] - path[k - 1]) == 1 && path[k] / w == path[k - 1] / w),
                        string.Join(",", path) + " on " + w + " wide");
            }
        }

        static eDirection Flick(float dx, float dy)
        {
            // Presses on the title logo, moves by the offset and releases, then reads the
            // direction InputManager recorded.
            Play.Do("press TitleLogo", "move " + dx + " " + dy, "release");
            return Play.Find<InputManager>().GetFlickDir();
        }

        [Fact]
        public void FlickDirectionIsTheNearestAxisWithinFortyFiveDegreesAndAShortMoveIsNone()
        {
            Scene();
            Assert.Equal(eDirection.None, Play.Find<InputManager>().GetFlickDir());
            Assert.Equal(eDirection.Right, Flick(100, 0));
            Assert.Equal(eDirection.Left, Flick(-100, 0));
            Assert.Equal(eDirection.Up, Flick(0, 100));
            Assert.Equal(eDirection.Down, Flick(0, -100));
            // atan(58/100) is about 30°, inside 45° of the horizontal axis, so the flick counts as
            // Right.
            Assert.Equal(eDirection.Right, Flick(100, 58));                  // 30 degrees above right
            Assert.Equal(eDirection.Up, Flick(-58, 100));                    // 30 degrees left of up
            Assert.Equal(eDirection.None, Flick(30, 0));                     // under flickDistance: a touch, no flick
        }

        [Theory]
        [InlineData(new eGimmick[0])]
        [InlineData(new[] { eGimmick.Color, eGimmick.Lever })]
        [InlineData(new[] { eGimmick.Card, eGimmick.Slot, eGimmick.Angle })]
        [InlineData(new[] { eGimmick.Slot })]
        public void GimmickChoiceUsesEachKindAtMostMaxSelectNumTimesARoundAndNeverTwiceInARowUnlessForced(eGimmick[] kinds)
        {
            Scene(kinds);
            var stage = Play.Find<StageManager>();
            // An empty row allows every gimmick kind.
            var kindsAllowed = kinds.Length == 0 ? Enum.GetValues(typeof(eGimmick)).Cast<eGimmick>().ToArray() : kinds;
            var flags = BindingFlags.Instance | BindingFlags.NonPublic;
            MethodInfo pick = typeof(StageManager).GetMethod("SetRandomGimmick", flags);
            FieldInfo kind = typeof(StageManager).GetField("gimmickKind", flags);
            var count = kindsAllowed.ToDictionary(k => k, k => 0);
            eGimmick? last = null;
            for (int i = 0; i < 600; i++)
            {
                // Once every kind has been used maxSelectNum times, the counts reset for the next
                // round.
                if (count.Values.All(c => c == stage.maxSelectNum)) foreach (var k in kindsAllowed) count[k] = 0;   // a new round
                pick.Invoke(stage, null);
                var got = (eGimmick)kind.GetValue(stage);
                Assert.Contains(got, kindsAllowed);
                // With one kind allowed a repeat is forced, so only the membership check applies.
                if (kindsAllowed.Length == 1) continue;
                if (got == last)                                             // only when every other kind is used up
                    Assert.True(kindsAllowed.Where(k => k != got).All(k => count[k] == stage.maxSelectNum), "repeat of " + got + " at " + i);
                Assert.True(++count[got] <= stage.maxSelectNum);
                last = got;
            }
        }
    }
}
