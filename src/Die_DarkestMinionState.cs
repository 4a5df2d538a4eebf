/*
 * Death variant of the knock-back: after the freeze it re-places the dummy and eases time back in,
 * then reports the minion defeated instead of returning to a waypoint.
 */
using DG.Tweening;
using System;
using UnityEngine;

[Serializable]
public class Die_DarkestMinionState : Damage_DarkestMinionState
{
	[SerializeField] float restoreTimeTweenTime = 5.0f;
	[SerializeField] float soundDelay = 2.0f;
	[SerializeField] float initialPitch = 0.5f;

	protected override void AfterDummyDestroyed()
	{
		darkestMinionInstance.SetDefeatedMinion();
	}

    protected override void OnTimeStopExit()
    {
		PlaceDummy();
		sound.pitch = initialPitch;
		// The pitch waits soundDelay so it reaches 1 together with timeScale, e.g. 5 s in total
		// with a 2 s delay leaves a 3 s pitch tween.
		sound.DOPitch(1.0f, restoreTimeTweenTime - soundDelay).SetDelay(soundDelay).SetUpdate(true);
		DOTween.To(()=> Time.timeScale, x=> Time.timeScale = x, 1.0f, restoreTimeTweenTime).SetUpdate(true);
    }
}
