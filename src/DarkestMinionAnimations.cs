/*
 * Plays the boss's visuals and effects through its SpriteRenderer and Animator. Each frame it
 * feeds the position change since the last frame into the animator's speed parameters, and while
 * the death shake runs it fires blood bursts at random intervals. TransformIntoDarkest builds one
 * DOTween sequence that raises and lowers the darkstone, then scales the sprite up with a camera
 * shake, and resolves a promise when the sequence completes. The other public methods toggle
 * charging, stuck, visibility and attack tint, and set up the death for callers.
 */
using Atto;
using DG.Tweening;
using Com.LuisPedroFonseca.ProCamera2D;
using Sirenix.OdinInspector;
using RSG;
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer), typeof(Animator))]
public class DarkestMinionAnimations: MonoBehaviour
{
    /// <summary>
    /// Animator parameter names; they have to match the parameters defined on the Animator
    /// controller.
    /// </summary>
    private static readonly string PickingDarkstone = "pickingDarkstone";
    private static readonly string SpeedX = "speedX";
    private static readonly string SpeedY = "speedY";
    private static readonly string Charging = "charging";
    private static readonly string Stuck = "stuck";

    [SerializeField] private UnityEngine.Color attackColor = UnityEngine.Color.red;
    [Title("Initial animation parameters")]
    [SerializeField] private float scaleTarget;
    [SerializeField] private float timeToScale;
    [SerializeField] private Ease ease;
    [SerializeField] private ShakePreset shakePreset;
    [SerializeField] private AudioSource scaleSound;

    [Header("Darkstone Parameters")]
    [SerializeField] private Transform darkstone;
    [SerializeField] private float darkStoneOffsetTarget;
    [SerializeField] private float showingTime;
    [SerializeField] private ParticleSystem shiningParticles;
    [SerializeField] private AudioSource showDarkstoneSound;
    /// <summary>
    /// Fraction of showingTime spent scaling the darkstone; Start derives darkStoneScaleDuration
    /// from it.
    /// </summary>
    [SerializeField, Range(0,1)] private float scalingTimeProportion;
    private float darkStoneScaleDuration;



    [Title("Death animation parameters"), SerializeField]
    private Transform middlePoint;
    [SerializeField] private CinematicManager deathCinematic;

    [SerializeField] private Sprite deathSprite;
    [SerializeField] private ParticleSystem bloodExplosionParticles;
    [SerializeField] private ParticleSystem bloodParticles;
    [SerializeField] private float explosionPitch = 0.5f;

    [SerializeField, MinMaxSlider(0.1f, 1.5f)] 
    private Vector2 timeBetweenExplosions = new Vector2(0.2f,1);
    [SerializeField] private AudioSource damageSound;


    [Title("FX")]
    [SerializeField] ParticleSystem crashParticles;
    [SerializeField] private AudioSource crashSound;
    [SerializeField] private ParticleSystem footstepParticles;

    private SpriteRenderer spriteRenderer;
    private Animator animator;
    private bool emitDeathParticles = false;
    private Chronometer deathParticlesChronometer;
    private float explosionPeriod;

    private Vector2 previousPosition;
    private Vector2 currentPosition;
    void Awake()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        animator = GetComponent<Animator>();
        deathParticlesChronometer = new Chronometer(false, true);
    }
    void Start()
    {
        // With showingTime 1 and a proportion of 0.4, the stone scales over 0.4 s while it moves
        // over 1 s.
        darkStoneScaleDuration = showingTime * scalingTimeProportion;
        previousPosition = transform.position;
    }

    void Update()
    {
        DeathBehaviour();
        UpdateAnimatorParameters();
    }

    private void UpdateAnimatorParameters()
    {
        currentPosition = transform.position;
        // SpeedY keeps its sign to separate rising from falling, while SpeedX is absolute. Both
        // are per-frame distances, not divided by deltaTime, so they vary with frame rate.
        animator.SetFloat(SpeedY, currentPosition.y - previousPosition.y);
        animator.SetFloat(SpeedX, Mathf.Abs(currentPosition.x - previousPosition.x));
        previousPosition = currentPosition;
    }

    private void DeathBehaviour()
    {
        // Active only while ShakeCorpseAndExplode runs; each burst restarts the chronometer with a
        // new random period.
        if (emitDeathParticles && deathParticlesChronometer.Passed(explosionPeriod))
        {
            EmitDeathParticles();
            PrepareExplosion();
        }
    }

    private void EmitDeathParticles()
    {
        // Places each blood burst at a random point within one unit of the body.
        bloodParticles.transform.position = transform.position + (Vector3)UnityEngine.Random.insideUnitCircle;
        bloodParticles.Play();
        damageSound.Play();
    }

    private void PrepareExplosion()
    {
        deathParticlesChronometer.Start();
        // With the default range of 0.2 to 1, bursts come 0.2 to 1 second apart.
        explosionPeriod = UnityEngine.Random.Range(timeBetweenExplosions.x, timeBetweenExplosions.y);
    }

    #region Animation Methods

    public void SetCharging(bool charge)
    {
        animator.SetBool(Charging, charge);
        animator.SetBool(Stuck, true);

        if (!charge)
        {
            crashParticles.Play();
            crashSound.Play();
        }
    }

    public void Unstuck()
    {
        animator.SetBool(Stuck, false);
    }

    public void SetVisible(bool visible = true)
    {
        spriteRenderer.enabled = visible;
    }

    public void SetAttackMode(bool value = true)
    {
        spriteRenderer.color = value ? attackColor : Color.white;
    }

    public IPromise TransformIntoDarkest()
    {
        Promise promise = new Promise();
        Sequence sequence = DOTween.Sequence();
        
        ShowDarkstoneAnimation(sequence);
        MakeBig(sequence);
        
        // The promise resolves only after the whole sequence, the darkstone reveal and then the
        // growth, has finished.
        sequence.OnComplete(promise.Resolve);
        return promise;
    }

    public void SetDeath()
    {
        // The animator is disabled so that it can't overwrite the death sprite.
        animator.enabled = false;
        SetAttackMode(false);
        spriteRenderer.sprite = deathSprite;
        deathCinematic.Play();
    }

    public Tweener ShakeCorpseAndExplode(float duration)
    {
        emitDeathParticles = true;
        // Shakes by up to 0.1 units per axis while blood bursts fire. On completion the bursts
        // stop and the explosion plays at explosionPitch, a pitch that stays set on damageSound
        // afterwards.
        return transform.DOShakePosition(duration, UnityEngine.Vector2.one*0.1f).SetEase(Ease.InQuad).OnComplete(() => 
        {
            emitDeathParticles = false;
            bloodExplosionParticles.Play();
            damageSound.pitch = explosionPitch;
            damageSound.Play();
        });
    }

    private void ShowDarkstoneAnimation(Sequence sequence)
    {
        animator.SetBool(PickingDarkstone, true);
        ShowDarkstone(sequence);
        // Holds the raised stone for 2 seconds before lowering it.
        sequence.AppendInterval(2);
        ShowDarkstone(sequence,false);
    }

    public void ShowDarkstone(Sequence sequence, bool show = true)
    {
        if (show)
        {
            sequence.AppendCallback(() => showDarkstoneSound.Play());
            // The move is relative, so the lowering step with the negated offset returns the stone
            // to where it started.
            sequence.Append(darkstone.DOLocalMoveY(darkStoneOffsetTarget, showingTime).SetRelative());
            sequence.Join(darkstone.DOScale(1, darkStoneScaleDuration));
            sequence.AppendCallback(shiningParticles.Play);
        }
        else
        {
            sequence.Append(darkstone.DOLocalMoveY(-darkStoneOffsetTarget, showingTime).SetRelative().SetEase(Ease.InBack));
            // The delay makes the shrink end together with the downward move, because it starts at
            // showingTime minus the scale duration.
            sequence.Join(darkstone.DOScale(0, darkStoneScaleDuration).SetDelay(showingTime - darkStoneScaleDuration));
        }
    }

    public void PlaceDarkStoneOnMiddlePoint(Sequence sequence, float timeToMove)
    {
        sequence.Append(darkstone.DOMove(middlePoint.position, timeToMove).SetEase(Ease.InBack));
    }

    public void PlayFootstep()
    {
        footstepParticles?.Emit(5);
    }

    private void MakeBig(Sequence sequence)
    {
        sequence.AppendCallback(() =>
        {
            scaleSound.Play();
            Core.Get<IEventService>().Trigger(new E_CameraShake { shakePreset = shakePreset});
        });

        Transform theTranform = spriteRenderer.transform;
        // Raises the sprite while it grows: with y 1 and scaleTarget 2, the target y is 1 + 1 × 2
        // × 0.5 = 2.
        float defaultY = theTranform.localPosition.y;
        sequence.Append(theTranform.DOScale(scaleTarget, timeToScale).SetEase(ease));
        sequence.Join(theTranform.DOLocalMoveY(defaultY+defaultY*scaleTarget*0.5f,timeToScale).SetEase(ease));
        // Clears the picking flag that ShowDarkstoneAnimation set, ending the pickup pose once the
        // growth finishes.
        sequence.AppendCallback(() =>
        {
            animator.SetBool(PickingDarkstone, false);
        });
    }
    #endregion
}
