/*
 * Starts and stops a frame sprite's blink Animator, tracking in isAnimation whether it is running.
 */
using UnityEngine;

namespace zalreren
{
    public class GimmickObjectCardFrame : MonoBehaviour
    {
        public bool isAnimation;    // アニメーション中かどうか

        // 点滅アニメーション開始
        public void startAnimation()
        {
            isAnimation = true;
            GetComponent<Animator>().enabled = true;
            GetComponent<Animator>().SetTrigger("Start");
        }

        // アニメーション終了
        public void endAnimation()
        {
            isAnimation = false;

            // Read before the Animator is stopped and written back afterwards, so the frame keeps
            // the color it showed when the call began.
            Color tmp = gameObject.GetComponent<SpriteRenderer>().color;

            GetComponent<Animator>().SetTrigger("End");
            GetComponent<Animator>().enabled = false;
            gameObject.GetComponent<SpriteRenderer>().color = tmp;
        }
    }
}
