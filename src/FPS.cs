using UnityEngine;

public class FPS : MonoBehaviour
{
    public float updateInterval = 0.5f;     //How often should the number update

    private float accum;        // FPS accumulated over the interval
    private int frames;         // Frames drawn over the interval
    private float timeleft;     //Left time for current interval

    void Start()
    {
        timeleft = updateInterval;
    }

    void Update()
    {
        timeleft -= Time.deltaTime;
        // Each frame adds its own rate scaled by timeScale, e.g. 1 / 0.02 s = 50; the display is
        // the mean of these rates, not frames per elapsed second.
        accum += Time.timeScale / Time.deltaTime;
        ++frames;

        // Interval ended - update GUI text and start new interval
        if (timeleft <= 0.0)
        {
            // display two fractional digits (f2 format)
            float fps = accum / frames;
            string strNum = string.Format("{0:F2}", fps);
            guiText.text = strNum;

            if (fps < 30)
                guiText.material.color = Color.red;
            else if (fps < 60)
                guiText.material.color = Color.yellow;
            else
                guiText.material.color = Color.green;

            // Restart from the full interval; any overshoot past zero is dropped.
            timeleft = updateInterval;
            accum = 0.0f;
            frames = 0;
        }
    }
}
