/// <summary>
/// A narration request. Only text is required: the defaults give no interactions and hide the map
/// zone behind the letterbox.
/// </summary>
public class E_Narrate
{
    public string text;
    public string header;
    public NarrationBehaviour behaviour;
    public INarrrationInteraction narrationInteraction = new OptionInteraction(new NarrationInteractionData[0]);
    public bool forceOptions;
    public bool hideMapZone = true;
    public bool interactionVisible;
    public bool useLetterBox = true;
    public float overrideStayTime;
}
