/*
 * Drives the game through the text host one command at a time and asserts on the status text each
 * command returns: the bgm=, se=, screen= and score= fields, plus lines such as audiofocus:,
 * popup:, url: and tweet:. Boot starts a host from a prefs string and waits out the opening, and
 * PlayEndlessToResult plays an Endless run as far as its result screen. Application.platform and
 * Scenes.EndlessGimmicks are static settings, so each test that changes them puts them back in a
 * finally block, whether or not its asserts pass.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using zalreren;

namespace Tests
{
    // Device sound, the review popup and sharing, played from the start through the example host, as a player types them.
    public class DeviceJobTests
    {
        const string TitleBgm = "bgm=m00_title_arabian_intro_loop_sus";

        static void Boot(string prefs)
        {
            Host.Start(prefs);
            Host.Run("wait 5");
        }

        // Endless with only the Lever gimmick: room 1's lever flicked as its demo shows, then on to the
        // result; returns the first RESULT status line (at most a quarter second after the result opened).
        static string PlayEndlessToResult(out string beforeResult)
        {
            Host.Run("tap Title_Endless");
            Host.Run("wait 3");
            // The demo's shown state picks the flick: a status containing IsRight means right,
            // anything else means left.
            string dir = Host.Run("show Lever0/Demo").Contains("IsRight") ? "right" : "left";
            beforeResult = Host.Run("flick Lever0/Arm " + dir);
            // Polls in quarter-second steps at most 200 times, which is 50 seconds of game time.
            // Every line before the result is added to beforeResult so the caller can check that
            // nothing appeared too early.
            for (int i = 0; i < 200; i++)
            {
                string line = Host.Run("wait 0.25");
                if (line.Contains("screen=RESULT")) return line;
                beforeResult += line;
            }
            Assert.Fail("no result screen");
            return null;
        }

        /// <summary>
        /// Reads the first score= number. Without one the group value is empty and int.Parse
        /// throws.
        /// </summary>
        static int Score(string status) { return int.Parse(Regex.Match(status, @"score=(\d+)").Groups[1].Value); }

        [Fact]
        public void IosOtherMusicHeadphonesAndAppPauseMuteAndUnmute()
        {
            Boot(Fresh.World());
            try
            {
                Host.Run("platform ios");
                Assert.Contains("bgm=-", Host.Run("music on"));
                Assert.Contains(TitleBgm, Host.Run("music off"));
                // Headphones out mutes the music again after the other music was turned off. The
                // option tap below shows that sound effects are muted too, and only an OS volume
                // change brings the title music back.
                Assert.Contains("bgm=-", Host.Run("headphones out"));
                string tap = Host.Run("tap Icon_Option");            // the enter SE is muted too
                Assert.Contains("screen=OPTION", Host.Run("wait 1"));
                Assert.Contains("se=-", tap);
                Assert.Contains(TitleBgm, Host.Run("osvolume 0.5"));
                // Pause and resume both still report bgm=-. The music only returns after a further
                // half second.
                Assert.Contains("bgm=-", Host.Run("app pause"));
                Assert.Contains("bgm=-", Host.Run("app resume"));
                Assert.Contains(TitleBgm, Host.Run("wait 0.5"));
            }
            finally { Application.platform = RuntimePlatform.WindowsPlayer; }
        }

        [Fact]
        public void AndroidAudioFocusFollowsTheAppAndItsMessagesMuteAndUnmute()
        {
            Host.Start(Fresh.World());
            try
            {
                Host.Run("platform android");
                Assert.Contains("audiofocus: taken", Host.Run("wait 5"));
                Assert.Contains("bgm=-", Host.Run("android OnHeadPhonePluggedOut"));
                Assert.Contains(TitleBgm, Host.Run("android OnHeadPhonePluggedIn"));
                Assert.Contains("audiofocus: given up", Host.Run("app pause"));
                Assert.Contains("audiofocus: taken", Host.Run("app resume"));
                Assert.Contains("bgm=-", Host.Run("android OnHeadPhonePluggedOut"));
                Assert.Contains(TitleBgm, Host.Run("android OnVolumeButtonPressed"));
            }
            finally { Application.platform = RuntimePlatform.WindowsPlayer; }
        }

        [Fact]
        public void ReviewPopupOpensASecondAfterANewBestOnTheThirdLaunchAndYesOpensTheStore()
        {
            string prefs = Fresh.World();
            Scenes.EndlessGimmicks = new[] { eGimmick.Lever };
            try
            {
                // Two boot-and-quit launches with the same prefs come before the third, and the
                // popup is expected only on that third launch.
                for (int launch = 1; launch <= 2; launch++) { Boot(prefs); Host.Quit(); }
                Boot(prefs);
                string result = PlayEndlessToResult(out string before);
                Assert.True(Score(result) > 0);
                Assert.DoesNotContain("popup:", before + result);
                // The popup must be absent for 0.5 s after the result and present by 1.1 s, which
                // brackets the one-second delay.
                Assert.DoesNotContain("popup:", Host.Run("wait 0.5"));
                Assert.Contains("popup: ", Host.Run("wait 0.6"));
                Assert.Contains("url: market://details?id=example.android.memorygame", Host.Run("popup yes"));
            }
            finally { Scenes.EndlessGimmicks = null; }
        }

        [Fact]
        public void ResultShareIconAndTitleShareButtonTweet()
        {
            Scenes.EndlessGimmicks = new[] { eGimmick.Lever };
            try
            {
                Boot(Fresh.World());
                string result = PlayEndlessToResult(out _);
                Host.Run("wait 1");                                   // the window slides in
                // Pressing alone sends no tweet. The tweet line comes only on release and is
                // picked out of the multi-line output.
                Assert.DoesNotContain("tweet:", Host.Run("press Result_GUI/Window/Twitter"));
                string tweet = Host.Run("release").Split('\n').FirstOrDefault(l => l.StartsWith("tweet: "));
                Assert.NotNull(tweet);
                Assert.Contains("エンドレスモード：スコア" + Score(result) + "点を獲得！", tweet);

                Host.Run("tap Result_GUI/Window/Title");
                Assert.Contains("screen=TITLE", Host.Run("wait 2"));
                Assert.Contains("tweet: ツイートする内容", Host.Run("tap Share_Button"));
            }
            finally { Scenes.EndlessGimmicks = null; }
        }
    }
}
