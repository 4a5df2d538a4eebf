/// <summary>
/// A narration with a single prompt for the player, such as "press any key".
/// </summary>
public class SimplePlayerInteraction : INarrrationInteraction
{
    private readonly NarrationInteractionData data;

    public SimplePlayerInteraction(NarrationInteractionData data)
    {
        this.data = data;
    }

    public NarrationInteractionData[] GetInteractions() => new[] { data };
}
