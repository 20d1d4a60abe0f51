/*
 * Flies a card along a cubic Hermite curve from its position at startHermitian to lastPos over
 * time seconds. It then snaps the card to lastPos and advances the owning GimmickCard's clear
 * progress. Update moves the card only in the GAME state. hermitian both advances cnt and
 * evaluates the curve, so it must run exactly once per frame.
 */
using UnityEngine;

namespace zalreren
{
    public class GimmickObjectCardHermitian : MonoBehaviour
    {
        private Vector2 firstPos; // 最初の座標
        public Vector2 lastPos;   // 最後の座標
        /// <summary>
        /// vector1 and vector2 serve as the start and end tangents of the curve.
        /// </summary>
        public Vector2 vector1 = new Vector2(1f, 1f);    //ベジエの引っ張りベクトル1。好きに使ってくだされ
        public Vector2 vector2 = new Vector2(1f, 1f);    //ベジエの引っ張りベクトル2。
        public float time = 1f;   //補間に使う時間
        private float cnt;        //タイマー用。これは消さない
        
        public bool isHermitian;

        // Use this for initialization
        void Start()
        {
            isHermitian = false;
            cnt = 0;
        }

        // Update is called once per frame
        void Update()
        {
            if( SingletonMonoBehaviour<GameStateManager>.Instance.getNowGameState() != GameStateManager.GAME_STATE.GAME)
            {
                return;
            }

            if (isHermitian)
            {
                // cnt is tested before this frame's advance, so the last drawn frame can use t
                // slightly above 1 before the snap.
                if (cnt > time)
                {
                    isHermitian = false;
                    // Ends offset by (-0.02, +0.02) from lastPos, at z -5.
                    gameObject.transform.position = new Vector3(lastPos.x - 0.02f, lastPos.y + 0.02f, -5f);

                    // 埋まるマークを表示する
                    GameObject card = gameObject.GetComponent<GimmickObjectCardAnimation>().gimmickCard;
                    // Hides clearMark[clearNum] and counts it. When clearNum reaches answerNum the
                    // card puzzle is marked clear; otherwise a sound plays.
                    card.GetComponent<GimmickCard>().clearMark[card.GetComponent<GimmickCard>().clearNum].SetActive(false);
                    gameObject.GetComponent<GimmickObjectCardAnimation>().gimmickCard.GetComponent<GimmickCard>().clearNum++;
                    if (gameObject.GetComponent<GimmickObjectCardAnimation>().gimmickCard.GetComponent<GimmickCard>().clearNum == gameObject.GetComponent<GimmickObjectCardAnimation>().gimmickCard.GetComponent<GimmickCard>().answerNum)
                    {
                        gameObject.GetComponent<GimmickObjectCardAnimation>().gimmickCard.GetComponent<GimmickCard>().isClear = true;
                    }
                    else
                    {
                        Sound.SE.playSE("fx_shining_my_d_01");
                    }

                    return;
                }

                Vector2 tmp = hermitian(vector1, vector2);
                gameObject.transform.position = new Vector3(tmp.x, tmp.y, -5f);
            }
        }

        private Vector2 hermitian(Vector2 v1, Vector2 v2)
        {
            Vector2[] v = { firstPos, v1, lastPos, v2 };
            cnt += Time.deltaTime;
            float t = cnt / time;
            // Hermite basis: at t = 0 the terms reduce to firstPos and at t = 1 they sum to
            // lastPos. For example, x0 = 0, x2 = 2 and zero tangents give x = -4t³ + 6t², which is
            // 1 at t = 0.5.
            float[] vr = { t * t * t, t * t, t };
            float[] x = { v[0].x, v[1].x, v[2].x, v[3].x };
            float[] y = { v[0].y, v[1].y, v[2].y, v[3].y };

            // x軸のデータ
            float xr = (2 * x[0] + x[1] - 2 * x[2] + x[3]) * vr[0] +
                   (-3 * x[0] - 2 * x[1] + 3 * x[2] - x[3]) * vr[1] +
                   x[1] * vr[2] + x[0];
            // y軸のデータ
            float yr = (2 * y[0] + y[1] - 2 * y[2] + y[3]) * vr[0] +
                   (-3 * y[0] - 2 * y[1] + 3 * y[2] - y[3]) * vr[1] +
                   y[1] * vr[2] + y[0];

            return new Vector2(xr, yr);
        }

        //始点取得
        public void startHermitian()
        {
            // Captures the current world position as the curve start and restarts the timer.
            firstPos = gameObject.transform.position;
            isHermitian = true;
            cnt = 0;
        }

        public void setFirstPos()
        {
            // Puts the card at local (0, 0.37, 0) under its parent.
            gameObject.transform.localPosition = new Vector3(0, 0.37f, 0);
        }
    }
}
