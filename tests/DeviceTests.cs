/*
 * Checks how the sound environment components mute the title BGM and the enter SE on iOS and
 * Android, from the device state kept in the MusicPlayerInterface and AndroidInterface statics.
 * Boot resets the world and sets those statics before the rig and components exist, so the
 * components start with that state. It then starts both sounds and runs one frame. Each test
 * changes a static, sends a pause, or sends a message to env, and reads the result through Heard.
 * Dispose puts the statics back, because they outlive each test instance.
 */
using System;
using UnityEngine;
using Xunit;

namespace Tests
{
    // The "SoundEnvInterface" object of the game scene beside the sound managers, on iOS and Android,
    // with the device state set in the plug-in stand-ins. The pause reaches it through sub_OnAppPause.
    public class DeviceTests : IDisposable
    {
        /// <summary>
        /// The rig from SoundTests.Build; Heard reads its title and enter sources.
        /// </summary>
        SoundTests.Rig r;
        /// <summary>
        /// Holds the environment components; the Android tests send messages to it and read
        /// AndroidInterface.waiting from it.
        /// </summary>
        GameObject env;

        void Boot(RuntimePlatform platform, bool otherMusic = false)
        {
            Fresh.World();
            Application.platform = platform;
            MusicPlayerInterface.headPhonePlugged = true;
            MusicPlayerInterface.osVolume = 0.5f;
            MusicPlayerInterface.musicPlaying = otherMusic;
            // Focus starts false, so the Android check right after Boot shows that focus was taken
            // at start.
            AndroidInterface.hasFocus = false;
            r = SoundTests.Build();
            env = new GameObject("SoundEnvInterface");
            env.AddComponent<SoundEnvInterface>();
            env.AddComponent<SoundEnvInterfaceIOS>();
            env.AddComponent<SoundEnvInterfaceAndroid>();
            env.AddComponent<AndroidInterface>();
            new GameObject("sub_OnAppPause").AddComponent<submit.sub_OnAppPause>();
            Sound.BGM.playBGM(SoundTests.Title);
            Sound.SE.playSE(SoundTests.Enter);
            SoundTests.Run(1);
        }

        // Two frames, so the volumes show this frame's mute; then whether BGM and SE are heard.
        (bool bgm, bool se) Heard()
        {
            SoundTests.Run(2);
            // A sound counts as heard when its volume is above zero, so any zero volume reads as a
            // mute.
            return (r.title.volume > 0, r.enter.volume > 0);
        }

        public void Dispose()
        {
            // Restores desktop values (platform, plugged headphones, no outside music, full
            // volume, no focus) for whatever test runs next.
            Application.platform = RuntimePlatform.WindowsPlayer;
            MusicPlayerInterface.headPhonePlugged = true;
            MusicPlayerInterface.musicPlaying = false;
            MusicPlayerInterface.osVolume = 1f;
            AndroidInterface.hasFocus = false;
        }

        [Fact]
        public void IosOtherAppsMusicMutesTheBgmUntilItEnds()
        {
            // With outside music already playing at boot, only the BGM is muted, and it follows
            // musicPlaying both ways.
            Boot(RuntimePlatform.IPhonePlayer, otherMusic: true);
            Assert.Equal((false, true), Heard());
            MusicPlayerInterface.musicPlaying = false;
            Assert.Equal((true, true), Heard());
            MusicPlayerInterface.musicPlaying = true;
            Assert.Equal((false, true), Heard());
        }

        [Fact]
        public void IosHeadphonesOutMutesAllUntilTheOsVolumeChangesOrTheyAreBack()
        {
            Boot(RuntimePlatform.IPhonePlayer);
            Assert.Equal((true, true), Heard());
            MusicPlayerInterface.headPhonePlugged = false;
            Assert.Equal((false, false), Heard());
            MusicPlayerInterface.osVolume = 0.505f;    // below the step the OS reports
            Assert.Equal((false, false), Heard());
            // A 0.1 rise from 0.5 counts as a change, so both sounds come back even though the
            // headphones are still out.
            MusicPlayerInterface.osVolume = 0.6f;
            Assert.Equal((true, true), Heard());

            // A second unplug mutes again, so the mute is not limited to the first unplug.
            MusicPlayerInterface.headPhonePlugged = true;
            Assert.Equal((true, true), Heard());
            MusicPlayerInterface.headPhonePlugged = false;
            Assert.Equal((false, false), Heard());
            MusicPlayerInterface.headPhonePlugged = true;
            Assert.Equal((true, true), Heard());
        }

        [Fact]
        public void IosAppPauseMutesTheBgmAndItComesBackAMomentAfterResume()
        {
            Boot(RuntimePlatform.IPhonePlayer);
            // The iOS pause mutes the BGM only; the SE stays audible.
            Engine.SendToAll("OnApplicationPause", true);
            Assert.Equal((false, true), Heard());
            Engine.SendToAll("OnApplicationPause", false);
            Assert.Equal((false, true), Heard());
            // Counting frames after the resume: Heard runs 2, this runs 11, and the next Heard
            // runs 2, so the BGM is still muted at frame 15 and is heard again by frame 17.
            SoundTests.Run(11);
            Assert.Equal((false, true), Heard());      // 15 frames after resume
            Assert.Equal((true, true), Heard());
        }

        [Fact]
        public void AndroidTakesAudioFocusAtStartGivesItUpOnPauseAndTakesItBackOnResume()
        {
            Boot(RuntimePlatform.Android);
            Assert.True(AndroidInterface.hasFocus);
            Engine.SendToAll("OnApplicationPause", true);
            Assert.False(AndroidInterface.hasFocus);
            // On Android, the pause gives up focus but mutes neither sound.
            Assert.Equal((true, true), Heard());
            Engine.SendToAll("OnApplicationPause", false);
            Assert.True(AndroidInterface.hasFocus);
            Assert.True(env.GetComponent<AndroidInterface>().waiting);
        }

        [Fact]
        public void AndroidHeadphoneAndVolumeMessagesMuteAndUnmuteAll()
        {
            Boot(RuntimePlatform.Android);
            MusicPlayerInterface.headPhonePlugged = false;   // iOS's own watch stays idle on Android
            Assert.Equal((true, true), Heard());
            // On Android, the mute comes from these messages to env, not from the headphone
            // static.
            env.SendMessage("OnHeadPhonePluggedOut");
            Assert.Equal((false, false), Heard());
            Assert.True(env.GetComponent<AndroidInterface>().waiting);
            env.SendMessage("OnHeadPhonePluggedIn");
            Assert.Equal((true, true), Heard());
            env.SendMessage("OnHeadPhonePluggedOut");
            // A volume-button message after an unplug unmutes both sounds.
            env.SendMessage("OnVolumeButtonPressed");
            Assert.Equal((true, true), Heard());
        }
    }
}
