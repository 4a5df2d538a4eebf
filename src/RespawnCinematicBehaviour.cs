/*
 * On E_TriggerRespawnCinematic, hides the hero and plays the CinematicManager on this same game
 * object.
 */
using Atto;
using UnityEngine;

public class RespawnCinematicBehaviour : MonoBehaviour
{
    void Awake() {
        Core.Get<IEventService>().Suscribe<E_TriggerRespawnCinematic>(gameObject, PlayRespawnCinematic);
    }

    void PlayRespawnCinematic(E_TriggerRespawnCinematic e) {
        Hero.instance.Visible = false;
        GetComponent<CinematicManager>().Play();
    }
}
