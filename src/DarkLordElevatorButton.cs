/*
 * Turns player input off, then turns it back on after time seconds through a DOTween sequence
 * callback.
 */
using DG.Tweening;
using UnityEngine;

public class DarkLordElevatorButton : MonoBehaviour
{
    [SerializeField]
    private float time;

    public void DeactivateInputAtTime()
    {
        Hero.instance.SetPlayerInputEnabled(false);
        Sequence seq = DOTween.Sequence();
        seq.InsertCallback(time, delegate ()
        {
            Hero.instance.SetPlayerInputEnabled(true);
        });
    }
}
