/*
 * Trigger zone that, once EnableHeadbutts turns its collider on, calls Break on each object it
 * touches and that object's children. Objects without Break are ignored.
 */
using UnityEngine;

public class SuperLonkHeadbutts : MonoBehaviour
{
	private BoxCollider2D boxCollider2D;

	// Use this for initialization
	void Start ()
	{
		boxCollider2D = GetComponent<BoxCollider2D>();
	}
	
	public void EnableHeadbutts()
	{
		boxCollider2D.enabled = true;
	}

	void OnTriggerEnter2D(Collider2D collision)
	{
		collision.gameObject.BroadcastMessage("Break",SendMessageOptions.DontRequireReceiver);
	}
}
