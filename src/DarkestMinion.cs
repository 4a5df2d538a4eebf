/*
 * Drives a boss enemy through a state machine keyed by DarkestMinionStates. Awake publishes the
 * instance and registers the relax state, the basic states and the active attack states with the
 * machine; Start enters the configured initial state, and Update ticks the machine each frame.
 * Damage decrements the PlatformerPro enemy health and switches to Damaged or Died. The public
 * helpers give the states a shared toolkit for facing, choosing waypoints, toggling hazards and
 * the hurt box, and calling animations, and SetNextAttack picks a random active attack.
 */
using Atto;
using PlatformerPro;
using RSG;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using System;
using UnityEngine;

[RequireComponent(typeof(Enemy))]
public class DarkestMinion : SerializedMonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so a later instance replaces an earlier one.
    /// </summary>
    public static DarkestMinion instance;
    public enum Hazards { Jump, Dash }
    public enum ChargeStates { Dash, Stuck, Unstuck}

    [SerializeField] private bool drawGizmos;

    [Title("States")]
    [SerializeField, HideReferenceObjectPicker] private Relax_DarkestMinionState relaxState = new Relax_DarkestMinionState();
    [OdinSerialize] private IDarkestMinionState[] basicStates = new IDarkestMinionState[0];

    [OdinSerialize, HideReferenceObjectPicker] private AttackStateElement[] attackStates = new AttackStateElement[0];
    /// <summary>
    /// Pairs an attack state with a toggle; inactive entries are neither registered nor chosen by
    /// GetAvailableAttackState.
    /// </summary>
    [Serializable] private class AttackStateElement
    {
        public Attack_DarkestMinionState state;
        public bool active = true;
    }

    [SerializeField] private DarkestMinionAnimations animations;
    [SerializeField] private DarkestMinionStates initialState;

    [SerializeField] private Transform leftWaypoint;
    [SerializeField] private Transform rightWaypoint;
    [SerializeField] private Transform middleWaypoint;

    [SerializeField] private Collider2D hurtBox;
    [SerializeField] private Collider2D jumpHazard;
    [SerializeField] private Collider2D dashHazard;

    [SerializeField] private HealthDisplay health;

    /// <summary>
    /// States register themselves into this machine through RegisterState; every transition in this
    /// class is a write to CurrentState.
    /// </summary>
    private StateMachine<DarkestMinionStates> stateMachine = new StateMachine<DarkestMinionStates>();
    private Enemy ppEnemyBehaviour;


    private void Awake()
    {
        instance = this;
        ppEnemyBehaviour = GetComponent<Enemy>();
        // Registration runs in Awake so the states exist before Start sets the initial state.
        RegisterStates();
    }

    void Start()
    {
        stateMachine.CurrentState = initialState;
    }

    private void Update()
    {
        stateMachine.Update();
    }
    private void OnDrawGizmos()
    {
        if(drawGizmos)
        {
            DrawGizmo(relaxState);
            for (int i = 0; i < basicStates.Length; i++)
            {
                DrawGizmo(basicStates[i]);
            }

            for (int i = 0; i < attackStates.Length; i++)
            {
                // The null-conditional skips empty attack slots, and DrawGizmo also ignores a null
                // state.
                DrawGizmo(attackStates[i]?.state);
            }
        }
        
    }
    /// <summary>
    /// Hits are ignored while already Damaged or at zero health, so the Damaged state acts as a
    /// window against repeated hits. With health 3, one hit leaves 2 and enters Damaged; with
    /// health 1, the hit reaches 0 and Die runs instead, so the health display is not updated for
    /// the final hit.
    /// </summary>
    private void OnDamage(Damage damage)
    {
        if (ppEnemyBehaviour.health > 0 && stateMachine.CurrentState != DarkestMinionStates.Damaged)
        {
            ppEnemyBehaviour.health--;
            if (ppEnemyBehaviour.health > 0)
            {
                SetState(DarkestMinionStates.Damaged);
                health.SetHealth(ppEnemyBehaviour.health);
            }
            else
            {
                Die();
            }
        }
    }



    /// <summary>
    /// Also exposed as an inspector button, usable only in play mode, that forces the Died state
    /// directly.
    /// </summary>
    [Button, PropertyOrder(-1), DisableInEditorMode]
    private void Die()
    {
        SetState(DarkestMinionStates.Died);
    }



    private void DrawGizmo(IDarkestMinionState state)
    {
        if (state != null)
        {
            state.DrawGizmo(transform);
        }
    }

    #region Configure States

    private void RegisterStates()
    {
        RegisterState(relaxState);
        RegisterBasicStates();
        RegisterAttackStates();
    }

    private void RegisterAttackStates()
    {
        // Null slots and inactive entries are skipped, so no state is registered for them.
        foreach (AttackStateElement stateElement in attackStates)
        {
            if (stateElement != null)
            {
                if(stateElement.active)
                    RegisterState(stateElement.state);
            }
        }
    }

    private void RegisterBasicStates()
    {
        for (int i = 0; i < basicStates.Length; i++)
        {
            RegisterState(basicStates[i]);
        }
    }
    private void RegisterState(IDarkestMinionState state)
    {
        state.RegisterState(stateMachine, this);
    }
    private void SetState(DarkestMinionStates state)
    {
        stateMachine.CurrentState = state;
    }

    #endregion

    #region Reusable Methods
    public DarkestMinionAnimations GetAnimationBehaviour()
    {
        return animations;
    }
    public void DeactivateAllHazards()
    {
        jumpHazard.enabled = false;
        dashHazard.enabled = false;
    }
    public float GetDistance(float x)
    {
        // Signed horizontal offset from the minion to x, positive when x lies to the right; a
        // minion at 2 and x = 5 gives 3.
        return x - transform.position.x;
    }
    public void LookAt(float x)
    {
        // Flips the whole transform horizontally by sign; Mathf.Sign returns 1 for a distance of
        // 0, so a target at the same x makes it face right.
        transform.localScale = new Vector3(Mathf.Sign(GetDistance(x)),1,1);
    }
    public float GetHeroX()
    {
        return Hero.instance.transform.position.x;
    }

    /// <summary>
    /// The hurt box and the attack tint are inverse: enabling the hurt box clears the tint, and
    /// disabling it tints the sprite.
    /// </summary>
    public void ActivateHurtBox(bool value = true)
    {
        hurtBox.enabled = value;
        animations.SetAttackMode(!value);
    }

    public void ActivateHazard(Hazards hazard, bool active = true)
    {
        switch (hazard)
        {
            case Hazards.Jump:
                jumpHazard.enabled = active;
                break;
            case Hazards.Dash:
                dashHazard.enabled = active;
                break;
        }
        // Turning a hazard on disables the hurt box and tints the sprite; turning it off restores
        // both. The other hazard is left as it is.
        ActivateHurtBox(!active);
    }

    public float GetDefaultHeight()
    {
        return middleWaypoint.position.y;
    }

    public void SetVisible(bool visible = true)
    {
        animations.SetVisible(visible);
        // Hiding also disables the hurt box, so an invisible minion can't be hit.
        hurtBox.enabled = visible;
    }

    public Vector3 GetNearestWayPoint()
    {
        // Compares horizontal distance only, and ties go to the left waypoint; with the minion at
        // 0, left at -3 and right at 4, it returns left.
        float distLeft = Math.Abs(GetDistance(leftWaypoint.position.x));
        float distright = Math.Abs(GetDistance(rightWaypoint.position.x));
        if (distLeft <= distright)
        {
            return leftWaypoint.position;
        }
        else
        {
            return rightWaypoint.position;
        }
    }

    public Vector3 GetFurthestWayPoint()
    {
        // Ties also go to the left here, so when the minion is equidistant both this method and
        // GetNearestWayPoint return the left waypoint.
        float distLeft = Math.Abs(GetDistance(leftWaypoint.position.x));
        float distright = Math.Abs(GetDistance(rightWaypoint.position.x));
        if (distLeft >= distright)
        {
            return leftWaypoint.position;
        }
        else
        {
            return rightWaypoint.position;
        }
    }

    public void LookAtCenter()
    {
        LookAt(middleWaypoint.position.x);
    }

    public void LookAtHero()
    {
        LookAt(GetHeroX());
    }

    public Vector3 GetPointInHeroDirection()
    {
        // A hero at exactly the minion's x gives a sign of 1, so the right waypoint is returned.
        if (Mathf.Sign(GetDistance(GetHeroX())) > 0)
        {
            return rightWaypoint.position;
        }
        else
        {
            return leftWaypoint.position;
        }
    }

    /// <summary>
    /// Only enters Relax; attacks themselves are started through SetNextAttack.
    /// </summary>
    public void SetToAttackMode()
    {
        SetOnRelax();
    }

    public void SetNextAttack()
    {
        SetState(GetAvailableAttackState());
    }

    /// <summary>
    /// Starts at a random index and walks forward with wrap-around until an active attack is found
    /// or every slot is visited. With 3 slots and start 2 the order is 2, 0, 1. If none is active
    /// (a null slot counts as inactive) it returns Relax; an empty array throws on the first index.
    /// </summary>
    private DarkestMinionStates GetAvailableAttackState()
    {
        int initialIndex = UnityEngine.Random.Range(0, attackStates.Length);
        int index = initialIndex;

        DarkestMinionStates newState = DarkestMinionStates.Relax;
        do
        {
            AttackStateElement current = attackStates[index];
            if (current != null && current.active)
            {
                // An entry whose state reports Relax keeps the search going, because the loop
                // stops only on a non-Relax result.
                newState  = current.state.GetState();
            }
            // Mathf.Repeat wraps the index: with 3 slots, 2 + 1 becomes 0.
            index = (int)Mathf.Repeat(index + 1, attackStates.Length);
        } while (initialIndex != index && newState == DarkestMinionStates.Relax);

        return newState;
    }

    public void SetOnRelax()
    {
        SetState(DarkestMinionStates.Relax);
    }

    public IPromise InitialBossAnimation()
    {
        return animations.TransformIntoDarkest();
    }

    public void SetDefeatedMinion()
    {
        animations.SetDeath();
    }

    /// <summary>
    /// Dash starts the charge animation and Stuck ends it with a crash effect; both set the
    /// animator's stuck flag, which only Unstuck clears.
    /// </summary>
    public void SetChargeState(ChargeStates state)
    {
        switch (state)
        {
            case ChargeStates.Dash:
                animations.SetCharging(true);
                break;
            case ChargeStates.Stuck:
                animations.SetCharging(false);
                break;
            case ChargeStates.Unstuck:
                animations.Unstuck();
                break;
            default:
                break;
        }
    }
    #endregion
}
