/*
 * Drops a trap door by tweening a hinge transform to a fixed Z angle and moving this object from
 * the folded layer to the unfolded layer. Damage starts Activate_ only while the component is
 * enabled and activateWithDamage is set. Activate_ works only from the folded state and fires
 * BeforeDeploy before deploying. The tween fires AfterDeploy when it finishes. Restore puts the
 * hinge back to the rotation captured in Start.
 */
using DG.Tweening;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Events;

public class TrapDoor : MonoBehaviour
{
    [SerializeField, DrawWithUnity]
    private SingleUnityLayer foldedLayer;
    [SerializeField, DrawWithUnity]
    private SingleUnityLayer unfoldedLayer;
    public Transform target;
    public Ease ease = Ease.OutBounce;
    public float fallTime = 1.5f, fallDelay;
    public float relativeAngle;
    public bool activateWithDamage = true;
    bool folded = true;

    Quaternion startRotation;


    /// <summary>
    /// The explicit target if one is set, otherwise the parent.
    /// </summary>
    Transform jointTransform
    {
        get
        {
            if (target != null) return target;
            else return transform.parent;
        }
    }


    AudioSource trapDoorSound;
    SpriteRenderer sprite;

    /// <summary>
    /// Each assignment replaces every listener, including ones set in the inspector, with the given
    /// action.
    /// </summary>
    public System.Action OnBeforeDeploy { set { BeforeDeploy.RemoveAllListeners(); BeforeDeploy.AddListener(() => { value(); }); } }
    public System.Action OnAfterDeploy { set { AfterDeploy.RemoveAllListeners(); AfterDeploy.AddListener(() => { value(); }); } }

    [SerializeField, DrawWithUnity]
    private UnityEvent BeforeDeploy;
    [SerializeField,DrawWithUnity]
    private UnityEvent AfterDeploy;

    void Awake()
    {
        trapDoorSound = GetComponent<AudioSource>();
        sprite = GetComponent<SpriteRenderer>();
    }

    void Start()
    {
        // Captured in Start so that Restore can return to this rotation.
        startRotation = jointTransform.rotation;
        gameObject.layer = foldedLayer.LayerIndex;
    }

    void OnDamage(Damage damage)
    {
        if (enabled && activateWithDamage)
        {
            Activate_();
        }
    }

    void Activate_()
    {
        if (folded)
        {
            // When a separate target rotates, this object's own sprite is hidden.
            if (target != null && sprite != null)
            {
                sprite.enabled = false;
            }
            BeforeDeploy.Invoke();
            Deploy();
        }
    }
    [Button("Deploy")]
    public void Deploy()
    {
        if (trapDoorSound != null) trapDoorSound.Play();
        gameObject.layer = unfoldedLayer.LayerIndex;
        // Rotates to an absolute angle: with relativeAngle 90 the hinge ends at (0,0,90) whatever
        // startRotation was.
        jointTransform.DORotate(Vector3.zero + Vector3.forward * relativeAngle, fallTime, RotateMode.Fast).SetEase(ease).SetDelay(fallDelay).OnComplete(AfterDeploy.Invoke);
        // Set at once rather than on completion, so more damage during the fall does not deploy
        // the door again.
        folded = false;
    }


    [Button("Restore")]
    public void Restore()
    {
        jointTransform.rotation = startRotation;
        folded = true;
    }



}
