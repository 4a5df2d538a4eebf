/*
 * Acts as a respawn pedestal. While it is neither used nor broken, entering its trigger offers it
 * to the hero as the interactable. Interacting uses the whistle item, passing the pedestal's
 * sibling index as its id.
 */
using UnityEngine;
using Sirenix.OdinInspector;

public class WhistlePedestal : TriggerArea, IInteractable
{
	[Title("Pedestal properties")]
	[SerializeField] private Transform respawnPoint;
	[SerializeField] private ParticleSystem particles;

	bool used;
	int id;

	Animator animator;
	bool broken;

	Collider2D collider;

	public bool IsInteractionAvailable => !used;

	private void Awake()
	{
		id = transform.GetSiblingIndex();
		animator = GetComponent<Animator>();
		collider = GetComponent<Collider2D>();
	}

	public void SetPedestalBroken()
	{
		animator.SetBool("Broken", true);
		particles.Stop();
		broken = true;
	}

	public void SetPedestalUsed(bool used)
	{
		// A broken pedestal ignores the used flag, but the collider is still updated below.
		if(broken == false)
		{
			this.used = used;

			animator.SetBool("Activated", used);

			if(used)
			{
				Hero.instance.Interactable = null;
				GameplayDirector.SetRespawnPoint(respawnPoint.position, id);
				particles.Play();
			}
			else
				particles.Stop();
		}

		// The trigger stays on only while the pedestal is neither used nor broken.
		collider.enabled = (!used && !broken);
	}

	protected override void OnTriggerEnterAction(Collider2D collider)
	{
		if(used == false && broken == false)
			Hero.instance.Interactable = this;
	}

	protected override void OnTriggerExitAction(Collider2D collider)
	{
		if(used == false && broken == false)
			Hero.instance.Interactable = null;
	}

	public void Interact()
	{
		Hero.instance.Interactable = null;
		used = true;
		Hero.instance.UseItem(ItemTypes.Whistle, id);
	}
}
