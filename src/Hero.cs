/*
 * Runs the player hero in a Unity platformer. Each frame, Update acts on the action button,
 * advances the idle and swimming timers that can load an ending, detects landings, and slows
 * animation in the super form. Awake stores this object in the static instance and collects the
 * components, the services and the health events. Picked items are instantiated under an Items
 * container, and every weighted item lowers a jump level that RecalculateJump turns into speed,
 * jump height and jump pitch. All input passes through an InputManipulator whose source can switch
 * between manual and automatic input; MoveTo and FaceTo use the automatic source in coroutines and
 * resolve promises.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Com.LuisPedroFonseca.ProCamera2D;
using DG.Tweening;
using PlatformerPro;
using RSG;
using TMPro;
using UnityEngine;
using UnityEngine.Tilemaps;
using Sequence = DG.Tweening.Sequence;
using ShakePreset = Com.LuisPedroFonseca.ProCamera2D.ShakePreset;
using AnimationState = PlatformerPro.AnimationState;
using Input = PlatformerPro.Input;
using TitleAttribute = Sirenix.OdinInspector.TitleAttribute;

public class Hero : MonoBehaviour
{
    /// <summary>
    /// Held item instances, all parented under ItemsContainer. Lookups by ItemType use Find, so
    /// when a type appears twice only its first entry is used or removed.
    /// </summary>
    public List<CharacterItem> currentItems;

    public Transform ItemsContainer { get; private set; }


    [HideInInspector]
    public Character character;
    [HideInInspector]
    public GroundMovement_Digital groundMovement;
    [HideInInspector]
    public AirMovement_Variable airMovement;
    [HideInInspector]
    public Boulder currentBomb;
    [HideInInspector]
    public SpriteRenderer spriteRenderer;
    [HideInInspector]
    public Animator animator;

    /// <summary>
    /// Reads the HeroLaunchable found in Awake, so it cannot be read before Awake has run.
    /// </summary>
    public bool Launched
    {
        get
        {
            return launchable.Flying;
        }
    }

    /// <summary>
    /// Seconds of idling, after the first jump press, before the AFK ending loads; compared against
    /// nonMovingTimer.
    /// </summary>
    private float timeToTriggerAFKEnding = 120;
    /// <summary>
    /// Seconds of continuous swimming before the hypothermia ending loads; compared against
    /// onWaterTimer.
    /// </summary>
    private float timeToTriggerHypothermiaEnding = 60;

    public AudioSource healSound;

    private BasicAttacks basicAttacks;
    private IEventService events;
    private IProgressionService progression;

    public static Hero instance;

    // Movement from input variables
    public Input manualInput;
    public AutomaticInput automaticInput;

    /// <summary>
    /// Grows only while the animation state is idle and the jump button has been pressed at least
    /// once; any other frame resets it to 0.
    /// </summary>
    public float nonMovingTimer = 0;
    /// <summary>
    /// Grows while the active movement is swimming and resets otherwise. Any value above 0 blocks
    /// actions in ProcessInput.
    /// </summary>
    public float onWaterTimer = 0;

    public GameObject twitchIntegrationCircleMask;

    #region Fire trinket
    [TitleAttribute("Fire trinket respawn")]
    public GameObject fireTrinketSphere;
    public ParticleSystem fireTrinketRespawnEffect;
    public ShakePreset playerHitShake;

    /// <summary>
    /// Delay, in seconds, between using the fire trinket and the hero turning into the travelling
    /// sphere.
    /// </summary>
    public float timeInLava = 0.5f;
    /// <summary>
    /// Duration, in seconds, of the sphere's eased flight to the respawn position.
    /// </summary>
    public float timeInMovement = 1f;
    #endregion

    #region TreasureDispaly
    [TitleAttribute("Item collected")]
    public ParticleSystem itemCollectedParticles;
    #endregion

    #region Visibility
    [TitleAttribute("Exclamation Mark")]
    public GameObject exclamationMark;
    #endregion

    #region Combat system
    [TitleAttribute("Combat")]
    public ParticleSystem hurtParticles;
    public ParticleSystem blockParticles;
    public Rigidbody2D bounceDummyPrefab;
    public Rigidbody2D SuperBounceDummyPrefab;

    public float horizontalBounceForce;
    public float verticalBounceForce;
    /// <summary>
    /// WaitForLanding shows the hero again once this many seconds have passed since the hit, but
    /// never sooner than its fixed 0.3 s wait.
    /// </summary>
    public float maxBounceTime;

    public GameObject bombPrefab;
    #endregion

    #region End Launchers
    [TitleAttribute("End Launchers")]
    public EndLauncher KilledByMinionLauncher;
    #endregion

    [TitleAttribute("Automatic input parameters")]
    [SerializeField]
    private float movementError = 0.03f;

    #region FTUX Components
    [TitleAttribute("FTUX Components")]
    [SerializeField]
    private FTUXComponent FTUXPickupItem;
    [SerializeField]
    private FTUXComponent FTUXUseItem;
    #endregion

    /// <summary>
    /// Ground speed captured in Awake. RecalculateJump and the super form derive their speeds from
    /// it, so repeated changes do not compound.
    /// </summary>
    private float startHorizontalSpeed;

    /// <summary>
    /// Time of the last accepted OnHeal; heals closer together than 3 s are ignored.
    /// </summary>
    private float lastHealTime;

    private bool hasWakeUp;
    /// <summary>
    /// True for the whole of WaitForLanding; SwingSuperSword skips its slash when it is set.
    /// </summary>
    private bool damaged;
    private BoxCollider2D mainCollider;
    [HideInInspector]
    public bool isSuperLonk;
    private AnimationState currentAnimationState;
    private AnimationState previousAnimationState;
    public ShakePreset heavyLandingShake;
    public AudioSource heavyLandingSound;
    public AudioSource jumpAudioSource;

    public GameObject humanSuperGoreParticles;
    public GameObject minionSuperGoreParticles;
    public GameObject headbuttCollider;
    public GameObject superLonkPortrait;
    public GameObject darkLordPortrait;

    private CharacterItem_SuperSword superSword;
    private HeroLaunchable launchable;
    private IInteractable interactable;
    public InputManipulator inputManipulator;
    private bool princessTrinketNarrationTriggered;
    private Sequence pickSequence;

    public enum GoreParticles { human, minion }
    
    /// <summary>
    /// Jump level from 0 to 6, where 6 means no weight. Each weighted item subtracts 1, and
    /// RecalculateJump maps the level to movement.
    /// </summary>
    private float currentJumpLevel = 6;

    /// <summary>
    /// The setter updates the exclamation mark before storing the value. Availability is checked
    /// only at that moment, so a later change in IsInteractionAvailable does not update the mark.
    /// </summary>
    public IInteractable Interactable
    {
        get
        {
            return interactable;
        }
        set
        {
            VisibleExclamation = value != null && value.IsInteractionAvailable;
            interactable = value;
        }
    }

    /// <summary>
    /// Each state maps to one InputManipulator call; a value not handled by the switch changes
    /// nothing.
    /// </summary>
    public HeroInputState InputState
    {
        get
        {
            return inputManipulator.State;
        }
        set
        {
            switch (value)
            {
                case HeroInputState.Enabled:
                    inputManipulator.EndDisabledInput();
                    break;
                case HeroInputState.Disabled:
                    inputManipulator.DisableInput();
                    break;
                case HeroInputState.Blocked:
                    inputManipulator.BlockInput(true);
                    break;
            }
        }
    }

    /// <summary>
    /// Runs before other scripts' Start. The services are fetched from Atto.Core here, and the
    /// InputManipulator needs the Character, so it is created after the Character is found.
    /// </summary>
    private void Awake()
    {
        instance = this;
        ItemsContainer = transform.Find("Items");
        spriteRenderer = GetComponentInChildren<SpriteRenderer>();
        animator = GetComponentInChildren<Animator>();
        startHorizontalSpeed = GetComponentInChildren<GroundMovement_Digital>().speed;
        superSword = GetComponentInChildren<CharacterItem_SuperSword>();
        mainCollider = GetComponent<BoxCollider2D>();

        // Builds the Items child when the prefab has none, so ActivateSkill always has a parent
        // for new items.
        if (ItemsContainer == null)
        {
            GameObject itemsCont = new GameObject("Items");
            itemsCont.transform.SetParent(this.transform);
            itemsCont.transform.localPosition = Vector3.zero;

            ItemsContainer = itemsCont.transform;
        }


        character = GetComponent<Character>();
        launchable = GetComponent<HeroLaunchable>();

        groundMovement = GetComponentInChildren<GroundMovement_Digital>();
        airMovement = GetComponentInChildren<AirMovement_Variable>();

        events = Atto.Core.Get<IEventService>();
        progression = Atto.Core.Get<IProgressionService>();

        inputManipulator = new InputManipulator(character, HeroInputState.Enabled);

        CharacterHealth health = GetComponent<CharacterHealth>();
        // Without a CharacterHealth, OnHurt and OnKilled are never subscribed, so hits neither
        // bounce the hero nor start endings.
        if (health != null)
        {
            health.Damaged += OnHurt;
            health.Died += OnKilled;
        }
    }

    /// <summary>
    /// Heals 1 point at most once every 3 s. If that heal brings health to its maximum, the fairies
    /// ending loads after 0.5 s. For example, after a heal at t = 10, a call at 12 is ignored and
    /// one at 13.1 heals.
    /// </summary>
    void OnHeal()
    {
        if (Time.time - lastHealTime > 3)
        {
            lastHealTime = Time.time;
            CharacterHealth health = GetComponent<CharacterHealth>();
            health.Heal(1);
            healSound.Play();
            if(health.CurrentHealth == health.maxHealth)
            {
                GameplayDirector.LoadEnding(EndingTypes.OverhealByFairies, 0.5f);
            }
        }
       
    }

    /// <summary>
    /// Input runs before the timers, so the swimming check in ProcessInput sees onWaterTimer from
    /// the previous frame.
    /// </summary>
    void Update()
    {
        ProcessInput();
        ProcessTimers();
        ProcessAnimationStates();
        ProcessSuperLonk();
    }

    private void OnDestroy()
    {
        // Stops the pick tween, so its callbacks do not run against a destroyed hero.
        pickSequence.Kill();
    }

    /// <summary>
    /// Reapplies half speed every frame while in the super form, replacing values written
    /// elsewhere, such as the 1 set when the hero becomes visible.
    /// </summary>
    private void ProcessSuperLonk()
    {
        if(isSuperLonk)
        {
            animator.speed = 0.5f; // Mitad de la velocidad
        }
    }

    /// <summary>
    /// Compares this frame's animation state with the previous one. Only a change from falling to
    /// idle or running counts as a landing, so landing straight into another state fires nothing.
    /// </summary>
    void ProcessAnimationStates()
    {
        previousAnimationState = currentAnimationState;
        currentAnimationState = character.AnimationState; // Calculated during the pre-update phase

        // Check for a land transition
        if (previousAnimationState == AnimationState.falling)
        {
            if ((currentAnimationState == AnimationState.idle) || (currentAnimationState == AnimationState.running))
            {
                OnGroundTouch();
            }
        }
    }

    private void OnGroundTouch()
    {
        if(isSuperLonk)
        {
            events.Trigger(new E_CameraShake { shakePreset = heavyLandingShake});
            heavyLandingSound.Play();
        }
    }

    /// <summary>
    /// hasWakeUp is set on the first jump press and never cleared here, so the idle timer cannot
    /// run before the player first jumps. Both ending conditions are checked again every frame
    /// while they hold, and only while that ending is still locked. Carrying the Princess item
    /// suppresses the AFK ending.
    /// </summary>
    void ProcessTimers()
    {
        if (character.Input.JumpButton == ButtonState.DOWN)
        {
            hasWakeUp = true;
        }
        if (character.ActiveMovement is SpecialMovement_DirectionalSwim)
        {
            onWaterTimer += Time.deltaTime;
        }
        else
        {
            onWaterTimer = 0;
        }
        if (character.AnimationState == AnimationState.idle && hasWakeUp == true) 
        {
            nonMovingTimer += Time.deltaTime;
        } 
        else { nonMovingTimer = 0; }

        if (nonMovingTimer >= timeToTriggerAFKEnding && progression.IsEndingUnlocked(EndingTypes.StayAfk) == false)
        {
            if(!HasItem(ItemTypes.Princess))
            {
                GameplayDirector.LoadEnding(EndingTypes.StayAfk, 0.5f);
            }
        }

        if (onWaterTimer >= timeToTriggerHypothermiaEnding && progression.IsEndingUnlocked(EndingTypes.StayInTheWater) == false)
        {
            GameplayDirector.LoadEnding(EndingTypes.StayInTheWater, 0.5f);
        }
    }

    /// <summary>
    /// Freezes the hero for the final ending. It stops animation and character logic, hides the
    /// sprite and items, disables the main and headbutt colliders, and blocks input.
    /// </summary>
    public void PrepareForFinalEnding()
    {
        animator.enabled = false;
        character.enabled = false;
        Visible = false;
        mainCollider.enabled = false;
        headbuttCollider.SetActive(false);
        InputState = HeroInputState.Blocked;
    }

    /// <summary>
    /// Maps each enum value to its inspector prefab; any other value throws.
    /// </summary>
    public GameObject GetGoreParticles(GoreParticles type)
    {
        switch(type)
        {
            case GoreParticles.human:
                return humanSuperGoreParticles;

            case GoreParticles.minion:
                return minionSuperGoreParticles;
        }

        throw new InvalidOperationException("Gore particles type not recognized: " + type);
    }


    #region Input
    /// <summary>
    /// Replaces the source the manipulator reads, so every later input query uses the player's
    /// controls.
    /// </summary>
    public void EnableManualInput()
    {
        inputManipulator.Input = manualInput;
    }

    /// <summary>
    /// Makes the manipulator read the automatic input that MoveTo and FaceTo drive.
    /// </summary>
    public void EnableAutomaticInput()
    {
        inputManipulator.Input = automaticInput;
    }

    /// <summary>
    /// Works only while grounded in the super form. The tween re-enables input after timeParalized
    /// seconds even if the input state changed in the meantime.
    /// </summary>
    public void Paralize(float timeParalized)
    {
        if (character.Grounded && isSuperLonk)
        {
            InputState = HeroInputState.Disabled;
            DOTween.Sequence()
            .InsertCallback(timeParalized, () => InputState = HeroInputState.Enabled);

            character.ForceAnimation(AnimationState.paralized, timeParalized);
        }
    }

    /// <summary>
    /// Paired with ReturnPlayerControl: scripted input replaces the player's, and pausing is
    /// disallowed until control returns.
    /// </summary>
    public void PrepareForCinematic()
    {
        EnableAutomaticInput();
        GameplayDirector.instance.PauseDisabled = true;
    }

    public void ReturnPlayerControl()
    {
        EnableManualInput();
        GameplayDirector.instance.PauseDisabled = false;
    }

    public void ActivateMainCollider(bool active = true)
    {
        mainCollider.enabled = active;
    }

    /// <summary>
    /// Includes colliders on child objects such as items and the headbutt collider, not just the
    /// main box.
    /// </summary>
    public void ActivateAllColliders(bool active = true)
    {
        foreach(var collider in GetComponentsInChildren<Collider2D>())
        {
            collider.enabled = active;
        }
    }

    public void BlockInput()
    {
        InputState = HeroInputState.Blocked;
    }
    #endregion


    /// <summary>
    /// Teleports the hero, then instantiates every listed item type again through ActivateSkill.
    /// Weight is therefore applied once per entry, and an E_SetItemPicked event is raised for each
    /// entry.
    /// </summary>
    public void Respawn(Vector2 point, List<ItemTypes> items)
    {
        transform.position = point;
        var resourceService = Atto.Core.Get<IResourceService>();

        foreach (var item in items)
        {
            ActivateSkill(resourceService.GetItem(item));
            events.Trigger(new E_SetItemPicked { item = item });
        }
    }

    #region Fire trinket
    /// <summary>
    /// The sequence disables input, waits timeInLava, hides the hero and points the camera at the
    /// sphere, and moves the sphere to the target over timeInMovement. It then puts the hero at the
    /// target, restores the camera, animation and input, and plays the effect and shake. The
    /// narration runs immediately at call time, at most once per hero, and only while the hero
    /// lacks the LavaTrinket item.
    /// </summary>
    public void UseFireTrinket(Vector3 position)
    {
        DOTween.Sequence()
            .AppendCallback(() => InputState = HeroInputState.Disabled)
            .AppendInterval(timeInLava)
            .AppendCallback(() =>
            {
                Visible = false;

                // The sphere starts wherever the hero stands after the lava delay, not where it
                // stood at the call.
                fireTrinketSphere.transform.position = transform.position;

                var proCam = ProCamera2D.Instance;
                proCam.CameraTargets.Clear();
                proCam.CameraTargets.Add(new CameraTarget { TargetTransform = fireTrinketSphere.transform });

                fireTrinketSphere.SetActive(true);
                animator.speed = 0;
            })
            .Append(fireTrinketSphere.transform.DOMove(position, timeInMovement).SetEase(Ease.OutQuad))
            .AppendCallback(() =>
            {
                Visible = true;

                transform.position = position;

                var proCam = ProCamera2D.Instance;
                proCam.CameraTargets.Clear();
                proCam.CameraTargets.Add(new CameraTarget { TargetTransform = transform });

                fireTrinketSphere.SetActive(false);
                animator.speed = 1;
                InputState = HeroInputState.Enabled;

                fireTrinketRespawnEffect.Play();
                events.Trigger(new E_CameraShake { shakePreset = playerHitShake });
            });

        if (!HasItem(ItemTypes.LavaTrinket) && !princessTrinketNarrationTriggered)
        {
            var locaService = Atto.Core.Get<ILocalizationService>();
            events.Trigger(new E_Narrate() { text = locaService.GetLocalizedString("narrations/princesstrinket") });
            princessTrinketNarrationTriggered = true;
        }
    }
    #endregion

    #region Pause
    /// <summary>
    /// Pausing time and disabling input go together; unpausing re-enables input whatever its state
    /// was before the pause.
    /// </summary>
    public void Pause(bool state = true)
    {
        if (state) TimeManager.Instance.Pause();
        else TimeManager.Instance.UnPause();

        InputState = state ? HeroInputState.Disabled : HeroInputState.Enabled;
    }
    #endregion

    #region Commands And Actions

    /// <summary>
    /// Acts only on the frame the button goes down, with input enabled and the hero not swimming. A
    /// stored interactable takes priority over MainAction.
    /// </summary>
    private void ProcessInput()
    {
        if (InputState == HeroInputState.Enabled && IsActionButtonPressed() && onWaterTimer <= 0)
        {
            if (interactable != null)
            {
                interactable.Interact();
            }
            else
            { 
                MainAction(); 
            }
        }
    }


    /// <summary>
    /// Either the run or the action button triggers actions, read from whichever input source the
    /// manipulator currently uses.
    /// </summary>
    private bool IsActionButtonPressed()
    {
        return (inputManipulator.Input.RunButton == ButtonState.DOWN || inputManipulator.Input.ActionButton == ButtonState.DOWN);
    }


    /// <summary>
    /// Resolves through MoveToCoroutine. A timeout of exactly -1 means no limit.
    /// </summary>
    public IPromise<bool> MoveTo(float x, float timeout = -1)
    {
        var promise = new Promise<bool>();

        StartCoroutine(MoveToCoroutine(promise, x, timeout));

        return promise;
    }

    public IPromise FaceTo(bool right)
    {
        var promise = new Promise();
        StartCoroutine(FaceToCoroutine(promise, right));
        return promise;
    }

    /// <summary>
    /// Holds the direction key for a single frame, enough to turn the character, then restores the
    /// input source cached before the switch.
    /// </summary>
    IEnumerator FaceToCoroutine(Promise promise, bool right)
    {
        var inputCache = inputManipulator.Input;
        EnableAutomaticInput();
        automaticInput.currentKey = right ? AutomaticInputKey.Right : AutomaticInputKey.Left;

        yield return null;

        automaticInput.currentKey = AutomaticInputKey.None;
        inputManipulator.Input = inputCache;

        promise.Resolve();
    }

    /// <summary>
    /// Steers toward the band around x, counting every key change; the first key set from None
    /// counts as 1. The walk stops when the hero is inside the band, when time runs out, or after 4
    /// flips from overshooting. If time remains, x is snapped exactly to the target. The promise
    /// resolves false only when time ran out before 4 flips.
    /// </summary>
    IEnumerator MoveToCoroutine(Promise<bool> result, float x, float timeout)
    {
        var inputCache = inputManipulator.Input;
        var movementRange = new Vector2(x - movementError, x + movementError);
        Chronometer walkingTime = new Chronometer(false, true);
        EnableAutomaticInput();
        int flipCounter = 0;


        AutomaticInputKey newKey = AutomaticInputKey.None;
        if (!IsInRange(movementRange))
        {


            do
            {
                newKey = transform.position.x < movementRange.x ? AutomaticInputKey.Right : AutomaticInputKey.Left;
                if (automaticInput.currentKey != newKey)
                {
                    automaticInput.currentKey = newKey;
                    flipCounter++;
                }

                yield return null;
            } while (!IsInRange(movementRange) && IsInTime(timeout, walkingTime) && flipCounter < 4);
        }
        if(IsInTime(timeout, walkingTime))
            transform.position = new Vector3(x, transform.position.y, transform.position.z);

        automaticInput.currentKey = AutomaticInputKey.None;
        inputManipulator.Input = inputCache;
        result.Resolve(IsInTime(timeout, walkingTime) || !(flipCounter < 4));
    }

    /// <summary>
    /// Only the exact value -1 disables the timeout.
    /// </summary>
    private static bool IsInTime(float timeout, Chronometer cronometer)
    {
        return timeout == -1 || !cronometer.Passed(timeout);
    }

    /// <summary>
    /// Both ends of the band count as inside.
    /// </summary>
    private bool IsInRange(Vector2 range)
    {
        return transform.position.x >= range.x && transform.position.x <= range.y;
    }

    #endregion

    #region Skills

    public List<ItemTypes> GetCurrentItemsType()
    {
        return currentItems.Select(item => item.ItemType).ToList();
    }

    /// <summary>
    /// Destroy is deferred to the end of the frame, so reading hasWeight afterwards in RemoveWeight
    /// still works.
    /// </summary>
    public void RemoveTreasure(ItemTypes skillType)
    {
        CharacterItem skill = currentItems.Find(x => x.ItemType == skillType);
        if (skill != null)
        {
            currentItems.Remove(skill);
            Destroy(skill.gameObject);
            RemoveWeight(skill);
        }
    }

    /// <summary>
    /// The new instance sits at its DisplayPosition relative to ItemsContainer, and weight is read
    /// from the prefab.
    /// </summary>
    public void ActivateSkill(CharacterItem itemPrefab)
    {
        var item = Instantiate(itemPrefab, ItemsContainer);
        item.transform.localPosition = item.DisplayPosition;

        currentItems.Add(item);
        AddWeight(itemPrefab);
    }

    /// <summary>
    /// Tries actions in priority order, each later one only if nothing was used yet. The order is
    /// the super sword (grounded in super form), then the first activable within 0.25 units, then
    /// bomb, shovel on dirt below, hook, MrHugs, Shotgun, Boomerang (airborne only), Sword, Whistle
    /// (grounded only) and Shield. The activable search ignores the sword result. Any use,
    /// including an activable, fires the use-item FTUX event.
    /// </summary>
    public void MainAction()
    {
        bool actionUsed = false;

        if (isSuperLonk && character.Grounded)
        {
            StartCoroutine(SwingSuperSword());
            actionUsed = true;
        }

        #region searching for activables around
        var hits = Physics2D.OverlapCircleAll(transform.position, .25f);
        foreach (var hit in hits)
        {
            var activable = hit.GetComponent<IActivable>();
            if (activable != null)
            {
                // The predicate reports whether jump or horizontal input went down this frame on
                // the manipulator's current input source.
                activable.Activate(gameObject, () =>
                {
                    return inputManipulator.Input.JumpButton == ButtonState.DOWN ||
                           inputManipulator.Input.HorizontalAxisState == ButtonState.DOWN;
                });
                actionUsed = true;
                break;
            }
        }
        #endregion

        #region Items logic
        UseBombs(ref actionUsed);
        UseShovel(ref actionUsed);

        if (!actionUsed)
        {
            var hookPoint = GetHookPoint();
            if (hookPoint != null)
            {
                actionUsed = UseItem(ItemTypes.Hook, hookPoint);
            }
        }

        if (!actionUsed) actionUsed = UseItem(ItemTypes.MrHugs);
        if (!actionUsed) actionUsed = UseItem(ItemTypes.Shotgun);
        if (!actionUsed && !character.Grounded) actionUsed = UseItem(ItemTypes.Boomerang);
        if (!actionUsed) actionUsed = UseItem(ItemTypes.Sword);
        if (!actionUsed && character.Grounded) actionUsed = UseItem(ItemTypes.Whistle);
        if (!actionUsed) actionUsed = UseItem(ItemTypes.Shield);



        if (actionUsed) FTUXUseItem.TriggerEvent();
        #endregion

    }

    /// <summary>
    /// Forced animations last 1.2 times their wait. For example, raising plays 0.12 s against a 0.1
    /// s wait, so the next animation always replaces it before it ends.
    /// </summary>
    public float nonOverlapFactor = 1.2f; // Used to play the animation slightly faster so that they dont crash
    public float raiseTime = 0.1f;
    public float holdUpTime = 0.3f;
    public float lowerTime = 0.05f;
    public float holdDownTime = 0.2f;
    public float relaxTime = 0.5f;

    /// <summary>
    /// With the default timings, input and pausing stay disabled for 0.1 + 0.3 + 0.05 + 0.2 + 0.5 =
    /// 1.15 s. The damaged flag is checked once, after lowering: a hit by then skips the slash,
    /// shake and recovery poses.
    /// </summary>
    private IEnumerator SwingSuperSword()
    {
        if (isSuperLonk)
        {
            character.SetVelocityY(0);
            SetPlayerInputEnabled(false);

            character.ForceAnimation((AnimationState)LonkAnimationState.superLonkSwordUp, raiseTime * nonOverlapFactor);
            yield return new WaitForSeconds(raiseTime);
            character.ForceAnimation((AnimationState)LonkAnimationState.superLonkHoldUp, holdUpTime * nonOverlapFactor);
            yield return new WaitForSeconds(holdUpTime);
            character.ForceAnimation((AnimationState)LonkAnimationState.superLonkSwordUp, lowerTime * nonOverlapFactor);
            yield return new WaitForSeconds(lowerTime);
            if(!damaged)
            {
                events.Trigger(new E_CameraShake { shakePreset = heavyLandingShake});
                heavyLandingSound.Play();
                superSword.Slash();
                character.ForceAnimation((AnimationState)LonkAnimationState.superLonkHoldDown, holdDownTime * nonOverlapFactor);
                yield return new WaitForSeconds(holdDownTime);
                character.ForceAnimation(AnimationState.idle, relaxTime);
                yield return new WaitForSeconds(relaxTime);
            }
            
            SetPlayerInputEnabled(true);
        }
    }

    /// <summary>
    /// Ties pause availability to input, so the game cannot be paused while input is disabled this
    /// way.
    /// </summary>
    public void SetPlayerInputEnabled(bool enabled)
    {
        InputState = enabled ? HeroInputState.Enabled : HeroInputState.Disabled;
        GameplayDirector.instance.PauseDisabled = !enabled;
    }


    /// <summary>
    /// Passes the cell one world unit below the hero as the shovel's use data.
    /// </summary>
    private void UseShovel(ref bool actionUsed)
    {
        var cellPosition = GetDownTileCellPosition();
        if (!actionUsed && IsDirt(cellPosition))
        {
            actionUsed = UseItem(ItemTypes.Shovel, cellPosition);
        }
    }

    /// <summary>
    /// Checks the bomb on the static instance, not on this object.
    /// </summary>
    private void UseBombs(ref bool actionUsed)
    {
        if (!actionUsed && instance.currentBomb != null)
        {
            actionUsed = UseItem(ItemTypes.Bomb);
        }
    }

    public bool HasItem(ItemTypes skillType)
    {
        return GetItem(skillType) != null;
    }

    public CharacterItem GetItem(ItemTypes skillType)
    {
        return currentItems.Find(x => x.ItemType == skillType);
    }

    /// <summary>
    /// Draws the shield in front (sorting order 1) for 0.3 s, then behind (-1). Completing tweens
    /// with the renderer's id first runs any pending restore from an earlier block, so rapid blocks
    /// never stack.
    /// </summary>
    public void Block()
    {
        Instantiate(blockParticles, transform.position, Quaternion.identity);

        var shieldItem = GetItem(ItemTypes.Shield);
        if (shieldItem != null)
        {
            var shieldRenderer = shieldItem.GetComponentInChildren<SpriteRenderer>();
            DOTween.Complete(shieldRenderer);
            shieldRenderer.sortingOrder = 1;
            DOTween.Sequence().AppendInterval(0.3f)
                .AppendCallback(() => shieldRenderer.sortingOrder = -1)
                .SetId(shieldRenderer);
        }
    }

    #endregion

    /// <summary>
    /// Enters the super form first if needed, then swaps the portrait and skin for the dark
    /// variant.
    /// </summary>
    public void TransformIntoDarkLord()
    {
        if (!isSuperLonk)
        {
            TransformIntoSuperLonk();
        }

        superLonkPortrait.SetActive(false);
        darkLordPortrait.SetActive(true);

        Atto.Core.Get<IHeroSkinsService>().Set(HeroSkinTypes.SuperDark);
    }

    /// <summary>
    /// The isSuperLonk guard makes this run only once. It heals by the missing amount and sets
    /// speed to 0.75 of the start speed. Jump height is fixed as if at level 4: 4 / 6 × 3.2 ≈ 2.13,
    /// with a minimum of about 1.07. A later RecalculateJump overwrites these speed and height
    /// values but leaves the lowered jump pitch.
    /// </summary>
    public void TransformIntoSuperLonk()
    {
        if (!isSuperLonk)
        {
            isSuperLonk = true;

            Atto.Core.Get<IHeroSkinsService>().Set(HeroSkinTypes.Super);

            superLonkPortrait.SetActive(true);

            if (twitchIntegrationCircleMask != null)
                twitchIntegrationCircleMask.SetActive(false);

            jumpAudioSource.pitch = 0.5f;

            TilemapCoversManager.instance.DisablePermanently();

            GetComponentInChildren<SuperLonkHeadbutts>().EnableHeadbutts();

            // Heal Lonk
            CharacterHealth characterHealth = GetComponent<CharacterHealth>();
            characterHealth.Heal(characterHealth.maxHealth - characterHealth.CurrentHealth);

            // God level hard movement
            groundMovement.speed = startHorizontalSpeed * 0.75f;
            airMovement.airSpeed = groundMovement.speed;
            float spreadSheetMaxJump = 4;
            airMovement.maxJumpHeight = (spreadSheetMaxJump / 6) * 3.2f;
            airMovement.minJumpHeight = Mathf.Max(airMovement.maxJumpHeight * 0.5f, 0.01f);

            characterHealth.SetInvulnerable();

            // Collider extents change only in play mode: all widths triple; left and right probes
            // with positive height gain 0.5, head probes gain 0.75, and feet keep their height.
            if (Application.isPlaying)
            {
                float additionalHeight = 0;
                for (int i = 0; i < character.leftColliders.Length; i++)
                {
                    // Reset for each probe, so a zero-height probe does not inherit the previous
                    // probe's extra height.
                    additionalHeight = 0;
                    if (character.leftColliders[i].Extent.y > 0)
                    {
                        additionalHeight = 0.5f;
                    }
                    character.leftColliders[i].Extent = new Vector2(character.leftColliders[i].Extent.x * 3, character.leftColliders[i].Extent.y + additionalHeight);
                }

                for (int i = 0; i < instance.character.rightColliders.Length; i++)
                {
                    additionalHeight = 0;
                    if (character.rightColliders[i].Extent.y > 0)
                    {
                        additionalHeight = 0.5f;
                    }
                    character.rightColliders[i].Extent = new Vector2(character.rightColliders[i].Extent.x * 3, character.rightColliders[i].Extent.y + additionalHeight);
                }

                for (int i = 0; i < instance.character.headColliders.Length; i++)
                {
                    character.headColliders[i].Extent = new Vector2(character.headColliders[i].Extent.x * 3, character.headColliders[i].Extent.y + 0.75f);
                }

                for (int i = 0; i < instance.character.feetColliders.Length; i++)
                {
                    character.feetColliders[i].Extent = new Vector2(character.feetColliders[i].Extent.x * 3, character.feetColliders[i].Extent.y);
                }
            }
        }
    }

    #region TreasureDispaly
    /// <summary>
    /// Over a 2 s budget: the fall-down animation is forced, and the item rises over 1 s to 1 unit
    /// above where the hero stood at the call. It is then parented to the hero with particles and a
    /// message, held 0.5 s, and moved to the hero's origin over 0.5 s, after which OnItemPicked
    /// runs. At 2.14 s input and pausing are restored, the item is scaled to zero and
    /// OnAnimationEnded runs. When disableInput is true, input is left unchanged at the start, but
    /// it is still set to Enabled at the end.
    /// </summary>
    public Sequence Pick(IPickable pickable, bool disableInput = false)
    {
        FTUXPickupItem.TriggerEvent();

        GameplayDirector.instance.PauseDisabled = true;
        if (!disableInput)
        {
            InputState = HeroInputState.Disabled;
        }

        var sequenceDuration = 2f;
        pickSequence = DOTween.Sequence();
        pickSequence
            .AppendCallback(() =>
            {
                character.ForceAnimation(AnimationState.fallDown, sequenceDuration);
            })
            .Append(pickable.Transform.DOMove(transform.position + Vector3.up * 1, sequenceDuration * 0.5f).SetEase(Ease.OutQuad))
            .AppendCallback(() =>
            {
                pickable.Transform.SetParent(transform, true);
                itemCollectedParticles.transform.position = pickable.Transform.position;
                itemCollectedParticles.Play();

                if (pickable.ItemToDisplay != ItemTypes.None)
                {
                    TreasureTextManager.DisplayMessage(pickable.ItemToDisplay);
                }
            })
            .AppendInterval(sequenceDuration * 0.25f)
            .Append(pickable.Transform.DOLocalMove(Vector2.zero, sequenceDuration * 0.25f).SetEase(Ease.InQuad))
            .AppendCallback(() =>
            {
                pickable.OnItemPicked();
            })
            .InsertCallback(sequenceDuration * 1.07f, () =>
             {

                 GameplayDirector.instance.PauseDisabled = false;
                 InputState = HeroInputState.Enabled;
                 pickable.Transform.localScale = Vector3.zero;

                 pickable.OnAnimationEnded();
             });

        return pickSequence;
    }
    #endregion

    #region Launchable

    /// <summary>
    /// Forwards to the HeroLaunchable event raised when a launch travel ends.
    /// </summary>
    public void AddOnLaunchableEndCallback(Action callback)
    {
        launchable.onTravelFinished += callback;
    }

    public void RemoveOnLaunchableEndCallback(Action callback)
    {
        launchable.onTravelFinished -= callback;
    }

    #endregion

    #region Visibility

    /// <summary>
    /// Write-only. Hiding also freezes the animator and can clear the exclamation mark, but showing
    /// never turns the mark back on.
    /// </summary>
    public bool Visible
    {
        set
        {
            ItemsContainer.gameObject.SetActive(value);
            animator.speed = value ? 1 : 0;
            spriteRenderer.enabled = value;
            VisibleExclamation = VisibleExclamation && value;
        }
    }

    public bool VisibleExclamation
    {
        get
        {
            return exclamationMark.activeSelf;
        }
        set
        {
            exclamationMark.SetActive(value);
        }
    }

    #endregion

    #region Combat

    /// <summary>
    /// Particles spawn at z = 5, then the hero bounces away from whoever caused the damage.
    /// </summary>
    public void OnHurt(object sender, DamageInfoEventArgs args)
    {
        var hurtPosition = new Vector3(transform.position.x, transform.position.y, 5);
        Instantiate(hurtParticles, hurtPosition, Quaternion.identity);
        BounceOff(args.DamageInfo.DamageCauser);
    }

    /// <summary>
    /// Subscribed in Awake to CharacterHealth.Died.
    /// </summary>
    void OnKilled(object sender, DamageInfoEventArgs args)
    {
        var attacker = args.DamageInfo.DamageCauser;
        var launcher = attacker != null ? ((Component)attacker).GetComponent<EndLauncher>() : null;
        // A killer with no EndLauncher of exact type Enemy uses the minion ending. Other killers
        // without a launcher, and damage with no killer, start no ending here.
        if (launcher == null && (attacker?.GetType() == typeof(Enemy)))
        {
            InputState = HeroInputState.Blocked;
            KilledByMinionLauncher.LaunchEnding();
            return;
        }
        if (launcher != null)
        {
            InputState = HeroInputState.Blocked;
            launcher.LaunchEnding();
        }
    }

    /// <summary>
    /// Only an attacker whose exact type is Enemy or Character causes a bounce; subclasses and a
    /// null attacker do not. A physics dummy copies the hero's scale so its facing matches. It is
    /// pushed away from the attacker plus upward: with the hero at (2,0) and the attacker at (3,0),
    /// the force is (-horizontal, vertical). The hero is hidden, input is disabled, and the camera
    /// follows the dummy.
    /// </summary>
    void BounceOff(IMob attacker)
    {
        if (attacker != null)
        {
            GameObject objectHit = null;
            if (attacker.GetType() == typeof(Enemy))
            {
                objectHit = (attacker as Enemy).gameObject;
            }
            else if (attacker.GetType() == typeof(Character))
            {
                objectHit = (attacker as Character).gameObject;
            }

            if (objectHit != null)
            {
                Rigidbody2D dummy = Instantiate(isSuperLonk ? SuperBounceDummyPrefab : bounceDummyPrefab, transform.position, transform.rotation);

                dummy.transform.localScale = transform.localScale;

                Vector2 force = transform.position - objectHit.transform.position;
                dummy.AddForce(force.normalized * horizontalBounceForce + Vector2.up * verticalBounceForce);
                Visible = false;

                InputState = HeroInputState.Disabled;
                StartCoroutine(WaitForLanding(dummy));
                var proCam2D = FindObjectOfType<ProCamera2D>();
                if (proCam2D != null)
                {
                    proCam2D.RemoveCameraTarget(transform);
                    proCam2D.AddCameraTarget(dummy.transform);
                }

            }
        }
    }


    /// <summary>
    /// Restores the hero after about max(0.3 s, maxBounceTime). The hero is placed where the dummy
    /// ended up, the camera target is switched back, and the dummy is destroyed.
    /// </summary>
    IEnumerator WaitForLanding(Rigidbody2D bouncer)
    {
        damaged = true;
        var restoreTime = Time.time + maxBounceTime;
        yield return new WaitForSeconds(0.3f);
        yield return new WaitUntil(() => Time.time >= restoreTime);
        transform.position = bouncer.position;
        Visible = true;
        var proCam2D = FindObjectOfType<ProCamera2D>();
        if (proCam2D != null)
        {
            proCam2D.RemoveCameraTarget(bouncer.transform);
            proCam2D.AddCameraTarget(transform);
        }

        InputState = HeroInputState.Enabled;
        Destroy(bouncer.gameObject);
        damaged = false;
    }
    #endregion

    #region Weight

    /// <summary>
    /// Each weighted item costs one jump level.
    /// </summary>
    void AddWeight(CharacterItem item)
    {
        if (item.hasWeight)
        {
            currentJumpLevel = currentJumpLevel - 1;
            RecalculateJump();
        }
    }

    void RemoveWeight(CharacterItem item)
    {
        if (item.hasWeight)
        {
            currentJumpLevel = currentJumpLevel + 1;
            RecalculateJump();
        }
    }


    /// <summary>
    /// Sets an absolute level; values below 2 load the crushed ending immediately.
    /// </summary>
    public void SetWeight(int jumpLevel = 6)
    {
        currentJumpLevel = jumpLevel;
        RecalculateJump();
    }

    /// <summary>
    /// Divides by 100: 100 gives speed 1.0, and the default of 1 gives 0.01.
    /// </summary>
    public void SetSpeed(int speed = 1)
    {
        groundMovement.speed = (float)speed / 100;
    }

    /// <summary>
    /// jumpMod counts the levels lost. Speed changes only for levels 0..6: at level 4 it is start
    /// speed minus 0.4. Jump height is level / 6 × 3.2, so level 4 gives ≈ 2.13 and level 7 gives ≈
    /// 3.73. Outside the super form the pitch falls from 1 toward 0.65: level 3 gives 0.825, and
    /// Lerp clamps past the ends.
    /// </summary>
    void RecalculateJump()
    {
        var jumpMod = 6f - currentJumpLevel;

        if (currentJumpLevel >= 0 && currentJumpLevel <= 6)
        {
            groundMovement.speed = startHorizontalSpeed - 0.2f * jumpMod;
            airMovement.airSpeed = groundMovement.speed;
        }


        airMovement.maxJumpHeight = (currentJumpLevel / 6) * 3.2f;
        airMovement.minJumpHeight = Mathf.Max(airMovement.maxJumpHeight * 0.5f, 0.01f);

        if(!isSuperLonk)
        {
            float maxJump = 6;
            float currentJumpInterpolant = jumpMod / maxJump;
            jumpAudioSource.pitch = Mathf.Lerp(1f, 0.65f, currentJumpInterpolant);
        }

        // Below level 2 (more than four weighted items from the default) the crushed ending loads
        // with no delay.
        if (currentJumpLevel < 2)
        {
            GameplayDirector.LoadEnding(EndingTypes.CrushedByOwnStuff, 0);
        }
    }

    #endregion

    #region CharacterItem
    /// <summary>
    /// Matches active child items whose GameObject name equals the enum name exactly, and affects
    /// every match.
    /// </summary>
    void MakeItemAvailable(ItemTypes skillType)
    {
        foreach (var skill in GetComponentsInChildren<CharacterItem>())
        {
            if (skillType.ToString() == skill.gameObject.name)
            {
                skill.MakeAvailable();
            }
        }
    }

    void MakeItemUnavailable(ItemTypes skillType)
    {
        foreach (var skill in GetComponentsInChildren<CharacterItem>())
        {
            if (skillType.ToString() == skill.gameObject.name)
            {
                skill.MakeUnavailable();
            }
        }
    }

    /// <summary>
    /// Returns true whenever the item is held, whatever its Use call does with the data.
    /// </summary>
    public bool UseItem(ItemTypes skillType, object data = null)
    {
        bool used = false;
        CharacterItem item = currentItems.Find(x => x.ItemType == skillType);
        if (item != null)
        {
            item.Use(data);
            used = true;
        }
        return used;
    }

    void WithdrawItem(ItemTypes skillType)
    {
        CharacterItem item = currentItems.Find(x => x.ItemType == skillType);
        if (item != null)
        {
            item.Withdraw();
        }
    }
    #endregion

    #region WorldInteraction
    /// <summary>
    /// Dirt is recognised by a case-sensitive "Dirt" substring in the tile's name; an empty cell is
    /// not dirt.
    /// </summary>
    bool IsDirt(Vector3Int cellPosition)
    {
        var tile = TilemapManager.instance.solidGroundTilemap.GetTile(cellPosition);
        return tile != null && tile.name.Contains("Dirt");
    }

    /// <summary>
    /// Takes the cell one world unit below the hero's pivot on the solid ground tilemap.
    /// </summary>
    Vector3Int GetDownTileCellPosition()
    {
        return TilemapManager.instance.solidGroundTilemap.WorldToCell(transform.position + Vector3.down);
    }


    /// <summary>
    /// Casts 6 units upward on the Default layer. A tilemap or composite collider hit qualifies
    /// when the tile half a unit above the hit point has "Wood" in its name. Sampling inside the
    /// tile avoids the cell boundary: a hit on the underside at y = 3 samples y = 3.5. Any other
    /// collider needs an active HookSurface component.
    /// </summary>
    HookPoint GetHookPoint()
    {
        // Setup hook point
        HookPoint hookPoint = null;
        var lenght = 6;

        var hookHit = Physics2D.Raycast(transform.position, Vector3.up, lenght, LayerMask.GetMask("Default"));
        if (hookHit.collider is TilemapCollider2D || hookHit.collider is CompositeCollider2D)
        {
            var tilemap = TilemapManager.instance.solidGroundTilemap;
            var cellPosition = tilemap.WorldToCell(hookHit.point + (Vector2.up * 0.5f));
            var tile = tilemap.GetTile(cellPosition);
            if (tile != null && tile.name.Contains("Wood"))
            {
                hookPoint = new HookPoint { impactPosition = hookHit.point };
            }
        }
        else if (hookHit.collider != null)
        {
            var surface = hookHit.collider.GetComponent<HookSurface>();
            if (surface != null && surface.Active)
            {
                hookPoint = new HookPoint { impactPosition = hookHit.point };
            }
        }

        return hookPoint;
    }
    #endregion
}
