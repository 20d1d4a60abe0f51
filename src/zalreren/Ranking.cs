/*
 * Lays out the ranking rows from this object's children and fills them with names and scores from
 * the shared gameData. Init must run before setScores, because it sets gameData and collects the
 * rows.
 */
using UnityEngine;
using System.Collections;

namespace zalreren
{
	public class Ranking : MonoBehaviour{
		public GameData gameData;

		public ArrayList ranking = new ArrayList();

		public float interval=0.07f;
		public float offsetY = 0.07f;
		public float scoreOffsetY = 0.21f;

		public void Init () {
			gameData = SingletonMonoBehaviour<SystemManager>.Instance.gameData;

			for(int i=0; i<gameData.rankingMaxNum; i++){
				// The count check adds each child only once, so calling Init again just
				// repositions the existing rows.
				if(ranking.Count < gameData.rankingMaxNum){
					ranking.Add(transform.GetChild(i).gameObject);
				}
				GameObject rank = ranking[i] as GameObject;
				// Row i sits at y = offsetY − interval·i; row 2 with the defaults lands at 0.07 −
				// 0.14 = −0.07.
				rank.transform.position = new Vector3(0, (-1 * interval * i) + offsetY, -8.45f);

				//Scoreオブジェクトの位置設定
				if(i < 3){
					rank.transform.GetChild(0).localPosition = new Vector3(-0.88f, 1.0f - scoreOffsetY * i, rank.transform.GetChild(0).localPosition.z);
				}else{
					rank.transform.GetChild(0).localPosition = new Vector3(-0.9f, 1.0f - scoreOffsetY * i, rank.transform.GetChild(0).localPosition.z);
				}
				// Child 0 shows rank number i+1, child 1 the name and child 2 the score, with
				// children 0 and 2 placed at local y 1 − 0.21·i.
				rank.transform.GetChild(0).GetComponent<GUINumber>().SetScore(i+1);

				//Scoreの位置設定
				rank.transform.GetChild(2).localPosition = new Vector3(0.72f, 1.0f - scoreOffsetY * i, rank.transform.GetChild(2).localPosition.z);
			}

			//データ設定
			setScores();
		}

		public void setScores(){
			for(int i=0; i<gameData.rankingMaxNum; i++){
				GameObject rank = ranking[i] as GameObject;
				rank.transform.GetChild(1).GetComponent<GUIText>().text = gameData.rankingNames[i];
				// Scores are truncated to int before display.
				rank.transform.GetChild(2).GetComponent<GUINumber>().SetScore((int)gameData.scores[i]);
			}
		}
	}
}
