/*
 * A spinning pickup. On first trigger contact, or from the inspector button, it plays its sound
 * and unlocks its milestone through the progression service, then spins up, flies upward, hides
 * and destroys itself.
 */
using Atto;
using DG.Tweening;
using PlatformerPro;
using Sirenix.OdinInspector;
using UnityEngine;

public class TetraGemPart : MonoBehaviour {

	public float rotationSpeed = 1f;
	public float heightToFly = 7f;
	public float timeToFly = 3f;

	public MilestoneTypes milestoneToUnlock;

	float angle;
	bool collected = false;

	IProgressionService progression;

	AudioSource audioSource;

	private void Awake()
	{
		audioSource = GetComponent<AudioSource>();
		progression = Core.Get<IProgressionService>();
	}

	void Update () {
		angle += Time.deltaTime * rotationSpeed;
		transform.localEulerAngles = new Vector3(0, 0, angle);
	}

	private void OnTriggerEnter2D(Collider2D collision)
	{
		if (!collected)
			CollectGem();
	}

	[Button("Collect")]
	void CollectGem()
	{
		if (!collected)
		{
			if (audioSource != null)
			{
				audioSource.Play();
			}

			progression.UnlockMilestone(milestoneToUnlock);

			// The flag is set before the tweens start, so later contacts are ignored while the
			// flight runs.
			collected = true;

			var sequence = DOTween.Sequence();

			// Steps run in order: the spin ramps to 3000 over a third of timeToFly, the part rises
			// by heightToFly, the sprite hides, and one second later the object is destroyed.
			sequence.Append(DOTween.To(() => rotationSpeed, x => rotationSpeed = x, 3000f, timeToFly / 3f));

			sequence.Append(transform.DOMoveY(heightToFly, timeToFly).SetRelative().SetEase(Ease.InExpo));

			sequence.AppendCallback(delegate() {
				GetComponent<SpriteRenderer>().enabled = false;
			});

			sequence.AppendInterval(1f);

			sequence.AppendCallback(delegate () {
				Destroy(gameObject);
			});
		}
	}
}
