/*
 * Loads and saves player data through PlayerPrefs. This covers SE and BGM volume, the player name,
 * both challenge clear counters, the best score and treasure count, a ranking of rankingMaxNum
 * scores with names, and one best score per challenge stage. Start reads every value, falling back
 * to a default when a key is missing, and pushes the volumes to Sound. It then fills the ranking
 * and challenge lists. The setters update the field and its saved key together.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace zalreren
{
	/**
	 * @class	GameData
	 * @brief	ゲームのデータを管理するクラス
	 */
	public class GameData : MonoBehaviour {
		//---------------//
		//  定数are here //
		//---------------//

		// セーブキー
		private const string MY_RANK_KEY = "zalreren_ranking";
		private const string MY_BEST_SCORE_KEY = "zalreren_best_score";
		private const string MY_BEST_TREASURE_KEY = "zalreren_best_treasure";
		private const string MY_NAME_KEY = "zalreren_name";
		private const string MY_SE_KEY = "zalreren_se";
		private const string MY_BGM_KEY = "zalreren_bgm";
		/// <summary>
		/// The two clear counters are stored separately, so the number of stages cleared and the
		/// number whose clear performance was shown can differ.
		/// </summary>
		private const string MY_CHALLENGE_CLEAR_KEY = "zalreren_challenge_clear";
		private const string MY_CHALLENGE_CLEAR_PERFORM_KEY = "zalreren_challenge_clear_perform";

		private const string MY_CHALLENGE_SCORE = "zalreren_challenge_score";
		//----------//
		//  変数are here //
		//----------//
		/** 自己最高得点 */
		private 		int 		myBestScore = 0;
		/** 自己最高お宝獲得数 */
		private 		int 		myBestTreasure = 0;
	
		/** プレイ名 */
		private 		string 		myName;
		/** 効果音音量 */
		private 		float 		mySE;
		/** BGM音量 */
		private 		float 		myBGM;
		/** クリア済みのステージ数 */
		private			int			myClearStageNum = 0;
		/** クリア確認済みのステージ数 */
		private			int			myClearPerformNum = 0;
		/** ランキングスコア */
		public ArrayList scores = new ArrayList();
		/** 名前リスト */
		public List<string> rankingNames = new List<string>();
		/** チャレンジモードで獲得したスコア */
		public ArrayList challengeScores = new ArrayList();

		/** ランキング表示最大値 */
		public int rankingMaxNum = 10;
		/** チャレンジステージ最大値 */
		public int challengMaxStage = 18;

		//=======//
		// method//
		//=======//

		/**
		 * @brief プレイ名のゲッター
		 */
		public string getMyName() {
			return myName;
		}

		/**
		 * @brief	初期化関数
		 */
		void Start () {
			// 効果音
			if (PlayerPrefs.HasKey (MY_SE_KEY)) {
				mySE = PlayerPrefs.GetFloat (MY_SE_KEY);
			} else {
				// On first run, full volume is written back, so later runs take the stored branch;
				// a missing name, by contrast, is not saved.
				mySE = 1.0f;
				PlayerPrefs.SetFloat (MY_SE_KEY, mySE);
			}

			// BGM音量
			if (PlayerPrefs.HasKey (MY_BGM_KEY)) {
				myBGM = PlayerPrefs.GetFloat (MY_BGM_KEY);
			} else {
				myBGM = 1.0f;
				PlayerPrefs.SetFloat (MY_BGM_KEY, myBGM);
			}
			
			// 名前
			if (PlayerPrefs.HasKey (MY_NAME_KEY)) {
				// 保存しているキーがあるなら
				myName = PlayerPrefs.GetString(MY_NAME_KEY);
			} else {
				// 保存しているキーがないなら
				myName = NameBox.defaultName;
			}

			// チャレンジモードのステージクリア数
			if (PlayerPrefs.HasKey (MY_CHALLENGE_CLEAR_KEY)) {
				// 保存しているキーがあるなら
				myClearStageNum = PlayerPrefs.GetInt (MY_CHALLENGE_CLEAR_KEY);
			} else {
				// 保存しているキーがないなら
				myClearStageNum = 0;
			}
			
			// チャレンジモードのクリア演出済みのステージ数
			if (PlayerPrefs.HasKey (MY_CHALLENGE_CLEAR_PERFORM_KEY)) {
				// 保存しているキーがあるなら
				myClearPerformNum = PlayerPrefs.GetInt (MY_CHALLENGE_CLEAR_PERFORM_KEY);
			} else {
				// 保存しているキーがないなら
				myClearPerformNum = 0;
			}

			// 自己最高得点	
			if (PlayerPrefs.HasKey (MY_BEST_SCORE_KEY)) {
				// 保存しているキーがあるなら
				myBestScore = PlayerPrefs.GetInt (MY_BEST_SCORE_KEY);
			} else {
				// 保存しているキーがないなら
				myBestScore = 0;
			}
			
			// 自己最高お宝獲得数
			if (PlayerPrefs.HasKey (MY_BEST_TREASURE_KEY)) {
				// 保存しているキーがあるなら
				myBestTreasure = PlayerPrefs.GetInt (MY_BEST_TREASURE_KEY);
			} else {
				// 保存しているキーがないなら
				myBestTreasure = 0;
			}

			// Volumes reach Sound only after both are loaded; SaveSE and SaveBGM keep Sound in
			// step after that.
			Sound.SE.SEVolume = mySE;
			Sound.BGM.BGMVolume = myBGM;
			
			//ランキング用配線の初期化
			initScores();

			// チャレンジモードでの最高得点の初期化
			initChallengeScores();
		}
		
		/**
		 * @brief	ランキング用配線の初期化関数
		 */
		public void initScores(){
			// Keys are 1-based: rank 1 uses "zalreren_ranking_1" and "zalreren_ranking_name_1",
			// and index 0 of scores and rankingNames holds rank 1.
			for(int i = 0; i < rankingMaxNum; i++){
				
				int score;
				string name;
				string scoreKey = "zalreren_ranking_" + (i+1).ToString();
				string nameKey = "zalreren_ranking_name_" + (i+1).ToString();
				
				// 名前
				if( PlayerPrefs.HasKey( nameKey ) ){
					name = PlayerPrefs.GetString (nameKey);
				}
				else{
					// A missing rank gets a placeholder name "Zakera_1", "Zakera_2", and so on,
					// and a score of 0. Starting from empty lists, both hold rankingMaxNum entries
					// after Start.
					name = "Zakera_" + (i+1).ToString();
				}
				// ランキング
				if( PlayerPrefs.HasKey( scoreKey ) ){
					score = PlayerPrefs.GetInt (scoreKey);
				}
				else{
					score = 0;
				}
				// The int is boxed into the ArrayList, so readers must cast back with (int).
				scores.Add (score);
				rankingNames.Add (name);
				
			}
		}

		/**
		 * @brief	チャレンジモード用配線の初期化関数
		 */
		public void initChallengeScores() {
			// Index i of challengeScores holds stage i+1, saved under "zalreren_challenge_score_"
			// plus the stage number.
			for( int i = 0; i < challengMaxStage; i++ ) {
				
				int score;
				string key = "zalreren_challenge_score_" + ( i + 1 ).ToString();
				
				// ランキング
				if( PlayerPrefs.HasKey( key ) ){
					score = PlayerPrefs.GetInt (key);
				} else {
					score = 0;
				}
				challengeScores.Add (score);
				
			}
		}

		/**
		 * @brief	スコアのセット
		 */
		public void setRank(int score){
			// ランキング更新
			scores.Add (score);
			// The name is added together with the score, so the two lists stay aligned through
			// Sort.
			rankingNames.Add (myName);
			Sort ();

			// Hideかまったくランク外から入った場合のことを考えてループし、全部記録しておく
			for (int i = 0; i < rankingMaxNum; i++) {
				// スコア
				string scoreKey = "zalreren_ranking_" + (i+1).ToString();
				// Every slot is rewritten, not just the new one, because an insertion can shift
				// every rank below it. Example with 10 stored scores: adding an 11th and sorting
				// gives 11 entries. Slots 1–10 are saved, and the lowest entry is dropped by the
				// trim below.
				PlayerPrefs.SetInt (scoreKey, (int)scores[i]);
				// 名前
				string nameKey = "zalreren_ranking_name_" + (i+1).ToString();
				PlayerPrefs.SetString( nameKey,  rankingNames[i] );
			}
			
			// ランキング件数を削除
			while (scores.Count > rankingMaxNum) {
				scores.RemoveAt (scores.Count - 1);
			}
			while (rankingNames.Count > rankingMaxNum) {
				rankingNames.RemoveAt ( rankingNames.Count - 1 );
			}
		}

		/**
		 * @brief	スコアのソート関数
		 */
		private void Sort () {
			// Sorts descending by selection on copies. Each pass finds the largest remaining
			// score, copies that score and its name into position j, and marks the slot with -1.
			int[] array = new int[scores.Count];
			int[] sortedArray = new int[scores.Count];
			
			string[] nameArray = new string[rankingNames.Count];
			string[] sortedNameArray = new string[rankingNames.Count];
			
			for (int i = 0; i < scores.Count; i++) {
				array[i] = (int)scores[i];
				sortedArray[i] = (int)scores[i];
				
				nameArray[i] = rankingNames[i];
				sortedNameArray[i] = rankingNames[i];
			}
			
			// Relies on rankingNames having at least as many entries as scores, since the name
			// arrays are indexed with the same positions.
			for (int j = 0; j < scores.Count; j++) {
				int maxID = getMaxID(array);
				sortedArray[j] = array[maxID];
				sortedNameArray[j] = nameArray[maxID];
				// 値の書き換え
				array[maxID] = -1;
			}
			
			for (int i = 0; i < scores.Count; i++) {
				scores[i] = sortedArray[i];
				rankingNames[i] = sortedNameArray[i];
			}
		}

		/**
		 * @brief スコアのmax値算出
		 */
		private int getMaxID( int[] list ) {
			// マックスの値が入る。
			int maxValue = -1;
			// インデックスを取る。
			int maxID = -1;
			
			// The strict > keeps the earliest index among equal values; an empty array returns -1.
			for(int i = 0;i < list.Length; i++){
				// 最初はとにかく値を入れてやる
				if( i == 0 ){
					maxValue = list[i];
					maxID = i;
				}
				
				if ( list[i] > maxValue) {
					maxValue = list[i];
					maxID = i;
				}
			}
			return maxID;
		}

        // 自己ベスト更新
		public void setBestScore(int score, int treasure) {
			// まだ規定値の得点に満たないなら
			if(score < myBestScore) {
				// A score equal to the best still passes, so on a tie the treasure count is
				// overwritten with the newer run's.
				return;
			}

			// 得点を更新
			myBestScore = score;
			myBestTreasure = treasure;
			PlayerPrefs.SetInt (MY_BEST_SCORE_KEY, myBestScore);
			PlayerPrefs.SetInt (MY_BEST_TREASURE_KEY, myBestTreasure);
		}

		/**
		 * @brief	チャレンジモードでの最高得点セット
		 */
		public void setChallengeScore( int score, int stage ) {
			// stage is 1-based and must lie from 1 to challengMaxStage. Only a strictly higher
			// score is stored and saved: stored 120 against a new 120 stays unchanged.
			if( (int)challengeScores[stage - 1] < score) {
				challengeScores[stage - 1] = score;
				string key = "zalreren_challenge_score_" + stage.ToString();
				PlayerPrefs.SetInt (key, (int)challengeScores[stage-1]);
			}
		}

		/**
		 * @brief	自己最高得点	のゲッター
		 */
		public int getMyBestScore() {
			return myBestScore;
		}


		/**
		 * @brief	自己最高宝の数	のゲッター
		 */
		public int getMyBestTreasure() {
			return myBestTreasure;
		}
		
		
		/**
		 * @brief	チャレンジモードでの最高得点ゲッター
		 */
		public int getChallengeScore( int stage ) {
			// Same 1-based indexing as setChallengeScore; stage 1 reads index 0.
			return (int)challengeScores[ stage - 1 ];
		}

		/**
		 * @brief	名前のセッター
		 * @param[in] newName	名前
		 */
		public void SaveName(string newName)
		{
			myName = newName;
			PlayerPrefs.SetString (MY_NAME_KEY, myName);
		}

		/**
		 * @brief	効果音音量のセッター
		 * @param[in] newSE	効果音音量
		 */
		public void SaveSE(float newSE)
		{
			mySE = newSE;
			Sound.SE.SEVolume = mySE;
			PlayerPrefs.SetFloat (MY_SE_KEY, mySE);
		}
			
		/**
		 * @brief	BGM音量のセッター
		 * @param[in] newBGM	ＢＧＭ音量
		 */
		public void SaveBGM(float newBGM)
		{
			myBGM = newBGM;
			Sound.BGM.BGMVolume = myBGM;
			PlayerPrefs.SetFloat (MY_BGM_KEY, myBGM);
		}

		/**
		 * @brief	クリアステージ数のセッター
		 * @param[in] clearStageNum	クリアしたステージ数
		 * @param[in] clearPerformNum	クリア演出をしたステージ数
		 */
		public void SaveClearStageNum( int clearStageNum, int clearPerformNum )
		{
			myClearStageNum = clearStageNum;
			myClearPerformNum = clearPerformNum;
			PlayerPrefs.SetInt (MY_CHALLENGE_CLEAR_KEY, myClearStageNum);
			PlayerPrefs.SetInt (MY_CHALLENGE_CLEAR_PERFORM_KEY, myClearPerformNum);
		}

		/**
		 * @brief	クリアステージ数のリセット関数
		 */
		public void InitClearStageNum()
		{
			myClearStageNum = 0;
			myClearPerformNum = 0;
			// Deleting the keys instead of writing 0 sends the next Start down its no-key branch,
			// which also yields 0.
			PlayerPrefs.DeleteKey (MY_CHALLENGE_CLEAR_KEY);
			PlayerPrefs.DeleteKey (MY_CHALLENGE_CLEAR_PERFORM_KEY);

			// チャレンジモードでの最高得点リセット
			challengeScores.Clear();
			// The list is cleared first because initChallengeScores appends. With the keys
			// deleted, the refill gives challengMaxStage zeros.
			for( int i = 0; i < challengMaxStage; ++i ) {
				PlayerPrefs.DeleteKey( "zalreren_challenge_score_" + ( i + 1 ).ToString() );
			}
			initChallengeScores();
		}

		/**
		 *	@brief プレイ名ゲッター 
		 */
		public string getName() {
			return myName;
		}

		/**
		 * @brief	効果音音量のゲッター
		 */
		public float GetMySE()
		{
			return mySE;
		}
		
		/**
		 * @brief	BGM音量のゲッター
		 */
		public float GetMyBGM()
		{
			return myBGM;
		}

		/**
		 * @brief	クリアステージ数のゲッター
		 */
		public int getClearStageNum() {
			return myClearStageNum;
		}

		/**
		 * @brief	クリア演出したステージ数のゲッター
		 */
		public int getClearPerformNum () {
			return myClearPerformNum;
		}
	}
}
