/*
 * Sends one SendMessage call to a target object the first time the hero triggers it, on enter or
 * on stay depending on the base class's triggerType. The message name defaults to Activate_, which
 * BridgeBreaker and LeversHint implement.
 */
using UnityEngine;

public class SwitchArea : TriggerArea
{
    public string messageToSend = "Activate_";
    public GameObject target;
    bool used; //to check if it was turned already

    void Reset()
    {
        // Editor Reset default, so a newly added component targets its own object.
        target = gameObject;
    }

	void Start(){
		if (target == null) {
            // Runtime fallback when the target was cleared in the inspector.
            target = gameObject;
        }
    }

    protected override void OnTriggerEnterAction(Collider2D collision)
    {
        if (triggerType == TriggerType.OnEnter)
        {
            UseSwitch();
        }
    }

    protected override void OnTriggerStayAction(Collider2D collider)
    {
        if (triggerType == TriggerType.Stay)
        {
            UseSwitch();
        }
    }

    protected virtual void UseSwitch()
    {
        if (!used)
        {
            used = true;
            // DontRequireReceiver means a target without a matching method is silently skipped,
            // yet the switch still counts as used.
            target.SendMessage(messageToSend, target, SendMessageOptions.DontRequireReceiver);
        }
    }
}
