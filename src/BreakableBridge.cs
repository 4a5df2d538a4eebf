/*
 * Breaks a bridge once: each child gives way to a debris prefab at its position, box colliders
 * under the bridge are disabled, and breakSound plays if set.
 */
using UnityEngine;

public class BreakableBridge : MonoBehaviour
{
    public GameObject bridgeDebrisPrefab;
    public AudioClip breakSound;
    AudioSource audioSource;
    bool isBroken;
    
    void Awake()
    {
        audioSource = GetComponent<AudioSource>();
    }
    
    public void Activate_()
    {
        Break();
    }
    
    
    public void Break()
    {
        if (!isBroken)
        {
            isBroken = true;

            // Destroyed children linger until frame end, so the collider pass below still finds
            // and disables theirs.
            foreach (Transform child in transform)
            {
                Destroy(child.gameObject);
                Instantiate(bridgeDebrisPrefab, child.position, Quaternion.identity);
            }
            
            foreach (var collider in GetComponentsInChildren<BoxCollider2D>())
            {
                collider.enabled = false;
            }

            if (breakSound != null)
            {   
                audioSource.clip = breakSound;
                audioSource.Play();
            }
        }
    }
}
