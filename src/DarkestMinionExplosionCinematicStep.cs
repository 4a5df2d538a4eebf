/*
 * Plays a corpse explosion as one DOTween sequence. A shake-and-explode animation comes first,
 * then a callback that resets the scale, hides the figure and raises a camera shake event. The
 * darkstone then appears and, after a delay, is placed on the middle point.
 */
using Com.LuisPedroFonseca.ProCamera2D;
using DG.Tweening;
using System;
using UnityEngine;

[Serializable]
public class DarkestMinionExplosionCinematicStep : CinematicStepBase
{
	[SerializeField]
	ShakePreset shake;
	[SerializeField]
	DarkestMinionAnimations animations;
	[SerializeField]
	AudioSource explosionSound;
	[SerializeField]
	private float delayBeforePutInCenter;
	[SerializeField]
	private float putInCenterTime;
	[SerializeField]
	private ParticleSystem particles;

	bool done;

	public override bool IsDone()
	{
		return done;
	}

	public override void RunStep(CinematicManager manager)
	{
		var seq = DOTween.Sequence();
		seq.Append(animations.ShakeCorpseAndExplode(3));
		seq.AppendCallback(() => {
			animations.transform.localScale = Vector3.one;
			animations.SetVisible(false);
			Atto.Core.Get<IEventService>().Trigger(
				new E_CameraShake() {
					shakePreset = shake
				}
			);
		});
		animations.ShowDarkstone(seq, true);

		seq.AppendInterval(delayBeforePutInCenter);
		animations.PlaceDarkStoneOnMiddlePoint(seq, putInCenterTime);

		// done flips only when the whole sequence completes.
		seq.OnComplete(() => {
			done = true;
		});
	}
}
