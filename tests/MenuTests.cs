using UnityEngine;
using Xunit;
using zalreren;

namespace Tests
{
    // Pause, ranking, option, credit and help: played from the title as the player does.
    public class MenuTests
    {
        /// <summary>
        /// Path prefix of the pause window's buttons.
        /// </summary>
        const string Window = "Pause_GUI/Filter/Window/";

        static string Screen(string output) { return Play.Field(output, "screen"); }
        static float Y(string path) { return Play.Go(path).transform.position.y; }

        // In challenge stage 1, standing in room 1 with its fires taking answers.
        static void InRoom()
        {
            ChallengePlay.Start();
            ChallengePlay.Choose(1);
            // Both checks: nowRoom alone is 1 before the room's fires take answers.
            Room.Until(() => ChallengePlay.Cm.state == eChallengeState.Play && ChallengePlay.Cm.nowRoom == 1);
        }

        // The lamp pauses in a room only (not in the camp); the time stands still; close resumes it.
        [Fact]
        public void ThePauseLampOpensTheWindowInARoomAndCloseResumes()
        {
            ChallengePlay.Start();
            // A lamp tap in the camp leaves the screen on GAME.
            Assert.Equal("GAME", Screen(ChallengePlay.Choose(1) + Play.Do("tap Pause_Lamp")));   // in the camp
            Room.Until(() => ChallengePlay.Cm.state == eChallengeState.Play && ChallengePlay.Cm.nowRoom == 1);
            string pause = Play.Do("tap Pause_Lamp", "wait 0.5");
            Assert.Equal("PAUSE", Screen(pause));
            Assert.Contains("fx_smoke_my_a_01", Play.Se(pause));
            // A Filter at y 0 means the window has slid fully into view.
            Assert.Equal(0f, Y("Pause_GUI/Filter"), 2);
            Assert.NotNull(Play.Go(Window + "StageSelect"));                             // challenge only
            // The time field is equal before and after a one-second wait, so paused time stands
            // still.
            Assert.Equal(Play.Field(pause, "time"), Play.Field(Play.Do("wait 1"), "time"));
            string back = Play.Do("tap " + Window + "Close", "wait 1");
            Assert.Equal("GAME", Screen(back));
            Assert.True(Play.Num(back, "time") < Play.Num(pause, "time"));              // time goes on
        }

        // Retry, title and stage select each ask; no returns to the window, yes goes there.
        [Theory]
        [InlineData("Retry", "LabelR", "GAME")]
        [InlineData("Title", "LabelT", "TITLE")]
        [InlineData("StageSelect", "LabelS", "STAGE_SELECT")]
        public void EachPauseChoiceAsksYesOrNo(string button, string label, string screen)
        {
            InRoom();
            // Each wait lets a slide finish before the next tap.
            Play.Do("tap Pause_Lamp", "wait 0.5", "tap " + Window + button, "wait 0.5");
            Assert.Equal(0f, Y("Pause_GUI/SelectFilter"), 2);
            Assert.NotNull(Play.Go("SelectFilter/" + label));
            string no = Play.Do("tap SelectFilter/No", "wait 0.5");
            Assert.Contains("ui_touch_cancel_e_my_a_01", Play.Se(no));
            Assert.Equal("PAUSE", Screen(no));
            Assert.True(Y("Pause_GUI/SelectFilter") > 3);                               // back to the window
            Assert.Equal(0f, Y("Pause_GUI/Filter"), 2);

            // Asking again from the window proves No left its buttons working.
            Play.Do("tap " + Window + button, "wait 0.5");
            Play.Do("tap SelectFilter/Yes", "wait 0.5");
            // Yes starts a fade before the switch; two seconds later the new screen shows.
            Assert.True(Play.Find<zalreren.FadeManager>().isFade());
            string after = Play.Do("wait 2");
            Assert.Equal(screen, Screen(after));
            // Retry starts over at room 0 with no score.
            if (screen == "GAME") { Assert.Equal("0", Play.Field(after, "room")); Assert.Equal("0", Play.Field(after, "score")); }
        }

        // Leaving the app during play opens the pause window and stops time until it comes back.
        [Fact]
        public void LeavingTheAppPausesTheGameAndStopsTime()
        {
            InRoom();
            string away = Play.Do("app pause");
            Assert.Equal("PAUSE", Screen(away));
            string later = Play.Do("wait 2");
            // The clock t stands still while the app is away and moves again once it resumes.
            Assert.Equal(Play.Field(away, "t"), Play.Field(later, "t"));
            string back = Play.Do("app resume", "wait 0.5");
            Assert.True(Play.Num(back, "t") > Play.Num(later, "t"));
            // Resuming keeps the pause window; only Back returns to the game.
            Assert.Equal("PAUSE", Screen(back));
            Assert.Equal("GAME", Screen(Play.Do("tap " + Window + "Back", "wait 0.5")));
        }

        // Leaving the app during the walk into a room pauses there; after close the room plays to its treasure.
        [Fact]
        public void LeavingTheAppDuringTheWalkLeavesARoomThatPlaysToItsTreasure()
        {
            ChallengePlay.Start();
            ChallengePlay.Choose(1);
            // Waits up to 5 s for the walk into room 1, so the pause and resume fall inside it.
            Room.Until(() => Play.Find<Player>().state == Player.eState.Move, 5);
            Assert.Equal("PAUSE", Screen(Play.Do("app pause", "app resume", "wait 1")));
            string close = Play.Do("tap " + Window + "Close", "wait 0.5");
            Assert.True(Play.Num(Play.Do("wait 0.5"), "time") < Play.Num(close, "time"));   // the time bar runs
            Assert.True(ChallengePlay.Clear());
            Assert.Equal("1", Play.Field(Host.Status(), "treasure"));
        }

        /// <summary>
        /// i is the 1-based rank. Child 0 shows the rank, 1 the name as text, and 2 the score as a
        /// number.
        /// </summary>
        static string Row(int i, int child)
        {
            var t = Play.Go("Ranking_GUI/Window/List").transform.GetChild(i - 1).GetChild(child);
            return child == 1 ? t.GetComponent<GUIText>().text : Host.Shown(t.GetComponent<GUINumber>());
        }

        // An endless score enters the ranking under the player's name, from the result
        // and back to it; after a restart the title's ranking still shows it.
        [Fact]
        public void AnEndlessScoreEntersTheRankingUnderThePlayersNameAndLasts()
        {
            string prefs = Play.Start(eGimmick.Lever);
            Play.Do("wait 5", "tap Icon_Ranking", "wait 1");
            // Before any run the ranking holds only the defaults.
            Assert.Equal(("1", "Zakera_1", "0"), (Row(1, 0), Row(1, 1), Row(1, 2)));
            Assert.Equal(("10", "Zakera_10"), (Row(10, 0), Row(10, 1)));
            // The name is set to Sultan through the options before the run it should label.
            Play.Do("tap Ranking_GUI/Window/Back", "wait 1", "tap Icon_Option", "wait 1", "tap NameBox", "key Sultan", "tap Button_Back", "wait 1");

            Play.Do("tap Title_Endless", "wait 3");
            Room.Until(() => Room.Gimmick.GetComponent<Gimmick>().state == eGimmickState.Play);
            Room.Levers();
            Room.Until(() => Play.Field(Host.Status(), "screen") == "RESULT", 30);
            string score = Play.Field(Play.Do("wait 2"), "score");
            Assert.Equal("RANKING", Screen(Play.Do("tap RankingBtn", "wait 1")));
            Assert.Equal(("Sultan", score), (Row(1, 1), Row(1, 2)));
            // The new first entry pushes Zakera_10 out, leaving Zakera_9 tenth.
            Assert.Equal("Zakera_9", Row(10, 1));
            Assert.Equal("RESULT", Screen(Play.Do("tap Ranking_GUI/Window/Back", "wait 1")));   // back where it was opened

            // A reset followed by a start on the same prefs file stands for a restart of the app.
            Engine.Reset();
            Host.Start(prefs);
            Play.Do("wait 5", "tap Icon_Ranking", "wait 1");
            Assert.Equal(("1", "Sultan", score), (Row(1, 0), Row(1, 1), Row(1, 2)));
            Assert.Equal("TITLE", Screen(Play.Do("tap Ranking_GUI/Window/Back", "wait 1")));
        }

        // SE and BGM switches save 0/1 and set the volumes; the enter SE only while SE is on.
        [Fact]
        public void SoundSwitchesSaveAndSetTheVolumes()
        {
            string prefs = Play.Start();
            Play.Do("wait 5", "tap Icon_Option", "wait 1");
            // Trimming the separators leaves "" only when no status line started an SE, so even
            // the Off tap is silent.
            Assert.Equal("", Play.Se(Play.Do("tap Option_SE/Off")).Trim('-', ','));
            Assert.Equal(0f, PlayerPrefs.GetFloat("zalreren_se"));
            Assert.Equal(0f, Sound.SE.SEVolume);
            string bgmOff = Play.Do("tap Option_BGM/Off", "wait 0.2");
            // "-" means no BGM playing.
            Assert.Equal("-", Play.Field(bgmOff, "bgm"));
            Assert.DoesNotContain("ui_touch", Play.Se(bgmOff));                         // SE off: silent taps
            Assert.Equal(0f, PlayerPrefs.GetFloat("zalreren_bgm"));
            Assert.Equal(0f, Sound.BGM.BGMVolume);

            Assert.DoesNotContain("ui_touch", Play.Se(Play.Do("tap Button_Back", "wait 1")));
            Engine.Reset();                                                              // saved: a restart keeps them
            Host.Start(prefs);
            string title = Play.Do("wait 5");
            Assert.Equal("-", Play.Field(title, "bgm"));
            Play.Do("tap Icon_Option", "wait 1");
            Assert.Contains("ui_touch_enter_my_f_01", Play.Se(Play.Do("tap Option_SE/On")));
            Assert.Equal(1f, PlayerPrefs.GetFloat("zalreren_se"));
            Assert.Equal(1f, Sound.SE.SEVolume);
            string bgmOn = Play.Do("tap Option_BGM/On", "wait 0.5");
            Assert.Contains("ui_touch_enter_my_f_01", Play.Se(bgmOn));
            // BGM back on restarts the title music.
            Assert.Equal("m00_title_arabian_intro_loop_sus", Play.Field(bgmOn, "bgm"));
            Assert.Equal(1f, PlayerPrefs.GetFloat("zalreren_bgm"));
        }

        // The name box keeps letters only, capital first, at most 8; empty gives zakera; back saves it.
        [Fact]
        public void TheNameKeepsLettersOnlyCapitalFirstAtMostEight()
        {
            Play.Start();
            Play.Do("wait 5", "tap Icon_Option", "wait 1");
            Assert.Contains("keyboard: zakera", Play.Do("tap NameBox"));
            // Digits and spaces are dropped, the rest lowercased with a capital first and cut to 8
            // letters. Nothing left gives zakera.
            foreach (var c in new[] { ("ab1cDEfghijk", "Abcdefgh"), ("sULTAN", "Sultan"), ("12 3", "zakera"), ("", "zakera") })
            {
                Play.Do("tap NameBox", "key " + c.Item1, "tap Button_Back", "wait 1");
                Assert.Equal(c.Item2, PlayerPrefs.GetString("zalreren_name"));
                Play.Do("tap Icon_Option", "wait 1");
                Assert.Contains("keyboard: " + c.Item2, Play.Do("tap NameBox"));
            }
        }

        // Credit and help slide in from above, and their back slides them out to the title.
        [Theory]
        [InlineData("sub_Icon_Credit", "Credit_GUI")]
        [InlineData("sub_Icon_Help", "Help_GUI")]
        public void CreditAndHelpSlideInAndBackToTheTitle(string icon, string gui)
        {
            Play.Start();
            Play.Do("wait 5", "tap " + icon, "wait 0.3");
            float y = Y(gui + "/Window");
            // At 0.3 s the window is still on its way down, between 0 and 4.
            Assert.True(y > 0 && y < 4, "sliding: " + y);
            Play.Do("wait 1");
            Assert.Equal(0f, Y(gui + "/Window"), 2);
            Play.Do("tap " + gui + "/Window/Button_Back", "wait 0.1");
            // Back starts the slide up at once; the title shows once it ends.
            Assert.True(Y(gui + "/Window") > 0);
            Assert.Equal("TITLE", Screen(Play.Do("wait 1")));
        }
    }
}
