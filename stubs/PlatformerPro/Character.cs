// Stand-in for PlatformerPro's Character and movements: a kinematic character moved by its input and speeds, no collisions.
using System;
using UnityEngine;

namespace PlatformerPro
{
    public enum AnimationState
    {
        idle = 0, Idle = 1, running = 2, falling = 3, FALL = 4, FALLING = 5, JUMP = 6, hurt = 7, fallDown = 8,
        paralized = 9, Dash = 10, FACEPLANT = 11, Grabbed = 12, Hook = 13, Hugging = 14, LONK_MORPH = 15,
        LONK_SUPER_AWAKE = 16, LONK_SUPER_POSTMORPH = 17, PICKING = 18, Persistentpose = 19, START_DIALOG = 20,
        VICTORY_POSE = 21, interactGround = 22, openChest = 23
    }

    public interface IMob { }

    [Serializable]
    public class BasicRaycast
    {
        public Vector2 Extent;
    }

    public class Movement : MonoBehaviour { }

    public class GroundMovement_Digital : Movement
    {
        public float speed = 5;
    }

    public class AirMovement_Variable : Movement
    {
        public float maxJumpHeight = 2, minJumpHeight = 1, airSpeed = 5;
    }

    /// <summary>Active (the character's ActiveMovement) while enabled.</summary>
    public class SpecialMovement_DirectionalSwim : Movement { }

    public class BasicAttacks : MonoBehaviour { }

    public class UnitySpriteDirectionFacer : MonoBehaviour { }

    /// <summary>
    /// Each frame (unless TimeManager paused it): x moves by the input's digital axis times the ground (or air) speed;
    /// a Jump press on the ground rises to maxJumpHeight, then gravity brings it back to the height it left from,
    /// falling no faster than terminalVelocity. ForceAnimation overrides the computed state for a time.
    /// </summary>
    public class Character : MonoBehaviour, IMob
    {
        const float Gravity = 20;
        public float terminalVelocity = 15;
        public bool InputEnabled = true;
        public BasicRaycast[] leftColliders = new BasicRaycast[0], rightColliders = new BasicRaycast[0],
            feetColliders = new BasicRaycast[0], headColliders = new BasicRaycast[0];
        public LayerMask layerMask, geometryLayerMask, passthroughLayerMask;

        Input input;
        GroundMovement_Digital ground;
        AirMovement_Variable air;
        SpecialMovement_DirectionalSwim swim;
        AnimationState forced;
        float forcedUntil = -1, groundY;

        public Vector2 Velocity { get; private set; }
        public bool Grounded { get; private set; } = true;

        /// <summary>Defaults to a StandardInput of the scene, added to this object if there is none.</summary>
        public Input Input
        {
            get
            {
                if (input == null) input = FindObjectOfType<StandardInput>();
                if (input == null) input = gameObject.AddComponent<StandardInput>();
                return input;
            }
            set => input = value;
        }

        T Find<T>(ref T c) where T : Component
        {
            if (c == null) c = GetComponentInChildren<T>();
            return c;
        }

        public Movement ActiveMovement
        {
            get
            {
                if (Find(ref swim) != null && swim.enabled) return swim;
                return Grounded ? Find(ref ground) : Find(ref air);
            }
        }

        public AnimationState AnimationState =>
            Time.time < forcedUntil ? forced :
            !Grounded ? (Velocity.y > 0 ? AnimationState.JUMP : AnimationState.falling) :
            Velocity.x != 0 ? AnimationState.running : AnimationState.idle;

        public void ForceAnimation(AnimationState state, float time)
        {
            forced = state;
            forcedUntil = Time.time + time;
        }

        public void SetVelocityY(float v)
        {
            Velocity = new Vector2(Velocity.x, v);
            if (v > 0) Grounded = false;
        }

        void Update()
        {
            if (TimeManager.IsPaused) return;
            float dt = Time.deltaTime;
            var i = InputEnabled ? Input : null;
            var pos = transform.position;
            float speed = !Grounded && Find(ref air) != null ? air.airSpeed : Find(ref ground) != null ? ground.speed : 0;
            float vx = i != null ? i.HorizontalAxisDigital * speed : 0, vy = Velocity.y;
            if (Grounded)
            {
                groundY = pos.y;
                vy = 0;
                if (i != null && i.JumpButton == ButtonState.DOWN && Find(ref air) != null)
                {
                    vy = Mathf.Sqrt(2 * Gravity * air.maxJumpHeight);
                    Grounded = false;
                }
            }
            if (!Grounded)
            {
                vy = Mathf.Max(vy - Gravity * dt, -Mathf.Abs(terminalVelocity));
                pos.y += vy * dt;
                if (pos.y <= groundY && vy <= 0)
                {
                    pos.y = groundY;
                    vy = 0;
                    Grounded = true;
                }
            }
            pos.x += vx * dt;
            Velocity = new Vector2(vx, vy);
            transform.position = pos;
        }
    }
}
