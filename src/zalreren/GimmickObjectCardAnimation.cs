/*
 * Fades a card sprite in and, for answer cards, starts the next clear mark's scale animation once
 * the card is fully opaque. Update runs only in the GAME state and while the owning GimmickCard is
 * in Play or Demo. It shares that card's hermitianNum counter and clearMark array. startAlphaAnim
 * turns off the Animator and begins the fade, startAnimation and endAnimation toggle the Animator
 * blink, and startFrameAnim starts the frame sibling's blink.
 */
using UnityEngine;

namespace zalreren
{
    public class GimmickObjectCardAnimation : MonoBehaviour
    {

        /// <summary>
        /// Fixed vertical component used by getHermitianVec.
        /// </summary>
        private const float hermitianLength = 5; //上に飛んでくヘルミット補間の最大高さ

        public float alphaAnimTime = 0.5f;  // アルファアニメーション終了までの時間
        public bool isAnimation;    // 点滅のアニメーション中かどうか
        public bool isAlphaAnim;    // 点滅のアニメーション中かどうか

        public bool isDemo;     // デモ中かどうか
        public bool isAnswer;   // 正解のカードかどうか

        public Vector3[] clearMarkPos;  // クリアマークの座標を格納した配列

        public GameObject gimmickCard;      // 親スクリプト

        void Update()
        {
            // ポーズ中は動かない
            if (SingletonMonoBehaviour<GameStateManager>.Instance.getNowGameState() != GameStateManager.GAME_STATE.GAME) return;

            // プレイ中とデモ中以外はなにもしない
            if (gimmickCard.GetComponent<GimmickCard>().state != eGimmickState.Play &&
                gimmickCard.GetComponent<GimmickCard>().state != eGimmickState.Demo)
            {
                return;
            }

            // アニメーションのアルファを変化させる系
            if (isAlphaAnim)
            {
                // プレイ中のアニメーション
                if (!isDemo)
                {
                    // アニメーションが終了していたら処理やめる
                    if (gameObject.GetComponent<SpriteRenderer>().color.a >= 1)
                    {
                        isAlphaAnim = false;

                        // クリアだったら色を塗る
                        if (isAnswer)
                        {
                            gimmickCard.GetComponent<GimmickCard>().hermitianNum++;
                            GameObject clearMark = gimmickCard.GetComponent<GimmickCard>().clearMark[gimmickCard.GetComponent<GimmickCard>().hermitianNum - 1];
                            clearMark.transform.GetChild(0).GetComponent<GimmickObjectCardScale>().startAnim();
                        }

                        return;
                    }
                    
                    // アニメーションさせる
                    float alpha = gameObject.GetComponent<SpriteRenderer>().color.a + (1f / (alphaAnimTime * (1f / Time.deltaTime)));
                    setAlpha(alpha);
                }
                // デモ中のアニメーション
                else
                {
                    // クリアだったら色を塗る
                    if (isAnswer)
                    {
                        setAlpha(1);

                        gimmickCard.GetComponent<GimmickCard>().hermitianNum++;
                        GameObject clearMark = gimmickCard.GetComponent<GimmickCard>().clearMark[gimmickCard.GetComponent<GimmickCard>().hermitianNum - 1];
                        clearMark.transform.GetChild(0).GetComponent<GimmickObjectCardScale>().startAnim();
                        isAlphaAnim = false;
                    }
                }
            }
        }

        public void startAnimation()
        {
            isAnimation = true;
            GetComponent<Animator>().enabled = true;
            GetComponent<Animator>().SetTrigger("Start");
        }

        public void endAnimation()
        {
            isAnimation = false;
            GetComponent<Animator>().enabled = false;
            GetComponent<Animator>().SetTrigger("End");
        }

        // アルファを変更
        public void setAlpha(float alpha)
        {
            Color color = gameObject.GetComponent<SpriteRenderer>().color;
            color.a = alpha;
            gameObject.GetComponent<SpriteRenderer>().color = color;
        }

        // 点滅アニメーション開始
        public void startAlphaAnim()
        {
            // Turns off the blink Animator and lets Update raise alpha from its current value.
            gameObject.GetComponent<Animator>().enabled = false;
            isAlphaAnim = true;
        }

        // 外枠アニメーション開始
        public void startFrameAnim()
        {
            // Needs the card's parent to hold a GimmickObjectCardFrame at child index 3.
            this.transform.parent.GetChild(3).gameObject.GetComponent<GimmickObjectCardFrame>().startAnimation();
        }
        private Vector2 getHermitianVec()
        {
            float y = hermitianLength;

            // The int overload excludes the upper bound, so x is -5, -4 or -3. For example, x = -3
            // gives X = sqrt(25 + 9) ≈ 5.83, negated half the time, and the result is (X, x).
            float x = UnityEngine.Random.Range(-5, -2);
            float X = Mathf.Sqrt(y * y + x * x);

            float a = Random.Range(-1f, 1f);
            if (a < 0)
            {
                X *= -1f;
            }

            return new Vector2(X, x);
        }
    }
}
