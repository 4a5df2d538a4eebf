/*
 * Places this object at the target position plus the offset in each LateUpdate, after all Update
 * movement for that frame. A null target leaves the object where it is.
 */
using UnityEngine;

public class Follower : MonoBehaviour {

    [SerializeField]
    private Transform target;

    [SerializeField]
    private Vector3 offset;

    public Transform Target
    {
        get
        {
            return target;
        }
        set
        {
            target = value;
        }
    }

    private void LateUpdate()
    {
        if (target != null)
        {
            transform.position = target.position + offset;
        }
    }

}
