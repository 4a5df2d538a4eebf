using System.Collections.Generic;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The narration box's choice list: one button per option, cloned from a template and labelled with
/// the option's term between its prefix and suffix. Choosing an option closes the narration, reports
/// it finished and runs the option's event.
/// </summary>
public class NarrativeInteractionOptionsController : MonoBehaviour
{
    [SerializeField] private Button optionTemplate;

    private readonly List<Button> options = new List<Button>();

    public void Setup(NarrationInteractionData[] interactions)
    {
        optionTemplate.gameObject.SetActive(false);
        foreach (var option in options)
            Destroy(option.gameObject);
        options.Clear();

        foreach (var interaction in interactions)
        {
            var option = Instantiate(optionTemplate, optionTemplate.transform.parent);
            option.gameObject.SetActive(true);
            var label = option.GetComponentInChildren<Localize>(true);
            label.TermPrefix = interaction.prefix;
            label.TermSuffix = interaction.suffix;
            label.Term = interaction.textKey.mTerm;
            option.onClick.AddListener(() => Choose(interaction));
            options.Add(option);
        }
    }

    public void SelectFirst()
    {
        if (options.Count > 0)
            options[0].Select();
    }

    private void Choose(NarrationInteractionData interaction)
    {
        var events = Atto.Core.Get<IEventService>();
        events.Trigger<E_VanishNarration>();
        events.Trigger<E_NarrationFinished>();
        interaction.onChosen?.Invoke();
    }
}
