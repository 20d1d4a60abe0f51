/*
 * Plays a clear mark's scale animation. When it ends, it counts one more clear on the GimmickCard,
 * marks the puzzle clear on reaching answerNum, and fires the particles held under the parent's
 * child 1.
 */
using UnityEngine;

namespace zalreren
{
    public class GimmickObjectCardScale : MonoBehaviour
    {
        public GameObject gimmickCard;      // 親スクリプト
        GameObject[] effects;

        void Start()
        {
            // Caches the effect objects under the sibling at parent child index 1; each must carry
            // a ParticleSystem.
            effects = new GameObject[gameObject.transform.parent.GetChild(1).childCount];
            for (int i = 0; i < gameObject.transform.parent.GetChild(1).childCount; i++)
            {
                effects[i] = gameObject.transform.parent.GetChild(1).GetChild(i).gameObject;
            }
        }
        // アニメーション再生
        public void startAnim()
        {
            gameObject.SetActive(true);
            gameObject.GetComponent<Animator>().SetTrigger("Start");
        }

        // アニメーション終わり
        public void endAnim()
        {
            gameObject.GetComponent<Animator>().SetTrigger("End");

            gimmickCard.GetComponent<GimmickCard>().clearNum++;
            // Equality with answerNum is what sets isClear.
            if (gimmickCard.GetComponent<GimmickCard>().clearNum == gimmickCard.GetComponent<GimmickCard>().answerNum)
            {
                gimmickCard.GetComponent<GimmickCard>().isClear = true;
            }

            playParticle();

            // Scale is put back to one after the End trigger.
            transform.localScale = Vector3.one;
        }

        public void initStart()
        {
        }

        public void initOver()
        {
            // Hides the mark and its particle group until startAnim activates the mark again.
            gameObject.SetActive(false);
            gameObject.transform.parent.GetChild(1).gameObject.SetActive(false);
        }

        private void playParticle()
        {
            gameObject.transform.parent.GetChild(1).gameObject.SetActive(true);
            for (int i = 0; i < effects.Length; i++)
            {
                effects[i].GetComponent<ParticleSystem>().Play();
            }
        }
    }
}
