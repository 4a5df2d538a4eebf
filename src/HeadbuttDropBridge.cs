/*
 * Breakable bridge: its first Break deploys the sibling TrapDoor with a half-second fall time, and
 * later calls do nothing.
 */
using UnityEngine;
using Atto;
using Com.LuisPedroFonseca.ProCamera2D;
using DG.Tweening;

public class HeadbuttDropBridge : MonoBehaviour, IBreakable
{
	public ShakePreset bridgeDropPreset;
	private TrapDoor trapdoor;
	private bool broken;

	public void Break()
	{
		if (!broken)
		{
			trapdoor.fallTime = .5f;
			trapdoor.Deploy();
			broken = true;
		}
	}

	public void Shake()
	{
		// A camera shake is raised only while Hero.instance.isSuperLonk is set.
		if (Hero.instance.isSuperLonk)
		{
			Core.Get<IEventService>()
				.Trigger(new E_CameraShake() { shakePreset = bridgeDropPreset });
		}
	}

	// Use this for initialization
	void Start()
	{
		trapdoor = GetComponent<TrapDoor>();
	}
}
