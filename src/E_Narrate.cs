/// <summary>
/// A narration request. Only text is required: the defaults give no interactions, leave the box
/// open on any options given, and hide the map zone behind the letterbox.
/// </summary>
public class E_Narrate
{
    public string text;
    public string header;
    public NarrationBehaviour behaviour = NarrationBehaviour.Interactive;
    public INarrrationInteraction narrationInteraction = new OptionInteraction(new NarrationInteractionData[0]);
    public bool forceOptions;
    public bool hideMapZone = true;
    public bool interactionVisible;
    public bool useLetterBox = true;
    public float overrideStayTime;
}
