/*
 * Drops the linked UltimateDoor whenever any collider enters this trigger. There is no filter on
 * what enters.
 */
using UnityEngine;

public class UltimateDoorCloseTrigger : MonoBehaviour
{
    public UltimateDoor ultimateDoor;

    #region UnityCallbacks

    private void OnTriggerEnter2D(Collider2D collision)
    {
        ultimateDoor.Close();
    }

    #endregion
}
