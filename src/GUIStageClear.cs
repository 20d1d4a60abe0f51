/*
 * Fades every direct child sprite up to full opacity over performTime seconds. Start caches the
 * children, and init then hides them and clears the flag. Setting isAlphaUp to true runs the fade
 * from Update until it snaps to alpha 1 and turns itself off.
 */
using UnityEngine;

public class GUIStageClear : MonoBehaviour
{
    public bool isAlphaUp;
    private GameObject[] child;
    private float timer;
    private float performTime = 0.5f;
    private void Start()
    {
        this.child = new GameObject[base.transform.childCount];
        for (int i = 0; i < this.child.Length; i++)
        {
            this.child[i] = base.transform.GetChild(i).gameObject;
        }
    }
    private void Update()
    {
        if (this.isAlphaUp)
        {
            this.perform();
        }
    }
    private void perform()
    {
        this.timer += Time.deltaTime;
        if (this.timer > this.performTime)
        {
            // Past the time limit every child is set to exactly 1, which corrects any overshoot or
            // shortfall left by the per-frame steps.
            this.isAlphaUp = false;
            this.timer = 0f;
            for (int i = 0; i < this.child.Length; i++)
            {
                Color color = this.child[i].GetComponent<SpriteRenderer>().color;
                color.a = 1f;
                this.child[i].GetComponent<SpriteRenderer>().color = color;
            }
            return;
        }
        for (int j = 0; j < this.child.Length; j++)
        {
            Color color = this.child[j].GetComponent<SpriteRenderer>().color;
            // Adds deltaTime / performTime each frame; at 0.5 s with 0.02 s frames that is 0.04
            // per frame, about 25 frames from 0 to 1.
            color.a += 1f / (this.performTime / Time.deltaTime);
            this.child[j].GetComponent<SpriteRenderer>().color = color;
        }
    }
    public void init()
    {
        for (int i = 0; i < this.child.Length; i++)
        {
            Color color = this.child[i].GetComponent<SpriteRenderer>().color;
            color.a = 0f;
            this.child[i].GetComponent<SpriteRenderer>().color = color;
        }
        this.isAlphaUp = false;
    }
}
