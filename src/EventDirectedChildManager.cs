/*
 * Reparents objects on request. Any E_PlaceChild event whose id matches this manager's id moves
 * the event's transform under this object at the given sibling index.
 */
using Atto;
using UnityEngine;

public class EventDirectedChildManager : MonoBehaviour
{
    [SerializeField] public ChildManagerIDs id;

    private void Awake()
    {
        Core.Get<IEventService>().Suscribe<E_PlaceChild>(gameObject, OnPlaceChild);
    }

    private void OnPlaceChild(E_PlaceChild e)
    {
        if (id == e.id)
        {
            e.transform.SetParent(transform);
            e.transform.SetSiblingIndex(e.siblingIndex);
        }
    }
}
