/*
 * Controls a PlatformerPro Character's input through three states. Disabled is reference-counted
 * by DisableInput/EndDisabledInput, and Blocked overrides it until BlockInput(false). Every State
 * change is pushed straight to the character's InputEnabled flag.
 */
using System.Collections;
using UnityEngine;
using PlatformerPro;
using HeroInput = PlatformerPro.Input;

public class InputManipulator
{
    public HeroInput Input
    {
        get => character.Input;
        set
        {
            character.Input = value;
        }
    }

    private HeroInputState state;

    public HeroInputState State
    {
        get => state;
        private set
        {
            state = value;
            ApplyCharacterInput();
        }
    }

    /// <summary>
    /// Number of DisableInput calls not yet matched by EndDisabledInput.
    /// </summary>
    private int blockingCounter = 0;
    private Character character;

    public InputManipulator(Character character, HeroInputState initialState = HeroInputState.Enabled)
    {
        this.character = character;
        // Goes through the setter, so the character's input flag matches the initial state at
        // once.
        State = initialState;
    }

    public void BlockInput(bool block = true)
    {
        if (block)
        {
            State = HeroInputState.Blocked;
        }
        else
        {
            // Example: blocked while one disable is pending (counter 1), unblocking gives
            // Disabled; with counter 0 it gives Enabled.
            State = blockingCounter > 0 ? HeroInputState.Disabled : HeroInputState.Enabled;
        }
    }

    public void DisableInput()
    {
        // Only the first disable changes state, and never over Blocked; the counter still rises so
        // each call needs a matching end.
        if (blockingCounter == 0 && State != HeroInputState.Blocked)
        {
            State = HeroInputState.Disabled;
        }

        blockingCounter++;
    }

    public void EndDisabledInput()
    {
        // Clamped, so extra end calls cannot go below zero. Example: two disables then one end
        // leaves 1 and input stays Disabled.
        blockingCounter = Mathf.Max(0, blockingCounter - 1);

        if (blockingCounter == 0 && State != HeroInputState.Blocked)
        {
            State = HeroInputState.Enabled;
        }
    }

    public void DisableAtPeriod(float seconds)
    {
        // Runs on the character's MonoBehaviour, so the coroutine lives as long as that object
        // does.
        character.StartCoroutine(DisableAtPeriodCoroutine(seconds));
    }

    private IEnumerator DisableAtPeriodCoroutine(float seconds)
    {
        DisableInput();
        yield return new WaitForSeconds(seconds);
        EndDisabledInput();
    }

    private void ApplyCharacterInput()
    {
        switch (state)
        {
            case HeroInputState.Enabled:
                character.InputEnabled = true;
                break;
            case HeroInputState.Disabled:
            case HeroInputState.Blocked:
                character.InputEnabled = false;
                break;
        }
    }
}
