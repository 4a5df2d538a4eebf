/*
 * Fires a launchable object along a DOTween path when one enters this trigger. On entry the cannon
 * picks the projectile: the first item in itemsToLaunch that the hero carries with a Launchable
 * component, or else the entering object itself. Fire builds one sequence in this order: the
 * projectile's own loading steps, a squash-and-release animation, the shot callback, and a last
 * callback that clears the fired flag. The shot fails when every entry in requirementsToFail
 * passes, unless the hero holds a shotgun.
 */
using DG.Tweening;
using Sirenix.OdinInspector;
using UnityEngine;
using Com.LuisPedroFonseca.ProCamera2D;

public class Cannon : SerializedMonoBehaviour
{
    // Public
    public ParticleSystem ps;
    public GameObject trail;
    public DOTweenPath path;
    public float delayBeforeFiuuuSound = 0.3f;

    // Private
    private bool fired;
    /// <summary>
    /// Shared by every cannon and fetched by the first Awake that finds it null.
    /// </summary>
    private static IProgressionService progression;
    private Vector3[] pathPoints;
    private AnimationCurve pathEaseCurve;
    private Sequence sequence;
    private Vector3 initialTrailPosition;

    /// <summary>
    /// Set only when no carried item was used, so the entering object itself is fired. It gates the
    /// cannon-used milestone.
    /// </summary>
    private bool heroLaunched;

    // Sound
    public AudioSource shootSoundSource;
    public AudioSource fiuuuSoundSource;

    public ItemTypes[] itemsToLaunch;
    public ITriggerRequirement[] requirementsToFail;

    void Awake()
    {
        if (progression == null)
        {
            progression = Atto.Core.Get<IProgressionService>();
        }
    }

    void Start()
    {
        initialTrailPosition = trail.transform.localPosition;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        Launchable launchable = collision.gameObject.GetComponent<Launchable>();
        if (launchable != null && !fired)
        {
            sequence = DOTween.Sequence();
            Launchable projectile = null;
            Component temporalProjectileComponent = null;
            // The loop stops at the first item found that has a Launchable, so the order of
            // itemsToLaunch sets the priority.
            for (int i = 0; i < itemsToLaunch.Length && projectile == null; ++i)
            {
                temporalProjectileComponent = Hero.instance.GetItem(itemsToLaunch[i]);
                if (temporalProjectileComponent != null)
                {
                    projectile = temporalProjectileComponent.GetComponent<Launchable>();
                }
            }
            if (projectile != null)
            {
                Fire(projectile);
            }
            else
            {
                heroLaunched = true;
                Fire(launchable);
            }
        }
    }

    // Methods
    void Fire(Launchable projectile)
    {
        // Stays true until the last callback of the sequence, so objects entering during a shot
        // are ignored.
        fired = true;
        trail.gameObject.SetActive(false);
        trail.transform.localPosition = initialTrailPosition;

        // Hero input is turned off here and is not turned back on anywhere in this class.
        Hero.instance.character.InputEnabled = false;

        pathPoints = path.wps.ToArray();
        pathEaseCurve = path.easeCurve;

        projectile.PutInCannon(sequence, transform);

        AimAndShoot(projectile);

        // Appended after PutInCannon and AimAndShoot have added their steps, so it runs only once
        // the whole shot has played.
        sequence.AppendCallback(delegate ()
        {
            fired = false;
            heroLaunched = false;
        });
    }

    /// <summary>
    /// With no requirements the shot never fails; otherwise it fails only when every requirement
    /// passes. The &amp;= operator does not short-circuit, so every requirement is checked.
    /// </summary>
    private bool RequirementsAreMet()
    {
        if (requirementsToFail == null || requirementsToFail.Length == 0)
        {
            return false;
        }
        bool allMet = true;
        for (int i = 0; i < requirementsToFail.Length; ++i)
        {
            allMet &= requirementsToFail[i].CheckRequirement();
        }
        return allMet;
    }

    private void AimAndShoot(Launchable projectile)
    {
        bool fail = RequirementsAreMet();
        if (Hero.instance.HasItem(ItemTypes.Shotgun))
        {
            fail = false;
        }
        // Cannon anticipation animation
        sequence.Append(transform.DOScaleX(1.5f, 1.0f));
        sequence.Join(transform.DOScaleY(2.0f / 3.0f, 1.0f));

        // Cannon shoot animation
        sequence.Append(transform.DOScale(1.0f, 0.1f).SetEase(Ease.OutBack));
        // At the shot the projectile is launched only on success. On failure it stays where it is
        // and only the effects, chat hiding, scale reset and shake happen.
        sequence.AppendCallback(delegate ()
        {
            // Particles
            EmitParticles();

            PlayShootSound();

            if (!fail)
            {
                projectile.Launch(sequence, pathPoints, path.duration, trail, pathEaseCurve);
            }
            ChatManager.HideMessage(null);
            projectile.ResetScale();
            FindObjectOfType<ProCamera2DShake>().Shake(0);
        });

        if (fail)
        {
            // This separate sequence runs on its own clock, so OnCannonFail fires one second after
            // aiming starts, not after the shot in the main sequence.
            DOTween.Sequence().AppendInterval(1.0f).AppendCallback(delegate ()
            {
                projectile.OnCannonFail();
            });
        }
        else
        {
            sequence.AppendInterval(delayBeforeFiuuuSound);
            sequence.AppendCallback(delegate ()
            {
                PlayFiuuuuSound();
            });


            // The milestone unlocks while the shot is being set up, before the launch animation
            // has played.
            if (heroLaunched)
            {
                progression.UnlockMilestone(MilestoneTypes.CannonUsed);
            }
        }
    }

    private void PlayShootSound()
    {
        shootSoundSource.Play();
    }

    private void PlayFiuuuuSound()
    {
        fiuuuSoundSource.Play();
    }

    // Emit particles
    void EmitParticles()
    {
        ps.Emit(30);
    }

    private void OnDestroy()
    {
        sequence.Kill();
    }
}
