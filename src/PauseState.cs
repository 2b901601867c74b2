using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// This module is the specification for global pause & meta pause state.
/// <p/>
/// Metapausing is used by the title splash, the cutscenes, and the legal credit sequence
/// <p/>
/// You add callbacks if you care about pause happening.
/// </summary>
public class PauseState : MonoBehaviour
{
    public PauseState()
    {
    }

    /// <summary>
    /// Game time that has been spent paused.
    /// </summary>
    private static float pauseTime = 0;
    private static float gameTimeAtPause = 0;

    /// <summary>
    /// Current pause state.
    /// </summary>
    private static bool isPaused = false;

    /// <summary>
    /// Meta pause state.
    /// </summary>
    private static bool isMetaPaused = false;

    /// <summary>
    /// Previous state of pauseness.
    /// </summary>
    private static bool wasPaused = false;

    /// <summary>
    /// All registered callbacks.
    /// </summary>
    private static List<PauseCallback> callbacks = new List<PauseCallback>();

    /// <summary>
    /// This method is the standard Unity per level flushing lifecycle management function.
    /// It is responsible for setting pausing and metapausing OFF when the level is loaded -
    /// as this is how we can get back to doing stuff in the level.
    /// <p/>
    /// We also get callbacks flushed every level load to eliminate loss of scope nightmares.
    /// </summary>
    /// <param name="level"></param>
    public void OnLevelWasLoaded(int level)
    {
        // Callbacks are dropped before the pause is cleared, so listeners from the old level do
        // not receive the unpause.
        Flush();

        // Turn off pause
        SetPaused(false);

        // Turn off meta pause
        SetMetaPaused(false);

        // Set pause time to 0 when a level is loaded
        pauseTime = 0;
    }

    /// <summary>
    /// Public getters.
    /// </summary>
    /// <returns></returns>
    public static bool IsPaused()
    {
        // The game counts as paused if either the user or a meta pause is active.
        return isPaused || isMetaPaused;
    }
    public static bool IsUserPaused()
    {
        return isPaused;
    }
    public static bool IsMetaPaused()
    {
        return isMetaPaused;
    }

    /// <summary>
    /// Set user pause.
    /// </summary>
    /// <param name="p"></param>
    public static void SetPaused(bool p)
    {
        // The combined state is captured before the change so UpdatePauseTime can detect a
        // transition.
        wasPaused = IsPaused();
        isPaused = p;

        UpdatePauseTime();

        DoCallbacks();
    }

    /// <summary>
    /// Set meta pause.
    /// </summary>
    /// <param name="p"></param>
    public static void SetMetaPaused(bool p)
    {
        // The combined state is captured before the change so UpdatePauseTime can detect a
        // transition.
        wasPaused = IsPaused();
        isMetaPaused = p;
        
        UpdatePauseTime();

        DoCallbacks();
    }

    private static void UpdatePauseTime()
    {
        // Update pause time
        if (!wasPaused && IsPaused())
        {
            gameTimeAtPause = Time.time;
        }
        else if (wasPaused && !IsPaused())
        {
            // The paused span is added when the game resumes. While it is still paused, PauseTime
            // leaves out the current span.
            float deltaPauseTime = Time.time - gameTimeAtPause;
            pauseTime += deltaPauseTime;
        }
    }

    /// <summary>
    /// Does the callbacks.
    /// </summary>
    protected static void DoCallbacks()
    {
        // No callbacks?  No big
        if (callbacks == null || callbacks.Count == 0)
        {
            return;
        }

        // Copy the callbacks so that the list may change while they are being called.
        PauseCallback[] copiedCallbacks = new PauseCallback[callbacks.Count];
        callbacks.CopyTo(copiedCallbacks, 0);
        
        // Call each listener to give them the news
        foreach (PauseCallback pc in copiedCallbacks)
        {
            pc(isPaused, isMetaPaused);
        }
    }

    public static float PauseTime()
    {
        return pauseTime;
    }

    #region Callback Hander Management

    /// <summary>
    /// Adds a callback for pausing events - anything in the game that cares about pause can register.
    /// </summary>
    /// <param name="pc"></param>
    public static void AddPauseCallback(PauseCallback pc)
    {
        if (callbacks.Contains(pc) == false)
        {
            callbacks.Add(pc);
            // A new listener is told the current state right away. Adding the same delegate twice
            // has no effect.
            pc(isPaused, isMetaPaused);
        }
    }

    /// <summary>
    /// Removes a callback for pausing events.
    /// </summary>
    /// <param name="pc"></param>
    public static void RemovePauseCallback(PauseCallback pc)
    {
        if (pc != null && callbacks.Contains(pc))
        {
            callbacks.Remove(pc);
        }
    }

    #endregion

    /// <summary>
    /// This method flushes and re-initializes the registered callbacks.
    /// </summary>
    public static void Flush()
    {
        callbacks = new List<PauseCallback>();
    }
}
