/*
 * Runs a hanging jail that swings until its rope is cut, then falls under physics and opens to
 * release a rescued hero. A cut moves the state from Hanging to Dropped, subscribes to the
 * assigned skin and adds a Rigidbody2D. The jail opens when that body sleeps or when the timeout
 * runs out, whichever comes first. Opening hands the pending skin promise to the spawned
 * RescuedNPC and clears the progression's current jail.
 */
using DG.Tweening;
using Sirenix.OdinInspector;
using Atto;
using RSG;
using UnityEngine;

public class HeroJail : MonoBehaviour
{
    private IPromise<SkinDataInfo> onSubscribePromise;

    public GameObject rescuedHeroNPC;
    public Transform capturedHero;
    public SpriteRenderer jailSpriteRenderer;
    public Sprite openJailSprite;

    public SkinDataInfo skin;
    public SkinDataInfo Skin
    {
        private get => skin;
        set => skin = value;
    }

    /// <summary>
    /// Seconds after the cut before the jail opens, even if its body is still moving.
    /// </summary>
    public float openTimeout = 8f;
    public float maxTilt = 10f;
    public float frequency = 1f;

    private float startPhase;
    private JailState state;

    private Rigidbody2D rb;

    private AudioSource impactAudio;

    private void Start()
    {
        impactAudio = GetComponent<AudioSource>();
        // A random phase offset keeps several jails from swinging in step.
        startPhase = Random.value * 100f;
    }

    private void Update()
    {
        if (state == JailState.Hanging)
        {
            float angle = maxTilt * Mathf.Sin(Time.time * frequency + startPhase);
            transform.localRotation = Quaternion.Euler(0f, 0f, angle);
        }

        // rb exists only after OnCut, so this fires once the dropped jail comes to rest; the state
        // check in OpenJail makes repeated calls do nothing.
        if (rb != null && rb.IsSleeping())
        {
            OpenJail();
        }
    }

    private void OnEnable()
    {
        MinimapController.Data.jailPosition = jailSpriteRenderer.transform.position;
        MinimapController.Data.jailVisible = true;
    }



    public void OnCut()
    {
        if (state == JailState.Hanging) {
            state = JailState.Dropped;
            onSubscribePromise = Core.Get<IHeroSkinsService>().Subscribe(skin.ID);
            rb = gameObject.AddComponent<Rigidbody2D>();
            DOTween.Sequence().InsertCallback(openTimeout, OpenJail);
        }
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (state == JailState.Dropped)
        {
            impactAudio.PlayOneShot(impactAudio.clip);
        }
    }

    [Button]
    private void OpenJail()
    {
        if (state == JailState.Dropped)
        {
            state = JailState.Open;
            // Setting -1 makes JailSpawner.GetIndex pick a new random jail next time.
            Core.Get<IProgressionService>().CurrentJail = -1;
            jailSpriteRenderer.sprite = openJailSprite;
            GameObject npc = Instantiate(rescuedHeroNPC, capturedHero.position, Quaternion.identity);
            capturedHero.gameObject.SetActive(false);
            RescuedNPC rescuedNpc = npc.GetComponent<RescuedNPC>();
            rescuedNpc.onSubscribeSkin = onSubscribePromise;
            rescuedNpc.OnRecruit();
            MinimapController.Data.jailVisible = false;
        }
    }

    private enum JailState
    {
        Hanging,
        Dropped,
        Open,
    }
}
