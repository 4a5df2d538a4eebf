/*
 * Ends the game when its Platform finishes moving. Player input is blocked when the move starts.
 * When it ends, a sound plays, an event and the ending are launched, gore particles spawn at the
 * hero and the hero is deactivated. RequireComponent makes sure all three needed components are
 * present.
 */
using UnityEngine;

[RequireComponent(typeof(Platform), typeof(EventServiceTriggerer), typeof(EndLauncher))]
public class TrollPlatform : MonoBehaviour
{
    [SerializeField]
    AudioSource sound = default;

    void Start()
    {
        var platform = GetComponent<Platform>();

        platform.onMoveStart         += () => Hero.instance.InputState = HeroInputState.Blocked;
        platform.onMoveEnd           += () =>
        {
            // The sound is optional and skipped when it is not assigned.
            sound?.Play();
            GetComponent<EventServiceTriggerer>().TriggerEvent();
            GetComponent<EndLauncher>().LaunchEnding();
            Instantiate(Hero.instance.GetGoreParticles(Hero.GoreParticles.human), Hero.instance.transform.position, Quaternion.identity);
            Hero.instance.gameObject.SetActive(false);
        };
    }
}
