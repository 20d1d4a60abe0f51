/*
 * Plays the game end to end through scripted steps. Play.Start or Play.Endless opens a run, and
 * Play.Do feeds it commands such as "wait 1.2", "tap Logo", "screen w h" or "app blur", returning
 * the status text those steps produced. Play.Field and Play.Num then read named fields such as
 * screen, bgm, score or fade out of that text. Room's helpers drive the gimmicks inside a game,
 * and their returned text is joined with Play.Do's so one assertion can cover several steps. Other
 * checks look straight at scene objects found by path or type, such as animator triggers, sprite
 * colours, the camera rect and the FPS label.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using zalreren;

namespace Tests
{
    // The start, the title menu, endless mode and its result, sound as the game uses it, fades, background,
    // camera and the small parts: played as the player does.
    public class PlayTests : Played
    {
        /// <summary>
        /// The BGM names the status reports on the stage and on the title; the music checks below
        /// compare against these.
        /// </summary>
        const string Stage = "m01_stage_arabian_intro_loop_sus", Title = "m00_title_arabian_intro_loop_sus";

        [Fact]
        public void LogosFadeIntoTheTitleCountingALaunchAndATapSkipsThem()
        {
            // Start hands back the saved prefs, which the second half passes to Host.Start so the
            // launch counter carries over into the next run.
            string prefs = Play.Start();
            var logo = Play.Go("Logo").GetComponent<SpriteRenderer>();
            Assert.Equal("logo_fennefen", logo.sprite.name);
            // The waits add up to 1.2 + 1 + 1.2 + 1 = 4.4 s from launch to the title, the time the
            // tapped run below must beat.
            Play.Do("wait 1.2");
            Assert.True(logo.color.a < 1f);                                  // fading out
            Play.Do("wait 1");
            Assert.Equal("logo_briverex", logo.sprite.name);
            Play.Do("wait 1.2");
            Assert.NotNull(Play.Find<submit.Rot>());                          // the submit Fade's spinner while loading
            string title = Play.Do("wait 1");
            Assert.Equal("TITLE", Play.Field(title, "screen"));
            Assert.Equal(Title, Play.Field(title, "bgm"));
            Assert.Null(Play.Find<submit.Fade>());                            // faded out over the title and gone
            Assert.Equal(1, PlayerPrefs.GetInt("submit_launch_key_count", 0));

            // Engine.Reset ends the running scene; the prefs string from the first run keeps the
            // launch count at 1, so the second run can raise it to 2.
            Engine.Reset();                                                    // the next run, same prefs, tapped at once
            Host.Start(prefs);
            string t = Play.Do("wait 0.3", "tap Logo", "wait 1.5");
            Assert.Equal("TITLE", Play.Field(t, "screen"));
            // The skip run waits 0.3 + 1.5 = 1.8 s in all, and the bound of 2.5 stays well below
            // the 4.4 s the unskipped logos took.
            Assert.True(Play.Num(t, "t") < 2.5f);
            Assert.Equal(2, PlayerPrefs.GetInt("submit_launch_key_count", 0));
        }

        /// <summary>
        /// Each row gives a title icon, the screen the status must report after it, and the path of
        /// that screen's back button, which is named Back on some windows and Button_Back on
        /// others.
        /// </summary>
        [Theory]
        [InlineData("Title_Challenge", "STAGE_SELECT", "StageSelect_GUI/Window/Back")]
        [InlineData("Icon_Ranking", "RANKING", "Ranking_GUI/Window/Back")]
        [InlineData("Icon_Option", "OPTION", "Option_GUI/Window/Button_Back")]
        [InlineData("sub_Icon_Credit", "CREDIT", "Credit_GUI/Window/Button_Back")]
        [InlineData("sub_Icon_Help", "HELP", "Help_GUI/Window/Button_Back")]
        public void EachTitleIconLeadsToItsScreenAndBack(string icon, string screen, string back)
        {
            Play.Start();
            // Five seconds covers the logos and the fade into the title, so the icons respond by
            // the time of the tap.
            Play.Do("wait 5");
            var anim = Play.Go(icon).GetComponent<Animator>();
            // The tap's own status text is kept because the touch sound is reported in the frame
            // of the tap, not after the 2 s wait.
            string tap = Play.Do("tap " + icon);
            Assert.Contains("Select", anim.Triggers);
            Assert.Contains("ui_touch_enter_my_f_01", Play.Se(tap));
            Assert.Equal(screen, Play.Field(Play.Do("wait 2"), "screen"));
            Assert.Equal("TITLE", Play.Field(Play.Do("tap " + back, "wait 2"), "screen"));
        }

        [Fact]
        public void EndlessRoomOneShowsItsDemoPaysATreasureThenIsReplayedFromMemoryBeforeRoomTwo()
        {
            // Endless mode with only the lever gimmick, so every room here is a lever room.
            string s = Play.Endless(eGimmick.Lever);
            Assert.Equal("1", Play.Field(s, "room"));
            Assert.Equal(Stage, Play.Field(s, "bgm"));
            Assert.True(Play.Go("Lever0/Demo") != null);                       // the demo shows the answer
            // The levers are pulled only once the gimmick has left its demo and reached the Play
            // state.
            Room.Until(() => Room.Gimmick.GetComponent<Gimmick>().state == eGimmickState.Play);
            // Joining the lever steps' text with the walk back keeps the sound, score and treasure
            // of the whole sequence in one string for the asserts below.
            string solved = Room.Levers() + Room.Until(() => Room.Stage.nowRoom == 0);
            Assert.Contains("fx_good_my_b_01", Play.Se(solved));
            Assert.True(Play.Num(solved, "score") > 0);
            Assert.Equal("1", Play.Field(solved, "treasure"));
            Assert.Equal("0", Play.Field(solved, "room"));                    // walked back to the camp

            // The score on arriving at room 1 again is the baseline that the second solve must
            // raise.
            float score = Play.Num(Room.Reach(1), "score");
            // A single entry in gimmickArrayList shows that no new room was made for the replay.
            Assert.Single(Room.Stage.gimmickArrayList);                // the same room 1 again,
            Assert.Null(Play.Go("Lever0/Demo"));                               // with no demo
            string again = Room.Levers() + Room.Reach(2);
            Assert.True(Play.Num(again, "score") > score);
            Assert.Equal("1", Play.Field(again, "treasure"));
            Assert.Equal(2, Room.Stage.gimmickArrayList.Count);                // the new room 2
        }

        [Fact]
        public void AWrongAnswerCostsTimeAndTimeUpEndsInTheResult()
        {
            Play.Endless(eGimmick.Lever);
            Room.Until(() => Room.Gimmick.GetComponent<Gimmick>().state == eGimmickState.Play);
            Room.Levers();
            // Room 1 was first solved with its demo shown; on this replay a miss is expected to
            // cost time.
            Room.Reach(1);                                                      // the replay: no demo, misses cost time
            float before = Play.Num(Host.Status(), "time");
            string miss = Room.Levers(right: false);
            Assert.Contains("fx_bad_my_f_01", Play.Se(miss));
            Assert.Contains("Miss", Play.Go("Room/Room1").GetComponent<Animator>().Triggers);
            Assert.True(before - Play.Num(miss, "time") > 0.3f);

            // With nothing more answered, the clock runs out within 15; the miss sound is looked
            // for anywhere in that stretch.
            string end = Room.Until(() => Play.Field(Host.Status(), "screen") == "RESULT", 15);
            Assert.Contains("j_miss_arabian", Play.Se(end));
            Assert.Equal("RESULT", Play.Field(Host.Status(), "screen"));
        }

        /// <summary>
        /// Reads what a GUINumber on the result window shows, as a string, so it compares directly
        /// with the status fields.
        /// </summary>
        static string Number(string path) { return Host.Shown(Play.Go(path).GetComponent<GUINumber>()); }

        [Fact]
        public void TheEndlessResultShowsScoreTreasuresAndBestsAndRetriesOrGoesToTheTitle()
        {
            Play.Endless(eGimmick.Lever);
            Room.Until(() => Room.Gimmick.GetComponent<Gimmick>().state == eGimmickState.Play);
            Room.Levers();
            // After one solve nothing more is answered, so the game ends on time with one
            // treasure; the extra 2 s lets the result window fill in its numbers.
            string s = Room.Until(() => Play.Field(Host.Status(), "screen") == "RESULT", 30) + Play.Do("wait 2");
            string score = Play.Field(s, "score");
            Assert.Equal(score, Number("Result_GUI/Window/Score"));
            Assert.Equal("1", Number("Result_GUI/Window/Treasure"));
            // On the first result the bests equal this game's own numbers.
            Assert.Equal(score, Number("Result_GUI/Window/BestScore"));
            Assert.Equal("1", Number("Result_GUI/Window/BestTreasure"));

            // Retry leads straight to a new GAME with score and treasure back at 0.
            string retry = Play.Do("tap Result_GUI/Window/Retry", "wait 4");
            Assert.Equal("GAME", Play.Field(retry, "screen"));
            Assert.Equal("0", Play.Field(retry, "score"));
            Assert.Equal("0", Play.Field(retry, "treasure"));
            Room.Until(() => Room.Gimmick.GetComponent<Gimmick>().state == eGimmickState.Play);
            Room.Levers();                                                     // as many treasures as the game before
            string again = Room.Until(() => Play.Field(Host.Status(), "screen") == "RESULT", 30) + Play.Do("wait 2");
            Assert.Equal(Play.Field(again, "score"), Number("Result_GUI/Window/Score"));
            Assert.Equal("1", Number("Result_GUI/Window/Treasure"));
            // The best score is the larger of the two games, so scores of 350 then 300 must show
            // 350.
            Assert.Equal(System.Math.Max(int.Parse(score), int.Parse(Play.Field(again, "score"))).ToString(), Number("Result_GUI/Window/BestScore"));
            string title = Play.Do("tap Result_GUI/Window/Title", "wait 3");
            Assert.Equal("TITLE", Play.Field(title, "screen"));
            Assert.Equal(Title, Play.Field(title, "bgm"));
        }

        [Fact]
        public void TitleAndStageMusicAndTheSoundsOfPlay()
        {
            // Color gimmick this time, so the tap below goes to one of the coloured targets.
            Play.Endless(eGimmick.Color);
            string s = Play.Do("wait 1");
            Assert.Equal(Stage, Play.Field(s, "bgm"));
            // answerID[0] is the first colour of the generated answer, and the object tapped is
            // Color followed by that index, so the tap is a right one.
            var a = Room.Answer<AnswerColor>().answer;
            Assert.Contains("fx_fire_my_a_01", Play.Se(Play.Do("tap Color" + a.answerID[0])));
            // Nothing further is tapped, so the game ends on time and the result's sound is looked
            // for in the frames up to it.
            string end = Room.Until(() => Play.Field(Host.Status(), "screen") == "RESULT", 30);
            Assert.Contains("ui_telop_result_bad_my_b_01", Play.Se(end));
            Assert.Equal("-", Play.Field(Host.Status(), "bgm"));               // the stage BGM faded out
        }

        [Fact]
        public void ScreenFadesOnLeavingTheResultAndLosingFocusPauses()
        {
            Play.Endless(eGimmick.Lever);
            Room.Until(() => Room.Gimmick.GetComponent<Gimmick>().state == eGimmickState.Play);
            // Losing focus mid-game puts up the PAUSE screen, and its sound appears in the text of
            // that same step.
            string blur = Play.Do("app blur");
            Assert.Equal("PAUSE", Play.Field(blur, "screen"));
            Assert.Contains("fx_smoke_my_a_01", Play.Se(blur));

            // A second endless run, left alone until the time runs out, to reach the result.
            Play.Endless(eGimmick.Lever);
            Room.Until(() => Play.Field(Host.Status(), "screen") == "RESULT", 30);
            Play.Do("wait 2");
            var fade = Play.Find<zalreren.FadeManager>();
            // A null fade field is the status for no fade on screen; it is checked before the tap
            // and again after the transition.
            Assert.Null(Play.Field(Host.Status(), "fade"));
            // The tap's text and the frames up to TITLE are joined with a newline so that every
            // frame stays on its own line for the split below.
            string s = Play.Do("tap Result_GUI/Window/Title") + "\n" + Room.Until(() => Play.Field(Host.Status(), "screen") == "TITLE", 3);
            Assert.True(fade.isFade());                                        // the title comes in behind the fade
            s += Room.Until(() => !fade.isFade(), 3);
            // Keeps only per-frame lines, those starting with "t=" that carry a fade value, giving
            // the alpha in order across the transition.
            var alpha = s.Split('\n').Where(l => l.StartsWith("t=") && Play.Field(l, "fade") != null).Select(l => Play.Num(l, "fade")).ToList();
            int top = alpha.IndexOf(alpha.Max());
            // The peak must pass 0.9 and lie above both ends, as in 0.1, 0.6, 1, 0.5, 0: the fade
            // rose to cover the screen and then fell away.
            Assert.True(alpha[top] > 0.9f && alpha[0] < alpha[top] && alpha.Last() < alpha[top]);   // out, then in
            Assert.Null(Play.Field(Host.Status(), "fade"));
        }

        [Fact]
        public void BackgroundIsDayOrNightAtRandomAndEveryThirdTreasureDecoratesTheCamp()
        {
            Play.Endless(eGimmick.Lever);
            Transform camp = Play.Go("CampDeco").transform;
            // CampDeco's children whose names end in a digit are the decorations; others, such as
            // DecoEffect, stay out of this list.
            var decos = Enumerable.Range(0, camp.childCount).Select(i => camp.GetChild(i).gameObject).Where(g => char.IsDigit(g.name.Last())).ToArray();
            // Treasure n comes from replaying rooms 1 to n−1 and then solving room n, so the
            // passes run 1, then 1–2, then 1–2–3: six solves for three treasures.
            for (int treasure = 1; treasure <= 3; treasure++)
                for (int room = 1; room <= treasure; room++)
                {
                    Room.Reach(room);
                    Room.Levers();
                    // Only the last room of each pass brings a treasure home, so the camp is
                    // checked only then.
                    if (room < treasure) continue;
                    Room.Until(() => Room.Stage.nowRoom == 0);                      // the treasure is brought to the camp
                    Play.Do("wait 2.5");
                    // The first decoration must stay hidden after treasures 1 and 2 and appear
                    // with the third.
                    Assert.Equal(treasure == 3, decos[0].activeSelf);
                }
            Assert.NotNull(Play.Go("CampDeco/DecoEffect"));
            Assert.False(decos[1].activeSelf);

            var seen = new bool[2];
            // Day or night is drawn at each start, so up to 40 starts are tried until both have
            // appeared.
            for (int run = 0; run < 40 && !(seen[0] && seen[1]); run++)
            {
                Play.Start();
                Play.Do("wait 4");
                var bm = Play.Find<BackManager>();
                bool noon = bm.nowStyle == BackManager.eStyle.Noon;
                seen[noon ? 1 : 0] = true;
                Assert.Equal(noon, Play.Go("Sun") != null);
                Assert.Equal(!noon, Play.Go("Moon") != null);
                // The front dune's colour must be the first entry of the palette that matches the
                // style drawn.
                Color want = (noon ? bm.colorsNoon : bm.colorsNight).colors[0];
                Assert.Equal(want, Play.Go("Background/Layer0/Dune0").GetComponent<SpriteRenderer>().color);
            }
            Assert.True(seen[0] && seen[1]);
        }

        /// <summary>
        /// Both sizes keep a 2:3 view. 1280×960 uses half the width, 640×960, with quarter bands
        /// left and right; 640×1280 uses three quarters of the height, 640×960, with an eighth
        /// above and below.
        /// </summary>
        [Theory]
        [InlineData(1280, 960, "Obi_LR(Clone)", 0.25f, 0f, 0.5f, 1f)]
        [InlineData(640, 1280, "Obi_TB(Clone)", 0f, 0.125f, 1f, 0.75f)]
        public void AnotherScreenSizeKeepsTheViewInARectAndBandsFillTheRest(int w, int h, string band, float x, float y, float rw, float rh)
        {
            Play.Start();
            Play.Do("screen " + w + " " + h, "wait 5");
            Rect r = Camera.main.rect;
            // Rounded to three places so float error in the rect cannot fail the exact compare.
            Assert.Equal(new[] { x, y, rw, rh }, new[] { r.x, r.y, r.width, r.height }.Select(v => (float)System.Math.Round(v, 3)));
            Transform cam = Camera.main.transform;
            Assert.Equal(10, Enumerable.Range(0, cam.childCount).Count(i => cam.GetChild(i).name == band));
        }

        [Fact]
        public void FpsCounterSpinnerAndSandEffectsThatRemoveThemselves()
        {
            Play.Start(eGimmick.Lever);
            // At 3.4 s the loading spinner is up, and a 0.05 s wait must turn it.
            Play.Do("wait 3.4");
            var spin = Play.Find<submit.Rot>();
            Assert.NotNull(spin);
            float z = spin.transform.eulerAngles.z;
            Play.Do("wait 0.05");
            Assert.NotEqual(z, spin.transform.eulerAngles.z);
            Play.Do("wait 3");
            var fps = Play.Go("FPS").GetComponent<GUIText>();
            // After the frames run so far the counter shows 60.00 and its colour is not red.
            Assert.Equal("60.00", fps.text);
            Assert.NotEqual(Color.red, fps.material.color);
            // Twenty ticks of 1/20 s make one second at 20 frames per second, so the label must
            // read 20.00 and turn red.
            for (int i = 0; i < 20; i++) Engine.Tick(1f / 20f);                   // a slow device
            Assert.Equal("20.00", fps.text);
            Assert.Equal(Color.red, fps.material.color);

            Play.Do("tap Title_Endless", "wait 3");
            Room.Until(() => Room.Gimmick.GetComponent<Gimmick>().state == eGimmickState.Play);
            Room.Levers();
            // Solving the levers spawns a sand effect, which must remove itself within the next 2
            // s.
            Room.Until(() => Play.Go("SandEffect0(Clone)") != null, 3);
            Assert.NotNull(Play.Go("SandEffect0(Clone)"));
            Play.Do("wait 2");
            Assert.Null(Play.Go("SandEffect0(Clone)"));

            // A bare particle system with a 0.5 s duration checks ParticleAutoDestruct: it is
            // still alive at 0.1 s and gone by 0.6 s.
            var fx = new GameObject("Fx");                                        // has not emitted yet on its first frame
            fx.AddComponent<ParticleSystem>().duration = 0.5f;
            fx.AddComponent<ParticleAutoDestruct>();
            Play.Do("wait 0.1");
            // Assert.True(fx) uses Unity's object truthiness, which turns false once the object is
            // destroyed.
            Assert.True(fx);
            Play.Do("wait 0.5");
            Assert.False(fx);
        }
    }
}
