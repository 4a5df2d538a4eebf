/*
 * On any 2D collision, spawns the optional effect at this position with no rotation, then destroys
 * this GameObject.
 */
using UnityEngine;

public class DestroyOnCollission : MonoBehaviour {

    [SerializeField]
    GameObject destroyFX;

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (destroyFX != null)
        {
            Instantiate(destroyFX, transform.position, Quaternion.identity);
        }
        Destroy(gameObject);
    }
}
