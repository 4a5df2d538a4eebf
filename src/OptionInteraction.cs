/// <summary>
/// A narration that offers the player a choice between its options.
/// </summary>
public class OptionInteraction : INarrrationInteraction
{
    private readonly NarrationInteractionData[] options;

    public OptionInteraction(NarrationInteractionData[] options)
    {
        this.options = options;
    }

    public NarrationInteractionData[] GetInteractions() => options;
}
