/*
 * Runs a one-shot scripted cutscene: the hero is walked to this object's x, an altar rises, the
 * gem dummies fly up and settle, the armor parts converge on the hero, the hero is transformed and
 * then picks up the sword before control comes back. One coroutine orders each step with
 * WaitForSeconds, while DOTween tweens and camera-shake events run beside it without being
 * awaited. Terminal velocity and the letterbox range are saved at the start and restored at the
 * end.
 */
using Atto;
using UnityEngine;
using PlatformerPro;
using System.Collections;
using DG.Tweening;
using System.Collections.Generic;
using Com.LuisPedroFonseca.ProCamera2D;
using Sirenix.OdinInspector;

public class SuperLonkTransformationTrigger : SerializedMonoBehaviour
{
	/// <summary>
	/// Letterbox range used while the cutscene runs; the controller's previous range is put back at
	/// the end.
	/// </summary>
	public Vector2 letterboxAmount = new Vector2(0f, 0.1f);

	public AudioClip music;
	/// <summary>
	/// Durations in seconds. Several are summed into ForceAnimation hold lengths and waits, so each
	/// wait ends when the tweens it follows end.
	/// </summary>
	public float altarAppearanceTime = 4f;
	public float delayBeforeActivatingGems = 1f;
	public float haloTime = 6f;
	public float gemsDelayBeforeGoingUp = 1f;
	public float gemsAheadAnimationTime = 3f;
	public float tetraGemsAnimationTime = 6f;
	public float elevationDelay = 2f;
	public float armorColoringTime = 1f;
	public float armorPartsTime = 1f;
	public float dropHeroTime = 3f;
	public float flashHoldTime = 1f;
	public float haloOffTime = 6f;
	public float heroRevealTime = 6f;
	public float wakeStepTime = 2f;
	public float pickupSwordTime = 0.5f;
	public float grantSwordTime = 10f;

	public ITriggerRequirement triggerRequirement;

	public Transform groundAltar;
	public Transform leftTrapTransform;
	public Transform rightTrapTransform;
	public Transform transformationPosition;
	public Transform tetraForceWallEmblem;
	public GameObject tetraForceDummy;
	public SpriteRenderer swordSpriteRenderer;
	public SpriteRenderer haloSpriteRenderer;
	public TetraGemAnimation[] tetragemDummies;
	public SpriteRenderer[] ultimateGearParts;
	public ParticleSystem transformationParticles;
	public Ease haloEase;
	public ShakePreset altarUpShakePreset;
	public ShakePreset gemsInPlaceShakePreset;
	public ShakePreset transformationShakePreset;

	[Title("Sounds")]
	public AudioSource earthquakeSound;
	public AudioSource miniearthquakeSound;
	public AudioSource upAltarSound;
	public AudioSource showPartsSound;

	public AudioSource fusionPartsSound;

	public AudioSource itemPickedSound;

	/// <summary>
	/// Set on the first accepted entry, so the cutscene starts only once per instance, even if more
	/// colliders enter while it runs.
	/// </summary>
	private bool used;

	private LetterboxController letterboxController;
	// Use this for initialization
	private void Awake()
	{
		// The coroutine depends on this reference, so the ProCamera2D instance must already exist
		// and carry a LetterboxController.
		letterboxController = ProCamera2D.Instance.GetComponent<LetterboxController>();
	}
	private void OnTriggerEnter2D(Collider2D collision)
	{
		// The flag is checked first, so the requirement is not evaluated again once the cutscene
		// has started.
		if (!used && triggerRequirement.CheckRequirement())
		{
			used = true;
			StartCoroutine(RunMetamorphosis());
		}
	}

	private IEnumerator RunMetamorphosis()
	{
		// Both values are saved before anything changes them, so the end of the coroutine can
		// restore them.
		float savedTerminalVelocity = Hero.instance.character.terminalVelocity;
		Vector2 saveLetterBoxAmount = letterboxController.letterboxRange;
		Hero.instance.VisibleExclamation = true;
		Hero.instance.EnableAutomaticInput();

		GameplayDirector.instance.PauseDisabled = true;

		letterboxController.letterboxRange = letterboxAmount;
		letterboxController.Activate(true);

		yield return new WaitForSeconds(letterboxController.animationTime);

		Hero.instance.VisibleExclamation = false;

		// Automatic input walks the hero left while it is right of this object, then right while
		// it is left, bringing it to roughly this object's x.
		while(Hero.instance.transform.position.x > transform.position.x)
		{
			Hero.instance.automaticInput.currentKey = AutomaticInputKey.Left;
			yield return null;
		}
		Hero.instance.automaticInput.currentKey = AutomaticInputKey.None;

		while (Hero.instance.transform.position.x < transform.position.x)
		{
			Hero.instance.automaticInput.currentKey = AutomaticInputKey.Right;
			yield return null;
		}
		Hero.instance.automaticInput.currentKey = AutomaticInputKey.None;

		MusicDirector.SwitchMusic(music, 0f, -1f);

		yield return new WaitForSeconds(1f);

		earthquakeSound.Play();
		// SetRelative raises the altar by 1 unit from its current height instead of moving it to y
		// = 1.
		groundAltar.DOMoveY(1f, altarAppearanceTime).SetRelative();

		Core.Get<IEventService>().Trigger(new E_CameraShake() { shakePreset = altarUpShakePreset });

		// A separate sequence delays the altar sound by 0.3 s without blocking the coroutine.
		DOTween.Sequence().InsertCallback(.3f, upAltarSound.Play);

		yield return new WaitForSeconds(altarAppearanceTime);

		// The two waits run back to back, so the altar tween has finished before the gem phase
		// begins.
		yield return new WaitForSeconds(delayBeforeActivatingGems);

		// Zero terminal velocity keeps the hero from falling while it is lifted into the halo.
		Hero.instance.character.terminalVelocity = 0f;
		// The morph pose is held through the phases that follow plus one second; with the defaults
		// that is 6 + 6 + 2 + 1 + 1 = 16 s.
		Hero.instance.character.ForceAnimation(AnimationState.LONK_MORPH, tetraGemsAnimationTime + haloTime + elevationDelay + armorPartsTime + 1f);

		tetraForceDummy.SetActive(true);

		// The dummy waits gemsDelayBeforeGoingUp, rises to the wall emblem's height, and only then
		// sends every gem dummy home through MoveToCollectPosition.
		tetraForceDummy.transform.DOMoveY(tetraForceWallEmblem.position.y, gemsAheadAnimationTime).SetDelay(gemsDelayBeforeGoingUp).OnComplete(() => {
			foreach (var gem in tetragemDummies)
			{
				gem.MoveToCollectPosition();
			}
		});

		yield return new WaitForSeconds(tetraGemsAnimationTime);

		miniearthquakeSound.Play();
		// The pitch is set so the clip fits the halo phase: a 3 s clip over 6 s gives 3 / 6 + 0.5
		// = 1.0.
		upAltarSound.pitch = (upAltarSound.clip.length / haloTime) + 0.5f;
		upAltarSound.Play();

		Core.Get<IEventService>().Trigger(new E_CameraShake() { shakePreset = gemsInPlaceShakePreset });

		Hero.instance.spriteRenderer.DOColor(Color.black, haloTime);
		DOTween.To(() => haloSpriteRenderer.size, x => haloSpriteRenderer.size = x, new Vector2(6f, 13f), haloTime).SetEase(haloEase);

		// Relative moves open each trap 3 units outward; the later 1.5-unit moves close them
		// halfway.
		leftTrapTransform.DOMoveX(-3f, haloTime).SetRelative().SetEase(haloEase);
		rightTrapTransform.DOMoveX(3f, haloTime).SetRelative().SetEase(haloEase);

		// Centering runs over haloTime, while the rise starts only after elevationDelay, so the
		// wait below covers both (8 s with the defaults).
		Hero.instance.transform.DOMoveX(transform.position.x, haloTime);

		Hero.instance.transform.DOMoveY(transformationPosition.position.y, haloTime).SetDelay(elevationDelay).SetEase(Ease.InOutQuad);

		yield return new WaitForSeconds(haloTime + elevationDelay);
		showPartsSound.Play();

		Hero.instance.character.transform.DOMove(Hero.instance.transform.position, armorColoringTime + armorPartsTime + flashHoldTime);

		// Each part first brightens to white, then after armorColoringTime flies into the hero
		// while shrinking to zero. In that same window the hero fades out and the halo fades in.
		foreach (var r in ultimateGearParts)
		{
			r.DOColor(Color.white, armorColoringTime);

			r.transform.DOMove(Hero.instance.transform.position, armorPartsTime).SetDelay(armorColoringTime).SetEase(Ease.InBack);
			r.transform.DOScale(0f, armorPartsTime).SetDelay(armorColoringTime).SetEase(Ease.InBack);

		}

		Hero.instance.spriteRenderer.DOFade(0f, armorPartsTime).SetDelay(armorColoringTime).SetEase(Ease.InBack);
		haloSpriteRenderer.DOFade(1f, armorPartsTime).SetDelay(armorColoringTime).SetEase(Ease.InBack);

		// The parts have just vanished when this wait ends, which is when the transformation
		// fires.
		yield return new WaitForSeconds(armorColoringTime + armorPartsTime);

		transformationParticles.Play();
		Core.Get<IEventService>().Trigger(new E_CameraShake() { shakePreset = transformationShakePreset });

		Hero.instance.TransformIntoSuperLonk();
		fusionPartsSound.Play();

		// With the defaults this pose is held for 6 + 6 + 1 + 1 = 14 s.
		Hero.instance.character.ForceAnimation(AnimationState.LONK_SUPER_POSTMORPH, haloOffTime + heroRevealTime + flashHoldTime + 1f);

		yield return new WaitForSeconds(flashHoldTime);

		// The fades are timed from the particle system's main duration, so the hero is fully
		// visible again halfway through the burst.
		Hero.instance.spriteRenderer.DOFade(1f, transformationParticles.main.duration * 0.5f);
		haloSpriteRenderer.DOFade(0.25f, transformationParticles.main.duration);

		upAltarSound.Play();
		// This is an absolute move to world y = -24, with a bounce ease.
		Hero.instance.transform.DOMoveY(-24f, dropHeroTime).SetEase(Ease.OutBounce);
		DOTween.To(() => haloSpriteRenderer.size, x => haloSpriteRenderer.size = x, new Vector2(3f, 13f), haloOffTime).SetEase(haloEase);
		leftTrapTransform.DOMoveX(1.5f, haloOffTime).SetRelative().SetEase(haloEase);
		rightTrapTransform.DOMoveX(-1.5f, haloOffTime).SetRelative().SetEase(haloEase);

		yield return new WaitForSeconds(haloOffTime);

		Hero.instance.spriteRenderer.DOColor(Color.white, haloOffTime);

		swordSpriteRenderer.DOColor(Color.white, heroRevealTime);
		haloSpriteRenderer.DOFade(0.25f, heroRevealTime);

		yield return new WaitForSeconds(heroRevealTime);

		// Each of the jump, awake and falling poses is held one second longer than its wait, so a
		// pose does not end before the next ForceAnimation replaces it.
		Hero.instance.character.ForceAnimation(AnimationState.JUMP, wakeStepTime + 1f);
		showPartsSound.Play();

		yield return new WaitForSeconds(wakeStepTime);
		Hero.instance.character.ForceAnimation(AnimationState.LONK_SUPER_AWAKE, wakeStepTime + 1f);

		yield return new WaitForSeconds(wakeStepTime * 0.5f);

		Hero.instance.character.ForceAnimation(AnimationState.FALLING, wakeStepTime + 1f);

		// The dummy and the sword both drop to the hero's height and switch off on arrival, which
		// shows the hero picking them up.
		tetraForceDummy.transform.DOMoveY(Hero.instance.transform.position.y, pickupSwordTime).SetEase(Ease.InBack).OnComplete(() => {
			tetraForceDummy.SetActive(false);
		});

		swordSpriteRenderer.transform.DOMoveY(Hero.instance.transform.position.y, pickupSwordTime).SetEase(Ease.InBack).OnComplete(() => {
			swordSpriteRenderer.gameObject.SetActive(false);
		});

		haloSpriteRenderer.DOFade(1f, pickupSwordTime).SetEase(Ease.InBack);

		yield return new WaitForSeconds(pickupSwordTime);

		miniearthquakeSound.Play();
		// The pickup sound and the narration wait for this dimming fade to complete.
		haloSpriteRenderer.DOFade(.25f, pickupSwordTime).SetEase(Ease.OutExpo).OnComplete(() => {
			itemPickedSound.Play();
			TreasureTextManager.DisplayMessageByLocalizationKey("narrations/superhero");
		});

		Hero.instance.character.ForceAnimation(AnimationState.VICTORY_POSE, grantSwordTime);

		yield return new WaitForSeconds(grantSwordTime);

		// Restores control, pause and saved values, and closes the letterbox to the restored
		// range.
		Hero.instance.EnableManualInput();
		GameplayDirector.instance.PauseDisabled = false;

		letterboxController.letterboxRange = saveLetterBoxAmount;
		letterboxController.Deactivate();

		// Terminal velocity stays zero up to this point.
		Hero.instance.character.terminalVelocity = savedTerminalVelocity;

	}
}
