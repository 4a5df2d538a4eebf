using System;

/// <summary>
/// A latch: TurnOn runs its action only while the switch is off, then stays on until TurnOff.
/// </summary>
public class StateSwitch
{
    private readonly Action onTurnOn;
    private bool on;

    public StateSwitch(Action onTurnOn)
    {
        this.onTurnOn = onTurnOn;
    }

    public void TurnOn()
    {
        if (on)
            return;

        on = true;
        onTurnOn?.Invoke();
    }

    public void TurnOff()
    {
        on = false;
    }
}
