/*
 * Holds the frame rate down to fpsTarget by sleeping the main thread after each frame for the
 * unused part of the frame budget, and tallies the sleeps.
 */
using UnityEngine;

public class FPSClamp : MonoBehaviour
{
    public int fpsTarget = 30;
    public int numSleeps = 0;
    public int sleepTime = 0;
    private float oldTime;
    private float targetDeltaTime;

    void OnEnable()
    {
        targetDeltaTime = (1f/fpsTarget);
        oldTime = Time.realtimeSinceStartup;
    }

	void LateUpdate ()
    {
        float newTime = Time.realtimeSinceStartup;
        float deltaTime = newTime - oldTime;

        if (deltaTime < targetDeltaTime)
        {
            // The sleep is truncated to whole milliseconds. At 30 fps the budget is about 33.3 ms,
            // so a 20 ms frame sleeps 13 ms.
            int sleep = (int)((1000 * (targetDeltaTime - deltaTime)));

            // Waits of 100 ms or more are skipped and not counted.
            if (sleep < 100)
            {
                numSleeps++;
                sleepTime += sleep;
                System.Threading.Thread.Sleep(sleep);
            }
        }

        oldTime = Time.realtimeSinceStartup;
	}
}
