/*
 * Base for objects that shatter into child rigidbody parts when damaged. Subclasses call OnDamage,
 * and the first accepted break does several things: it hides the sprite, activates and flings each
 * part outward with random spin, detaches it, plays a sound, calls the subclass hook and removes
 * this component.
 */
using System;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(AudioSource))]
public abstract class Braker : SerializedMonoBehaviour
{
    [SerializeField] private float violence = 200f; 
    [SerializeField] private float rotationViolence = 50f; 
    
    [SerializeField] private bool excludeNullMessages;
    [SerializeField] private UnityEvent onBrake;
    
    SpriteRenderer spriteRenderer;
    Rigidbody2D[] parts;
    bool isBroken;
    AudioSource breakSound;

    protected virtual void Awake()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        parts = GetComponentsInChildren<Rigidbody2D>(true);
        breakSound = GetComponent<AudioSource>();
    }

    protected void OnDamage(Damage damage)
    {
        Break(damage);
    }

    protected void OnDamage()
    {
        Break(null);
    }

    private void Break()
    {
        Break(null);
    }

    private void Break(Damage damage)
    {
        if (isBroken) return;
        // With excludeNullMessages set, OnDamage() without arguments or damage whose item is None
        // leaves the object intact, and a later hit can still break it.
        if (excludeNullMessages && (damage == null || damage.item == ItemTypes.None)) return;
        

        isBroken = true;

        onBrake.Invoke();
        
        if (spriteRenderer != null) spriteRenderer.enabled = false;
        
        foreach (var part in parts)
        {
            part.gameObject.SetActive(true);
            part.AddTorque(UnityEngine.Random.Range(-rotationViolence, rotationViolence));
            // Force follows the part's offset from this object, read before SetParent(null)
            // changes what localPosition means; a part at the center gets no push.
            part.AddForce((part.transform.localPosition.normalized * violence));
            part.transform.SetParent(null);
        }
        breakSound.PlayRandomPitch();
        OnDamageApplied();
        Destroy(this);
    }
    
    protected abstract void OnDamageApplied();

    private void OnDrawGizmos()
    {
        if (!Application.isPlaying)
        {
            parts = GetComponentsInChildren<Rigidbody2D>(true);
            Gizmos.color = Color.white;
            foreach (var part in parts)
            {
                Gizmos.DrawLine(transform.position, part.transform.position);
            }
        }
    }
}
