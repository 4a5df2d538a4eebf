/*
 * Pushes the hero upward every physics step while he stays in the trigger, and caps his upward
 * speed. An optional requirement can gate the push.
 */
using UnityEngine;
using Sirenix.OdinInspector;

public class UpwardWind: SerializedMonoBehaviour
{
    /// <summary>
    /// SerializedMonoBehaviour lets Odin serialize this interface field. A null requirement means
    /// the wind always blows.
    /// </summary>
    public ITriggerRequirement requirement;
    public float push = 0.5f;
    public float upwardTerminalVelocity = 5;

    #region Unity Callbacks

    void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.gameObject == Hero.instance.gameObject)
        {
            if (this.requirement == null || this.requirement.CheckRequirement())
            {
                // For example, with push 0.5 and cap 5, a vertical velocity of 4.8 becomes 5
                // instead of 5.3. Any speed above the cap is cut down to it.
                var velocity = Mathf.Min(Hero.instance.character.Velocity.y + push, upwardTerminalVelocity);
                Hero.instance.character.SetVelocityY(velocity);
            }
        }
    }

    #endregion
}
