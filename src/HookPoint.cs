/*
 * Plain data class holding one impact position as a Vector3.
 */
using UnityEngine;

public class HookPoint
{
	public Vector3 impactPosition;

}
