/*
 * On Awake, subscribes the configured event, bound to this GameObject, so that firing it invokes
 * OnEventTriggered.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Events;

public class EventServiceSubscriber : SerializedMonoBehaviour {

	public IEventWraper eventToSubscribe;

    public UnityEvent OnEventTriggered;

    private void Awake()
    {
        eventToSubscribe.Suscribe(gameObject , OnEventTriggered.Invoke);
    }
}
