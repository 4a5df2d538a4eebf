/*
 * Each ActivateNext call activates the next child of parent in index order; once past the last
 * child, further calls do nothing.
 */
using UnityEngine;

public class HierarchyActivator : MonoBehaviour {

    [SerializeField]
    private Transform parent;

    private int currentChild;

	public void ActivateNext()
    {
        if (parent.childCount > currentChild)
        {
            parent.GetChild(currentChild).gameObject.SetActive(true);
            currentChild++;
        }
    }

}
