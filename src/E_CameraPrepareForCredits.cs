/*
 * Event data: a target Rect and a time to move there.
 */
using UnityEngine;

public class E_CameraPrepareForCredits
{
    public Rect target;
    public float timeToMove;
}
