/*
 * An empty component with no behaviour, marked to run in edit mode.
 */
using UnityEngine;
[ExecuteInEditMode()]
public class DebugSpawnPoint : MonoBehaviour {

}
