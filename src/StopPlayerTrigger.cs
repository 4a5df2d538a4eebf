/*
 * Freezes hero input and disables the entering collider when something enters the area; input is
 * re-enabled on exit.
 */
using UnityEngine;
using PlatformerPro;
using Sirenix.OdinInspector;

public class StopPlayerTrigger : TriggerArea {
    protected override void OnTriggerEnterAction(Collider2D collider) {
        collider.enabled = false;
        Hero.instance.InputState = HeroInputState.Disabled;
    }
    
    protected override void OnTriggerExitAction(Collider2D collider) {
        Hero.instance.InputState = HeroInputState.Enabled;
    }
}   
