/*
 * Builds a small sound rig in code and checks play, pause, resume, stop, fades, the hand-over to a
 * loop part, parallel copies and mute through the static Sound.BGM and Sound.SE entries. The rig
 * is a SoundManager holding a BGM manager and an SE manager, each with AudioSources named after
 * their clips. The managers' inspector arrays are indexed by child order: 0 and 1 are title and
 * stage for BGM, and enter and stone for SE. Each test starts from Fresh.World and a new rig and
 * advances time with Run.
 */
using UnityEngine;
using Xunit;

namespace Tests
{
    // The sound managers as the game reaches them, through Sound.BGM and Sound.SE.
    public class SoundTests
    {
        /// <summary>
        /// Sound.BGM and Sound.SE look a source up by these names.
        /// </summary>
        public const string Title = "m00_title_arabian_intro_loop_sus", Stage = "m01_stage_arabian_intro_loop_sus";
        public const string Enter = "ui_touch_enter_my_f_01", Stone = "foley_movement_stone_my_a_01";

        /// <summary>
        /// Handles on the built sources, so tests can read isPlaying, volume and timeSamples
        /// directly.
        /// </summary>
        public class Rig { public AudioSource title, stage, stageLoop, enter, stone; }

        static AudioSource Source(Transform parent, string name, float seconds)
        {
            var go = new GameObject(name);
            go.transform.parent = parent;
            var s = go.AddComponent<AudioSource>();
            s.playOnAwake = false;
            // A clip holds seconds × 1000 samples at 1000 Hz, so timeSamples reads as
            // milliseconds: 667 is two thirds of a second.
            s.clip = AudioClip.Create(name, (int)(seconds * 1000), 1, 1000, false);
            return s;
        }

        // SoundManager > BGMManager (title; stage intro with its loop part as child 0), SEManager (enter; stone,
        // limited to 2 parallel copies), with the scene's inspector values. Clips run at 1000 samples/s.
        public static Rig Build()
        {
            var root = new GameObject("SoundManager");
            root.AddComponent<SoundManager>();
            var bgm = new GameObject("BGMManager").AddComponent<BGMManager>();
            bgm.transform.parent = root.transform;
            var se = new GameObject("SEManager").AddComponent<SEManager>();
            se.transform.parent = root.transform;
            var r = new Rig { title = Source(bgm.transform, Title, 4f), stage = Source(bgm.transform, Stage, 1f) };
            // The loop part is a child of the stage source, which is where the stage intro hands
            // over.
            r.stageLoop = Source(r.stage.transform, Stage + "_loop", 2f);
            r.enter = Source(se.transform, Enter, 2f);
            r.stone = Source(se.transform, Stone, 2f);
            // The inspector arrays are filled by child index after the sources exist; the tick
            // below then runs the managers once with these values in place.
            bgm.EditorVolume[0] = 0.8f; bgm.EditorVolume[1] = 0.6f; bgm.EditorFadeOut[0] = 0.5f;
            bgm.EditorLoopFlag[1] = true; bgm.EditorBPM[0] = bgm.EditorBPM[1] = bgm.EditorBPMLoop[1] = 120;
            se.EditorVolume[0] = 0.5f; se.EditorVolume[1] = 1f;
            se.IsParallelPlayLimited[1] = true; se.EditorParallelPlayLimit[1] = 2;
            Engine.Tick(0.1f);
            return r;
        }

        // Frames of 0.1 s.
        public static void Run(int frames) { for (int i = 0; i < frames; i++) Engine.Tick(0.1f); }

        [Fact]
        public void BgmPlaysPausesResumesWhereItWasAndStops()
        {
            Fresh.World();
            var r = Build();
            Sound.BGM.playBGM(Title);
            Run(10);                                   // 1 s, of which 1/3 s is the anti-noise delay
            Assert.True(r.title.isPlaying);
            Assert.Equal(0.8f, r.title.volume, 3);
            int at = r.title.timeSamples;
            // One second less the 1/3 s delay leaves about 0.67 s played, 667 samples, hence the
            // 600–700 window.
            Assert.InRange(at, 600, 700);

            Sound.BGM.pauseBGM(Title);
            Run(5);
            Assert.False(r.title.isPlaying);
            // While paused, the position holds exactly.
            Assert.Equal(at, r.title.timeSamples);
            Sound.BGM.playBGM(Title);
            Run(5);
            // 0.5 s less the same 1/3 s delay is about 0.17 s, so the resumed position gains 100
            // to 200 samples.
            Assert.InRange(r.title.timeSamples, at + 100, at + 200);

            Sound.BGM.stopBGM(Title);
            Run(1);
            Assert.False(r.title.isPlaying);
            // Stop rewinds the position to 0, unlike pause.
            Assert.Equal(0, r.title.timeSamples);
        }

        [Fact]
        public void IntroHandsOverToItsLoopPartWhichCountsBeatsAndLoopsAndResumesInPlace()
        {
            Fresh.World();
            var r = Build();
            Sound.BGM.playBGM(Stage);
            Run(10);                                   // intro at ~0.57 s, 120 bpm: beat 1
            Assert.True(r.stage.isPlaying);
            Assert.Equal(0, r.stageLoop.timeSamples);
            // At 120 bpm a beat lasts 0.5 s, or 500 samples.
            Assert.Equal(1, Sound.BGM.GetBeatCount(Stage));

            Run(15);                                   // intro over at 1.33 s; loop part at ~1.07 s
            Assert.False(r.stage.isPlaying);
            Assert.True(r.stageLoop.isPlaying);
            Assert.True(r.stageLoop.loop);
            Assert.Equal(r.stage.volume, r.stageLoop.volume);
            Assert.Equal(2, Sound.BGM.GetBeatCount(Stage));
            Assert.Equal(0, Sound.BGM.GetLoopCount(Stage));
            Run(11);                                   // the 2 s loop part wrapped once
            // 1.1 s more carries the loop part from about 1.07 s past its 2 s length, so it wraps
            // once.
            Assert.Equal(1, Sound.BGM.GetLoopCount(Stage));

            Sound.BGM.pauseBGM(Stage);
            int at = r.stageLoop.timeSamples;
            Run(3);
            Assert.False(r.stageLoop.isPlaying);
            Sound.BGM.playBGM(Stage);                  // resumes the loop part, not the intro
            Run(5);
            Assert.False(r.stage.isPlaying);
            Assert.InRange(r.stageLoop.timeSamples, at + 100, at + 200);

            // without its loop flag the loop part never plays, nor when the intro resumes from a pause
            Sound.BGM.stopBGM(Stage);
            // Loop flag index 1 is the stage BGM.
            Object.FindObjectOfType<BGMManager>().EditorLoopFlag[1] = false;
            Sound.BGM.playBGM(Stage);
            Run(5);
            Sound.BGM.pauseBGM(Stage);
            Sound.BGM.playBGM(Stage);
            Run(20);
            Assert.False(r.stage.isPlaying);
            Assert.False(r.stageLoop.isPlaying);
        }

        [Fact]
        public void BgmFadesInAndOutOverTime()
        {
            Fresh.World();
            var r = Build();
            Sound.BGM.fadeInPrepare(Title, 0f, 0.8f, 1f);   // as the title screen does
            Sound.BGM.playBGM(Title, false);
            // After fadeInPrepare the volume starts at 0 and ramps to 0.8 over 1 s, so it is near
            // 0.4 at the halfway point.
            Assert.Equal(0f, r.title.volume);
            Run(5);
            Assert.InRange(r.title.volume, 0.25f, 0.45f);
            Run(10);
            Assert.Equal(0.8f, r.title.volume, 3);

            Sound.BGM.fadeOutAllBGM();                 // over EditorFadeOut = 0.5 s; the silent stage BGM is left alone
            Assert.True(Sound.BGM.IsFadeOut(Title));
            Run(3);
            Assert.InRange(r.title.volume, 0.3f, 0.6f);
            Run(5);
            Assert.Equal(0f, r.title.volume);
            Assert.False(Sound.BGM.IsFadeOut(Title));
            // The stage BGM was never played, so its volume stays at the inspector's 0.6.
            Assert.Equal(0.6f, Sound.BGM.getVolume(Stage));

            Sound.BGM.playBGM(Stage, 0.3f);            // a volume given with the play is kept
            Run(1);
            Assert.Equal(0.3f, r.stage.volume, 3);
        }

        [Fact]
        public void SePlaysByNameAtItsVolumeAndAnUnknownNameIsRefusedWithoutHarm()
        {
            Fresh.World();
            var r = Build();
            // An SE without a parallel limit returns -1 as its handle; limited ones return a copy
            // index, as shown further down.
            Assert.Equal(-1, Sound.SE.playSE(Enter));
            Assert.True(r.enter.isPlaying);
            Run(1);
            Assert.Equal(0.5f, r.enter.volume, 3);
            Sound.SE.playSE(Enter, 0.2f);              // a volume given with the play overwrites the clip's
            Run(1);
            Assert.Equal(0.2f, r.enter.volume, 3);
            Assert.Equal(0.2f, Sound.SE.getVolume(Enter));
            Sound.SE.initVolume(Enter);
            Run(1);
            Assert.Equal(0.5f, r.enter.volume, 3);
            Sound.SE.stopSE(Enter);
            Assert.False(r.enter.isPlaying);

            // started is cleared so that any source started by the unknown names would show up
            // here.
            AudioSource.started.Clear();
            Assert.Equal(-1, Sound.SE.playSE("no_such_se"));
            Sound.SE.stopSE("no_such_se");
            Sound.BGM.playBGM("no_such_bgm");
            Sound.BGM.stopBGM("no_such_bgm");
            Run(2);
            Assert.Empty(AudioSource.started);
            Sound.SE.playSE(Enter);
            Assert.True(r.enter.isPlaying);
        }

        [Fact]
        public void ParallelLimitedSeRotatesItsCopiesAndStopsOneByHandle()
        {
            Fresh.World();
            var r = Build();
            // The limit of 2 gives the stone source two child copies; plays go to the copies, and
            // the parent stays silent.
            Assert.Equal(2, r.stone.transform.childCount);
            var c0 = r.stone.transform.GetChild(0).GetComponent<AudioSource>();
            var c1 = r.stone.transform.GetChild(1).GetComponent<AudioSource>();
            Assert.Equal(0, Sound.SE.playSE(Stone));
            Run(2);
            Assert.Equal(1, Sound.SE.playSE(Stone));
            Run(2);
            Assert.Equal(0, Sound.SE.playSE(Stone));   // the third play restarts the first copy
            Run(2);
            Assert.True(c0.isPlaying && c1.isPlaying);
            // Copy 0 was restarted last, so its position is behind copy 1's.
            Assert.True(c0.timeSamples < c1.timeSamples);
            Assert.False(r.stone.isPlaying);

            // The handle returned by playSE stops just that copy; stopSE without a handle stops
            // the copies that remain.
            Sound.SE.stopSE(Stone, 1);
            Run(2);
            Assert.True(c0.isPlaying);
            Assert.False(c1.isPlaying);
            Sound.SE.stopSE(Stone);
            Run(2);
            Assert.False(c0.isPlaying);
        }

        [Fact]
        public void SeFadesOnlyWhilePlaying()
        {
            Fresh.World();
            var r = Build();
            Sound.SE.fadeInPrepare(Enter, 0f, 0.5f, 0.5f);
            // With the SE not playing, the prepared fade does not run and only its 0.5 target is
            // reported.
            Assert.Equal(0.5f, Sound.SE.getVolume(Enter));

            Sound.SE.playSE(Enter);
            Sound.SE.fadeOutPrepare(Enter, 0.5f, 0f, 0.5f);
            Run(3);
            // 0.3 s into a 0.5 s fade from 0.5 to 0, the volume is about 0.2, within 0.1–0.4.
            Assert.InRange(r.enter.volume, 0.1f, 0.4f);
            Run(4);
            Assert.Equal(0f, r.enter.volume);
            Sound.SE.fadeInPrepare(Enter, 0f, 0.5f, 0.5f);
            Run(3);
            Assert.InRange(r.enter.volume, 0.1f, 0.4f);
            Run(4);
            Assert.Equal(0.5f, r.enter.volume, 3);
        }

        [Fact]
        public void SystemMuteSilencesOnlyItsOwnManagerUntilLifted()
        {
            Fresh.World();
            var r = Build();
            Sound.BGM.playBGM(Title);
            Sound.SE.playSE(Stone);
            var copy = r.stone.transform.GetChild(0).GetComponent<AudioSource>();
            Sound.SE.SetSystemMute(true);
            Run(2);
            // The SE mute zeroes both the idle enter source and the playing stone copy, while the
            // BGM keeps its 0.8.
            Assert.Equal(0f, r.enter.volume);
            Assert.Equal(0f, copy.volume);
            Assert.Equal(0.8f, r.title.volume, 3);
            Sound.BGM.SetSystemMute(true);
            Run(1);
            Assert.Equal(0f, r.title.volume);
            // Muted sources keep playing; only their volume is zero.
            Assert.True(r.title.isPlaying && copy.isPlaying);

            Sound.SE.SetSystemMute(false);
            Sound.BGM.SetSystemMute(false);
            Run(1);
            Assert.Equal(0.5f, r.enter.volume, 3);
            // Lifting the mute restores each source's inspector volume: 0.5 for enter and 1 for
            // the stone copy.
            Assert.Equal(1f, copy.volume, 3);
            Assert.Equal(0.8f, r.title.volume, 3);
        }
    }
}
