/*
 * Shows a localized chat message for a fixed time using a DOTween sequence, then hides it and
 * marks the step done.
 */
using DG.Tweening;
using I2.Loc;
using Sirenix.OdinInspector;
using System;
using UnityEngine;
using static GameplayDirector;

[Serializable]
public class DisplayChatCinematicStep : CinematicStepBase
{
	[SerializeField]
	float time;
	[SerializeField]
	GameObject requester;
	[SerializeField]
	LocalizedString message;
	bool done;

	public override bool IsDone()
	{
		return done;
	}

	public override void RunStep(CinematicManager manager)
	{
		var seq = DOTween.Sequence();

		seq.AppendCallback(() => {
			// With no requester set, the message is attached to the hero.
			ChatManager.DisplayMessage(new WithoutTimeReadingChatData(requester == null ? Hero.instance.gameObject : requester, message, false));
		});

		seq.AppendInterval(time);

		seq.OnComplete(() => {
			ChatManager.HideMessage();
			done = true;
		});
	}
}
