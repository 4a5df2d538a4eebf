/*
 * When a Hero enters, asks the sibling NarrationOptionLauncher to show its options and deactivates
 * the area so this happens once.
 */
using UnityEngine;

[RequireComponent(typeof(NarrationOptionLauncher))]
public class OptionNarrationArea : TriggerArea
{
    protected override void OnTriggerEnterAction(Collider2D collider)
    {
        if (collider.GetComponent<Hero>() != null)
        {
            GetComponent<NarrationOptionLauncher>().TriggerOptions();
            gameObject.SetActive(false);
        }
    }
}
