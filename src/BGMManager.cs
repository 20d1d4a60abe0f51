/*
 * Plays, pauses, stops and fades background music tracks held as child objects of this object.
 * Each child carries an AudioSource, and its first grandchild, if any, is a second AudioSource for
 * a loop section scheduled to follow the intro. Start builds one BGM entry per child and reads
 * per-track settings from the Editor arrays at the same index, so those arrays must follow the
 * child order. Each frame, Update refreshes loop and beat counters, wraps sample-looped tracks,
 * pushes EditorVolume into the AudioSources and then steps fades, so a fade's change is heard on
 * the next frame. Public calls find a track by comparing its clip name.
 */
using UnityEngine;

public class BGMManager : Singleton<BGMManager> {

    /// <summary>
    /// Runtime state for one track. Because this is a struct, methods change it through BGMData[i]
    /// or a ref parameter; a copy held in a local variable would not write back.
    /// </summary>
    public struct BGM {
        /// <summary>
        /// Copied from EditorBPM in Start, but Update reads EditorBPM directly when counting beats.
        /// </summary>
        public    int bpmTempo;
        public    int beatCnt;
        public    int beatCntLoop;
        public    float fadeInTime;		//フェードインにかかる時間
        public    float fadeOutTime;		//フェードアウト
        public    bool fadeInFlag;		//フェードインのフラグ
        public    bool fadeOutFlag;		//フェードアウト
        public    float targetVolume;
        public    float firstVolume;		//最初のボリューム
        public    float initVolume;		//初期化するときのボリューム
        public    bool isPlaying;
        public    bool isPause;
        public    string name;
        public    GameObject audioObject;
        public    AudioSource audio;
        public    AudioSource loop;
        /// <summary>
        /// Playback position in samples seen on the previous count; CalcLoopCnt counts one loop
        /// when the position drops below it.
        /// </summary>
        public    int oldTimeSample;
        public    int loopCnt;
        public    int oldTimeSampleLoop;
        public    int loopCntLoop;
        /// <summary>
        /// With sampleLoopOn set, sampleLoop repeats the sample range that starts at introSample
        /// and is loopSample samples long.
        /// </summary>
        public    bool  sampleLoopOn;
        public    int   introSample;
        public    int   loopSample;
    }

    public int childNum;
    /// <summary>
    /// Built in Start with one entry per child, in child order, and indexed in step with the Editor
    /// arrays.
    /// </summary>
    public BGM[]	BGMData;		//構造体配列

    [Range(0.0f, 1.0f)]
    public float BGMVolume = 1.0f;

    //BGM
    private static int childMaxNumBGM = 30;
    /// <summary>
    /// Working volume of each track in the 0 to 1 range, before the global factors are applied.
    /// Fades, setVolume and initVolume write here, and calcVolume turns it into the AudioSource
    /// volume every frame.
    /// </summary>
    public float[] EditorVolume       = new float[childMaxNumBGM];
    public string[] EditorFadeName    = new string[childMaxNumBGM];
    public float[] EditorFadeIn       = new float[childMaxNumBGM];
    public float[] EditorFadeOut      = new float[childMaxNumBGM];
    public int[] EditorBPM            = new int[childMaxNumBGM];
    public int[] EditorBPMLoop        = new int[childMaxNumBGM];
    /// <summary>
    /// Samples, at the loop clip's frequency, by which the loop source is started before the intro
    /// ends.
    /// </summary>
    public int[] EditorLoopAjust      = new int[childMaxNumBGM];
    /// <summary>
    /// The loop grandchild is played, paused and volume-matched only when this flag is set for the
    /// track.
    /// </summary>
    public bool[] EditorLoopFlag      = new bool[childMaxNumBGM];
    public bool[] EditorSampleLoopOn  = new bool[childMaxNumBGM];
    public int[] EditorIntroSample    = new int[childMaxNumBGM];
    public int[] EditorLoopSample     = new int[childMaxNumBGM];

    /// <summary>
    /// Seconds passed to every PlayDelayed call here; it is also added to the loop's scheduled
    /// start, so intro and loop shift by the same amount.
    /// </summary>
    private float noiseDelay = 0.33333334f;

    /// <summary>
    /// Either 0 or 1, set by SetSystemMute and multiplied into every track's output volume.
    /// </summary>
    private float SystemMuteVolume;
    private bool  SystemMute;

    public int getChildMax() {
        return childMaxNumBGM;
    }

    //システム設定終了時に使う // trueのとき：ミュート
    public bool GetSystemMute() {
        return SystemMute;
    }
    /// <summary>
    /// The new multiplier is heard at the next calcVolume, which runs every Update, or at the next
    /// playBGM.
    /// </summary>
    public void SetSystemMute(bool flag) {
        SystemMute = flag;
        if(SystemMute) {
            SystemMuteVolume = 0.0f;
        }
        else {
            SystemMuteVolume = 1.0f;
        }
    }

    /// <summary>
    /// A second instance removes only this component and leaves its GameObject in place. The
    /// instance that stays keeps its GameObject across scene loads.
    /// </summary>
    public void Awake () {
        this.SystemMuteVolume = 1.0f;
        if (this != Singleton<BGMManager>.Instance)
        {
            Debug.Log("BGMManager.cs Awake() : BGMManager is already instantiated.");
            Destroy(this);
            return;
        }
        
        DontDestroyOnLoad( gameObject );
    }

    // Use this for initialization
    void Start() {
        // Children are counted once, so children added later are never managed.
        childNum = transform.childCount;
        BGMData = new BGM[ childNum ];
        for( int i=0; i<childNum; ++i) {
            initBGM(ref BGMData[i]);
            BGMData[i].audioObject = transform.GetChild(i).gameObject;
            BGMData[i].audio = BGMData[i].audioObject.GetComponent<AudioSource>();
            // The clip name becomes the lookup key for all name-based calls. With duplicate names,
            // the methods that return early act on the first match, while setVolume, pauseBGM and
            // the fade calls act on every match.
            BGMData[i].name = BGMData[i].audio.clip.name;

            EditorFadeName[i] = BGMData[i].audio.clip.name;
            //Loopを持っていたら
            if( 0 < BGMData[i].audioObject.transform.childCount ) {
                BGMData[i].loop = BGMData[i].audioObject.transform.GetChild(0).GetComponent<AudioSource>();
            }
            else {
                BGMData[i].loop = null;
            }

            // Snapshot of the configured volume; playBGM with initVolume true and initVolume()
            // restore EditorVolume from it.
            BGMData[i].initVolume = EditorVolume[i];
            BGMData[i].audio.playOnAwake = false;
            // Nothing sounds until playBGM is called.
            BGMData[i].audio.Stop();

			BGMData[i].bpmTempo = EditorBPM[i];
            BGMData[i].sampleLoopOn     = EditorSampleLoopOn[i];
            BGMData[i].introSample      = EditorIntroSample[i];
            BGMData[i].loopSample       = EditorLoopSample[i];
        }
    }

    //構造体の初期化
    void initBGM( ref BGM data ) {
        data.beatCnt        = 0;
        data.beatCntLoop    = 0;
        data.fadeInTime     = 0.0f;
        data.fadeOutTime    = 0.0f;
        data.fadeInFlag     = false;
        data.fadeOutFlag    = false;
        data.targetVolume   = 0.0f;
        data.firstVolume    = 0.0f;
        data.isPlaying      = false;
        data.isPause        = false;
        data.loopCnt        = 0;
        data.loopCntLoop    = 0;
        data.oldTimeSample  = 0;
        data.oldTimeSampleLoop  = 0;
    }

    // Update is called once per frame
    void Update() {
        // Counters are updated only while a source is playing, so they keep their last values
        // while a track is paused.
        for(int i=0; i<childNum; ++i) {
            if( BGMData[i].audio.isPlaying) {
                CalcLoopCnt(i);
                // The beat count comes from the intro source's position and EditorBPM for this
                // index.
                BGMData[i].beatCnt = CalcBeatCnt( BGMData[i].audio, EditorBPM[i] );
            }
            if( BGMData[i].loop != null ) {
                // The loop source is counted separately, using EditorBPMLoop.
                if( BGMData[i].loop.audio.isPlaying) {
                    CalcLoopCnt(i);
                    BGMData[i].beatCntLoop = CalcBeatCnt( BGMData[i].loop.audio, EditorBPMLoop[i] );
                }
            }
        }

        // sampleLoop runs after the counters, so a wrap it makes this frame shows up as a backward
        // jump in position, and so as one loop, at the next CalcLoopCnt.
        this.sampleLoop();
        calcVolume();
        fadeIn();
        fadeOut();
    }

    /// <summary>
    /// For example, with introSample 1000 and loopSample 4000, a position of 5100 is moved back to
    /// 1100, so samples 1000 to 5000 keep repeating. Only the intro AudioSource is moved.
    /// </summary>
    public void sampleLoop() {
        for(int i=0; i<childNum; ++i) {
            if( BGMData[i].sampleLoopOn ) {
                if( BGMData[i].audio.timeSamples > BGMData[i].introSample+BGMData[i].loopSample ) {
                    BGMData[i].audio.timeSamples -= BGMData[i].loopSample;
                }
            }
        }
    }
    
    //BGMの再生
    public void playBGM(string name, bool initVolume = true) {
        for(int i=0; i<childNum; ++i) {
            if( BGMData[i].name == name ) {
                //ポーズ中だったら再生
                if( BGMData[i].isPause ) {
                    BGMData[i].isPlaying = true;
                    BGMData[i].isPause = false;

                    //ループを持っていなかったら
                    if( BGMData[i].loop == null || !EditorLoopFlag[i] ) {
                        BGMData[i].audio.PlayDelayed(this.noiseDelay);
                    }
                    else {
                        // A loop position above zero means the loop had already taken over before
                        // the pause, so only the loop resumes.
                        if( 0 < BGMData[i].loop.audio.timeSamples) {
                            //現在再生しているのはループだったら
                            BGMData[i].loop.audio.PlayDelayed(this.noiseDelay);
                        }
                        else {
                            //音が再開
                            BGMData[i].audio.PlayDelayed(this.noiseDelay);
                            //ループを止める
                            BGMData[i].loop.audio.Stop();

                            // The loop is rescheduled for the rest of the intro. For example, with
                            // a 10 s intro paused at 176400 samples at 44100 Hz (4 s) and an
                            // adjustment of 4410 samples at 44100 Hz (0.1 s), the loop starts
                            // after noiseDelay + 5.9 s.
                            BGMData[i].loop.audio.PlayDelayed(this.noiseDelay + (BGMData[i].audio.clip.length-((float)BGMData[i].audio.timeSamples/(float)BGMData[i].audio.clip.frequency)) - (float)EditorLoopAjust[i]/(float)BGMData[i].loop.audio.clip.frequency);
                        }
                    }
                    return;
                }

                // When true, the working volume goes back to its start value; the float overload
                // passes false so the volume it has just set survives.
                if( initVolume ) {
                    EditorVolume[i] = BGMData[i].initVolume;
                }

                //音量は個別管理-SE-BGM-システム
                float calcSESystemVol = this.transform.parent.GetComponent<SoundManager>().SoundVolume;
                float systemVol = calcSESystemVol*BGMVolume*this.SystemMuteVolume;
                BGMData[i].audio.volume = EditorVolume[i]*systemVol;

                //ループがあったら音量の統一をする
                if (BGMData[i].loop != null && EditorLoopFlag[i] ) {
                    // The loop source copies the intro's volume so the handover is not heard as a
                    // level jump.
                    BGMData[i].loop.volume = BGMData[i].audio.volume;
                }

                BGMData[i].audio.PlayDelayed(this.noiseDelay);
                BGMData[i].isPlaying = true;

                //ループがあったら再生 && ループフラグがあったら 
                if( BGMData[i].loop != null && EditorLoopFlag[i] ) {
                    BGMData[i].loop.loop = true;
                    // For example, with a 30 s intro clip and an adjustment of 2205 samples at
                    // 44100 Hz (0.05 s), the loop begins noiseDelay + 29.95 s from now and then
                    // repeats on its own.
                    BGMData[i].loop.PlayDelayed(this.noiseDelay + BGMData[i].audio.clip.length-(float)EditorLoopAjust[i]/(float)BGMData[i].loop.audio.clip.frequency);
                }
                return;
            }
        }
        // No clip matched, so nothing plays.
        Debug.LogError("There is NO sound file [" +name+ "]");
    }

    //BGMの再生（指定した音量で）
    public void playBGM(string name, float vol) {
        setVolume(name, vol);
        playBGM(name, false);
    }

    //音を停止
    public void stopAllBGM() {
        // initBGM also clears isPause and any pending fade, so the next playBGM starts from the
        // top rather than resuming.
        for(int i=0; i<childNum; ++i) {
            BGMData[i].audio.Stop();
            BGMData[i].isPlaying = false;
            if( BGMData[i].loop != null && EditorLoopFlag[i] ) {
                BGMData[i].loop.Stop();
            }
            initBGM(ref BGMData[i]);
        }
    }

    //名前から指定して、音を停止
    public void stopBGM(string name) {
        // Only the first entry with this name is stopped.
        for(int i=0; i<childNum; ++i) {
            if(BGMData[i].name == name) {
                BGMData[i].audio.Stop();
                BGMData[i].isPlaying = false;
                if( BGMData[i].loop != null && EditorLoopFlag[i] ) {
                    BGMData[i].loop.Stop();
                }
                initBGM(ref BGMData[i]);
                return;
            }
        }
        Debug.LogError("There is NO sound file [" +name+ "]");
    }

    //名前から指定して、ポーズ
    public void pauseBGM(string name) {
        // isPause is set even if the track was not sounding, so the next playBGM takes the resume
        // branch.
        for(int i=0; i<childNum; ++i) {
            if(BGMData[i].name == name) {
                if( BGMData[i].audio.isPlaying )
                {
                    BGMData[i].audio.Pause();
                }
                BGMData[i].isPlaying = false;
                BGMData[i].isPause = true;
                // A loop source that has not started yet is stopped, which leaves its position at
                // zero, so the resume branch in playBGM schedules it again after the rest of the
                // intro.
                if( BGMData[i].loop != null && EditorLoopFlag[i] ) {
                    if( BGMData[i].loop.audio.isPlaying ) {
                        BGMData[i].loop.Pause();
                    }
                    else {
                        BGMData[i].loop.Stop();
                    }
                }
            }
        }
    }

    //ポーズ
    public void pauseAllBGM() {
        // Every track is marked paused, including tracks that were never started, so a later
        // playBGM on any of them takes the resume branch.
        for(int i=0; i<childNum; ++i) {
            BGMData[i].audio.Pause();
            BGMData[i].isPlaying = false;
            BGMData[i].isPause = true;
            if( BGMData[i].loop != null && EditorLoopFlag[i] ) {
                BGMData[i].loop.Pause();
            }
        }
    }

    //初期化
    public void initVolume(string name) {
        for(int i=0; i<childNum; ++i) {
            if( BGMData[i].name == name ) {
                EditorVolume[i] = BGMData[i].initVolume;
            }
        }
    }

    //フェードアウトしているか
    public bool IsFadeOut(string name) {
        // Reports the fade-out flag of the last matching entry that is playing; it is false when
        // no match is playing.
        bool returnFlag = false;
        for(int i=0; i<childNum; ++i) {
            if( BGMData[i].name == name && BGMData[i].isPlaying) {
                returnFlag = BGMData[i].fadeOutFlag;
            }
        }
        return returnFlag;
    }

    //フェードインの準備
    public void fadeInPrepare(string name, float firstVol, float targetVol, float fadeTime) {
        for(int i=0; i<childNum ; ++i) {
            if( BGMData[i].name == name ) {
                BGMData[i].fadeInFlag = true;
                BGMData[i].fadeOutFlag = false;
                BGMData[i].targetVolume = targetVol;
                BGMData[i].firstVolume = firstVol;
                BGMData[i].fadeInTime = fadeTime;

                EditorVolume[i] = firstVol;
            }
        }
    }

    //フェードイン処理
    public void fadeIn() {
        for(int i=0; i<childNum ; ++i) {
            if( BGMData[i].fadeInFlag) {
                // A fade time of zero or less jumps straight to the target.
                if( BGMData[i].fadeInTime <= 0.0f ) {
                    BGMData[i].fadeInTime = 0.0f;
                    EditorVolume[i] = BGMData[i].targetVolume;
                }
                else {
                    float incVol = (BGMData[i].targetVolume - BGMData[i].firstVolume)*Time.deltaTime/BGMData[i].fadeInTime;

                    // A target below the start value gives a negative step; the fade is dropped
                    // and the volume stays at firstVol.
                    if( incVol < 0.0f) {
                        Debug.Log("Error in FadeInFunction of BGMManager");
                        BGMData[i].fadeInFlag = false;
                        continue;
                    }

                    EditorVolume[i] += incVol;
                }

                // Reaching the target clamps to it and ends the fade; targetVolume is reset to 0
                // for the next fade.
                if( EditorVolume[i] >= BGMData[i].targetVolume ) {
                    EditorVolume[i] = BGMData[i].targetVolume;
                    BGMData[i].targetVolume = 0.0f;
                    BGMData[i].fadeInFlag = false;
                    continue;
                }
                else if( EditorVolume[i] >= 1.0f ) {
                    EditorVolume[i] = 1.0f;
                    BGMData[i].targetVolume = 0.0f;
                    BGMData[i].fadeInFlag = false;
                }
            }
        }
    }

    //フェードアウトの準備
    public void fadeOutPrepare(string name, float firstVol, float targetVol, float fadeTime) {
        for(int i=0; i<childNum ; ++i) {
            if( BGMData[i].name == name && BGMData[i].isPlaying) {
                BGMData[i].fadeOutFlag = true;
                BGMData[i].fadeInFlag = false;
                BGMData[i].targetVolume = targetVol;
                BGMData[i].firstVolume = firstVol;
                BGMData[i].fadeOutTime = fadeTime;

                EditorVolume[i] = firstVol;
            }
        }
    }

    //すべてのBGMでフェードアウト
    public void fadeOutAllBGM() {
        // Each playing track fades from its current working volume to 0 over its own EditorFadeOut
        // time. Reaching 0 leaves the source playing silently.
        for(int i=0; i<childNum ; ++i) {
            if( BGMData[i].isPlaying ) {
                BGMData[i].fadeOutFlag = true;
                BGMData[i].fadeInFlag = false;
                BGMData[i].targetVolume = 0.0f;
                BGMData[i].firstVolume = EditorVolume[i];
                BGMData[i].fadeOutTime = EditorFadeOut[i];
            }
        }
    }

    //フェードアウト処理
    public void fadeOut() {
        for(int i=0; i<childNum ; ++i) {
            if( BGMData[i].fadeOutFlag) {
                if( BGMData[i].fadeOutTime <= 0.0f ) {
                    BGMData[i].fadeOutTime = 0.0f;
                    EditorVolume[i] = BGMData[i].targetVolume;
                }
                else {
                    float incVol = (BGMData[i].targetVolume - BGMData[i].firstVolume)*Time.deltaTime /BGMData[i].fadeOutTime;

                    // A target above the start value gives a positive step; the fade is dropped.
                    if( incVol > 0.0f) {
                        Debug.Log("Error in FadeOutFunction of BGMManager");
                        BGMData[i].fadeOutFlag = false;
                        continue;
                    }

                    EditorVolume[i] += incVol;
                }

                if( EditorVolume[i] <= BGMData[i].targetVolume) {
                    EditorVolume[i] = BGMData[i].targetVolume;
                    BGMData[i].targetVolume = 0.0f;
                    BGMData[i].fadeOutFlag = false;
                    continue;
                }
                else if( EditorVolume[i] <= 0.0f ) {
                    EditorVolume[i] = 0.0f;
                    BGMData[i].targetVolume = 0.0f;
                    BGMData[i].fadeOutFlag = false;
                }
            }
        }
    }

    //ボリューム
    public float getVolume(string name) {
        // Returns the working volume, not the final AudioSource volume, and 0 for an unknown name.
        for(int i=0; i<childNum ; ++i) {
            if(BGMData[i].name == name) {
                return EditorVolume[i];
            }
        }
        return 0.0f;
    }

    //ボリューム設定
    public void setVolume(string name, float vol) {
        for(int i=0; i<childNum; ++i) {
            if(BGMData[i].name == name) {
                EditorVolume[i] = vol;
            }
        }
    }

    //クロスフェードの時間
    public float getFadeInTime(string name) {
        // These two look up EditorFadeName, which Start fills with the clip names. An unknown name
        // returns 0, the same value as a zero fade time.
        for(int i=0; i<childNum; ++i) {
            if(EditorFadeName[i] == name) {
                return EditorFadeIn[i];
            }
        }
        return 0.0f;
    }

    //クロスフェードの時間
    public float getFadeOutTime(string name) {
        for(int i=0; i<childNum; ++i) {
            if(EditorFadeName[i] == name) {
                return EditorFadeOut[i];
            }
        }
        return 0.0f;
    }

    //システム・環境音の音量調整
    public void calcVolume() {
        // Runs every Update, so any volume set directly on these AudioSources is replaced each
        // frame.
        float calcSESystemVol = this.transform.parent.GetComponent<SoundManager>().SoundVolume;
        float systemVol = calcSESystemVol*BGMVolume*this.SystemMuteVolume;

        for(int i=0; i<childNum; ++i) {
            BGMData[i].audio.volume = systemVol*EditorVolume[i];
            //ループがあったら音量の統一をする
            if( BGMData[i].loop != null && EditorLoopFlag[i] ) {
                BGMData[i].loop.volume = BGMData[i].audio.volume;
            }
        }
    }

    //ループカウント
    //どっちがループしているのか分からないときもある。
    //とりあえず最初のループだけは拾える
    private void CalcLoopCnt(int index) {

        if( BGMData[index].audio.isPlaying == false ) {
            BGMData[index].loopCnt = 0;
            if( BGMData[index].loop == null ) {
                return;
            }
            if( BGMData[index].loop.audio.isPlaying == false ) {
                return;
            }

            if(BGMData[index].oldTimeSampleLoop > BGMData[index].loop.audio.timeSamples) {
                BGMData[index].loopCntLoop++;
            }
            BGMData[index].oldTimeSampleLoop = BGMData[index].loop.audio.timeSamples;
        }

        if(BGMData[index].oldTimeSample > BGMData[index].audio.timeSamples) {
            BGMData[index].loopCnt++;
        }
        BGMData[index].oldTimeSample = BGMData[index].audio.timeSamples;

    }

    /// <summary>
    /// For a track with a loop child whose intro has stopped, this returns the loop source's count;
    /// otherwise it returns the intro's count. An unknown name returns -1.
    /// </summary>
    public int GetLoopCount(string name) {

        for(int i=0; i<childNum; ++i) {
            if(BGMData[i].name == name) {
                if( BGMData[i].loop != null) {
                    if( BGMData[i].audio.isPlaying == false ) {
                        return BGMData[i].loopCntLoop;
                    }
                    return BGMData[i].loopCnt;
                }
                return BGMData[i].loopCnt;
            }
        }

        Debug.Log("!!! Not Found AudioSource : " + name);
        return -1;
    }

    //ビートカウント
    private int CalcBeatCnt(AudioSource audio, int bpm) {
        if( audio.isPlaying == false ) {
            return 0;
        }
        int beatCnt = 0;
        float perBeatSample = audio.clip.frequency / (bpm/60.0f);
		
        beatCnt = (int)(audio.timeSamples / perBeatSample);
		
        return beatCnt;
    }

    /// <summary>
    /// For a track with a loop child, this returns the intro's beat count while the intro plays and
    /// the loop's count otherwise. An unknown name returns -1.
    /// </summary>
    public int GetBeatCount(string name) {

        for(int i=0; i<childNum; ++i) {
            if(BGMData[i].name == name) {
                if( BGMData[i].loop != null) {
                    if( BGMData[i].audio.isPlaying ) {
                        return BGMData[i].beatCnt;
                    }
                    return BGMData[i].beatCntLoop;
                }
                return BGMData[i].beatCnt;
            }
        }
        
        Debug.Log("!!! Not Found AudioSource : " + name);
        return -1;
    }
}
