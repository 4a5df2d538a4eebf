/*
 * On its first sword hit, plays the rope sound and particles, sends OnCut to the target and
 * destroys itself.
 */
using UnityEngine;

public class RopeCutDetector : MonoBehaviour
{
    public GameObject ropeFX;
    public GameObject target;

    private bool cut;

    private void OnDamage(Damage damage)
    {
        if (!cut && damage.itemObject.ItemType == ItemTypes.Sword)
        {
            ropeFX.GetComponent<AudioSource>().Play();
            ropeFX.GetComponent<ParticleSystem>().Play();
            target.SendMessage("OnCut");
            Destroy(gameObject);
        }
    }
}
