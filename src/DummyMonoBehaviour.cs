/*
 * An empty component that declares no fields or Unity callbacks.
 */
using UnityEngine;

public class DummyMonoBehaviour : MonoBehaviour {
	
}
