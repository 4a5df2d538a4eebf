/*
 * Shows a localized title by fading the object's canvas group in, holding it, and fading it out,
 * all in one DOTween sequence. Callers use the static ShowTitle, which goes through the instance
 * stored in Awake. Each call completes and kills the running sequence before building a new one.
 * The group starts fully transparent in Start.
 */
using System;
using DG.Tweening;
using I2.Loc;
using Sirenix.OdinInspector;
using UnityEngine;

[RequireComponent(typeof(CanvasGroup))]
public class EndGameTitleManager : MonoBehaviour
{
    private static EndGameTitleManager instance;

    [SerializeField] private float fadeInTime = 0.5f;
    [SerializeField] private float fadeOutTime = 0.5f;
    [SerializeField] private Localize text;


    private Sequence sequence;
    private CanvasGroup canvasGroup;

    void Awake()
    {
        instance = this;
        canvasGroup = GetComponent<CanvasGroup>();
    }

    void Start()
    {
        canvasGroup.alpha = 0;
    }


    #region TESTING

    /// <summary>
    /// These inspector test fields are not serialized, and the Test button works only in play mode.
    /// </summary>
    [NonSerialized]
    [Title("Testing")]
    [ShowInInspector] private LocalizedString keyTest;
    [NonSerialized]
    [ShowInInspector] private float timeTest = 5;

    [DisableInEditorMode]
    [Button]
    private void Test()
    {
        _ShowTitle(keyTest, timeTest);
    }
    #endregion

    public static void ShowTitle(LocalizedString key, float time) 
    {
        instance._ShowTitle(key, time);
    }

    private void _ShowTitle(LocalizedString key, float time)
    {
        text.Term = key.mTerm;

        // Kill(true) jumps the old sequence to its end before the new one is built.
        sequence?.Kill(true);
        sequence = DOTween.Sequence();
        sequence.Append(canvasGroup.DOFade(1, fadeInTime));

        // The hold is the total time minus both fades, for example 5 − (0.5 + 0.5) = 4 s, so the
        // whole title lasts `time` seconds.
        sequence.AppendInterval(time - (fadeInTime + fadeOutTime));

        sequence.Append(canvasGroup.DOFade(0, fadeOutTime));
    }
}
