/*
 * Breaks a block into physics fragments. Break disables the collider and shrinks the block. When
 * the shrink ends, it plays a sound, fires any parent event triggerer, hides the sprite, spawns
 * one fragment per fragments entry and destroys the block shortly after. When breaksOnTouch is
 * set, useTrigger picks whether trigger or collision contact starts the break.
 */
using Com.LuisPedroFonseca.ProCamera2D;
using UnityEngine;
using DG.Tweening;
using Sirenix.OdinInspector;

public class BreakableBlock : MonoBehaviour, IBreakable
{
    public bool useTrigger;
    public float implodeTime = .2f;
    public BreakFragment[] fragments;
    public float baseAngle = 45f;
    public float baseRadius = 0.7071f;
    public float pushAmount = 500;
    public float playerPushAmount = 500;
    public float torqueAmount = 200;
    public float timeToDestroy = 3;

    public bool breaksOnTouch;
    private BoxCollider2D boxCollider2d;
    private SpriteRenderer spriteRenderer;
    public AudioSource audioSource;
    EventServiceTriggerer shakeTriggerer;


    private void Awake()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        boxCollider2d = GetComponent<BoxCollider2D>();
    }

    [Button]
    public void Break()
    {
        if (boxCollider2d != null) boxCollider2d.enabled = false;

        // Kills tweens already on this transform so no other tween fights the shrink.
        transform.DOKill();
        transform.DOScale(0f, implodeTime).SetEase(Ease.InBack).OnComplete(() =>
        {
            // Falls back to a parent audio source when none is assigned; with neither, no sound
            // plays.
            if (audioSource == null) GetComponentInParent<AudioSource>()?.PlayRandomPitch(.8f, 1f);
            else audioSource.PlayRandomPitch(.8f, 1f);
            GetComponentInParent<EventServiceTriggerer>()?.TriggerEvent();
            spriteRenderer.enabled = false;
            for (var i = 0; i < fragments.Length; i++)
            {
                SpawnFragment(fragments[i], i);
            }
            Destroy(gameObject, timeToDestroy + .1f);
        });
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(breaksOnTouch && useTrigger) Break();
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (breaksOnTouch && !useTrigger) Break();
    }

    void SpawnFragment(BreakFragment fragment, int fragmentIndex)
    {
        var go = new GameObject(gameObject.name + " fragment");
        go.layer = LayerMask.NameToLayer("Destroyable");
        var localPosition = GetFragmentPosition(fragmentIndex);
        go.transform.position = transform.position + localPosition;
        
        var spriteRenderer = go.AddComponent<SpriteRenderer>();
        var rb = go.AddComponent<Rigidbody2D>();
        var boxCollider = go.AddComponent<BoxCollider2D>();
        var pushableRb = go.AddComponent<PushableRigidbody>();

        boxCollider.size = new Vector2(.125f, .125f);

        // Each fragment is also pushed away from the hero's position, on top of its outward push.
        var playerPush = (transform.position - Hero.instance.transform.position).normalized * playerPushAmount;
        
        spriteRenderer.sprite = fragment.fragmentSprite;
        rb.AddForce(localPosition.normalized * pushAmount + playerPush);
        rb.AddTorque(torqueAmount * (Random.value -.5f));

        pushableRb.horizontalLaunchPower = pushAmount * .5f;
        pushableRb.verticalLaunchPower = pushAmount * .5f;
        pushableRb.rotationPower = torqueAmount;
    }

    private Vector3 GetFragmentPosition(int fragmentIndex)
    {
        // Fragments sit evenly on a circle starting at baseAngle; e.g. four fragments at 45
        // degrees land at 45, 135, 225 and 315, and radius 0.7071 puts them at (±0.5, ±0.5).
        float fraction = (float)fragmentIndex / (float)fragments.Length;
        float angle = (baseAngle + fraction * 360) * Mathf.Deg2Rad;
        return new Vector3(Mathf.Cos(angle), Mathf.Sin(angle)) * baseRadius;
    }
}

[System.Serializable]
public class BreakFragment
{
    public Sprite fragmentSprite;
}
