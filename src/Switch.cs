/*
 * Implements a one-shot switch that fires when OnDamage receives a Damage, or when a collider
 * without a CharacterItem enters its trigger. Activation needs every requirement to pass and the
 * damage item to be outside notActivateWith. It then changes scale and sprite, plays a sound,
 * sends "Activate_" to its targets and hides listed objects. The used flag blocks repeats until
 * Recycle restores the sprite and scale, either after timeToRecycle seconds or, for reusable
 * switches, when a collider leaves.
 */
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;

public class Switch : SerializedMonoBehaviour
{
    public GameObject target;
    public GameObject[] extraTargets;
    public GameObject[] deactivateGameObjects;
    public SwitchEffect switchEffect;
    /// <summary>
    /// A negative value never schedules Recycle; zero or more is the delay in seconds passed to
    /// Invoke.
    /// </summary>
    public float timeToRecycle = -1;
    public Sprite activatedSprite;
    public ITriggerRequirement[] requirements;
    public List<ItemTypes> notActivateWith = new List<ItemTypes> { ItemTypes.Shotgun, ItemTypes.Sword };
    [Header("Sound")]
    [MinMaxSlider(.5f, 1.5f)]
    public Vector2 pitchRange;
    /// <summary>
    /// Set on activation and cleared only by Recycle.
    /// </summary>
    private bool used;
    private Vector3 startScale;
    private AudioSource audioSource;
    public bool isReusable;
    public Sprite deactivatedSprite;

    void Awake()
    {
        audioSource = GetComponent<AudioSource>();
        // Any inspector value is replaced by the starting sprite, which Recycle restores.
        deactivatedSprite = GetComponent<SpriteRenderer>().sprite;
    }

        void Start()
    {
        // Saved so Recycle can undo the effect: (1,1,1) becomes (1,-1,1) on VerticalFlip or
        // (0.5,1,1) on Squash, then returns to (1,1,1).
        startScale = transform.localScale;
        // Forced on so contacts arrive through OnTriggerEnter2D.
        GetComponent<Collider2D>().isTrigger = true;
    }

    void OnDamage(Damage damage)
    {
        bool canActivate = true;
        // A null or empty array means no requirements; otherwise the first failure stops the
        // check.
        if (requirements != null && requirements.Length > 0)
        {
            foreach (var requirement in requirements)
            {
                if (!requirement.CheckRequirement())
                {
                    canActivate = false;
                    break;
                }
            }
        }
        // A matching item blocks activation even when all requirements pass.
        canActivate &= !notActivateWith.Contains(damage.item);
        if (!used && canActivate)
        {
            used = true;
            switch (switchEffect)
            {
                case SwitchEffect.VerticalFlip:
                    transform.localScale = new Vector3(transform.localScale.x, -transform.localScale.y, transform.localScale.z);
                    break;
                case SwitchEffect.Squash:
                    transform.localScale = new Vector3(transform.localScale.x * .5f, transform.localScale.y, transform.localScale.z);
                    break;
            }
            if(activatedSprite != null)
            {
                GetComponent<SpriteRenderer>().sprite = activatedSprite;
            }
            if(audioSource!=null)
            {
                audioSource.PlayRandomPitch(pitchRange.x, pitchRange.y);
            }
            if(target != null)
            {
                // The target itself is the message argument; objects without an Activate_ receiver
                // raise no error.
                target.SendMessage("Activate_", target, SendMessageOptions.DontRequireReceiver);
            }
            if(extraTargets != null)
            {
                foreach (var item in extraTargets)
                {
                    item?.SendMessage("Activate_", item, SendMessageOptions.DontRequireReceiver);
                }
            }
            if(deactivateGameObjects!=null)
            {
                foreach (var item in deactivateGameObjects)
                {
                    item.SetActive(false);
                }
            }
            if(timeToRecycle>=0)
            {
                Invoke(nameof(Recycle), timeToRecycle);
            }
        }
    }

    void Recycle()
    {
        used = false;
        if(deactivatedSprite!=null)
        {
            GetComponent<SpriteRenderer>().sprite = deactivatedSprite;
        }
        transform.localScale = startScale;
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.GetComponent<CharacterItem>() == null)
        {
            // A default Damage is used, and its item is still checked against notActivateWith.
            OnDamage(new Damage());
        }
    }

    void OnTriggerExit2D(Collider2D collision)
    {
        // Runs on any exit, separately from any timed Recycle.
        if(isReusable)
        {
            Recycle();
        }
    }

    void OnDrawGizmos()
    {
        if(target!=null)
        {
            Gizmos.DrawLine(transform.position, target.transform.position);
        }
        if(extraTargets != null)
        {
            foreach (var item in extraTargets)
            {
                if (item != null)
                {
                    Gizmos.DrawLine(transform.position, item.transform.position);
                }
            }
        }
    }

    /// <summary>
    /// Odin adds an inspector button to preview the random-pitch sound.
    /// </summary>
    [Button]
    void TestSound()
    {
        GetComponent<AudioSource>().PlayRandomPitch(pitchRange.x, pitchRange.y);
    }
}
