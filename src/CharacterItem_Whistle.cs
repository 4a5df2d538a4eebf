using Atto;

/// <summary>
/// The whistle of time. Played at a pedestal (its id as data), it activates that pedestal, which
/// becomes the run's respawn point.
/// </summary>
public class CharacterItem_Whistle : CharacterItem
{
    protected override void OnUse(object data)
    {
        if (data is int pedestalId)
            Core.Get<IEventService>().Trigger(new E_WhistlePedestalActivated { id = pedestalId, playSound = true });
    }
}
