// Stand-in for PlatformerPro's health, damage and enemy types: health arithmetic and the Damaged/Died events.
using System;
using UnityEngine;

namespace PlatformerPro
{
    public enum DamageType { Normal }

    public class DamageInfo
    {
        public int Amount { get; set; }
        public DamageType DamageType { get; set; }
        public Vector2 Direction { get; set; }
        public IMob DamageCauser { get; set; }

        public DamageInfo() { }

        public DamageInfo(int amount, DamageType type, Vector2 direction, IMob damageCauser = null)
        {
            Amount = amount;
            DamageType = type;
            Direction = direction;
            DamageCauser = damageCauser;
        }
    }

    public class DamageInfoEventArgs : EventArgs
    {
        public DamageInfo DamageInfo { get; }

        public DamageInfoEventArgs(DamageInfo info) => DamageInfo = info;
    }

    /// <summary>Starts at maxHealth; Damage raises Damaged while health stays above 0, else Died.</summary>
    public class CharacterHealth : MonoBehaviour
    {
        public int maxHealth = 3;
        int current = -1;

        public event EventHandler<DamageInfoEventArgs> Damaged;
        public event EventHandler<DamageInfoEventArgs> Died;

        public int CurrentHealth
        {
            get => current < 0 ? maxHealth : current;
            private set => current = Mathf.Clamp(value, 0, maxHealth);
        }

        public bool IsInvulnerable { get; private set; }

        public void SetInvulnerable() => IsInvulnerable = true;

        public void Heal(int amount) => CurrentHealth += amount;

        public void Damage(DamageInfo info)
        {
            if (IsInvulnerable || CurrentHealth <= 0) return;
            CurrentHealth -= info.Amount;
            var args = new DamageInfoEventArgs(info);
            if (CurrentHealth > 0) Damaged?.Invoke(this, args);
            else Died?.Invoke(this, args);
        }
    }

    public interface IAnimationBridge
    {
        void Reset();
    }

    /// <summary>The enemy's walk; SwitchDirection turns it round (flips its x scale).</summary>
    public class EnemyMovement
    {
        readonly Enemy enemy;

        public EnemyMovement(Enemy enemy) => this.enemy = enemy;

        public void SwitchDirection()
        {
            var s = enemy.transform.localScale;
            enemy.transform.localScale = new Vector3(-s.x, s.y, s.z);
        }
    }

    /// <summary>Loses health on Damage and is deactivated when it reaches 0.</summary>
    public class Enemy : MonoBehaviour, IMob
    {
        public int health = 1;
        EnemyMovement movement;

        public EnemyMovement CurrentMovement => movement ?? (movement = new EnemyMovement(this));

        public void Damage(DamageInfo info)
        {
            if (health <= 0) return;
            health -= info.Amount;
            if (health <= 0) gameObject.SetActive(false);
        }

        public void OnChangeAnimationState() { }
    }

    /// <summary>On trigger enter, unless it has fired, hits the CharacterHealth above the collider once.</summary>
    public class EnemyHitBox : MonoBehaviour
    {
        public int damageAmount = 1;
        protected Enemy enemy;
        protected bool hasFired;

        protected void Awake() => Init();

        protected virtual void Init()
        {
            enemy = GetComponentInParent<Enemy>();
            hasFired = false;
        }

        protected void OnTriggerEnter2D(Collider2D other)
        {
            if (!hasFired && enabled) DoHit(other);
        }

        protected virtual void DoHit(Collider2D other)
        {
            var health = other.GetComponentInParent<CharacterHealth>();
            if (health == null) return;
            hasFired = true;
            health.Damage(new DamageInfo(damageAmount, DamageType.Normal, other.transform.position - transform.position, enemy));
        }
    }
}
