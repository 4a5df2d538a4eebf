using UnityEngine;
using Atto;
using I2.Loc;

/// <summary>
/// Shows a hint once the wait passes if the hero has not yet entered; entering cancels it.
/// </summary>
public class HintArea : TriggerArea
{
    [SerializeField]
    private HintAreaStartingAt startCountingAt = HintAreaStartingAt.Deactivated;
    [SerializeField]
    private float maxTimeToDisplayHint = 0f;
    [SerializeField]
    private LocalizedString text;

    private Chronometer chronometer = new Chronometer(false, false);

    private void Awake()
    {
        // Subscribed in Awake so an early cinematic end is not missed before Start.
        if (startCountingAt == HintAreaStartingAt.OnEndInitalCinematic)
            Core.Get<IEventService>().Suscribe<E_InitialCinematicEnded>(gameObject, OnCinematicEnded);
    }

    private void Start()
    {
        // Starts it only when OnStart is chosen; other modes wait for StartCounting, which may
        // already have run.
        if (startCountingAt == HintAreaStartingAt.OnStart)
            chronometer.Start();
    }

    private void Update()
    {
        if (chronometer.Passed(maxTimeToDisplayHint))
        {
            Core.Get<IEventService>().Trigger(new E_Narrate() { text = text });
            // Deactivating stops Update, so the hint shows once.
            gameObject.SetActive(false);
        }
    }

    private void OnCinematicEnded(E_InitialCinematicEnded e) => StartCounting();

    /// <summary>
    /// The chronometer exists from construction, so the cinematic event can start it before Start.
    /// </summary>
    public void StartCounting() => chronometer.Start();

    protected override void OnTriggerEnterAction(Collider2D collider) => gameObject.SetActive(false);

    private enum HintAreaStartingAt
    {
        Deactivated,
        OnStart,
        OnEndInitalCinematic
    }
}
