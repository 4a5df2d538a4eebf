/*
 * On TriggerOptions, raises a narration event with the localized text and an option interaction
 * built from the configured options. It passes the map zone and letterbox flags and always forces
 * the options to show.
 */
using UnityEngine;
using Sirenix.OdinInspector;
using Sirenix.Serialization;

public class NarrationOptionLauncher : SerializedMonoBehaviour
{
    [SerializeField]
    I2.Loc.LocalizedString narrationText;

    [OdinSerialize]
    NarrationInteractionData[] options = new NarrationInteractionData[2];

    [SerializeField]
    bool hideMapZone = true;

    [SerializeField]
    bool useLetterbox = true;

    public void TriggerOptions()
    {
        Atto.Core.Get<IEventService>().Trigger(new E_Narrate() { 
            text = narrationText, 
            narrationInteraction = new OptionInteraction(options), 
            hideMapZone = hideMapZone, 
            forceOptions = true, 
            useLetterBox = useLetterbox 
        });
    }
}
