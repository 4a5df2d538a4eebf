/*
 * Fires the sibling FTUXComponent's event when a Hero enters, then disables this component.
 */
using UnityEngine;

[RequireComponent(typeof(FTUXComponent))]
public class FTUXArea : TriggerArea
{
    FTUXComponent FTUX;
    private void Awake()
    {
        FTUX = GetComponent<FTUXComponent>();
    }
    protected override void OnTriggerEnterAction(Collider2D collider)
    {
        if (collider.GetComponent<Hero>() != null)
        {
            FTUX.TriggerEvent();
            // FTUXComponent's own flag already ignores repeat calls.
            enabled = false;
        }
    }
}
