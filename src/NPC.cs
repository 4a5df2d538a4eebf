/*
 * Handles a non-player character that faces the hero, can be killed or hugged, and may start an
 * ending. Damage goes through OnDamage, which runs once per life. In super mode it spawns gore and
 * destroys the object outright. Otherwise it plays sounds and a topple animation, may lodge the
 * weapon in the body, and may start a slowed-time sequence that ends by loading an ending. Hug
 * either loads the hug ending at once or narrates the credits text. The isAlive flag stops repeat
 * deaths and also stops the facing logic once the NPC is dead.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

public class NPC : MonoBehaviour, IHuggable
{
    public NPCTypes npcType;
    public bool canHugThroughObstacles;
    public bool lookAtCharacter = true;
    public bool canBeHugged = true;
    /// <summary>
    /// Ending that Hug loads at once; None makes Hug narrate creditsText instead.
    /// </summary>
    public EndingTypes hugEndingType;
    /// <summary>
    /// Endings that KillNPC starts when a non-super kill is dealt by the sword or the shotgun; None
    /// skips the ending for that weapon.
    /// </summary>
    public EndingTypes stabEndingType;
    public EndingTypes shotgunEndingType;
    public GameObject killParticles;
    public Hero.GoreParticles goreType;
    public AudioSource stabSound;
    public AudioSource dyingSound;
    public LocalizeString creditsText;
    /// <summary>
    /// Milestone unlocked on the first non-super death; lutDisplayName fills in the narration shown
    /// when it unlocks.
    /// </summary>
    public MilestoneTypes onKillMilestone;
    public PaletteTypes onKillPaletteUnlocked;
    public string lutDisplayName;
    SpriteRenderer spriteRenderer;
    /// <summary>
    /// Cleared on the first accepted damage, so OnDamage cannot run twice and Update stops turning
    /// the body.
    /// </summary>
    protected bool isAlive = true;
    public GameObject spawnOnKill;
    public GameObject destroyOnKill;
    public UnityEvent onGoreKill;

    /// <summary>
    /// Hug interface members: the hug target is this object, and hugging is allowed while
    /// canBeHugged is set.
    /// </summary>
    public GameObject hugTarget => gameObject;

    public bool IsHugEnabled => canBeHugged;

    private void Awake()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    private void Update()
    {
        if (enabled && lookAtCharacter && isAlive)
        {
            // Flips the sprite to face the hero by keeping the size of the scale and setting only
            // its sign; e.g. an x scale of 2 with the hero to the left becomes -2.
            int direction = Hero.instance.transform.position.x < transform.position.x ? -1 : 1;
            transform.localScale = new Vector3(Mathf.Abs(transform.localScale.x) * direction, transform.localScale.y, transform.localScale.z);
        }
    }

    [Sirenix.OdinInspector.Button("Kill")]
    public void Kill()
    {
        // Kill is an inspector button; outside play mode it only logs a message.
        if (Application.isPlaying)
        {
            // Builds a sword hit so the kill follows the same path as a real sword strike,
            // including any stab ending; OnDamage does not read the amount.
            Damage damage = new Damage() { amount = 99999, ID = -1, item = ItemTypes.Sword };
            OnDamage(damage);
        }
        else
            Debug.Log("You can only use this button while playing");
    }

    private void OnDamage(Damage damage)
    {
        // Si está viva y si el script está activo
        if (isAlive && enabled)
        {
            // Cleared before anything else so that any later damage is ignored.
            isAlive = false;

            // Si estamos en superlonk
            if (Hero.instance.isSuperLonk)
            {
                // Super path: gore replaces the death animation, no ending is started, and the
                // object is destroyed at the end of this block.
                Instantiate(Hero.instance.GetGoreParticles(goreType), transform.position, Quaternion.identity);

                if (spawnOnKill != null)
                    Instantiate(spawnOnKill, transform.position, Quaternion.identity);

                if (destroyOnKill != null)
                    Destroy(destroyOnKill);

                // OnKill goes to the other components on this object; DontRequireReceiver means no
                // error is logged when none of them handles it.
                gameObject.SendMessage("OnKill", SendMessageOptions.DontRequireReceiver);

                PlayDeathSounds();

                onGoreKill.Invoke();

                // Unity defers Destroy to the end of the frame, so the calls above still run on a
                // live object.
                Destroy(gameObject);
            }
            else
            {
                if (spawnOnKill != null)
                    Instantiate(spawnOnKill, transform.position, Quaternion.identity);

                if (destroyOnKill != null)
                    Destroy(destroyOnKill);

                PlayDeathSounds();
                PlayDeathAnimation();

                // Si la personalidad es tal que al darle espada, debe provocar un ending
                if (stabEndingType != EndingTypes.None && damage.item == ItemTypes.Sword)
                {
                    KillNPC(stabEndingType);
                    InsertItem(damage.itemObject);
                }
                // Si la personalidad es tal que al darle pistola, debe provocar un ending
                else if (shotgunEndingType != EndingTypes.None && damage.item == ItemTypes.Shotgun)
                    KillNPC(shotgunEndingType);

                gameObject.SendMessage("OnKill", SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    /// <summary>
    /// Blocks chat, pausing and hero input, drops time to a tenth of normal speed, then raises
    /// timeScale back to 1 over 5 seconds before loading the ending with a 0.5 delay.
    /// </summary>
    private void KillNPC(EndingTypes ending)
    {
        // Turning off the collider stops further hits on the body.
        GetComponent<Collider2D>().enabled = false;

        // Disable chat manager
        ChatManager.Enabled = false;
        GameplayDirector.instance.PauseDisabled = true;
        Hero.instance.InputState = HeroInputState.Blocked;

        Time.timeScale = 0.1f;

        // SetUpdate(true) runs the tween on unscaled time; otherwise the tween itself would be
        // slowed by the timeScale it is raising.
        DOTween
            .To(() => Time.timeScale, (x) => Time.timeScale = x, 1f, 5f)
            .SetEase(Ease.Linear)
            .SetUpdate(true)
            .OnComplete(() => GameplayDirector.LoadEnding(ending, 0.5f));
    }

    private void PlayDeathSounds()
    {
        if (stabSound != null)
            stabSound.Play();
        // The dying cry is skipped in super mode, while the stab sound plays on both paths.
        if (dyingSound != null && !Hero.instance.isSuperLonk)
            dyingSound.Play();
    }

    /// <summary>
    /// Lodges the striking weapon in the body and blocks pulling it out. Parenting it to the NPC
    /// makes it follow the topple tween. A SuperSword is never lodged.
    /// </summary>
    private void InsertItem(CharacterItem item)
    {
        if (item != null && item.ItemType != ItemTypes.SuperSword)
        {
            item.PreventWithdraw(true);
            item.transform.SetParent(transform);

            // Moves the item a quarter unit toward the NPC's centre, since normalized × 2 / 8 =
            // 0.25.
            var direction = (transform.position - item.transform.position).normalized * 2f / 8;
            item.transform.position += direction;
            // Draws the weapon five sorting steps behind the NPC so it looks stuck inside.
            item.ActiveGameObject.GetComponent<SpriteRenderer>().sortingOrder = spriteRenderer.sortingOrder - 5;

            var positionFixer = item.ActiveGameObject.GetComponent<PixelPositionFixer>();
            if (positionFixer != null)
                positionFixer.FixPosition();
        }
    }

    private void PlayDeathAnimation()
    {
        if (killParticles != null)
            Instantiate(killParticles, transform.position, Quaternion.identity);

        // Topple: rotates 90° about z relative to the current angle and drops 0.25 units, both
        // over 2 seconds with a bounce.
        transform.DORotate(Vector3.forward * 90, 2f).SetRelative(true).SetEase(Ease.OutBounce);
        transform.DOMoveY(-0.25f, 2f).SetRelative(true).SetEase(Ease.OutBounce);

        // Destroy chats
        var bubbles = GetComponentsInChildren<DisplayChat>();
        // Destroys the DisplayChat components only, not the objects that hold them.
        foreach (var bubble in bubbles)
            Destroy(bubble);

        // Milestone ending
        if (onKillMilestone != MilestoneTypes.None)
        {
            // Only the first unlock narrates and refreshes the unlockables; once the milestone is
            // stored, later kills skip this block.
            if (!Atto.Core.Get<IProgressionService>().IsMilestoneUnlocked(onKillMilestone))
            {
                var eventService = Atto.Core.Get<IEventService>();
                var localizationService = Atto.Core.Get<ILocalizationService>();

                // lutDisplayName is passed to this localized template as its format argument.
                var unlockedNarrationString = localizationService.GetLocalizedString("narrations/paletteunlocked");

                Atto.Core.Get<IProgressionService>().UnlockMilestone(onKillMilestone);

                eventService.Trigger(new E_Narrate()
                {
                    text = string.Format(unlockedNarrationString, lutDisplayName)
                });

                Atto.Core.Get<IOptionsService>().RefreshUnlockables(false);
            }
        }
    }

    public void Hug()
    {
        if (hugEndingType != EndingTypes.None)
            GameplayDirector.LoadEnding(hugEndingType, 0f);
        else
            Atto.Core.Get<IEventService>().Trigger(new E_Narrate()
            {
                text = creditsText.LocalizedStringResult
            });
    }

    public bool CanPassObstacles => canHugThroughObstacles;
}
