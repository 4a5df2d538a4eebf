/*
 * One row of the hint list, showing an ending's number and hint text. It reports selection and
 * submit back to the HintList that set it up, and shows its mark when that list marks it. Setup
 * supplies the ending data that RefreshText reads, and the text is rebuilt whenever the language
 * changes.
 */
using Atto;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class HintElement : Selectable, ISubmitHandler
{
    [SerializeField]
    Image mark;
    [SerializeField]
    TextMeshProUGUI number;
    [SerializeField]
    TextMeshProUGUI description;

    HintList controller;
    /// <summary>
    /// Static, so every hint row shares one progression service, fetched lazily by
    /// InitializeProgression.
    /// </summary>
    static IProgressionService progression;

    public EndingData Data { get; private set; }
    IProgressionService Progression
    {
        get
        {
            InitializeProgression();
            return progression;
        }
    }

    protected override void Awake()
    {
        base.Awake();
        if (Application.isPlaying)
        {
            InitializeProgression();
            Core.Get<ILocalizationService>().onLocalizeEvent += RefreshText;
        }
    }

    static void InitializeProgression()
    {
        if (progression == null)
        {
            progression = Core.Get<IProgressionService>();
        }
    }

    public void Setup(EndingData data, HintList controller)
    {
        Data = data;
        this.controller = controller;
        RefreshText();
    }

    public void SetMarkActive(bool active = true)
    {
        mark.enabled = active;
    }

    void RefreshText()
    {
        number.text = Progression.GetEndingNumber(Data.endingType) + ":";
        description.text = Data.Hint;
    }

    public override void OnSelect(BaseEventData eventData)
    {
        base.OnSelect(eventData);
        controller.PointToHint(transform);
    }

    public void OnSubmit(BaseEventData eventData)
    {
        // Submitting an already marked row does nothing. The index is the sibling position minus
        // one, so it matches the row's place in the HintList's list only when exactly one other
        // child precedes the rows.
        if (!mark.enabled)
            controller.MarkHint(transform.GetSiblingIndex() - 1);
    }
}
