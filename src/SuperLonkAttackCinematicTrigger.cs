/*
 * When OnDamage receives damage from the SuperSword item, plays the attached cinematic and
 * disables this object's collider.
 */
using UnityEngine;

[RequireComponent(typeof(CinematicManager))]
[RequireComponent(typeof(Collider2D))]
public class SuperLonkAttackCinematicTrigger : MonoBehaviour
{

    CinematicManager cinematic;


    void Awake() {
        cinematic = GetComponent<CinematicManager>();
    }


    void OnDamage(Damage damage) {
        if(damage.item == ItemTypes.SuperSword) {
            cinematic.Play();
            GetComponent<Collider2D>().enabled = false;
        }
    }


}
