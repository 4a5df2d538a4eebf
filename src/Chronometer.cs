/*
 * Measures elapsed time, scaled or unscaled, as a stored total plus the current running span.
 * Pause folds the running span into the total, and Continue starts a new span.
 */
using UnityEngine;

/// <summary>
/// Simple Chronometer class to use UnityTime.
/// </summary>
public class Chronometer
{
    float accumulatedTime;
    float startTime;
    bool paused = false;
    bool unscaledTime = false;
    public bool Paused {
        get {
            return paused;
        }
        set {
            if(value) {
                Pause();
            } else {
                Continue();
            }
        }
    }

    float CurrentTime {
        get {
            return unscaledTime ? Time.unscaledTime : Time.time;
        }
    }

    public float TimeElapsed {
        get {
            // Example: started at 10 and paused at 13 gives 3; continued at 20, a reading at 22
            // gives 3 + 2 = 5.
            return accumulatedTime + (paused ? 0 : CurrentTime - startTime);
        }
    }
    
    public Chronometer(bool unscaledTime = false , bool start = true) {
        this.unscaledTime = unscaledTime;
        if(start)
        {
            Start(0);
        }
        paused = !start;
    }

    public void Start(float addSeconds = 0)
    {
        paused = false;
        // Negative offsets are clamped to zero.
        accumulatedTime = Mathf.Clamp(addSeconds, 0, float.MaxValue);
        startTime = CurrentTime;
    }

    public void Pause()
    {
        accumulatedTime = TimeElapsed;
        paused = true;
    }

    public void Continue()
    {
        paused = false;
        startTime = CurrentTime; 
    }

    public bool Passed(float time)
    {
        // The comparison is strictly greater, so exactly reaching the time does not count as
        // passed.
        return TimeElapsed > time;
    }
}
