/*
 * Declares shared enums for cards, directions, gimmicks, levels, play modes and states, along with
 * sound file name constants, stage timing constants and a table struct. The submit managers play
 * SE_UI_CANCEL from here.
 */
using UnityEngine;

namespace zalreren
{
	//カードのタイプ
	public enum eCard{
		Star,
		Moon,
		Sun,
	};

	//ギミックの方向
	public enum eDirection{
		/// <summary>
		/// None is -1, so the four real directions are numbered 0 to 3 and None lies outside that
		/// range.
		/// </summary>
		None = -1, Left = 0, Right, Up, Down,
	};

	//ギミックの種類
	public enum eGimmick{
		Color,
		Lever,
		Route,
		Card,
		Slot,
		Angle,
	};

	//ステージのレベル
	public enum eLevel{
		Level0,
		Level1,
		Level2,
		Level3,
		Level4
	};

	//ゲームのモード
	public enum PLAY_MODE
	{
		/// <summary>
		/// UNDECIDE has value 0, so an unset PLAY_MODE field defaults to it.
		/// </summary>
		UNDECIDE,
		CHALLENGE,
		ENDLESS
	};



	//ギミックのステータス
	public enum eGimmickState{
		/// <summary>
		/// Wait has value 0 and is therefore the default for an unset eGimmickState.
		/// </summary>
		Wait,
		Demo,
		Play,
		Clear,
		Failure,
		End,
		TimeUp
	};

	//OxanaのAI用変数
	public enum ROUTE_DIR
	{
		UP,
		DOWN,
		LEFT,
		RIGHT,
		NO_ROUTE,
	};

	//Musicフォルダの中にあるSEやBGMのファイル名
	public struct SOUND_FILE
    {
	    /// <summary>
	    /// Each value is a file name string handed to the sound player, the same way
	    /// Sound.SE.playSE receives SE_UI_CANCEL. It must match the asset's name exactly.
	    /// </summary>
	    public const string SE_GOOD = "fx_good_my_b_01";
	    public const string SE_BAD = "fx_bad_my_f_01";
		public const string SE_TREASURE_IN = "fx_good_treasure_my_a_01";
	    public const string SE_TELOP_IN = "ui_telop_gamestart_arab_my_a_01";
	    public const string SE_RESULT_CLEAR = "ui_telop_result_good_my_b_01";
	    public const string SE_RESULT_FAIL = "ui_telop_result_bad_my_b_01";
	    public const string SE_RESULT_SCORE = "ui_telop_result_score_my_d_01";
	    public const string SE_STAGE_SELECT_UNLOCK = "fx_good_unlock_my_a_01";
	    public const string SE_STAGE_SELECT_CLEAR = "fx_good_clear_my_a_01";
	    public const string SE_GIMMICK_FIRE = "fx_fire_my_a_01";
	    public const string SE_GIMMICK_STONE_A = "foley_movement_stone_my_a_01";
	    public const string SE_GIMMICK_STONE_B1 = "foley_movement_stone_my_b_01";
	    public const string SE_GIMMICK_STONE_B2 = "foley_movement_stone_my_b_02";
	    public const string SE_GIMMICK_STONE_B3 = "foley_movement_stone_my_b_03";
	    public const string SE_GIMMICK_STONE_C1 = "foley_movement_stone_my_c_01";
	    public const string SE_GIMMICK_SLOT = "foley_movement_slot_my_a_01";
	    public const string SE_GIMMICK_CLOCK = "foley_movement_clock_my_a_01";
	    public const string SE_GIMMICK_SHINING = "fx_shining_my_d_01";
	    public const string SE_UI_ENTER = "ui_touch_enter_my_f_01";
	    public const string SE_UI_CANCEL = "ui_touch_cancel_e_my_a_01";

	    public const string SE_SMOKE = "fx_smoke_my_a_01";
	    public const string SE_SMOKE_CLOSE = "fx_smoke_my_b_01";

	    public const string JINGLE_GAMEOVER = "j_miss_arabian";
	    public const string JINGLE_CLEAR = "j_clear_arabian";
	    public const string BGM_TITLE = "m00_title_arabian_intro_loop_sus";
	    public const string BGM_STAGE = "m01_stage_arabian_intro_loop_sus";

    }


    public static class StageData
    {
        public const float stageMoveTime = 0.5f;

        // 吹き出し拡縮にかかる時間（秒）
        public const float balloonScaleTime = 0.25f;

        public const float stageInitTime = 0.4f;
    }

    //チャレンジモードのゲームステータス
    public enum eChallengeState
    {
        Setup,
        Play,
        CharaAnimOut,
        CharaAnimMovingIn,
        CharaAnimIn,
        Move,
        StageClear,
        GameOver
    };
    /// <summary>
    /// Internal, so it is visible only within this assembly. It pairs a table object with its
    /// square objects.
    /// </summary>
    internal struct TABLE 
	{
		public GameObject Table;
        public GameObject[] Square;
	};
}
