/*
 * Builds the Darkest Minion boss arena entirely from code and drives one fight through it. The
 * fight is checked from the intro transformation through the attack cycle and hero damage to the
 * boss's health and its death cinematic. Nested uses reflection to fill arrays of private nested
 * types, such as jump paths and attack slots. Boss wires waypoints, hazards, health pips,
 * animations and every state object into an inactive boss. The test then advances the engine in
 * fixed waits, so its assertions depend on the timings set in Boss: 0.5 s jumps, dashes and damage
 * windows, and 1 s of relaxing. Hurts and State read results that the test cannot get from public
 * members: spawned particle clones and the private state machine.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Com.LuisPedroFonseca.ProCamera2D;
using PlatformerPro;
using UnityEngine;
using Xunit;
using static Scene;

public class BossTests
{
    static Transform Point(string name, float x, float y)
    {
        var point = new GameObject(name).transform;
        point.position = new Vector3(x, y, 0);
        return point;
    }

    /// <summary>An array of a private nested type, each element with one field set (a null value leaves the element null).</summary>
    static Array Nested(Type owner, string typeName, string field, params object[] values)
    {
        // BindingFlags.NonPublic finds the private nested type, and Activator.CreateInstance(type,
        // true) also accepts its non-public constructor.
        var type = owner.GetNestedType(typeName, BindingFlags.NonPublic);
        // Each non-null element is a fresh instance with only the named field assigned, so its
        // other fields keep their defaults.
        var array = Array.CreateInstance(type, values.Length);
        for (int i = 0; i < values.Length; i++)
            array.SetValue(values[i] == null ? null : Set(Activator.CreateInstance(type, true), field, values[i]), i);
        return array;
    }

    /// <summary>
    /// Counts the existing particle systems whose names start with "HurtParticles(Clone)", the name
    /// Unity gives instantiated copies, so each hurt dealt to the hero adds one while the clones
    /// last.
    /// </summary>
    static int Hurts() => Array.FindAll(UnityEngine.Object.FindObjectsOfType<ParticleSystem>(), p => p.name.StartsWith("HurtParticles(Clone)")).Length;

    /// <summary>
    /// Reads the boss's private "stateMachine" field through Get and returns its current state.
    /// </summary>
    static DarkestMinionStates State(DarkestMinion boss) => ((Atto.StateMachine<DarkestMinionStates>)Get(boss, "stateMachine")).CurrentState;

    /// <summary>The boss arena: the Darkest Minion with its states, waypoints, hazards, health pips and death cinematic.</summary>
    static DarkestMinion Boss(Sprite deathSprite)
    {
        // One shake preset is shared by every attack state and the explosion step; the test counts
        // E_CameraShake events, whichever state raised them.
        var shake = ScriptableObject.CreateInstance<ShakePreset>();
        // The side waypoints lie 5 units either side of Middle at the origin, and Top sits 4 units
        // above Middle for the earthquake.
        Transform left = Point("Left", -5, 0), right = Point("Right", 5, 0), middle = Point("Middle", 0, 0), top = Point("Top", 0, 4);
        // The boss stays inactive, so every field is assigned before Unity calls Awake on
        // activation.
        var go = Inactive("DarkestMinion");
        // Three health points match the three pips; in the test, four hits are sent and one falls
        // inside the damage window, so exactly three count.
        go.AddComponent<Enemy>().health = 3;
        var boss = go.AddComponent<DarkestMinion>();

        var sprite = Inactive("Sprite", go.transform);
        sprite.AddComponent<SpriteRenderer>();
        sprite.AddComponent<Animator>();
        var darkstone = new GameObject("Darkstone").transform;
        darkstone.SetParent(sprite.transform, false);
        // The darkstone starts at zero scale, so it does not show until the animations scale it.
        darkstone.localScale = Vector3.zero;
        var animations = sprite.AddComponent<DarkestMinionAnimations>();
        var death = new GameObject("DeathCinematic");
        death.transform.SetParent(go.transform, false);
        // The death cinematic has a single explosion step, which drives the same animations
        // component as the fight.
        death.AddComponent<CinematicManager>().cinematicStepList = new List<CinematicStepBase>
        {
            Set(new DarkestMinionExplosionCinematicStep(), "shake", shake, "animations", animations, "putInCenterTime", 0.5f),
        };
        // A scaleTarget of 2 is the localScale.x the test expects once the intro transformation
        // has finished.
        Set(animations, "scaleTarget", 2f, "timeToScale", 0.3f, "shakePreset", shake, "scaleSound", Child<AudioSource>(go.transform, "ScaleSound"),
            "darkstone", darkstone, "darkStoneOffsetTarget", 1f, "showingTime", 0.1f, "scalingTimeProportion", 0.5f,
            "shiningParticles", Child<ParticleSystem>(go.transform, "Shine"), "showDarkstoneSound", Child<AudioSource>(go.transform, "ShowSound"),
            "middlePoint", middle, "deathCinematic", death.GetComponent<CinematicManager>(), "deathSprite", deathSprite,
            "bloodExplosionParticles", Child<ParticleSystem>(go.transform, "Explosion"), "bloodParticles", Child<ParticleSystem>(go.transform, "Blood"),
            "damageSound", Child<AudioSource>(go.transform, "DamageSound"), "crashParticles", Child<ParticleSystem>(go.transform, "Crash"),
            "crashSound", Child<AudioSource>(go.transform, "CrashSound"));

        // Index 0 is the jump hazard and index 1 the dash hazard; both are handed to the boss by
        // index further down.
        var hazards = new Collider2D[2];
        for (int i = 0; i < 2; i++)
        {
            hazards[i] = Child<BoxCollider2D>(go.transform, i == 0 ? "JumpHazard" : "DashHazard");
            hazards[i].gameObject.AddComponent<DarkestMinionHitBox>();
        }
        // The health object is activated only after its three Pip children and the Enemy reference
        // exist.
        var health = Inactive("Health", go.transform);
        health.AddComponent<CanvasGroup>();
        var pips = new GameObject("Pips").transform;
        pips.SetParent(health.transform, false);
        for (int i = 0; i < 3; i++)
            new GameObject("Pip").transform.SetParent(pips, false);
        health.AddComponent<HealthDisplay>().enemy = go.GetComponent<Enemy>();
        health.SetActive(true);
        sprite.SetActive(true);

        // The same dummy bouncer serves both the Damage and Die states through the shared damaged
        // pairs.
        var dummy = Inactive("DummyBouncer").AddComponent<Rigidbody2D>();
        // These field and value pairs are applied to both the Damage and Die states; timeDamaged
        // of 0.5 s is the window in which a second hit is ignored.
        object[] damaged = { "dummyBouncer", dummy, "particles", Child<ParticleSystem>(go.transform, "Hit"), "sound", Child<AudioSource>(go.transform, "HitSound"), "timeDamaged", 0.5f };
        object[] landing = { "landingParticles", Child<ParticleSystem>(go.transform, "Landing"), "landingSound", Child<AudioSource>(go.transform, "LandingSound") };
        // The two jump paths run Middle to Left and Middle to Right.
        var jump = Set(Set(new Jump_Attack_DarkestMinionState(), landing), "state", DarkestMinionStates.Jump, "shakePreset", shake, "jumpTime", 0.5f,
            "paths", Nested(typeof(Jump_Attack_DarkestMinionState), "JumpPath", "path", new[] { middle, left }, new[] { middle, right }));
        var earthquake = Set(Set(new Earthquake_Attack_DarkestMinionState(), landing), "state", DarkestMinionStates.EarthQuake,
            "topMidlePoint", top, "midlePoint", middle, "jumpShake", shake, "dashShake", shake);
        // Dummy as the initial state keeps the boss idle until the intro cinematic plays; the
        // trailing null in the attack list leaves a fourth, empty slot that the cycle must pass
        // over.
        Set(boss, "relaxState", Set(new Relax_DarkestMinionState(), "relaxingTime", 1f),
            "initialState", DarkestMinionStates.Dummy, "basicStates", new IDarkestMinionState[]
            {
                Set(new Dummy_DarkestMinionState(), "state", DarkestMinionStates.Dummy),
                Set(Set(new Damage_DarkestMinionState(), damaged), "state", DarkestMinionStates.Damaged),
                Set(Set(new Die_DarkestMinionState(), damaged), "state", DarkestMinionStates.Died, "restoreTimeTweenTime", 1f, "soundDelay", 0.5f),
            },
            "attackStates", Nested(typeof(DarkestMinion), "AttackStateElement", "state",
                Set(new Dash_Attack_DarkestMinionState(), "state", DarkestMinionStates.Dash, "shakePreset", shake, "timeToReachPoint", 0.5f), jump, earthquake, null),
            "animations", animations, "leftWaypoint", left, "rightWaypoint", right, "middleWaypoint", middle,
            "hurtBox", Child<BoxCollider2D>(go.transform, "HurtBox"), "jumpHazard", hazards[0], "dashHazard", hazards[1],
            "health", health.GetComponent<HealthDisplay>());
        return boss;
    }

    /// <summary>
    /// F1: the minion transforms, cycles from Relax through its attacks (each shaking the camera;
    /// an empty slot is passed over), hurts the hero on contact at most every 0.5 s, takes one
    /// point per hit with a window of invulnerability, and dies into its explosion cinematic.
    /// </summary>
    [Fact]
    public void DarkestMinionFightRunsFromTransformationToDeath()
    {
        Boot();
        // A fixed seed makes the random attack choices over the 1200 steps repeatable.
        UnityEngine.Random.InitState(7);
        var deathSprite = Sprite.Create(new Texture2D(8, 8), new Rect(0, 0, 8, 8), Vector2.zero);
        var boss = Boss(deathSprite);
        var intro = Inactive("BossIntro");
        intro.AddComponent<CinematicManager>().cinematicStepList = new List<CinematicStepBase> { new TransformIntoDarkestMinionCinematicStep() };
        var hero = Gameplay(boss.gameObject, intro);
        hero.hurtParticles = Child<ParticleSystem>(null, "HurtParticles");
        hero.bounceDummyPrefab = Inactive("BounceDummy").AddComponent<Rigidbody2D>();
        hero.maxBounceTime = 0.5f;
        var shakes = Count<E_CameraShake>();
        var animations = boss.GetAnimationBehaviour();
        // Before the intro plays, the boss stays in Dummy and the camera never shakes.
        Wait(2f);
        Assert.Equal(DarkestMinionStates.Dummy, State(boss));
        Assert.Equal(0, shakes());

        // The intro's transformation step scales the sprite to 2, shakes once and hands the boss
        // to Relax within 3 s.
        intro.GetComponent<CinematicManager>().Play();
        Wait(3f);
        Assert.Equal(2f, animations.transform.localScale.x, 3);
        Assert.Equal(1, shakes());
        Assert.Equal(DarkestMinionStates.Relax, State(boss));

        var visited = new HashSet<DarkestMinionStates>();
        var log = Log();
        // 60 × 20 = 1200 engine steps, with the state recorded after each one, give the cycle time
        // to reach every attack.
        for (int i = 0; i < 60 * 20; i++)
        {
            Engine.Step();
            visited.Add(State(boss));
        }
        Assert.DoesNotContain(log, l => l.Contains("Exception"));
        // visited must contain Relax, Dash, Jump and EarthQuake, and no exception may be logged on
        // the way, including from the empty slot.
        Assert.Subset(visited, new HashSet<DarkestMinionStates> { DarkestMinionStates.Relax, DarkestMinionStates.Dash, DarkestMinionStates.Jump, DarkestMinionStates.EarthQuake });
        Assert.True(shakes() > 4);

        var hazard = boss.transform.Find("DashHazard").gameObject;
        // Two contacts in a row hurt the hero once; after 1 s, longer than the 0.5 s
        // maxBounceTime, a third contact hurts again.
        hazard.SendMessage("OnTriggerEnter2D", hero.GetComponent<Collider2D>());
        hazard.SendMessage("OnTriggerEnter2D", hero.GetComponent<Collider2D>());
        Assert.Equal(1, Hurts());
        Wait(1f);
        hazard.SendMessage("OnTriggerEnter2D", hero.GetComponent<Collider2D>());
        Assert.Equal(2, Hurts());

        var enemy = boss.GetComponent<Enemy>();
        // The second hit lands within the 0.5 s timeDamaged window, so health goes 3 → 2 only, and
        // time stands still until the damage state ends.
        boss.SendMessage("OnDamage", new Damage { amount = 1 });
        boss.SendMessage("OnDamage", new Damage { amount = 1 });
        Assert.Equal(DarkestMinionStates.Damaged, State(boss));
        Assert.Equal(2, enemy.health);
        Assert.Equal(0f, Time.timeScale);
        Wait(3f);
        Assert.Equal(1f, Time.timeScale);
        Assert.NotEqual(DarkestMinionStates.Damaged, State(boss));
        // The third hit takes health 2 → 1; after another 3 s the fourth takes it 1 → 0 and the
        // boss enters Died.
        boss.SendMessage("OnDamage", new Damage { amount = 1 });
        Wait(3f);
        boss.SendMessage("OnDamage", new Damage { amount = 1 });
        Assert.Equal(DarkestMinionStates.Died, State(boss));
        Assert.Equal(0, enemy.health);

        // After 6 s the death cinematic has swapped in deathSprite, hidden the renderer and moved
        // the darkstone to the Middle waypoint at the origin.
        Wait(6f);
        Assert.Same(deathSprite, animations.GetComponent<SpriteRenderer>().sprite);
        Assert.False(animations.GetComponent<SpriteRenderer>().enabled);
        Assert.Equal(Vector3.zero, ((Transform)Get(animations, "darkstone")).position);
    }
}
