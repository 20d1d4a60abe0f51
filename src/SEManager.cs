/*
 * Plays sound effects held as child objects of this object, each with an AudioSource and keyed by
 * clip name, with fades and sample looping that work as in the music manager. A track flagged in
 * IsParallelPlayLimited gets a fixed ring of cloned AudioSources in Start. playSE hands out the
 * next slot in turn and returns its index as a handle for stopSE and updatePosition. Starting or
 * stopping a busy slot goes through coroutines that halve its volume for one frame first, and
 * parallelLock keeps calcVolume and the other coroutines off a slot while that happens. Update
 * wraps looped tracks, applies volumes from EditorVolume and then steps fades.
 */
using UnityEngine;
using System.Collections;

public class SEManager : Singleton<SEManager> {

    /// <summary>
    /// Runtime state for one effect. The parallel arrays are references, so a copy of this struct
    /// passed to a coroutine still reaches the same slots.
    /// </summary>
    public struct SE {
        public float fadeInTime;		//フェードインにかかる時間
        public float fadeOutTime;		//フェードアウト
        public bool  fadeInFlag;		//フェードインのフラグ
        public bool  fadeOutFlag;		//フェードアウト
        public float targetVolume;
        public float firstVolume;		//最初のボリューム
        public float initVolume;		//初期化するときのボリューム
        public bool  isPlaying;
        public string name;
        public GameObject audioObject;
        public AudioSource audio;
        public GameObject[] parallelObject;
        public AudioSource[] parallelPlay;
        /// <summary>
        /// True while a coroutine is handling a slot; calcVolume skips locked slots, and play or
        /// stop requests wait or are dropped.
        /// </summary>
        public bool[] parallelLock;
        /// <summary>
        /// Index of the slot the next limited playSE will use; it wraps back to 0 after the last
        /// slot.
        /// </summary>
        public int  parallelIndex;
        public bool sampleLoopOn;
        public int introSample;
        public int loopSample;
    }

    public int childNum;
    public SE[]	SEData;		//構造体配列

    [Range(0.0f, 1.0f)]
    public float SEVolume = 1.0f;

    //SE
    private static int childMaxNumSE = 30;
    /// <summary>
    /// One working volume per effect, shared by its main source and all its parallel slots.
    /// </summary>
    public float[]  EditorVolume                = new float[childMaxNumSE];
    public string[] EditorFadeName              = new string[childMaxNumSE];
    public float[]  EditorFadeIn                = new float[childMaxNumSE];
    public float[]  EditorFadeOut               = new float[childMaxNumSE];
    public bool[]   EditorSampleLoopOn          = new bool [childMaxNumSE];
    public int[]    EditorIntroSample           = new int  [childMaxNumSE];
    public int[]    EditorLoopSample            = new int  [childMaxNumSE];
    /// <summary>
    /// Marks effects that play through a ring of EditorParallelPlayLimit cloned sources instead of
    /// their single source.
    /// </summary>
    public bool[]   IsParallelPlayLimited       = new bool [childMaxNumSE];
    public int[]    EditorParallelPlayLimit     = new int  [childMaxNumSE];

    private float SystemMuteVolume;
    private bool  SystemMute;

    public int getChildMax() {
        return childMaxNumSE;
    }

    //システム設定終了時に使う // trueのとき：ミュート
    public bool GetSystemMute() {
        return SystemMute;
    }
    /// <summary>
    /// Takes effect at the next calcVolume, which runs every Update.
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
    /// A second instance removes only this component; the instance that stays keeps its GameObject
    /// across scene loads.
    /// </summary>
    public void Awake () {
        this.SystemMuteVolume = 1.0f;
        if (this != Singleton<SEManager>.Instance)
        {
            Debug.Log("SEManager.cs Awake() : SEManager is already instantiated.");
            Destroy(this);
            return;
        }
        
        DontDestroyOnLoad( gameObject );
    }

    // Use this for initialization
    void Start() {

        childNum = transform.childCount;
        SEData = new SE[ childNum ];
        for( int i=0; i<childNum; ++i) {
            initSE(ref SEData[i]);
            SEData[i].audioObject = transform.GetChild(i).gameObject;
            SEData[i].audio = SEData[i].audioObject.GetComponent<AudioSource>();
            // The clip name is the key used by every name-based call.
            SEData[i].name = SEData[i].audio.clip.name;

            SEData[i].initVolume = EditorVolume[i];
            SEData[i].audio.playOnAwake = false;
            SEData[i].audio.Stop();

            //並列かどうか
            if( IsParallelPlayLimited[i] ) {
                //SEdataの領域確保
                SEData[i].parallelObject    = new GameObject[EditorParallelPlayLimit[i]];
                SEData[i].parallelPlay      = new AudioSource[EditorParallelPlayLimit[i]];
                SEData[i].parallelLock      = new bool[EditorParallelPlayLimit[i]];
                SEData[i].parallelIndex     = 0;
                //ゲームオブジェクトはCloneで複製
                for( int j=0; j<EditorParallelPlayLimit[i]; ++j) {
                    // Each clone copies the child object, including its AudioSource settings and
                    // clip.
                    SEData[i].parallelObject[j] = Instantiate(SEData[i].audioObject) as GameObject;
                    SEData[i].parallelPlay[j]   = SEData[i].parallelObject[j].GetComponent<AudioSource>();
                    SEData[i].parallelPlay[j].playOnAwake = false;
                    SEData[i].parallelPlay[j].Stop();
                    SEData[i].parallelLock[j]   = false;
                }

                // Clones are parented only after all of them exist; parenting inside the first
                // loop would make each later clone copy the earlier ones as children.
                for( int j=0; j<EditorParallelPlayLimit[i]; ++j) {
                    //親子関係
                    SEData[i].parallelObject[j].transform.parent = SEData[i].audioObject.transform;
                }
            }

            // Sample-loop settings are copied here, and sampleLoop reads only these copies.
            SEData[i].sampleLoopOn      = EditorSampleLoopOn[i];
            SEData[i].introSample       = EditorIntroSample[i];
            SEData[i].loopSample        = EditorLoopSample[i];
        }
    }

    //構造体の初期化
    void initSE( ref SE data ) {
        // Leaves the parallel arrays and parallelIndex alone, so stopping an effect keeps its
        // slots usable.
        data.fadeInTime     = 0.0f;
        data.fadeOutTime    = 0.0f;
        data.fadeInFlag     = false;
        data.fadeOutFlag    = false;
        data.targetVolume   = 0.0f;
        data.firstVolume    = 0.0f;
        data.isPlaying      = false;
    }

    // Update is called once per frame
    void Update() {
        this.sampleLoop();
        calcVolume();
        fadeIn();
        fadeOut();
    }

    //サンプルループ
    public void sampleLoop() {
        for(int i=0; i<childNum; ++i) {
            if( SEData[i].sampleLoopOn ) {
                Debug.Log(SEData[i].name + " : " + SEData[i].audio.timeSamples);
                if( SEData[i].audio.timeSamples > SEData[i].introSample+SEData[i].loopSample ) {
                    SEData[i].audio.timeSamples -= SEData[i].loopSample;
                }
            }
        }
    }
    
    //並列再生させない、特定の位置で
    public void playSingleSE(string name, Vector3 position) {
        for(int i=0; i<childNum; ++i) {
            if( SEData[i].name == name ) {
                //鳴っている音がある際は再生しない、
                if( SEData[i].audio.isPlaying ) {
                    return;
                }

                SEData[i].audio.gameObject.transform.position = position;
                SEData[i].audio.Play();
                SEData[i].isPlaying = true;
                return;
            }
        }
        Debug.LogError("There is NO sound file [" +name+ "]");
    }

    //並列再生させない
    public void playSingleSE(string name) {
        // Plays at this manager's position.
        playSingleSE(name, transform.position);
    }

    //SEの再生
    public int playSE(string name, Vector3 position) {
        for(int i=0; i<childNum; ++i) {
            if( SEData[i].name == name ) {

                //並列回数に制限
                if( IsParallelPlayLimited[i] ) {
                    int index = SEData[i].parallelIndex;
                    int returnIndex = index;    //戻り値用
                    // The coroutine runs up to its first yield at once, so it reads parallelIndex
                    // before the increment below and plays that slot.
                    StartCoroutine("DenoisePlaySE", SEData[i]);
                    SEData[i].isPlaying = true;
                    SEData[i].parallelPlay[index].transform.position = position;

                    index++;
                    if ( index >= EditorParallelPlayLimit[i] ) {
                        index = 0;
                    }
                    //鳴らしたもの位置情報を記録
                    SEData[i].parallelIndex = index;
                    return returnIndex;
                }
                else {
                    SEData[i].audio.gameObject.transform.position = position;
                    SEData[i].audio.Play();
                    SEData[i].isPlaying = true;
                    return -1;
                }
            }
        }
        Debug.LogError("There is NO sound file [" +name+ "]");
        return -1;
    }

    //並列時のポップノイズ削減メソッド
    IEnumerator  DenoisePlaySE(SE data) {
        // A locked slot drops the request and nothing plays. A slot that is still sounding is
        // halved for one frame, silenced and stopped before restarting, and it starts at zero
        // volume until the next calcVolume restores it.
        int index = data.parallelIndex;
        if( data.parallelLock[index] == false ) {
            data.parallelLock[index] = true;
            if( data.parallelPlay[index].isPlaying ) {
                data.parallelPlay[index].volume *= 0.5f;
                yield return null;
                data.parallelPlay[index].volume = 0.0f;
                data.parallelPlay[index].Stop();
            }
            data.parallelPlay[index].Play();
            data.parallelLock[index] = false;
        }
    }

    //Transform指定のないSEの再生
    public int playSE(string name) {
        return playSE(name, transform.position);
    }

    //Transform指定のない音量操作ありSEの再生
    public int playSE(string name, float volume) {
        // The volume set here stays as the effect's working volume for later plays.
        setVolume(name, volume);
        return playSE(name);
    }

    //音を停止
    public void stopSE(string name) {
        for(int i=0; i<childNum; ++i) {
            if(SEData[i].name == name) {
                SEData[i].audio.Stop();
                SEData[i].isPlaying = false;
                initSE(ref SEData[i]);
                // Each slot is stopped through its own coroutine, so slots that are busy stop once
                // they are free.
                if( IsParallelPlayLimited[i] ) {
                    for( int j=0; j<EditorParallelPlayLimit[i]; ++j) {
                        StartCoroutine(DenoiseStopSE(SEData[i], j));
                    }
                }
                return;
            }
        }
        Debug.LogError("There is NO sound file [" +name+ "]");
    }

    //音を停止、並列して再生用
    public void stopSE(string name, int handle) {
        // An unknown name or an unlimited effect is ignored without logging.
        for(int i=0; i<childNum; ++i) {
            if(SEData[i].name == name) {
                if( IsParallelPlayLimited[i] ) {
                    StartCoroutine(DenoiseStopSE(SEData[i], handle));
                }
            }
        }
    }

    //すべての音を停止
    public void stopAllSE() {
        for(int i=0; i<childNum; ++i) {
            SEData[i].audio.Stop();
            SEData[i].isPlaying = false;
            initSE(ref SEData[i]);
            if( IsParallelPlayLimited[i] ) {
                for( int j=0; j<EditorParallelPlayLimit[i]; ++j) {
                    StartCoroutine(DenoiseStopSE(SEData[i], j));
                }
            }
        }
    }

    //ポップノイズを防ぎつつ、止める
    IEnumerator DenoiseStopSE(SE data, int index) {
        // Waits for any other coroutine on the slot, then halves the volume for one frame before
        // stopping; calcVolume restores the level once the lock is released.
        while( data.parallelLock[index] ) {
            yield return null;
        }
        data.parallelLock[index] = true;
        data.parallelPlay[index].volume *= 0.5f;
        yield return null;
        data.parallelPlay[index].Stop();
        data.parallelLock[index] = false;
    }

    //初期化
    public void initVolume(string name) {
        for(int i=0; i<childNum; ++i) {
            if( SEData[i].name == name ) {
                EditorVolume[i] = SEData[i].initVolume;
            }
        }
    }

    //フェードインの準備
    public void fadeInPrepare(string name, float firstVol, float targetVol, float fadeTime) {
        // Unlike the music manager, this needs isPlaying, which only the stop methods clear, so an
        // effect that ended on its own still counts as playing.
        for(int i=0; i<childNum ; ++i) {
            if( SEData[i].name == name && SEData[i].isPlaying) {
                SEData[i].fadeInFlag = true;
                SEData[i].fadeOutFlag = false;
                SEData[i].targetVolume = targetVol;
                SEData[i].firstVolume = firstVol;
                SEData[i].fadeInTime = fadeTime;

                EditorVolume[i] = firstVol;
            }
        }
    }

    //フェードイン処理
    public void fadeIn() {
        for(int i=0; i<childNum ; ++i) {
            if( SEData[i].fadeInFlag) {
                if( SEData[i].fadeInTime <= 0.0f ) {
                    SEData[i].fadeInTime = 0.0f;
                    EditorVolume[i] = SEData[i].targetVolume;
                }
                else {
                    float incVol = (SEData[i].targetVolume - SEData[i].firstVolume)*Time.deltaTime /SEData[i].fadeInTime;

                    if( incVol < 0.0f) {
                        Debug.Log("Error in FadeInFunction of SEManager");
                        SEData[i].fadeInFlag = false;
                        continue;
                    }

                    EditorVolume[i] += incVol;
                }

                if( EditorVolume[i] >= SEData[i].targetVolume ) {
                    EditorVolume[i] = SEData[i].targetVolume;
                    SEData[i].targetVolume = 0.0f;
                    SEData[i].fadeInFlag = false;
                    continue;
                }
                else if( EditorVolume[i] >= 1.0f ) {
                    EditorVolume[i] = 1.0f;
                    SEData[i].targetVolume = 0.0f;
                    SEData[i].fadeInFlag = false;
                }
            }
        }
    }

    //フェードアウトの準備
    public void fadeOutPrepare(string name, float firstVol, float targetVol, float fadeTime) {
        for(int i=0; i<childNum ; ++i) {
            if( SEData[i].name == name && SEData[i].isPlaying) {
                SEData[i].fadeOutFlag = true;
                SEData[i].fadeInFlag = false;
                SEData[i].targetVolume = targetVol;
                SEData[i].firstVolume = firstVol;
                SEData[i].fadeOutTime = fadeTime;

                EditorVolume[i] = firstVol;
            }
        }
    }

    //フェードアウト処理
    public void fadeOut() {
        for(int i=0; i<childNum ; ++i) {
            if( SEData[i].fadeOutFlag) {
                if( SEData[i].fadeOutTime <= 0.0f ) {
                    SEData[i].fadeOutTime = 0.0f;
                    EditorVolume[i] = SEData[i].targetVolume;
                }
                else {
                    float incVol = (SEData[i].targetVolume - SEData[i].firstVolume)*Time.deltaTime /SEData[i].fadeOutTime;

                    if( incVol > 0.0f) {
                        Debug.Log("Error in FadeOutFunction of SEManager");
                        SEData[i].fadeOutFlag = false;
                        continue;
                    }

                    EditorVolume[i] += incVol;
                }

                if( EditorVolume[i] <= SEData[i].targetVolume) {
                    EditorVolume[i] = SEData[i].targetVolume;
                    SEData[i].targetVolume = 0.0f;
                    SEData[i].fadeOutFlag = false;
                    continue;
                }
                else if( EditorVolume[i] <= 0.0f ) {
                    EditorVolume[i] = 0.0f;
                    SEData[i].targetVolume = 0.0f;
                    SEData[i].fadeOutFlag = false;
                }
            }
        }
    }

    //ボリューム
    public float getVolume(string name) {
        // Returns the working volume, or 0 for an unknown name.
        for(int i=0; i<childNum ; ++i) {
            if(SEData[i].name == name) {
                return EditorVolume[i];
            }
        }
        return 0.0f;
    }

    //ボリューム設定
    public void setVolume(string name, float vol) {
        for(int i=0; i<childNum; ++i) {
            if(SEData[i].name == name) {
                EditorVolume[i] = vol;
            }
        }
    }

    //クロスフェードの時間
    public float getFadeInTime(string name) {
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
        // Output volume is the parent's SoundManager.SoundVolume times SEVolume times the mute
        // factor times EditorVolume, so a parent with a SoundManager component is needed.
        float calcSESystemVol = this.transform.parent.GetComponent<SoundManager>().SoundVolume;
        float systemVol = calcSESystemVol*SEVolume*this.SystemMuteVolume;
        for(int i=0; i<childNum; ++i) {
            SEData[i].audio.volume = systemVol*EditorVolume[i];

            if( IsParallelPlayLimited[i] ) {
                for( int j=0; j<EditorParallelPlayLimit[i]; ++j) {
                    // Locked slots are skipped so the halving done by a coroutine is not
                    // overwritten during its frame.
                    if( SEData[i].parallelLock[j] == false ) {
                        SEData[i].parallelPlay[j].volume = systemVol*EditorVolume[i];
                    }
                }
            }
        }
    }

    //オブジェクトに追従するSEを作ることを目的とした、位置調整メソッド
    public void updatePosition(string name, Vector3 pos) {
        // Moves only the main source, so effects played through parallel slots need the handle
        // overload.
        for( int i=0; i<childNum; ++i) {
            if(SEData[i].name == name && SEData[i].isPlaying == true) {
                SEData[i].audio.transform.position = pos;
            }
        }
    }

    //オブジェクトに追従するSEを作ることを目的とした、位置調整メソッド
    //同時再生対応
    public void updatePosition(string name, Vector3 pos, int handle) {
        for( int i=0; i<childNum; ++i) {
            if(SEData[i].name == name && SEData[i].isPlaying == true) {
                // Handles outside 0 to the limit minus 1, including the -1 returned for unlimited
                // effects, are ignored.
                if( IsParallelPlayLimited[i] && EditorParallelPlayLimit[i] > handle && handle >= 0) {
                    SEData[i].parallelPlay[handle].transform.position = pos;
                }
            }
        }
    }
}
