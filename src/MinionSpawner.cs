/*
 * Spawns a minion each time the timer passes delayBetweenSpawns. Each minion goes under this
 * object's parent and is counted in the director's arena minion total.
 */
using UnityEngine;

public class MinionSpawner : MonoBehaviour
{
    public float delayBetweenSpawns = 1f;
    public GameObject minionPrefab;

    float spawnTimer = 0;

    void Update()
    {
        if (enabled)
        {
            spawnTimer += Time.deltaTime;
            // Strict > and a reset to 0 drop the overshoot. With a 1 s delay and 0.3 s frames, a
            // spawn happens at 1.2 s and the extra 0.2 s is lost.
            if(spawnTimer > delayBetweenSpawns)
            {
                spawnTimer = 0;
                Spawn();
            }
        }
    }

    void Spawn()
    {
        Instantiate(minionPrefab, transform.position, Quaternion.identity).transform.SetParent(transform.parent);
        GameplayDirector.instance.currentArenaMinions++;
    }
}
