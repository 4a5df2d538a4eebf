/*
 * Keeps raising the linked door for as long as any collider stays in this trigger. The door paces
 * the steps itself.
 */
using UnityEngine;

public class UltimateDoorSwitch : MonoBehaviour
{
    public UltimateDoor ultimateDoor;

    #region UnityCallbacks

    /// <summary>
    /// Runs every physics step while a collider overlaps. UltimateDoor ignores calls while a step
    /// is still moving.
    /// </summary>
    private void OnTriggerStay2D(Collider2D collision)
    {
        if (ultimateDoor != null)
        {
            ultimateDoor.OpenContinously();
        }
    }

    #endregion
}
