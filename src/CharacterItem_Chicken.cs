/*
 * Makes the hero fall more slowly while the chicken item is held, and plays a flapping animation
 * during that slow fall. The normal terminal velocity is saved once at Start, and every frame it
 * is either scaled down or put back.
 */
using UnityEngine;

public class CharacterItem_Chicken : CharacterItem
{
    public float chickenFloatingFactor = 0.5f;
    Hero hero;
    Animator animator;
    /// <summary>
    /// Saved in Start, after base.Start, and used as the reference every frame, so the scaling
    /// never builds up over many frames.
    /// </summary>
    float originalTerminalVelocity;

    #region UnityCallbacks

    protected override void Start()
    {
        base.Start();
        this.hero           = Hero.instance;
        this.animator       = GetComponent<Animator>();
        originalTerminalVelocity = hero.character.terminalVelocity;
    }

    private void Update()
    {
        // Flapping means airborne and moving down. Rising or standing on the ground does not
        // count.
        var flapping = this.hero.character.Grounded == false && this.hero.character.Velocity.y < 0;
        animator.SetBool("IsFlapping", flapping);

        if (flapping)
        {
            // For example, a saved value of 10 with a factor of 0.5 gives a terminal velocity of 5
            // while falling.
            this.hero.character.terminalVelocity = originalTerminalVelocity * this.chickenFloatingFactor;
        }
        else
        {
            this.hero.character.terminalVelocity = originalTerminalVelocity;
        }
    }

    #endregion
}
