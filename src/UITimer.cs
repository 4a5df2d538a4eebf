/*
 * Counts down a timeout on a scaled-time Chronometer and drains an Image fill from 1 to 0. It
 * raises onTimeout once, when the elapsed time passes the timeout. StartTimer restarts the count.
 */
using UnityEngine;
using DG.Tweening;
using System;
using UnityEngine.UI;

public class UITimer : MonoBehaviour
{
    [SerializeField]
    private bool playOnAwake;

    [SerializeField]
    private float defaultTimeout = 60f;

    [SerializeField]
    private Image timerImage;

    private Chronometer chronometer;
    private float timeout;
    private bool started;

    public event Action onTimeout;

    private void Awake()
    {
        chronometer = new Chronometer(unscaledTime: false, start: true);
        if (playOnAwake)
        {
            StartTimer(defaultTimeout);
        }
    }

    void Update()
    {
        if (started)
        {
            if (chronometer.Passed(timeout))
            {
                onTimeout?.Invoke();
                started = false;
            }
            // Example: with a timeout of 60 and 15 s elapsed, the fill is 0.75.
            timerImage.fillAmount = Mathf.InverseLerp(timeout, 0, chronometer.TimeElapsed);
        }
    }

    public void StartTimer(float timeout = -1f)
    {
        chronometer.Start();
        // A negative value means defaultTimeout is used.
        this.timeout = timeout < 0f ? defaultTimeout : timeout;
        started = true;
    }

}
