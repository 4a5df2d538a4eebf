/*
 * Shows the open sprite while the hero is inside this trigger and the closed sprite otherwise, and
 * each change plays its sound at a random pitch within pitchRange. Break turns the door into a
 * physical object: it is closed, made solid, narrowed and kicked away from the hero.
 */
using UnityEngine;

public class Door : MonoBehaviour, IBreakable
{
    public Sprite closedSprite;
    public AudioSource closeSound;
    public Sprite openSprite;
    public AudioSource openSound;

    public Vector2 pitchRange = new Vector2(0.95f, 1.05f);

    private SpriteRenderer spriteRenderer;
    private BoxCollider2D boxCollider;
    private Rigidbody2D rb2d;

    // Breaking
    private float kickPower = 400.0f;
    private float kickTorque = 400.0f;

    // Start is called before the first frame update
    void Start()
    {
        rb2d = GetComponent<Rigidbody2D>();
        boxCollider = GetComponent<BoxCollider2D>();
        spriteRenderer = GetComponent<SpriteRenderer>();
        spriteRenderer.sprite = closedSprite;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject == Hero.instance.gameObject)
        {
            Open();
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.gameObject == Hero.instance.gameObject)
        {
            Close();
        }
    }

    private void Open()
    {
        spriteRenderer.sprite = openSprite;
        openSound.PlayRandomPitch(pitchRange.x, pitchRange.y);
    }

    private void Close()
    {
        spriteRenderer.sprite = closedSprite;
        closeSound.PlayRandomPitch(pitchRange.x, pitchRange.y);
    }

    public void Break()
    {
        {
            Close();
            boxCollider.isTrigger = false;
            // Halves only the width, so a 2 by 1 box becomes 1 by 1.
            boxCollider.size = new Vector2(boxCollider.size.x * 0.5f, boxCollider.size.y);
            Vector3 dir = (transform.position - Hero.instance.transform.position).normalized;
            // Making the body dynamic is what lets the kick force and torque move it.
            rb2d.isKinematic = false;
            rb2d.AddForce(dir * kickPower);
            rb2d.AddTorque(kickTorque);
            gameObject.layer = LayerMask.NameToLayer("Destroyable");
        }
    }
}
