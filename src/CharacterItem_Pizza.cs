/*
 * Gives the pizza a countdown: at start its timer UI is placed on the UI canvas and started, and
 * on timeout the pizza is removed, a rotten pizza is thrown from the hero and a narration plays.
 * Give hands the pizza to another transform instead, detaching the timeout first so it cannot
 * spoil mid-handover, and resolves its promise when the animation ends.
 */
using DG.Tweening;
using PlatformerPro;
using RSG;
using UnityEngine;
using AnimationState = PlatformerPro.AnimationState;

public class CharacterItem_Pizza : CharacterItem
{
	/*--------------------------------------------------------------------------
	 * custom item variables
	 * --------------------------------------------------------------------------*/

	[Header("Rotten pizza values")]
	[SerializeField] private Vector2 throwForce;
	[SerializeField] private float time;
	[SerializeField] private UITimer pizzaTimer;
	[SerializeField] private RectTransform timerContainer;
	[SerializeField] private GameObject rottenPizzaPrefab;

	protected override void Start()
	{
		base.Start();
		PlaceTimer();
		StartTimer();
	}

	private void StartTimer()
	{
		pizzaTimer.onTimeout += DestroyPizza;
		pizzaTimer.StartTimer(time);
	}

	private void PlaceTimer()
	{
		Atto.Core.Get<IEventService>().Trigger(new E_PlaceChild()
		{
			id = ChildManagerIDs.UICanvas, transform = timerContainer, siblingIndex = 0
		});

		timerContainer.localScale = Vector3.one;
		timerContainer.localPosition = Vector3.zero;
	}

	private void DestroyPizza()
	{
		// destroy timer object and add a pizza thrown that ressembles the original one
		pizzaTimer.onTimeout -= DestroyPizza;
		RemoveItem();

		Rigidbody2D spoiledPizza =
			Instantiate(rottenPizzaPrefab, Hero.instance.transform.position,
				Quaternion.identity)
				.GetComponent<Rigidbody2D>();

		// The cast keeps the facing sign, such as 1 or -1; Unity multiplies two Vector2s by
		// component, so throwForce (3,5) facing left becomes (-3,5).
		int side = (int)Hero.instance.transform.localScale.x;
		pizzaTimer.gameObject.SetActive(false);

		spoiledPizza.AddForce(throwForce * (Vector2.right * side + Vector2.up));


		Atto.Core.Get<IEventService>().Trigger(new E_Narrate(){text = Atto.Core.Get<ILocalizationService>().GetLocalizedString("narrations/foodspoiled")});
	}

	public IPromise Give(Transform to)
	{
		Promise promise = new Promise();
		Hero hero = Hero.instance;
		Sequence anim = DOTween.Sequence();

		transform.SetParent(null);
		hero.character.SetVelocityY(0);


		pizzaTimer.onTimeout -= DestroyPizza;
		pizzaTimer.gameObject.SetActive(false);

		hero.character.ForceAnimation(AnimationState.Persistentpose, 1f);

		anim.Append(transform.DOMoveY(1, 1).SetRelative());
		anim.Append(transform.DOMove(to.position, 1).SetEase(Ease.InBack));

		// The shrink runs from 1.8 to 2.1 seconds, overlapping the last 0.2 seconds of the flight,
		// so the sequence ends at 2.1 seconds.
		anim.Insert(1.8f, transform.DOScale(Vector3.zero, 0.3f));

		anim.OnComplete(() =>
		{
			RemoveItem();
			promise.Resolve();
		});

		return promise;
	}

	private void RemoveItem()
	{
		Hero.instance.RemoveTreasure(ItemType);
	}
}
