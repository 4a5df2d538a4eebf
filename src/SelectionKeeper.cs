/*
 * Restores the last selected UI object whenever the EventSystem's selection becomes empty. Nothing
 * is restored until some object has been selected at least once.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class SelectionKeeper : MonoBehaviour {

    GameObject lastSelected;

	void Update () {
		if (EventSystem.current != null)
        {
            if (EventSystem.current.currentSelectedGameObject == null)
            {
                EventSystem.current.SetSelectedGameObject(lastSelected);
            }
            else
            {
                lastSelected = EventSystem.current.currentSelectedGameObject;
            }
        }
	}
}
