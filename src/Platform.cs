/*
 * Moves and scales a platform to a stored target, once, and raises events when the move starts and
 * ends. Inspector buttons record the current transform as the start or target pose and snap to
 * either one; only GoToStart reads the start values. Activation is one-shot: nothing here clears
 * the active flag, so later calls do nothing.
 */
using DG.Tweening;
using Sirenix.OdinInspector;
using System;
using UnityEngine;

public class Platform : MonoBehaviour
{
    public Vector3 startPosition;
    public Vector3 startScale;
    public Vector3 targetPosition;
    public Vector3 targetScale;
    public float deployTime = 3f;
    public Ease ease = Ease.OutQuad;

    bool active;

    AudioSource activateSound;

    public event Action onMoveStart;
    public event Action onMoveEnd;

    private void Awake()
    {
        activateSound = GetComponent<AudioSource>();
    }

    public void Activate()
    {
        Activate_();
    }

    [Button("Activate")]
    private void Activate_()
    {
        // Moves only in play mode; the inspector button does nothing in edit mode.
        if (!active && Application.isPlaying)
        {
            active = true;

            onMoveStart?.Invoke();

            // onMoveEnd fires from the position tween only; the scale tween has the same duration
            // but the default ease.
            transform.DOMove(targetPosition, deployTime)
                .SetEase(ease)
                .OnComplete(() => onMoveEnd?.Invoke());
            transform.DOScale(targetScale, deployTime);
            if (activateSound != null)
                activateSound.Play();
        }
    }

    [Button("SetStart")]
    private void SetStart()
    {
        startPosition = transform.position;
        startScale = transform.localScale;
    }

    [Button("SetTarget")]
    private void SetTarget()
    {
        targetPosition = transform.position;
        targetScale = transform.localScale;
    }

    [Button("GoToStart")]
    private void GoToStart()
    {
        transform.position = startPosition;
        transform.localScale = startScale;
    }

    [Button("GoToTarget")]
    private void GoToTarget()
    {
        transform.position = targetPosition;
        transform.localScale = targetScale;
    }

    /// <summary>
    /// Draws the travel path in the scene view.
    /// </summary>
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.yellow;
        Gizmos.DrawLine(transform.position, targetPosition);
    }
}
