/*
 * Collapses the arena floor once enough minions are present. Each frame it checks the minion count
 * against a threshold, and the first collapse turns every ground element into a randomly weighted,
 * spinning physics body, with sound, camera shake and particles.
 */
using System;
using UnityEngine;
using Sirenix.OdinInspector;
using Com.LuisPedroFonseca.ProCamera2D;

public class ArenaWeightTrigger : MonoBehaviour
{
    public GameObject[] groundElements;
    public float torqueAmount = 50;
    bool hasCollapsed;
    public ShakePreset shakePreset;
    public ParticleSystem particles;
    private const int minionsToCollapse = 100;
    AudioSource collapseSound;
    private void Awake()
    {
        collapseSound = GetComponent<AudioSource>();
    }

    [Button()]
    public void Collapse()
    {
        if (!hasCollapsed)
        {
            foreach (var element in groundElements)
            {
                var rb = element.AddComponent<Rigidbody2D>();
                rb.mass = UnityEngine.Random.Range(5, 15);
                rb.AddTorque((UnityEngine.Random.value - .5f) * torqueAmount);
                collapseSound.Play();
                FindObjectOfType<ProCamera2DShake>().Shake(shakePreset);
                particles.Play();
            }
            hasCollapsed = true;
        }
    }

    void Update()
    {
        // The arena minion count minus the massacre count must reach 100; e.g. 130 and 30 gives
        // 100 and collapses, and once hasCollapsed is set, later calls do nothing.
        if (GameplayDirector.instance.currentArenaMinions - GameplayDirector.instance.currentMinionMassacreCount >= minionsToCollapse)
        {
            Collapse();
        }    
    }
}
